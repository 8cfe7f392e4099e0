using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Resources;
using System.Reflection;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.ProgressMonitors;
using Microsoft.Office.Interop.Word;
using Application = Microsoft.Office.Interop.Word.Application;

namespace IXTADOR.AM.Core.Documentation
{
	/// <summary>
	/// Reads a Word document into a documentation tree.
	/// 
	/// To use it, create an instance of <code>WordDocumentReader</code> with the documentation
	/// container to put the Word document into. Then call the method <code>Read</code> to do the work.
	/// </summary>
	public class WordDocumentReader
	{
		// Work arounds because of insufficient .NET API in the Word def (utility assembly)
		protected static object refMissing = Missing.Value, refFalse = false, refTrue = true;

		// Stores the parents in a stack, each paired with the outline level. These allow to handle gaps
		// in the outlines levels.
		protected List<KeyValuePair<DocumentationContainer, int>> parents;
		//Flag for creation of missing headings 
		protected bool createMissingHeadings;
		protected Application wordApplication;

		public WordDocumentReader (DocumentationContainer parent) : this (parent, true) { }

		public WordDocumentReader (DocumentationContainer parent, bool createMissingHeadings)
		{
			// The stack always starts with the given container at level 0, so Add never empties
			// it: every heading level is at least 1 and pops stop at level 0.
			parents = new List <KeyValuePair <DocumentationContainer, int>> ();
			parents.Add (new KeyValuePair<DocumentationContainer, int> (parent, 0));
			this.createMissingHeadings = createMissingHeadings;
		}

		/// <summary>
		/// Reads the word document into the documentation model as sections. It reads the sections from
		/// the heading information and converts the original document into RTF.
		/// 
		/// Note:
		/// Heading information to be used must be the native Word heading styles.
		/// </summary>
		/// <param name="fileName">Word document.</param>
		/// <param name="monitor">Progress monitor to show progress and handle cancellation. Can be null.</param>
		/// <returns>True, if the document was successfully read.</returns>
		public bool Read (string fileName, IProgressMonitor monitor)
		{
			monitor = ProgressMonitor.MonitorFor (monitor);
			DisposableTask Task = ProgressMonitor.Task (monitor, DocumentationPlugin.Message.GetString ("WordReader.ReadDocument"), 100);
			try {
				// A new Word instance is started for each read; the outer finally quits it even
				// when opening or reading fails.
				wordApplication = new ApplicationClass ();
				Microsoft.Office.Interop.Word.Document aDoc = null;
				try {
					object filename = fileName;
					// The second argument disables conversion confirmation and the twelfth opens
					// the document invisibly, so no Word UI is shown.
					aDoc = wordApplication.Documents.Open (
						ref filename, ref refFalse, ref refMissing, ref refMissing,
						ref refMissing, ref refMissing, ref refMissing, ref refMissing,
						ref refMissing, ref refMissing, ref refMissing, ref refFalse,
						ref refMissing, ref refMissing, ref refMissing, ref refMissing);
					monitor.AddWorked (1);
					ProgressMonitor.CheckCancelled(monitor);
					// Opening counts 1 of the 100 units and reading gets 75, so the bar ends at 76
					// rather than 100.
					ReadDocument(aDoc, ProgressMonitor.SubMonitorFor (monitor, 75));
				} finally {
					if (aDoc != null)
						aDoc.Close (ref refFalse, ref refMissing, ref refMissing);
				}
			} catch (OperationCancelledException) {
				// Cancellation and any other failure both report false; the finally blocks still
				// close the document and quit Word.
				return false;
			} catch {
				return false;
			} finally	{
				if (wordApplication != null) {
					wordApplication.Quit (ref refFalse, ref refMissing, ref refMissing);
					wordApplication = null;
				}
				if (Task != null)
					Task.Dispose ();
			}
			return true;
		}

		/// <summary>
		/// Reads the word document into the documentation model as sections. Reads the sections from the
		/// heading information and converts the original document into RTF.
		/// 
		/// Note:
		/// Heading information to be used must be the native Word heading styles.
		/// </summary>
		/// <param name="document">Word document.</param>
		/// <param name="monitor">Progress monitor to show progress and handle cancellation. Cannot be null.</param>
		protected void ReadDocument (Microsoft.Office.Interop.Word.Document document, IProgressMonitor monitor)
		{
			monitor = ProgressMonitor.MonitorFor (monitor);
			string label;
			int level;
			WdUnits units = WdUnits.wdParagraph;
			object objunits = units;
			Microsoft.Office.Interop.Word.Range endRange;
			using (DisposableTask Task = ProgressMonitor.Task (monitor, DocumentationPlugin.Message.GetString ("WordReader.ReadParagraphs"), document.Paragraphs.Count)) {
				// Find first heading. The first paragraphs on outline level > h1 are handled as section text.
				int begin = 0;
				object objBegin = 0;
				object objEnd = 0;
				endRange = document.Range (ref objBegin, ref objBegin);
				// Text before the first heading becomes an untitled start section on level 1, so
				// later level-1 headings become its siblings, not its children.
				if (endRange.ParagraphFormat.OutlineLevel == WdOutlineLevel.wdOutlineLevelBodyText) {
					endRange = endRange.GoToNext (WdGoToItem.wdGoToHeading);
					// GoToNext returning a range at 0 means there is no heading at all, so the
					// whole document becomes the start section and the heading loop is skipped.
					if (endRange.Start != 0)
						objEnd = endRange.Start;
					else {
						objEnd = document.Characters.Last.End;
						endRange = null;
					}
					Microsoft.Office.Interop.Word.Range range = document.Range (ref objBegin, ref objEnd);
					string Name = DocumentationPlugin.Message.GetString ("WordReader.StartSection");
					string label2 = GetRtf (range);
					DocumentationSection section = new DocumentationSection (Name, label2);
					section.ExportName = false;
					Add (section, 1);
					monitor.AddWorked (range.Paragraphs.Count);
					ProgressMonitor.CheckCancelled (monitor);
				}
				// Process headings and following text one-by-one.
				while (endRange != null) {
					// Extending the collapsed heading position by one paragraph selects the
					// heading text itself, whose outline level gives the section depth.
					endRange.MoveEnd (ref objunits, ref refMissing);
					level = (int) endRange.ParagraphFormat.OutlineLevel;
					label = endRange.Text;
					// The paragraph mark and surrounding whitespace are stripped so the label is
					// just the heading text.
					label = label.Trim (new char[] {'\r', '\n', '\t', ' '});
					// The section body starts right after the heading paragraph, so the heading is
					// not repeated in the RTF.
					begin = endRange.End;
					objBegin = begin;
					endRange = endRange.GoToNext (WdGoToItem.wdGoToHeading);
					objEnd = endRange.Start;
					// After the last heading Word wraps around to an earlier heading, so a start
					// before the current position ends the loop and the body runs to the document
					// end.
					if (endRange.Start < begin) {
						objEnd = document.Characters.Last.End;
						endRange = null;
					}
					Microsoft.Office.Interop.Word.Range range = document.Range (ref objBegin, ref objEnd);
					string label2 = GetRtf (range);
					DocumentationSection section = new DocumentationSection (label, label2);
					Add (section, level);
					// The extra 1 counts the heading paragraph, which is not part of the body
					// range.
					monitor.AddWorked (range.Paragraphs.Count + 1);
					ProgressMonitor.CheckCancelled (monitor);
				}
			}
		}

		/// <summary>
		/// Converts the given range of the Word document into RTF. This is achieved by copyinng
		/// the range, pasting it into a new Word document and saving as RTF. Finally the RTF fiule is read back as
		/// string.
		/// 
		/// Note:
		/// This method does not work for empty ranges (range.Characters.Count == 0).
		/// </summary>
		/// <param name="range"></param>
		/// <returns></returns>
		protected string GetRtf (Microsoft.Office.Interop.Word.Range range)
		{
			string Result = null;
			// GetTempFileName already creates an empty file, which SaveAs then overwrites.
			string FileName = System.IO.Path.GetTempFileName ();
			object RtfFileName = FileName;
			object FileType = WdSaveFormat.wdFormatRTF;
			object NullString = string.Empty;
			try {
				// An empty range returns null before anything is copied; the temp file is left in
				// place in that case.
				if (range.Characters.Count == 0)
					return Result;
				// This goes through the system clipboard, so its previous content is replaced.
				range.Copy ();
				Microsoft.Office.Interop.Word.Document Doc = range.Application.Documents.Add (ref refMissing, ref refMissing, ref refMissing, ref refFalse);
				// If paste as HTML or plain text you must remove the heading styles from the Normal and Normal Indent
				// styles, otherwise mapping from HTML to Word document styles is enforced afterwards!
				// There is also an option to define a special destination doc (Tools > Options > General) for HTML import.
				Doc.ActiveWindow.Selection.PasteAndFormat (WdRecoveryType.wdPasteDefault);
				// Saving as RTF and reading the file back is how the formatted text of the range
				// is obtained as a string.
				Doc.SaveAs (ref RtfFileName, ref FileType, ref refFalse, ref NullString, ref refFalse, ref NullString,
					ref refFalse, ref refFalse, ref refFalse, ref refFalse, ref refFalse, ref refMissing, ref refFalse,
					ref refFalse, ref refMissing, ref refMissing);
				Doc.Close (ref refFalse, ref refMissing, ref refMissing);
				using (StreamReader reader = File.OpenText (FileName)) {
					Result = reader.ReadToEnd ();
				}
				File.Delete (FileName);
			} catch {
			}
			// Any failure while copying, saving or reading yields null instead of an exception, so
			// callers get a section with no text.
			return Result;
		}

		/// <summary>
		/// Adds the givemn section as last child the container appropriate for its outline.
		/// Until now only virtual containers for the build-in outline levels can exist.
		/// </summary>
		/// <param name="section"></param>
		/// <param name="outlineLevel"></param>
		protected void Add (DocumentationSection section, int outlineLevel)
		{
			// Pop every entry on the same or a deeper level; e.g. stack levels 0,1,2,3 and a new
			// level 2 leaves 0,1.
			while (parents [parents.Count - 1].Value >= outlineLevel)
				parents.RemoveAt (parents.Count - 1);
			// Gaps are filled with placeholder sections, e.g. a level-3 heading under level 1 gets
			// a virtual level-2 parent.
			if (createMissingHeadings) {
				while (parents [parents.Count - 1].Value + 1 < outlineLevel) {
					DocumentationContainer Parent = parents [parents.Count - 1].Key;
					int Level = parents [parents.Count - 1].Value + 1;
					DocumentationSection virtualSection = new DocumentationSection (Parent,
						DocumentationPlugin.Message.Format ("WordReader.MissingHeading", Level), null);
					virtualSection.ExportName = false;
					Parent.Add (virtualSection);
					parents.Add (new KeyValuePair<DocumentationContainer, int> (virtualSection, Level));
				}
			}
			// Without placeholders a skipped level simply attaches the section to the nearest
			// shallower entry.
			DocumentationContainer declaredParent = parents [parents.Count - 1].Key;
			section.Parent = declaredParent;
			declaredParent.Add (section);
			// The new section is pushed so following deeper headings become its children.
			parents.Add (new KeyValuePair <DocumentationContainer, int> (section, outlineLevel));
		}
	}
}
