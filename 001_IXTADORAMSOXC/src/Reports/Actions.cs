using System;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Property;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Transactions;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Resources.StructuredFile;
using IXTADOR.AM.Core.Resources ;
using IXTADOR.AM.SOXC.Views ;
using IXTADOR.AM.SOXC.Editors;
using IXTADOR.AM.Core.Runtime ;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Editors.BPMN;
using IXTADOR.AM.GUI.Plugin ;
using IXTADOR.AM.GUI.Resources ;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Layouts;
using IXTADOR.AM.GUI;
namespace IXTADOR.AM.SOXC.Reports
{
	/// <summary>
	/// Opens the control-point editor on a settings file chosen per project. The same shape is
	/// repeated by the other Edit actions below, each with its own manager default, fallback file
	/// name and editor id.
	/// </summary>
	internal class EditControlPoints : SOXActionBase 
	{
		/// <summary>
		/// Identifier, resource-backed label and toolbar icon are set once here; the view is handed
		/// to SOXActionBase.
		/// </summary>
		public EditControlPoints (SOXView view) : base (view)
		{	
			Identifier = "IXTADOR.AM.SOXC.Reports.EditControlPoints";	
			Text = SOXPlugin.Instance.GetResourceString ("Act.Sox.EditControlpoints.Name");
			Icon = ImageDescriptor.FromXmlAttribute ("IXTADOR.AM.SOXC","pr:ToolIcons/Eye");
		}
		
		/// <summary>
		/// Always enabled, whatever the selection or project state, because Run can fall back to a
		/// file in the plugin state folder.
		/// </summary>
		public override void UpdateState()
		{
			Enabled = true;
		}
		
		/// <summary>
		/// Picks the file to edit and opens it in the workbench editor area under the control-point
		/// editor id.
		/// </summary>
		public override void Run()
		{
			// The plugin's state location, as an OS path, is the folder for the fallback file when
			// no project default exists.
			string path = SOXPlugin.Instance.StateLocation.ToOSString () ;
			SettingsFile file = null ;
			IFile currentf = null ;
			IProject pro = CurrentProject ;
			// With no current project, currentf stays null and the fallback file is used.
			if ( pro != null )
				currentf = SOXPlugin.Manager.ProjectDefaultControlPoint.GetDefault (pro);
			// A project default is opened through its URI with an empty name. Otherwise the fixed
			// file ControlPoints.csoxcontrolpoints under the state location is used, so every
			// project without a default shares that one file.
			if ( currentf != null )
				file = new SettingsFile (currentf.URI,"");
			else
				file = new SettingsFile(path,"ControlPoints.csoxcontrolpoints");
			if ( file != null )
			{
				// The input wraps the SettingsFile; the string names which registered editor
				// should show it.
				CommonLayout wb = GUIPlugin.Workbench.WorkbenchLayout ;
				wb.OpenEditor (new SOXFileEditorInput (file),"IXTADOR.AM.SOXC.Editors.ControlPointEditor" ) ;			
			}
		}
	}
	/// <summary>
	/// Same flow as EditControlPoints, for test points: the project default comes from
	/// ProjectDefaulTestPoint, the fallback is Tests.csoxtests, and the editor is TestPointEditor.
	/// </summary>
	internal class EditTestPoints : SOXActionBase 
	{
		public EditTestPoints (SOXView view) : base (view)
		{	
			Identifier = "IXTADOR.AM.SOXC.Reports.EditTestPoints";	
			Text = SOXPlugin.Instance.GetResourceString ("Act.Sox.EditTestPoints.Name");
			Icon = ImageDescriptor.FromXmlAttribute ("IXTADOR.AM.SOXC","pr:ToolIcons/StepEdit");
		}
		
		public override void UpdateState()
		{
			Enabled = true;
		}
		
		public override void Run()
		{
			string path = SOXPlugin.Instance.StateLocation.ToOSString () ;
			SettingsFile file = null ;
			IFile currentf = null ;
			IProject pro = CurrentProject ;
			if ( pro != null )
				currentf = SOXPlugin.Manager.ProjectDefaulTestPoint.GetDefault (pro);

			if ( currentf != null )
				file = new SettingsFile (currentf.URI,"");
			else
				file = new SettingsFile(path,"Tests.csoxtests");
			
			if ( file != null )
			{
				CommonLayout wb = GUIPlugin.Workbench.WorkbenchLayout ;
				wb.OpenEditor (new SOXFileEditorInput (file),"IXTADOR.AM.SOXC.Editors.TestPointEditor" ) ;
			}
		}
	}
	/// <summary>
	/// Same flow for COSO attributes: the fallback file is "COSO Attributes.csoxcosos" and the
	/// editor is CososEditor.
	/// </summary>
	internal class EditCosos : SOXActionBase 
	{
		public EditCosos (SOXView view) : base (view)
		{	
			// Unlike its siblings, this identifier uses the Edit namespace segment rather than
			// Reports.
			Identifier = "IXTADOR.AM.SOXC.Edit.EditCosos";	
			Text = SOXPlugin.Instance.GetResourceString ("Act.Sox.EditCosos.Name");
			Icon = ImageDescriptor.FromXmlAttribute ("IXTADOR.AM.SOXC","pr:ToolIcons/TagRed");
			
		}
		
		public override void UpdateState()
		{
			Enabled = true;
		}
		
		public override void Run()
		{	
			string path = SOXPlugin.Instance.StateLocation.ToOSString () ;
			SettingsFile file = null ;
			IFile currentf = null ;
			IProject pro = CurrentProject ;
			if ( pro != null )
				currentf = SOXPlugin.Manager.ProjectDefaultCoso.GetDefault (pro);
			
			if ( currentf != null )
				file = new SettingsFile (currentf.URI,"");
			else
				file = new SettingsFile(path,"COSO Attributes.csoxcosos");
			if ( file != null )
			{
				IEditor editor = GUIPlugin.Workbench.WorkbenchLayout.GetEditor (new SOXFileEditorInput (file));
				
				CommonLayout wb = GUIPlugin.Workbench.WorkbenchLayout ;
				// A second SOXFileEditorInput is built for the same file; the editor is opened
				// with that input.
				wb.OpenEditor (new SOXFileEditorInput (file),"IXTADOR.AM.SOXC.Editors.CososEditor" ) ;
			}
		}
	}
	/// <summary>
	/// Same flow for assertions: the default comes from ProjectDefaultAssertions, the fallback is
	/// Assertions.csoxassertions, and the editor is CriteriaEditor.
	/// </summary>
	internal class EditCriteria : SOXActionBase 
	{
		public EditCriteria (SOXView view) : base (view)
		{	
			Identifier = "IXTADOR.AM.SOXC.Reports.EditCriteria";	
			Text = SOXPlugin.Instance.GetResourceString ("Act.Sox.EditCriteria.Name");
			Icon = ImageDescriptor.FromXmlAttribute ("IXTADOR.AM.SOXC","pr:ToolIcons/TagBlue");
			
		}
		
		public override void UpdateState()
		{
			Enabled = true;
		}
		
		public override void Run()
		{	
			string path = SOXPlugin.Instance.StateLocation.ToOSString () ;
			SettingsFile file = null ;
			IFile currentf = null ;
			IProject pro = CurrentProject ;
			if ( pro != null )
				currentf = SOXPlugin.Manager.ProjectDefaultAssertions.GetDefault (pro);
			
			if ( currentf != null )
				file = new SettingsFile (currentf.URI,"");
			else
				file = new SettingsFile(path,"Assertions.csoxassertions");	
			if ( file != null )
			{
				IEditor editor = GUIPlugin.Workbench.WorkbenchLayout.GetEditor (new SOXFileEditorInput (file));
				
				CommonLayout wb = GUIPlugin.Workbench.WorkbenchLayout ;
				wb.OpenEditor (new SOXFileEditorInput (file),"IXTADOR.AM.SOXC.Editors.CriteriaEditor") ;
			}
		}
	}
	/// <summary>
	/// Same flow for ratings: the default comes from ProjectDefaultRatings, the fallback is
	/// Ratings.csoxratings, and the editor is RatingEditor.
	/// </summary>
	internal class EditEvaluations : SOXActionBase 
	{
		public EditEvaluations (SOXView view) : base (view)
		{	
			Identifier = "IXTADOR.AM.SOXC.Reports.EditEvaluations";	
			Text = SOXPlugin.Instance.GetResourceString ("Act.Sox.EditEvaluations.Name");
			Icon = ImageDescriptor.FromXmlAttribute ("IXTADOR.AM.SOXC","pr:ToolIcons/ThumbUp");
		}
		
		public override void UpdateState()
		{
			Enabled = true;
		}
		
		public override void Run()
		{
			string path = SOXPlugin.Instance.StateLocation.ToOSString () ;
			SettingsFile file = null ;
			IFile currentf = null ;
			IProject pro = CurrentProject ;
			if ( pro != null )
				currentf = SOXPlugin.Manager.ProjectDefaultRatings.GetDefault (pro);
			if ( currentf != null )
				file = new SettingsFile (currentf.URI,"");
			else
				file = new SettingsFile(path,"Ratings.csoxratings");			
			if ( file != null )
			{
				CommonLayout wb = GUIPlugin.Workbench.WorkbenchLayout ;
				wb.OpenEditor (new SOXFileEditorInput (file),"IXTADOR.AM.SOXC.Editors.RatingEditor") ;
			}
		}
	}
	/// <summary>
	/// Same flow for risks: the default comes from ProjectDefaultRisks, the fallback is
	/// Risks.csoxrisks, and the editor is RiskEditor.
	/// </summary>
	internal class EditRisks : SOXActionBase 
	{
		public EditRisks (SOXView view) : base (view)
		{	
			Identifier = "IXTADOR.AM.SOXC.Reports.EditRisks";	
			Text = SOXPlugin.Instance.GetResourceString ("Act.Sox.EditRisks.Name");
			Icon = ImageDescriptor.FromXmlAttribute ("IXTADOR.AM.SOXC","pr:ToolIcons/FlagRed");
		}
		
		public override void UpdateState()
		{
			Enabled = true;
		}
		
		public override void Run()
		{
			string path = SOXPlugin.Instance.StateLocation.ToOSString () ;
			SettingsFile file = null ;
			IFile currentf = null ;
			IProject pro = CurrentProject ;
			if ( pro != null )
				currentf = SOXPlugin.Manager.ProjectDefaultRisks.GetDefault (pro);
			if ( currentf != null )
				file = new SettingsFile (currentf.URI,"");
			else
				file = new SettingsFile(path,"Risks.csoxrisks");			
			if ( file != null )
			{
				CommonLayout wb = GUIPlugin.Workbench.WorkbenchLayout ;
				wb.OpenEditor (new SOXFileEditorInput (file),"IXTADOR.AM.SOXC.Editors.RiskEditor") ;
			}
		}
	}

	/// <summary>
	/// Attaches SOX data to the element selected in the view and pushes the change through the
	/// element's tree.
	/// </summary>
	internal class ConnectSOX : SOXActionBase 
	{
		public ConnectSOX (SOXView view) : base (view)
		{	
			Identifier = "IXTADOR.AM.SOXC.Reports.Connect";	
			Text = SOXPlugin.Instance.GetResourceString ("Act.Sox.Connect.Name");
			Icon = ImageDescriptor.FromXmlAttribute ("IXTADOR.AM.SOXC","pr:ToolIcons/Add");
		}
		
		/// <summary>
		/// Leaves Enabled untouched, so the enabled state is set elsewhere, for example by Run
		/// below.
		/// </summary>
		public override void UpdateState()
		{
		}
		
		public override void Run()
		{
			// With no selected object, nothing is connected, but the view's apply state is still
			// refreshed and the action is disabled.
			if ( selectedobject != null )
			{
				view.ConnectToProcessModel (selectedobject);
				// The lookup runs after ConnectToProcessModel, so it sees the manager state left
				// by the connect call; that bag is what ReflectState receives.
				SOXBag oldbag = view.Manager.Lookup (selectedobject) ;
				// The modification is queued and then posted, so listeners on the tree are told
				// about the element before the view reflects its new state.
				selectedobject.Tree.EnqueueModification (selectedobject);
				selectedobject.Tree.PostChanges ();
				view.ReflectState (selectedobject,oldbag) ;
			}
			view.UpdateApply ();
			// The action disables itself after each run.
			Enabled = false;
		}
	}
	/// <summary>
	/// Removes the SOX data from the selected element by deleting its "SOXcBag" property in a tree
	/// transaction.
	/// </summary>
	internal class DisConnectSOX : SOXActionBase 
	{
		public DisConnectSOX (SOXView view) : base (view)
		{	
			Identifier = "IXTADOR.AM.SOXC.Reports.Disconnect";	
			Text = SOXPlugin.Instance.GetResourceString ("Act.Sox.Disconnect.Name");
			Icon = ImageDescriptor.FromXmlAttribute ("IXTADOR.AM.SOXC","pr:ToolIcons/Delete");
		}
		
		public override void UpdateState()
		{
			
		}
		
		/// <summary>
		/// Acts only when the selection is a BPD_Base that carries a "SOXcBag" property. If no
		/// delete transaction can be created, nothing changes, not even the manager association.
		/// </summary>
		public override void Run()
		{
			if ( selectedobject != null )
			{	if( selectedobject as BPD_Base != null )
				{
					BPD_Property old = (selectedobject as BPD_Base).Property["SOXcBag"] ;
					if ( old != null )
					{
						BPTreeTransactionBase trans = Deletor.CreateDeleteTransaction (old);
						if ( trans != null )
						{
							// The property is deleted before the manager drops its association, so
							// the bag rebuilt below is read from the host after deletion.
							trans.Execute () ;
							view.Manager.DisAssociate (selectedobject) ;
							view.UpdateApply ();
							// The element's bag, now disconnected, is associated again so that
							// ReflectState enables Connect.
							SOXBag oldbag = SOXManager.BagFromHostObject (selectedobject as BPD_Base) ;
							view.Manager.Associate (selectedobject,oldbag) ;
							selectedobject.Tree.EnqueueModification (selectedobject);
							selectedobject.Tree.PostChanges ();
							view.ReflectState (selectedobject,oldbag) ;
						}
					}
				}
			}
		}
	}

	#region SOXReports Workbench Actions
	/// <summary>
	/// Workbench menu action that runs the basic SOX report on a diagram element, or on a model
	/// file's root diagram.
	/// </summary>
	public class SOXReportXLWorkbenchAction : WorkbenchActionDelegate 
	{
		public SOXReportXLWorkbenchAction ()
		{
		}
		
		/// <summary>
		/// Enabled state follows the first selected element. A BPD_Base needs at least one bagged
		/// element in its subtree. A closed .model file only needs to exist on disk, since it is
		/// not opened here. An open one is counted from its second root element. A selection that
		/// is not structured leaves Enabled as it was.
		/// </summary>
		public override void SelectionChanged(IAction action, ISelection selection)
		{
			bool test = false ;
			IStructuredSelection part = selection as IStructuredSelection ;
			if ( part != null )
			{
				if ( part.FirstElement is BPD_Base )
					test = ( SOXedCount (part.FirstElement as BPD_Base) > 0 )  ;
				else  if ( part.FirstElement is IFile )
				{

					IFile file = part.FirstElement as IFile ;
					// Files without the .model suffix fall through with test still false, so the
					// action is disabled for them.
					if ( file.URI.EndsWith (".model") )
					{
						IStructuredFileManager pm = ResourcesPlugin.StructuredFileTypeManager.GetManager (file);
						if ( pm != null )
						{
							if ( !pm.IsOpen (file))
							{
								test = File.Exists (file.URI) ;
							}
							else
							{
								object[] roots = pm.GetElements (file) ;
								if ( roots != null )
								{
									// The second element of GetElements is taken as the diagram
									// root. If it is not a BPD_Base, the count is 0.
									test =( SOXedCount (roots[1] as BPD_Base) > 0 )  ;
								}
							}
						}
					}
					
				}
				action.Enabled = test ;
			}
			// The base handler runs for every selection, including ones that did not change
			// Enabled.
			base.SelectionChanged (action, selection);
		}
		/// <summary>
		/// Counts the parent plus all BPD descendants that carry a "SOXcBag" property. Example: a
		/// diagram without a bag that has three bagged and two plain children returns 3. A null or
		/// non-BPD_Base parent returns 0.
		/// </summary>
		private int SOXedCount (BPObject parent)
		{
			int count = 0 ;
			if ( parent as BPD_Base != null )
			{
				ArrayList ar = new ArrayList () ;
				ar.Add (parent) ;
				// The children are appended to the list that already holds the parent, so the
				// parent is counted too.
				BPMNTree.CollectBPDChildren (ar,parent as BPD_Base,true) ;
				foreach ( BPObject cond in ar)
				{
					if ( cond as BPD_Base != null )
						if ( (cond as BPD_Base).Property["SOXcBag"] != null )
							count ++ ;
				}
			}
			return count ;
		}

		/// <summary>
		/// Resolves the object to report on. The diagram of a focused DiagramEditor wins. Otherwise
		/// the first selected element is used, with a .model file replaced by its root diagram, and
		/// the active diagram editor only fills in when nothing usable is selected.
		/// </summary>
		public BPObject GetReporterObject ()
		{
			DiagramEditor diag = WorkbenchLayout.ActiveEditor as DiagramEditor ;
			IXTADOR.AM.GUI.IWorkbenchPart part = ((IXTADOR.AM.GUI.IPartEvents)WorkbenchLayout).ActivePart;
			// The diagram is returned directly only when the active part is an editor. For
			// instance, when a tree view has focus, the selection decides first.
			if ( part != null && diag != null && part as IEditor != null )
				return diag.Diagram ;
			else
			{
				IXTADOR.AM.GUI.Viewers.ISelection sel = Selection ;
				BPObject obj = null ;
				if ( sel != null && !sel.IsEmpty )
				{
					BPD_Base bd = null ;
					if ( ( sel as IStructuredSelection).FirstElement is IFile )
					{
						IFile file = (sel as IStructuredSelection).FirstElement as IFile ;
						if ( file.URI.EndsWith (".model") )
						{
							IStructuredFileManager pm = ResourcesPlugin.StructuredFileTypeManager.GetManager (file);
							if ( pm != null )
							{
								// A closed model is opened here, unlike in SelectionChanged,
								// because the report needs its elements loaded.
								if ( !pm.IsOpen (file))
									pm.Open (file,ProgressMonitor.Associated(file));
								object[] roots = pm.GetElements (file) ;
								if ( roots != null  )
								{
									bd = roots[1] as BPD_Base ;
								}
							}
						}
						if ( bd != null)
							obj = bd ;
						
					}
					else									
						obj = ( sel as IStructuredSelection).FirstElement as BPObject ;
				}
				// Example: a tree node is selected while a diagram editor is open but unfocused,
				// so the node is returned. If nothing is selected, the diagram is returned. With
				// no diagram editor, obj is returned even when it is null.
				if ( obj != null && diag != null )
				{
					return obj;
				}
				else if ( diag == null)
					return obj ;
				else if ( obj == null && diag != null)
					return diag.Diagram ;
				else
					return null ;
			}
		}

		/// <summary>
		/// With no object resolved, no report is run.
		/// </summary>
		public override void Run(IAction action)
		{
			BPObject obj = GetReporterObject () ;
			if ( obj != null )
			{
				ReportManager rm = new ReportManager();
				rm.SelectedObject = obj;
				rm.Execute (BaseAnalysisType.SOXReportBasic) ;
			}
		}
	}
	
	/// <summary>
	/// Same selection logic as SOXReportXLWorkbenchAction, but Run executes the RACIDump analysis
	/// instead of the basic SOX report.
	/// </summary>
	public class RACIDumpAction : WorkbenchActionDelegate 
	{
		public RACIDumpAction()
		{
			
		}
		
		public override void SelectionChanged(IAction action, ISelection selection)
		{
			bool test = false ;
			IStructuredSelection part = selection as IStructuredSelection ;
			if ( part != null )
			{
				if ( part.FirstElement is BPD_Base )
					test = ( SOXedCount (part.FirstElement as BPD_Base) > 0 )  ;
				else  if ( part.FirstElement is IFile )
				{

					IFile file = part.FirstElement as IFile ;
					if ( file.URI.EndsWith (".model") )
					{
						IStructuredFileManager pm = ResourcesPlugin.StructuredFileTypeManager.GetManager (file);
						if ( pm != null )
						{
							if ( !pm.IsOpen (file))
							{
								test = File.Exists (file.URI) ;
							}
							else
							{
								object[] roots = pm.GetElements (file) ;
								if ( roots != null )
								{
									test =( SOXedCount (roots[1] as BPD_Base) > 0 )  ;
								}
							}
						}
					}
					
				}
				action.Enabled = test ;
			}
			base.SelectionChanged (action, selection);
		}
		/// <summary>
		/// Same count as in SOXReportXLWorkbenchAction: the parent and its BPD descendants that
		/// hold a "SOXcBag" property.
		/// </summary>
		private int SOXedCount (BPObject parent)
		{
			int count = 0 ;
			if ( parent as BPD_Base != null )
			{
				ArrayList ar = new ArrayList () ;
				ar.Add (parent) ;
				BPMNTree.CollectBPDChildren (ar,parent as BPD_Base,true) ;
				foreach ( BPObject cond in ar)
				{
					if ( cond as BPD_Base != null )
						if ( (cond as BPD_Base).Property["SOXcBag"] != null )
							count ++ ;
				}
			}
			return count ;
		}

		/// <summary>
		/// Resolves the report target by the same precedence as the SOX report action above.
		/// </summary>
		public BPObject GetReporterObject ()
		{
			DiagramEditor diag = WorkbenchLayout.ActiveEditor as DiagramEditor ;
			IXTADOR.AM.GUI.IWorkbenchPart part = ((IXTADOR.AM.GUI.IPartEvents)WorkbenchLayout).ActivePart;
			if ( part != null && diag != null && part as IEditor != null )
				return diag.Diagram ;
			else
			{
				IXTADOR.AM.GUI.Viewers.ISelection sel = Selection ;
				BPObject obj = null ;
				if ( sel != null && !sel.IsEmpty )
				{
					BPD_Base bd = null ;
					if ( ( sel as IStructuredSelection).FirstElement is IFile )
					{
						IFile file = (sel as IStructuredSelection).FirstElement as IFile ;
						if ( file.URI.EndsWith (".model") )
						{
							IStructuredFileManager pm = ResourcesPlugin.StructuredFileTypeManager.GetManager (file);
							if ( pm != null )
							{
								if ( !pm.IsOpen (file))
									pm.Open (file,ProgressMonitor.Associated(file));
								object[] roots = pm.GetElements (file) ;
								if ( roots != null  )
								{
									bd = roots[1] as BPD_Base ;
								}
							}
						}
						if ( bd != null)
							obj = bd ;
						
					}
					else									
						obj = ( sel as IStructuredSelection).FirstElement as BPObject ;
				}
				if ( obj != null && diag != null )
				{
					return obj;
				}
				else if ( diag == null)
					return obj ;
				else if ( obj == null && diag != null)
					return diag.Diagram ;
				else
					return null ;
			}
		}

		/// <summary>
		/// A fresh ReportManager is built on each run and receives the resolved object before
		/// Execute.
		/// </summary>
		public override void Run(IAction action)
		{
			BPObject obj = GetReporterObject () ;
			if ( obj != null )
			{
				ReportManager rm = new ReportManager();
				rm.SelectedObject = obj;
				rm.Execute (BaseAnalysisType.RACIDump) ;
			}
		}
	}
	#endregion
	
}
