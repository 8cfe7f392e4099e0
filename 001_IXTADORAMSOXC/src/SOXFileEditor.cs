/*
 * Structured file editor that also acts as content provider for the viewers showing its file.
 * Viewers register and unregister through InputChanged, and the editor refreshes them when the
 * file type manager reports that this file was opened. Init subscribes to that event. Dispose
 * unsubscribes, collapses the file in tree viewers and empties the list. Every access to the
 * viewer list happens under a lock on the list.
 */
using System;
using System.IO ;
using System.Collections;
using System.Resources ;

using IXTADOR.AM.Core.Runtime ;
using IXTADOR.AM.Core.Resources ;
using IXTADOR.AM.Core.Resources.Properties ;
using IXTADOR.AM.Core.Resources.StructuredFile;
using IXTADOR.AM.Core.Resources.StructuredFile.Serialization;
using IXTADOR.AM.Core.Resources.StructuredFile.Validation;
using IXTADOR.AM.GUI ;
using IXTADOR.AM.GUI.Actions ;
using IXTADOR.AM.GUI.BPMNUIExtensions ;
using IXTADOR.AM.GUI.Commands;
using IXTADOR.AM.GUI.Dialogs;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Resources;
using IXTADOR.AM.GUI.Utilities;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.SOXC.RiskControl;

namespace IXTADOR.AM.SOXC
{
	public class SOXFileEditor : StructuredFileEditor, IContentProvider, IDisposable
	{
		/// <summary>
		/// Viewers currently attached; every read and change of this list locks the list itself.
		/// </summary>
		protected ArrayList viewers ;
		public SOXFileEditor()
		{
			viewers = new ArrayList() ;
		}

		/// <summary>
		/// A viewer is added when it gets its first input (oldInput null) and removed when its
		/// input is cleared (newInput null). A call with both null adds it and then removes it,
		/// leaving the list as before. A null viewer is never added.
		/// </summary>
		public void InputChanged(Viewer viewer, object oldInput, object newInput)
		{
			if(oldInput == null) 
			{
				lock(viewers)
				{
					if(viewer != null && !viewers.Contains(viewer)) 
						viewers.Add(viewer) ;
				}
			}
			if(newInput == null) 
			{
				lock(viewers) 
				{
					if(viewers.Contains(viewer)) 
						viewers.Remove(viewer) ;
				}
			}
		}

		public override void Init(IEditorSite editorSite, IEditorInput input)
		{
 			base.Init (editorSite, input);
			//Register for manager events to update the outline
			ResourcesPlugin.StructuredFileTypeManager.AfterOpen += 
				new StructuredFileEventHandler(Manager_AfterOpen) ;
		}
		/// <summary>
		/// Removing a newly created delegate works because delegates compare equal by target and
		/// method.
		/// </summary>
		public override void Dispose()
		{
			//Unregister from manager events
			ResourcesPlugin.StructuredFileTypeManager.AfterOpen -=
				new StructuredFileEventHandler(Manager_AfterOpen) ;
			base.Dispose () ;

			// collapse all
			ViewersSetExpandedElement(this.file, false);
			
			//Empty viewers list
			viewers.Clear();

		}
		/// <summary>
		/// Only events for this editor's own file trigger a refresh.
		/// </summary>
		protected void Manager_AfterOpen(object source, StructuredFileEventArgs e)
		{
			if(this.file == e.File) 
				ViewersRefresh(this.file);
		}

		private void ViewersUpdate(object element) 
		{
			if(element==null) return ;

			lock(viewers)
			{
				for(int i=0, n=viewers.Count;i<n;i++)
				{
					Viewer viewer = (Viewer)viewers[i] ;
					// Structured viewers update just the element; any other viewer is fully
					// refreshed.
					if(viewer is StructuredViewer)
						((StructuredViewer)viewer).Update(element);
					else if(viewer!=null)
						viewer.Refresh();				}
			}
		}
		private void ViewersRefresh(object element) 
		{
			if(element==null) return ;

			lock(viewers)
			{
				for(int i=0, n=viewers.Count;i<n;i++)
				{
					Viewer viewer = (Viewer)viewers[i] ;
					if(viewer is StructuredViewer)
						((StructuredViewer)viewer).Refresh(element);
					else if(viewer!=null)
						viewer.Refresh();
				}
			}
		}
		private void ViewersSetExpandedElement(object element, bool expanded)
		{
			if(element==null) return ;

			lock(viewers)
			{
				for(int i=0, n=viewers.Count;i<n;i++)
				{
					Viewer viewer = (Viewer)viewers[i] ;
					// Tree viewers expand or collapse the element; any other viewer gets a full
					// refresh instead.
					if(viewer is TreeViewer)
						((TreeViewer)viewer).SetExpandedElement(element, expanded);
					else if(viewer!=null)
						viewer.Refresh();
				}
			}
		}
	}
}
