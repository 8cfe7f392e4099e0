/*
 * Plugin entry point that the host creates once. The constructor records the single instance, and
 * Startup loads the plugin's message resources and registers the adapter factory for the
 * risk-control types. Static members hand out that instance, its messages and one shared
 * ConfigManager. It also converts between strings and UTF-8 bytes for the XML code, and implements
 * the license interface by reading and installing license files under the plugin's state location.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Licensing;
using IXTADOR.AM.GUI.Model;
using IXTADOR.AM.GUI;
using IXTADOR.AM.GUI.Dialog;
using IXTADOR.AM.GUI.Workbench;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM;
using IXTADOR.AM.Util;
using IXTADOR.AM.Util.Collections;
using Excel = Microsoft.Office.Interop.Excel;
using IXTADOR.AM.SOXC.RiskControl;

namespace IXTADOR.AM.SOXC
{
    /// <summary>
    /// The main plugin class to be used in the Avantage desktop.
    /// </summary>
    public sealed class SOXPlugin : Plugin, IAuthentificatedProductLic
	{
		// The shared plugin id
		public const String Identifier = "IXTADOR.AM.SOXC";
	
		// The name of the resource bundle containing user interface messages for this plugin.
		public const String MessageBaseName = "IXTADOR.AM.SOXC.Messages";

		// The instance of the SOXPlugin class created by the Avantage plug-in loader.
		private static SOXPlugin instance = null;

		/// <summary>
		/// Registered in Startup, so Risk, ControlPoint, Rating, SOXAssertion and StructuredNote
		/// objects get tree and workbench adapters from SOXWorkbenchAdapter only after the plugin
		/// has started.
		/// </summary>
		public static AdapterFactory SOXWorkbenchAdapterFactory = new AdapterFactory(
			new SOXWorkbenchAdapter(),
			new Type[] { typeof(ITreeAdapter), typeof(IWorkbenchAdapter) },
			new Type[] { typeof(Risk), typeof(ControlPoint), typeof(Rating), typeof(SOXAssertion), typeof(StructuredNote) });

		private static ConfigManager manager=null;

        public SOXPlugin()
        {
			// A second construction fails this assertion, which keeps Instance pointing at the
			// first plugin object created.
			Assert.IsValid(SOXPlugin.instance == null, "Cannot create multiple instances of the SOXPlugin class.");
			SOXPlugin.instance = this;
        }

		public static SOXPlugin Instance
		{
			get 
			{
				Assert.IsNotNull(SOXPlugin.instance,"The SOXPlugin instance is not initialized.");
				return SOXPlugin.instance; 
			}
		}

        /// <summary>
        /// Used to access management resources.
        /// </summary>
        public static MessageResourceManager Message
        {
            get { return Instance.MessageManager; }
        }

		public override void Startup()
		{
			base.Startup();

			SetMessageBaseName(SOXPlugin.MessageBaseName);

			SOXWorkbenchAdapterFactory.Register();
		}

		public static string UTF8ByteArrayToString(Byte[] characters)
		{
        
			// A default UTF8Encoding replaces invalid byte sequences with U+FFFD instead of
			// throwing. StringToUTF8ByteArray is its inverse, so "é" becomes the two bytes C3 A9
			// and decodes back to "é".
			UTF8Encoding encoding = new UTF8Encoding();
			String constructedString = encoding.GetString(characters);
			return (constructedString);
		}
   
		public static Byte[] StringToUTF8ByteArray(String xmlstring)
		{
			UTF8Encoding encoding = new UTF8Encoding();
			Byte[] byteArray = encoding.GetBytes(xmlstring);
			return byteArray;
		}

		public static ConfigManager Manager
		{
			get
			{
				// Created on first access and then shared, so both editors, RiskInstance and
				// GetInfo all reach the same manager through this property.
				if (manager == null)
					manager = new ConfigManager();	
				return manager;
			}
		}

        #region ILic Members

		public string ProductName
        {
            get { return SOXPlugin.Message.GetString("ILic.ProductName"); }
        }
		
		public EncryptedLicense GetInfo()
		{
			// The as cast yields null when getdllpath returns something other than an
			// EncryptedLicense.
			return Manager.getdllpath() as EncryptedLicense;
		}

		public bool InstallKey(String key)
		{	
			// The key is installed into a file in the plugin's state location and checked against
			// the embedded license parameters; the provider's result is returned unchanged.
			String licPath = StateLocation.Append("IXTADOR.AM.SOXC.lic").ToOSString();	
		    return EncryptedLicenseProvider.InstallKey(key,licPath,

				"<LicenseParameters><RSAKeyValue><Modulus>LICENSE_RSA_MODULUS</Modulus><Exponent>AQAB</Exponent></RSAKeyValue><DesignSignature>LICENSE_DESIGN_SIGNATURE</DesignSignature><RuntimeSignature>LICENSE_RUNTIME_SIGNATURE</RuntimeSignature></LicenseParameters>");
		}
		#endregion

		public AuthenticatedLicense GetAuthentificatedLicInfo()
		{

			// InstallAuthentificatedKey builds this same path, so the two file names have to stay
			// equal.
			string strFileName = System.IO.Path.Combine(SOXPlugin.Instance.StateLocation.ToOSString(), "IXTADOR.AM.SOXCAuthenticated.lic");
	  	          
            AuthenticatedLicenseProvider prov = new AuthenticatedLicenseProvider();
            AuthenticatedLicense license = prov.GetLicense(
                   "<AuthenticatedLicenseParameters><EncryptedLicenseParameters><ProductName>SOX Inspector</ProductName><RSAKeyValue><Modulus>AUTH_LICENSE_RSA_MODULUS</Modulus><Exponent>AQAB</Exponent></RSAKeyValue><DesignSignature>AUTH_LICENSE_DESIGN_SIGNATURE</DesignSignature><RuntimeSignature>AUTH_LICENSE_RUNTIME_SIGNATURE</RuntimeSignature><KeyStrength>8</KeyStrength><ChecksumProductInfo>True</ChecksumProductInfo></EncryptedLicenseParameters><AuthenticationServerURL>http://licensing.example/authentication-service/AuthenticationService.asmx</AuthenticationServerURL><ServerRSAKeyValue><Modulus>AUTH_SERVER_RSA_MODULUS</Modulus><Exponent>AQAB</Exponent></ServerRSAKeyValue></AuthenticatedLicenseParameters>"
                            , strFileName, true);
            return license;
		}

		public bool InstallAuthentificatedKey(IAuthentificatedLicenseContext context)
		{
            string strFileName = System.IO.Path.Combine(SOXPlugin.Instance.StateLocation.ToOSString(), "IXTADOR.AM.SOXCAuthenticated.lic");

		    AuthenticatedLicense license = this.GetAuthentificatedLicInfo();
			// The license loaded above is passed to the context together with this path, and
			// success means the context returned a non-null license.
			license =	context.AuthentificateLicense("Avantage SOX Plugin (IXTADOR.AM.SOXC.dll)", strFileName, license);

            return license != null;
        }
	}
}
