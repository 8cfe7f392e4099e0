using System;
using System.Windows.Forms;

using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Documentation.Transactions;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Command;
using IXTADOR.AM.GUI.Workbench;
using IXTADOR.AM.GUI.Plugin;

namespace IXTADOR.AM.GUI.Documentation
{
    /// <summary>
    /// Instances of this class adapt the structured documentation for the
    /// purposes of the global actions, like cut, copy, paste and delete.
    /// </summary>
    public class DocumentationRetargetAdapter : IClipboardAdapter, IDeleteAdapter
    {
        #region IClipboardAdapter

        /// <summary>
        /// <inheritdoc cref="IClipboardAdapter.CanCut(object)"/>
        /// </summary>
        /// <remarks>
        /// <p>
        /// Disallows cut if the selected <render>DocumentationElement</render>
        /// is a root.
        /// </p>
        /// </remarks>
        public bool CanCut(Object source)
        {
            // the element has no parent
            DocumentationElement elem = source as DocumentationElement;
            // Roots have no parent and cannot be cut; non-documentation objects are refused too.
            if (elem == null || elem.Parent == null)
            {
                return false; // can't cut
            } // end if

            return true;
        } // end function CanCut


        /// <inheritdoc cref="IClipboardAdapter.Cut(Object)"/>
        public void Cut(object source)
        {
            if (source is DocumentationElement)
            {
                // The true flag marks a cut. The element stays where it is until the paste moves
                // it.
                Clipboard.SetData(DocumentationClipboardData.FormatName,
                        new DocumentationClipboardData(
                        (DocumentationElement)source, true));
            }
        }

        /// <summary>
        /// <inheritdoc cref="IClipboardAdapter.CanCopy(Object)"/>
        /// </summary>
        /// <remarks>
        /// <p>
        /// Disallows copy if the selected <render>DocumentationElement</render>
        /// is a root.
        /// </p>
        /// </remarks>
        public bool CanCopy(Object source)
        {
            // the element has no parent
            DocumentationElement elem = source as DocumentationElement;
            if (elem == null || elem.Parent == null)
            {
                return false; // can't copy
            } // end if

            return true;
        } // end function CanCopy

        /// <inheritdoc cref="IClipboardAdapter.Copy(Object)"/>
        public void Copy(object source)
        {
            if (source is DocumentationElement)
            {
                // The false flag marks a copy; the paste then inserts a clone.
                Clipboard.SetData(DocumentationClipboardData.FormatName,
                        new DocumentationClipboardData(
                        (DocumentationElement)source, false));
            }
        }

        /// <summary>
        /// <inheritdoc cref="IClipboardAdapter.CanPaste(Object)"/>
        /// </summary>
        /// <remarks>
        /// <p>
        /// Allows paste only on a <render>DocumentationContainer</render> and only
        /// if the content in the clipboard is of the correct type.
        /// </p>
        /// </remarks>
        public bool CanPaste(Object target)
        {
            // Paste targets must be containers; plain elements cannot take children.
            if (!(target is DocumentationContainer))
            {
                // can only paste on Containers (Structured Document Elements)
                return false;
            }

            // enable only if the content in the clipboard is of the correct type:
            return Clipboard.ContainsData(DocumentationClipboardData.FormatName);

        } // end function CanPaste`


        /// <inheritdoc cref="IClipboardAdapter.Paste(Object)"/>
        public void Paste(object target)
        {
            DocumentationContainer targetAsContainer = target as DocumentationContainer;
            DocumentationClipboardData targetData = Clipboard.GetData(
                    DocumentationClipboardData.FormatName) as DocumentationClipboardData;

            // has valid parameter been set
            if (targetAsContainer == null || targetData == null)
            {
                return; // break operation
            }

            // Get the object.
            DocumentationElement ele = targetData.GetObject();
            // Return if the clipboard content cannot be retrieved.
            if (ele == null)
            {
                return; // break operation
            }

            // The license of the target root is checked before anything is changed; if it fails,
            // the paste is dropped.
            if (!DocumentationGuiPlugin.LicenseCheckRoot(
                     targetAsContainer.Root, true))
            {
                return;
            }

            // if it was a cut operation, then move it, else copy it
            if (targetData.IsCut)
            {
                // Remove and add are grouped in one macro so the move runs as a single command.
                // The element is detached from its old parent before it is re-added.
                CommandMacro command = new CommandMacro("");
                // remove the element first
                command.AddCommand(new RemoveDocumentationElementTransaction(
                         "", "", ele.Parent, ele));
                // add the element
                command.AddCommand(new AddDocumentationElementTransaction("",
                         targetAsContainer, ele));
                // execute operations
                command.Do();
            }
            else
            {
                // A clone is added, so the clipboard object stays unattached and can be pasted
                // again.
                new AddDocumentationElementTransaction("",
                        targetAsContainer, ele.Clone()).Do();
            }
        }
        #endregion

        #region IDeleteAdapter members

        /// <inheritdoc cref="IDeleteAdapter.CanDelete(object)"/>
        /// <remarks>
        /// <p>
        /// <term>Disallows</term> delete if the selected element is a root.
        /// </p>
        /// </remarks>
        public bool CanDelete(Object target)
        {
            // the element has no parent
            DocumentationElement elem = target as DocumentationElement;
            // Roots have no parent and cannot be deleted.
            if (elem == null || elem.Parent == null)
            {
                return false; // can't delete
            }

            return true;
        } //end function CanDelete

        /// <inheritdoc cref="IDeleteAdapter.Delete(Object)"/>
        public void Delete(object target)
        {
            DocumentationElement targetAsElement = target as DocumentationElement;
            DocumentationContainer parent = targetAsElement != null ?
                    targetAsElement.Parent : null;

            // do nothing if we got no useful paramters
            if (parent == null)
            {
                // Covers both a non-element target and a root.
                return; // break operation
            }

            // Create a remove transaction with approprate name.
            string transactionName =
                    DocumentationGuiPlugin.Message.Format(
                    "Action.RemoveDocumentationElement.TransName", new Object[] { targetAsElement.Name });
            RemoveDocumentationElementTransaction transaction =
                    new RemoveDocumentationElementTransaction(
                    transactionName, targetAsElement.Name, parent, targetAsElement);

            // Get an open editor (if any).
            IEditor editor = GUIPlugin.Workbench.WorkbenchLayout.GetEditor(
                    new ObjectEditorInput(targetAsElement));

            // We got an editor to the element we are deleting.
            if (editor != null)
            {
                // Any open editor on the element is saved and closed before the removal, so no
                // editor stays open on a deleted element.
                GUIPlugin.Workbench.WorkbenchLayout.SaveEditor(editor, false);

                GUIPlugin.Workbench.WorkbenchLayout.CloseEditor(editor, false);
            }

            // Remove the documented element.
            transaction.Do();
        } // end function Delete
        #endregion
    } // end class
} // end namespace
