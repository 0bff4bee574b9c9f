namespace DormeLix.Presenter.Interface
{
    using System.Collections.Generic;
    using System.Drawing;
    using Entity;
    using DormeLix.Presenter.Geometry;

    public interface IDatabase
    {
        /// <summary>
        /// Converts a screen point from the given control into world coordinates.
        /// </summary>
        Point3D ScreenToWCS(Point pt);

        /// <summary>
        /// Both corners are in world coordinates, as returned by FrameBlock.LeftBottom and
        /// RightTop.
        /// </summary>
        IEnumerable<TextData> SelectTexts(Point3D leftBottom, Point3D rightTop);

        IEnumerable<TextData> SelectTextsInView(Point3D leftBottom, Point3D rightTop);

        IEnumerable<string> GetStyleSheets();

        IEnumerable<string> GetPlotDevices();

        /// <summary>
        /// Reports each step to progress; an exception thrown by progress aborts the read.
        /// </summary>
        IEnumerable<FrameBlock> ExtractFrameBlocks(FrameCollection frameCollection, FrameReadProgress progress);

        /// <summary>
        /// Inserts a table of the given frames, in the given order, into the drawing.
        /// </summary>
        void InsertFrameTable(FrameBlock[] frameBlocks);

        IUserInteraction CreateUserInteraction(System.Windows.Forms.Control control);

        void FocusOnObject(long id);

        /// <summary>
        /// Extended data is stored as string pairs keyed by dataKey on the frame's object.
        /// </summary>
        string GetFrameExData(long frameObjID, string dataKey);

        void SetFrameExData(long frameObjID, string dataKey, string dataVal);
    }
}
