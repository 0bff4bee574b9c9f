/*
 * Holds one drawing frame found in the drawing: its corner position, drawn width and height,
 * quarter-turn rotation, scale and object id are fixed at construction, while the text fields
 * shown in the plot grid are set afterwards. The property attributes shape that grid:
 * Browsable(false) hides the geometry, ReadOnly locks the named columns other than the output file
 * name, and DisplayName takes the Chinese headers from the constants. LeftBottom and RightTop turn
 * the stored corner and rotation into the axis-aligned bounds of the rectangle.
 */
namespace DormeLix.Presenter.Entity
{
    using System.ComponentModel;
    using DormeLix.Presenter.Geometry;

    /// <summary>
    ///     图框属性块，代表图框矩形的属性
    /// </summary>
    public class FrameBlock
    {
        /// <summary>
        /// Column headers; the same strings feed the DisplayName attributes below, so changing one
        /// renames the grid column.
        /// </summary>
        public const string COL_INDEX = "序号";
        public const string COL_NAME = "图名";
        public const string COL_NUMBER = "图号";
        public const string COL_ITEM = "子项";
        public const string COL_FRAMESIZE = "图幅";
        public const string COL_FILENAME = "输出文件名";
        public const string COL_STATUS = "打印状态";

        /// <summary>
        /// width and height are the drawn size in world units; scale is the drawing scale the
        /// frame was placed at.
        /// </summary>
        public FrameBlock(Point3D position, double width, double height, Rotation rotation, double scale, long id)
        {
            this.Position = position;
            this.Width = width;
            this.Height = height;
            this.Rot = rotation;
            this.Scale = scale;
            this.ObjectID = id;
        }

        /// <summary>
        /// The grid's check column binds to this; the plot list starts with every frame ticked.
        /// </summary>
        public bool Selected { get; set; } = true;

        /// <summary>
        /// Must be set before SizeName is read, since that getter dereferences it without a null
        /// check.
        /// </summary>
        [Browsable(false)]
        public Frame Frame { get; set; }

        [ReadOnly(true), DisplayName(COL_INDEX)]
        public int Index { get; set; }

        [ReadOnly(true), DisplayName(COL_NAME)]
        public string Name { get; set; }

        [ReadOnly(true), DisplayName(COL_NUMBER)]
        public string Number { get; set; }

        /// <summary>
        /// The text of the frame's item region, the {子项} of the file-name pattern.
        /// </summary>
        [ReadOnly(true), DisplayName(COL_ITEM), Browsable(false)]
        public string Item { get; set; }

        [ReadOnly(true), DisplayName(COL_FRAMESIZE)]
        public string SizeName
        {
            get { return this.Frame.Name; }
        }

        /// <summary>
        /// Unlike the other named columns, this one is left editable so the output name can be
        /// changed per frame.
        /// </summary>
        [ReadOnly(false), DisplayName(COL_FILENAME)]
        public string FileName { get; set; }

        [ReadOnly(true), DisplayName(COL_STATUS)]
        public string PlotStatus { get; set; }

        [Browsable(false)]
        public Point3D Position { get; private set; }

        [Browsable(false)]
        public double Width { get; private set; }

        [Browsable(false)]
        public double Height { get; private set; }

        [Browsable(false)]
        public Rotation Rot { get; private set; }

        [Browsable(false)]
        public double Scale { get; private set; }

        [Browsable(false)]
        public long ObjectID { get; private set; }

        /// <summary>
        /// Position is the frame's own origin corner; width runs along +X, +Y, −X or −Y for the
        /// four rotations and height a quarter turn further on, so the lower-left corner comes from
        /// subtracting whichever extents point negative. Example: Position (100, 50), Width 420,
        /// Height 297, Angle90 gives (−197, 50).
        /// </summary>
        public Point3D LeftBottom()
        {
            switch (this.Rot)
            {
                case Rotation.Angle0:
                    return this.Position;
                case Rotation.Angle90:
                    return new Point3D(this.Position.X - this.Height, this.Position.Y, this.Position.Z);
                case Rotation.Angle180:
                    return new Point3D(this.Position.X - this.Width, this.Position.Y - this.Height, this.Position.Z);
                case Rotation.Angle270:
                    return new Point3D(this.Position.X, this.Position.Y - this.Width, this.Position.Z);
                default:
                    throw new System.ArgumentOutOfRangeException("Invalid rotation");
            }
        }

        /// <summary>
        /// Mirror of LeftBottom: adds the extents that point positive, so the same Angle90 frame
        /// gives (100, 470), and for Angle180 the stored Position is itself the upper-right corner.
        /// </summary>
        public Point3D RightTop()
        {
            switch (this.Rot)
            {
                case Rotation.Angle0:
                    return new Point3D(this.Position.X + this.Width, this.Position.Y + this.Height, this.Position.Z);
                case Rotation.Angle90:
                    return new Point3D(this.Position.X, this.Position.Y + this.Width, this.Position.Z);
                case Rotation.Angle180:
                    return this.Position;
                case Rotation.Angle270:
                    return new Point3D(this.Position.X + this.Height, this.Position.Y, this.Position.Z);
                default:
                    throw new System.ArgumentOutOfRangeException("Invalid rotation");
            }
        }
    }
}
