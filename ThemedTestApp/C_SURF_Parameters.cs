/*
 * Holds one public integer setting, C_SURF_Length, set to 32.
 */
namespace ThemedTestApp
{
    class C_SURF_Parameters
    {
        // SURF Parameters
        public int C_SURF_Length = 32;

    }
}
