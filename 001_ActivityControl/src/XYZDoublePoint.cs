namespace ActivityControl
{
    /// <summary>
    /// A point of a sphere fit (Kugel), in double precision.
    /// </summary>
    public sealed class XYZDoublePoint
    {
        public double x;
        public double y;
        public double z;

        public XYZDoublePoint(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }
}
