/*
 * Defines the structured note tree and its XML form. StructuredNote objects link to their children
 * through SubNotes and to their parent by ParentId. A StructuredNoteBag groups notes for
 * serialization, and each note keeps a back-reference to its bag. ToXml and FromXml convert a bag
 * to and from a string through one static XmlSerializer built on first use. FromXml also restores
 * the back-references, which the XML does not hold.
 */
using System ;
using System.IO ;
using System.Collections ;
using System.Text ;
using System.Xml ;
using System.Xml.Serialization ;
using System.Resources ;

using IXTADOR.AM.Core.Runtime ;
using IXTADOR.AM.Core.Runtime.Properties ;
using IXTADOR.AM.GUI.Plugin ;
using IXTADOR.AM.SOXC ;
namespace IXTADOR.AM.SOXC.RiskControl
{
	public class StructuredNoteBag : ISessionPropertiesHolder
	{
		public StructuredNoteBag() : this(new ArrayList())
		{
		}

		[XmlElement(Type=typeof(StructuredNote))]
		public ArrayList Notes = null ;

		SessionPropertiesHolder holder = new SessionPropertiesHolder() ;

		/// <summary>
		/// Every note in l gets its Bag pointed here, so every entry must be a StructuredNote.
		/// </summary>
		public StructuredNoteBag(ArrayList l)
		{
			Notes = l ;
			SetAsBag() ;
		}
		public void SetAsBag()
		{
			foreach(StructuredNote n in Notes)
				n.Bag = this ;
		}
		public void Remove(int idx) 
		{
			Notes.RemoveAt(idx) ;
		}
		public void Add(StructuredNote n) 
		{
			Notes.Add(n) ;
			n.Bag = this ;
		}
		public void Clear() 
		{
			Notes.Clear() ;
		}
		public int Count
		{
			get
			{
				return Notes.Count ;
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

	/// <summary>
	/// Base for SOX elements, which answer adapter requests through the platform's adapter manager.
	/// </summary>
	public class SOXElement : IAdaptable
	{
		public object GetAdapter(System.Type adapterType)
		{
			return Platform.AdapterManager.GetAdapter(this, adapterType) ;
		}
	}

	public class StructuredNote : SOXElement
	{


		public string Code ;
		public string Name ;
		public string Description ;
		public string Id ;
		public string ParentId ;
		public string Documentation ;
		public string Specifications ;
		public string ControlPattern ;
		public string CheckingMethod ;

		/// <summary>
		/// Shared setup for both constructors: an empty child list and a new Id, which is a Guid
		/// with its hyphens removed, giving 32 hex digits.
		/// </summary>
		public void XStructuredNote()
		{
			SubNotes = new ArrayList() ;
			Id = System.Guid.NewGuid().ToString().Replace("-","") ;
		}
		StructuredNoteBag bag = null ;

		/// <summary>
		/// Not serialized, so the back-link is absent from the XML; after reading, SetAsBag on the
		/// bag fills it in again.
		/// </summary>
		[XmlIgnore]
		public StructuredNoteBag Bag 
		{
			get 
			{
				return bag ;
			}
			set 
			{
				bag = value ;
			}
		}
		public ArrayList SubNotes = null ;
		public int NumberOfSamples = 0 ;
		public int SampleErrors = 0 ;

		public StructuredNote() 
		{
			XStructuredNote() ;
		}
		/// <summary>
		/// Creates a child note. The parent must be non-null; the child is appended to
		/// parent.SubNotes and its ParentId is set to parent.Id.
		/// </summary>
		public StructuredNote(StructuredNote parent) 
		{
			XStructuredNote() ;
			ParentId = parent.Id ;
			parent.SubNotes.Add(this) ;
		}

		/// <summary>
		/// Created by whichever of ToXml or FromXml runs first, then shared by every later call.
		/// </summary>
		static public XmlSerializer xs = null ;

		public static Type[] Stypes() 
		{
			ArrayList types = new ArrayList() ;
			types.Add(typeof(StructuredNote)) ;

			Type[] st = (Type[])types.ToArray(typeof(Type)) ;
			return st ;
		}
		/// <summary>
		/// Serializes the bag to UTF-8 XML text. On any error it logs the localized message with
		/// the exception's messages and returns null.
		/// </summary>
		public static string ToXml(StructuredNoteBag bag) 
		{
			try 
			{
				string xml = null;
				MemoryStream ms = new MemoryStream() ;

				XmlTextWriter tw = new XmlTextWriter(ms, Encoding.UTF8) ;
				if(xs == null) 
					xs = new XmlSerializer(typeof(StructuredNoteBag), Stypes()) ;

				xs.Serialize(tw, bag) ;
				ms = (MemoryStream) tw.BaseStream ;

				xml =  SOXPlugin.UTF8ByteArrayToString(ms.ToArray()) ;
				return xml ;
			} 
			catch(Exception e) 
			{
				string strMessage = SOXPlugin.Message.GetString("Message.BagToHostError") ;
				GUIPlugin.Log(strMessage+e.Message + (e.InnerException == null ? "" : e.InnerException.Message)) ;			
				return null ;
			}
		}
		/// <summary>
		/// Errors are not caught here, so malformed XML throws to the caller. Reading runs the
		/// parameterless constructors, so each note first gets a fresh Id, which the stored Id
		/// replaces when one is present.
		/// </summary>
		public static StructuredNoteBag FromXml(string xmlString) 
		{
			MemoryStream ms = new MemoryStream(SOXPlugin.StringToUTF8ByteArray(xmlString)) ;

			XmlTextWriter tw = new XmlTextWriter(ms, Encoding.UTF8) ;
			if(xs == null) 
				xs = new XmlSerializer(typeof(StructuredNoteBag), Stypes()) ;

			StructuredNoteBag bag = xs.Deserialize(ms) as StructuredNoteBag ;
			// Restores Bag for the notes held directly in the bag, since the XML does not carry
			// that link.
			bag.SetAsBag() ;
			return bag ;
		}

		/// <summary>
		/// With Name A, Description B and Code C the result is A: B: {C}; null fields print as
		/// empty text.
		/// </summary>
		public override string ToString()
		{
			string rep = "" ;
			rep = Name + ": " + Description + ": {" + Code + "}" ;
			return rep ;
		}

	}
}
