/*
 * Creates a new Word file inside a gallery folder as an undoable transaction. Execute copies the
 * template when it exists on disk; otherwise it builds a blank document through Word automation,
 * saves it as a template, and then adds a GalleryFile for the file to the folder. Unexecute
 * deletes the file and removes that element. The head folder's file watcher is switched off while
 * either step writes to disk, because the transaction updates the gallery itself. The GalleryFile
 * is created once and reused, so a redo re-adds the same instance that TargetObject returns.
 */
using System.IO;
using System.Reflection;

using IXTADOR.AM.Core.Runtime;
using Microsoft.Office.Interop.Word;
using System;
using Path = IXTADOR.AM.Core.Runtime.Path;

namespace IXTADOR.AM.Core.Documentation.Gallery.Transactions
{
    public class NewWordFileTransactionBase : GalleryTransactionBase
    {
        /// <summary>
        /// Set to null once its directory is found missing, after which Execute and Unexecute skip
        /// their work.
        /// </summary>
        private GalleryFolder parentFolder;
        /// <summary>
        /// On the first templated run this gains the template's extension; in the blank branch it
        /// is replaced by the name of the saved document.
        /// </summary>
        private IPath path;
        private readonly IPath templatePath;
        /// <summary>
        /// Created on the first successful Execute and kept for redo; cleared if Unexecute finds
        /// the file gone.
        /// </summary>
        private GalleryFile file;

        public NewWordFileTransactionBase(string cmdName, IPath path, GalleryFolder parentFolder, IPath templatePath)
            : base(cmdName)
        {
            this.parentFolder = parentFolder;
            this.path = path;
            this.templatePath = templatePath;
        }

        /// <summary>
        /// A null template leaves templatePath null, so Execute creates a blank document.
        /// </summary>
        public NewWordFileTransactionBase(string cmdName, IPath path, GalleryFolder parentFolder, GalleryFile template)
            : base(cmdName)
        {
            this.parentFolder = parentFolder;
            this.path = path;
            if (template != null)
            {
                templatePath = template.Location;
            }
        }

        public override bool Execute()
        {
            if (parentFolder != null)
            {
                // A vanished folder drops the reference and fails before any file is written.
                if (!Directory.Exists(parentFolder.Location.ToOSString()))
                {
                    parentFolder = null;
                    return false;
                }
                GalleryHeadFolder headFolder = GalleryHelpers.GetHeadFolder(parentFolder);
                if (headFolder != null)
                    headFolder.EnableFileWatcher = false;

                Microsoft.Office.Interop.Word.Document doc;
                IPath path;
                // A template that no longer exists on disk falls back to the blank-document
                // branch.
                if (templatePath != null && File.Exists(templatePath.ToOSString()))
                {
                    // The new file takes the template's extension, so a path "Notes" with template
                    // "Base.dotx" becomes "Notes.dotx"; only on the first run, a redo reuses the path.
                    if (file == null)
                        this.path = this.path.AddFileExtension(templatePath.FileExtension);
                    try
                    {
                        File.Copy(templatePath.ToOSString(), this.path.ToOSString());
                    }
                    catch (Exception ex)
                    {
                        DocumentationPlugin.Log(ex);
                        // The file watcher is switched back on before returning.
                        if (headFolder != null)
                            headFolder.EnableFileWatcher = true;
                        return false;
                    }
                }
                else
                {
                    // create a freaking word document!
                    object missing = Missing.Value;
                    object falseValue = false;
                    object trueValue = true;
                    object docNewTypeOption = WdNewDocumentType.wdNewBlankDocument;
                    object objectPath = this.path.ToOSString();
                    try
                    {
                        Microsoft.Office.Interop.Word.Application app = new Microsoft.Office.Interop.Word.ApplicationClass();
                        // The arguments are Template, NewTemplate, DocumentType and Visible, so a
                        // blank template is created without showing a window.
                        doc = app.Documents.Add(ref missing, ref trueValue, ref docNewTypeOption, ref falseValue);
                        object saveFormat = WdSaveFormat.wdFormatTemplate;
                        doc.SaveAs(ref objectPath, ref saveFormat, ref missing, ref missing, ref missing, ref missing, ref missing,
                                   ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
                        object saveChanges = false;
                        object originalFormat = WdOriginalFormat.wdOriginalDocumentFormat;
                        // The name is read back from the document so that the stored path matches
                        // the saved file.
                        path = new Path(doc.FullName);
                        doc.Close(ref saveChanges, ref originalFormat, ref missing);
                        app.Quit(ref missing, ref missing, ref missing);
                    }
                    catch (Exception ex)
                    {
                        DocumentationPlugin.Log(ex);
                        return false;
                    }
                    this.path = path;
                }

                if (headFolder != null)
                    headFolder.EnableFileWatcher = true;

                // Only the first run creates the element; a redo adds the same instance again.
                if (file == null)
                    file = new GalleryFile(parentFolder, this.path.ToOSString());

                parentFolder.AddChild(file);
            }
            return base.Execute();
        }

        public override bool Unexecute()
        {
            // There is nothing to undo unless Execute has run with a folder.
            if (parentFolder != null && file != null)
            {
                if (!Directory.Exists(parentFolder.Location.ToOSString()))
                {
                    parentFolder = null;
                    return false;
                }

                // If the file was deleted outside the transaction, the element reference is
                // dropped and the undo fails.
                if (!File.Exists(file.Location.ToOSString()))
                {
                    file = null;
                    return false;
                }

                GalleryHeadFolder headFolder = GalleryHelpers.GetHeadFolder(parentFolder);
                if (headFolder != null)
                    headFolder.EnableFileWatcher = false;

                try
                {
                    File.Delete(path.ToOSString());
                }
                catch (Exception ex)
                {
                    DocumentationPlugin.Log(ex);
                    if (headFolder != null)
                        headFolder.EnableFileWatcher = true;
                    return false;
                }
                
                if (headFolder != null)
                    headFolder.EnableFileWatcher = true;

                // The element is removed only after the delete has succeeded.
                parentFolder.RemoveChild(file);
            }

            return base.Unexecute();
        }


        /// <summary>
        /// Null until the first successful Execute, and again after Unexecute finds the file
        /// missing.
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
