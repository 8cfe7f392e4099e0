using System;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Documentation;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.Util;
using System.ComponentModel;

namespace IXTADOR.AM.GUI.Documentation.Gallery.GalleryViewActions {
	/// <summary>
	/// This handler allow attribute(s), from the copyAdapters, which have been copied, to be pasted into the selected element in the viewer.
	/// </summary>
	public class PasteActionHandler : GalleryViewActionBase {
		/// <summary>
		/// Prefix of the name string,
		/// when a copy a pasted, elments'name, will all have this attribute unless like with attribute, will have a copy number suffix.
		/// </summary>
		public static string copyPrefix = "Copy of ";

		/// <summary>
		/// The default constructor.
		/// </summary>
		public PasteActionHandler( GalleryView galleryView )
			: base( galleryView ) {
			this.Text = GUIPlugin.Plugin.GetResourceString( "Actions.Paste.Name" );
			this.Description = GUIPlugin.Plugin.GetResourceString( "Actions.Paste.Description" );
			this.Accelerator = Actions.Action.ParseAccelerator( GUIPlugin.Plugin.GetResourceString( "Actions.Paste.Accelerator" ) );
			this.Icon = GUIPlugin.Instance.GetImageRegistry( "WorkbenchIcons" ).GetImageDescriptor( "Paste" );
			//When the ClipboardChanged event is fired.
			ClipboardViewer.ClipboardChanged += new EmptyEventHandler(ClipboardNotifier_ClipboardChanged);
		}

		/// <summary>
		/// Update the state of the action handler based on the current selection.
		/// </summary>
		/// <param name="curentSelection">The current selection.</param>
		public override void UpdateState( IStructuredSelection curentSelection ) {
			base.UpdateState( curentSelection );
			// With no selection at all nothing can be pasted, so the action is disabled rather
			// than falling through to the retarget adapter.
			if ( curentSelection == null ) {
				this.Enabled = false;
				return;
			}
			if ( curentSelection.IsEmpty ) {
				// An empty selection means pasting into the gallery itself, which the retarget
				// adapter handles with a null target.
				this.Enabled = GalleryAdapterFactory.GalleryRetargetAdapter.CanPaste( null );
			} else if ( curentSelection.FirstElement is IAdaptable ) {
				// If the first element is not adaptable, the Enabled value left by the base update
				// is kept unchanged.
				IClipboardAdapter adapter = ( ( IAdaptable )curentSelection.FirstElement ).GetAdapter( typeof( IClipboardAdapter ) ) as IClipboardAdapter;
				if ( adapter != null && adapter.CanPaste( curentSelection.FirstElement ) ) {
					this.Enabled = true;
				} else {
					this.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Runs this action, passing in the current selection.
		/// </summary>
		public override void Run() {
			if ( this.selection == null ) {
				return;
			}
			if ( !this.selection.IsEmpty ) {
				// The wait cursor covers only the paste into a selected element, not the retarget
				// paste below.
				using(WaitOperation waitOp = new WaitOperation()) {
				object target = this.selection.FirstElement;
				if ( target is IAdaptable ) {
					try {
						IClipboardAdapter adapter = ( ( IAdaptable )target ).GetAdapter( typeof( IClipboardAdapter ) ) as IClipboardAdapter;
						if ( adapter != null && adapter.CanPaste( target ) ) {
							adapter.Paste( target );
							// The target is expanded so the pasted children show at once; a
							// failing paste is swallowed and leaves the tree unexpanded.
							this.GalleryView.Viewer.SetExpandedElement(target, true);
						}
					} catch ( Exception ) {
					}
				}
				}
			}
			else if(GalleryAdapterFactory.GalleryRetargetAdapter.CanPaste( null ) )
				GalleryAdapterFactory.GalleryRetargetAdapter.Paste( null );
		}

		#region My Event Handler
		/// <summary>
		/// The clipboard can change while the selection stays the same, so the enabled state is
		/// recomputed against the selection already held.
		/// </summary>
		void ClipboardNotifier_ClipboardChanged() {
			this.UpdateState( this.selection );
		}
		#endregion
	}
}
