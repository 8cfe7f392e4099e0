/*
 * Undoable creation of a project data element inside a container. Execute adds the element to the
 * parent and makes it the transaction's target, and Unexecute removes it again.
 */
using System;
using IXTADOR.AM.Core.Documentation.Gallery;

namespace IXTADOR.AM.Core.Documentation.Transactions {

	public class CreateProjectDataTransaction : DocumentationTreeTransactionBase {

		private DocumentationProjectData projectData = null;
		private readonly DocumentationContainer parent;
		private readonly string name;
		private readonly GalleryMappingFile correspondingMappingFile;
		private readonly bool flattenHierarchy;
		private readonly Object[] targetObjects;

		public CreateProjectDataTransaction(string cmdName, DocumentationContainer itsParent, string itsName, GalleryMappingFile itsMappingFile, Object[] itsTargetObjects, bool itsFlattenHierarchy) : base(cmdName) {
			parent = itsParent;
			name = itsName;
			correspondingMappingFile = itsMappingFile;
			targetObjects = itsTargetObjects;
			flattenHierarchy = itsFlattenHierarchy;
		}

		public override bool Execute() {
			// The element is built only once, so a redo after Unexecute adds the same instance
			// back, keeping its identity and the name, mapping file, flatten flag and objects it
			// was given.
			if (projectData == null) {
				projectData = new DocumentationProjectData(parent, name, correspondingMappingFile, flattenHierarchy);
				projectData.Objects = targetObjects;
			}

			parent.Add(projectData);
			TargetObject = projectData;
			return base.Execute();
		}

		public override bool Unexecute() {
			if (parent != null)
				parent.Remove(projectData);
			return base.Unexecute();
		}
	}
}
