/*
 * Plugin singleton for the documentation module. It exposes message resources and logging as
 * static helpers, registers the tree adapter factory, loads the gallery at startup and manages
 * licensing. The first instance constructed becomes the static instance that every static member
 * reaches through Instance, so Instance must not be read before that instance exists. A license
 * comes from a locally installed encrypted key, from an authenticated license file in the state
 * location, or from an evaluation fallback. CheckLicense caches the encrypted license, and GetInfo
 * prefers it over the authenticated one.
 */
using System;
using System.IO;
using System.Resources;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Licensing;
using IXTADOR.AM.Util;
using Path = System.IO.Path;

namespace IXTADOR.AM.Core.Documentation
{
    public class DocumentationPlugin : Plugin, IAuthentificatedProductLic
    {
        public static DocumentationPlugin Instance
        {
            get
            {
                // Fails the assertion if the plugin has not been constructed yet.
                Assert.IsNotNull(instance, "DocumentationPlugin should be initialized before the first call to Instance.");
                return instance;
            }
        }

        public DocumentationPlugin()
        {
            // The first instance wins, and later instances never replace it.
            if (instance == null)
                instance = this;
        }

        /// <summary>
        /// Order matters here. The base startup runs before the message base name is set, because
        /// Message goes through Instance. The license is checked and the gallery singleton created
        /// only after that, so their code can already use DocumentationPlugin.Instance.
        /// </summary>
        public override void Startup()
        {
            base.Startup();

            SetMessageBaseName(MessageBaseName);

            TreeAdapterFactory.Register();

            //Trigger the loading of the Singletons after the plugin in started, to avoid the use of the DocumentationPlugin.Instance in the
            //the static constructors:

            CheckLicense();
            var dummy = GalleryRoot; //This triggers the initialization of the singleton.
        }

        #region log/message members

        public static MessageResourceManager Message
        {
            get
            {
                return Instance.MessageManager;
            }
        }

        public static GalleryRoot GalleryRoot
        {
            get
            {
                return GalleryRoot.Instance;
            }
        }

        public const string Identifier = "IXTADOR.AM.Core.Documentation";
        public const string MessageBaseName = "IXTADOR.AM.Core.Documentation.Messages";

        #endregion

        #region log members
        public static void Log(string message)
        {
            Log(new Status(StatusSeverities.Information, Identifier, 0, message, null));
        }

        /// <summary>
        /// A CoreException logs its own status. Any other exception is wrapped under a generic
        /// message with the exception attached.
        /// </summary>
        public static void Log(Exception exception)
        {
            if (exception is CoreException)
            {
                Log(((CoreException)exception).Status);
            }
            else
            {
                Log(new Status(StatusSeverities.Error, Identifier, 0, Message.GetString("Exception.Unknown"), exception));
            }
        }

        /// <summary>
        /// The cast calls the inherited Plugin.Log instance method rather than this static
        /// overload, which would otherwise call itself.
        /// </summary>
        public static void Log(IStatus status)
        {
            ((Plugin)Instance).Log(status);
        }
        #endregion

        #region Licencing Management

        public string ProductName
        {
            get { return Message.GetString("ILic.ProductName"); }
        }

        /// <summary>
        /// Returns the cached encrypted license, or else the authenticated license's encrypted
        /// part, or null when neither exists. The authenticated license file is read on every call,
        /// even when a cached license is returned.
        /// </summary>
        public EncryptedLicense GetInfo()
        {
            var authentificatedLic = this.GetAuthentificatedLicInfo();
            return this.license ?? (authentificatedLic == null ? null : authentificatedLic.EncryptedLicense);
        }

        /// <summary>
        /// On a successful install the cache is refreshed through CheckLicense, so GetInfo and
        /// IsLicensed see the new key right away.
        /// </summary>
        public bool InstallKey(string key)
        {
            var licenseFile = this.StateLocation.Append(LICENSE_FILE).ToOSString();
            var result = EncryptedLicenseProvider.InstallKey(key, licenseFile, LICENSE_PARAMETERS);
            if (result)
            {
                this.CheckLicense();
            }
            return result;
        }

        /// <summary>
        /// License file names are relative to the plugin's state location. The parameter strings
        /// are passed to the license providers unchanged.
        /// </summary>
        private const string LICENSE_FILE = "IXTADOR.AM.Core.Documentation.lic";
        private const string LICENSE_PARAMETERS =
            "<LicenseParameters><RSAKeyValue><Modulus>LICENSE_RSA_MODULUS_PLACEHOLDER</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>" +
            "<DesignSignature>LICENSE_DESIGN_SIGNATURE_PLACEHOLDER</DesignSignature>" +
            "<RuntimeSignature>LICENSE_RUNTIME_SIGNATURE_PLACEHOLDER</RuntimeSignature></LicenseParameters>";

        private const string AUTHENTIFICATED_LICENSE_FILE = "IXTADOR.AM.Core.DocumentationAuthentificated.lic";
        private const string AUTHENTIFICATED_LICENSE_PARAMETERS =
            "<AuthenticatedLicenseParameters><EncryptedLicenseParameters><ProductName>Content Module</ProductName><RSAKeyValue><Modulus>" +
            "AUTH_LICENSE_RSA_MODULUS_PLACEHOLDER</Modulus><Exponent>AQAB</Exponent></RSAKeyValue><DesignSignature>" +
            "AUTH_LICENSE_DESIGN_SIGNATURE_PLACEHOLDER</DesignSignature><RuntimeSignature>" +
            "AUTH_LICENSE_RUNTIME_SIGNATURE_PLACEHOLDER</RuntimeSignature><KeyStrength>8</KeyStren" +
            "gth><ChecksumProductInfo>True</ChecksumProductInfo></EncryptedLicenseParameters><AuthenticationServerURL>http://licensing.example" +
            "/authentication-service/AuthenticationService.asmx</AuthenticationServerURL><ServerRSAKeyValue><Modulus>" +
            "AUTH_SERVER_RSA_MODULUS_PLACEHOLDER</Modulus><Exponent>AQAB</Exponent></ServerRSAKeyValue></AuthenticatedLicenseParameters>";

        /// <summary>
        /// Null until CheckLicense runs, and also null when no valid key is installed.
        /// </summary>
        private EncryptedLicense license;

        /// <summary>
        /// Created on the first IsLicensed check that finds no license, and reused after that.
        /// </summary>
        private EvaluationMonitor evaluationMonitor = null;

        public AuthenticatedLicense GetAuthentificatedLicInfo()
        {
            var authLicenceFile = Path.Combine(Instance.StateLocation.ToOSString(), AUTHENTIFICATED_LICENSE_FILE);
            var provider = new AuthenticatedLicenseProvider();
            return provider.GetLicense(AUTHENTIFICATED_LICENSE_PARAMETERS, authLicenceFile, true);
        }

        /// <summary>
        /// Gives the current authenticated license to the context to authenticate and reports
        /// whether the context returned one. The local variable shadows the field, so the cached
        /// encrypted license is not changed.
        /// </summary>
        public bool InstallAuthentificatedKey(IAuthentificatedLicenseContext context)
        {
            var authLicenceFile = Path.Combine(Instance.StateLocation.ToOSString(), AUTHENTIFICATED_LICENSE_FILE);
            var license = this.GetAuthentificatedLicInfo();
            license = context.AuthentificateLicense(this.ProductName, authLicenceFile, license);
            return license != null;
        }

        internal void CheckLicense()
        {
            var licenseFile = this.StateLocation.Append(LICENSE_FILE).ToOSString();
            this.license = new EncryptedLicenseProvider().GetLicense(LICENSE_PARAMETERS, licenseFile);
        }

        /// <summary>
        /// True if any license exists. Otherwise the evaluation monitor decides: a valid evaluation
        /// with 27 days in use is licensed, and one with 28 days is not.
        /// </summary>
        public static bool IsLicensed
        {
            get
            {
                if (Instance.GetInfo() != null)
                    return true;

                if (Instance.evaluationMonitor == null)
                {
                    Instance.evaluationMonitor = new EvaluationMonitor("Content Module");
                }
                return (Instance.evaluationMonitor.DaysInUse < 28 && !Instance.evaluationMonitor.Invalid);
            }
        }

        #endregion

        /// <summary>
        /// Adapts DocumentationElement objects to ITreeAdapter and is registered during Startup.
        /// </summary>
        public static AdapterFactory TreeAdapterFactory = new AdapterFactory(new TreeAdapter(), typeof(ITreeAdapter), typeof(DocumentationElement));

        private static DocumentationPlugin instance = null;
    }
}
