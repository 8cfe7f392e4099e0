/*
 * Base for actions on the gallery view. It keeps the view they act on and the selection last
 * passed to UpdateState, and it hides the action while that selection is null.
 */
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Viewers;

namespace IXTADOR.AM.GUI.Documentation.Gallery.GalleryViewActions
{
	public abstract class GalleryViewActionBase : Action
	{
		protected GalleryView galleryView;
		protected IStructuredSelection selection;
		
		protected GalleryViewActionBase(GalleryView galleryView)
			: base()
		{
			this.galleryView = galleryView;
		}
		
		/// <summary>
		/// Subclasses read the stored selection, so it must be set here before they compute their
		/// own state.
		/// </summary>
		public virtual void UpdateState(IStructuredSelection curentSelection)
		{
			this.selection = curentSelection;
			this.Visible = this.selection != null;
		}
		
		public GalleryView GalleryView {
			get {
				return galleryView;
			}
			set {
				galleryView = value;
			}
		}
	}
}
