// Stand-in for the Microsoft Word interop (Microsoft.Office.Interop.Word): the Wd* enumerations,
// with the members the plug-ins pass.
namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Each enum here has only some of the members of Word's enumeration of the same name.
    /// </summary>
    public enum WdUnits { wdCharacter = 1, wdParagraph = 4 }
    public enum WdGoToItem { wdGoToHeading = 11 }
    public enum WdOutlineLevel { wdOutlineLevelBodyText = 10 }
    public enum WdSaveFormat { wdFormatDocument = 0, wdFormatTemplate = 1, wdFormatRTF = 6 }
    public enum WdRecoveryType { wdPasteDefault = 0, wdListCombineWithExistingList = 24 }
    public enum WdBuiltinStyle
    {
        wdStyleNormal = -1, wdStyleHeading1 = -2, wdStyleHeading2 = -3, wdStyleHeading3 = -4,
        wdStyleHeading4 = -5, wdStyleHeading5 = -6, wdStyleHeading6 = -7, wdStyleHeading7 = -8,
        wdStyleHeading8 = -9, wdStyleHeading9 = -10, wdStyleFootnoteReference = -39
    }
    public enum WdCollapseDirection { wdCollapseEnd = 0, wdCollapseStart = 1 }
    public enum WdFindWrap { wdFindStop = 0 }
    public enum WdReplace { wdReplaceNone = 0, wdReplaceOne = 1, wdReplaceAll = 2 }
    public enum WdOriginalFormat { wdOriginalDocumentFormat = 1 }
    public enum WdSaveOptions { wdDoNotSaveChanges = 0, wdSaveChanges = -1 }
    public enum WdBreakType { wdSectionBreakContinuous = 3, wdLineBreak = 6, wdPageBreak = 7 }
    public enum WdNewDocumentType { wdNewBlankDocument = 0 }
}
