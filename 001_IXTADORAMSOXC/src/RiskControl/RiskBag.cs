using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Drawing.Design;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using Office = Microsoft.Office.Core;
using XPTable.Models;
using IXTADOR.AM;
using IXTADOR.AM.Api;
using IXTADOR.AM.Api.Data.Report;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Resources.Resolutions;
using IXTADOR.AM.Core.Resources.ProcessModel;
using IXTADOR.AM.Core.Runtime.Properties;
using IXTADOR.AM.GUI;
using IXTADOR.AM.GUI.Workbench;
using IXTADOR.AM.GUI.Workbench.Views;
using IXTADOR.AM.GUI.Workbench.Browser;
using IXTADOR.AM.GUI.Graphical;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Dialog;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.OS;
using IXTADOR.AM.GUI.Model;
using IXTADOR.AM.GUI.Navigator;
using IXTADOR.AM.GUI.OrgStructure;
using IXTADOR.AM.SOXC;

namespace IXTADOR.AM.SOXC.RiskControl
{
	/// <summary>
	/// Holds the risk list that is serialized as the root of the risks XML, and implements
	/// ISessionPropertiesHolder by delegating to its own holder.
	/// </summary>
	public class RiskBag : ISessionPropertiesHolder
	{
		public RiskBag() : this(new ArrayList())
		{
		}

	    /// <summary>
	    /// Each entry is written as a Risk element; items of other types in this list would not
	    /// serialize as declared.
	    /// </summary>
	    [XmlElement(Type=typeof(Risk))]
	    public ArrayList  list=null;

		private SessionPropertiesHolder holder = new SessionPropertiesHolder();

		/// <summary>
		/// The list is kept by reference, not copied, and every risk already in it is pointed back
		/// at this bag.
		/// </summary>
		public RiskBag(ArrayList l)
		{
			list=l;
			SetAsBag();
		}

		/// <summary>
		/// Method that is used to reset all of the risks in the
		/// risks bag to itself. This is needed during reading from
		/// XML stream and Serialization
		/// </summary>
		public void SetAsBag()
		{
			// Throws if the list is null or holds anything that is not a Risk.
			foreach (Risk r in list)
				r.Bag = this;
		}

	  	/// <summary>
	  	/// Unlike Add, this does not clear the removed risk's Bag, so it still points at this bag.
	  	/// </summary>
	  	public void Remove(int idx)  
		{
			list.RemoveAt(idx);
		}

	  	public void Add(Risk newrisk)  
		{
			this.list.Add(newrisk);
			newrisk.Bag = this;
		}

	  	/// <summary>
	  	/// Removed risks keep their Bag reference.
	  	/// </summary>
	  	public void Clear()  
		{
			this.list.Clear();
		}

		public int Count 
		{
			get
			{
				return list.Count;
			}
		}

		#region ISessionPropertiesHolder Members

		/// <summary>
		/// Used to get the session property value.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <returns>The object that represents the current value of the property.</returns>
		public object GetSessionProperty(string propertyName)
		{
			return holder.GetSessionProperty(propertyName);
		}

		/// <summary>
		/// Used to set the session property value.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <param name="value">The value of the property.</param>
		public void SetSessionProperty(string propertyName, object value)
		{
			holder.SetSessionProperty(propertyName, value);
		}
		#endregion

	}
}
