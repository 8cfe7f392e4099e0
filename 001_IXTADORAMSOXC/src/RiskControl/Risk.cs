/*
 * Models a single risk with its name, description, kind, importance, documentation, link and lists
 * of assertions and control points. It also converts a whole RiskBag to and from UTF-8 XML.
 * Serialization goes through one static XmlSerializer built lazily for RiskBag, with Stypes
 * supplying the element types the untyped lists can hold. The Bag back-reference is left out of
 * the XML, so FromXml relinks every risk to its bag after deserializing.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.ComponentModel;
using System.Text;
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
	public class Risk : SOXElement
	{
		private RiskBag bag = null;
		private string riskURL = "";
		private string riskKind = "";
		private ArrayList assertions = null;
		private string riskname = "";
		private string importance = "";
		private ArrayList controlPoints = null;
		private string riskdescription = "";
		private string documentation = "";

		/// <summary>
		/// RiskID is what gets serialized, and RiskNumber converts to and from it, so 7 is stored
		/// as "7"; a RiskID that is not an integer makes the RiskNumber getter throw
		/// FormatException.
		/// </summary>
		[Browsable(false)]
		public string RiskID = "-1";

		private enum Kind
		{
			Security, Reconciliation, Outage, Loss, Legal, ITStrategy
		}
 
		private enum ImportanceDegree
		{
			Low, Medium, High
		}

		public static XmlSerializer xs=null;

		/// <summary>
		/// XmlSerializer needs this parameterless constructor; it sets the number to 0, replacing
		/// the field's "-1".
		/// </summary>
		public Risk()
		{
			this.RiskNumber = 0;
			this.RiskName = "";
			this.RiskDescription = "";
		}

		public Risk(int risk,string name,string desc)
		{
			this.RiskNumber = risk;
			this.RiskName = name;
			this.RiskDescription = desc;
		}

		[XmlIgnore]
		public int RiskNumber
		{
			get{ 
				return Convert.ToInt32(RiskID);
			}
			set
			{
				this.RiskID = Convert.ToString(value);
			}
		} 

		/// <summary>
		/// The bag link is not written to XML; RiskBag.Add and SetAsBag restore it instead.
		/// </summary>
		[XmlIgnore]
		public RiskBag Bag
		{
			get
			{
				return this.bag;
			}
			set
			{
				this.bag = value;
			}
		}

		public string RiskURL
		{
			get
			{ 
				return this.riskURL;
			}
			set
			{
				this.riskURL = value;
			}
		}

		public string RiskKind
		{
			get
			{
				return this.riskKind;
			}
			set
			{
				this.riskKind = value;
			}
		}

		/// <summary>
		/// A null list is replaced with an empty one on read, so this getter never returns null,
		/// even after the setter was given null.
		/// </summary>
		public ArrayList Assertions
		{
			get
			{
				if (assertions == null)
					assertions = new ArrayList();
				return this.assertions;
			}
			set
			{
				this.assertions = value;
			}
		}

		public string RiskName
		{
			get
			{
				return this.riskname;
			}
			set
			{
				this.riskname = value;
			}
		}

		public string Importance
		{
			get
			{
				return this.importance;
			}
			set
			{
				this.importance = value;
			}
		}

		public ArrayList ControlPoints
		{
			get
			{
				if (controlPoints == null)
					controlPoints = new ArrayList();

				return this.controlPoints;
			}
			set
			{
				this.controlPoints = value;
			}
		} 

		public string RiskDescription
		{
			get
			{
				return this.riskdescription;
			}
			set
			{
				this.riskdescription = value;
			}
		}

		public string Documentation
		{
			get
			{
				return this.documentation;
			}
			set
			{
				this.documentation = value;
			}
		}

		/// <summary>
		/// The ArrayList members carry no element type for XmlSerializer, so every type stored in
		/// them has to be listed here before it can be serialized.
		/// </summary>
		public static Type[] Stypes()
		{
			ArrayList types = new ArrayList();
			types.Add(typeof(Risk));
			types.Add(typeof(ControlPoint));
			types.Add(typeof(SOXAssertion));

			Type[] j = (Type[])types.ToArray(typeof(Type));
			return j;

		}

		public static string ToXml(RiskBag bag)
		{
			try
			{
				string Result = null;
				MemoryStream buffer = new MemoryStream();
				XmlTextWriter xmlwri = new XmlTextWriter(buffer,Encoding.UTF8);

				if (xs == null)
					xs = new XmlSerializer(typeof(RiskBag),Stypes());
				xs.Serialize(xmlwri, bag);

				buffer = (MemoryStream)xmlwri.BaseStream;
				Result = SOXPlugin.UTF8ByteArrayToString(buffer.ToArray());

				return Result;
			}
			catch(Exception e)
			{
				// Any failure is logged together with the inner exception's message and reported
				// to the caller as null, not rethrown.
				string toplog = SOXPlugin.Message.GetString("Message.BagToHostError");
				GUIPlugin.Log(toplog + e.Message + (e.InnerException != null ? e.InnerException.Message : ""));
				return null;
			}
		}

		public static RiskBag FromXml(string xmlString)
		{
			MemoryStream buffer = new MemoryStream(SOXPlugin.StringToUTF8ByteArray(xmlString));
			XmlTextWriter xmlwri = new XmlTextWriter(buffer,Encoding.UTF8);
			if (xs == null)
				xs = new XmlSerializer(typeof(RiskBag),Stypes());

			RiskBag risks = xs.Deserialize(buffer) as RiskBag;
			// Deserialization leaves each risk's Bag unset, so every risk is pointed back at the
			// returned bag here.
			risks.SetAsBag();
			return risks;
		}

	}
}
