using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Xml.Serialization;
using System.Text;
using System.Resources;
using IXTADOR.AM.Core.Utilities;
using IXTADOR.AM.Core.User;
using IXTADOR.AM.Core.Bag;
using IXTADOR.AM.Core.BaseClass;
using IXTADOR.AM.Core.Params;
using IXTADOR.AM.Core.Params.Parameters;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Params;
using IXTADOR.AM.GUI.Actions;


namespace IXTADOR.AM.SOXC.RiskControl {
	/// <summary>
	/// Rating은 위험도 평가 기준을 저장하고, SOXC 서버와 교환하는 객체입니다.
	/// </summary>
	public class Rating :SOXElement {
		/// <summary>
		/// 기본 생성자
		/// </summary>
		public Rating() :base(){
			rating = "";
			description = "";
		}

		/// <summary>
		/// 평가 기준과 설명을 지정하는 생성자
		/// </summary>
		public Rating(string name, string desc ):base(){
			rating = name;
			description = desc;
		}

		/// <summary>
		/// Marked XmlIgnore, so it is never written and FromXml does not restore it.
		/// </summary>
		RatingBag bag = null;
		/// <summary>
		/// Bag 객체 (XML 직렬화 대상 아님)
		/// </summary>
		[XmlIgnore]
		public RatingBag Bag {
			set { bag = value; }
			get { return bag;}
		}
		
		private string rating = "";
		/// <summary>
		/// 평가 기준
		/// </summary>
		public string Criteria {
			get { return rating; }
			set { rating = value; }
		}
		
		private string description = "";
		/// <summary>
		/// 평가 기준에 대한 설명
		/// </summary>
		public string Description {
			get { return description; }
			set { description = value; }
		}
		
		#region --- 표준 Implementation ---
		/// <summary>
		/// Serialization을 위한 타입정의(Serialization 대상 타입을 모두 넣어야 함, Static이므로 개별 인스턴스마다 다르게 못함, 바꾸려면 인스턴스를 새로 generate 해야 함)
		/// </summary>
		/// <returns></returns>
		public new static Type[] Stypes() {
			ArrayList a = new ArrayList();
			// Passed as an extra type so Rating items inside a RatingBag can be serialized.
			a.Add(typeof(Rating));
			
			Type[] b = (Type[])a.ToArray(typeof(Type));
			return b;
		}

		static public XmlSerializer xs = null;

		/// <summary>
		/// 인스턴스를 서버에 전송하는데 사용할 XML 스트림 만듬(Utf)
		/// </summary>
		/// <returns></returns>
		public static string ToXml(RatingBag bag){
			try{
				string result = null;
				MemoryStream ms = new MemoryStream();
				XmlTextWriter xtw = new XmlTextWriter(ms, System.Text.Encoding.UTF8);
				// The serializer is built once and cached in a static field shared with FromXml.
				// Types added to Stypes later are ignored once it exists.
				if (xs == null)
					xs = new XmlSerializer(typeof(RatingBag), Stypes());
				xs.Serialize(xtw, bag);
			
				ms = (MemoryStream)xtw.BaseStream; //내용을 복사
				result = SOXPlugin.UTF8ByteArrayToString(ms.ToArray());
			
				return result;
			}
			catch(Exception e){
				// On any failure, the message and the inner exception text are logged, and null is
				// returned to the caller.
				string msg = ((ResourceManager)SOXPlugin.Message).GetString("Message.BagToHostError");
				GUIPlugin.Log( msg + e.Message + (e.InnerException != null ? e.InnerException.Message : ""));
				return null;
			}
		}
	
		/// <summary>
		/// XML 스트림을 서버에서 수신하여, 인스턴스로 만드는데 사용 (UTF-8)
		/// </summary>
		public static RatingBag FromXml(string xmlString){
			MemoryStream ms = new MemoryStream(SOXPlugin.StringToUTF8ByteArray(xmlString));
			XmlTextWriter xtw = new XmlTextWriter(ms, System.Text.Encoding.UTF8);
			if (xs == null)
				xs = new XmlSerializer(typeof(RatingBag), Stypes());
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.DtdProcessing = DtdProcessing.Prohibit;
			settings.XmlResolver = null;
			// DTDs are prohibited and no resolver is set, so input with a DOCTYPE throws instead
			// of loading external entities. FromXml has no catch, so parse errors reach the
			// caller.
			RatingBag result = xs.Deserialize(XmlReader.Create(ms, settings)) as RatingBag;
			result.SetAsBag();
			return result;
		}
		#endregion
		
	}
}
