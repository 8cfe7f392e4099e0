/*
 * Runs a report through a single operation that receives a progress monitor from the core runtime.
 */
using IXTADOR.AM.Core.Runtime;

namespace IXTADOR.AM.SOXC.Reports
{
    public interface IReportType
    {
        void Do(IProgressMonitor monitor);
    }
}
