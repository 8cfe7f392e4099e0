/*
 * Models a control point node with text fields, COSO attribute, importance degree, child notes,
 * COSO entries and tests, and converts a whole ControlPointBag to and from UTF-8 XML. Each new
 * node gets a fresh id, and the parent constructor links the child to its parent by id and appends
 * it to the parent's SubNotes. ToXml and FromXml share one static serializer, created on first use
 * by either method.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.Core.Resources.ProcessModel;

namespace IXTADOR.AM.SOXC.RiskControl
{
	/// <summary>
	/// 内控点节点信息（XML Node）
	/// </summary>
	public class ControlPoint : SOXElement
	{
		private ControlPointBag bag=null;
		private string url="";
		private string comments="";
		private string workflowURL="";
		private string frequency="";
		private string name="";
		private string description="";
		private string rtfm="";
		private string id="";

		private string controlType="";
		private int _COSOAttribute=0;
		private int importanceDegree=0;
		public string Code;
		public string ParentId;
		public ArrayList SubNotes=null;
		public ArrayList Cosos=null;
		public ControlPoint()
		{
			// Both constructors route through XControlPoint, so every instance starts with empty
			// SubNotes and Cosos lists and its own id.
			this.XControlPoint();
		}
		public void XControlPoint()
		{
			SubNotes=new ArrayList();
			Cosos=new ArrayList();
			// A GUID string with its dashes removed leaves 32 hex characters.
			this.Id=System.Guid.NewGuid().ToString().Replace("-","");
		}
		public ControlPoint(ControlPoint parent)
		{
			this.XControlPoint();
			// parent must not be null, and its SubNotes must still hold a list, or this
			// constructor throws.
			ParentId=parent.Id;
			parent.SubNotes.Add(this);
		}
		/// <summary>
		/// Excluded from XML, so a deserialized point has no Bag until code assigns one.
		/// </summary>
		[XmlIgnore]
		public ControlPointBag Bag
		{
			get { return bag; }
			set { bag = value; }
		}
		public string URL
		{
			get { return  url; }
			set { url = value; }
		}
		public string Comments
		{
			get { return  comments ; }
			set { comments  = value; }
		}
		public string WorkflowURL
		{
			get { return  workflowURL ; }
			set { workflowURL  = value; }
		}
		public string Frequency
		{
			get { return frequency; }
			set { frequency = value; }
		}
		public string Name
		{
			get { return name; }
			set { name = value; }
		}
		public string Description 
		{
			get { return description; }
			set { description = value; }
		}
		public string Documentation
		{
			get { return rtfm; }
			set { rtfm = value; }
		}
		public string Id
		{
			get { return id; }
			set { id = value; }
		}
		public string ControlType
		{
			get { return controlType; }
			set { controlType = value; }
		}

		public int COSOAttribute
		{
			get { return _COSOAttribute;}
			set { _COSOAttribute = value;}
		}

		public int ImportanceDegree
		{
			get { return importanceDegree; }
			set { importanceDegree = value; }
		}

		ArrayList tests=null;
		public ArrayList Tests
		{
			get 
			{
				// Created lazily, so reading Tests yields a list unless a caller has set it to
				// null.
				if(tests==null)
					tests=new ArrayList();
				return tests;
			}
			set 
			{
				tests = value;
			}
		}

		/// <summary>
		/// ArrayList members are untyped, so the serializer must be told these element types in
		/// advance.
		/// </summary>
		public static Type[] Stypes()
		{
			ArrayList sl=new ArrayList();
			sl.Add(typeof(ControlPoint));
			sl.Add(typeof(StructuredNote));
			Type[] t=(Type[])sl.ToArray(typeof(Type));
			return t;
		}
		public static string ToXml(ControlPointBag bag)
		{
			try
			{
				string result =null;
				MemoryStream xmlStream=new MemoryStream();
				System.Xml.XmlTextWriter xmlWrite=new System.Xml.XmlTextWriter(xmlStream,System.Text.Encoding.UTF8);

				if(xs==null)
					xs=new XmlSerializer(typeof(ControlPointBag),ControlPoint.Stypes());
				xs.Serialize(xmlWrite,bag); //序列化

				//从xml输出流中获得执行结果字符数组
				xmlStream=(MemoryStream)xmlWrite.BaseStream;
				result = SOXPlugin.UTF8ByteArrayToString(xmlStream.ToArray());
				return result;
			}
			catch(Exception e)
			{
				// Any failure is logged with a localized message and turns into a null result.
				string s=SOXPlugin.Message.GetString("Message.BagToHostError");
				string inner=e.InnerException!=null ? e.InnerException.Message : "";
				IXTADOR.AM.GUI.Plugin.GUIPlugin.Log(s+e.Message+inner);
				return null;
			}
		}
		public static ControlPointBag FromXml(string xmlString)
		{
			MemoryStream xmlStream=new MemoryStream(SOXPlugin.StringToUTF8ByteArray(xmlString));
			System.Xml.XmlTextWriter xmlWrite=new System.Xml.XmlTextWriter(xmlStream,System.Text.Encoding.UTF8);
			if(xs==null)
				xs=new XmlSerializer(typeof(ControlPointBag),ControlPoint.Stypes());
			XmlReaderSettings settings=new XmlReaderSettings();
			// DTDs are rejected and no external resolver is used; such input throws, and this
			// method catches nothing.
			settings.DtdProcessing=DtdProcessing.Prohibit;
			settings.XmlResolver=null;
			ControlPointBag bag = xs.Deserialize(XmlReader.Create(xmlStream,settings)) as ControlPointBag;
			// If the root is not a ControlPointBag, the as-cast yields null and this call throws.
			bag.SetAsBag();
			return bag;
		}
		public static XmlSerializer xs=null;
	}
}
