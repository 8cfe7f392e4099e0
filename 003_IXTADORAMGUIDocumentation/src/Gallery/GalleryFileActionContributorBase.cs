using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Model;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Views.Navigator;

namespace IXTADOR.AM.GUI.Documentation.Gallery {
	/// <summary>
	/// The gallery file actions contributor base class.
	/// </summary>
	public abstract class GalleryFileActionContributorBase : Action {
		#region Data Members
		//When the attribute is set to true, the selected struct element will go into edit mode after the operation.
		public bool beginEdit = false;
		//When the attribute is set to true, the parent of the selected element will be refreshed.
		public bool refreshParent = false;
		//When the attribute is set to true, the selected element will be updated.
		public bool updateChild = false;
		#endregion

		#region Methods
		/// <summary>
		/// Select the given child element in the resource navigator.
		/// </summary>
		public virtual void SelectInNavigator( object child ) {
			IAdaptable adaptable = child as IAdaptable;
			IWorkbenchAdapter adapter = adaptable == null ? null : adaptable.GetAdapter( typeof( IWorkbenchAdapter ) ) as IWorkbenchAdapter;
			// Elements without a workbench adapter or a parent cannot be located in the tree, so
			// nothing is selected.
			object parent = adapter == null ? null : adapter.GetParent( child );
			if(parent != null)
				this.SelectInNavigator( parent, child );
		}

		/// <summary>
		/// Select the given child element in the resource navigator.
		/// </summary>
		/// <param name="parent">The given parent element.</param>
		/// <param name="child">The element to be selected.</param>
		public virtual void SelectInNavigator(object parent, object child) {
			TreeViewer viewer = ResourceNavigator.Instance == null ? null : ResourceNavigator.Instance.Viewer;
			if(viewer != null && parent != null && child != null) {
				// The parent is expanded before the child is selected so the child node exists in
				// the viewer.
				viewer.SetExpandedElement(parent, true);
				//On refresh.
				if(this.refreshParent) {
					// The refresh happens before selection so a newly created child is already in
					// the tree when it is selected.
					viewer.Refresh(parent);
				}
				viewer.Selection = new StructuredSelection(child);
				//On update.
				if(this.updateChild) {
					viewer.Update(child);
				}
				//Then the new element has been inserted into the navigator, you can do edit operation on it.
				if(this.beginEdit) {
					// Edit mode starts last, after the child is selected and updated.
					viewer.BeginEdit(child);
				}
			}
		}
		#endregion
	}
}
