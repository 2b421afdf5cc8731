/*
 * Mutable static defaults shared process-wide; the SpherePackingInversionFs properties read and
 * write these same fields.
 */
namespace Packing.Internal
{
    internal static class PackingDefaults
    {
        internal static double DefaultMinRad = 0.01;
        internal static int DefaultMaxGen = 6;
        internal static bool DefaultClans = false;
        internal static int ReservedCount;
    }
}
