/*
 * Chooses between two analysis kinds; SOXReportBasic comes first, so it is the zero value an unset
 * field holds.
 */
namespace IXTADOR.AM.SOXC.Editors
{
    using IXTADOR.AM.SOXC.Reports;
    using IXTADOR.AM.Core.Resources;
    using IXTADOR.AM.Core.Runtime;
    using System.Windows.Forms;

    public enum BaseAnalysisType
    {
        SOXReportBasic,
        RACIDump
    }
}
