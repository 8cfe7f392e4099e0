/*
 * Holds the compliance data kept for each process object: risks, control-point ids, activity and
 * rating fields, update and review dates, and RACI role strings. The bag appears in a property
 * grid through ICustomTypeDescriptor, which wraps each property in UserPropertyDescriptor so that
 * labels, categories and descriptions come from the plugin's localized messages. The
 * StringConverter subclasses fill drop-down lists from the plugin manager's criteria, risks and
 * ratings. Persistence uses one static XmlSerializer through ToXml and FromXml, and members marked
 * XmlIgnore are not saved. Control points are stored as ids and resolved through SOXPlugin.Manager
 * each time they are requested.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using System.Resources;
using System.IO;
using System.Text;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN;
using IXTADOR.AM.GUI.Dialogs;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.SOXC;
using IXTADOR.AM.SOXC.RiskControl;
using IXTADOR.AM.SOXC.Editors;
using IXTADOR.AM.GUI.Editors.BPObjects.BPMN;
using IXTADOR.AM.GUI.Views.ProcessModel.BPObjects;

namespace IXTADOR.AM.SOXC
{
	#region Lookup value converters for properties
	/// <summary>
	/// Returning true makes the property grid offer a drop-down for every derived converter.
	/// </summary>
	public abstract class SOXConverter : StringConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	}

	public class FrequencyConverter : SOXConverter
	{
		/// <summary>
		/// False lets the user type a frequency that is not in the list.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return false;
		}
		/// <summary>
		/// The five entries are looked up in the message resources on each call, in fixed order
		/// from yearly to hourly.
		/// </summary>
		public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			ArrayList list = new ArrayList();
			list.Add(SOXPlugin.Message.GetString("Message.Yearly"));
			list.Add(SOXPlugin.Message.GetString("Message.Monthly"));
			list.Add(SOXPlugin.Message.GetString("Message.Weekly"));
			list.Add(SOXPlugin.Message.GetString("Message.Daily"));
			list.Add(SOXPlugin.Message.GetString("Message.Hourly"));
			return new StandardValuesCollection(list);
		}
	}
	public class SOXAssertionConverter:SOXConverter
	{	
		public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{	
			ArrayList list = new ArrayList();
			// Reads the manager's shared criteria list each time values are requested. Each entry
			// is expected to be a SOXAssertion.
			for (int n=0;n<SOXPlugin.Manager.Criteria.Count; n++)
			{
				list.Add((SOXPlugin.Manager.Criteria.list[n] as SOXAssertion).Criteria);
			}
			// When the source list is empty, the drop-down still offers the single localized
			// Message.None entry.
			if (list.Count == 0)
				list.Add(SOXPlugin.Message.GetString("Message.None"));
			return new StandardValuesCollection(list);
		}		
	}
	public class ControlTypesConverter: SOXConverter
	{	
		public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{	
			ArrayList list = new ArrayList();
			list.Add(SOXPlugin.Message.GetString("Enum.ControlTypes.Manual"));
			list.Add(SOXPlugin.Message.GetString("Enum.ControlTypes.Automatic"));
			return new StandardValuesCollection(list);
		}		
	}
	public class RiskConverter : SOXConverter
	{	
		public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{	
			ArrayList list = new ArrayList();
			for (int n=0;n<SOXPlugin.Manager.Risks.Count; n++)
			{
				// Offers risk numbers rather than risk names as the choices.
				list.Add((SOXPlugin.Manager.Risks.list[n] as Risk).RiskNumber);
			}
			if (list.Count == 0)
				list.Add(SOXPlugin.Message.GetString("Message.None"));

			return new StandardValuesCollection(list);			
		}		
	}
	public class EvaluationConverter:SOXConverter
	{	
		public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{	
			ArrayList list = new ArrayList();
			for (int n=0;n<SOXPlugin.Manager.Ratings.Count; n++)
			{
				// Lists each rating's Criteria text. These are the choices shown for
				// ActualComplianceRating.
				list.Add((SOXPlugin.Manager.Ratings.list[n] as Rating).Criteria);
			}
			if (list.Count == 0)
				list.Add(SOXPlugin.Message.GetString("Message.None"));
			return new StandardValuesCollection(list);
		}		
	}
	#endregion
	#region Extend preoperty set with localized labels
	/// <summary>
	/// Wraps a reflected property descriptor and forwards all value access to it unchanged.
	/// Category, description and display name are replaced by localized strings looked up by the
	/// property's Name whenever a non-empty string exists.
	/// </summary>
	public class UserPropertyDescriptor : PropertyDescriptor
	{
		PropertyDescriptor baseProp;

		/// <summary>
		/// The filter argument is not used by this wrapper.
		/// </summary>
		public UserPropertyDescriptor(PropertyDescriptor baseProp, Attribute[] filter) : base(baseProp)
		{
			this.baseProp = baseProp;
		}

		public override string Name { get { return baseProp.Name; } }


		public override string Category
		{ 
			get 
			{
				// Keys follow "PropertyNames.<Name>.Cat", so Evaluation looks up
				// "PropertyNames.Evaluation.Cat". A null or empty result falls back to the
				// attribute category.
				string label = (SOXPlugin.Message).GetString("PropertyNames." + Name + ".Cat");
				if (label != null && label != "")
					return label; 
				return baseProp.Category; 
			} 
		}

		public override string Description 
		{ 
			get 
			{
				string label = (SOXPlugin.Message).GetString("PropertyNames." + Name + ".Desc");
				if (!String.IsNullOrEmpty(label))
					return label; 
				return baseProp.Description; 
			} 
		}


		public override string DisplayName 
		{ 
			get 
			{
				string label = (SOXPlugin.Message).GetString("PropertyNames." + Name);
				if (!String.IsNullOrEmpty(label))
					return label; 
				// When no label exists, this falls back to the raw property name, not to the
				// wrapped DisplayName.
				return baseProp.Name; 
			} 
		}

		public override bool IsReadOnly { get { return baseProp.IsReadOnly; } }

		public override bool CanResetValue(Object component)
		{
			return baseProp.CanResetValue(component);
		}

		public override Type ComponentType { get { return baseProp.ComponentType; } }

		/// <summary>
		/// Reads and writes go straight to the wrapped descriptor, so the grid edits the bag's real
		/// properties.
		/// </summary>
		public override Object GetValue(Object component)
		{
			return baseProp.GetValue(component);
		}
		public override Type PropertyType { get { return baseProp.PropertyType; } }

		public override void ResetValue(Object component)
		{
			baseProp.ResetValue(component);
		}
		public override void SetValue(Object component, Object Value)
		{
			baseProp.SetValue(component, Value);
		}
		public override bool ShouldSerializeValue(Object component)
		{
			return baseProp.ShouldSerializeValue(component);
		}
	}
#endregion
	
	public class SOXBag : ICustomTypeDescriptor
	{
		/// <summary>
		/// XmlSerializer needs this parameterless constructor. Both constructors create empty Risks
		/// and ControlPointsIds, so callers can add items without checking for null.
		/// </summary>
		public SOXBag()
		{
			Risks = new ArrayList(); 
			ControlPointsIds = new List<string>();
		}
		
		/// <summary>
		/// obj must not be null, because its Name is read at once. The name is copied, so a later
		/// rename of the object does not change ActivityDefinition.
		/// </summary>
		public SOXBag(BPD_Base obj)
		{
			SOXedObject = obj;
			ActivityDefinition = obj.Name;
			Risks = new ArrayList(); 
			ControlPointsIds = new List<string>();
		}

		#region ICustomDescriptor methods
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] filter)
		{
			// Looks up properties by type rather than by instance, so the lookup does not call
			// back into this descriptor. The incoming filter is applied here, so members hidden
			// with Browsable(false) stay out of the result.
			PropertyDescriptorCollection baseProps = System.ComponentModel.TypeDescriptor.GetProperties(this.GetType(), filter);

			PropertyDescriptor[] newProps = new PropertyDescriptor[baseProps.Count];

			for (int i = 0; i < baseProps.Count; i++)
			{
				// Every remaining property is wrapped, which is what gives the grid its localized
				// labels.
				newProps[i] = new UserPropertyDescriptor(baseProps[i], filter);
				string oldname = baseProps[i].DisplayName;
				string newname = ((UserPropertyDescriptor)newProps[i]).DisplayName;
			}		
			PropertyDescriptorCollection res = new PropertyDescriptorCollection(newProps);
			return res; 
		}
		AttributeCollection ICustomTypeDescriptor.GetAttributes()
		{
			// Passing true bypasses this class's own ICustomTypeDescriptor, which would otherwise
			// lead straight back into these methods.
			return System.ComponentModel.TypeDescriptor.GetAttributes(this, true);
		}

		String ICustomTypeDescriptor.GetClassName()
		{
			return  System.ComponentModel.TypeDescriptor.GetClassName(this, true);
		}

		String ICustomTypeDescriptor.GetComponentName()
		{
			return System.ComponentModel.TypeDescriptor.GetComponentName(this, true);
		}

		TypeConverter ICustomTypeDescriptor.GetConverter()
		{
			return System.ComponentModel.TypeDescriptor.GetConverter(this, true);
		}

		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
		{
			return  System.ComponentModel.TypeDescriptor.GetDefaultEvent(this, true);
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
		{
			return System.ComponentModel.TypeDescriptor.GetEvents(this, attributes, true);
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
		{
			return System.ComponentModel.TypeDescriptor.GetEvents(this, true);
		}

		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
		{
			return System.ComponentModel.TypeDescriptor.GetDefaultProperty(this, true);
		}

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
		{
			// The unfiltered request returns plain reflected descriptors, without the localized
			// wrappers.
			return System.ComponentModel.TypeDescriptor.GetProperties(this, true);
		}

		object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
		{
			return System.ComponentModel.TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
		{
			// The bag owns all of its properties, so values are read from and written to this
			// instance.
			return this;
		}
		#endregion

		#region Serialization
		/// <summary>
		/// Risks is an untyped ArrayList, so the serializer can only write and read RiskInstance
		/// elements if that type is declared here.
		/// </summary>
		public static Type[] Stypes() 
		{ 
			ArrayList list = new ArrayList(); 
			list.Add(typeof(RiskInstance));
			Type[] types = (Type[])list.ToArray(typeof(Type)); 
			return types; 
		}   
		/// <summary>
		/// Built once when the type is initialized and shared by ToXml and FromXml.
		/// </summary>
		public static XmlSerializer xs = new XmlSerializer(typeof(SOXBag), Stypes());
		#endregion

		#region Data members
		private bool connected = false;
		/// <summary>
		/// Runtime-only state. It is neither shown in the grid nor saved.
		/// </summary>
		[XmlIgnore]
		[Browsable(false)]
		public bool IsConnected
		{
			set {connected = value;}
			get {return connected;}
		}
		#region Risks
		protected ArrayList risks = null; 
		[Browsable(false)]
		public ArrayList Risks
		{
			set {risks = value;}
			get {return risks;}
		}
		/// <summary>
		/// Does nothing for a null bag. Otherwise the new risk goes into the bag as a RiskInstance
		/// and also into the manager's shared Risks list. RiskID is set to the number as text, so
		/// 12 gives "12".
		/// </summary>
		public static void AddRisk(SOXBag bag, string name, int risknumber, string riskinfo)
		{
			if (bag != null)
			{// add risk: shalll add to target and to disk
				RiskInstance ri = new RiskInstance();
				ri.Risk = new Risk(risknumber, name, riskinfo);
				ri.Risk.RiskID = risknumber.ToString();
				bag.Risks.Add(ri);
				SOXPlugin.Manager.Risks.Add(ri.Risk);	
			}
		}
		#endregion
		#region Control Points
		protected List<string> controlPoints = null;
		[Browsable(false)]
		public List<string> ControlPointsIds
		{
			set {controlPoints = value;}
			get {return controlPoints;}
		}
		/// <summary>
		/// Resolves the bag's own control-point ids through the manager. Ids that do not resolve
		/// are skipped, and a repeated point appears once, in first-seen order.
		/// </summary>
		public List<ControlPoint> GetIndependentControlPoints()
		{
			List<ControlPoint> cptrs = new List<ControlPoint>();
			if (null != controlPoints)
			{
				string id = null;
				ControlPoint cp = null;
				foreach (string cpid in controlPoints)
				{
					id = cpid;
					cp = SOXPlugin.Manager.FindControlPoint(id);
					if (null != cp && !cptrs.Contains(cp))
						cptrs.Add(cp);
				}
			}
			return cptrs;
		}
		public List<ControlPoint> GetControlPointsFromRisks()
		{
			List<ControlPoint> cptrs = new List<ControlPoint>();
			// Entries that are not RiskInstance are skipped. One list is shared across all risks,
			// so a point used by two risks appears once.
			foreach(object o in Risks)
			{
				RiskInstance ri = o as RiskInstance;
				if (null == ri)
					continue;
				EnumerateRiskControlPoints(ri, cptrs);
			}
			return cptrs;
		}
		/// <summary>
		/// Adds the points listed on the risk definition first, then those listed on the instance.
		/// Unresolved ids are skipped, and so are points already in the collection, including ones
		/// that were there before the call.
		/// </summary>
		public static void EnumerateRiskControlPoints(RiskInstance ri, ICollection<ControlPoint> controlPoints)
		{
			string id = null;
			ControlPoint cp = null;
			foreach (object o in ri.Risk.ControlPoints)
			{
				// Entries must be strings; any other type raises InvalidCastException.
				id = (string) o;
				cp = SOXPlugin.Manager.FindControlPoint(id);
				if (null != cp && !controlPoints.Contains(cp))
					controlPoints.Add(cp);
			}
			foreach (object o in ri.ControlPoints)
			{
				id = (string) o;
				cp = SOXPlugin.Manager.FindControlPoint(id);
				if (null != cp && !controlPoints.Contains(cp))
					controlPoints.Add(cp);
			}
		}
		#endregion
		#region Activity data
		protected string activitydefinition = "";
		[Browsable(false)]
		[Category("Description")]
		[Description("Description defining the activity")]
		public string ActivityDefinition
		{
			set {activitydefinition = value;}
			get {return activitydefinition;}
		}
		protected string actualcompliancerating = null;
		[TypeConverter (typeof (EvaluationConverter))]
		public string ActualComplianceRating
		{
			set {actualcompliancerating = value;}
			get {
				// A null or empty value is replaced by the localized Enum.ComplianceRatings.Meet
				// text and stored in the field, so reading the property can change the bag.
				if (null == actualcompliancerating || actualcompliancerating == "")
					actualcompliancerating = SOXPlugin.Message.GetString("Enum.ComplianceRatings.Meet");
				return actualcompliancerating;
			}
		}
		protected int evaluation = 0;
		[Category("Compliance")]
		[Description("A score in the range [0..10]")]
		public int Evaluation
		{
			set 
			{
					// Values outside 0 to 10 are ignored without an error. For example, setting 11
					// keeps the previous score.
					if (value >= 0 && value <= 10)evaluation = value;
			}
			get {return evaluation;}
		}
		#endregion
		#region Time dimensions
		protected DateTime lastupdated;
		/// <summary>
		/// Shown read-only in the grid, but code can still set it through the setter.
		/// </summary>
		[ReadOnly(true)]
		[Description("Date of last update")]
		[Category("Update")]
		public DateTime LastUpdated
		{
			set {lastupdated = value;}
			get {return lastupdated;}
		}
		protected string lastupdater;
		public string LastToUpdate
		{
			set {lastupdater = value;}
			get {return lastupdater;}
		}
		protected DateTime lastevaluated;
		[Category("Review")]
		[Description("Date of last evaluation")]
		public DateTime LastEvaluated
		{
			set {lastevaluated = value;}
			get {return lastevaluated;}
		}
		protected string lastevaluator;
		public string LastEvaluator
		{
			set {lastevaluator = value;}
			get {return lastevaluator;}
		}
		protected DateTime lastexternalreview;
		public DateTime LastExternalReview
		{
			set {lastexternalreview = value;}
			get {return lastexternalreview;}
		}
		#endregion
		#region Roles & RACI
		protected string accountable;
		/// <summary>
		/// The RACI role strings are hidden from the property grid but are still serialized.
		/// </summary>
		[Browsable(false)]
		public string Accountable
		{
			set {accountable = value;}
			get {return accountable;}
		}
		protected string responsible;
		[Browsable(false)]
		public string Responsible
		{
			set {responsible = value;}
			get {return responsible;}
		}			
		protected string supportive;
		[Browsable(false)]
		public string Supportive
		{
			set {supportive = value;}
			get {return supportive;}
		}
		protected string consulted;
		[Browsable(false)]
		public string Consulted
		{
			set {consulted = value;}
			get {return consulted;}
		}
		protected string informed;
		[Browsable(false)]
		public string Informed
		{
			set {informed = value;}
			get {return informed;}
		}
		protected string verifies;
		[Browsable(false)]
		public string Verifies
		{
			set {verifies = value;}
			get {return verifies;}
		}
		protected string signs;
		[Browsable(false)]
		public string Signs
		{
			set {signs = value;}
			get {return signs;}
		}
		#endregion

		#region Xmlization
		/// <summary>
		/// Together with StringToUTF8ByteArray, this moves XML text to and from UTF-8 bytes for
		/// ToXml and FromXml.
		/// </summary>
		private static string UTF8ByteArrayToString(byte[] characters)
		{
			UTF8Encoding encoding = new UTF8Encoding(); 
			string constructedString = encoding.GetString(characters); 
			return (constructedString); 
		}
		private static Byte[] StringToUTF8ByteArray(string xmlString)
		{ 
			UTF8Encoding encoding = new UTF8Encoding(); 
			Byte[] byteArray = encoding.GetBytes(xmlString); 
			return byteArray; 
		}		
		public static string ToXml(SOXBag bag)
		{ 
			try
			{
				string result = null; 
				MemoryStream memoryStream = new MemoryStream(); 
				// Serializes into memory as UTF-8, then decodes the whole buffer back into a
				// string.
				XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8); 
				xs.Serialize(xmlTextWriter, bag); 
				memoryStream = (MemoryStream)xmlTextWriter.BaseStream; 
				result = UTF8ByteArrayToString(memoryStream.ToArray()); 
				return result; 
			}
			catch (Exception ex)
			{
				// On any failure, this logs the localized message followed by the exception text
				// and returns null, so callers must handle a null result.
				string msg = (SOXPlugin.Message).GetString("Message.BagToHostError");
				GUIPlugin.Log(msg + ex.Message);
				return null;
			}
		} 
		public static SOXBag FromXml(string xmlString)
		{  
			// Encodes the text as UTF-8 bytes and deserializes from that stream. Errors reach the
			// caller, unlike in ToXml.
			MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(xmlString)); 
			XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8); 
			// IsConnected, SOXedObject and Changed are XmlIgnore, so a bag read here keeps their
			// default values.
			SOXBag bag = xs.Deserialize(memoryStream) as SOXBag; 
			return bag; 
		}
		#endregion
		#region SOXedObject
		protected BPD_Base soxedobject = null;
		/// <summary>
		/// Link back to the process object. It is not saved, so it must be set again after FromXml.
		/// </summary>
		[XmlIgnore]
		[Browsable(false)]
		public BPD_Base SOXedObject
		{
			set { soxedobject = value;}
			get {return soxedobject;}
		}
		#endregion
		#region Changed as flag
		protected bool changed = false;
		/// <summary>
		/// Not saved, so a bag read with FromXml starts out as unchanged.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public bool Changed
		{
			set { changed = value;}
			get {return changed;}
		}
		#endregion
		#endregion
	}
}
