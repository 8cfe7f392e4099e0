/*
 * Gives three compliance outcomes; Meet is declared first, so it is the zero value.
 */
namespace IXTADOR.AM.SOXC
{
    public enum ComplianceRatings
    {
        Meet,
        Not_Meet,
        Partial
    }
}
