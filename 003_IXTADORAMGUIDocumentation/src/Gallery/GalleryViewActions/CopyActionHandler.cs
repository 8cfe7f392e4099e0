/*
 * Copies the first selected gallery element to the clipboard through the IClipboardAdapter that
 * the element supplies. UpdateState enables the action only when that element is IAdaptable,
 * yields an adapter and passes the adapter's CanCopy test. A clipboard change handler reruns
 * UpdateState with the stored selection, so the state also follows the clipboard. Run repeats the
 * adapter lookup and the CanCopy test before copying under a WaitOperation.
 */
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.Util;

namespace IXTADOR.AM.GUI.Documentation.Gallery.GalleryViewActions
{
	/// <summary>
	/// Action to copy selected Gallery Elements to the Clipboard.
	/// </summary>
	public class CopyActionHandler : GalleryViewActionBase
	{	
        public CopyActionHandler(GalleryView galleryView) : base(galleryView)
		{
			this.Text = GUIPlugin.Plugin.GetResourceString("Actions.Copy.Name");
			this.Description = GUIPlugin.Plugin.GetResourceString("Actions.Copy.Description");
			Accelerator = GUI.Actions.Action.ParseAccelerator(GUIPlugin.Plugin.GetResourceString("Actions.Copy.Accelerator"));
			Icon = GUIPlugin.Instance.GetImageRegistry("WorkbenchIcons").GetImageDescriptor("Copy");
			Enabled = false;
			// Subscribing here keeps Enabled in step with clipboard changes as well as selection
			// changes.
			ClipboardViewer.ClipboardChanged += new EmptyEventHandler(ClipboardNotifier_ClipboardChanged);
		}

		/// <summary>
		/// Called by Gallery when the selection has cahnged.
		/// </summary>
		public override void UpdateState(IXTADOR.AM.GUI.Viewers.IStructuredSelection curentSelection)
		{
			// The base implementation runs first; Enabled is then worked out from the first
			// element only.
			base.UpdateState(curentSelection);
			
			if (curentSelection == null || curentSelection == IXTADOR.AM.GUI.Viewers.StructuredSelection.Empty)
			{
				Enabled = false;
				return;
			}
			if (curentSelection.FirstElement is IAdaptable)
			{
				IClipboardAdapter ca = ((IAdaptable)curentSelection.FirstElement).GetAdapter(typeof(IClipboardAdapter)) as IClipboardAdapter;

				if (ca != null && ca.CanCopy(curentSelection.FirstElement))
				{
					Enabled = true;
				}
				else 
				{
					Enabled = false;
				}
			}
			else
			{
				Enabled = false;
			}
		}

		public override void Run()
		{
			//Assure the action has a valid selection.
			if (selection != null && !selection.IsEmpty)
			{
				// The WaitOperation is disposed when the block ends, whether or not anything was
				// copied.
				using (WaitOperation optionHandler = new WaitOperation()) 
				{
					object selectedObject = selection.FirstElement;

					if (selectedObject is IAdaptable)
					{
						try 
						{
							IClipboardAdapter ca = ((IAdaptable)selectedObject).GetAdapter(typeof(IClipboardAdapter)) as IClipboardAdapter;

							if (ca != null && ca.CanCopy(selectedObject))
							{
								ca.Copy(selectedObject);
							}
						}
						catch (System.Exception) {}
					}
				}
			}
		}
		
		private void ClipboardNotifier_ClipboardChanged()
		{
			UpdateState(this.selection);
		}
	}
}
