// Stand-in for the Emgu CV feature types, which no package registry serves here. The caller
// of Classify_Descriptor detects the features and hands them in; this file only gives them a
// shape: a key point with its position and the descriptor values.
using System.Drawing;

namespace Emgu.CV.Features2D
{
    public struct KeyPoint
    {
        public PointF Point;
    }

    public struct ImageFeature
    {
        public KeyPoint KeyPoint;
        public float[] Descriptor;
    }
}
