using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Resources.StructuredFile;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.AF;
using IXTADOR.AM.Core.OrgStructure;
using Path = IXTADOR.AM.Core.Runtime.Path;

namespace IXTADOR.AM.Core.Documentation {

	/// <summary>
	/// Resolves paths to workspace resources or diagram objects and back.
	/// </summary>
	public static class ObjectPathManager {

		/// <summary>
		/// A path to a diagram object has the form "folder/model.ext?objectID"; a last segment
		/// without this separator is a resource.
		/// </summary>
		public const string QuerySeparator = "?";

		/// <summary>
		/// Get the target as ResourceNode if path represents file / folder.
		/// </summary>
		/// <returns>The resource.</returns>
		public static IWorkspaceNode GetResource(IPath path, IProject project) {
			if(project == null) return null;
			return (IWorkspaceNode) project.FindResource(path, ResourceFlags.File | ResourceFlags.Folder);
		}

		/// <summary>
		/// Get the target as DiagramObject if path represents diagram object.
		/// </summary>
		/// <returns>The object.</returns>
		public static BPObject GetObject(IPath path, IProject project) {

			if (path == null || project == null)
				return null;
			
			string lastSegment = path.LastSegment;

			int indexOfQuestionMark = lastSegment.IndexOf(QuerySeparator);
			if(indexOfQuestionMark < 0) return null;
			
			string	modelFileName = lastSegment.Remove( indexOfQuestionMark );
			// Only the text after the first separator becomes the ID; for "a.bpd?42" this gives
			// "42".
			string objectID = lastSegment.Substring( indexOfQuestionMark ).Substring(1);

			IFile modelFile = project.FindFile(path.RemoveLastSegments( 1 ).Append( modelFileName ));
			if(modelFile == null) return null;
								
			IStructuredFileManager bpdManager = ResourcesPlugin.StructuredFileTypeManager.GetManager( modelFile );
			if(bpdManager == null) return null;

			// The model tree can only be found once the file is open, so it is opened here if
			// needed.
			if(!bpdManager.IsOpen(modelFile))
				bpdManager.Open(modelFile, ProgressMonitor.Associated(modelFile));
			BPMNTree model = null;
            // Process models are tried first, then organisation structure files.
            model = ModelFileManager.GetTree(modelFile) ?? OrgStructureFileManager.GetTree(modelFile);
            if (model == null)
                return null;

			ArrayList bpObjects = model.FindByID(objectID);
			BPObject bpObject = null;
			// When several objects share the ID, the first one is returned.
			if(bpObjects != null && bpObjects.Count > 0)
				bpObject = bpObjects[0] as BPObject;
			
			return bpObject;
		}

		/// <summary>
		/// Get the targetobject stored in the path
		/// </summary>
		public static object GetTarget(IPath path, IProject project) {

			// check if path represents a resource
			if(IsPathToResource(path)) {
				return GetResource(path, project);
			}
			// check if path represents a diagram object
			else if (IsPathToObject(path)) {
				return GetObject(path, project);
			}

			return null;
		}

		/// <summary>
		/// Returns whether the path represents a resource
		/// </summary>
		public static bool IsPathToResource(IPath path) {
			if(path == null) return false;
			return !path.LastSegment.Contains(QuerySeparator);
		}
		
		/// <summary>
		/// Returns whether the path represents an object
		/// </summary>
		public static bool IsPathToObject(IPath path) {
			if(path == null) return false;
			return path.LastSegment.Contains(QuerySeparator);
		}

		/// <summary>
		/// Get path of target
		/// </summary>
		public static IPath GetTargetPath(object target)
		{
			// This is the reverse of GetTarget: resources give their URI, and diagram objects give
			// "fileURI?ID". Objects whose file is not found give null.
			if (target is IWorkspaceNode) {
				IWorkspaceNode resource = (IWorkspaceNode)target;
				IPath path = new Path(resource.URI);
				return path;
			}
			else if (target is BPD_Object) {
				BPD_Object object_ = (BPD_Object)target;
                IFile file = ModelFileManager.GetFile(object_.Tree as BPMNTree);
				if (file != null) {
					IPath path = new Path(file.URI + QuerySeparator + object_.ID );
					return path;
				}
			}
			else if (target is BP_Role) {
				BP_Role object_ = (BP_Role)target;
                IFile file = OrgStructureFileManager.GetFile(object_.Tree as BPMNTree);
				if (file != null) {
					IPath path = new Path(file.URI + QuerySeparator + object_.ID);
					return path;
				}
			}
			else if (target is BP_Department) {
				BP_Department object_ = (BP_Department)target;
				IFile file = OrgStructureFileManager.GetFile(object_.Tree as BPMNTree);
				if (file != null) {
					IPath path = new Path(file.URI + QuerySeparator + object_.ID);
					return path;
				}
			}
			return null;
		}
	}
}
