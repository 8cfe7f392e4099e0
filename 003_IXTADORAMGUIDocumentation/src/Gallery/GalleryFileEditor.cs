using System;
using System.Windows.Forms;

using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Workbench;
using IXTADOR.AM.Util.Win32Api;
using IXTADOR.AM.GUI.Plugin;

namespace IXTADOR.AM.GUI.Documentation.Gallery
{
    /// <summary>
    /// Editor for gallery (word) files.
    /// </summary>
    public class GalleryFileEditor : Editor
    {
        /// <inheritdoc cref="IEditor.Init(IEditorSite, IEditorInput)" />
        public override void Init(IEditorSite editorSite, IEditorInput input)
        {
            // Get the file and determine the file extension.
            ObjectEditorInput objectInput = input as ObjectEditorInput;
            // Any input other than an ObjectEditorInput gives a null target and is rejected below.
            object target = objectInput != null ? objectInput.TargetObject : null;

            if (!(target is GalleryFile))
            {
                // Cancelling tells the workbench not to keep this editor for an unsupported input.
                throw new OperationCanceledException();
            }

            GalleryFile galleryFile = target as GalleryFile;

            // Location.FileExtension has no dot, so one is prefixed. This means the
            // WordFileExtensions entries must include the leading dot.
            string fileExtension = '.' + ((GalleryElement)galleryFile).Location.FileExtension;

            // The comparison is case-sensitive, so an extension such as ".RTF" does not match
            // here.
            if (fileExtension == ".rtf")
            {
                OpenRtfFile(galleryFile);
            }
            // Is it a Word file?
            else
            {
                foreach (string extension in GalleryRoot.WordFileExtensions)
                {
                    if (extension == fileExtension)
                    {
                        OpenWordFile(((GalleryElement)galleryFile).Location);
                        // Stops at the first match so the file is opened at most once.
                        break;
                    }
                }
            }

            // We have to close this editor because we are not using it.
            throw new OperationCanceledException();
        }

        /// <summary>
        /// Opens the specified rtf file.
        /// </summary>
        /// <param name="galleryFile">The gallery file to open with RTF editor.</param>
        private static void OpenRtfFile(GalleryFile galleryFile)
        {
            // Open the gallery rtf editor.
            GUIPlugin.Workbench.WorkbenchLayout.OpenEditor(
                    new ObjectEditorInput(galleryFile),
                    "IXTADOR.AM.GUI.Documentation.Gallery.GalleryEditor.GalleryFile");
        }

        /// <summary>
        /// Opens the specified word file.
        /// </summary>
        /// <param name="pathToFile">Path to the file that is to be opened.</param>
        private static void OpenWordFile(IPath pathToFile)
        {
            string path = pathToFile.ToOSString();
            // A missing file is ignored without any message.
            if (System.IO.File.Exists(path))
            {
                // 1 is the Win32 show command for a normal window; the file opens in its
                // associated application.
                Shell.ShellExecute(IntPtr.Zero, "open", path, string.Empty, string.Empty, 1);
            }
        }

        /// <inheritdoc cref="IWorkbenchPart.Control" />
        public override Control Control
        {
            // No control is needed, because Init always ends by cancelling and this editor never
            // stays open.
            get { return null; }
        }
    } // end class
} // end namespace
