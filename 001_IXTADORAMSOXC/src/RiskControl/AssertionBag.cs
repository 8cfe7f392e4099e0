/*
 * Holds a list of SOXAssertion objects for XML serialization and keeps each assertion's Bag
 * pointing back to this bag. Session properties go to a private holder, which the serializer does
 * not write.
 */
using System ;
using System.Collections ;
using System.Xml;
using System.Xml.Serialization;

using IXTADOR.AM.Core.Resources ;
using IXTADOR.AM.Core.Resources.ProcessModel ;
using IXTADOR.AM.Core.Resources.Workspace ;

using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects ;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN ;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Transactions ;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.Serialization ;
using IXTADOR.AM.Core.Runtime ;
using IXTADOR.AM.Core.Runtime.Properties ;
using IXTADOR.AM.GUI.Dialogs ;
using IXTADOR.AM.GUI.Viewers ;
using IXTADOR.AM.GUI.Plugin ;



namespace IXTADOR.AM.SOXC.RiskControl
{
	public class AssertionBag : ISessionPropertiesHolder
	{
		public AssertionBag() : this(new ArrayList())
		{
		}

		/// <summary>
		/// Each list item is written as an element of type SOXAssertion. SetAsBag casts every item
		/// to SOXAssertion, so an item of another type throws there.
		/// </summary>
		[XmlElement(Type=typeof(SOXAssertion))]
		public ArrayList list = null ;

		SessionPropertiesHolder holder = new SessionPropertiesHolder() ;

		public AssertionBag(ArrayList l)
		{
			list = l ;
			SetAsBag() ;
		}
		/// <summary>
		/// Only Add and this method set Bag, so this must be called whenever the list is filled any
		/// other way.
		/// </summary>
		public void SetAsBag()
		{
			foreach(SOXAssertion n in list)
				n.Bag = this ;
		}
		/// <summary>
		/// ArrayList.RemoveAt throws ArgumentOutOfRangeException for an index outside the list.
		/// </summary>
		public void Remove(int idx) 
		{
			list.RemoveAt(idx) ;
		}
		public void Add(SOXAssertion n) 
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
		}	}

}
