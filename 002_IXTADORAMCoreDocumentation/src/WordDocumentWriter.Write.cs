using System;
using Microsoft.Office.Interop.Word;
using System.Collections.Generic;
using System.IO;

using Path = System.IO.Path;
using Array = System.Array;

using IXTADOR.AM.Core.Runtime;

namespace IXTADOR.AM.Core.Documentation
{
	public partial class WordDocumentWriter
	{
		#region fields

		/// <summary>
		/// The document for which needLineBreakForTitle and needLineBreakForContent were last
		/// initialized from the document content.
		/// </summary>
		private Microsoft.Office.Interop.Word.Document lineBreakDocument = null;

		#endregion

		#region element write functions

		/// <summary>
		/// Writes a section: its name as a heading on the section's outline level (if the name is
		/// exported), then its RTF description at the end of the document.
		/// </summary>
		/// <param name="s">the section to write</param>
		/// <param name="document">the exported document</param>
		/// <returns><c>true</c> if succeed, <c>false</c> otherwise</returns>
		private bool WriteSection(DocumentationSection s, Microsoft.Office.Interop.Word.Document document)
		{
			errorBuilder.SetSection(s);
			InitializeLineBreaks(document);

			int outlineLevel = GetOutlineLevel(s);
			bool contentInserted = false;
			try
			{
				if (s.ExportName)
				{
					WriteTitle(document, s.Name, outlineLevel);
				}

				string description = s.Description;
				if (string.IsNullOrEmpty(description))
				{
					return true;
				}

				Microsoft.Office.Interop.Word.Range range = GetEndRange(document, needLineBreakForContent);
				int start = range.Start;
				int lengthBeforeInsert = document.Content.End;
				if (description.StartsWith(RtfContentPrefix))
				{
					// The RTF goes through a file because Word only takes formatted text from a
					// file (or the clipboard); the container is reused for every section and
					// deleted when the export ends.
					if (tempSectionContainer == null)
					{
						tempSectionContainer = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".rtf");
					}
					using (TextWriter writer = new StreamWriter(tempSectionContainer, false))
					{
						writer.Write(description);
					}
					range.InsertFile(tempSectionContainer, ref refMissing, ref refFalse, ref refFalse, ref refFalse);
				}
				else
				{
					// A description that is not RTF is written as plain text, one paragraph per
					// line.
					range.Text = description.Replace("\r\n", "\r").Replace('\n', '\r');
					range.InsertParagraphAfter();
				}
				contentInserted = true;

				// The inserted content is found from the growth of the document, since the range
				// used for the insertion does not cover what was inserted.
				object from = start;
				object to = start + (document.Content.End - lengthBeforeInsert);
				Microsoft.Office.Interop.Word.Range insertedRange = document.Range(ref from, ref to);
				if (insertedRange.End > insertedRange.Start)
				{
					// The inserted content ends with a paragraph mark, so the next element starts
					// in the empty last paragraph.
					needLineBreakForTitle = false;
					needLineBreakForContent = false;
				}

				// Variables are replaced before the headings are shifted: doclets pasted for
				// variables get heading levels relative to the section content, and the shift
				// below then moves them under the section together with the rest.
				ReplaceVariables(insertedRange, s, false);
				ChangeStyleHeadings(insertedRange, outlineLevel, false);
			}
			catch (Exception ex)
			{
				DocumentationPlugin.Log(ex);
				if (contentInserted)
				{
					errorBuilder.SectionBuilder.AddProblemsExportingSectionError();
				}
				else
				{
					errorBuilder.SectionBuilder.AddSectionNotExportedError();
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Writes an image link: its name as a heading (if the name is exported) and the picture at
		/// the end of the document.
		/// </summary>
		/// <param name="l">the image link to write</param>
		/// <param name="document">the exported document</param>
		/// <returns><c>true</c> if succeed, <c>false</c> otherwise</returns>
		private bool WriteImage(DocumentationLink l, Microsoft.Office.Interop.Word.Document document)
		{
			errorBuilder.SetImageLink(l);
			InitializeLineBreaks(document);

			string imageFile = l.Path.ToOSString();
			if (!File.Exists(imageFile))
			{
				errorBuilder.ImageLinkBuilder.AddImageFileMissingError();
				return false;
			}

			try
			{
				if (l.ExportName)
				{
					WriteTitle(document, l.Name, GetOutlineLevel(l));
				}

				// Pictures in a format outside ImageExtensions (for example TIFF or EXIF, which a
				// link accepts) are converted to PNG in the temporary image container first.
				string extension = Path.GetExtension(imageFile);
				if (string.IsNullOrEmpty(extension) || Array.IndexOf(ImageExtensions, extension.ToLower()) < 0)
				{
					if (tempImageContainer == null)
					{
						tempImageContainer = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".png");
					}
					using (System.Drawing.Image image = System.Drawing.Image.FromFile(imageFile))
					{
						image.Save(tempImageContainer, System.Drawing.Imaging.ImageFormat.Png);
					}
					imageFile = tempImageContainer;
				}

				Microsoft.Office.Interop.Word.Range range = GetEndRange(document, needLineBreakForContent);
				object anchor = range;
				// The picture is embedded (not linked), so the exported document does not depend on
				// the image file.
				range.InlineShapes.AddPicture(imageFile, ref refFalse, ref refTrue, ref anchor);

				// The picture sits in the last paragraph, so whatever follows needs a new one.
				needLineBreakForTitle = true;
				needLineBreakForContent = true;
			}
			catch (Exception ex)
			{
				DocumentationPlugin.Log(ex);
				errorBuilder.ImageLinkBuilder.AddProblemsExportingImageError();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Writes a document link: its name as a heading (if the name is exported) and the content
		/// of the linked Word document, with variables replaced and headings shifted to the link's
		/// outline level, at the end of the document.
		/// </summary>
		/// <param name="l">the document link to write</param>
		/// <param name="document">the exported document</param>
		/// <returns><c>true</c> if succeed, <c>false</c> otherwise</returns>
		private bool WriteDocument(DocumentationLink l, Microsoft.Office.Interop.Word.Document document)
		{
			errorBuilder.SetDocumentLink(l);
			InitializeLineBreaks(document);

			string documentFile = l.Path.ToOSString();
			if (!File.Exists(documentFile))
			{
				errorBuilder.DocumentLinkBuilder.AddDocumentFileMissingError();
				return false;
			}
			if (!CanImportInWord(documentFile))
			{
				errorBuilder.DocumentLinkBuilder.AddProblemsExportingDocumentLinkError();
				return false;
			}

			int outlineLevel = GetOutlineLevel(l);
			string tempFile = null;
			try
			{
				if (l.ExportName)
				{
					WriteTitle(document, l.Name, outlineLevel);
				}

				// The linked document is opened invisibly, processed and saved to a temporary file
				// that is then inserted; it is closed without saving, so the linked file itself
				// never changes.
				Microsoft.Office.Interop.Word.Document sourceDocument = OpenDocument(documentFile, false);
				if (sourceDocument == null)
				{
					errorBuilder.DocumentLinkBuilder.AddProblemsExportingDocumentLinkError();
					return false;
				}
				try
				{
					// SetDocumentLink keeps the replace variable builder of the previous element;
					// a new one keeps this document's variable errors out of that element's block.
					errorBuilder.ReplaceVariableBuilder = new WordWriterErrorBuilder.ReplaceVariablesErrorsBuilder(1);
					ReplaceVariables(sourceDocument, l, false);
					ChangeStyleHeadings(sourceDocument, outlineLevel, false);

					tempFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + Path.GetExtension(documentFile));
					if (!SaveDocumentAs(sourceDocument, tempFile))
					{
						errorBuilder.DocumentLinkBuilder.AddProblemsExportingDocumentLinkError();
						return false;
					}
				}
				finally
				{
					CloseDocument(sourceDocument, false);
				}

				Microsoft.Office.Interop.Word.Range range = GetEndRange(document, needLineBreakForContent);
				int lengthBeforeInsert = document.Content.End;
				range.InsertFile(tempFile, ref refMissing, ref refFalse, ref refFalse, ref refFalse);
				if (document.Content.End > lengthBeforeInsert)
				{
					needLineBreakForTitle = false;
					needLineBreakForContent = false;
				}
			}
			catch (Exception ex)
			{
				DocumentationPlugin.Log(ex);
				errorBuilder.DocumentLinkBuilder.AddProblemsExportingDocumentLinkError();
				return false;
			}
			finally
			{
				if (tempFile != null && File.Exists(tempFile))
				{
					File.Delete(tempFile);
				}
			}
			return true;
		}

		/// <summary>
		/// Writes a project data element: its name as a heading (if the name is exported) and every
		/// project object through the doclet its mapping file gives for it. Unless the hierarchy
		/// is flattened, an object goes one level deeper for each of its ancestors written before it.
		/// </summary>
		/// <param name="pd">the project data to write</param>
		/// <param name="document">the exported document</param>
		/// <returns><c>true</c> if succeed, <c>false</c> otherwise</returns>
		private bool WriteProjectData(DocumentationProjectData pd, Microsoft.Office.Interop.Word.Document document)
		{
			errorBuilder.SetProjectData(pd);
			InitializeLineBreaks(document);

			if (pd.MappingFile == null)
			{
				errorBuilder.ProjectDataBuilder.AddMappingFileNotFoundError(pd.MappingFileId);
				return false;
			}

			// The project data is current only while it is written, so sections written later do
			// not expand object collections through its mapping file.
			DocumentationProjectData previousProjectData = currentProjectData;
			currentProjectData = pd;
			currentProjectDataOutlineLevel = GetOutlineLevel(pd);
			try
			{
				if (pd.ExportName)
				{
					WriteTitle(document, pd.Name, currentProjectDataOutlineLevel);
				}

				List<object> writtenObjects = new List<object>();
				bool continueListFromPrevious = false;
				object[] projectObjects = pd.Objects;
				for (int i = 0, len = projectObjects.Length; i < len; i++)
				{
					object projectObject = projectObjects[i];
					// Paths that no longer resolve give null objects, which are skipped.
					if (projectObject == null)
					{
						continue;
					}

					int outlineLevel = currentProjectDataOutlineLevel;
					if (!pd.FlattenHierarchy)
					{
						outlineLevel += CountWrittenAncestors(projectObject, writtenObjects);
					}
					writtenObjects.Add(projectObject);

					Microsoft.Office.Interop.Word.Range range = GetEndRange(document, needLineBreakForContent);
					int lengthBeforeInsert = document.Content.End;
					// Lists in the doclets of one project data carry on from one object to the
					// next.
					if (WriteProjectObject(projectObject, range, outlineLevel, continueListFromPrevious))
					{
						continueListFromPrevious = true;
					}
					if (document.Content.End > lengthBeforeInsert)
					{
						needLineBreakForTitle = false;
						needLineBreakForContent = false;
					}
				}
			}
			catch (Exception ex)
			{
				DocumentationPlugin.Log(ex);
				errorBuilder.ProjectDataBuilder.AddProblemsExportingProjectDataError();
				return false;
			}
			finally
			{
				currentProjectData = previousProjectData;
			}
			return true;
		}

		/// <summary>
		/// Counts the ancestors of <c>projectObject</c> (through its tree adapter) that are in
		/// <c>writtenObjects</c>.
		/// </summary>
		private static int CountWrittenAncestors(object projectObject, List<object> writtenObjects)
		{
			int count = 0;
			object parent = projectObject;
			while (parent is IAdaptable)
			{
				ITreeAdapter adapter = ((IAdaptable)parent).GetAdapter(typeof(ITreeAdapter)) as ITreeAdapter;
				parent = adapter != null ? adapter.GetParent(parent) : null;
				if (parent != null && writtenObjects.Contains(parent))
				{
					count++;
				}
			}
			return count;
		}

		#endregion
		#region document end utility functions

		/// <summary>
		/// Writes <c>title</c> as a heading paragraph for the given outline level at the end of the
		/// document. Levels deeper than 9 use Heading 9.
		/// </summary>
		private void WriteTitle(Microsoft.Office.Interop.Word.Document document, string title, int outlineLevel)
		{
			if (string.IsNullOrEmpty(title))
			{
				return;
			}

			WdBuiltinStyle style;
			if (!GetStyle(outlineLevel, out style))
			{
				style = WdBuiltinStyle.wdStyleHeading9;
			}

			Microsoft.Office.Interop.Word.Range range = GetEndRange(document, needLineBreakForTitle);
			// Line breaks in a name would split the heading into several paragraphs.
			range.Text = title.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ');
			object styleObject = style;
			range.Paragraphs[1].Style = styleObject;

			// The title stays alone in the last paragraph; the next title or content starts a new
			// one.
			needLineBreakForTitle = true;
			needLineBreakForContent = true;
		}

		/// <summary>
		/// Gets a collapsed range at the end of the document, just before the last paragraph mark.
		/// </summary>
		/// <param name="document">the document</param>
		/// <param name="lineBreak"><c>true</c> to start a new paragraph (in the Normal style) first</param>
		/// <returns>the collapsed range</returns>
		private static Microsoft.Office.Interop.Word.Range GetEndRange(Microsoft.Office.Interop.Word.Document document, bool lineBreak)
		{
			object end = document.Content.End - 1;
			Microsoft.Office.Interop.Word.Range range = document.Range(ref end, ref end);
			if (lineBreak)
			{
				range.InsertParagraphAfter();
				range.Collapse(ref refCollapseEnd);
				// The new paragraph takes the style of the one it was split from, often a heading.
				object normalStyle = WdBuiltinStyle.wdStyleNormal;
				range.Paragraphs[1].Style = normalStyle;
			}
			return range;
		}

		/// <summary>
		/// Initializes needLineBreakForTitle and needLineBreakForContent the first time an element
		/// is written to <c>document</c>: the template may leave text in the last paragraph, which
		/// the first title or content must not be merged with.
		/// </summary>
		private void InitializeLineBreaks(Microsoft.Office.Interop.Word.Document document)
		{
			if (lineBreakDocument == document)
			{
				return;
			}
			lineBreakDocument = document;

			bool lastParagraphHasText = false;
			Microsoft.Office.Interop.Word.Range content = document.Content;
			if (content.End - content.Start > 1)
			{
				object from = content.End - 2;
				object to = content.End - 1;
				lastParagraphHasText = document.Range(ref from, ref to).Text != "\r";
			}
			needLineBreakForTitle = lastParagraphHasText;
			needLineBreakForContent = lastParagraphHasText;
		}

		#endregion
		#region heading and variable functions

		/// <summary>
		/// Shifts the heading paragraphs in <c>range</c> by <c>outlineLevel</c> levels (Heading n
		/// becomes Heading n+outlineLevel, at most Heading 9). A heading that loses the list
		/// numbering its old style gave it gets the list template again, on the shifted list level.
		/// </summary>
		/// <param name="range">the range to process</param>
		/// <param name="outlineLevel">the number of levels to shift the headings by</param>
		/// <param name="continueListNumbering"><c>true</c> to carry on the numbering of the previous list when the list template is applied again</param>
		/// <returns><c>true</c> if succeed, <c>false</c> otherwise</returns>
		private bool ChangeStyleHeadings(Microsoft.Office.Interop.Word.Range range, int outlineLevel, bool continueListNumbering)
		{
			if (range == null)
			{
				return false;
			}
			if (outlineLevel <= 0)
			{
				return true;
			}

			try
			{
				Microsoft.Office.Interop.Word.Paragraphs paragraphs = range.Paragraphs;
				for (int i = 1, count = paragraphs.Count; i <= count; i++)
				{
					Microsoft.Office.Interop.Word.Paragraph paragraph = paragraphs[i];
					Microsoft.Office.Interop.Word.Style paragraphStyle = paragraph.Style as Microsoft.Office.Interop.Word.Style;
					int oldHeadingLevel = GetHeadingCorespondingNumber(paragraphStyle);
					// Normal and other styles are left alone; only headings move.
					if (oldHeadingLevel < 1)
					{
						continue;
					}
					WdBuiltinStyle newStyle;
					if (!GetNewStyleIdentifier(outlineLevel, paragraphStyle.NameLocal, out newStyle))
					{
						continue;
					}

					ListProperties listProperties = null;
					Microsoft.Office.Interop.Word.ListFormat listFormat = paragraph.Range.ListFormat;
					if (listFormat.ListTemplate != null)
					{
						listProperties = new ListProperties(listFormat.ListTemplate, listFormat.ListLevelNumber);
					}

					object styleObject = newStyle;
					paragraph.Style = styleObject;

					if (listProperties != null)
					{
						listFormat = paragraph.Range.ListFormat;
						if (listFormat.ListTemplate == null)
						{
							object continuePreviousList = continueListNumbering;
							listFormat.ApplyListTemplate(listProperties.ListTemplate, ref continuePreviousList, ref refMissing, ref refMissing);
						}
						// The list level moves by as many levels as the heading did.
						int listLevelNumber = listProperties.ListLevelNumber + GetHeadingCorespondingNumber(newStyle) - oldHeadingLevel;
						listFormat.ListLevelNumber = Math.Max(1, Math.Min(9, listLevelNumber));
					}
				}
			}
			catch (Exception ex)
			{
				DocumentationPlugin.Log(ex);
				if (errorBuilder.ChangeStylesHeadingBuilder != null)
				{
					errorBuilder.ChangeStylesHeadingBuilder.AddChangeStyleHeadingProblemsError();
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Replaces all the variable occurences evaluated in given context in <c>document</c>: in
		/// the body and in the headers and footers of every section.
		/// </summary>
		/// <param name="document">the document to be processed</param>
		/// <param name="sourceObject">the object the variables are evaluated for</param>
		/// <param name="projectDataDoclet"><c>true</c> if the document is the doclet of a project data</param>
		/// <returns><c>true</c> if succeed, <c>false</c> otherwise</returns>
		private bool ReplaceVariables(Microsoft.Office.Interop.Word.Document document, object sourceObject, bool projectDataDoclet)
		{
			if (document == null)
			{
				return false;
			}

			bool replaced = true;
			try
			{
				replaced = ReplaceVariables(document.Content, sourceObject, projectDataDoclet);
				// Headers and footers are separate story ranges that Content does not cover.
				foreach (Microsoft.Office.Interop.Word.Section sect in document.Sections)
				{
					foreach (Microsoft.Office.Interop.Word.HeaderFooter header in sect.Headers)
					{
						replaced &= ReplaceVariables(header.Range, sourceObject, projectDataDoclet);
					}
					foreach (Microsoft.Office.Interop.Word.HeaderFooter footer in sect.Footers)
					{
						replaced &= ReplaceVariables(footer.Range, sourceObject, projectDataDoclet);
					}
				}
			}
			catch (Exception ex)
			{
				DocumentationPlugin.Log(ex);
				replaced = false;
			}

			if (!replaced && errorBuilder.ReplaceVariableBuilder != null)
			{
				errorBuilder.ReplaceVariableBuilder.AddVariablesNotReplacedInDocumentError(document.FullName);
			}
			return replaced;
		}

		#endregion
	}
}
