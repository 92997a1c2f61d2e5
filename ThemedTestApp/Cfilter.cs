using System.Drawing;

namespace ThemedTestApp
{
    /// <summary>
    /// An image filter. Apply returns a new bitmap and leaves srcImg unchanged.
    /// </summary>
    public interface Cfilter
    {
        Bitmap Apply(Bitmap srcImg);
    }
}
