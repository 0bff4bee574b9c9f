namespace DormeLix.Presenter.Geometry
{
    /// <summary>
    ///     三维点（世界坐标或相对坐标）
    /// </summary>
    public class Point3D
    {
        public Point3D()
        {
        }

        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        /// <summary>
        /// The point as fractions of frameRect's width and height, measured from its LeftBottom:
        /// LeftBottom gives (0,0), RightTop gives (1,1). Z is 0.
        /// </summary>
        public Point3D WCSToRelative(Rectangle frameRect)
        {
            var lb = frameRect.LeftBottom;
            var rt = frameRect.RightTop;
            return new Point3D((X - lb.X) / (rt.X - lb.X), (Y - lb.Y) / (rt.Y - lb.Y), 0);
        }

        public override string ToString()
        {
            return string.Format("({0},{1},{2})", X, Y, Z);
        }
    }
}
