namespace VdcCommon
{
    /// <summary>
    /// A camera position and its look-at point.
    /// </summary>
    public class KeyFrame
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double LX { get; set; }
        public double LY { get; set; }
        public double LZ { get; set; }
    }
}
