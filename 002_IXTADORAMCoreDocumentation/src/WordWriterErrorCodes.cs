/*
 * Lists the kinds of failure the Word writer can report, with Unknown as 0. Later members take
 * implicit values 1 to 24 in order, so inserting a member shifts all those after it. Names shared
 * with ErrorCodes carry different numbers, such as WordApplicationError, which is 7 here and 1
 * there.
 */
namespace IXTADOR.AM.Core.Documentation
{
    public enum WordWriterErrorCodes
    {
        Unknown = 0,
        DocletError,
        VariableValueNotFound,
        CanNotImportAttachedDocument,
        CanNotCreateLinkForAttachedDocument,
        VariablesNotReplaced,
        ChangeStyleHeadingProblems,
        WordApplicationError,
        WordTemplateMissing,
        WordDocumentFromTemplate,
        WordDocumentFromDefaultTemplate,
        SectionNotExported,
        DocumentLinkFileMissing,
        ProblemsExportingDocumentLink,
        ImageFileMissing,
        ProblemsExportingImageLink,
        MappingFileNotFound,
        TypeNotRecognized,
        DocletNotFound,
        VariablesNotReplacedInDocument,
        SaveExportedDocumentError,
        ProblemsExportingSection,
        InvalidMappingError,
        ProblemsExportingProjectData,
        CyclicVariablesReference
    }
}
