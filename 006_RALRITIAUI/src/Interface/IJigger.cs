namespace DormeLix.Presenter.Interface
{
    using DormeLix.Presenter.Entity;
    using DormeLix.Presenter.Geometry;

    public interface IJigger
    {
        /// <summary>
        /// Returns the drawn rectangle through rect. rect is meaningful only when the status is
        /// OK.
        /// </summary>
        JiggerStatus DragRectangle(
            Point3D startPt,
            double width,
            double height,
            Rotation rotation,
            double scale,
            Frame frame,
            out Rectangle rect);

        /// <summary>
        /// Returns false when no window was picked.
        /// </summary>
        bool SelectWindow(out Rectangle rect);
    }

    public enum JiggerStatus
    {
        OK,
        Ignore,
        Cancel,
        Error
    }
}
