/*
 * Base for SOX report actions bound to a SOXView: each action starts disabled, sets its state
 * through UpdateState, holds the BP object it acts on, and resolves the current project from the
 * view's workbench selection.
 */
using System;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.ProcessModel;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.BPMNDiagrams;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Dialogs;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Views;
using IXTADOR.AM.SOXC.Views;
namespace IXTADOR.AM.SOXC.Reports
{
	internal abstract class SOXActionBase : IXTADOR.AM.GUI.Actions.Action
	{
		public const string BPTreeRootSessionProperty = "IXTADOR.AM.GUI.Views.Navigator.BPMN.WorkspaceFile";
		protected SOXView view ;
		protected BPObject selectedobject ;

		/// <summary>
		/// UpdateState is virtual and is called from this constructor, so an override runs before
		/// the derived class's own constructor body and must not rely on fields set there.
		/// </summary>
		public SOXActionBase(SOXView view)
		{
			this.view = view ;
			this.Enabled = false;
			UpdateState() ;
		}

		public virtual void UpdateState() 
		{
		}

		public BPObject SelectedObject
		{
			get { return selectedobject ; }
			set { this.selectedobject = value ; }
        }

        /// <summary>
        /// Recomputed from the view's current selection on every access, so two reads can differ.
        /// </summary>
        public IProject CurrentProject
        {
            get
            {
                return SOXPlugin.Manager.GetProject(view.WorkbenchSelection);
            }
        }

    }
}
