using System ;
using System.Collections ;
using System.Xml;
using System.Xml.Serialization;

using IXTADOR.AM.Core.Runtime.Properties ;



namespace IXTADOR.AM.SOXC.RiskControl
{
	/// <summary>
	/// Same shape as AssertionBag but holds Rating items in a field named list.
	/// </summary>
	public class RatingBag : ISessionPropertiesHolder
	{
		public RatingBag() : this(new ArrayList())
		{
		}

		/// <summary>
		/// Each list item is written as a Rating element; items of another type cannot be
		/// serialized.
		/// </summary>
		[XmlElement(Type=typeof(Rating))]
		public ArrayList list = null ;

		SessionPropertiesHolder holder = new SessionPropertiesHolder() ;

		public RatingBag(ArrayList l)
		{
			list = l ;
			// Points every rating already in the list back at this bag, so ratings from the
			// caller or the deserializer know their owner.
			SetAsBag() ;
		}
		public void SetAsBag()
		{
			foreach(Rating n in list)
				n.Bag = this ;
		}
		/// <summary>
		/// Only detaches the rating from the list; its Bag reference still points here.
		/// </summary>
		public void Remove(int idx) 
		{
			list.RemoveAt(idx) ;
		}
		public void Add(Rating n) 
		{
			list.Add(n) ;
			n.Bag = this ;
		}
		public void Clear() 
		{
			list.Clear() ;
		}
		public int Count
		{
			get
			{
				return list.Count ;
			}
		}
		public object GetSessionProperty(string propertyName) 
		{
			return holder.GetSessionProperty(propertyName) ;
		}
		public void SetSessionProperty(string propertyName, object value) 
		{
			holder.SetSessionProperty(propertyName, value) ;
		}
	}

}
