namespace IXTADOR.AM.SOXC.RiskControl
{
	using System;
	using System.Collections;
	using System.Xml;
	using System.Xml.Serialization;
	using System.Windows.Forms;
	using IXTADOR.AM.Core.Runtime.Properties;

	/// <summary>
	/// Creates a list of risk or control points and handles the adding or 
	/// removal of point. 
	/// </summary>
    public class ControlPointBag : ISessionPropertiesHolder
    {
        /// <summary>
        /// Serialized as repeated ControlPoint elements, so every item must be a ControlPoint.
        /// </summary>
        [XmlElement(Type=typeof(ControlPoint))]
		public ArrayList Points = null ;

		#region CONSTRUCTOR
		
		/// <summary>
		/// Starts with an empty list so Points is never null after construction.
		/// </summary>
		public ControlPointBag() : this( new ArrayList() )
		{

		}


		/// <summary>
		/// Constructor. Initialize with an existing list of points.
		/// </summary>
		/// <param name="l">List of ControlPoint items.</param>
		public ControlPointBag( ArrayList l )
		{

			// The list is stored directly, not copied, and each point is repointed to this bag.
			this.Points = l ;
			SetAsBag() ;
		}
		
		#endregion

		#region MEMBER_FUNCTION
		
		/// <summary>
		/// Very taticly set the Bag field for each ControlPoint to this one.
		/// </summary>
		public void SetAsBag()
		{
			// Throws if any item is not a ControlPoint.
			foreach ( ControlPoint cp in Points )
				cp.Bag = this ;
		}


		/// <summary>
		/// Remove a point from the bag. This point is one that was fetched from the 
		/// bag using LoadBag.
		/// </summary>
		public void Remove( int idx )
		{
			// Throws when idx is out of range; the removed point keeps its Bag reference.
			Points.RemoveAt( idx ) ;
		}

		public void Add( ControlPoint c )
		{
			Points.Add( c ) ;
			// Keeps the invariant that every point refers to the bag holding it.
			c.Bag = this ;
		}

		public void Clear()
		{
			Points.Clear() ;
		}

		#endregion

		public int	Count
		{
			get
			{
				return Points.Count ;
			}
		}

		/// <summary>
		/// Session properties live only in this holder and are not part of the serialized points.
		/// </summary>
		private SessionPropertiesHolder	holder = new SessionPropertiesHolder()	;
		#region ISessionPropertiesHolder Members
		/// <summary>
		/// Gets session property value.
		/// </summary>
		public object	GetSessionProperty(string propertyName)
		{
			return holder.GetSessionProperty( propertyName ) ; 
		}

		/// <summary>
		/// Sets session property value.
		/// </summary>
		public void	SetSessionProperty(string propertyName, object value)
		{
			holder.SetSessionProperty( propertyName, value ) ;
		}

		#endregion

	}
}
