using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Globalization;
using Microsoft.Office.Interop.Word;
using System.Collections.Generic;
using System.IO;

using Path = System.IO.Path;
using Array = System.Array;

using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.ProgressMonitors;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Util;

namespace IXTADOR.AM.Core.Documentation
{
	/// <summary>
	/// This class implements ability to write documentation to MS Word document.
	/// </summary>
	public partial class WordDocumentWriter
	{
		/// <summary>
		/// This class definines properties of a list (numbered or bulleted).
		/// </summary>
		class ListProperties
		{
			public ListTemplate ListTemplate;
			public int ListLevelNumber;
	
			public ListProperties( ListTemplate listTemplate, int listLevelNumber )
			{
				this.ListTemplate = listTemplate;
				this.ListLevelNumber = listLevelNumber;
			}
		}
		
		#region constants
		
		/// <summary>Word magic constant that should always be passed as a reference not value.</summary>
		private static object optional = Missing.Value;
		/// <summary>Word magic constant.</summary>
		protected static object refMissing = Missing.Value;
		/// <summary>Word magic constant.</summary>
		protected static object refCollapseEnd = WdCollapseDirection.wdCollapseEnd;
		/// <summary>Word magic constant.</summary>
		protected static object refFalse = false;
		/// <summary>Word magic constant.</summary>
		protected static object refTrue = true;
		/// <summary>Word magic constant.</summary>
		protected static object refOne = 1;
		/// <summary>Word magic constant.</summary>
		protected static object refCharUnit = WdUnits.wdCharacter;
		
		/// <summary>Maximum number of passes for variable replacement.</summary>
		protected const int ReplaceVariablesMaxCount = 200;

		/// <summary>
		/// Rtf Content Prefix
		/// </summary>
		public const string RtfContentPrefix = @"{\rtf";

		/// <summary>
		/// Hyperlink Content Key
		/// </summary>
		public const string HyperlinkContentKey = "%%*.*.*.Content%%";
		
		/// <summary>List separator.</summary>
		protected static readonly string ListSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator + " " ;

		/// <summary>Temp filename for merged section containers.</summary>
		private static string tempSectionContainer = null;

		/// <summary>Temporary image containter. Used when user uploads images in RTF.</summary>
		public static string tempImageContainer = null;

		/// <summary>The extensions that can be uploaded in word.</summary>
		public static string[] attachedFileExtensions = new string[] {"doc", 
		  "docx", "dot", "dotx", "rtf"};

		/// <summary>Extensions that can be inserted in the doclet as an image.</summary>
		public static readonly string[] ImageExtensions = 
			new string[] { ".jpg", ".jpeg", ".gif", ".bmp", ".wmf", ".png", ".dib" };
		
		#endregion
		
		#region fields
		
		private readonly DocumentationRoot root;
		private readonly IProject currentProject;
		private readonly Dictionary<string, object> options;
		
		private Dictionary<string, object> context;
		private Microsoft.Office.Interop.Word.Application wordApplication;
		private DocumentationProjectData currentProjectData = null;
		private bool needLineBreakForTitle, needLineBreakForContent;
		private int currentProjectDataOutlineLevel = 1;
		private readonly List<object> ancestorProjectDatas = new List<object>();

		/// <summary>
		/// Tracks generated errors during export.
		/// </summary>
		private readonly WordWriterErrorBuilder errorBuilder = new WordWriterErrorBuilder();
		
		#endregion

		#region constructors
		public WordDocumentWriter(DocumentationRoot root, IProject currentProject, Dictionary<string, object> options)
		{
			this.root = root;
			this.currentProject = currentProject;
			this.options = options;
			InitializeContext();
		}
		
		#endregion
		#region properties

		/// <summary>
		/// Gets an error builder that collects all errors encountered during
		/// export.
		/// </summary>
		public WordWriterErrorBuilder ErrorBuilder
		{
			get
			{
				return errorBuilder;
			}
		}

		/// <summary>
		/// Initializes the context with propertise that will be used by PropertiesManager.
		/// </summary>
		private void InitializeContext()
		{
			if (options == null)
			{
				context = new Dictionary<string, object>();
			}
			else
			{
				// The options are copied so that the entries added below never alter the
				// dictionary passed in.
				context = new Dictionary<string, object>(options);
			}
			context["Root"] = root;
			context["File"] = DocumentationFileManager.GetFile(root);
			context["Project"] = currentProject;
		}

		#endregion
		
		#region main write functions

		/// <summary>
		/// Main call for the exporter. Creates the Word document.
		/// </summary>
		public bool Write(string filename, IProgressMonitor monitor)
		{
			// returnValue is the method result, while successful decides whether the document is
			// saved and whether Close is asked to save changes.
			bool returnValue = true;
			bool successful = true;

			errorBuilder.SetExportedDocument( filename );
			
			using (ProgressMonitor.Task(monitor, "Exporting content collection", 100))
			{	
				try
				{
					wordApplication = new Microsoft.Office.Interop.Word.ApplicationClass();
				}
				catch (Exception)
				{
					errorBuilder.ExportedDocumentBuilder.AddWordApplicationError();
					return false;
				}

				try
				{
					DocumentationLink templatelink = null;
					// A missing template file is recorded as an error and export continues with
					// the default template.
					if (options != null && options.ContainsKey("Template"))
					{
						templatelink = options["Template"] as DocumentationLink;
					}
					string templateFile = null;
					if (templatelink != null)
					{
						templateFile = templatelink.Path.ToOSString();
					}
					if (templateFile != null && !File.Exists(templateFile))
					{
						errorBuilder.ExportedDocumentBuilder.AddWordTemplateMissingError(templateFile);
						templateFile = null;
					}
					Microsoft.Office.Interop.Word.Document document = null;
					try
					{
						object template = templateFile != null ? templateFile : optional;
						document = wordApplication.Documents.Add(ref template, ref optional, ref optional, ref optional);
					}
					catch (Exception)
					{
						if (templateFile != null)
						{
							errorBuilder.ExportedDocumentBuilder.AddWordDocumentFromTemplateError(templateFile);
						}
						else
						{
							errorBuilder.ExportedDocumentBuilder.AddWordDocumentFromDefaultTemplateError();					
						}
						return false;
					}
					Assert.IsNotNull(document);

					ProgressMonitor.CheckCancelled(monitor);
					// main doc
					monitor.AddWorked(1);
					try
					{
						if (templateFile != null)
						{
							errorBuilder.SetTemplate(templateFile);
							TemplateReplace(document);
						}
						Write(document, ProgressMonitor.SubMonitorFor(monitor, 75));
						// Fields are updated after all content is written so that references and
						// tables of contents reflect the final document.
						document.Fields.Update();
						document.Fields.UpdateSource();
					}
					catch (OperationCancelledException)
					{
						returnValue = false;
						successful = false;
					}
					finally
					{
						// A cancelled export is not saved, but the document is still closed and
						// Word is quit below.
						if (successful)
						{
							try
							{
								object fileName = filename;
								document.SaveAs(ref fileName, ref optional, ref optional, ref optional, ref optional, ref optional, ref optional, ref optional, ref optional,
									ref optional, ref optional, ref optional, ref optional, ref optional, ref optional, ref optional);
							}
							catch (Exception)
							{
                                // The exported-document builder is made current again so the error is compiled at the end.
                                errorBuilder.SetExportedDocument(filename);
                                errorBuilder.ExportedDocumentBuilder.AddSaveExportDocumentError();
							}
						}
						try
						{
							object so = successful;
							document.Close(ref so, ref optional, ref optional);
						}
						catch (Exception ex)
						{
							DocumentationPlugin.Log(ex);
						}
					}
				}
				catch (OperationCancelledException)
				{
					returnValue = false;
				}
				finally
				{
					try
					{
						try
						{
							errorBuilder.SetEndOfExport();
						}
						finally
						{
							object saveChanges = false;
							// Word is always quit, even after errors or cancellation, so no hidden
							// Word process stays running; the temporary containers are deleted
							// afterwards.
							wordApplication.Quit(ref saveChanges, ref optional, ref optional);
							if (tempSectionContainer != null && File.Exists(tempSectionContainer))
							{
								File.Delete(tempSectionContainer);
							}
							if (tempImageContainer != null && File.Exists(tempImageContainer))
							{
								File.Delete(tempImageContainer);
							}
						}
					}
					catch (Exception ex)
					{
						DocumentationPlugin.Log(ex);
					}
				}
			}

			return returnValue;
		}
		
		/// <summary>
		/// Main call for a word exporter.
		/// </summary>
		private void Write(Microsoft.Office.Interop.Word.Document document, IProgressMonitor monitor)
		{
			// At least one unit of work is used so that an empty collection still gives a valid
			// task size.
			using (ProgressMonitor.Task(monitor, "", Math.Max(ComputeTotalWork(root), 1)))
			{
				WriteElement(root, document, monitor);
			}
		}

		/// <summary>
		/// Writes the documentation element represented by the parameter.
		/// </summary>
		protected void WriteElement(DocumentationElement element, Microsoft.Office.Interop.Word.Document document, IProgressMonitor monitor)
		{
			String[] selectedElements = null;
			if (options != null && options.ContainsKey("SelectedElements"))
			{
				selectedElements = options["SelectedElements"] as String[];
			}
			
			bool shouldWrite = false;
			if (selectedElements != null)
			{
				// Only elements whose Id is listed in SelectedElements are written, but the
				// children of every container are still visited, so a selected child of an
				// unselected section is still written.
				for (int i = 0, len = selectedElements.Length; i < len; i++)
				{
					if (selectedElements[i] == element.Id)
					{
						shouldWrite = true;
						break;
					}
				}
			}
			if (shouldWrite)
			{
				//PRQA S 3055 2
				// This is safe because the objects can be only of these types.
				if (element is DocumentationSection)
				{
					WriteSection((DocumentationSection)element, document);
					monitor.AddWorked(1);
					ProgressMonitor.CheckCancelled(monitor);
				}
				else if (element is DocumentationLink)
				{
					DocumentationLink link = (DocumentationLink)element;
					if (link.IsImage)
					{
						WriteImage(link, document);
					}
					else if (link.IsDocument)
					{
						WriteDocument(link, document);
					}

					// Links and project data count 4 work units and sections 1, matching
					// ComputeTotalWork, so the progress total and the progress reported agree.
					monitor.AddWorked(4);
					ProgressMonitor.CheckCancelled(monitor);
				}
				else if (element is DocumentationProjectData)
				{
					WriteProjectData((DocumentationProjectData)element, document);
					monitor.AddWorked(4);
					ProgressMonitor.CheckCancelled(monitor);
				}
			}
			
			if (element is DocumentationContainer)
			{
				DocumentationElement[] children = ((DocumentationContainer)element).Children;
				for (int i = 0, len = children.Length; i < len; i++)
				{
					WriteElement(children[i], document, monitor);
				}
			}
		}

		/// <summary>
		/// Writes the object represented by projectObject.
		/// </summary>
		private bool WriteProjectObject(object projectObject, Microsoft.Office.Interop.Word.Range range, int outlineLevel, bool continueListFromPrevious)
		{
			bool report = false;
			if (projectObject is DocumentationProjectData)
			{
				report = true;
				// A project data object already being written further up the chain is skipped,
				// which stops a doclet that refers to its own ancestor from recursing forever.
				// Entries are never removed, so each project data object is written at most once
				// per writer.
				if (ancestorProjectDatas.Contains(projectObject))
				{
					return false;
				}
				ancestorProjectDatas.Add(projectObject);
			}
			if (currentProjectData == null)
			{
				return false;
			}
			GalleryMappingFile mappingFile = currentProjectData.MappingFile;
			if (mappingFile == null)
			{
				return false;
			}
			GalleryMapping mapping = mappingFile.GetMapping(projectObject);
			IPath path = (mapping != null) ? mapping.Path : null;
			if (mapping == null)
			{
				errorBuilder.ProjectDataBuilder.AddTypeNotRecognizedError(projectObject.GetType());
				return false;
			}
			else if (path == null)
			{
				errorBuilder.ProjectDataBuilder.AddInvalidMappingError(mapping.Type);
				return false;
			}
			else if (!File.Exists(path.ToOSString()))
			{
				errorBuilder.ProjectDataBuilder.AddDocletNotFoundError(path.ToOSString());
				return false;
			}


			errorBuilder.DocletsBuilder.SetDoclet(path.ToOSString(), projectObject);

			Microsoft.Office.Interop.Word.Document sourceDocument = null;

			string tempFile = null;
			try
			{
				try
				{
					tempFile = System.IO.Path.GetTempFileName();
				}
				catch (Exception ex)
				{
					DocumentationPlugin.Log(ex);
					return false;
				}

				try
				{
					// The doclet is copied to a temporary file before opening so that variable
					// replacement and heading changes never touch the doclet file itself.
					File.Copy(path.ToOSString(), tempFile, true);
				}
				catch (Exception ex)
				{
					DocumentationPlugin.Log(ex);
					return false;
				}

				sourceDocument = OpenDocument(tempFile, false);
				if (sourceDocument == null)
				{
					return false;
				}
				// An empty Word document still holds one paragraph mark, so Content spanning
				// exactly one character means the doclet has no content; it is closed without
				// pasting and still counts as written.
				if (sourceDocument.Content.End == sourceDocument.Content.Start + 1)
				{
					CloseDocument(sourceDocument, false);
					sourceDocument = null;
					return true;
				}

				ReplaceVariables(sourceDocument, projectObject, report);

				ChangeStyleHeadings(sourceDocument, outlineLevel, continueListFromPrevious);
				// The processed doclet travels through the clipboard; the paste below depends on
				// this copy having succeeded, because an exception here is only logged and the
				// method still goes on to paste.
				sourceDocument.Content.Copy();
			}
			catch (Exception ex)
			{
				DocumentationPlugin.Log(ex);
			}
			finally
			{
				object so = false;
				if (sourceDocument != null)
				{
					sourceDocument.Close(ref so, ref optional, ref optional);
				}
				if (tempFile != null && File.Exists(tempFile))
				{
					File.Delete(tempFile);
				}
			}

			Microsoft.Office.Interop.Word.Range myRange = range.Duplicate;
			object toEnd = WdCollapseDirection.wdCollapseEnd;
			// A non-empty target range is collapsed to its end so the paste lands after it instead
			// of overwriting it.
			if (myRange.End != myRange.Start)
			{
				myRange.Collapse( ref toEnd );
			}
			if (continueListFromPrevious)
			{
				// Combining with the existing list lets numbering in the pasted doclet carry on
				// from the list before it instead of restarting at 1.
				myRange.PasteAndFormat(WdRecoveryType.wdListCombineWithExistingList);
			}
			else
			{
				myRange.Paste();
			}

			return true;
		}

		/// <summary>
		/// Computes the total amount of work to be performed when exporting an XML collection in Word format.
		/// </summary>
		public static int ComputeTotalWork(DocumentationContainer parent)
		{
			if (parent == null)
			{
				return 0;
			}

			int work = 0;
			DocumentationElement[] children = parent.Children;
			for (int i = 0, len = children.Length; i < len; i++)
			{
				DocumentationElement element = children[i];
				if (element is DocumentationSection)
				{
					work += 1;
				}
				else if (element is DocumentationLink)
				{
					work += 4;
				}
				else if (element is DocumentationProjectData)
				{
					work += 4;
				}
				if (element is DocumentationContainer)
				{
					work += ComputeTotalWork((DocumentationContainer)element);
				}
			}
			return work;
		}

		#endregion
		#region low-level utility functions

		/// <summary>
		/// Open the document represented by the given <c>documentName</c>.
		/// </summary>
		/// <param name="documentName">the file name of the document to open</param>
		/// <param name="visibility"><c>true</c> to open visible, <c>false</c> otherwise</param>
		/// <returns>the opened document or <c>null</c> if failed</returns>
		private Microsoft.Office.Interop.Word.Document OpenDocument(string documentName, bool visibility)
		{
			Microsoft.Office.Interop.Word.Document document = null;

			object falseObj = false;
			object visibilityObj = visibility;
			object fileName = documentName;

			try
			{
				document = wordApplication.Documents.Open(ref fileName, ref falseObj, ref optional, ref optional, ref optional, ref optional,
					ref optional, ref optional, ref optional, ref optional, ref optional, ref visibilityObj, ref optional, ref optional, ref optional,
					ref optional);
			}
			catch (Exception ex)
			{
				DocumentationPlugin.Log(new Status(StatusSeverities.Error, "IXTADOR.AM.Core.Documentation", 0, ex.Message, ex));
				document = null;
			}

			return document;
		}

		/// <summary>
		/// Close the specified document
		/// </summary>
		/// <param name="document">document to be closed</param>
		/// <param name="saveChanges">indicates if save the changes before closing or not</param>
		/// <returns><c>true</c> if success, <c>false</c> otherwise</returns>
		private static bool CloseDocument(Microsoft.Office.Interop.Word.Document document, bool saveChanges)
		{
			// CloseDocument passes route true and keeps the original format; it logs and returns
			// false rather than throwing.
			object toSave = saveChanges ? WdSaveOptions.wdSaveChanges : WdSaveOptions.wdDoNotSaveChanges;
			object routeDocument = true;
			object originalFormat = WdOriginalFormat.wdOriginalDocumentFormat;

			try
			{
				document.Close(ref toSave, ref originalFormat, ref routeDocument);
			}
			catch (Exception ex)
			{
				DocumentationPlugin.Log(new Status(StatusSeverities.Error, "IXTADOR.AM.Core.Documentation", 0, ex.Message, ex));
				return false;
			}

			return true;
		}

		/// <summary>
		/// Saves a document with <c>newFileName</c>.
		/// </summary>
		/// <param name="document">the document to be saved as</param>
		/// <param name="newFileName">the new filename of the document</param>
		/// <returns><c>true</c> if success. <c>false</c> otherwise.</returns>
		private static bool SaveDocumentAs(Microsoft.Office.Interop.Word.Document document, string newFileName)
		{
			object toSaveFileName = newFileName;

			try
			{
				document.SaveAs(ref toSaveFileName, ref optional, ref optional, ref optional, ref optional, ref optional, ref optional,
					ref optional, ref optional, ref optional, ref optional, ref optional, ref optional, ref optional, ref optional, ref optional);
			}
			catch (Exception ex)
			{
				DocumentationPlugin.Log(new Status(StatusSeverities.Error, "IXTADOR.AM.Core.Documentation", 0, ex.Message, ex));
				return false;
			}

			return true;
		}

		#endregion
		#region variable replacement functions

		/// <summary>
		/// Replaces all the variable occurences evaluated in given context in <c>document</c>.
		/// </summary>
		/// <param name="document">the document to be processed</param>
		/// <returns><c>true</c> if succeed, <c>false</c> otherwise</returns>
		private bool ReplaceVariables(Microsoft.Office.Interop.Word.Document document)
		{
			return ReplaceVariables(document, null, false);
		}

		/// <summary>
		/// Replaces all the variable occurences evaluated in given context in <c>document</c>.
		/// </summary>
		/// <param name="document">the document to be processed</param>
		/// <param name="sourceObject">the object the variables are evaluated for</param>
		/// <returns><c>true</c> if succeed, <c>false</c> otherwise</returns>
		private bool ReplaceVariables(Microsoft.Office.Interop.Word.Document document, object sourceObject)
		{
			return ReplaceVariables(document, sourceObject, false);
		}

		/// <summary>
		/// Replaces all the variable occurences evaluated in given context in <c>range</c>.
		/// </summary>
		/// <param name="range">the range to be processed</param>
		/// <returns><c>true</c> if succeed, <c>false</c> otherwise</returns>
		private bool ReplaceVariables(Microsoft.Office.Interop.Word.Range range)
		{
			return ReplaceVariables(range, false);
		}

		/// <summary>
		/// Replaces all the variable occurences evaluated in given context in <c>range</c>.
		/// </summary>
		/// <param name="range">the range to be processed</param>
		/// <returns><c>true</c> if succeed, <c>false</c> otherwise</returns>
		private bool ReplaceVariables(Microsoft.Office.Interop.Word.Range range, bool projectDataDoclet)
		{
			return ReplaceVariables(range, null, projectDataDoclet);
		}

		/// <summary>
		/// Replaces all the variable occurences evaluated in given context in <c>range</c>.
		/// </summary>
		/// <param name="range">the range to be processed</param>
		/// <param name="sourceObject">the object the variables are evaluated for</param>
		/// <returns><c>true</c> if succeed, <c>false</c> otherwise</returns>
		private bool ReplaceVariables(Microsoft.Office.Interop.Word.Range range, object sourceObject, bool projectDataDoclet)
		{
			try
			{
				bool hasReplaced = true;
				bool hasCyclicReferences = false;
				int replacedCount = 0;
				// The loop repeats because a replacement value may itself contain placeholders; it
				// stops after a pass that resolved nothing or once more than
				// ReplaceVariablesMaxCount values were resolved, which is treated as a cyclic
				// reference.
				while (hasReplaced && (replacedCount <= ReplaceVariablesMaxCount))
				{
					hasReplaced = false;

					string inputText = range.Text;
					// A placeholder has the form %%a.b.c%%: two dot-free segments and a last
					// segment that may contain dots, for example %%Project.Info.Name%%.
					Regex regex = new Regex(@"%%([^\.%]+?\.[^\.%]+?\.[^%]+?)%%");
					MatchCollection matchCollection = regex.Matches(inputText);
					// More than ReplaceVariablesMaxCount matches in a single pass is treated as
					// runaway expansion and ends replacement at once.
					if (matchCollection.Count > ReplaceVariablesMaxCount)
					{
						hasCyclicReferences = true;
						break;
					}
					foreach (Match match in matchCollection)
					{
						object replacement = PropertiesManager.Instance.GetValue(context, match.Groups[1].Value, sourceObject);
						// An unresolved placeholder is still replaced (with an empty string) so it
						// cannot match again on the next pass and keep the loop running.
						if (replacement == null)
						{
							errorBuilder.ReplaceVariableBuilder.AddVariableValueNotFoundError(match.Groups[1].Value);
						}
						else
						{
							hasReplaced = true;
							replacedCount++;
						}
						ReplaceTextInRange(match.Value, replacement, range, projectDataDoclet);
					}
				}
				if (hasCyclicReferences || (replacedCount > ReplaceVariablesMaxCount))
				{
					errorBuilder.ReplaceVariableBuilder.AddVariablesCyclicReferencesError(ReplaceVariablesMaxCount);
				}
			}
			catch (Exception ex)
			{
				DocumentationPlugin.Log(ex);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Converts the given <c>source</c> to a string representation. If <c>source</c> is already
		/// a string object, the conversion returns <c>source</c>.
		/// </summary>
		/// <param name="source">an object that is described by <c>replacement</c></param>
		/// <returns>a string representation of <c>source</c>; <c>null</c> if it cannot be converted</returns>
		public static string ConvertToString(object source)
		{
			string destination = null;

			if (source is ICollection)
			{
				// create an array from the collection
				List<string> items = new List<string>();

				ICollection collection = source as ICollection;
				int count = 0;
				bool shouldConvert = true;
				foreach (object obj in collection)
				{
					// Only the first element decides: if it is not a string the collection is left
					// as is, and later non-string elements are silently dropped from the joined
					// text.
					count++;
					if (count == 1 && !(obj is string))
					{
						shouldConvert = false;
						break;
					}
					if (obj is string)
					{
						items.Add(obj as string);
					}
				}
				if (shouldConvert)
				{
					source = items.ToArray();
				}
			}
			// String
			if (source is string[])
			{
				string[] sources = (string[])source;
				string concatenation = string.Empty;
				for (int i = 0, len = sources.Length; i < len; i++)
				{
					// Items are joined with the culture list separator plus a space, for example
					// {"A","B"} gives "A, B" when the separator is a comma.
					concatenation += (i == 0 ? string.Empty : ListSeparator) + sources[i];
				}
				destination = concatenation;
			}
			// DateTime
			else if (source is DateTime)
			{
				destination = ((DateTime) source).ToString();
			}
            else if (source is Int32)
			{
				destination = ((Int32) source).ToString();
			}
            else if (source is Boolean)
			{
				destination = ((Boolean) source).ToString();
			}
			else if (source is IConvertible)
			{
				destination = ((IConvertible) source).ToString(CultureInfo.CurrentCulture);
			}
			// other types of objects are not handable
			return destination;
		}

		/// <summary>
		/// Operates a text replacement for <c>textToReplace</c> with <c>replacement</c> in <c>document</c>.
		/// This call replaces also multi-line text.
		/// </summary>
		/// <param name="textToReplace">the text to replace for</param>
		/// <param name="replacement">the replacement text</param>
		/// <param name="document">the document to operate in</param>
		/// <returns><c>true</c> if succeded, <c>false</c> otherwise.</returns>
		private bool ReplaceTextInDoc(string textToReplace, object replacement, Microsoft.Office.Interop.Word.Document document)
		{
			return ReplaceTextInDoc(textToReplace, replacement, document, false);
		}

		/// <summary>
		/// Operates a text replacement for <c>textToReplace</c> with <c>replacement</c> in <c>document</c>.
		/// This call replaces also multi-line text.
		/// </summary>
		/// <param name="textToReplace">the text to replace for</param>
		/// <param name="replacement">the replacement text</param>
		/// <param name="document">the document to operate in</param>
		/// <returns><c>true</c> if succeded, <c>false</c> otherwise.</returns>
		private bool ReplaceTextInDoc(string textToReplace, object replacement, Microsoft.Office.Interop.Word.Document document, bool projectDataDoclet)
		{
			return ReplaceTextInRange(textToReplace, replacement, document.Content, projectDataDoclet);
		}

		/// <summary>
		/// Operates a text replacement for <c>textToReplace</c> with <c>replacement</c> in <c>range</c>.
		/// </summary>
		/// <param name="textToReplace">the text to replace for</param>
		/// <param name="replacement">the replacement text</param>
		/// <param name="range">the range to operate in</param>
		/// <returns><c>true</c> if succeded, <c>false</c> otherwise.</returns>
		private bool ReplaceTextInRange(string textToReplace, object replacement, Microsoft.Office.Interop.Word.Range range)
		{
			return ReplaceTextInRange(textToReplace, replacement, range, false);
		}

		/// <summary>
		/// Operates a text replacement for <c>textToReplace</c> with <c>replacement</c> in <c>range</c>.
		/// </summary>
		/// <param name="textToReplace">the text to replace for</param>
		/// <param name="replacement">the replacement text</param>
		/// <param name="range">the range to operate in</param>
		/// <returns><c>true</c> if succeded, <c>false</c> otherwise.</returns>
		private bool ReplaceTextInRange(string textToReplace, object replacement, Microsoft.Office.Interop.Word.Range range, bool projectDataDoclet)
		{
			try
			{
				if (replacement == null)
				{
					replacement = string.Empty;
				}

				Microsoft.Office.Interop.Word.Range documentRange = range.Duplicate;

				// Get the find object and ignore find and replace style	
				Microsoft.Office.Interop.Word.Find find = documentRange.Find;
				FindObjectSetupStyles(find, null, null);

				// convert replacement to its string representation
				string concatenation = ConvertToString(replacement);
				if (concatenation != null)
				{
					replacement = concatenation;
				}
				
				// Handling string objects and multi-line text
				if (replacement is string)
				{
					// Handling text that is RTF
					if (((string)replacement).StartsWith(RtfContentPrefix))
					{
						int counter = 0;
						// Each iteration replaces one match with an empty string, leaving
						// documentRange on the now-empty spot; the counter limits the work to
						// ReplaceVariablesMaxCount + 1 insertions.
						while (counter <= ReplaceVariablesMaxCount && FindObjectExecute(find, textToReplace, null,
							"", Microsoft.Office.Interop.Word.WdReplace.wdReplaceOne))
						{
							counter++;
							string generatedRTFFile = null;
							try
							{
								generatedRTFFile = Path.GetTempFileName();
							}
							catch (Exception )
							{
								generatedRTFFile = null;
								continue;
							}
							try
							{
								using (TextWriter writer = new StreamWriter(generatedRTFFile, false))
								{
									writer.Write(string.Empty);
									writer.Write((string)replacement);
									writer.Flush();
								}
							}
							catch (Exception )
							{
								continue;
							}
							
							// The growth of the whole range is measured in characters so that
							// documentRange can be extended over the inserted content, and the
							// trailing paragraph mark InsertFile adds can then be deleted.
							int lengthBeforeInsert = range.Characters.Count;
							documentRange.InsertFile(generatedRTFFile, ref refMissing, ref refFalse, ref refFalse, ref refFalse);
							int lengthAfterInsert = range.Characters.Count;
							object unit = Microsoft.Office.Interop.Word.WdUnits.wdCharacter;
							object count = lengthAfterInsert > lengthBeforeInsert ? (lengthAfterInsert-lengthBeforeInsert) : 0;
							documentRange.MoveEnd( ref unit, ref count );
							if (lengthAfterInsert > lengthBeforeInsert)
							{
								documentRange.Characters.Last.Delete( ref refMissing, ref refMissing );
							}
						}
						if (counter > ReplaceVariablesMaxCount)
						{
							errorBuilder.ReplaceVariableBuilder.AddVariablesCyclicReferencesError(ReplaceVariablesMaxCount);
						}
					}
					// This is regular text not RTF
					else
					{
						int counter = 0;
						while (counter <= ReplaceVariablesMaxCount && FindObjectExecute(find, textToReplace, null,
							"", Microsoft.Office.Interop.Word.WdReplace.wdReplaceOne))
						{
							counter++;
							// Assigning Text replaces the emptied match; if the replacement
							// contains the placeholder again, the counter stops the loop and
							// reports a cyclic reference.
							documentRange.Text = (string)replacement;
						}
						if (counter > ReplaceVariablesMaxCount)
						{
							errorBuilder.ReplaceVariableBuilder.AddVariablesCyclicReferencesError(ReplaceVariablesMaxCount);
						}
					}
				}
				// Inserting image
				else if (replacement is System.Drawing.Image )
				{
					string tempAttachedFile = null;
					try
					{
						tempAttachedFile = System.IO.Path.GetTempFileName();
						((System.Drawing.Image)replacement).Save(tempAttachedFile, System.Drawing.Imaging.ImageFormat.Bmp);

						// All occurrences receive the same bitmap, saved once to a temporary file
						// that is deleted afterwards even when insertion fails.
						while (FindObjectExecute(find, textToReplace, null, "", Microsoft.Office.Interop.Word.WdReplace.wdReplaceOne))
						{
							documentRange.InlineShapes.AddPicture(tempAttachedFile, ref optional, ref optional, ref optional);
						}
					}
					finally
					{
						if (tempAttachedFile != null)
						{
							try { System.IO.File.Delete(tempAttachedFile); }
							catch {}
						}
					}
				}
				// Inserting hyperlink(s) to attachement
				else if (replacement is KeyValuePair<string, string>[] ||
				         replacement is KeyValuePair<string, string>)
				{
					if (replacement is KeyValuePair<string, string>)
					{
						replacement = new KeyValuePair<string, string>[] { (KeyValuePair<string, string>) replacement};
					}
					KeyValuePair<string, string>[] attachedFiles = (KeyValuePair<string, string>[])replacement;
					if (attachedFiles.Length == 0)
					{
						FindObjectExecute(find, textToReplace, null, "", Microsoft.Office.Interop.Word.WdReplace.wdReplaceAll);
					}
					else if (HyperlinkContentKey == attachedFiles[0].Key)
					{		
						while ( FindObjectExecute(find, textToReplace, null, "", Microsoft.Office.Interop.Word.WdReplace.wdReplaceOne) )
						{
							for (int i = 0, len = attachedFiles.Length; i < len; i++)
							{
								// Get file path
								string path = attachedFiles[i].Value;
								// A path that resolves to a project object is written as a doclet;
								// otherwise the value is treated as a file path and imported as an
								// image or document.
								object meta = currentProject.EvaluateXPath(path);
								if (meta != null)
								{
									if (!(currentProjectData != null
										  && currentProjectData.MappingFile != null))
									{
										continue;
									}

									// Paste doclets in place of document variable
									int behindBodyOutlineLevel = GetRangeHeadingNumber(range, documentRange);
									// The paste happens outside documentRange, so the growth of
									// the enclosing range is used to stretch documentRange over
									// the pasted doclet, then its trailing paragraph mark is
									// deleted.
									int rangeEnd = range.End;
									Microsoft.Office.Interop.Word.Range pasteRange = documentRange.Duplicate;
									pasteRange.Collapse( ref refCollapseEnd );
									WriteProjectObject(meta, pasteRange, behindBodyOutlineLevel, false);
									int rangeNewEnd = range.End;
									int rangeDif = rangeNewEnd - rangeEnd;
									if (rangeDif > 0)
									{
										documentRange.End += rangeDif;
										documentRange.Characters.Last.Delete(ref optional, ref optional);
									}
								}
								else
								{
									Assert.IsNotNull(path);
		
									// Import word document at this location
									try
									{
										Microsoft.Office.Interop.Word.Range pasteRange = documentRange.Duplicate;
										pasteRange.Collapse( ref refCollapseEnd );
										string extensionFile = Path.GetExtension(path);
										if (!string.IsNullOrEmpty(extensionFile) && Array.IndexOf(ImageExtensions, extensionFile.ToLower()) >= 0)
										{
											pasteRange.InlineShapes.AddPicture(path, ref optional, ref optional, ref optional);
										}
										else
										{
											pasteRange.InsertFile(path, ref refMissing, ref refFalse, ref refMissing, ref refMissing);
										}
									}
									catch (Exception )
									{
										errorBuilder.ReplaceVariableBuilder.AddCanNotImportAttachedDocumentError(path);
										continue;
									}
									// Move the position to the end of the inserted document for next iteration
									documentRange.Start = documentRange.End;
								}
							}
						}
					}
					else
					{
						// Here the match is replaced with itself, so Execute only selects the
						// placeholder text, which is then overwritten with the first link text.
						while ( FindObjectExecute(find, textToReplace, null, textToReplace, Microsoft.Office.Interop.Word.WdReplace.wdReplaceOne) )
						{
							for (int i = 0, len = attachedFiles.Length; i < len; i++)
							{
								Microsoft.Office.Interop.Word.Range pasteRange = documentRange.Duplicate;
								if (i > 0)
								{
									// Links after the first are preceded by the list separator,
									// for example "a.doc, b.doc".
									pasteRange.Text = ListSeparator;
									pasteRange.Start = pasteRange.End;
									documentRange.End = pasteRange.End;
								}
								pasteRange.Text = attachedFiles[i].Key;
								object lengthPasted = pasteRange.Text.Length;
								// Clearing undo first makes the single Undo in the catch block
								// roll back only the link text just written.
								range.Document.UndoClear();
								try
								{
									object anchor = pasteRange;
									object href = attachedFiles[i].Value;
									object target = Missing.Value;
									object urlForHyperlink = Missing.Value;
									object textToDisplay = attachedFiles[i].Key;
									Hyperlink hyperlink = pasteRange.Hyperlinks.Add(anchor, ref  href, ref  target, ref  urlForHyperlink, ref textToDisplay, ref target);
									pasteRange.End = hyperlink.Range.End;
								}
								catch (Exception )
								{
									range.Document.Undo(ref refOne);
									documentRange.MoveEnd(ref refCharUnit, ref lengthPasted);
									errorBuilder.ReplaceVariableBuilder.AddCanNotCreateLinkForAttachedDocumentError(attachedFiles[i].Value);
								}
								documentRange.Start = documentRange.End;
							}
						}
					}
					
				}
				// Collection of objects need to be displayed as a sequence of docs
				else if (replacement is ICollection )
				{
					// first check if we have enough data to write
					bool haveData = true;
					if (currentProjectData == null)
					{
						haveData = false;
					}
					else if (currentProjectData.MappingFile == null)
					{
						haveData = false;
					}
					if (!haveData)
					{
						FindObjectExecute(find, textToReplace, null, "", Microsoft.Office.Interop.Word.WdReplace.wdReplaceAll);
					}
					else
					{
						// Outside a project data doclet the hierarchy is always flattened, so
						// every object uses the heading level found before the placeholder.
						bool flattenHierarchy = projectDataDoclet ? currentProjectData.FlattenHierarchy : true;
						while (FindObjectExecute(find, textToReplace, null, "", Microsoft.Office.Interop.Word.WdReplace.wdReplaceOne))
						{
							int behindBodyOutlineLevel = GetRangeHeadingNumber(range, documentRange);
							int listOutlineLevel = projectDataDoclet ? behindBodyOutlineLevel : behindBodyOutlineLevel;
							
							ICollection myDocuments = (ICollection)replacement;
							
							// We need to compute which objects from the ones given are new roots.
							List<object> documents = new List<object>();
							int count = myDocuments.Count;
							int index = 0;
							
							foreach (object projectObject in myDocuments)
							{
								index++;
								if (projectObject != null)
								{
									int outlineLevel = listOutlineLevel;
									if (!flattenHierarchy)
									{
										documents.Add(projectObject);
										object parent = projectObject;
										// Each ancestor that already appeared earlier in the
										// collection pushes this object one heading level deeper,
										// so children nest under their parents when listed after
										// them.
										while (parent is IAdaptable)
										{
											ITreeAdapter adapter = ((IAdaptable) parent).GetAdapter(typeof(ITreeAdapter)) as ITreeAdapter;
											parent = adapter != null ? adapter.GetParent(parent) : null;
											if (parent != null && documents.Contains(parent))
											{
												outlineLevel++;
											}
										}
									}
									int rangeEnd = range.End;
									Microsoft.Office.Interop.Word.Range pasteRange = documentRange.Duplicate;
									pasteRange.Collapse( ref refCollapseEnd );
									WriteProjectObject(projectObject, pasteRange, outlineLevel, false);
									int rangeNewEnd = range.End;
									int rangeDif = rangeNewEnd - rangeEnd;
									if (rangeDif > 0)
									{
										documentRange.End += rangeDif;
										documentRange.Characters.Last.Delete(ref optional, ref optional);
										// After the last object, the paragraph or cell-end mark
										// left by the placeholder is absorbed, and a plain
										// paragraph mark is deleted so no empty line follows the
										// list; a cell end ("\r\a") is kept.
										if (index == count)
										{
											if (documentRange.Characters.Last.Text == "\r" || documentRange.Characters.Last.Text == "\r\x0007")
											{
												documentRange.End += 1;
												if (documentRange.Characters.Last.Text == "\r")
												{
													documentRange.Characters.Last.Delete(ref optional, ref optional);
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				DocumentationPlugin.Log(ex);
			}
			// Errors are logged and the method still returns true, so callers cannot tell a failed
			// replacement from a successful one.
			return true;
		}
		
		/// <summary>
		/// Inserts the content of the source into the destination.
		/// </summary>
		/// <param name="sourceDocument">the source document</param>
		/// <param name="destinationDocument">the destination document</param>
		/// <param name="outlineLevel">the outline level of the document</param>
		private void InsertDocumentContent(Microsoft.Office.Interop.Word.Document sourceDocument, Microsoft.Office.Interop.Word.Document destinationDocument, int outlineLevel)
		{
			ChangeStyleHeadings(sourceDocument, outlineLevel, false);
			Microsoft.Office.Interop.Word.Range destRange = destinationDocument.Range(ref optional, ref optional);

			object renderType = WdBreakType.wdSectionBreakContinuous;
			destRange.InsertBreak( ref renderType );

			Microsoft.Office.Interop.Word.Range sourceCopySource = sourceDocument.Range(ref optional, ref optional);
			sourceCopySource.Copy();
			
			destRange.Paste();
		}
		
		#endregion
		#region list utility functions
		
		// Computes on which outline level a range is
		// Computes the level of the heading corresponding to the 
		// paragraph where the range lies (parentRange)
		private static int GetRangeHeadingNumber(Microsoft.Office.Interop.Word.Range parentRange, Microsoft.Office.Interop.Word.Range childRange)
		{
			// first check if the range enclosed in another range
			int parentStart = parentRange.Start;
			int parentEnd = parentRange.End;
			int childStart = childRange.Start;
			int childEnd = childRange.End;
			// A child range outside the parent returns -1; 0 means no heading precedes the child
			// within the parent.
			if (parentStart > childStart || parentEnd < childEnd)
			{
				return -1;
			}

			// second iterate backwards through paragraph until a heading paragraph is found
			// and retrieve its heading corresponding number and then return it
			Microsoft.Office.Interop.Word.Range auxiliaryRange = parentRange.Duplicate;
			auxiliaryRange.End = childStart;
			
			Microsoft.Office.Interop.Word.Paragraphs paragraphs = auxiliaryRange.Paragraphs;
			// Paragraphs are scanned backwards from the child start so the nearest preceding
			// heading decides the level.
			for (int current = paragraphs.Count; current > 0; current--)
			{
				Microsoft.Office.Interop.Word.Paragraph paragraph = paragraphs[current];
				if (paragraph != null)
				{
					Microsoft.Office.Interop.Word.Style paragraphStyle = paragraph.Style as Microsoft.Office.Interop.Word.Style;
					int paragraphHeadingLevel = GetHeadingCorespondingNumber(paragraphStyle);
					if (paragraphHeadingLevel > 0)
					{
						return paragraphHeadingLevel;
					}
				}
			}
			
			return 0;
		}

		/// <summary>
		/// Clears the formatting of a find object and its replacement and sets their styles.
		/// </summary>
		private static void FindObjectSetupStyles(object find, object findStyle, object replaceStyle)
		{
			// clear old find/replace parameters
			object[] parameters = new object[0];
			Type findType = find.GetType();
			// Late binding is used for ClearFormatting so leftover style or format filters from
			// earlier searches do not restrict this one.
			findType.InvokeMember("ClearFormatting", BindingFlags.InvokeMethod, null, find, parameters );
			
			// setup new find/replace parameters
			if( findStyle != null)
			{
				findType.InvokeMember("Style", BindingFlags.SetProperty, null, find, new object[] { findStyle } );
			}

			object replacement = findType.InvokeMember("Replacement", BindingFlags.GetProperty, null, find, parameters);
			Type replacementType = replacement.GetType();
			replacementType.InvokeMember("ClearFormatting", BindingFlags.InvokeMethod, null, replacement, parameters );
			if( replaceStyle != null )
			{
				replacementType.InvokeMember("Style", BindingFlags.SetProperty, null, replacement, new object[] {replaceStyle} );
			}
		}

		/// <summary>
		/// Executes a find and replace through late binding, searching forward and stopping at the end of the range.
		/// </summary>
		private static bool FindObjectExecute(object find, object findText, object format, object replaceText, object replaceKind)
		{
			// The positions follow Word's Find.Execute signature: MatchWildcards etc. stay
			// missing, Forward is true and Wrap is wdFindStop so a search never wraps past the
			// range end.
			object[] parameters = new object[15]{
							findText != null ? findText : Missing.Value,
							Missing.Value,
							Missing.Value,
							Missing.Value,
							Missing.Value,
							Missing.Value,
							true,
							WdFindWrap.wdFindStop,
							format != null ? format : Missing.Value,
							replaceText != null ? replaceText : Missing.Value,
							replaceKind != null ? replaceKind : Missing.Value,
							Missing.Value,
							Missing.Value,
							Missing.Value,
							Missing.Value };
			Type findType = find.GetType();
			return (bool) findType.InvokeMember("Execute", BindingFlags.InvokeMethod, null, find, parameters);
        }

		private bool ChangeStyleHeadings(Microsoft.Office.Interop.Word.Document document, int outlineLevel, bool continueListNumbering)
		{
			if (document == null)
			{
				return false;
			}

			return ChangeStyleHeadings(document.Content, outlineLevel, continueListNumbering);
		}

		/// <summary>
		/// Tries to get the corresponding style given the outline level.
		/// </summary>
		/// <param name="outlineLevel">the outline level</param>
		/// <param name="style">object reference that is set to the built-in style for given outline level</param>
		/// <returns><c>true</c> if a corresponding style was found, <c>false</c> otherwise</returns>
        protected static bool GetStyle(int outlineLevel, out WdBuiltinStyle style)
		{
			switch (outlineLevel)
			{
				case 0: style = WdBuiltinStyle.wdStyleNormal; return true;
				case 1: style = WdBuiltinStyle.wdStyleHeading1; return true;
				case 2: style = WdBuiltinStyle.wdStyleHeading2; return true;
				case 3: style = WdBuiltinStyle.wdStyleHeading3; return true;
				case 4: style = WdBuiltinStyle.wdStyleHeading4; return true;
				case 5: style = WdBuiltinStyle.wdStyleHeading5; return true;
				case 6: style = WdBuiltinStyle.wdStyleHeading6; return true;
				case 7: style = WdBuiltinStyle.wdStyleHeading7; return true;
				case 8: style = WdBuiltinStyle.wdStyleHeading8; return true;
				case 9: style = WdBuiltinStyle.wdStyleHeading9; return true;
				// Levels outside 0 to 9 return false; the style written to the out parameter is
				// only a filler value.
				default: style = WdBuiltinStyle.wdStyleFootnoteReference; return false;
			}
		}

		/// <summary>
		/// Given the old style and the new outline level this function retrieves the corresponding new identifier for the built-in style. 
		/// The function first seeks a style with the same level as the outline level, otherwise it returns a style with max level. 
		/// If the level is computed for Normal style it returns Normal style.
		/// </summary>
		/// <param name="outlineLevel">the outline level of the new identifier</param>
		/// <param name="styleName">the style name</param>
		/// <param name="style">the built-in style result</param>
		/// <returns><c>true</c> if succeed, <c>false</c> otherwise</returns>
		private static bool GetNewStyleIdentifier(int outlineLevel, string styleName, out WdBuiltinStyle style)
		{
			int oldOutlineLevel = -1;
			switch (styleName)
			{
				case "[Normal]":	oldOutlineLevel = 0; break;
				case "Heading 1":	oldOutlineLevel = 1; break;
				case "Heading 2":	oldOutlineLevel = 2; break;
				case "Heading 3":	oldOutlineLevel = 3; break;
				case "Heading 4":	oldOutlineLevel = 4; break;
				case "Heading 5":	oldOutlineLevel = 5; break;
				case "Heading 6":	oldOutlineLevel = 6; break;
				case "Heading 7":	oldOutlineLevel = 7; break;
				case "Heading 8":	oldOutlineLevel = 8; break;
				case "Heading 9":	oldOutlineLevel = 9; break;
				default:
				{
					style = WdBuiltinStyle.wdStyleFootnoteReference;
					return false;
				}
			}
			
			// find the new level of the built in style
			if (oldOutlineLevel < 1 && GetStyle(oldOutlineLevel, out style))
			{
				return true;
			}
			
			// Heading levels are shifted by the outline level, for example Heading 2 at outline
			// level 3 becomes Heading 5; anything beyond 9 becomes Heading 9.
			int newOutlineLevel = oldOutlineLevel + outlineLevel;
			// Word has only 9 built-in heading styles, deeper levels are mapped to the last one
			if (newOutlineLevel > 9)
			{
				newOutlineLevel = 9;
			}
			if (GetStyle(newOutlineLevel, out style))
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Gets the corresponding heading number given a style.
		/// </summary>
		private static int GetHeadingCorespondingNumber(Microsoft.Office.Interop.Word.Style style)
		{
			if (style == null)
			{
				return -1;
			}
			int headingLevel = -1;
			// Matching uses the localized style name, so only these exact names are recognized;
			// any other name gives -1.
			switch (style.NameLocal)
			{
				case "[Normal]":	headingLevel = 0;	break;
				case "Heading 1":	headingLevel = 1;	break;
				case "Heading 2":	headingLevel = 2;	break;
				case "Heading 3":	headingLevel = 3;	break;
				case "Heading 4":	headingLevel = 4;	break;
				case "Heading 5":	headingLevel = 5;	break;
				case "Heading 6":	headingLevel = 6;	break;
				case "Heading 7":	headingLevel = 7;	break;
				case "Heading 8":	headingLevel = 8;	break;
				case "Heading 9":	headingLevel = 9;	break;
			}
			return headingLevel;
		}
	
		/// <summary>
		/// Gets the corresponding heading number given a style.
		/// </summary>
		private static int GetHeadingCorespondingNumber(WdBuiltinStyle builinStyle)
		{
			switch (builinStyle)
			{
				case WdBuiltinStyle.wdStyleHeading1:  return 1;
				case WdBuiltinStyle.wdStyleHeading2:  return 2;
				case WdBuiltinStyle.wdStyleHeading3:  return 3;
				case WdBuiltinStyle.wdStyleHeading4:  return 4;
				case WdBuiltinStyle.wdStyleHeading5:  return 5;
				case WdBuiltinStyle.wdStyleHeading6:  return 6;
				case WdBuiltinStyle.wdStyleHeading7:  return 7;
				case WdBuiltinStyle.wdStyleHeading8:  return 8;
				case WdBuiltinStyle.wdStyleHeading9:  return 9;
				default:                       return -1;
			}
		}
		#endregion

		/// <summary>
		/// Computes the outline level of a doclet in the current structure. The root document has outline level 0.
		/// </summary>
		private static int GetOutlineLevel(DocumentationElement element)
		{
			// Starting at -1 makes an element without a parent return 0, its child 1, and so on.
			int index = -1;
			while (element != null)
			{
				element = element.Parent;
				index += 1;
			}
			return index;
		}
		
		private bool TemplateReplace(Microsoft.Office.Interop.Word.Document document)
		{
			try
			{
				// Placeholders are replaced in the body and then in every header and footer, which
				// are separate story ranges that Content does not cover.
				ReplaceVariables(document);
				Microsoft.Office.Interop.Word.Sections sects = document.Sections;
				foreach (Microsoft.Office.Interop.Word.Section sect in sects)
				{
					foreach (Microsoft.Office.Interop.Word.HeaderFooter header in sect.Headers)
					{
						ReplaceVariables(header.Range);
					}
					foreach (Microsoft.Office.Interop.Word.HeaderFooter footer in sect.Footers)
					{
						ReplaceVariables(footer.Range);
					}
				}
			}
			catch (Exception ex)
			{
				DocumentationPlugin.Log(ex);
				return false;
			}
			return true;
		}

		private static bool CanImportInWord(string path)
		{
			string extension = Path.GetExtension(path);
			for (int i = 0, len = attachedFileExtensions.Length; i < len; i++)
			{
				if (string.Equals(extension, "." + attachedFileExtensions[i], StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Checks whether a document is opened.
		/// </summary>
		/// <param name="fileFullName">Name of the document.</param>
		/// <returns><c>true</c> if the document is opened; <c>false</c> otherwise.</returns>
		public static bool DocumentIsOpened(string fileFullName)
		{
			if (String.IsNullOrEmpty(fileFullName))
			{
				return false;
			}
			if (!File.Exists(fileFullName))
			{
				return false;
			}
			try
			{
				// Opening with FileShare.None fails when another process holds the file, which is
				// read here as the document being open; any other open failure is reported the
				// same way.
				using (FileStream filestream = File.Open(fileFullName, FileMode.Open, FileAccess.Read, FileShare.None))
				{
				}
			}
			catch
			{
				return true;
			}
			return false;
		}		
	}
}
