/*
 * Keeps a per-view cache from process objects to their SOXBag and tells the SOXView whenever an
 * entry changes. Static helpers load and store a bag as XML in the host object's SOXcBag property.
 * BagFromHostObject caches the bag in the host's session properties, so later reads share one
 * instance. BagToHostObject writes that bag back and marks the model dirty. The license is read
 * from a file in the plugin's state directory.
 */
using System;
using System.Collections ;
using System.IO ;
using System.Resources ;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects ;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN ;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Property ;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Transactions ;
using IXTADOR.AM.Core.Runtime.Licensing ;
using IXTADOR.AM.Core.Runtime ;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Dialogs;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Resources;
using IXTADOR.AM.GUI.Viewers ;
using IXTADOR.AM.SOXC.RiskControl ;
using IXTADOR.AM.SOXC.Views ;
using IXTADOR.AM.Core.Resources ;
using IXTADOR.AM.Core.Resources.Workspace ;
using IXTADOR.AM.GUI.Views;
using Path = System.IO.Path;
namespace IXTADOR.AM.SOXC
{

	public class SOXManager
	{
		private const string LICENSE_PARAMETERS =	"<LicenseParameters><RSAKeyValue><Modulus>LICENSE_MODULUS_PLACEHOLDER</Modulus><Exponent>AQAB</Exponent></RSAKeyValue><DesignSignature>DESIGN_SIGNATURE_PLACEHOLDER</DesignSignature><RuntimeSignature>RUNTIME_SIGNATURE_PLACEHOLDER</RuntimeSignature></LicenseParameters>" ;


		#region private settings and constants
		private const string LICENSE_FILE = "IXTADOR.AM.SOXC.lic" ;
		#endregion

		SOXView v = null ;

		Hashtable cache = null ;

		public SOXManager(SOXView itsView)
		{
			v = itsView ;
			cache = new Hashtable();
		}

		public object GetLicense()
		{
			// The license file path is built from the plugin's state location and LICENSE_FILE,
			// and is passed with LICENSE_PARAMETERS to EncryptedLicenseProvider.GetLicense.
			string licensePath = Path.Combine(SOXPlugin.Instance.StateLocation.ToOSString(), LICENSE_FILE);
			EncryptedLicenseProvider n = new EncryptedLicenseProvider() ;
			EncryptedLicense lic = n.GetLicense(LICENSE_PARAMETERS, licensePath);
			return lic ;
		}
		public bool Contains(BPObject thisobject) 
		{
			return cache.Contains(thisobject);
		}
		public SOXBag Lookup(BPObject thisobject) 
		{
			return cache[thisobject] as SOXBag ;
		}
		/// <summary>
		/// Replaces any earlier bag for the object, then lets the view reflect the new state.
		/// </summary>
		public void Associate(BPObject theobject, SOXBag thebag) 
		{
			if(cache.Contains(theobject)) 
				cache.Remove(theobject) ;
			cache[theobject] = thebag ;
			v.ReflectState(theobject, thebag)  ;

		}
		/// <summary>
		/// Marks the cached bag as disconnected, drops it from the cache and updates the view with
		/// it, or with null when none was cached. Any exception in these steps is caught and
		/// discarded.
		/// </summary>
		public void DisAssociate(BPObject theobject) 
		{
			try 
			{
				SOXBag bag = cache[theobject] as SOXBag ;
				if(bag != null) 
					bag.IsConnected = false ;
				cache.Remove(theobject) ;
				v.ReflectState(theobject, bag)  ;
			} 
			catch(Exception) 
			{
			}
		}

		/// <summary>
		/// Reads only the persisted property, with no session cache.
		/// </summary>
		public static SOXBag SOXBagOf(BPD_Base hostObject) 
		{
			// Returns null when no property exists. Each call parses a new bag that is not stored
			// anywhere, so other callers do not see changes made to it.
			if(hostObject.Property["SOXcBag"] == null) return null ;
			SOXBag bag = SOXBag.FromXml(hostObject.Property["SOXcBag"].Value.ToString()) ;
			bag.SOXedObject = hostObject ;
			bag.IsConnected = true ;
			return bag ;
		}
		public static SOXBag BagFromHostObject(BPD_Base hostObject) 
		{
			// A bag already in the session is returned first, even if the persisted property has
			// changed since it was stored.
			SOXBag SOXBag = hostObject.GetSessionProperty("SOXcBag") as SOXBag;
			if(SOXBag!=null) return SOXBag ;
			// With nothing persisted, a new empty bag is built and marked unconnected. It becomes
			// connected only after BagToHostObject stores it.
			if(hostObject.Property["SOXcBag"] == null) 
			{
				SOXBag = new SOXBag(hostObject) ;
				SOXBag.IsConnected = false ;
			}
			else 
			{
				SOXBag = SOXBag.FromXml(hostObject.Property["SOXcBag"].Value.ToString()) ;
				SOXBag.SOXedObject = hostObject ;
				SOXBag.IsConnected = true ;
			}
			// Cached in the session so that later calls return this same instance.
			hostObject.SetSessionProperty("SOXcBag", SOXBag);
			return SOXBag ;
		}
		public static bool BagToHostObject(SOXBag bag) 
		{
			bool result = false;
			try 
			{
				string xml = SOXBag.ToXml(bag);
				BPD_Property prop = bag.SOXedObject.Property["SOXcBag"] ;
				// First save: the property is created as a String through a transaction on the
				// host's tree and diagram, then hidden from the tree.
				if(prop == null) 
				{
					BPD_CreatePropertyTransaction cmd = new BPD_CreatePropertyTransaction("create property",
						bag.SOXedObject.Tree as BPMNTree
						,"SOXcBag"
						,bag.SOXedObject
						,System.TypeCode.String
						,xml
						,bag.SOXedObject.ParentDiagram) ;
					if(cmd != null) 
						cmd.Do();
					cmd.TargetObject.VisibleInTree = false;
					// Queue the host as modified, mark the tree dirty and post the changes, so the
					// tree registers the new property.
					bag.SOXedObject.Tree.EnqueueModification(bag.SOXedObject);
					bag.SOXedObject.Tree.Dirty = true ;
					bag.SOXedObject.Tree.PostChanges() ;
					bag.IsConnected = true ;
					result = true;
				} 
				else 	
				{
					// Later saves overwrite the stored XML in place.
					prop.Value = xml ;
					prop.Tree.Dirty = true ;
					bag.SOXedObject.Tree.EnqueueModification(bag.SOXedObject);
					bag.SOXedObject.Tree.PostChanges() ;
					bag.IsConnected = true ;
					result = true;
				}
			} 
			catch(Exception e) 
			{
				// On failure the message is logged and false is returned; this method then does
				// not set IsConnected.
				GUIPlugin.Log("Cannot attach a SOX property to the process model: "+e.Message) ;
			}
			return result;

		}
	}
}
