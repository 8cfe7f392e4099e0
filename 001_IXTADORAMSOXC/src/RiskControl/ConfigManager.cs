/*
 * Holds the risk-control configuration: bags of risks, ratings, assertions (criteria), cosos,
 * control points and test notes, plus a table of per-project Context objects. Construction fills
 * the bags with built-in defaults and runs a license check that sets ProcessColor. When the
 * selection moves to a project, HandleSelectionChange finds or creates that project's Context, and
 * LoadConfigs reloads every bag from XML files. Each file comes from a project default, the
 * plug-in state folder or the install folder. Static ProjectDefaultFileManager instances, one per
 * file suffix, raise Changed events that reload a single bag when the changed project is current.
 * The class also resolves org unit names for process model objects and converts strings to and
 * from Base64.
 */
using System;
using System.Text;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;

using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Resources.ProcessModel;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects;
using IXTADOR.AM.Core.Runtime.Registry;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Logging;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.EPM.Grouping;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.EPM;
using IXTADOR.AM.Core.Runtime.Registry.Utility;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Behavior;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Grouping;
using IXTADOR.AM.Core.OrgStructure;
using IXTADOR.AM.Core.Runtime.Licensing;
using IXTADOR.AM.SOXC.Editors;
using Path = System.IO.Path;

namespace IXTADOR.AM.SOXC.RiskControl
{
	/// <summary>
	/// The bags hold one configuration at a time, for whichever context is current. The XML loaders
	/// parse through SOXPlugin.Manager rather than through this instance.
	/// </summary>
	public class ConfigManager
	{ 	
		/// <summary>
		/// Parameter block passed to EncryptedLicenseProvider.GetLicense in getdllpath, together
		/// with the path of LICENSE_FILE in the state folder.
		/// </summary>
		public const string LICENSE_PARAMETERS = "<LicenseParameters><RSAKeyValue><Modulus>LICENSE_MODULUS_PLACEHOLDER</Modulus><Exponent>AQAB</Exponent></RSAKeyValue><DesignSignature>DESIGN_SIGNATURE_PLACEHOLDER</DesignSignature><RuntimeSignature>RUNTIME_SIGNATURE_PLACEHOLDER</RuntimeSignature></LicenseParameters>";
		/// <summary>
		/// License file name, looked up first in the plug-in state folder.
		/// </summary>
		public const string LICENSE_FILE = "IXTADOR.AM.SOXC.lic";

		/// <summary>
		/// Parameter block for AuthenticatedLicenseProvider. getdllpath uses it only when the
		/// encrypted license from LICENSE_FILE comes back null.
		/// </summary>
		public const string AUTHENTICATED_LICENSE_PARAMETERS = "<AuthenticatedLicenseParameters><EncryptedLicenseParameters><ProductName>SOX Inspector</ProductName><RSAKeyValue><Modulus>LICENSE_MODULUS_PLACEHOLDER</Modulus><Exponent>AQAB</Exponent></RSAKeyValue><DesignSignature>DESIGN_SIGNATURE_PLACEHOLDER</DesignSignature><RuntimeSignature>RUNTIME_SIGNATURE_PLACEHOLDER</RuntimeSignature><KeyStrength>8</KeyStrength><ChecksumProductInfo>True</ChecksumProductInfo></EncryptedLicenseParameters><AuthenticationServerURL>http://licensing.example/authentication-service/AuthenticationService.asmx</AuthenticationServerURL><ServerRSAKeyValue><Modulus>SERVER_MODULUS_PLACEHOLDER</Modulus><Exponent>AQAB</Exponent></ServerRSAKeyValue></AuthenticatedLicenseParameters>";
		/// <summary>
		/// Second license file name, tried in the same state folder.
		/// </summary>
		public const string AUTHENTICATED_LICENSE_FILE = "IXTADOR.AM.SOXCAuthenticated.lic";

		/// <summary>
		/// Suffixes given to the lazily created ProjectDefaultFileManager instances below, one per
		/// bag. The bundled and state-folder file names used by the Load methods end in the same
		/// suffixes.
		/// </summary>
		public const string SOXAssertionsFileSuffix = ".csoxassertions";
		public const string SOXCosoFileSuffix = ".csoxcosos";
		public const string SOXRiskFileSuffix = ".csoxrisks";
		public const string SOXRatingFileSuffix = ".csoxratings";
		public const string SOXTestFileSuffix = ".csoxtests";
		public const string SOXControlPointFileSuffix = ".csoxcontrolpoints";
        /// <summary>
        /// Session property key that GetFile reads from a BPMN tree's ProcessModelRoot to get the
        /// workspace file of a model object.
        /// </summary>
        public const string BPTreeRootSessionProperty = "IXTADOR.AM.GUI.Views.Navigator.BPMN.WorkspaceFile";
        /// <summary>
        /// These managers are static, so every ConfigManager shares them. Each one is created on
        /// the first access of its property, and its Changed handler is bound to the instance that
        /// made that first access.
        /// </summary>
        private static ProjectDefaultFileManager projectDefaultRatingFileManager = null;
		private static ProjectDefaultFileManager projectDefaultRiskFileManager = null;
		private static ProjectDefaultFileManager projectDefaultAssertionsFileManager = null;
		private static ProjectDefaultFileManager projectDefaultCosoFileManager = null;
		private static ProjectDefaultFileManager projectDefaultControlPointFileManager = null;
		private static ProjectDefaultFileManager projectDefaultTestPointFileManager = null;

		/// <summary>
		/// Looks for a license in two files of the plug-in state folder and sets processColor from
		/// the result: Green when one is found, White when not. It returns the EncryptedLicense,
		/// which in the second case is the one carried by the authenticated license, or null. The
		/// constructor calls it once and discards the return value.
		/// </summary>
		public object getdllpath()
        {
            /* License file */
            string licensePath = Path.Combine(SOXPlugin.Instance.StateLocation.ToOSString(), ConfigManager.LICENSE_FILE);
            EncryptedLicenseProvider encryptedProvider = new EncryptedLicenseProvider();
            EncryptedLicense license = encryptedProvider.GetLicense(ConfigManager.LICENSE_PARAMETERS, licensePath);

			// The authenticated license file is tried only when the encrypted license file yields
			// nothing.
			if(license == null)
			{

                /* Authenticated License file */
                licensePath = Path.Combine(SOXPlugin.Instance.StateLocation.ToOSString(), ConfigManager.AUTHENTICATED_LICENSE_FILE);
                AuthenticatedLicenseProvider provider = new AuthenticatedLicenseProvider();
                AuthenticatedLicense authenticatedLicense = provider.GetLicense(ConfigManager.AUTHENTICATED_LICENSE_PARAMETERS, licensePath, true);
                // An authenticated license counts only through the EncryptedLicense it carries.
                if(authenticatedLicense!=null)
                    license = authenticatedLicense.EncryptedLicense;
			}
            // The ProcessColor setter can overwrite this value later.
            processColor = (license == null) ? Color.White : Color.Green;

            return license;

        }

        /// <summary>
        /// Name of the organisation unit for a grouping. It uses the first unit the org structure
        /// assigns to it, or else the grouping's own name, also when no OrgStructureManager exists
        /// for the object.
        /// </summary>
        public string GetOrgUnitName(BPD_Grouping act)
        {
            string toReturn = "";
            OrgStructureManager manager = OrgStructureManager.GetManager(act);
            
            if (manager != null)
            {
                object[] toExtract = manager.GetOrganizationUnits(act);
                // Only the first unit is used, and any further units of the grouping are ignored.
                if(toExtract.Length > 0)
                    toReturn = (toExtract[0] as BPObject).CanonicalName;
                else
                    toReturn = ((BPD_Object)(act)).CanonicalName;
            }
            else
                toReturn = ((BPD_Object)(act)).CanonicalName;
            
            return toReturn;

        }

        /// <summary>
        /// Name of the organisation unit for a single model object. With an org structure, the
        /// units are looked up on the enclosing lane if there is one, otherwise the pool. When it has
        /// none, the name falls back to that lane or pool. Without an org structure, a pool
        /// names itself, and other objects use their lane or pool name.
        /// </summary>
        public string GetOrgUnitName(BPD_Object act)
        {
            string toReturn = "";
            OrgStructureManager manager = OrgStructureManager.GetManager(act);

            if (manager != null)
            {
                object[] toExtract;
                // The lane wins. The pool is used only when the object sits in no lane.
                if (act.EnclosingLane != null)
                {
                    toExtract = manager.GetOrganizationUnits((BPD_Grouping)(act.EnclosingLane));
                    if (toExtract.Length > 0)
                        toReturn = (toExtract[0] as BPObject).CanonicalName;
                    else
                        toReturn = ((BPD_Object)(act.EnclosingLane)).CanonicalName;

                }
                else
                {
                    toExtract = manager.GetOrganizationUnits((BPD_Grouping)(act.EnclosingPool));
                    if (toExtract.Length > 0)
                        toReturn = (toExtract[0] as BPObject).CanonicalName;
                    else
                        toReturn = ((BPD_Object)(act.EnclosingPool)).CanonicalName;
                }
            }
            else
            {
                // A pool is checked first, so it names itself rather than a lane or pool around
                // it.
                if (act is BPD_Pool)
                    toReturn = act.CanonicalName;
                else if (act.EnclosingLane != null)
                    toReturn = ((BPD_Object)(act.EnclosingLane)).CanonicalName;
                else
                    toReturn = ((BPD_Object)(act.EnclosingPool)).CanonicalName;
            }

            return toReturn;
        
        }
		
		/// <summary>
		/// Maps each IProject to its Context. HandleSelectionChange fills it, and GetContext and
		/// the Changed handlers read it.
		/// </summary>
		private Hashtable sessions = null;
		/// <summary>
		/// Context whose files were last loaded into the bags, or the one set directly by
		/// SwitchContext.
		/// </summary>
		private Context currentcontext = null;
		/// <summary>
		/// Loading another context replaces the contents of these bags, or the bag objects
		/// themselves through the property setters.
		/// </summary>
		private RiskBag risks = null;
		private RatingBag ratings = null;
		private AssertionBag criteria = null;
		private ControlPointBag controlpoints = null;
		/// <summary>
		/// Test notes, reached through WeaknessPoints and FindTest and serialised by
		/// TestPointsToXml.
		/// </summary>
		private StructuredNoteBag weaknesspoints = null;
		private AssertionBag cosos = null;
		/// <summary>
		/// Stays White until getdllpath finds a license.
		/// </summary>
		private Color processColor = Color.White;

        /// <summary>
        /// Linear scan by RiskID that returns the first match, or null when none matches. It reads
        /// the risks field, so it sees whichever bag the last XmlToRisks assigned.
        /// </summary>
        public Risk FindRisk(string id)
        {
            foreach (Risk risk in risks.list)
            {
                if (risk.RiskID == id)
                    return risk;
            }
            return null;
        }

		/// <summary>
		/// The same first-match scan, here over the test notes by Id. Returns null when absent.
		/// </summary>
		public StructuredNote FindTest(string id)
		{
			foreach(StructuredNote note in weaknesspoints.Notes)
			{
			if(note.Id == id)
				return note;
			}
			return null;
		}

		/// <summary>
		/// First-match scan over the control points by Id. Returns null when absent.
		/// </summary>
		public ControlPoint FindControlPoint(string id)
		{
			foreach(ControlPoint point in controlpoints.Points)
			{
				if(point.Id == id)
					return point;
			}
			return null;
		}

		/// <summary>
		/// First-match scan over the criteria assertions by Id. Cosos are not searched.
		/// </summary>
		public SOXAssertion FindAssertion(string id)
		{
			foreach(SOXAssertion assertion in criteria.list)
			{
				if(assertion.Id == id)
					return assertion;
			}
			return null;
		}

		public Color ProcessColor
		{
			get
			{
				return processColor;
			}
			set
			{
				processColor = value;
			}
		}

        /// <summary>
        /// Only objects whose Tree is a BPMNTree have a workspace file. Any other tree, or a
        /// session property that is not an IFile, gives null.
        /// </summary>
        public static IFile GetFile(BPObject obj)
        {
            BPMNTree tree = obj.Tree as BPMNTree;
            if (tree != null)
                return tree.ProcessModelRoot.GetSessionProperty(BPTreeRootSessionProperty) as IFile;
            return null;
        }

		/// <summary>
		/// Changes the current context without loading its files, unlike HandleSelectionChange, so
		/// the bags keep what they already hold.
		/// </summary>
		public void SwitchContext(Context newContext)
		{
			if(currentcontext == newContext)
				return;

			currentcontext = newContext;
		}

		/// <summary>
		/// A project node gives its own Project. A model object goes through its BPMNTree and the
		/// file ModelFileManager returns for it. Any other selection, a non-BPMN tree or a missing
		/// file gives null.
		/// </summary>
		public IProject GetProject(object selection) 
		{  
			IProject proj = null;
			
			if (selection is IProjectNode) 
			{ 
				proj = ((IProjectNode)selection).Project; 
			}
			else if (selection is BPObject) 
			{ 
				BPMNTree tree = ((BPObject)selection).Tree as BPMNTree;
                IFile file = tree != null ? ModelFileManager.GetFile(tree) : null;
				proj = (file != null) ? ((IProjectNode)file).Project : null;
			} 

			return proj;
		}
		
		/// <summary>
		/// Returns null for a null project. It also returns null for a project not seen yet,
		/// because a Hashtable indexer yields null for an absent key.
		/// </summary>
		public Context GetContext(IProject proj)
		{
			if(proj==null)
				return null;

			Context context = (sessions[proj]) as Context;

			return context;
		}

		/// <summary>
		/// Makes the selected object's project current. A known project that differs from the
		/// current one has its files reloaded and returns true. An unseen project gets a new
		/// Context, which is registered and loaded, but the result stays false. A null selection, a
		/// selection without a project, or reselecting the current context returns false and loads
		/// nothing.
		/// </summary>
		public bool HandleSelectionChange(Object obj)
		{
			if(obj == null)
				return false;

			bool isNewContext = false;

			IProject proj = GetProject(obj);
			
			if(proj == null)
				return isNewContext;

			Context context = (sessions[proj]) as Context;
			if(context != null)
			{
				// The casts to object force a reference comparison, so no overloaded equality on
				// Context takes part.
				if((object)currentcontext != (object)context)
				{
					LoadConfigs(context);
					currentcontext = context;
					isNewContext = true;
				}
			}
			else
			{
				// The new Context becomes current before its files are loaded, so the bags end up
				// holding this project's configuration.
				currentcontext = new Context(this);
				currentcontext.Project = proj;
				sessions.Add(currentcontext.Project,currentcontext);
                LoadConfigs(currentcontext);
            }

			return isNewContext;
		}

		/// <summary>
		/// Builds empty bags, then adds the built-in assertions, cosos, ratings and ten risks, and
		/// finally runs the license check. Control points and test notes start empty. No context is
		/// current until HandleSelectionChange or SwitchContext sets one.
		/// </summary>
		public ConfigManager()
		{
			sessions = new Hashtable();
			risks = new RiskBag();
			ratings = new RatingBag();
			criteria = new AssertionBag();
			controlpoints = new ControlPointBag();
			weaknesspoints = new StructuredNoteBag();
			cosos = new AssertionBag();
			// CreateDefaultAssertions fills both criteria and cosos, so both bags must exist
			// before the call.
			CreateDefaultAssertions();
			CreateDefaultRatings();
			CreateDefaultRisks();

			getdllpath();
		}

		/// <summary>
		/// Empties all six bags in place through the properties. The bag objects stay the same and
		/// no file is touched.
		/// </summary>
		public void Clear()
		{
			Risks.Clear();
			Ratings.Clear();
			Criteria.Clear();
			ControlPoints.Clear();
			WeaknessPoints.Clear();
			Cosos.Clear();
		}

		/// <summary>
		/// Adds eight assertions to criteria and five entries to cosos, each with a localized name
		/// and an empty second argument. A second call adds the same set again, which is why the
		/// Load methods clear or swap bags before calling it.
		/// </summary>
		void CreateDefaultAssertions()
		{
			SOXAssertion assertion = new SOXAssertion(SOXPlugin.Message.GetString("Enum.Assertion.Property"),"");
			this.criteria.Add(assertion);

			assertion = new SOXAssertion(SOXPlugin.Message.GetString("Enum.Assertion.Approval"),"");
			this.criteria.Add(assertion);

			assertion = new SOXAssertion(SOXPlugin.Message.GetString("Enum.Assertion.Correctness"),"");
			this.criteria.Add(assertion);

			assertion = new SOXAssertion(SOXPlugin.Message.GetString("Enum.Assertion.EvaluationOfBalance"),"");
			this.criteria.Add(assertion);

			assertion = new SOXAssertion(SOXPlugin.Message.GetString("Enum.Assertion.EvidenceOfBalance"),"");
			this.criteria.Add(assertion);

			assertion = new SOXAssertion(SOXPlugin.Message.GetString("Enum.Assertion.RightAndDuty"),"");
			this.criteria.Add(assertion);

			assertion = new SOXAssertion(SOXPlugin.Message.GetString("Enum.Assertion.Transparency"),"");
			this.criteria.Add(assertion);

			assertion = new SOXAssertion(SOXPlugin.Message.GetString("Enum.Assertion.Classification"),"");
			this.criteria.Add(assertion);

			assertion = new SOXAssertion(SOXPlugin.Message.GetString("Enum.Coso.AdminComms"),"");
			this.cosos.Add(assertion);

			assertion = new SOXAssertion(SOXPlugin.Message.GetString("Enum.Coso.ControlActivity"),"");
			this.cosos.Add(assertion);

			assertion = new SOXAssertion(SOXPlugin.Message.GetString("Enum.Coso.ControlEnvironment"),"");
			this.cosos.Add(assertion);

			assertion = new SOXAssertion(SOXPlugin.Message.GetString("Enum.Coso.Monitoring"),"");
			this.cosos.Add(assertion);

			assertion = new SOXAssertion(SOXPlugin.Message.GetString("Enum.Coso.RiskAssessment"),"");
			this.cosos.Add(assertion);
		}

		/// <summary>
		/// Adds ten risks with ids 0 to 9. The localized format receives the index, so a format
		/// such as "Risk {0}" yields "Risk 0" through "Risk 9".
		/// </summary>
		void CreateDefaultRisks()
		{
			string riskname = SOXPlugin.Message.GetString("Message.RisknameFormat");
			string riskdesc = SOXPlugin.Message.GetString("Message.Risk.Desc");

			for(int i=0;i<10;i++)
			{
				Risk risk = new Risk(i,string.Format(riskname,i),riskdesc);
				this.Risks.Add(risk);
			}
		}

		/// <summary>
		/// Adds three ratings in the order Meet, Partial and NotMeet, using their localized names.
		/// </summary>
		void CreateDefaultRatings()
		{
			Rating rating = new Rating(SOXPlugin.Message.GetString("Enum.ComplianceRatings.Meet"),"");
			this.ratings.Add(rating);

			rating = new Rating(SOXPlugin.Message.GetString("Enum.ComplianceRatings.Partial"),"");
			this.ratings.Add(rating);

			rating = new Rating(SOXPlugin.Message.GetString("Enum.ComplianceRatings.NotMeet"),"");
			this.Ratings.Add(rating);
		}

		/// <summary>
		/// Reloads all six bags for the context, and each loader records on the context the file it
		/// used. A null context skips the project defaults and uses only the state and install
		/// folders.
		/// </summary>
		public void LoadConfigs(Context context)
		{
			LoadCriteriaConfigs(context);
			LoadCososConfigs(context);
			LoadRatingConfigs(context);
			LoadRiskConfigs(context);
			LoadControlPointsConfigs(context);
			LoadWeaknessPointsConfigs(context);
		}

		/// <summary>
		/// Path rule, shared by the Load methods below. The project's default file wins when it is
		/// set and exists. Otherwise the file of that name in the plug-in state folder is used.
		/// When neither exists, the bundled file from the install folder is copied into the state
		/// folder. If there is no bundled file, the built-in defaults (an empty list where there
		/// are none) are written there instead.
		/// </summary>
		private void LoadWeaknessPointsConfigs(Context context)
		{
			IPluginRegistry registry = Platform.PluginRegistry;
			IPluginDescriptor myPlugin = registry.GetPluginDescriptor("IXTADOR.AM.SOXC");
			// pathInDlls is the bundled copy in the install folder, and path is the working copy
			// in the state folder.
			string pathInDlls = Path.Combine(myPlugin.InstallLocation.ToOSString() , "Tests.csoxtests");
			string path = Path.Combine(myPlugin.StateLocation.ToOSString(), "Tests.csoxtests");
			if(context != null)
			{
				// The first use of ProjectDefaulTestPoint creates its static manager and hooks
				// ProjectDefaultTestPoint_Changed.
				IFile file = this.ProjectDefaulTestPoint.GetDefault(context.Project);
				if(file!=null && File.Exists(file.URI)) path = file.URI;
			}

			// The project default is taken only when it exists, so the else branch only ever
			// creates or copies the state-folder file.
			if(File.Exists(path))
			{
				using(StreamReader reader = new StreamReader(path))
				{
					string xmlstring = reader.ReadToEnd();
					// Parsing goes through SOXPlugin.Manager and not through this instance.
					SOXPlugin.Manager.XmlToTestPoints(xmlstring);
				}
			}
			else
			{
				if(File.Exists(pathInDlls))
				{
					// File.Copy throws if the target appears in the meantime.
					File.Copy(pathInDlls,path);
					SOXPlugin.Manager.XmlToTestPoints(File.ReadAllText(path));
				}
				else
				{
					// Test notes have no built-in defaults, so an emptied bag is serialised and
					// written as the new state file.
					WeaknessPoints.Clear();
					string xmlstring = SOXPlugin.Manager.TestPointsToXml();		
					using(StreamWriter writer = new StreamWriter(path))
					{
						writer.Write(xmlstring);
						writer.Flush();
					}
				}	
			}

			// The context remembers the file that was actually read or created.
			if(context!=null) context.TestsFile = new SettingsFile(path,"");
		}

		private void LoadControlPointsConfigs(Context context)
		{
			IPluginRegistry registry = Platform.PluginRegistry;
			IPluginDescriptor myPlugin = registry.GetPluginDescriptor("IXTADOR.AM.SOXC");
			string pathInDlls = Path.Combine(myPlugin.InstallLocation.ToOSString() , "ControlPoints.csoxcontrolpoints");
			string path = Path.Combine(myPlugin.StateLocation.ToOSString(), "ControlPoints.csoxcontrolpoints");
			if(context != null)
			{
				// The first use of ProjectDefaultControlPoint hooks
				// ProjectDefaultControlPoint_Changed.
				IFile file = this.ProjectDefaultControlPoint.GetDefault(context.Project);
				if(file!=null && File.Exists(file.URI)) path = file.URI;
			}

			if(File.Exists(path))
			{
				using(StreamReader reader = new StreamReader(path))
				{
					string xmlstring = reader.ReadToEnd();
					SOXPlugin.Manager.XmlToControlPoints(xmlstring);
				}
			}
			else
			{
				if(File.Exists(pathInDlls))
				{
					File.Copy(pathInDlls,path);
					SOXPlugin.Manager.XmlToControlPoints(File.ReadAllText(path));
				}
				else
				{
					// Control points have no defaults either, so an empty list is written.
					ControlPoints.Clear();
					string xmlstring = SOXPlugin.Manager.ControlPointsToXml();		
					using(StreamWriter writer = new StreamWriter(path))
					{
						writer.Write(xmlstring);
						writer.Flush();
					}
				}	
			}

			// Recorded on the context as ControlPointsFile.
			if(context!=null) context.ControlPointsFile = new SettingsFile(path,"");		
		}

		/// <summary>
		/// Returns the UTF-8 bytes of data as Base64, so "hi" gives "aGk=". Any exception, such as
		/// one from a null argument, yields an empty string.
		/// </summary>
		public string base64Encode(string data)
		{  
			try
			{
				byte[] encData_byte = new byte[data.Length];
				encData_byte = System.Text.Encoding.UTF8.GetBytes(data);
				string encodedData = Convert.ToBase64String(encData_byte);
				return encodedData;
			}
			catch(Exception)
			{
			}
			return "";
		}

		/// <summary>
		/// Reverse of base64Encode: Base64 text becomes bytes, and the bytes become UTF-8
		/// characters, so "aGk=" gives "hi". Text that is not valid Base64 makes FromBase64String
		/// throw, and the method returns an empty string, the same result as decoding the encoding
		/// of an empty string.
		/// </summary>
		public string base64Decode(string data)
		{
			try
			{
				System.Text.UTF8Encoding encoder = new System.Text.UTF8Encoding();
				System.Text.Decoder utf8Decode = encoder.GetDecoder();

				byte[] todecode_byte = Convert.FromBase64String(data);
				// The character count is computed first so the buffer has exactly the size
				// GetChars fills.
				int charCount = utf8Decode.GetCharCount(todecode_byte,0,todecode_byte.Length);
				char[] decoded_char = new char[charCount];
				utf8Decode.GetChars(todecode_byte,0,todecode_byte.Length,decoded_char,0);
				string result = new String(decoded_char);
				return result;
			}
			catch(Exception)
			{
			}
			return "";
		}

		private void LoadRiskConfigs(Context context)
		{
			IPluginRegistry registry = Platform.PluginRegistry;
			IPluginDescriptor myPlugin = registry.GetPluginDescriptor("IXTADOR.AM.SOXC");
			string pathInDlls = Path.Combine(myPlugin.InstallLocation.ToOSString() , "Risks.csoxrisks");
			string path = Path.Combine(myPlugin.StateLocation.ToOSString(), "Risks.csoxrisks");

			if(context != null)
			{
				// The first use of ProjectDefaultRisks hooks ProjectDefaultRisks_Changed.
				IFile file = this.ProjectDefaultRisks.GetDefault(context.Project);
				if(file!=null && File.Exists(file.URI)) path = file.URI;
			}

			if(File.Exists(path))
			{
				using(StreamReader reader = new StreamReader(path))
				{
					string xmlstring = reader.ReadToEnd();
					SOXPlugin.Manager.XmlToRisks(xmlstring);
				}
			}
			else
			{
				if(File.Exists(pathInDlls))
				{
					File.Copy(pathInDlls,path);
					SOXPlugin.Manager.XmlToRisks(File.ReadAllText(path));
				}
				else
				{
					// The ten built-in risks are rebuilt after clearing, so the written file holds
					// exactly those ten and none of the risks loaded before.
					Risks.Clear();
					CreateDefaultRisks();
					string xmlstring = SOXPlugin.Manager.RisksToXml();		
					using(StreamWriter writer = new StreamWriter(path))
					{
						writer.Write(xmlstring);
						writer.Flush();
					}
				}	
			}

			// Recorded on the context as RisksFile.
			if(context!=null) context.RisksFile = new SettingsFile(path,"");
		}

		private void LoadRatingConfigs(Context context)
		{
			IPluginRegistry registry = Platform.PluginRegistry;
			IPluginDescriptor myPlugin = registry.GetPluginDescriptor("IXTADOR.AM.SOXC");
			string pathInDlls = Path.Combine(myPlugin.InstallLocation.ToOSString() , "Ratings.csoxratings");
			string path = Path.Combine(myPlugin.StateLocation.ToOSString(), "Ratings.csoxratings");

			if(context != null)
			{
				// The first use of ProjectDefaultRatings hooks ProjectDefaultRatings_Changed.
				IFile file = this.ProjectDefaultRatings.GetDefault(context.Project);
				if(file!=null && File.Exists(file.URI)) path = file.URI;
			}

			if(File.Exists(path))
			{
				using(StreamReader reader = new StreamReader(path))
				{
					string xmlstring = reader.ReadToEnd();
					SOXPlugin.Manager.XmlToRatings(xmlstring);
				}
			}
			else
			{
				if(File.Exists(pathInDlls))
				{
					File.Copy(pathInDlls,path);
					SOXPlugin.Manager.XmlToRatings(File.ReadAllText(path));
				}
				else
				{
					// The three built-in ratings replace whatever was loaded before, and the
					// result is written as the state file.
					Ratings.Clear();
					CreateDefaultRatings();
					string xmlstring = SOXPlugin.Manager.RatingsToXml();		
					using(StreamWriter writer = new StreamWriter(path))
					{
						writer.Write(xmlstring);
						writer.Flush();
					}
				}	
			}

			// Recorded on the context as RatingsFile.
			if(context!=null) context.RatingsFile = new SettingsFile(path,"");		
		}

		private void LoadCososConfigs(Context context)
		{
			IPluginRegistry registry = Platform.PluginRegistry;
			IPluginDescriptor myPlugin = registry.GetPluginDescriptor("IXTADOR.AM.SOXC");
			string pathInDlls = Path.Combine(myPlugin.InstallLocation.ToOSString() , "COSO Attributes.csoxcosos");
			string path = Path.Combine(myPlugin.StateLocation.ToOSString(), "COSO Attributes.csoxcosos");
			
			if(context != null)
			{
				// The first use of ProjectDefaultCoso hooks ProjectDefaultDefaultCoso_Changed.
				IFile file = this.ProjectDefaultCoso.GetDefault(context.Project);
				if(file!=null && File.Exists(file.URI)) path = file.URI;
			}

			if(File.Exists(path))
			{
				using(StreamReader reader = new StreamReader(path))
				{
					string xmlstring = reader.ReadToEnd();
					SOXPlugin.Manager.XmlToCosos(xmlstring);
				}
			}
			else
			{
				if(File.Exists(pathInDlls))
				{
					File.Copy(pathInDlls,path);
					SOXPlugin.Manager.XmlToCosos(File.ReadAllText(path));
				}
				else
				{
					// CreateDefaultAssertions refills both bags. Criteria is swapped for a
					// throwaway bag during the call, so the eight default assertions land there
					// and the old criteria come back untouched. Only cosos receive the five
					// defaults.
					AssertionBag keep = Criteria;
					Criteria = new AssertionBag();
					Cosos.Clear();
					CreateDefaultAssertions();
					Criteria = keep;
					string xmlstring = SOXPlugin.Manager.CososToXml();		
					using(StreamWriter writer = new StreamWriter(path))
					{
						writer.Write(xmlstring);
						writer.Flush();
					}
				}	
			}

			// Recorded on the context as CosoFile.
			if(context!=null) context.CosoFile = new SettingsFile(path,"");
		}

		private void LoadCriteriaConfigs(Context context)
		{
			IPluginRegistry registry = Platform.PluginRegistry;
			IPluginDescriptor myPlugin = registry.GetPluginDescriptor("IXTADOR.AM.SOXC");
			string pathInDlls = Path.Combine(myPlugin.InstallLocation.ToOSString() , "Assertions.csoxassertions");
			string path = Path.Combine(myPlugin.StateLocation.ToOSString(), "Assertions.csoxassertions");

			if(context != null)
			{
                // The first use of ProjectDefaultAssertions hooks
                // ProjectDefaultDefaultAssertions_Changed.
                IFile file = this.ProjectDefaultAssertions.GetDefault(context.Project);
				if(file !=null && File.Exists (file.URI))
				{
					path = file.URI;
				}
			}

			if(File.Exists(path))
			{
				using(StreamReader reader = new StreamReader(path))
				{
					string xmlstring = reader.ReadToEnd();
					SOXPlugin.Manager.XmlToCriteria(xmlstring);
				}
			}
			else
			{
				if(File.Exists(pathInDlls))
				{
					File.Copy(pathInDlls,path);
					SOXPlugin.Manager.XmlToCriteria(File.ReadAllText(path));
				}
				else
				{
					// Mirror of the coso case: cosos are swapped out, so only criteria receive the
					// eight default assertions.
					AssertionBag keep = Cosos;
					Cosos = new AssertionBag();
					Criteria.Clear();
					CreateDefaultAssertions();
					Cosos = keep;
					string xmlstring = SOXPlugin.Manager.CriteriaToXml();		
					using(StreamWriter writer = new StreamWriter(path))
					{
						writer.Write(xmlstring);
						writer.Flush();
					}
				}	
			}

			// Criteria are recorded on the context as TargetsFile.
			if(context!=null) context.TargetsFile = new SettingsFile(path,"");
		}

		/// <summary>
		/// Serialises the current risks bag. LoadRiskConfigs writes this text when it has to create
		/// the state file.
		/// </summary>
		public string RisksToXml()
		{
            return Risk.ToXml(risks);
		}

		public string TestPointsToXml()
		{
			return StructuredNote.ToXml(weaknesspoints);
		}

		/// <summary>
		/// Null or empty text empties the bag. Otherwise the bag is cleared and then replaced by
		/// the bag that StructuredNote.FromXml builds. If parsing throws, the exception is
		/// swallowed and the old bag is left cleared.
		/// </summary>
		public void XmlToTestPoints(string xmlstring)
		{
			if(xmlstring == null || xmlstring == "") {WeaknessPoints.Clear();return;}

			try
			{
				WeaknessPoints.Clear();
			
				// The setter installs a new bag object, so code holding the previous bag keeps the
				// cleared one.
				WeaknessPoints = StructuredNote.FromXml(xmlstring);
			}
			catch(Exception)
			{
				
			}
		}

		public string ControlPointsToXml()
		{
			return ControlPoint.ToXml(controlpoints);
		}

		/// <summary>
		/// Same pattern for control points: empty input or a parse that throws leaves the current
		/// bag cleared, and a successful parse installs a new bag.
		/// </summary>
		public void XmlToControlPoints(string xmlstring)
		{
			if(xmlstring == null || xmlstring == "") { ControlPoints.Clear();return; }

			try
			{
				ControlPoints.Clear();
			
				ControlPoints = ControlPoint.FromXml(xmlstring);
			}
			catch(Exception)
			{
				
			}
		}

		/// <summary>
		/// Same pattern for cosos, which share the SOXAssertion XML format with criteria.
		/// </summary>
		public void XmlToCosos(string xmlstring)
		{
			if(xmlstring == null || xmlstring == "") { Cosos.Clear();return; }
			
			try
			{
				Cosos.Clear();
			
				Cosos = SOXAssertion.FromXml(xmlstring);
			}
			catch(Exception)
			{
				
			}
		}

		/// <summary>
		/// Same pattern for criteria, parsed with the same SOXAssertion.FromXml as cosos.
		/// </summary>
		public void XmlToCriteria(string xmlstring)
		{
			if(xmlstring == null || xmlstring == "") { Criteria.Clear();return; }
			
			try
			{
				Criteria.Clear();
			
				Criteria = SOXAssertion.FromXml(xmlstring);
			}
			catch(Exception)
			{
				
			}
		}

		/// <summary>
		/// Same pattern for risks. FindRisk reads whichever bag is installed here.
		/// </summary>
		public void XmlToRisks(string xmlstring)
		{
			if(xmlstring == null || xmlstring == "") { Risks.Clear();return; }
			
			try
			{
				Risks.Clear();
			
				Risks = Risk.FromXml(xmlstring);
			}
			catch(Exception)
			{
				
			}
		}

		/// <summary>
		/// Same pattern for ratings.
		/// </summary>
		public void XmlToRatings(string xmlstring)
		{
			if(xmlstring == null || xmlstring == "") { Ratings.Clear();return; }
			
			try
			{
				Ratings.Clear();
			
				Ratings = Rating.FromXml(xmlstring);
			}
			catch(Exception)
			{
				
			}
		}

		/// <summary>
		/// Criteria and cosos are serialised by the same SOXAssertion.ToXml, so the two file kinds
		/// share one format.
		/// </summary>
		public string CriteriaToXml()
		{
			return SOXAssertion.ToXml(criteria);
		}

		public string CososToXml()
		{
			return SOXAssertion.ToXml(cosos);
		}

		public string RatingsToXml()
		{
            return Rating.ToXml(ratings);
		}

		/// <summary>
		/// These setters replace the bag object itself, and the XmlTo methods go through them.
		/// </summary>
		public ControlPointBag ControlPoints
		{
			get
			{
				return controlpoints;
			}
			set
			{
				controlpoints = value;
			}
		}

		public StructuredNoteBag WeaknessPoints
		{
			get
			{
				return weaknesspoints;
			}
			set
			{
				weaknesspoints = value;
			}
		}

		public RiskBag Risks
		{
			get
			{
				return risks;
			}
			set
			{
				risks = value;
			}
		}
		
		public AssertionBag Criteria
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

		public AssertionBag Cosos
		{
			get
			{
				return cosos;
			}
			set
			{
				cosos = value;
			}
		}

		public RatingBag Ratings
		{
			get
			{
				return ratings;
			}
			set
			{
				ratings = value;
			}
		}

        /// <summary>
        /// Created on first access with the rating suffix. Its handler reloads ratings when the
        /// default rating file of the current context's project changes.
        /// </summary>
        public ProjectDefaultFileManager ProjectDefaultRatings
        {
            get
            {
                if (projectDefaultRatingFileManager == null)
                {
                    projectDefaultRatingFileManager = new ProjectDefaultFileManager(SOXRatingFileSuffix);        
                    projectDefaultRatingFileManager.Changed +=new ProjectDefaultFileChangedHandler(ProjectDefaultRatings_Changed);
                }
                return projectDefaultRatingFileManager;
            }
        }

        public ProjectDefaultFileManager ProjectDefaultRisks
        {
            get
            {
                if (projectDefaultRiskFileManager == null)
                {
                    projectDefaultRiskFileManager = new ProjectDefaultFileManager(SOXRiskFileSuffix);
                    projectDefaultRiskFileManager.Changed +=new ProjectDefaultFileChangedHandler(ProjectDefaultRisks_Changed);
                }
                return projectDefaultRiskFileManager;
            }
        }

        public ProjectDefaultFileManager ProjectDefaultAssertions
        {
            get
            {
                if (projectDefaultAssertionsFileManager == null)
                {
                    projectDefaultAssertionsFileManager = new ProjectDefaultFileManager(SOXAssertionsFileSuffix);
                    projectDefaultAssertionsFileManager.Changed +=new ProjectDefaultFileChangedHandler(ProjectDefaultDefaultAssertions_Changed);
                }
                return projectDefaultAssertionsFileManager;
            }
        }

         public ProjectDefaultFileManager ProjectDefaultCoso
        {
            get
            {
                if (projectDefaultCosoFileManager == null)
                {
                    projectDefaultCosoFileManager = new ProjectDefaultFileManager(SOXCosoFileSuffix);
                    projectDefaultCosoFileManager.Changed += new ProjectDefaultFileChangedHandler(ProjectDefaultDefaultCoso_Changed);
                }
                return projectDefaultCosoFileManager;
            }
        }

        public ProjectDefaultFileManager ProjectDefaultControlPoint
        {
            get
            {
                if (projectDefaultControlPointFileManager == null)
                {
                    projectDefaultControlPointFileManager = new ProjectDefaultFileManager(SOXControlPointFileSuffix);
                    projectDefaultControlPointFileManager.Changed += new ProjectDefaultFileChangedHandler(ProjectDefaultControlPoint_Changed);
                }
                return projectDefaultControlPointFileManager;
            }
        }

        public ProjectDefaultFileManager ProjectDefaulTestPoint
        {
            get
            {
                if (projectDefaultTestPointFileManager == null)
                {
                    projectDefaultTestPointFileManager = new ProjectDefaultFileManager(SOXTestFileSuffix);
                    projectDefaultTestPointFileManager.Changed += new ProjectDefaultFileChangedHandler(ProjectDefaultTestPoint_Changed);
                }
                return projectDefaultTestPointFileManager;
            }
        }

        /// <summary>
        /// Reloads criteria only when the changed project's context is the current one. If the
        /// project has no context and none is current, GetContext gives null, null equals null, and
        /// criteria reload from the state or install folder.
        /// </summary>
        private void ProjectDefaultDefaultAssertions_Changed(
            object sender, ProjectDefaultFileChangedArgs args)
        {
            IFile file = SOXPlugin.Manager.ProjectDefaultAssertions.GetDefault(args.Project);
            if (this.currentcontext == GetContext(args.Project))
            {
                LoadCriteriaConfigs(this.currentcontext);
            }
        }

        /// <summary>
        /// The same check as for assertions, reloading only cosos for the current context.
        /// </summary>
        private void ProjectDefaultDefaultCoso_Changed(object sender, ProjectDefaultFileChangedArgs args)
        {
            IFile file = SOXPlugin.Manager.ProjectDefaultCoso.GetDefault(args.Project);
            if (this.currentcontext == GetContext(args.Project))
            {
                LoadCososConfigs(this.currentcontext);
            }
        }

        /// <summary>
        /// The same check, reloading only control points.
        /// </summary>
        private void ProjectDefaultControlPoint_Changed(object sender, ProjectDefaultFileChangedArgs args)
        {
            IFile file = SOXPlugin.Manager.ProjectDefaultControlPoint.GetDefault(args.Project);
            if (this.currentcontext == GetContext(args.Project))
            {
                LoadControlPointsConfigs(this.currentcontext);
            }
        }

        /// <summary>
        /// The same check, reloading only risks. The other bags keep their contents.
        /// </summary>
        private void ProjectDefaultRisks_Changed(object sender, ProjectDefaultFileChangedArgs args)
        {
            IFile file = SOXPlugin.Manager.ProjectDefaultRisks.GetDefault(args.Project);
            if (this.currentcontext == GetContext(args.Project))
            {
                LoadRiskConfigs(this.currentcontext);
            }
        }

        /// <summary>
        /// The same check, reloading only test notes.
        /// </summary>
        private void ProjectDefaultTestPoint_Changed(object sender, ProjectDefaultFileChangedArgs args)
        {
            IFile file = SOXPlugin.Manager.ProjectDefaulTestPoint.GetDefault(args.Project);
            if (this.currentcontext == GetContext(args.Project))
            {
                LoadWeaknessPointsConfigs(this.currentcontext);
            }
        }

        /// <summary>
        /// The same check, reloading only ratings for the current context.
        /// </summary>
        private void ProjectDefaultRatings_Changed(
            object sender, ProjectDefaultFileChangedArgs args)
        {
            IFile file = SOXPlugin.Manager.ProjectDefaultRatings.GetDefault(args.Project);
            if (this.currentcontext == GetContext(args.Project))
            {
                LoadRatingConfigs(this.currentcontext);
            }
        }
	}

}
