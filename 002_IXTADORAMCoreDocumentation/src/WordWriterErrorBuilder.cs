using System;
using System.Collections.Generic;
using System.Text;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.ProcessModel;
using IXTADOR.AM.Core.Documentation.Gallery;

namespace IXTADOR.AM.Core.Documentation
{
    /// <summary>Represents an object that is supposed to gather errors during the WordWriter documentation export process or user
    /// project data mapping.
    /// The gathered errors are built using this class properties and methods. After all the error information is gathered,
    /// the complete error description log is provided by the LogedErrors property (array of strings).
    /// 
    /// <para> In order to build the error information, this class uses a hierarchy of additional classes:
    ///    <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ErrorsBuilder"/> class
    ///     the class that represents the basic errors container.
    ///    <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ExportedDocumentErrorsBuilder"/> class
    ///    <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.TemplateErrorsBuilder"/> class
    ///    <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.SectionErrorsBuilder"/> class
    ///    <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.DocumentLinkErrorsBuilder"/> class
    ///    <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ImageLinkErrorsBuilder"/> class
    ///    <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.DocletsErrorsBuilder"/> class
    ///    <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.DocletErrorsSuiteBuilder"/> class
    ///    <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ReplaceVariablesErrorsBuilder"/> class
    ///    <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ChangeStyleHeadingsErrorsBuilder"/> class
    ///    <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ProjectDataErrorsBuilder"/> class
    /// </para>
    /// </summary>
    public class WordWriterErrorBuilder
    {


        // The summary of the total project data errors presented in an uniformed display format
        // displayed when building the export log
        private readonly List<string> logedErrors = new List<string>();

        // The object containing all the export document errors at a given moment
        // initialized and filled during an export process
        private ExportedDocumentErrorsBuilder exportedDocumentBuilder;
        // The object containing all the template errors at a given moment
        // initialized and filled during an export process
        private TemplateErrorsBuilder templateBuilder;
        // The object containing all the section errors at a given moment
        // initialized and filled during an export process
        private SectionErrorsBuilder sectionBuilder;
        // The object containing all the export project data errors at a given moment
        // initialized and filled during the mapping process
        private ProjectDataErrorsBuilder projectDataBuilder;
        // The object containing all the document link errors at a given moment
        // initialized and filled during an export process
        private DocumentLinkErrorsBuilder documentLinkBuilder;
        // The object containing all the image link errors at a given moment
        // initialized and filled during an export process
        private ImageLinkErrorsBuilder imageLinkBuilder;


        /// <summary> Utility object which gathers errors during the REPLACE VARIABLE process corresponding to the current document
        /// processed. Can have a different lifetime depending on the currently processed element
        /// (exportedDocument / Template / Section / documentLink ...)</summary>
        private ReplaceVariablesErrorsBuilder replaceVariableBuilder;

        /// <summary> Utility object which gathers errors during the CHANGE STYLE HEADINGS process corresponding to the current document
        /// processed. Can have a different lifetime depending on the currently processed element
        /// (exportedDocument / Template / Section / documentLink ...)</summary>
        private ChangeStyleHeadingsErrorsBuilder changeStylesHeadingBuilder;

        /// <summary> Utility object which gathers errors during the DOCLET PROCESSING process corresponding to the current document
        /// processed. Can have a different lifetime depending on the currently processed element
        /// (exportedDocument / Template / Section / documentLink ...)</summary>
        private DocletsErrorsBuilder docletsBuilder;

        /// <summary>Reference to the currently processed document error builder element. Is set to the
        /// appropriate error builder with each new document type export</summary>
        private ErrorsBuilder currentErrorBuilder;



        /// <summary> System new line separator</summary>
        private readonly string NewLineSeparator = System.Environment.NewLine;
        ///<summary>The error numbering separator.</summary>
        private const string NumberingSeparator = ".";



        #region PROPERTIES
        /// <summary>
        /// Gets the <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ExportedDocumentErrorsBuilder"/>
        /// object, which contains all the export document errors at a given moment (when this property is accessed mostly).
        /// Another way to look at it is like this: this object is initialized and filled during an export process.
        /// </summary>
        public ExportedDocumentErrorsBuilder ExportedDocumentBuilder
        {
            get { return exportedDocumentBuilder; }
        }

        /// <summary>
        /// Gets the <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.TemplateErrorsBuilder"/>
        /// object, which contains all the template errors at a given moment (when this property is accessed mostly).
        /// Another way to look at it is like this: this object is initialized and filled during an export process.
        /// </summary>
        public TemplateErrorsBuilder TemplateBuilder
        {
            get { return templateBuilder; }
        }

        /// <summary>
        /// Gets the <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.SectionErrorsBuilder"/>
        /// object, which contains all the section errors at a given moment (when this property is accessed mostly).
        /// Another way to look at it is like this: this object is initialized and filled during an export process.
        /// </summary>
        public SectionErrorsBuilder SectionBuilder
        {
            get { return sectionBuilder; }
        }

        /// <summary>
        /// Gets the <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ProjectDataErrorsBuilder"/>
        /// object, which contains all the project data errors at a given moment (when accessed).
        /// Another way to look at it is like this: this object is initialized and filled during the mapping process.
        /// </summary>
        public ProjectDataErrorsBuilder ProjectDataBuilder
        {
            get { return projectDataBuilder; }
            
        }

        /// <summary>
        /// Gets the <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.DocumentLinkErrorsBuilder"/>
        /// object, which contains all the document link errors at a given moment (when this property is accessed mostly).
        /// Another way to look at it is like this: this object is initialized and filled during an export process.
        /// </summary>
        public DocumentLinkErrorsBuilder DocumentLinkBuilder
        {
            get { return documentLinkBuilder; }
        }

        /// <summary>
        /// Gets the <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ImageLinkErrorsBuilder"/>
        /// object, which contains all the image link errors at a given moment (when this property is accessed mostly).
        /// Another way to look at it is like this: this object is initialized and filled during an export process.
        /// </summary>
        public ImageLinkErrorsBuilder ImageLinkBuilder
        {
            get { return imageLinkBuilder; }
        }


        /// <summary>
        /// Gets or sets the <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ReplaceVariablesErrorsBuilder"/>
        /// object for the current processed document. The corresponding <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ErrorsBuilder"/> object 
        /// is initialized following the currently processed document type.
        /// </summary>
        public ReplaceVariablesErrorsBuilder ReplaceVariableBuilder
        {
            get { return this.replaceVariableBuilder; }
            // Settable so the doclets builder can redirect variable errors into the current
            // doclet's suite.
            set { replaceVariableBuilder = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ChangeStyleHeadingsErrorsBuilder"/>
        /// object for the current processed document. The corresponding <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ErrorsBuilder"/> object 
        /// is initialized following the currently processed document type.
        /// </summary>
        public ChangeStyleHeadingsErrorsBuilder ChangeStylesHeadingBuilder
        {
            get { return changeStylesHeadingBuilder; }
            set { changeStylesHeadingBuilder = value; }
        }

        /// <summary>
        /// Gets the <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.DocletsErrorsBuilder"/>
        /// object for the current processed document. The corresponding <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ErrorsBuilder"/> object 
        /// is initialized following the currently processed document type.
        /// </summary>
        public DocletsErrorsBuilder DocletsBuilder
        {
            get { return docletsBuilder; }
        }

        /// <summary>
        /// Gets the complete error description log containing all errors gathered with this
        /// WordWriterErrorBuilder instance. (Must be called at the end of all errors gathering in order to
        /// get the complete error info).
        /// </summary>
        public string[] LogedErrors
        {
            // Returns a copy, so it reflects only blocks compiled so far; the active builder's
            // errors appear only after the next Set call or SetEndOfExport.
            get { return logedErrors.ToArray(); }
        }
        #endregion


        /// <summary>
        /// Updates the WordWriterErrorBuilder by adding the last document type error
        /// builder to the complete error log string array. Must be called when the export process is finished.
        /// </summary>
        public void SetEndOfExport()
        {
            // Flushes the last active builder, which no later Set call would otherwise compile;
            // without this call its errors never reach LogedErrors.
            string errors = CompileCurrentElementErrors();
            if (errors != null)
            {
                logedErrors.Add(errors);
            }
        }



        #region ERROR BUILDING
        /// <summary>
        /// Defines and initializes the corresponding <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ExportedDocumentErrorsBuilder "/> object.
        /// Before the object initialization, this method will compile the error strings of the previously build error object 
        /// (Template or Section) if there was one.
        /// </summary>
        /// <param name="exportDocumentPath"> A string representing the export document path.</param>
        public void SetExportedDocument(string exportDocumentPath)
        {
            // A null path leaves the previous builder active and uncompiled, so its errors stay
            // pending until the next Set call or SetEndOfExport.
            if (exportDocumentPath == null)
            {
                return;
            }

            // compile the previous error error builder (if exists)
            string currentBuilderError = CompileCurrentElementErrors();
            if (currentBuilderError != null)
            {
                //add the returned log string to the LogedErrors array
                logedErrors.Add(currentBuilderError);
            }


            //reinitialize the document errors builder
            exportedDocumentBuilder = new ExportedDocumentErrorsBuilder(exportDocumentPath, 1);


            // mark the document errors buildeer as the current active builder object
            currentErrorBuilder = exportedDocumentBuilder;
        }

        /// <summary>
        /// Defines and initializes the corresponding <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.TemplateErrorsBuilder "/> object.
        /// Before the object initialization, this method will compile the error strings of the previously build error object 
        /// (Exported Document or Section) if there was one.
        /// </summary>
        /// <param name="templatePath"> A string representing the template document path.</param>
        public void SetTemplate(string templatePath)
        {
            if (templatePath == null)
            {
                return;
            }

            // compile the previous error error builder (if exists)
            string currentBuilderError = CompileCurrentElementErrors();

            if (currentBuilderError != null)
            {
                //add the returned log string to the LogedErrors array
                logedErrors.Add(currentBuilderError);
            }

            //reinitialize the template errors builder and the replace variables errors builder
            templateBuilder = new TemplateErrorsBuilder(templatePath, 1);
            // A fresh replace variable builder per template keeps errors from earlier elements out
            // of this block.
            replaceVariableBuilder = new ReplaceVariablesErrorsBuilder(1);

            // mark the template errors builder as the current active error object
            currentErrorBuilder = templateBuilder;
        }

        /// <summary>
        /// Defines and initializes the corresponding <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.SectionErrorsBuilder "/> object.
        /// When said DocumentationSection object is defined, the corresponding <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ReplaceVariablesErrorsBuilder "/> and <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ChangeStyleHeadingsErrorsBuilder "/>
        /// objects are also initialized. Before the object initialization, this method will compile the error strings of the previously build error object 
        /// (Exported Document or Template) if there was one.
        /// </summary>
        /// <param name="section"> Represents a documentation section corresponding to the errors to be gathered.</param>
        public void SetSection(DocumentationSection section)
        {
            if (section == null)
            {
                return;
            }

            // compile the previous error error builder (if exists)
            string currentBuilderError = CompileCurrentElementErrors();

            if (currentBuilderError != null)
            {
                //add the returned log string to the LogedErrors array
                logedErrors.Add(currentBuilderError);
            }

            //reinitialize the section errors builder and its helper error builders
            sectionBuilder = new SectionErrorsBuilder(section, 1);
            // Both helper builders are recreated so section numbering does not include errors left
            // by a previous template or doclet.
            replaceVariableBuilder = new ReplaceVariablesErrorsBuilder(1);
            changeStylesHeadingBuilder = new ChangeStyleHeadingsErrorsBuilder(1);

            // mark the document errors buildeer as the current active builder object
            currentErrorBuilder = sectionBuilder;
        }

        /// <summary>
        /// Defines and initializes the corresponding <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ProjectDataErrorsBuilder "/> object.
        /// When said ProjectDataErrorsBuilder object is defined, the corresponding <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.DocletsErrorsBuilder "/> object is also initialized.
        /// Before the object initialization, this method will compile the error strings of the previously build error object 
        /// ( only Exported Document, Template and Section errors are compiled at runtime ) if there was one.
        /// </summary>
        /// <param name="projectData"> Represents a documentation project data object corresponding to the errors to be gathered.</param>
        public void SetProjectData(DocumentationProjectData projectData)
        {
            if (projectData == null)
            {
                return;
            }

            // compile the previous error error builder (if exists)
            string currentBuilderError = CompileCurrentElementErrors();

            if (currentBuilderError != null)
            {
                //add the returned log string to the LogedErrors array
                logedErrors.Add(currentBuilderError);
            }

            //reinitialize the project data errors builder and the doclets errors builder
            projectDataBuilder = new ProjectDataErrorsBuilder(projectData, 1);
            // The doclets builder gets this instance so each doclet can swap the shared helper
            // builders when it starts.
            docletsBuilder = new DocletsErrorsBuilder(this, 1);
        
            // mark the document errors buildeer as the current active builder object
            currentErrorBuilder = projectDataBuilder;
        }

        /// <summary>
        /// Defines and initializes the corresponding <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.DocumentLinkErrorsBuilder"/> object.
        /// When said DocumentationSection object is defined, the corresponding
        /// <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ChangeStyleHeadingsErrorsBuilder "/> object is also initialized.
        /// Before the object initialization, this method will compile the error strings of the previously build error object
        /// ( Exported Document, Template and Section ) if there was one.
        /// </summary>
        /// <param name="documentLink"> Represents a documentation document link object corresponding to the errors to be gathered.</param>
        public void SetDocumentLink(DocumentationLink documentLink)
        {
            if (documentLink == null)
            {
                return;
            }

            // compile the previous error error builder (if exists)
            string currentBuilderError = CompileCurrentElementErrors();

            if (currentBuilderError != null)
            {
                //add the returned log string to the LogedErrors array
                logedErrors.Add(currentBuilderError);
            }

            //reinitialize the document link errors builder and the change style headings errors builder
            documentLinkBuilder = new DocumentLinkErrorsBuilder(documentLink, 1);
            // Only the style builder is recreated; the replace variable builder is left as it was
            // and is not compiled for a document link.
            changeStylesHeadingBuilder = new ChangeStyleHeadingsErrorsBuilder(1);


            // mark the document link errors builder as the current active builder object
            currentErrorBuilder = documentLinkBuilder;
        }

        /// <summary>
        /// Defines and initializes the corresponding <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ImageLinkErrorsBuilder"/> object.
        /// Before the object initialization, this method will compile the error strings of the previously build error object
        /// ( Exported Document, Template and Section ) if there was one.
        /// </summary>
        /// <param name="imageLink"> Represents a documentation image link object corresponding to the errors to be gathered.</param>
        public void SetImageLink(DocumentationLink imageLink)
        {
            if (imageLink == null)
            {
                return;
            }

            // compile the previous error error builder (if exists)
            string currentBuilderError = CompileCurrentElementErrors();

            if (currentBuilderError != null)
            {
                //add the returned log string to the LogedErrors array
                logedErrors.Add(currentBuilderError);
            }

            //reinitialize the image link errors builder
            imageLinkBuilder = new ImageLinkErrorsBuilder(imageLink, 1);

            // mark the image link errors builder as the current active builder object
            currentErrorBuilder = imageLinkBuilder;
            
        }
        #endregion



        #region COMPILING ERRORS
        /// <summary>
        /// This method compiles the error strings of the <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ExportedDocumentErrorsBuilder "/> object, if
        /// at the moment of calling said object exists.
        /// </summary>
        /// <returns> An error description string.</returns> 
        private string CompileExportDocumentErrors()
        {
            if (exportedDocumentBuilder == null)
            {
                return null;
            }

            // Numbering restarts at 1 for each block since the block number already sits in the
            // prefix.
            int currentErrorNumbering = 1;

            // The block prefix is the next log position plus a dot, for example with two blocks
            // already logged, entries are numbered "3.1", "3.2".
            string[] errorStrings = exportedDocumentBuilder.CompileErrors(currentErrorNumbering, (logedErrors.Count + 1).ToString() + NumberingSeparator);

            // CREATING THE FINAL ERROR STRING FOR THIS BUILDER OBJECT

            StringBuilder errorString = new StringBuilder();

            if (errorStrings != null && errorStrings.Length > 0)
            {
                // add the prefix (the prefix containing the exported document path)
                errorString.Append(exportedDocumentBuilder.ExportedDocumentErrorsPrefix);

                //add the errors
                for (int i = 0, l = errorStrings.Length; i < l; i++)
                {
                    errorString.Append(NewLineSeparator).Append(errorStrings[i]);
                }

                // update the error numbering
                currentErrorNumbering += errorStrings.Length;
            }

            // check if there are really errors to return
            if (errorString.Length <= 0)
            {
                //if not error was added let us return null
                return null;

            }
            else
            {
                return errorString.ToString();
            }
        }

        /// <summary>
        /// This method checks if any documents were exported from the template, and if it were, based on the corresponding
        /// <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ErrorsBuilder.Errors"/> list of the corresponding 
        /// <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.TemplateErrorsBuilder"/> compiles the error string for said
        /// document export. Returns null if no error has to be displayed.
        /// </summary>
        /// <returns> An error string describing the errors from the previously template export or null if there was no export </returns>
        private string CompileTemplateBuilderErrors()
        {
            if (templateBuilder == null)
            {
                return null;
            }

            int currentErrorNumbering = 1;

            string[] errorStrings = templateBuilder.CompileErrors(currentErrorNumbering, (logedErrors.Count + 1).ToString() + NumberingSeparator);

            // CREATING THE FINAL ERROR STRING FOR THIS BUILDER OBJECT

            StringBuilder errorString = new StringBuilder();

            if (errorStrings != null && errorStrings.Length > 0)
            {
                //add the prefix (the prefix containing the exported document path)
                errorString.Append(templateBuilder.TemplateErrorsPrefix);

                //add the errors
                for (int i = 0, l = errorStrings.Length; i < l; i++)
                {
                    errorString.Append(NewLineSeparator).Append(errorStrings[i]);
                }

                // update the error numbering
                currentErrorNumbering += errorStrings.Length;
            }

            // ADD THE REPLACE VARIABLE object ERRORS
            if (replaceVariableBuilder != null)
            {
                // Continues numbering after the template's own entries so both sources share one
                // sequence under one header.
                string[] replaceVariableValuesErrorStrings = replaceVariableBuilder.CompileErrors(currentErrorNumbering, (logedErrors.Count + 1).ToString() + NumberingSeparator);

                if (replaceVariableValuesErrorStrings != null && replaceVariableValuesErrorStrings.Length > 0)
                {
                    // Adds the header only when the template builder had no errors of its own, so
                    // the header appears exactly once per block.
                    if (errorString.Length == 0)
                    {
                        //add the prefix (the prefix containing the exported document path)
                        errorString.Append(templateBuilder.TemplateErrorsPrefix);
                    }

                    //add the errors
                    for (int i = 0, l = replaceVariableValuesErrorStrings.Length; i < l; i++)
                    {
                        errorString.Append(NewLineSeparator).Append(replaceVariableValuesErrorStrings[i]);
                    }

                    // update the error numbering
                    currentErrorNumbering += replaceVariableValuesErrorStrings.Length;

                }
            }

            // check if there are really errors to return
            if (errorString.Length <= 0)
            {
                //if not error was added let us return null
                return null;

            }
            else
            {
                return errorString.ToString();
            }
        }


        /// <summary>
        /// This method checks if the current documentation section object was exported, and if it was, based on the corresponding
        /// <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.SectionErrorsBuilder"/> object the error string is compiled.
        /// If the current documentation section object was not exported the corresponding error is also compilled.
        /// Returns null if no error has to be displayed.
        /// </summary>
        /// <returns> An error string describing the errors from the current section or null if everything went smooth </returns>
        private string CompileSectionErrors()
        {
            if (sectionBuilder == null)
            {
                return null;
            }

            int currentErrorNumbering = 1;

            string[] errorStrings = sectionBuilder.CompileErrors(currentErrorNumbering, (logedErrors.Count + 1).ToString() + NumberingSeparator);

            // CREATING THE FINAL ERROR STRING FOR THIS BUILDER OBJECT

            StringBuilder errorString = new StringBuilder();

            if (errorStrings != null && errorStrings.Length > 0)
            {
                //add the prefix (the prefix containing the exported document path)
                errorString.Append(sectionBuilder.SectionErrorsPrefix);

                //add the errors
                for (int i = 0, l = errorStrings.Length; i < l; i++)
                {
                    errorString.Append(NewLineSeparator).Append(errorStrings[i]);
                }

                // update the error numbering
                currentErrorNumbering += errorStrings.Length;
            }

            // ADD THE REPLACE VARIABLE object ERRORS
            if (replaceVariableBuilder != null)
            {
                string[] replaceVariableValuesErrorStrings = replaceVariableBuilder.CompileErrors(currentErrorNumbering, (logedErrors.Count + 1).ToString() + NumberingSeparator);

                if (replaceVariableValuesErrorStrings != null && replaceVariableValuesErrorStrings.Length > 0)
                {
                    if (errorString.Length == 0)
                    {
                        //add the prefix (the prefix containing the exported document path)
                        errorString.Append(sectionBuilder.SectionErrorsPrefix);
                    }

                    //add the errors
                    for (int i = 0, l = replaceVariableValuesErrorStrings.Length; i < l; i++)
                    {
                        errorString.Append(NewLineSeparator).Append(replaceVariableValuesErrorStrings[i]);
                    }

                    // update the error numbering
                    currentErrorNumbering += replaceVariableValuesErrorStrings.Length;

                }
            }

            // ADD THE CHANGE STYLE HEADING object ERRORS
            if (changeStylesHeadingBuilder != null)
            {
                // Style errors come last, after section and variable errors, so their numbers
                // follow both.
                string[] changeStylesHeadingsErrorStrings = changeStylesHeadingBuilder.CompileErrors(currentErrorNumbering, (logedErrors.Count + 1).ToString() + NumberingSeparator);

                if (changeStylesHeadingsErrorStrings != null && changeStylesHeadingsErrorStrings.Length > 0)
                {
                    if (errorString.Length == 0)
                    {
                        //add the prefix (the prefix containing the exported document path)
                        errorString.Append(sectionBuilder.SectionErrorsPrefix);
                    }

                    //add the errors
                    for (int i = 0, l = changeStylesHeadingsErrorStrings.Length; i < l; i++)
                    {
                        errorString.Append(NewLineSeparator).Append(changeStylesHeadingsErrorStrings[i]);
                    }

                    // update the error numbering
                    currentErrorNumbering += changeStylesHeadingsErrorStrings.Length;

                }
            }

            // check if there are really errors to return
            if (errorString.Length <= 0)
            {
                //if not error was added let us return null
                return null;

            }
            else
            {
                return errorString.ToString();
            }

        }

        /// <summary>
        /// This method compiles the error strings of the current <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ProjectDataErrorsBuilder "/> object, if
        /// at the moment of calling said object exists.
        /// </summary>
        /// <returns> An error description string.</returns> 
        private string CompileProjectDataErrors()
        {
            if (projectDataBuilder == null)
            {
                return null;
            }

            int currentErrorNumbering = 1;

            string[] errorStrings = projectDataBuilder.CompileErrors(currentErrorNumbering, (logedErrors.Count + 1).ToString() + NumberingSeparator);

            // CREATING THE FINAL ERROR STRING FOR THIS BUILDER OBJECT

            StringBuilder errorString = new StringBuilder();

            if (errorStrings != null && errorStrings.Length > 0)
            {
                // add the prefix (the prefix containing the exported document path)
                errorString.Append(projectDataBuilder.ProjectDataErrorsPrefix);

                //add the errors
                for (int i = 0, l = errorStrings.Length; i < l; i++)
                {
                    errorString.Append(NewLineSeparator).Append(errorStrings[i]);
                }

                // update the error numbering
                currentErrorNumbering += errorStrings.Length;
            }


            // ADD THE DOCLET error strings
            if (docletsBuilder != null)
            {
                // Doclet suites are numbered after the project data entries, since
                // currentErrorNumbering already moved past them.
                string[] docletErrorStrings = docletsBuilder.CompileErrors(currentErrorNumbering, (logedErrors.Count + 1).ToString() + NumberingSeparator);

                if (docletErrorStrings != null && docletErrorStrings.Length > 0)
                {
                    if (errorString.Length == 0)
                    {
                        //add the prefix (the prefix containing the exported document path)
                        errorString.Append(projectDataBuilder.ProjectDataErrorsPrefix);
                    }

                    //add the errors
                    for (int i = 0, l = docletErrorStrings.Length; i < l; i++)
                    {
                        errorString.Append(NewLineSeparator).Append(docletErrorStrings[i]);
                    }

                    // update the error numbering
                    currentErrorNumbering += docletErrorStrings.Length;

                }
            }

            // check if there are really errors to return
            if (errorString.Length <= 0)
            {
                //if not error was added let us return null
                return null;

            }
            else
            {
                return errorString.ToString();
            }
        }

        /// <summary>
        /// Checks if the current documentation document link object was exported, and if it was, based on the corresponding
        /// <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.DocumentLinkErrorsBuilder"/> object the error string is compiled.
        /// If the current documentation document link object was not exported the corresponding error is also compilled.
        /// Returns null if no error has to be displayed.
        /// </summary>
        /// <returns> An error string describing the errors from the current document link or null if everything went smooth </returns>
        private string CompileDocumentLinkErrors()
        {
            if (documentLinkBuilder == null)
            {
                return null;
            }

            int currentErrorNumbering = 1;

            string[] errorStrings = documentLinkBuilder.CompileErrors(currentErrorNumbering, (logedErrors.Count + 1).ToString() + NumberingSeparator);

            // CREATING THE FINAL ERROR STRING FOR THIS BUILDER OBJECT

            StringBuilder errorString = new StringBuilder();

            if (errorStrings != null && errorStrings.Length > 0)
            {
                // add the prefix (the prefix containing the exported document path)
                errorString.Append(documentLinkBuilder.DocumentLinkErrorsPrefix);

                //add the errors
                for (int i = 0, l = errorStrings.Length; i < l; i++)
                {
                    errorString.Append(NewLineSeparator).Append(errorStrings[i]);
                }

                // update the error numbering
                currentErrorNumbering += errorStrings.Length;
            }

            // ADD THE CHANGE STYLE HEADING object ERRORS
            if (changeStylesHeadingBuilder != null)
            {
                string[] changeStylesHeadingsErrorStrings = changeStylesHeadingBuilder.CompileErrors(currentErrorNumbering, (logedErrors.Count + 1).ToString() + NumberingSeparator);

                if (changeStylesHeadingsErrorStrings != null && changeStylesHeadingsErrorStrings.Length > 0)
                {
                    if (errorString.Length == 0)
                    {
                        //add the prefix (the prefix containing the exported document path)
                        errorString.Append(documentLinkBuilder.DocumentLinkErrorsPrefix);
                    }

                    //add the errors
                    for (int i = 0, l = changeStylesHeadingsErrorStrings.Length; i < l; i++)
                    {
                        errorString.Append(NewLineSeparator).Append(changeStylesHeadingsErrorStrings[i]);
                    }

                    // update the error numbering
                    currentErrorNumbering += changeStylesHeadingsErrorStrings.Length;

                }
            }

            // check if there are really errors to return
            if (errorString.Length <= 0)
            {
                //if not error was added let us return null
                return null;

            }
            else
            {
                return errorString.ToString();
            }
        }

        /// <summary>
        /// Checks if the current documentation image link object was exported, and if it was, based on the corresponding
        /// <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ImageLinkErrorsBuilder"/> object the error string is compiled.
        /// If the current documentation document link object was not exported the corresponding error is also compilled.
        /// Returns null if no error has to be displayed.
        /// </summary>
        /// <returns> An error string describing the errors from the current document link or null if everything went smooth </returns>
        private string CompileImageLinkErrors()
        {
            if (imageLinkBuilder == null)
            {
                return null;
            }

            // if the builder has no errors, just return null
            if (imageLinkBuilder.Errors == null || imageLinkBuilder.Errors.Keys.Count == 0)
            {
                return null;
            }

            int currentErrorNumbering = 1;

            string[] errorStrings = imageLinkBuilder.CompileErrors(currentErrorNumbering, (logedErrors.Count + 1).ToString() + NumberingSeparator);

            // CREATING THE FINAL ERROR STRING FOR THIS BUILDER OBJECT

            StringBuilder errorString = new StringBuilder();

            if (errorStrings != null && errorStrings.Length > 0)
            {
                // add the prefix (the prefix containing the exported document path)
                errorString.Append(imageLinkBuilder.ImageErrorsPrefix);

                //add the errors
                for (int i = 0, l = errorStrings.Length; i < l; i++)
                {
                    errorString.Append(NewLineSeparator).Append(errorStrings[i]);
                }

                // update the error numbering
                currentErrorNumbering += errorStrings.Length;
            }

            // check if there are really errors to return
            if (errorString.Length <= 0)
            {
                //if not error was added let us return null
                return null;

            }
            else
            {
                return errorString.ToString();
            }
        }
        #endregion



        #region ERROR COMPILING WRAPPERS
        /// <summary>
        /// This method is a wrapper of the various error compiling methods, meant to choose the correct method to use based
        /// on the current reference "currentErrorBuildder"
        /// </summary>
        /// <returns> The returned string is an error description string associated with the current document </returns>
        private string CompileCurrentElementErrors()
        {
            // Before the first Set call nothing has been built, so there is nothing to flush.
            if (currentErrorBuilder == null)
            {
                return null;
            }

            string lastDocumentErrors = null;

            // Dispatch relies on reference equality with the field last assigned; each Set method
            // replaces the field and currentErrorBuilder together, so only the most recent builder
            // is compiled.
            if (currentErrorBuilder == exportedDocumentBuilder)
            {
                lastDocumentErrors = CompileExportDocumentErrors();

            }
            else if (currentErrorBuilder == templateBuilder)
            {
                lastDocumentErrors = CompileTemplateBuilderErrors();

            }
            else if (currentErrorBuilder == sectionBuilder)
            {
                lastDocumentErrors = CompileSectionErrors();
            }
            else if (currentErrorBuilder == documentLinkBuilder)
            {
                lastDocumentErrors = CompileDocumentLinkErrors();
            }
            else if (currentErrorBuilder == imageLinkBuilder)
            {
                lastDocumentErrors = CompileImageLinkErrors();
            }
            else if (currentErrorBuilder == projectDataBuilder)
            {
                lastDocumentErrors = CompileProjectDataErrors();
            }

            return lastDocumentErrors;
        }
        #endregion


        #region HELPER CLASSES
        /// <summary>
        /// <para> Represents an error gathering object for the documentation general mapping process. </para>
        /// <para> The <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ErrorsBuilder.Errors"/> variable structure is specific
        /// to each of the deriving error building classes, since each one may contain errors specific to the error gathering class.</para>
        /// <para>If compile errors will be helded in the object, the <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ErrorsBuilder.Errors"/>
        /// dictionary can be declared as protected and local access from the deriving class can be provided. </para>
        /// </summary>
        public class ErrorsBuilder
        {
            /// <summary>Represents a general documentation error container object. </summary>
            protected readonly Dictionary<WordWriterErrorCodes, List<string>> errors = new Dictionary<WordWriterErrorCodes, List<string>>();
            /// <summary>A string containing a the tabs numbering</summary>
            protected readonly string tabsPrefix = string.Empty;

            /// <summary>
            /// <para>The error numbering separator. </para>
            /// </summary>
            protected const string NumberingSeparator = ".";

            /// <summary>
            /// <para>A blank space character. </para>
            /// </summary>
            protected const string SpaceCharacter = " ";
            
            
            
            /// <summary>
            /// <para> The class constructor. </para>
            /// <para> The call of the base constructor is mandatory. </para>
            /// </summary>
            /// <param name="tabCount">The number of tabs before the exported error sting..</param>
            public ErrorsBuilder(int tabCount)
            {
                // Negative tab counts are treated as zero so construction never fails on them.
                if (tabCount < 0)
                {
                    tabCount = 0;
                }

                for (int i = 0; i < tabCount; i++)
                {
                    // Prefix is built once here; each tab adds one level of indentation in the
                    // final log.
                    this.tabsPrefix += "\t";
                }
            }

            /// <summary>
            /// Gets the <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ErrorsBuilder.Errors"/> of the <see cref="WordWriterErrorCodes"/>.
            /// </summary>
            /// <value>The dictionary containing all the errors of the builder.</value>
            public Dictionary<WordWriterErrorCodes, List<string>> Errors
            {
                get { return this.errors; }
            }


            /// <summary>
            /// Adds an unkown error to the current <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ErrorsBuilder.Errors"/> list.
            /// </summary>
            /// <param name="errorString">The error string.</param>
            public virtual void AddError(string errorString)
            {
                this.AddError(WordWriterErrorCodes.Unknown, errorString);
            }
            
            /// <summary>Adds the error to the <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ErrorsBuilder.Errors"/> list made up of the
            /// WordWriterErrorCodes and the string error information passed as parameters.
            /// </summary>
            /// <param name="code">The WordWriterErrorCodes.</param>
            /// <param name="stringErrorInformation">The string error information.</param>
            public virtual void AddError(WordWriterErrorCodes code, string stringErrorInformation)
            {
                // Null messages are dropped silently, so the caller never learns the error was not
                // recorded.
                if (stringErrorInformation == null)
                {
                    return;
                }

                // A null list found under an existing key is replaced rather than appended to, so
                // AddError never throws on such an entry.
                if (errors.ContainsKey(code))
                {
                    if (errors[code] == null)
                    {
                        List<string> errorList = new List<string>();

                        errorList.Add(stringErrorInformation);

                        errors[code] = errorList;
                    }
                    else
                    {
                        errors[code].Add(stringErrorInformation);
                    }
                }
                else
                {
                    List<string> errorList = new List<string>();
                    errorList.Add(stringErrorInformation);

                    errors.Add(code, errorList);
                }
            }

            /// <summary>Checks if the error assosciated with the provided WordWriterErrorCode is contained in the
            /// <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ErrorsBuilder.Errors"/> list and contains valid information
            /// relative to it.
            /// </summary>
            /// <param name="code">The WordWriterErrorCode.</param>
            /// <param name="stringErrorInformation">The string error information.</param>
            /// <returns>True if the error is contained or false otherwise.</returns>
            public bool ContainsError(WordWriterErrorCodes code, string stringErrorInformation)
            {
                // A null message is reported as not contained even when the code has entries.
                if (this.errors.ContainsKey(code) == false || stringErrorInformation == null)
                {
                    return false;
                }
                else
                {
                    if (this.errors[code] == null)
                    {
                        return false;
                    }
                    else
                    {
                        return this.errors[code].Contains(stringErrorInformation);
                    }
                }
            }


            /// <summary>
            /// <para>Compiles all the gathered error strings in said containers to a displayble array of error strings. The error strings and error
            /// numbering built inside this class are uniformized to be used inside multiple errors per document build methods. The performance of
            /// this class methods are very low and it is recomended to use it only in the export logic and not inside loops.</para>
            /// </summary>
            /// <param name="startNumberingFrom">The <see cref="int"/> value from where the errors will be numbered.</param>
            /// <param name="numberingPrefix">The <see cref="string"/> value that will represent the prefix for the errors.</param>
            /// <returns>Array of strings of errors build and uniformized from the <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ErrorsBuilder.Errors"/> collections. </returns>
            /// <remarks><para>The numbering is continuous betwen the different error contained in the list and all the errors are returned in a list (array of <see cref="string"/>).</para></remarks>
            public virtual string[] CompileErrors(int startNumberingFrom, string numberingPrefix)
            {
                // A null prefix returns null, which the callers treat as no errors.
                if (numberingPrefix == null)
                {
                    return null;
                }

                List<string> errorList = new List<string>();

                int currentNumbering = startNumberingFrom;

                // Entries are numbered continuously across all codes, in the dictionary's key
                // order.
                foreach (WordWriterErrorCodes errorCode in errors.Keys)
                {
                    List<string> erorrInfo = errors[errorCode];

                    // A list stored as null for a code would throw here; AddError never stores
                    // null, but Errors exposes the dictionary for outside changes.
                    if (erorrInfo.Count > 0)
                    {
                        foreach (string error in erorrInfo)
                        {
                            // Builds lines such as tab + "2." + "1" + " " + text, giving "\t2.1
                            // text" for the first error of the second logged block.
                            errorList.Add(tabsPrefix + numberingPrefix + currentNumbering + SpaceCharacter + error);
                            currentNumbering++;
                        }
                    }
                }

                return errorList.ToArray();
            }
        }

        /// <summary>
        /// Represents an error gathering object for the export documetation process. To build a compile error string use the
        /// CompileErrors(int startNumberingFrom, string numberingPrefix) method.
        /// </summary>
        public class ExportedDocumentErrorsBuilder : ErrorsBuilder
        {
            // the file path of the exported document
            private readonly string exportedDocumentPath;
            /// <summary>The string header of the document sub document errors list. </summary>
            public readonly string ExportedDocumentErrorsPrefix;

            #region CONSTRUCTORS
            /// <summary>Initializes a new instance of the <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ExportedDocumentErrorsBuilder"/> class.</summary>
            /// <param name="exportDocumentPath">The string path of the documentation export file.</param>
            /// <param name="tabCount">The number of tabs before the exported error sting.</param>
            public ExportedDocumentErrorsBuilder(string exportDocumentPath, int tabCount)
                : base(tabCount)
            {
                this.exportedDocumentPath = exportDocumentPath;
                // The header is built at construction from the localized message, so it always
                // names the path given here.
                this.ExportedDocumentErrorsPrefix = DocumentationPlugin.Message.Format("ErrorBuilder.Header.ExportedDocument", exportDocumentPath);
            }
            #endregion


            #region PROPERTIES
            /// <summary> Gets the exported document path.</summary>
            public string ExportedDocumentPath
            {
                get { return exportedDocumentPath; }
            }
            #endregion


            #region ERROR ADDING
            /// <summary>Adds a wordApplication error to the Errors list.</summary>
            public void AddWordApplicationError()
            {
                string errorString = DocumentationPlugin.Message.GetString("ErrorBuilder.WordApplicationError");
                AddError(WordWriterErrorCodes.WordApplicationError, errorString);
            }

            /// <summary>Is called when the word template from which the exported document should have been created is missing</summary>
            /// <param name="templatePath"> The templatePath to which to make the error log refering to. </param>
            public void AddWordTemplateMissingError(string templatePath)
            {
                // Only the path is checked, not templatePath, so a null template path still
                // produces an entry.
                if (exportedDocumentPath == null)
                {
                    return;
                }
                string errorString = DocumentationPlugin.Message.Format("ErrorBuilder.TemplateMissing", templatePath);
                AddError(WordWriterErrorCodes.WordTemplateMissing, errorString);
            }

            /// <summary>Adds the wordDocumentFromTemplateError to the Errors list.</summary>
            /// <param name="templatePath">The templatePath from where the document export would not be created.</param>
            public void AddWordDocumentFromTemplateError(string templatePath)
            {
                if (exportedDocumentPath == null || templatePath == null)
                {
                    return;
                }
                string errorString = DocumentationPlugin.Message.Format("ErrorBuilder.WordDocumentFromTemplate", templatePath);
                AddError(WordWriterErrorCodes.WordDocumentFromTemplate, errorString);
            }

            /// <summary>Adds the wordDocumentFromDefaultTemplateError to the Errors list.</summary> 
            public void AddWordDocumentFromDefaultTemplateError()
            {
                if (exportedDocumentPath == null)
                {
                    return;
                }

                string errorString = DocumentationPlugin.Message.GetString("ErrorBuilder.NewDocumentFromDefaultTemplateError");
                AddError(WordWriterErrorCodes.WordDocumentFromDefaultTemplate, errorString);
            }

            /// <summary>Adds the save export document error to the Errors list.</summary>
            public void AddSaveExportDocumentError()
            {
                if (exportedDocumentPath == null)
                {
                    return;
                }
                string errorString = DocumentationPlugin.Message.Format("ErrorBuilder.SaveExportedDocumentError", exportedDocumentPath);
                AddError(WordWriterErrorCodes.SaveExportedDocumentError, errorString);
            }
            #endregion


        }

        /// <summary>
        /// Represents an error gathering object for the export template process. To build a compile error string use the
        /// CompileErrors(int startNumberingFrom, string numberingPrefix) method.
        /// </summary>
        public class TemplateErrorsBuilder : ErrorsBuilder
        {

            #region FIELDS

            /// <summary>The header of the exported document template errors list.</summary>
            public readonly string TemplateErrorsPrefix;
            // the file path of the exported document template
            private readonly string templatePath;
            #endregion


            #region CONSTRUCTORS
            /// <summary>Initializes a new instance of the <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.TemplateErrorsBuilder"/> class.</summary>
            /// <param name="templatePath">The string path of the template document.</param>
            /// <param name="tabCount">The number of tabs before the exported error sting.</param>
            public TemplateErrorsBuilder(string templatePath, int tabCount)
                : base(tabCount)
            {
                this.templatePath = templatePath;
                TemplateErrorsPrefix = DocumentationPlugin.Message.Format("ErrorBuilder.Header.Template", templatePath);
            }
            #endregion


            #region PROPERTIES
            /// <summary>Gets the template path.</summary>
            public string  TemplatePath
            {

                get { return templatePath; }
            }
            #endregion

        }

        /// <summary>
        /// Represents an error gathering object for the export a documentation section process. To build a compile error string use the
        /// CompileErrors(int startNumberingFrom, string numberingPrefix) method.
        /// </summary>
        public class SectionErrorsBuilder : ErrorsBuilder
        {
            
            #region FIELDS
            /// <summary>The header of the section.</summary>
            public readonly string SectionErrorsPrefix;
            /// <summary>The DocumentationSection with which the builder is associated with.</summary>
            private readonly DocumentationSection section;
            #endregion


            #region CONSTRUCTORS
            /// <summary>Initializes a new instance of the <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.SectionErrorsBuilder"/> class.</summary>
            /// <param name="section">A <see cref="DocumentationSection"/> object.</param>
            /// <param name="tabCount">The number of tabs before the exported error sting.</param>
            public SectionErrorsBuilder(DocumentationSection section, int tabCount)
                : base(tabCount)
            {
                this.section = section;
                // Reads section.Name here, so a null section throws during construction even
                // though the add methods check for null later.
                SectionErrorsPrefix = DocumentationPlugin.Message.Format("ErrorBuilder.Header.SectionErrors", section.Name, DocumentationFileManager.GetDocumentationElementPath(section));
            }
            #endregion
            
            
            #region PROPERTIES
            /// <summary>Gets the <see cref="DocumentationSection"/> reference.</summary>
            public DocumentationSection Section
            {
                
                get { return section; }
            }
            #endregion


            #region ERROR ADDING

            /// <summary>Adds the section not exported error to the Errors list.</summary>
            public void AddSectionNotExportedError()
            {
                if (section == null)
                {
                    return;
                }

                string errorString = DocumentationPlugin.Message.GetString("ErrorBuilder.SectionNotExported");
                AddError(WordWriterErrorCodes.SectionNotExported, errorString);
            }

            /// <summary>Adds the problems exporting section error to the Errors list.</summary>
            public void AddProblemsExportingSectionError()
            {
                if (section == null)
                {
                    return;
                }
                string errorString = DocumentationPlugin.Message.GetString("ErrorBuilder.ProblemsExportingSection");
                AddError(WordWriterErrorCodes.ProblemsExportingSection, errorString);
            }
            #endregion
        }

        /// <summary>
        /// Represents an error gathering object for the export a documentation document and image link process. To build a compile error string use the
        /// CompileErrors(int startNumberingFrom, string numberingPrefix) method.
        /// </summary>
        public class DocumentLinkErrorsBuilder : ErrorsBuilder
        {

            #region FIELDS
            /// <summary>The header of the document link.</summary>
            public string DocumentLinkErrorsPrefix;
            /// <summary>The DocumentationLink with which the builder is associated with.</summary>
            private readonly DocumentationLink documentLink;
            #endregion


            #region CONSTRUCTORS
            /// <summary>Initializes a new instance of the <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.DocumentLinkErrorsBuilder"/> class.</summary>
            /// <param name="documentLink">A <see cref="DocumentationLink"/> object containing a document link.</param>
            /// <param name="tabCount">The number of tabs before the exported error sting.</param>
            public DocumentLinkErrorsBuilder(DocumentationLink documentLink, int tabCount)
                : base(tabCount)
            {
                this.documentLink = documentLink;
                // Reads documentLink.Name, so a null link throws here; SetDocumentLink filters
                // null before constructing.
                this.DocumentLinkErrorsPrefix = DocumentationPlugin.Message.Format("ErrorBuilder.Header.DocumentLinkErrors", documentLink.Name, DocumentationFileManager.GetDocumentationElementPath(documentLink));
            }

            #endregion


            #region PROPERTIES
            /// <summary>Gets the <see cref="DocumentationLink"/>.</summary>
            public DocumentationLink DocumentLink
            {
                get { return documentLink; }
            }
            #endregion


            #region ERROR ADDING

            /// <summary>Adds to the error list a DocumentLink file missing error.</summary>
            public void AddDocumentFileMissingError()
            {
                if (documentLink == null)
                {
                    return;
                }
                string errorString = DocumentationPlugin.Message.Format("ErrorBuilder.DocumentLinkFileMissing", documentLink.Path.ToOSString());
                AddError(WordWriterErrorCodes.DocumentLinkFileMissing, errorString);
            }

            /// <summary>Adds to the error list a DocumentLink problem exporting document link error code.</summary>
            public void AddProblemsExportingDocumentLinkError()
            {
                if (documentLink == null)
                {
                    return;
                }

                string errorString = DocumentationPlugin.Message.GetString("ErrorBuilder.ProblemsExportingDocumentLink");
                AddError(WordWriterErrorCodes.ProblemsExportingDocumentLink, errorString);
            }
            #endregion


        }

        /// <summary>
        /// Represents an error gathering object for the export a documentation image link. To build a compile error string use the
        /// CompileErrors(int startNumberingFrom, string numberingPrefix) method.
        /// </summary>
        public class ImageLinkErrorsBuilder : ErrorsBuilder
        {

            #region FIELDS

            /// <summary>The header of the image link.</summary>
            public readonly string ImageErrorsPrefix;
            /// <summary>The DocumentationLink with which the builder is associated with.</summary>
            private readonly DocumentationLink imageLink;
            #endregion


            #region CONSTRUCTORS
            /// <summary>Initializes a new instance of the <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ImageLinkErrorsBuilder"/> class.</summary>
            /// <param name="imageLink">A <see cref="DocumentationLink"/> object containing an image link.</param>
            /// <param name="tabCount">The number of tabs before the exported error sting.</param>
            public ImageLinkErrorsBuilder(DocumentationLink imageLink, int tabCount)
                : base(tabCount)
            {
                this.imageLink = imageLink;
                // Reads imageLink.Name, so a null link throws here; SetImageLink filters null
                // before constructing.
                ImageErrorsPrefix = DocumentationPlugin.Message.Format("ErrorBuilder.Header.ImageLink", imageLink.Name, DocumentationFileManager.GetDocumentationElementPath(imageLink));
            }

            #endregion


            #region PROPERTIES
            /// <summary>Gets the <see cref="DocumentationLink"/>.</summary>
            public DocumentationLink ImageLink
            {
                get { return imageLink; }
            }
            #endregion


            #region ERROR ADDING
            /// <summary>Adds to the error list a ImageLink file missing error.</summary>
            public void AddImageFileMissingError()
            {
                if (imageLink == null)
                {
                    return;
                }
                string errorString = DocumentationPlugin.Message.Format("ErrorBuilder.ImageLinkFileMissing", imageLink.Path.ToOSString());
                AddError(WordWriterErrorCodes.ImageFileMissing, errorString);
            }

            /// <summary>Adds to the error list an ImageLink problem exporting image link error code.</summary>
            public void AddProblemsExportingImageError()
            {
                if (imageLink == null)
                {
                    return;
                }

                string errorString = DocumentationPlugin.Message.GetString("ErrorBuilder.ProblemsExportingImageLink");
                AddError(WordWriterErrorCodes.ProblemsExportingImageLink, errorString);
            }
            #endregion


        }

        /// <summary>
        /// Represents an error gathering object for the documentation project data process. To build a compile error string use the
        /// CompileErrors(int startNumberingFrom, string numberingPrefix) method.
        /// </summary>
        public class ProjectDataErrorsBuilder : ErrorsBuilder
        {

            #region FIELDS
            /// <summary>The header of the project data /doclet errors list.</summary>
            public string ProjectDataErrorsPrefix;
            /// <summary>The DocumentProjectData with which the builder is associated with.</summary>
            private readonly DocumentationProjectData projectData;
            #endregion


            #region CONSTRUCTORS
            /// <summary>Initializes a new instance of the <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ProjectDataErrorsBuilder"/> class.</summary>
            /// <param name="projectData">A <see cref="DocumentationProjectData"/> object that is the source of the project data to be exported.</param>
            /// <param name="tabCount">The number of tabs before the exported error sting.</param>
            public ProjectDataErrorsBuilder(DocumentationProjectData projectData, int tabCount)
                : base(tabCount)
            {
                this.projectData = projectData;
                // Reads projectData.Name, so a null value throws here; SetProjectData filters null
                // before constructing.
                this.ProjectDataErrorsPrefix = DocumentationPlugin.Message.Format("ErrorBuilder.Header.ProjectData", projectData.Name, DocumentationFileManager.GetDocumentationElementPath(projectData));
            }

            #endregion


            #region PROPERTIES
            /// <summary>Gets the <see cref="DocumentationProjectData"/>.</summary>
            public DocumentationProjectData ProjectData
            {
                get { return projectData; }
            }
            #endregion


            #region ERROR ADDING
            
            /// <summary>Adds to the error list a projectData mapping file not found error.</summary>
            /// <param name="mappingFileId"> The mapping file id. </param>
            public void AddMappingFileNotFoundError(string mappingFileId)
            {
                if (projectData == null || mappingFileId == null)
                {
                    return;
                }
                string errorString = DocumentationPlugin.Message.Format("ErrorBuilder.MappingFileNotFound", mappingFileId);
                AddError(WordWriterErrorCodes.MappingFileNotFound, errorString);
            }

            /// <summary>Adds to the error list a projectData type not recognized error.</summary>
            /// <param name="type">The not recognised type</param>
            public void AddTypeNotRecognizedError(Type type)
            {
                if (this.projectData == null || type == null)
                {
                    return;
                }

                string errorString = DocumentationPlugin.Message.Format("ErrorBuilder.TypeNotRecognized", type.ToString());
                AddError(WordWriterErrorCodes.TypeNotRecognized, errorString);
            }

            /// <summary>Adds to the error list a invalid mapping error.</summary>
            /// <param name="mappingType"> The string representing the unrecognized type mapping string.</param>
            public void AddInvalidMappingError(string mappingType)
            {
                if (projectData == null || mappingType == null)
                {
                    return;
                }
                string errorString = DocumentationPlugin.Message.Format("ErrorBuilder.InvalidMappingError", mappingType);
                AddError(WordWriterErrorCodes.InvalidMappingError, errorString);
            }

            /// <summary>Adds to the error list a doclet not found on disk error.</summary>
            /// <param name="docletPath">The missing doclet path</param>
            public void AddDocletNotFoundError(string docletPath)
            {
                if (projectData == null || docletPath == null)
                {
                    return;
                }

                string errorString = DocumentationPlugin.Message.Format("ErrorBuilder.DocletNotFoundOnDisk", docletPath);
                AddError(WordWriterErrorCodes.DocletNotFound, errorString);
            }

            /// <summary>Adds to the error list a problem exporting projectData error.</summary>
            public void AddProblemsExportingProjectDataError()
            {
                if (projectData == null)
                {
                    return;
                }

                string errorString = DocumentationPlugin.Message.GetString("ErrorBuilder.ProblemsExportingProjectData");
                AddError(WordWriterErrorCodes.ProblemsExportingProjectData, errorString);
            }
            #endregion


        }

        /// <summary>
        /// Represents an error gathering object for the documentation variable replacement process. To build a compile error string use the
        /// CompileErrors(int startNumberingFrom, string numberingPrefix) method.
        /// </summary>
        public class ReplaceVariablesErrorsBuilder : ErrorsBuilder
        {

            #region FIELDS
            // header errors
            private static readonly string VariableValuesNotFoundErrorsPrefix = DocumentationPlugin.Message.GetString("ErrorBuilder.Header.VariableValuesNotFound");
            private static readonly string ImportAttachedDocumentsContentErrorPrefix = DocumentationPlugin.Message.GetString("ErrorBuilder.Header.ImportAttachedDocumentsContent");
            private static readonly string CreateLinksForAttachedDocumentsErrorsPrefix = DocumentationPlugin.Message.GetString("ErrorBuilder.Header.CreateLinksForAttachedDocuments");
            // the ListSeparator associated with the system language
            private static readonly string ListSeparator = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator + " ";
            #endregion


            #region CONSTRUCTORS
            /// <summary>Initializes a new instance of the <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ReplaceVariablesErrorsBuilder"/> class.</summary>
            /// <param name="tabCount">The number of tabs before the exported error sting.</param>
            public ReplaceVariablesErrorsBuilder(int tabCount)
                : base(tabCount)
            {
            }
            #endregion


            #region ERROR ADDING

            /// <summary>Adds to the error list a variable value not found error with the variableName supplied.</summary>
            /// <param name="variableName">The name of the variable whose value was not found.</param>
            public void AddVariableValueNotFoundError(string variableName)
            {
                if (variableName == null)
                {
                    return;
                }

                // Duplicate variable names are ignored so the combined line lists each missing
                // variable once; attached document paths below are not deduplicated.
                if (!ContainsError(WordWriterErrorCodes.VariableValueNotFound, variableName))
                {
                    AddError(WordWriterErrorCodes.VariableValueNotFound, variableName);
                }
            }

            /// <summary>Adds to the error list a can not import attached document error with the attached document path supplied.</summary>
            /// <param name="attachedDocumentPath">The attached document path.</param>
            public void AddCanNotImportAttachedDocumentError(string attachedDocumentPath)
            {
                if (attachedDocumentPath == null)
                {
                    return;
                }
                AddError(WordWriterErrorCodes.CanNotImportAttachedDocument, attachedDocumentPath);
            }

            /// <summary>Adds to the error list a can not create link for attached document error with the attached document path supplied.</summary>
            /// <param name="attachedDocumentPath">The attached document path.</param>
            public void AddCanNotCreateLinkForAttachedDocumentError(string attachedDocumentPath)
            {
                if (attachedDocumentPath == null)
                {
                    return;
                }
                AddError(WordWriterErrorCodes.CanNotCreateLinkForAttachedDocument, attachedDocumentPath);
            }

            /// <summary>Adds to the error list an error that some variables were not replace in the document gave as parameter.</summary>
            /// <param name="documentName">The document name.</param>
            public void AddVariablesNotReplacedInDocumentError(string documentName)
            {
                if (documentName == null)
                {
                    return;
                }
                string errorString = DocumentationPlugin.Message.Format("ErrorBuilder.VariableNotReplacedInDocument", documentName);
                AddError(WordWriterErrorCodes.VariablesNotReplacedInDocument, errorString);
            }

            /// <summary>Adds to the error list a error on cyclic variable referency.</summary>
            /// <param name="replaceVariablesMaxCount">The maximum number of replacement tries for replace variables.</param>
            public void AddVariablesCyclicReferencesError(int replaceVariablesMaxCount)
            {
                // The count is shown as a number in the message; no range is checked.
                string errorString = DocumentationPlugin.Message.Format("ErrorBuilder.CyclicVariableReference", replaceVariablesMaxCount.ToString());
                AddError(WordWriterErrorCodes.CyclicVariablesReference, errorString);
            }
            #endregion


            #region ERROR COMPILING
            /// <summary>Description inherited.</summary>
            public override string[] CompileErrors(int startNumberingFrom, string numberingPrefix)
            {
                if (this.errors == null)
                {
                    return null;
                }

                if (numberingPrefix == null)
                {
                    return null;
                }

                List<string> errorList = new List<string>();

                StringBuilder currentErrorString = new StringBuilder();

                int currentNumbering = startNumberingFrom;

                // Dictionary key order decides the order of the groups in the log, which for a
                // dictionary with only additions follows first insertion of each code.
                foreach (WordWriterErrorCodes errorCode in this.errors.Keys)
                {
                    if (errorCode == WordWriterErrorCodes.VariableValueNotFound)
                    {
                        List<string> variablesNotInitializedList = this.errors[WordWriterErrorCodes.VariableValueNotFound];

                        if (variablesNotInitializedList != null && variablesNotInitializedList.Count > 0)
                        {
                            currentErrorString.Append(VariableValuesNotFoundErrorsPrefix);

                            foreach (string variable in variablesNotInitializedList)
                            {
                                // Every item, including the last, is followed by the list
                                // separator, so the line ends with the separator.
                                currentErrorString.Append(variable).Append(ListSeparator);
                            }

                            // All missing variables collapse into one numbered line under one
                            // header, rather than one line each.
                            errorList.Add(tabsPrefix + numberingPrefix + currentNumbering + SpaceCharacter + currentErrorString);
                            currentNumbering++;

                            // The shared builder is cleared after each group so the next group's
                            // header does not carry the previous text.
                            currentErrorString.Remove(0, currentErrorString.Length);
                        }
                    }
                    else if (errorCode == WordWriterErrorCodes.CanNotCreateLinkForAttachedDocument)
                    {
                        List<string> canNotCreateLinkForAttachedDocumentList = this.errors[WordWriterErrorCodes.CanNotCreateLinkForAttachedDocument];

                        if (canNotCreateLinkForAttachedDocumentList != null && canNotCreateLinkForAttachedDocumentList.Count > 0)
                        {
                            currentErrorString.Append(CreateLinksForAttachedDocumentsErrorsPrefix);

                            foreach (string attachedDocument in canNotCreateLinkForAttachedDocumentList)
                            {
                                currentErrorString.Append(attachedDocument).Append(ListSeparator);
                            }

                            errorList.Add(tabsPrefix + numberingPrefix + currentNumbering + SpaceCharacter + currentErrorString);
                            currentNumbering++;

                            currentErrorString.Remove(0, currentErrorString.Length);
                        }
                    }
                    else if (errorCode == WordWriterErrorCodes.CanNotImportAttachedDocument)
                    {
                        List<string> canNotImportAttachedDocumentList = this.errors[WordWriterErrorCodes.CanNotImportAttachedDocument];

                        if (canNotImportAttachedDocumentList != null && canNotImportAttachedDocumentList.Count > 0)
                        {
                            currentErrorString.Append(ImportAttachedDocumentsContentErrorPrefix);

                            foreach (string attachedDocument in canNotImportAttachedDocumentList)
                            {
                                currentErrorString.Append(attachedDocument).Append(ListSeparator);
                            }

                            errorList.Add(tabsPrefix + numberingPrefix + currentNumbering + SpaceCharacter + currentErrorString);
                            currentNumbering++;

                            currentErrorString.Remove(0, currentErrorString.Length);
                        }
                    }
                    else
                    {
                        List<string> errorStringList = this.errors[errorCode];

                        if (errorStringList != null && errorStringList.Count > 0)
                        {
                            foreach (string errorString in errorStringList)
                            {
                                errorList.Add(tabsPrefix + numberingPrefix + currentNumbering + SpaceCharacter + errorString);
                                currentNumbering++;
                            }
                        }
                    }
                }

                return errorList.ToArray();
            }
            #endregion

        }

        /// <summary>
        /// Represents an error gathering object for the documentation changing headings styles process. To build a compile error string use the
        /// CompileErrors(int startNumberingFrom, string numberingPrefix) method.
        /// </summary>
        public class ChangeStyleHeadingsErrorsBuilder : ErrorsBuilder
        {

            #region CONSTRUCTORS
            /// <summary>Initializes a new instance of the <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.ChangeStyleHeadingsErrorsBuilder"/> class.</summary>
            /// <param name="tabCount">The number of tabs before the exported error sting.</param>
            public ChangeStyleHeadingsErrorsBuilder(int tabCount)
                : base(tabCount)
            {
            }
            #endregion


            #region ERROR ADDING
            /// <summary>Adds to the error list a change style headings error.</summary>
            public void AddChangeStyleHeadingProblemsError()
            {
                string errorString = DocumentationPlugin.Message.GetString("ErrorBuilder.ChangingStylesHeadingsProblems");
                AddError(WordWriterErrorCodes.ChangeStyleHeadingProblems, errorString);
            }
            #endregion


            #region ERROR COMPILING
            /// <summary>Description inherited.</summary>
            public override string[] CompileErrors(int startNumberingFrom, string numberingPrefix)
            {
                if (this.errors == null)
                {
                    return null;
                }

                List<string> errorList = new List<string>();

                List<string> errorStringList;
                string changeStylesErrorString = string.Empty;

                bool containsValue = this.errors.TryGetValue(WordWriterErrorCodes.ChangeStyleHeadingProblems, out errorStringList);

                // Only the first recorded change style error is reported, no matter how many were
                // added, so the builder contributes at most one numbered entry.
                if (containsValue && errorStringList != null && errorStringList.Count > 0)
                {
                    // the error are numbered in order to follow the tree-like structure of the error building
                    int currentNumbering = startNumberingFrom;
                    changeStylesErrorString = errorStringList[0];

                    errorList.Add(tabsPrefix + numberingPrefix + currentNumbering + SpaceCharacter + changeStylesErrorString);
                }

                // Always returns an array, empty when there is no change style error, so callers
                // can rely on Length instead of a null check after the errors null check.
                return errorList.ToArray();
            }
            #endregion


        }

        /// <summary>
        /// Represents an error gathering object for the documentation doclet process. To build a compile error string use the
        /// CompileErrors(int startNumberingFrom, string numberingPrefix) method.
        /// </summary>
        public class DocletsErrorsBuilder : ErrorsBuilder
        {

            #region FIELDS
            readonly WordWriterErrorBuilder wordWriterBuilder;
            WordWriterErrorBuilder.ErrorsBuilder currentDocletErrorsBuilder;
            readonly List<DocletErrorsSuiteBuilder> docletErrorList = new List<DocletErrorsSuiteBuilder>();
            private readonly string NewLineSeparator = System.Environment.NewLine;
            #endregion


            #region CONSTRUCTORS

            /// <summary>Initializes a new instance of the <see cref="IXTADOR.AM.Core.Documentation.WordWriterErrorBuilder.DocletsErrorsBuilder"/> class.</summary>
            /// <param name="wordWriterBuilder">A parent WordWriterErrorBuilder.</param>
            /// <param name="tabCount">The number of tabs before the exported error sting.</param>
            public DocletsErrorsBuilder(WordWriterErrorBuilder wordWriterBuilder, int tabCount) : base(tabCount)
            {
                this.wordWriterBuilder = wordWriterBuilder;
            }
            #endregion


            #region ERROR COMPILING
            /// <summary>Description inherited.</summary>
            public override string[] CompileErrors(int startNumberingFrom, string numberingPrefix)
            {
                if (this.errors == null)
                {
                    return null;
                }

                // the doclet execution errors are induced by the previously added doclet errors 
                if (this.docletErrorList != null && this.docletErrorList.Count > 0)
                {
                    // x counts only suites that produced output, so a suite with no errors does
                    // not consume a number; with prefix "3." and start 1, the first two non-empty
                    // suites get "3.1." and "3.2." as their sub-prefix even if an empty suite sat
                    // between them.
                    int x = 0;
                    foreach (DocletErrorsSuiteBuilder docletErrors in this.docletErrorList)
                    {
                        string compilingPrefix = numberingPrefix + (startNumberingFrom + x) + NumberingSeparator;
                        string docletError = docletErrors.CompileDocletErrors(compilingPrefix);

                        if (docletError != null)
                        {
                            // Compiled suite text is stored back into this builder's own Errors
                            // under DocletError, so each call to CompileErrors appends the suites
                            // again; calling it twice on the same instance duplicates every doclet
                            // entry.
                            this.AddError(WordWriterErrorCodes.DocletError, docletError);
                            x++;
                        }
                    }
                }

                // All the doclet process errors are to be grouped into a unique string for now...
                List<string> errorLists = new List<string>();

                List<string> errorStringList;
                StringBuilder errorString = new StringBuilder();

                bool containsValue = this.errors.TryGetValue(WordWriterErrorCodes.DocletError, out errorStringList);

                if (containsValue && errorStringList != null && errorStringList.Count > 0)
                {
                    // the error are numbered in order to follow the tree-like structure of the error building
                    int currentNumbering = startNumberingFrom;

                    foreach (string error in errorStringList)
                    {
                        // Each doclet entry ends with a new line and all entries are joined into
                        // one string, so the whole doclet block counts as a single element of the
                        // returned array even when it holds several numbered entries.
                        errorString.Append(tabsPrefix + numberingPrefix + currentNumbering + SpaceCharacter).Append(error).Append(NewLineSeparator);
                        currentNumbering++;
                    }

                    errorLists.Add(errorString.ToString());
                    errorString.Remove(0, errorString.Length);
                }

                // Returns an empty array rather than null when no suite produced errors, which the
                // caller treats the same as "nothing to log".
                return errorLists.ToArray();
            }

            /// <summary> Sets the current Doclet in order to compile buildable errors dureing it's execution. </summary>
            /// <param name="docletPath"> The doclet path </param>
            /// <param name="projectObject"> The project object to which the doclet belongs </param>
            public void SetDoclet(string docletPath, object projectObject)
            {
                // A null path or project object registers no suite, so errors raised afterwards
                // keep going to whichever builders the parent held before.
                if (docletPath == null || projectObject == null)
                {
                    return;
                }
                
                string docletSubPath = null;
                
                if (GalleryRoot.DocletsFolder != null && GalleryRoot.DocletsFolder.Location != null)
                {
                    // Shortens the doclet path relative to the gallery doclets folder when that
                    // folder is known; otherwise the full path is used in the header.
                    docletSubPath = new Core.Runtime.Path(docletPath).RelativeTo(GalleryRoot.DocletsFolder.Location).ToOSString();
                }

                string docletErrorPrefix = DocumentationPlugin.Message.Format("ErrorBuilder.Header.DocletErrors", DocumentationFileManager.GetProjectObjectPath(projectObject), docletSubPath != null ? docletSubPath : docletPath);
                // Tab count 2 indents doclet entries one level deeper than the project data
                // entries, which are built with tab count 1.
                currentDocletErrorsBuilder = new ErrorsBuilder(2);
                // Replaces the parent's shared replace variable and change style builders, so from
                // here on any code writing through the parent's properties records into this
                // doclet's suite; the previous builders stay reachable only through earlier
                // suites.
                this.wordWriterBuilder.ReplaceVariableBuilder = new ReplaceVariablesErrorsBuilder(2);
                this.wordWriterBuilder.ChangeStylesHeadingBuilder = new ChangeStyleHeadingsErrorsBuilder(2);
                // The suite holds the same instances the parent now exposes, which is how errors
                // added during doclet execution reach CompileDocletErrors later.
                DocletErrorsSuiteBuilder currentDocletErrors = new DocletErrorsSuiteBuilder(currentDocletErrorsBuilder, wordWriterBuilder.ReplaceVariableBuilder, wordWriterBuilder.ChangeStylesHeadingBuilder, docletErrorPrefix);

                docletErrorList.Add(currentDocletErrors);
            }
            #endregion



        }

        /// <summary> Helper class grouping the various error builders used during the execution of the Doclet documentation processing.
        /// Used to build the compilable string representing the doclet error log.</summary>
        public class DocletErrorsSuiteBuilder
        {
            /// <summary> The error builder gathering the errors of a specific documentation doclet </summary>
            public ErrorsBuilder DocletSpecificErrorBuilder;
            /// <summary> The error builder gathering the replace variables errors during a specific documentation doclet processing </summary>
            public ReplaceVariablesErrorsBuilder ReplaceVariablesErrorsBuilder;
            /// <summary> The error builder gathering the change heading styles errors during a specific documentation doclet processing </summary>
            public ChangeStyleHeadingsErrorsBuilder ChangeStyleHeadingsErrorsBuilder;
            // the prefix header of the doclet errors log string
            private readonly string DocletErrorsPrefix;
            private readonly string NewLineSeparator = System.Environment.NewLine;


            /// <summary> Constructs a Doclet error log compile builder.</summary>
            /// <param name="docletSpecificErrorBuilder"> The doclet specific error builder. </param>
            /// <param name="replaceVariablesErrorsBuilder"> The replace variables specific error builder. </param>
            /// <param name="changeStyleHeadingsErrorsBuilder"> The change stylle headings specific error builder </param>
            /// <param name="docletErrorsPrefix"> The doclet error prefix. </param>
            public DocletErrorsSuiteBuilder(ErrorsBuilder docletSpecificErrorBuilder, ReplaceVariablesErrorsBuilder replaceVariablesErrorsBuilder, ChangeStyleHeadingsErrorsBuilder changeStyleHeadingsErrorsBuilder, string docletErrorsPrefix)
            {
                this.DocletSpecificErrorBuilder = docletSpecificErrorBuilder;
                this.ReplaceVariablesErrorsBuilder = replaceVariablesErrorsBuilder;
                this.ChangeStyleHeadingsErrorsBuilder = changeStyleHeadingsErrorsBuilder;
                DocletErrorsPrefix = docletErrorsPrefix;
            }

            /// <summary>
            /// Compiles all the docelt errors from different sources.The error class members are initialized
            /// each time the errors import mechanism is called. The error string membersare built upon each call of this method
            /// </summary>
            /// <param name="numberingPrefix">The prefix used for numbering the doclet errors.</param>
            /// <returns> A string representing the task error log </returns>
            public string CompileDocletErrors(string numberingPrefix)
            {
                // The doclet specific builder is only checked for null; its own errors are never
                // compiled into the result, only replace variable and change style errors are.
                if (this.DocletSpecificErrorBuilder == null)
                {
                    return null;
                }

                StringBuilder errorString = new StringBuilder();

                //Continuos numbering
                int currentNumberingValue = 1;

                if (this.ReplaceVariablesErrorsBuilder != null)
                {
                    string[] replaceVariableValuesErrorStrings = this.ReplaceVariablesErrorsBuilder.CompileErrors(currentNumberingValue, numberingPrefix);

                    if (replaceVariableValuesErrorStrings != null && replaceVariableValuesErrorStrings.Length > 0)
                    {
                        if (errorString.Length == 0)
                        {
                            //add the prefix (the prefix containing the exported document path)
                            errorString.Append(this.DocletErrorsPrefix);
                        }

                        //add the errors
                        for (int i = 0, l = replaceVariableValuesErrorStrings.Length; i < l; i++)
                        {
                            errorString.Append(NewLineSeparator).Append(replaceVariableValuesErrorStrings[i]);
                        }

                        // Advances the counter so change style entries continue after replace
                        // variable entries, for example two variable entries numbered 1 and 2 put
                        // the style entry at 3.
                        currentNumberingValue += replaceVariableValuesErrorStrings.Length;

                    }
                }

                if (this.ChangeStyleHeadingsErrorsBuilder != null)
                {
                    string[] changeStylesHeadingsErrorStrings = this.ChangeStyleHeadingsErrorsBuilder.CompileErrors(currentNumberingValue, numberingPrefix);

                    if (changeStylesHeadingsErrorStrings != null && changeStylesHeadingsErrorStrings.Length > 0)
                    {
                        if (errorString.Length == 0)
                        {
                            //add the prefix (the prefix containing the exported document path)
                            errorString.Append(this.DocletErrorsPrefix);
                        }

                        //add the errors
                        for (int i = 0, l = changeStylesHeadingsErrorStrings.Length; i < l; i++)
                        {
                            errorString.Append(NewLineSeparator).Append(changeStylesHeadingsErrorStrings[i]);
                        }

                        currentNumberingValue += changeStylesHeadingsErrorStrings.Length;

                    }

                }

                // check if there are really errors to return
                if (errorString.Length <= 0)
                {
                    //if not error was added let us return null
                    return null;
                }

                // Null means nothing to log for this doclet; the caller then skips it without
                // consuming a number.
                return errorString.ToString();
            }
        }

        #endregion


    }
}
