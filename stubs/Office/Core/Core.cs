// Stand-in for the Microsoft Office core library (Microsoft.Office.Core, office.dll): the two
// enumerations the Excel report code passes.
namespace Microsoft.Office.Core
{
    public enum MsoTriState { msoTrue = -1 }
    public enum MsoPresetTextEffect { msoTextEffect1 = 0 }
}
