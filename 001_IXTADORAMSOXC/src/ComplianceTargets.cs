/*
 * Gives three compliance targets; with no explicit values, Completeness is 0 and Totals_Agree is
 * 2.
 */
namespace IXTADOR.AM.SOXC
{
    public enum ComplianceTargets
    {
        Completeness,
        Validation,
        Totals_Agree
    }
}
