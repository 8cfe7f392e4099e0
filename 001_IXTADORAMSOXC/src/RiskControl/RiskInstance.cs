/*
 * Refers to a risk either directly or by its ID, and keeps a list of control points for that
 * reference. Only the ID and the control points are written to XML. After loading, the Risk getter
 * resolves the ID through SOXPlugin.Manager.FindRisk on first access and caches the result.
 */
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
	public class RiskInstance
	{
		private Risk risk = null;
		private string riskid="";
		private ArrayList controlPoints = null;

		public RiskInstance(){
		}

		/// <summary>
		/// The stored ID stays empty until ID is read, which copies it from the risk.
		/// </summary>
		public RiskInstance(Risk therisk){
			this.risk=therisk;
		}


		[XmlIgnore]
		public Risk Risk
		{
			get
			{
				// A lookup that finds nothing leaves risk null, so the next read searches again;
				// an empty ID skips the lookup and yields null.
				if (risk == null)
				{
					if (riskid.Length > 0)
						risk = SOXPlugin.Manager.FindRisk(riskid);
				}
				return risk;
			}
			set
			{
				risk = value;
			}
		}

		public string ID
		{
			// Reading the ID refreshes the stored ID from the attached risk. With no risk attached
			// it returns the ID that was set, so an unresolved instance keeps its reference.
			get
			{
				if (risk == null)
					return riskid;
				else
				{
					riskid = risk.RiskID;
					return riskid;
				}
			}
			set
			{
				this.riskid = value;
			}
		}

		public ArrayList ControlPoints
		{
			get
			{
				// A missing list is created empty on read, so ControlPoints never returns null.
				if (controlPoints == null)
					controlPoints = new ArrayList();

				return this.controlPoints;
			}
			set
			{
				this.controlPoints = value;
			}
		} 
	}



}
