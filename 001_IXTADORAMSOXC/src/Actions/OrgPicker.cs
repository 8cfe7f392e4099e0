namespace IXTADOR.AM.SOXC.Actions
{
	using System.Windows.Forms;
	using IXTADOR.AM.Core.OrgStructure;
	using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Grouping;
	using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects;
	using IXTADOR.AM.GUI.Actions;
	using IXTADOR.AM.GUI.OrgStructure;
	using IXTADOR.AM.GUI.Viewers;
	using IXTADOR.AM.GUI.Plugin;

	/// <summary>
	/// Allow the user to assign an Organization Unit to a given object.
	/// Primarily used to populate the site in a SOX bag.
	/// </summary>
	public class OrgPicker
	{
		// a useful object to use
		public static readonly object[] EmptyObjects = new object[0];

		/// <summary>
		/// Run this dialog and return the full canonical name of the Organization Unit selected.
		/// </summary>
		public string Run( SOXBag hostbag )
		{
			// Returns null when there is no object, no manager, the dialog is cancelled or nothing
			// is checked.
			IStructuredSelection strSel = null;
			
			// Make sure there is an object to operate on
			if ( hostbag.SOXedObject == null )
				return null ;
			
			// Get a hold of the org structure manager. Should exist.
			OrgStructureManager manager = OrgStructureManager.GetManager( hostbag.SOXedObject ) ;

			// Without a manager the user is told and nothing is picked.
			if ( manager == null )
			{
				MessageBox.Show( GUIPlugin.Workbench, OrgStructureGuiPlugin.Message.GetString( "Messages.NoDefaultManager" ),
					((Form)GUIPlugin.Workbench).Text,MessageBoxButtons.OK, MessageBoxIcon.Stop );
				return null ;
			}

			// Pick the enclosing lane, or else the pool
			BPD_Grouping cont = null ;
			// The lane takes precedence over the pool as the container whose current units
			// preselect the dialog.
			if ( hostbag.SOXedObject.EnclosingLane != null )
				cont = hostbag.SOXedObject.EnclosingLane ;
			else
				cont = hostbag.SOXedObject.EnclosingPool ; 

			// Show the dialog to allow the user to pick an organization.
			object[] objs =  manager.GetOrganizationUnits(cont);
			// The current units of the container are checked in advance; an empty list shows an
			// empty selection.
			SelectOrgUnitDialog scd = new SelectOrgUnitDialog( manager );
			// Make the current selection an array.
			scd.CheckedSelection = ( objs.Length > 0 ) ? new StructuredSelection( objs ) : 
				StructuredSelection.Empty;
			// When several units are checked, only the first one's canonical name is returned.
			if( scd.ShowDialog() == DialogResult.OK )
			{
				// Selected action returns an IStructuredSelection. Get the real objects.
				strSel = scd.CheckedSelection as IStructuredSelection;
				objs = !(strSel == null || strSel.IsEmpty) ? (object[]) strSel.ToArray() : EmptyObjects;
				if ( objs.Length == 0 )
					return null ;
				return (objs[0] as BPObject).CanonicalName ;
			}
			
			// No joy
			return null ;
		}
	}

}
