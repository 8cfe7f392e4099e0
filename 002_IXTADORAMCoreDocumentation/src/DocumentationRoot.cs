using System;

namespace IXTADOR.AM.Core.Documentation {

	/// <summary>
	/// Top of the documentation tree; every change reported by an element marks it dirty and raises
	/// the matching event.
	/// </summary>
	public class DocumentationRoot : DocumentationContainer {

		#region Constants
		// common properties names
		public const String PropNameTitle = "Title";
		public const String PropNameSubject = "Subject";
		public const String PropNameCategory = "Category";
		public const String PropNameKeywords = "Keywords";
		public const String PropNameComments = "Comments";
		public const String PropNameAuthor = "Author";
		public const String PropNameDateCreated = "DateCreated";
		public const String PropNameLastSavedBy = "LastSavedBy";
		public const String PropNameDateLastSaved = "DateLastSaved";
		public const String PropNameDepartment = "Department";
		public const String PropNameContact = "Contact";
		public const String PropNameVersion = "Version";
		#endregion

		#region Private fields
		private bool dirty;
		#endregion

		#region Construction
		/// <summary>Create a new (empty) instance.</summary>
		public DocumentationRoot(): base(null, String.Empty, null, null) {
			// A new or cloned root always starts clean.
			dirty = false;
		}

		protected DocumentationRoot(DocumentationRoot source): base(source) {
			dirty = false;
		}

		public override DocumentationElement Clone() {
			return new DocumentationRoot(this);
		}
		#endregion

		#region Properties
		/// <summary>
		/// The root is its own root, which ends the upward walk from any element.
		/// </summary>
		public override DocumentationRoot Root {
			get { return this; }
		}

		/// <summary>Check if the documentation is dirty.</summary>
		public bool Dirty {
			get { return dirty; }
			set {
					// DirtyChanged fires only on an actual change, so repeated edits raise it once
					// until Dirty is reset.
					if (dirty != value) {
						dirty = value;
						OnDirtyChanged();
					}
				}
		}
		#endregion

		#region Events
		/// <summary>Fired on element add.</summary>
		public event EventHandler<DocumentationEventArgs> ElementAdded;

		/// <summary>Fired on element remove.</summary>
		public event EventHandler<DocumentationEventArgs> ElementRemoved;

		/// <summary>Fired on element modification.</summary>
		public event EventHandler<DocumentationEventArgs> ElementModified;

		/// <summary>Fired on element moved.</summary>
		public event EventHandler<DocumentationEventArgs> ElementMovedUpDown;

		/// <summary>Fired on dirty changed.</summary>
		public event EventHandler DirtyChanged;
		#endregion

		#region Public methods
		/// <summary>
		/// Called by DocumentationElement when a new element is added.
		/// </summary>
		public override void OnElementAdded(DocumentationElement element) {
			// Dirty is set before the event, so handlers already see the tree as modified.
			Dirty = true;
			if (ElementAdded != null)
				ElementAdded(this, new DocumentationEventArgs(element));
		}

		/// <summary>
		/// Called by DocumentationElement when an element is removed.
		/// </summary>
		public override void OnElementRemoved(DocumentationElement element) {
			Dirty = true;
			if (ElementRemoved != null)
				ElementRemoved(this, new DocumentationEventArgs(element));
		}

		/// <summary>
		/// Called by DocumentationElement when an element is modified.
		/// </summary>
		public override void OnElementModified(DocumentationElement element) {
			Dirty = true;
			if (ElementModified != null)
				ElementModified(this, new DocumentationEventArgs(element));
		}

		/// <summary>
		/// Called by DocumentationElement when an element is moved up or down.
		/// </summary>
		public override void OnElementMovedUpDown(DocumentationElement element) {
			Dirty = true;
			if (ElementMovedUpDown != null)
				ElementMovedUpDown(this, new DocumentationEventArgs(element));
		}
		#endregion

		#region Protected methods
		/// <summary>
		/// Called when the dirty bit changed.
		/// </summary>
		protected virtual void OnDirtyChanged() {
			if (DirtyChanged != null)
				DirtyChanged(this, EventArgs.Empty);
		}
		#endregion
	}
}
