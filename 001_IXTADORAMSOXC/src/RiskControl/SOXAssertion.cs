/*
 * Turns an AssertionBag into UTF-8 XML text and back, and defines the assertion element with an
 * id, criteria text and description. Both ToXml and FromXml use one static XmlSerializer, built by
 * whichever runs first, with SOXAssertion passed as an extra known type. The Bag back-reference is
 * kept out of the XML. After reading, FromXml calls SetAsBag on the result before returning it.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Xml;

using IXTADOR.AM.GUI.Plugin;

namespace IXTADOR.AM.SOXC.RiskControl
{
    public class SOXAssertion : SOXElement
    {
        public SOXAssertion()
        {
            criteria = "";
            description = "";
            // The Guid string has 36 characters, and dropping its 4 dashes leaves a 32-character
            // hex id, so each new assertion gets a fresh id.
            Id = Guid.NewGuid().ToString().Replace("-", "");
        }

        public SOXAssertion(string name, string desc)
        {
            criteria = name;
            description = desc;
            Id = Guid.NewGuid().ToString().Replace("-", "");
        }

        /// <summary>
        /// XmlIgnore keeps the owning bag out of the XML, so reading XML never sets this property.
        /// </summary>
        [XmlIgnore]
        public AssertionBag Bag
        {
            get
            {
                return bag;
            }
            set
            {
                bag = value;
            }
        }

        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public string Criteria
        {
            get
            {
                return criteria;
            }
            set
            {
                criteria = value;
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        [XmlIgnore]
        public static XmlSerializer xs = null;
        /// <summary>
        /// Returns an array holding only SOXAssertion, passed to the serializer as an extra type
        /// besides AssertionBag.
        /// </summary>
        public static System.Type[] Stypes()
        {
            System.Collections.ArrayList types = new System.Collections.ArrayList();
            types.Add(typeof(SOXAssertion));
            System.Type[] subTypes = (System.Type[])types.ToArray(typeof(System.Type));
            return subTypes;
        }
        //Write one bag to string(Xml)
        public static string ToXml(AssertionBag bag)
        {
            // Any failure here is logged, with the inner exception's message when there is one,
            // and gives null, so callers must handle a null result.
            try
            {
                string strRet = null;
                MemoryStream writer = new MemoryStream();
                XmlTextWriter xmlWriter = new XmlTextWriter(writer, Encoding.UTF8);
                if (xs == null)
                    xs = new XmlSerializer(typeof(AssertionBag), Stypes());
                xs.Serialize(xmlWriter, bag);
                // BaseStream is the MemoryStream given to the writer, so ToArray returns the bytes
                // just serialized.
                writer = (MemoryStream)xmlWriter.BaseStream;
                strRet = SOXPlugin.UTF8ByteArrayToString(writer.ToArray());
                return strRet;
            }
            catch (Exception ex)
            {
                String str = SOXPlugin.Message.GetString("Message.BagToHostError");
                GUIPlugin.Log(str + ex.Message + (ex.InnerException == null ? "" : ex.InnerException.Message));
                return null;
            }
        }

        //Return one Bag from string(Xml)
        public static AssertionBag FromXml(string xmlString)
        {
            MemoryStream readStream = new MemoryStream(SOXPlugin.StringToUTF8ByteArray(xmlString));
            XmlTextWriter xmlWriter = new XmlTextWriter(readStream, Encoding.UTF8);
            if (xs == null)
                xs = new XmlSerializer(typeof(AssertionBag), Stypes());
            // Errors from Deserialize are not caught here, unlike in ToXml, so they reach the
            // caller.
            AssertionBag bag = xs.Deserialize(readStream) as AssertionBag;
            bag.SetAsBag();
            return bag;
        }

        private AssertionBag bag = null;
        private string id = "";
        private string criteria = "";
        private string description = "";
    }
}
