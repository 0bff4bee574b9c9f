namespace DormeLix.Presenter.Entity
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Newtonsoft.Json;
    using DormeLix.Presenter.Geometry;
    using Rectangle = DormeLix.Presenter.Geometry.Rectangle;

    /// <summary>
    ///     图幅：标准图幅（A0~A4，可加长，横放或竖放）或自定义图幅。
    ///     图名、图号、子项区域以图幅 0° 时的相对位置保存（左下角 (0,0)，右上角 (1,1)），与比例无关。
    /// </summary>
    public class Frame
    {
        /// <summary>
        /// Custom frames get ids above this from FrameCollection.Add; standard ids stay below it.
        /// </summary>
        internal const decimal CustomIdBase = 1000;

        // Short and long side in mm of A0..A4 (ISO 216).
        static readonly int[,] Sides = { { 841, 1189 }, { 594, 841 }, { 420, 594 }, { 297, 420 }, { 210, 297 } };

        // Lengthened long sides listed by GB/T 50001, by size and by quarters of the long side added.
        static readonly Dictionary<int, int>[] StandardLengths =
        {
            new Dictionary<int, int> { { 1, 1486 }, { 2, 1783 }, { 3, 2080 }, { 4, 2378 } },
            new Dictionary<int, int> { { 1, 1051 }, { 2, 1261 }, { 3, 1471 }, { 4, 1682 }, { 5, 1892 }, { 6, 2102 } },
            new Dictionary<int, int> { { 1, 743 }, { 2, 891 }, { 3, 1041 }, { 4, 1189 }, { 5, 1338 }, { 6, 1486 }, { 7, 1635 }, { 8, 1783 } },
            new Dictionary<int, int> { { 2, 630 }, { 4, 841 }, { 6, 1051 }, { 8, 1261 } },
            new Dictionary<int, int>()
        };

        [JsonConstructor]
        private Frame()
        {
        }

        /// <summary>
        /// A standard frame: the long side is lengthened by extent quarters of itself, and lies
        /// along X when direction is H.
        /// </summary>
        public Frame(FrameSize size, FrameExtent extent, DirectionMode direction)
        {
            FrameSize = size;
            Extent = extent;
            Direction = direction;
            IsStandard = true;
            Id = (int)size * 100 + (int)extent * 10 + (int)direction + 1;
            int n = (int)extent;
            Name = size + (n == 0 ? "" : n % 4 == 0 ? "+" + n / 4 : n % 2 == 0 ? "+" + n / 2 + "/2" : "+" + n + "/4");
            ResetMeasurement();
        }

        /// <summary>
        /// A custom frame of width x height mm; FrameCollection.Add gives it its id.
        /// </summary>
        public Frame(string name, int width, int height)
        {
            Name = name;
            Measurement = new Size(width, height);
        }

        public decimal Id { get; set; }

        public string Name { get; set; }

        public bool IsStandard { get; set; }

        public FrameSize FrameSize { get; set; }

        public FrameExtent Extent { get; set; }

        public DirectionMode Direction { get; set; }

        /// <summary>
        /// Paper width (along X at 0°) and height in mm.
        /// </summary>
        public Size Measurement { get; set; }

        public Rectangle RelItemRect { get; set; }

        public Rectangle RelTitleRect { get; set; }

        public Rectangle RelNumberRect { get; set; }

        [JsonIgnore]
        public string DisplayName
        {
            get
            {
                var dir = IsStandard ? (Direction == DirectionMode.H ? "横" : "竖") : "";
                return string.Format("{0}{1} {2}×{3}", Name, dir, Measurement.Width, Measurement.Height);
            }
        }

        /// <summary>
        /// Recomputes a standard frame's size under NBSettings.StandardFrameSizeCalcMode; a custom
        /// frame keeps its size.
        /// </summary>
        public void ResetMeasurement()
        {
            if (!IsStandard)
                return;
            int shortSide = Sides[(int)FrameSize, 0];
            int quarters = (int)Extent;
            double exact = Sides[(int)FrameSize, 1] * (4 + quarters) / 4.0;
            int length;
            switch (NBSettings.Instance.StandardFrameSizeCalcMode)
            {
                case FrameSizeCalcMode.Ceiling:
                    length = (int)Math.Ceiling(exact);
                    break;
                case FrameSizeCalcMode.Floor:
                    length = (int)Math.Floor(exact);
                    break;
                case FrameSizeCalcMode.Standard when StandardLengths[(int)FrameSize].TryGetValue(quarters, out length):
                    break;
                default:
                    length = (int)Math.Round(exact, MidpointRounding.AwayFromZero);
                    break;
            }
            Measurement = Direction == DirectionMode.H ? new Size(length, shortSide) : new Size(shortSide, length);
        }

        /// <summary>
        /// rect is relative to the placed frame's world rectangle (see Point3D.WCSToRelative), the
        /// frame being placed at rotation.
        /// </summary>
        public void SetRelItemRect(Rectangle rect, Rotation rotation)
        {
            RelItemRect = Turn(rect, 4 - (int)rotation);
        }

        public void SetRelTitleRect(Rectangle rect, Rotation rotation)
        {
            RelTitleRect = Turn(rect, 4 - (int)rotation);
        }

        public void SetRelNumberRect(Rectangle rect, Rotation rotation)
        {
            RelNumberRect = Turn(rect, 4 - (int)rotation);
        }

        /// <summary>
        /// The item region in world coordinates, for the frame placed as frameRect at rotation.
        /// </summary>
        public Rectangle GetItemRect(Rectangle frameRect, Rotation rotation)
        {
            return ToWorld(Turn(RelItemRect, (int)rotation), frameRect);
        }

        public Rectangle GetTitleRect(Rectangle frameRect, Rotation rotation)
        {
            return ToWorld(Turn(RelTitleRect, (int)rotation), frameRect);
        }

        public Rectangle GetNumberRect(Rectangle frameRect, Rotation rotation)
        {
            return ToWorld(Turn(RelNumberRect, (int)rotation), frameRect);
        }

        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// Turns a relative rectangle by quarters of a counter-clockwise turn inside the unit
        /// square: one quarter maps (x,y) to (1-y,x).
        /// </summary>
        static Rectangle Turn(Rectangle rect, int quarters)
        {
            var a = rect.LeftBottom;
            var b = rect.RightTop;
            for (int i = 0; i < quarters % 4; i++)
            {
                a = new Point3D(1 - a.Y, a.X, 0);
                b = new Point3D(1 - b.Y, b.X, 0);
            }
            return new Rectangle
            {
                LeftBottom = new Point3D(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), 0),
                RightTop = new Point3D(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), 0)
            };
        }

        static Rectangle ToWorld(Rectangle rel, Rectangle frameRect)
        {
            var lb = frameRect.LeftBottom;
            double w = frameRect.RightTop.X - lb.X, h = frameRect.RightTop.Y - lb.Y;
            return new Rectangle
            {
                LeftBottom = new Point3D(lb.X + rel.LeftBottom.X * w, lb.Y + rel.LeftBottom.Y * h, lb.Z),
                RightTop = new Point3D(lb.X + rel.RightTop.X * w, lb.Y + rel.RightTop.Y * h, lb.Z)
            };
        }
    }
}
