/*
 * Imports a Word document into a documentation container as an undoable step. The first Execute
 * reads the file into the container and records which sections are new. Redo adds those same
 * section objects back and undo removes them, so the file is read only once.
 */
using System;
using System.Collections.Generic;
using IXTADOR.AM.Core.Runtime;

namespace IXTADOR.AM.Core.Documentation.Transactions
{
    public class DocumentationFileImportWordDocumentTransaction : DocumentationTreeTransactionBase
    {
        private readonly DocumentationContainer container;
        private readonly string fileName;
        /// <summary>
        /// Sections the first run added, in document order; both redo and undo work from this list.
        /// </summary>
        private readonly List<DocumentationElement> addedSections = new List<DocumentationElement>();
        private bool firstTime = true;
        private IProgressMonitor monitor;

        public DocumentationFileImportWordDocumentTransaction(string cmdName, DocumentationContainer container, string fileName)
            : this(cmdName, container, fileName, null)
        {
        }

        public DocumentationFileImportWordDocumentTransaction(string cmdName, DocumentationContainer container, string fileName, IProgressMonitor monitor)
            : base(cmdName)
        {
            this.container = container;
            this.fileName = fileName;
            this.monitor = monitor;
        }

        public override bool Execute()
        {
            if (container == null || fileName == null)
            {
                return false;			// cancel command execution
            }
            if (firstTime)
            {
                // Ids of the sections present before the import; any section afterwards whose id
                // is not here counts as added.
                List<string> existingSectionsIds = new List<string>();
                foreach (DocumentationElement element in container.Children)
                {
                    DocumentationSection existingSection = element as DocumentationSection;
                    if (existingSection != null)
                    {
                        existingSectionsIds.Add(existingSection.Id);
                    }
                }
                bool retValue = new WordDocumentReader(container).Read(fileName, monitor);
                // Walks the children from the end so that removing a child does not shift the ones
                // still to be visited. Each new child is inserted at the front of addedSections,
                // which so keeps the document order.
                for (int i = container.Children.Length - 1; i >= 0; i--)
                {
                    DocumentationSection section = container.Children[i] as DocumentationSection;
                    if (section != null && !existingSectionsIds.Contains(section.Id))
                    {
                        // If the read failed, new sections are taken out again instead of kept.
                        // addedSections then stays empty, so undo and redo do nothing.
                        if (retValue)
                            addedSections.Insert(0, section);
                        else
                            container.Remove(section);
                    }
                }
                // Set even after a failed read, so a later Execute never reads the file again.
                firstTime = false;
            }
            else
            {
                foreach (DocumentationSection section in addedSections)
                {
                    container.Add(section);
                }
            }

            return base.Execute();
        }

        public override bool Unexecute()
        {
            if (container == null)
            {
                return false;
            }
            foreach (DocumentationSection section in addedSections)
            {
                container.Remove(section);
            }
            return base.Unexecute();
        }
    }
}
