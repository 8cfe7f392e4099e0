/*
 * Wraps another gallery transaction so that, after it executes or is undone, a tree viewer is
 * brought in line with the result. The ViewerOptions flags, one set for each direction, decide
 * whether to refresh the viewer or the parent, select the target or its parent, update it, or
 * start editing it. The target and its parent are always expanded. Execute stores the inner
 * transaction's target, and Unexecute reuses that stored value. The wrapper's own base logic runs
 * only after the inner step succeeds.
 */
using IXTADOR.AM.Core.Documentation.Gallery.Transactions;
using IXTADOR.AM.Core.Runtime.Command;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Documentation.Gallery.GalleryActions;
using IXTADOR.AM.GUI.GalleryWidgets;
using IXTADOR.AM.GUI.Internal.Transactions;
using IXTADOR.AM.GUI.Jobs;
using IXTADOR.AM.GUI.Model;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Views;
using IXTADOR.AM.Util.Collections;
using IXTADOR.AM.Core.Runtime;

namespace IXTADOR.AM.GUI.Documentation.Gallery
{
	public class ViewerTransactionWrapper : GalleryTransactionBase
	{
		private readonly TreeViewer viewer;
		/// <summary>
		/// When null, Execute and Unexecute only run the base logic and TargetObject is null.
		/// </summary>
		private readonly GalleryTransactionBase innerTransaction;
		
		/// <summary>
		/// Set by Execute and read by Unexecute, so an Unexecute before any Execute works on null.
		/// </summary>
		private object target;
		
		/// <summary>
		/// Bit flags that can be combined; for example, Select | BeginEdit selects the target and
		/// then starts editing it.
		/// </summary>
		private readonly ViewerOptions optionsForExecute;
		private readonly ViewerOptions optionsForUnexecute;
		
		public ViewerTransactionWrapper(string cmdName, 
		                                GalleryTransactionBase innerTransaction, 
		                                TreeViewer viewer, 
		                                ViewerOptions optionsForExecute, ViewerOptions optionsForUnexecute)
		: base(cmdName)
		{
			this.viewer              = viewer;
			this.innerTransaction    = innerTransaction;
			this.optionsForExecute   = optionsForExecute;
			this.optionsForUnexecute = optionsForUnexecute;
		}
		
		public override bool Execute()
		{
			if (innerTransaction != null) {
				// A failed inner step, or one that yields no target, returns false without running
				// base.Execute or touching the viewer.
				if (!innerTransaction.Execute()) return false;
				if (innerTransaction.TargetObject == null) {
					return false;
				}
				
				target = innerTransaction.TargetObject;
				
				if (viewer != null) {
					IAdaptable adaptable = target as IAdaptable;
					IWorkbenchAdapter workbenchAdapter = adaptable == null ? null : adaptable.GetAdapter(typeof(IWorkbenchAdapter)) as IWorkbenchAdapter;
					
					// The full refresh comes first so the target is present in the viewer before
					// it is expanded and selected.
					if ((optionsForExecute & ViewerOptions.RefreshViewer) == ViewerOptions.RefreshViewer) {
						viewer.Refresh();
					}
					viewer.SetExpandedElement(target, true);
					
					// Expanding the parent makes the target visible; without an IWorkbenchAdapter
					// the parent steps are skipped.
					if (workbenchAdapter != null) {
						object parent = workbenchAdapter.GetParent(adaptable);
						if (parent != null) {
							viewer.SetExpandedElement(parent, true);

							if ((optionsForExecute & ViewerOptions.RefreshParent) == ViewerOptions.RefreshParent) {
								viewer.Refresh(parent);
							}
							if ((optionsForExecute & ViewerOptions.SelectParent) == ViewerOptions.SelectParent) {
								viewer.Selection = new StructuredSelection(parent);
							}
						}
					}
					
					// Runs after SelectParent, so when both flags are set the target ends up
					// selected.
					if ((optionsForExecute & ViewerOptions.Select) == ViewerOptions.Select) {
						viewer.Selection = new StructuredSelection(target);
					}
					if ((optionsForExecute & ViewerOptions.Reselect) == ViewerOptions.Reselect) {
						// Clearing first means the viewer sees a selection change even when the
						// target was already selected.
						viewer.Selection = StructuredSelection.Empty;
						viewer.Selection = new StructuredSelection(target);
					}
					
					if ((optionsForExecute & ViewerOptions.UpdateChild) == ViewerOptions.UpdateChild) {
						viewer.Update(target);
					}
					
					// Editing starts last, after refresh, expansion and selection have been
					// applied.
					if ((optionsForExecute & ViewerOptions.BeginEdit) == ViewerOptions.BeginEdit) {
						viewer.BeginEdit(target);
					}
				}
			}
			return base.Execute();
		}
		
		public override bool Unexecute()
		{
			if (innerTransaction != null) {
				// Checks the inner transaction's current target, but the viewer work below uses
				// the target stored by the last Execute.
				if (!innerTransaction.Unexecute()) return false;
				if (innerTransaction.TargetObject == null) {
					return false;
				}
				
				if (viewer != null) {
					IAdaptable adaptable = target as IAdaptable;
					IWorkbenchAdapter workbenchAdapter = adaptable == null ? null : adaptable.GetAdapter(typeof(IWorkbenchAdapter)) as IWorkbenchAdapter;
					
					if ((optionsForUnexecute & ViewerOptions.RefreshViewer) == ViewerOptions.RefreshViewer) {
						viewer.Refresh();
					}
					viewer.SetExpandedElement(target, true);
					
					if (workbenchAdapter != null) {
						object parent = workbenchAdapter.GetParent(adaptable);
						if (parent != null) {
							viewer.SetExpandedElement(parent, true);

							if ((optionsForUnexecute & ViewerOptions.RefreshParent) == ViewerOptions.RefreshParent) {
								viewer.Refresh(parent);
							}
							if ((optionsForUnexecute & ViewerOptions.SelectParent) == ViewerOptions.SelectParent) {
								viewer.Selection = new StructuredSelection(parent);
							}
						}
					}
					
					if ((optionsForUnexecute & ViewerOptions.Select) == ViewerOptions.Select) {
						viewer.Selection = new StructuredSelection(target);
					}
					if ((optionsForUnexecute & ViewerOptions.Reselect) == ViewerOptions.Reselect) {
						viewer.Selection = StructuredSelection.Empty;
						viewer.Selection = new StructuredSelection(target);
					}
					
					if ((optionsForUnexecute & ViewerOptions.UpdateChild) == ViewerOptions.UpdateChild) {
						viewer.Update(target);
					}
					
					if ((optionsForUnexecute & ViewerOptions.BeginEdit) == ViewerOptions.BeginEdit) {
						viewer.BeginEdit(target);
					}
				}
			}
			return base.Unexecute();
		}
		
		public override object TargetObject {
			get {
				if (innerTransaction != null) {
					return innerTransaction.TargetObject;
				}
				return null;
			}
		}
	}
}
