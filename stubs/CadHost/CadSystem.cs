// CadHost: a plain stand-in of the CAD system (not the real CAD, not rebuilt).
// It implements the host interfaces the plug-in calls over the drawing it holds; where the CAD takes
// a mouse drag or pick it asks for the point(s) in an InputBox.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DormeLix.Presenter.App;
using DormeLix.Presenter.Entity;
using DormeLix.Presenter.Geometry;
using DormeLix.Presenter.Interface;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using RALRITIA.UI;
using Rectangle = DormeLix.Presenter.Geometry.Rectangle;

namespace CadHost
{
    public class CadSystem : IDatabase, IJigger, IPrinter, ISmartFrame, IMessageDisplayer
    {
        public Drawing Drawing { get; }

        /// <summary>
        /// The drawing file's folder; relative style-sheet folders are taken from it.
        /// </summary>
        public string Folder { get; }

        /// <summary>
        /// Every line written to the command line, and the files the last preview wrote.
        /// </summary>
        public List<string> Messages { get; } = new List<string>();
        public List<string> PreviewFiles { get; } = new List<string>();

        public event OnPrintEndEventHandler OnPrindEnd;
        public event EventHandler<EventArgs> OnBatchPrintEnd;

        public CadSystem(Drawing drawing, string folder)
        {
            Drawing = drawing;
            Folder = folder;
        }

        public static CadSystem Open(string path)
        {
            return new CadSystem(Drawing.Load(path), Path.GetDirectoryName(Path.GetFullPath(path)));
        }

        /// <summary>
        /// Loads the plug-in as the CAD does at start-up: fills what it asks of the host, hands it
        /// the host's implementations and runs its initialisation (on the UI thread).
        /// </summary>
        public PluginEntry LoadPlugin()
        {
            var h = Drawing.Host;
            AppHelper.AcadInfo = new AcadInfo
            {
                AcadVersion = h.AcadVersion,
                AcadBit = h.AcadBit,
                SystemVersion = h.SystemVersion,
                StyleSheetDirs = string.Join(";", h.StyleSheetDirs.Select(d => Path.Combine(Folder, d)))
            };
            foreach (var r in Drawing.FrameRegions)
            {
                if (FrameCollection.Instance.TryGet(r.FrameId, out Frame f) && f.RelItemRect == null && f.RelTitleRect == null && f.RelNumberRect == null)
                {
                    f.RelItemRect = r.Item;
                    f.RelTitleRect = r.Title;
                    f.RelNumberRect = r.Number;
                }
            }
            var plugin = new PluginEntry(this, this, this, this, this);
            plugin.Initialize();
            return plugin;
        }

        #region IDatabase

        /// <summary>
        /// The view shows the drawing at one unit per pixel, its origin at the screen's left-bottom corner.
        /// </summary>
        public Point3D ScreenToWCS(Point pt)
        {
            return new Point3D(pt.X, Screen.PrimaryScreen.Bounds.Height - pt.Y, 0);
        }

        public IEnumerable<TextData> SelectTexts(Point3D leftBottom, Point3D rightTop)
        {
            return Drawing.Texts.Where(t => Inside(t.Position, leftBottom, rightTop))
                .Select(t => new TextData { Text = t.Text, Position = t.Position, Height = t.Height }).ToList();
        }

        public IEnumerable<TextData> SelectTextsInView(Point3D leftBottom, Point3D rightTop)
        {
            return SelectTexts(leftBottom, rightTop);
        }

        public IEnumerable<string> GetStyleSheets()
        {
            return Drawing.Host.StyleSheets;
        }

        public IEnumerable<string> GetPlotDevices()
        {
            return Drawing.Host.PlotDevices;
        }

        /// <summary>
        /// Frame block references whose frame is in the collection, with name, number and item read
        /// from the texts inside the frame's regions.
        /// </summary>
        public IEnumerable<FrameBlock> ExtractFrameBlocks(FrameCollection frameCollection, FrameReadProgress progress)
        {
            var blocks = new List<FrameBlock>();
            for (int i = 0; i < Drawing.Frames.Count; i++)
            {
                var r = Drawing.Frames[i];
                progress?.Invoke(new FrameReadProgressEventArgs { CurrentIndex = i, Totle = Drawing.Frames.Count, ReadedCount = blocks.Count });
                if (!frameCollection.TryGet(r.FrameId, out Frame frame))
                    continue;
                var block = new FrameBlock(r.Position, frame.Measurement.Width * r.Scale, frame.Measurement.Height * r.Scale, r.Rotation, r.Scale, r.Id) { Frame = frame };
                var frameRect = new Rectangle { LeftBottom = block.LeftBottom(), RightTop = block.RightTop() };
                block.Item = ReadRegion(frame.RelItemRect, () => frame.GetItemRect(frameRect, r.Rotation), r.Rotation);
                block.Name = ReadRegion(frame.RelTitleRect, () => frame.GetTitleRect(frameRect, r.Rotation), r.Rotation);
                block.Number = ReadRegion(frame.RelNumberRect, () => frame.GetNumberRect(frameRect, r.Rotation), r.Rotation);
                blocks.Add(block);
            }
            progress?.Invoke(new FrameReadProgressEventArgs { CurrentIndex = Drawing.Frames.Count, Totle = Drawing.Frames.Count, ReadedCount = blocks.Count });
            return blocks;
        }

        string ReadRegion(Rectangle rel, Func<Rectangle> region, Rotation rotation)
        {
            if (rel == null)
                return string.Empty;
            var rect = region();
            return TextDataHelper.ConvertToOneString(SelectTexts(rect.LeftBottom, rect.RightTop), rotation);
        }

        /// <summary>
        /// A table (序号, 图号, 图名, 图幅) of the frames in the given order, placed right of the drawing.
        /// </summary>
        public void InsertFrameTable(FrameBlock[] frameBlocks)
        {
            var table = new TableEntity { Id = Drawing.NextId() };
            table.Rows.Add(new List<string> { FrameBlock.COL_INDEX, FrameBlock.COL_NUMBER, FrameBlock.COL_NAME, FrameBlock.COL_FRAMESIZE });
            foreach (var b in frameBlocks)
                table.Rows.Add(new List<string> { b.Index.ToString(), b.Number, b.Name, b.SizeName });
            double right = Drawing.Frames.Select(f => Block(f)).Select(b => Math.Max(b.LeftBottom().X, b.RightTop().X)).DefaultIfEmpty(0).Max();
            table.Position = new Point3D(right + 100, 0, 0);
            Drawing.Tables.Add(table);
            Console("已插入图纸目录：{0}行", frameBlocks.Length);
        }

        FrameBlock Block(FrameRef r)
        {
            FrameCollection.Instance.TryGet(r.FrameId, out Frame f);
            var size = f?.Measurement ?? Size.Empty;
            return new FrameBlock(r.Position, size.Width * r.Scale, size.Height * r.Scale, r.Rotation, r.Scale, r.Id);
        }

        public IUserInteraction CreateUserInteraction(Control control)
        {
            return new UserInteraction();
        }

        public void FocusOnObject(long id)
        {
            Drawing.Focus = id;
            Console("视图定位到对象 {0}", id);
        }

        public string GetFrameExData(long frameObjID, string dataKey)
        {
            return Find(frameObjID).ExData.TryGetValue(dataKey, out string v) ? v : null;
        }

        public void SetFrameExData(long frameObjID, string dataKey, string dataVal)
        {
            Find(frameObjID).ExData[dataKey] = dataVal;
        }

        FrameRef Find(long id)
        {
            return Drawing.Frames.FirstOrDefault(f => f.Id == id) ?? throw new ArgumentException("没有这个图框对象：" + id);
        }

        static bool Inside(Point3D p, Point3D lb, Point3D rt)
        {
            return p.X >= Math.Min(lb.X, rt.X) && p.X <= Math.Max(lb.X, rt.X) && p.Y >= Math.Min(lb.Y, rt.Y) && p.Y <= Math.Max(lb.Y, rt.Y);
        }

        #endregion

        #region IJigger, ISmartFrame

        /// <summary>
        /// Asks for the insertion point (the frame's own left-bottom; startPt is offered) and inserts a
        /// frame block of the frame at rotation and scale; rect is its extent. Cancel is the user's Esc.
        /// </summary>
        public JiggerStatus DragRectangle(Point3D startPt, double width, double height, Rotation rotation, double scale, Frame frame, out Rectangle rect)
        {
            rect = null;
            var p = InputBox.AskPoint(string.Format("指定图幅 {0} 的插入点（1:{1}，旋转 {2}°）：", frame.DisplayName, scale, (int)rotation * 90), startPt);
            if (p == null)
                return JiggerStatus.Cancel;
            var r = new FrameRef { Id = Drawing.NextId(), FrameId = frame.Id, Position = p, Rotation = rotation, Scale = scale };
            Drawing.Frames.Add(r);
            var block = new FrameBlock(p, width, height, rotation, scale, r.Id);
            rect = new Rectangle { LeftBottom = block.LeftBottom(), RightTop = block.RightTop() };
            Console("已插入图幅 {0}：{1} - {2}", frame.DisplayName, rect.LeftBottom, rect.RightTop);
            return JiggerStatus.OK;
        }

        /// <summary>
        /// Asks for two corners; false when either is cancelled.
        /// </summary>
        public bool SelectWindow(out Rectangle rect)
        {
            rect = null;
            var a = InputBox.AskPoint("指定第一个角点：", null);
            var b = a == null ? null : InputBox.AskPoint("指定对角点：", a);
            if (b == null)
                return false;
            rect = new Rectangle { LeftBottom = new Point3D(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), 0), RightTop = new Point3D(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), 0) };
            return true;
        }

        /// <summary>
        /// Each plain rectangle whose sides are a frame's paper size (at 0° or turned 90°) times a whole
        /// scale becomes a frame block of that frame; the smallest scale wins, then 0°, then the
        /// collection's order. Returns the count per frame id.
        /// </summary>
        public SortedList<decimal, int> SmartInsertFrame(FrameReadProgress progress)
        {
            var counts = new SortedList<decimal, int>();
            var rects = Drawing.Rectangles.ToList();
            for (int i = 0; i < rects.Count; i++)
            {
                progress?.Invoke(new FrameReadProgressEventArgs { CurrentIndex = i, Totle = rects.Count, ReadedCount = counts.Values.Sum() });
                var r = rects[i];
                double x = Math.Min(r.LeftBottom.X, r.RightTop.X), y = Math.Min(r.LeftBottom.Y, r.RightTop.Y);
                double w = Math.Abs(r.RightTop.X - r.LeftBottom.X), h = Math.Abs(r.RightTop.Y - r.LeftBottom.Y);
                Frame found = null;
                bool turned = false;
                double scale = 0;
                foreach (bool turn in new[] { false, true })
                    foreach (var f in FrameCollection.Instance)
                    {
                        double fw = turn ? f.Measurement.Height : f.Measurement.Width, fh = turn ? f.Measurement.Width : f.Measurement.Height;
                        double s = Math.Round(w / fw);
                        if (s >= 1 && Math.Abs(w - fw * s) <= 0.01 * s && Math.Abs(h - fh * s) <= 0.01 * s && (found == null || s < scale))
                        {
                            found = f;
                            turned = turn;
                            scale = s;
                        }
                    }
                if (found == null)
                    continue;
                Drawing.Rectangles.Remove(r);
                Drawing.Frames.Add(new FrameRef
                {
                    Id = Drawing.NextId(),
                    FrameId = found.Id,
                    Position = turned ? new Point3D(x + found.Measurement.Height * scale, y, 0) : new Point3D(x, y, 0),
                    Rotation = turned ? Rotation.Angle90 : Rotation.Angle0,
                    Scale = scale
                });
                counts[found.Id] = counts.TryGetValue(found.Id, out int n) ? n + 1 : 1;
            }
            progress?.Invoke(new FrameReadProgressEventArgs { CurrentIndex = rects.Count, Totle = rects.Count, ReadedCount = counts.Values.Sum() });
            Console("智能识图：{0}个矩形识别为图框", counts.Values.Sum());
            return counts;
        }

        #endregion

        #region IPrinter

        public void Print(FrameBlock frameBlock, string deviceName, string styleSheet, string outPath)
        {
            Print(new List<PlotRequest> { new PlotRequest { FrameBlock = frameBlock, OutPaths = new List<string> { outPath } } }, deviceName, styleSheet);
        }

        /// <summary>
        /// One file per output path; each frame's result, then the batch's end, are raised.
        /// </summary>
        public void Print(List<PlotRequest> requests, string deviceName, string styleSheet)
        {
            foreach (var request in requests)
            {
                var arg = new PrintResultArg { Block = request.FrameBlock, Result = PrintResultArg.Status.Success };
                try
                {
                    foreach (var path in request.OutPaths)
                        Plot(request.FrameBlock, deviceName, styleSheet, path);
                }
                catch (Exception e)
                {
                    arg.Result = PrintResultArg.Status.Failed;
                    arg.ErrorMsg = e.Message;
                }
                OnPrindEnd?.Invoke(this, arg);
            }
            OnBatchPrintEnd?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Writes the preview the way printing would, into a preview folder of the temp folder.
        /// </summary>
        public void Preview(List<PlotRequest> requests, string deviceName, string styleSheet)
        {
            PreviewFiles.Clear();
            var dir = Path.Combine(Path.GetTempPath(), "CadHost-preview");
            foreach (var request in requests)
                foreach (var path in request.OutPaths)
                    PreviewFiles.Add(Plot(request.FrameBlock, deviceName, styleSheet, Path.Combine(dir, Path.GetFileName(path))));
            Console("打印预览：{0}", string.Join(", ", PreviewFiles));
        }

        /// <summary>
        /// A one-page PDF for a device whose name starts with 输出PDF, a plain plot file otherwise.
        /// </summary>
        string Plot(FrameBlock block, string device, string styleSheet, string path)
        {
            bool pdf = device != null && device.StartsWith("输出PDF", StringComparison.OrdinalIgnoreCase);
            var ext = pdf ? ".pdf" : ".plt";
            var file = path.EndsWith(ext, StringComparison.OrdinalIgnoreCase) ? path : path + ext;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            var lb = block.LeftBottom();
            var rt = block.RightTop();
            var rects = Drawing.Rectangles.Where(r => Inside(r.LeftBottom, lb, rt) && Inside(r.RightTop, lb, rt)).ToList();
            if (!pdf)
            {
                File.WriteAllLines(file, new[] { "device: " + device, "style: " + styleSheet, "frame: " + block.SizeName + " " + lb + " " + rt }
                    .Concat(rects.Select(r => "rectangle: " + r.LeftBottom + " " + r.RightTop))
                    .Concat(SelectTexts(lb, rt).Select(t => "text: " + t.Position + " " + t.Text)));
                return file;
            }
            using (var doc = new PdfDocument())
            {
                var page = doc.AddPage();
                double mm = 72 / 25.4;
                double w = block.Width / block.Scale, h = block.Height / block.Scale;
                page.Width = XUnit.FromPoint(w * mm);
                page.Height = XUnit.FromPoint(h * mm);
                using (var gfx = XGraphics.FromPdfPage(page))
                {
                    gfx.DrawRectangle(XPens.Black, 0, 0, w * mm, h * mm);
                    foreach (var r in rects)
                    {
                        var a = ToPaper(block, r.LeftBottom);
                        var b = ToPaper(block, r.RightTop);
                        gfx.DrawRectangle(XPens.Black, Math.Min(a.X, b.X) * mm, (h - Math.Max(a.Y, b.Y)) * mm, Math.Abs(a.X - b.X) * mm, Math.Abs(a.Y - b.Y) * mm);
                    }
                }
                doc.Save(file);
            }
            return file;
        }

        /// <summary>
        /// A world point in mm on the frame's paper (frame turned back to 0°).
        /// </summary>
        static Point3D ToPaper(FrameBlock block, Point3D p)
        {
            double dx = p.X - block.Position.X, dy = p.Y - block.Position.Y, s = block.Scale;
            switch (block.Rot)
            {
                case Rotation.Angle90: return new Point3D(dy / s, -dx / s, 0);
                case Rotation.Angle180: return new Point3D(-dx / s, -dy / s, 0);
                case Rotation.Angle270: return new Point3D(-dy / s, dx / s, 0);
                default: return new Point3D(dx / s, dy / s, 0);
            }
        }

        #endregion

        public void Console(string message, params object[] args)
        {
            var line = args != null && args.Length > 0 ? string.Format(message, args) : message;
            Messages.Add(line);
            System.Console.WriteLine(line);
        }

        class UserInteraction : IUserInteraction
        {
            public void SwitchToACAD()
            {
            }

            public void Dispose()
            {
            }
        }
    }
}
