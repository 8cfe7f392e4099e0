using System;

using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Documentation.Transactions;

namespace IXTADOR.AM.GUI.Documentation
{
	/// <summary>
	/// Defines a text edit provider for the Documentation - Components plugin.
	/// </summary>
	public class DocumentationTextEditProviderAdapter : ITextEditProvider
	{
		/// <summary>
		/// Called when edit occurs.  You can do things like set the startup text
		/// for the label, tell the listener to not allow editing for a particular
		/// label, etc.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="tce"></param>
		public void OnBeginEdit(object source, TextCancelEventArgs tce)
		{
			// Only documentation elements can be renamed; every other source cancels the edit
			// before the text box opens.
			if (source is DocumentationElement)
			{
				// Seeds the edit box with the current name so the user edits it rather than typing
				// from empty.
				tce.Text = ((DocumentationElement) source).Name;
			}
			else
			{
				// not allowed to edit
				tce.Cancel = true;
				return;
			}
		}

		/// <summary>
		/// Called when validating data is needed to say, to Cancel the edit or
		/// end the edit.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="tce"></param>
		public void OnValidating(object source, TextCancelEventArgs tce)
		{
		}

		/// <summary>
		/// Called when the data has been validated.  Here you can actually set your
		/// data.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="te"></param>
		public void OnValidated(object source, TextEventArgs te)
		{
			if (source is DocumentationElement)
			{
				DocumentationElement element = source as DocumentationElement;
				// The transaction title is formatted from the element so the rename is named after
				// what it changed.
				string title = DocumentationGuiPlugin.Message.Format("Action.RenameDocumentationElement.TransName",  element);
				// The old name is passed along with the new text so the transaction keeps both
				// values.
				RenameDocumentationElementTransaction rdet = new RenameDocumentationElementTransaction(title, element, te.Text, element.Name);
				rdet.Do();
			}
		}

	}
}
