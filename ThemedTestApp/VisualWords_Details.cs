/*
 * Pairs a Deviation value with a Filename, both stored as given in public fields.
 */
namespace ThemedTestApp
{
    internal class VisualWords_Details
    {
        public double Deviation;
        public string Filename;
        public VisualWords_Details(double Deviation, string Filename)
        {
            this.Deviation = Deviation;
            this.Filename = Filename;
        }
    }
}
