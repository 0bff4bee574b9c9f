/*
 * Plain data holder; nothing checks that LeftBottom really lies below and to the left of RightTop.
 */
namespace DormeLix.Presenter.Geometry
{
    /// <summary>
    ///     轴对齐矩形，由左下角和右上角确定
    /// </summary>
    public class Rectangle
    {
        public Point3D LeftBottom { get; set; }

        public Point3D RightTop { get; set; }
    }
}
