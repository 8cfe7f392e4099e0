/*
 * Names numbered failure kinds for Word document import and export, section and image export,
 * variable replacement and project data mapping. Each member has an explicit value from 1 to 25,
 * so reordering members keeps their numbers. No member has the value 0, which is the default value
 * of the enum.
 */
using IXTADOR.AM.Core.Resources;

namespace IXTADOR.AM.Core.Documentation
{
    public enum ErrorCodes
    {
        WordApplicationError = 1,
        WordDocumentError = 2,
        WordDocumentCouldNotSave = 3,
        WordTemplateMissing = 4,
        SectionNotExportedError = 5,
        ReplaceVariablesInSectionProblems = 6,
        VariablesNotReplacedInDocument = 7,
        ChangeStyleHeadingInDocumentProblems = 8,
        ChangeStyleHeadingInSectionProblems = 9,
        ProblemsExportingSection = 10,
        ProblemExportingImage = 11,
        ImageFileMissing = 12,
        DocumentFileMissing = 13,
        ProblemsExportingDocument = 14,
        VariableValueNotFound = 15,
        VariableValueNotFoundInSection = 16,
        ProjectDataMappingFileNotFound = 17,
        ProjectDataDocletNotFound = 18,
        VariableValueNotFoundInDoclet = 19,
        ReplaceVariablesInDocletProblems = 20,
        ProblemsExportingProjectData = 21,
        ProjectDataMappingNotFound = 22,
        ProjectDataTypeNotRecognized = 23,
        CanNotImportAttachedDocument = 24,
        CanNotCreateLinkForAttachedDocument = 25,
    }
}
