/*
 * An undoable removal of a gallery file. Execute moves the file on disk to a fresh temporary path
 * and then detaches it from its parent folder. Unexecute moves it back and reattaches it. The
 * parent, the original path and the file are captured at construction. A failed disk check sets
 * parentFolder or file to null, and after that both operations simply defer to the base
 * transaction.
 */
using System;
using System.IO;

namespace IXTADOR.AM.Core.Documentation.Gallery.Transactions
{
    public class RemoveFileTransactionBase : GalleryTransactionBase
    {
        private GalleryFolder parentFolder;
        private readonly string filePath;
        private string tempPathToMove;
        private GalleryFile file;

        public RemoveFileTransactionBase(string cmdName, GalleryFile file)
            : base(cmdName)
        {
            this.parentFolder = file.Parent;
            this.filePath = file.Location.ToOSString();
            this.file = file;
        }

        public override bool Execute()
        {
            if (parentFolder == null || file == null)
                return base.Execute();

            // Clearing the field makes every later Execute or Unexecute fall through to the base
            // call.
            if (!Directory.Exists(parentFolder.Location.ToOSString()))
            {
                parentFolder = null;
                return false;
            }
            if (!File.Exists(file.Location.ToOSString()))
            {
                file = null;
                return false;
            }
            try
            {
                //The transaction is actually expecting the file to still be there even if it was removed. This is to add it
                //again if needed. For this reason we need to remove it without deleting it.
                tempPathToMove = Path.GetTempFileName();
                File.Delete(tempPathToMove);

                //Move the file.
                File.Move(filePath, tempPathToMove);
            }
            catch (Exception ex)
            {
                DocumentationPlugin.Log(ex);
                return false;
            }
            
            // The gallery model changes only after the disk move has succeeded.
            parentFolder.RemoveChild(this.TargetObject as GalleryFile);
            return base.Execute();
        }

        public override bool Unexecute()
        {
            if (parentFolder == null || file == null)
                return base.Unexecute();
            if (!Directory.Exists(parentFolder.Location.ToOSString()))
            {
                parentFolder = null;
                return false;
            }
            // Relies on tempPathToMove having been set by an Execute that succeeded.
            if (!File.Exists(tempPathToMove))
            {
                file = null;
                return false;
            }
            
            // The head folder's file watcher is off for the duration of the move back and is
            // turned on again on both the success path and the failure path.
            var rootFolder = GalleryHelpers.GetHeadFolder(parentFolder);
            if (rootFolder != null)
                rootFolder.EnableFileWatcher = false;

            try
            {
                // Any file now at the original path is deleted first so the move can succeed. That
                // file is replaced by the stored one.
                if (File.Exists(filePath)) File.Delete(filePath);
                File.Move(tempPathToMove, filePath);
            }
            catch (Exception ex)
            {
                DocumentationPlugin.Log(ex);
                if (rootFolder != null)
                    rootFolder.EnableFileWatcher = true;
                return false;
            }

            if (rootFolder != null)
                rootFolder.EnableFileWatcher = true;

            parentFolder.AddChild(this.TargetObject as GalleryFile);
            return base.Unexecute();
        }

        /// <summary>
        /// The file captured at construction, or null after a failed existence check.
        /// </summary>
        public override object TargetObject
        {
            get
            {
                return file;
            }
        }
    }
}
