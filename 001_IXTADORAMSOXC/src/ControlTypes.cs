/*
 * Tells manual from automatic controls; Manual comes first, so it is the default value zero.
 */
namespace IXTADOR.AM.SOXC
{
    public enum ControlTypes
    {
        Manual,
        Automatic
    }
}
