/*
 * Checks the frame model end to end: frame sizes under each rounding mode, block corners and
 * relative title regions under the four quarter-turn rotations, and text joining in reading order.
 * It also checks JSON persistence of frames, settings and file-name patterns, and PDF merging with
 * bookmarks. Tests that touch the frames and settings files run in one serial collection. Its
 * fixture moves the real files aside first and restores them after every test in the collection
 * has finished. Place and PlaceRect compute where a point drawn in a frame's own 0° coordinates
 * lands in the world, so each rotation's expected result is derived rather than hard-coded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DormeLix.Presenter.Entity;
using DormeLix.Presenter.Geometry;
using DormeLix.Presenter.Pdf;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using RALRITIA.Common;
using RALRITIA.UI.Window;
using Xunit;

namespace RALRITIA.Tests
{
    /// <summary>
    /// Moves the plug-in's data files (frames, settings) aside for the tests and puts them back after.
    /// Tests that read or write NBSettings or FrameCollection belong to this collection, which runs alone
    /// (other tests zip or write the same folder).
    /// </summary>
    public class PresenterDataFixture : IDisposable
    {
        /// <summary>
        /// Only these two files are moved aside; anything else in the data folder stays where it
        /// is.
        /// </summary>
        static readonly string[] Files = { "Frames.json", "NBSettings.json" };

        public PresenterDataFixture()
        {
            // The folder may not exist on a fresh machine, and creating it first lets the moves
            // and later saves succeed.
            Directory.CreateDirectory(PathHelper.AppDataPath);
            foreach (var f in Files)
            {
                var path = Path.Combine(PathHelper.AppDataPath, f);
                // A backup left by a run that never reached Dispose is dropped first, because
                // File.Move throws when the destination already exists.
                File.Delete(path + ".testsave");
                if (File.Exists(path)) File.Move(path, path + ".testsave");
            }
        }

        /// <summary>
        /// File.Delete does nothing when the file is absent, so a test can call this to force the
        /// "no file" path without checking first.
        /// </summary>
        public static void Delete(string file) { File.Delete(Path.Combine(PathHelper.AppDataPath, file)); }

        public void Dispose()
        {
            foreach (var f in Files)
            {
                var path = Path.Combine(PathHelper.AppDataPath, f);
                // Whatever the tests wrote is removed before the backup comes back. When there was
                // no backup, the file stays absent, as it was before the collection ran.
                File.Delete(path);
                if (File.Exists(path + ".testsave")) File.Move(path + ".testsave", path);
            }
        }
    }

    /// <summary>
    /// Parallelization is off, so no other collection runs while these tests swap files in the
    /// shared folder. xUnit creates the fixture once for the whole collection, not once per test.
    /// </summary>
    [CollectionDefinition("PresenterData", DisableParallelization = true)]
    public class PresenterDataCollection : ICollectionFixture<PresenterDataFixture> { }

    [Collection("PresenterData")]
    public class PresenterTests
    {
        /// <summary>
        /// Only X and Y matter in these checks; Z is always 0.
        /// </summary>
        static Rectangle Rect(double x1, double y1, double x2, double y2)
        {
            return new Rectangle { LeftBottom = new Point3D(x1, y1, 0), RightTop = new Point3D(x2, y2, 0) };
        }

        /// <summary>
        /// Six decimal places absorb floating-point drift from the rotation arithmetic while still
        /// catching a misplaced corner.
        /// </summary>
        static void SameRect(Rectangle expected, Rectangle actual)
        {
            Assert.Equal(expected.LeftBottom.X, actual.LeftBottom.X, 6);
            Assert.Equal(expected.LeftBottom.Y, actual.LeftBottom.Y, 6);
            Assert.Equal(expected.RightTop.X, actual.RightTop.X, 6);
            Assert.Equal(expected.RightTop.Y, actual.RightTop.Y, 6);
        }

        // A point of the frame's own drawing (at 0°, unscaled) placed at position, rotation and scale.
        static Point3D Place(double x, double y, Point3D position, Rotation rotation, double scale)
        {
            // The rotation's integer value is read as a count of counterclockwise quarter turns,
            // and cos and sin are rounded so each is exactly 0, 1 or -1. For Angle90 (value 1), c
            // = 0 and s = 1, so the drawing point (420, 297) at scale 1 lands at position + (-297,
            // 420).
            double a = (int)rotation * Math.PI / 2, c = Math.Round(Math.Cos(a)), s = Math.Round(Math.Sin(a));
            return new Point3D(position.X + scale * (x * c - y * s), position.Y + scale * (x * s + y * c), 0);
        }

        static Rectangle PlaceRect(Rectangle local, Point3D position, Rotation rotation, double scale)
        {
            var a = Place(local.LeftBottom.X, local.LeftBottom.Y, position, rotation, scale);
            var b = Place(local.RightTop.X, local.RightTop.Y, position, rotation, scale);
            // Rotating can swap which placed corner is lower-left, so min and max rebuild a
            // normalized rectangle. At 180°, for example, the local left-bottom corner maps to the
            // upper right.
            return Rect(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Max(a.X, b.X), Math.Max(a.Y, b.Y));
        }

        [Fact]
        public void StandardFrameSizeFollowsSizeLengtheningDirectionAndCalcMode()
        {
            // NBSettings.Instance is shared, so the mode is saved here and put back in finally,
            // leaving other tests unaffected.
            var settings = NBSettings.Instance;
            var mode = settings.StandardFrameSizeCalcMode;
            try
            {
                // An A4 with no extension keeps 210×297 in every mode, which shows that the mode
                // only affects lengthened sides.
                var a4 = new Frame(FrameSize.A4, FrameExtent.Zero, DirectionMode.V);
                var a0 = new Frame(FrameSize.A0, FrameExtent.One, DirectionMode.H);   // 1189 * 5/4 = 1486.25
                var a2 = new Frame(FrameSize.A2, FrameExtent.Three, DirectionMode.V); // 594 * 7/4 = 1039.5
                // Each mode maps to the expected lengthened sides of a0 and a2. Round, Ceiling and
                // Floor follow plain rounding of 1486.25 and 1039.5, while the Standard values are
                // taken as given.
                var expected = new Dictionary<FrameSizeCalcMode, int[]>
                {
                    { FrameSizeCalcMode.Round, new[] { 1486, 1040 } },
                    { FrameSizeCalcMode.Ceiling, new[] { 1487, 1040 } },
                    { FrameSizeCalcMode.Floor, new[] { 1486, 1039 } },
                    { FrameSizeCalcMode.Standard, new[] { 1486, 1041 } },
                };
                foreach (var pair in expected)
                {
                    settings.StandardFrameSizeCalcMode = pair.Key;
                    // The frames are built once before the loop, so their measurements are
                    // recomputed here after each mode change.
                    foreach (var f in new[] { a4, a0, a2 }) f.ResetMeasurement();
                    Assert.Equal(new[] { 210, 297 }, new[] { a4.Measurement.Width, a4.Measurement.Height });
                    // H lengthens the A0's horizontal side and leaves the 841 side alone.
                    Assert.Equal(new[] { pair.Value[0], 841 }, new[] { a0.Measurement.Width, a0.Measurement.Height });
                    // V lengthens the A2's vertical side; its 420 width is unchanged.
                    Assert.Equal(new[] { 420, pair.Value[1] }, new[] { a2.Measurement.Width, a2.Measurement.Height });
                }
                // The Standard mode was added last and so applied last, and the display name
                // carries its 1041 height together with the size, extension and direction.
                Assert.Equal("A2+3/4竖 420×1041", a2.DisplayName);
                Assert.True(a2.IsStandard);
                // A frame made from a name and an explicit width and height is not standard.
                Assert.False(new Frame("自定义", 500, 300).IsStandard);
            }
            finally
            {
                settings.StandardFrameSizeCalcMode = mode;
            }
        }

        [Fact]
        public void FrameBlockGivesItsCornersForEachRotation()
        {
            // These are the expected corners of a 420×297 block placed at (100, 0) for 0°, 90°,
            // 180° and 270°; the block turns counterclockwise about its position. At 90°, for
            // example, the 297 side runs left from x = 100 to -197 and the 420 side runs up to y =
            // 420.
            var expected = new[]
            {
                Rect(100, 0, 520, 297), Rect(-197, 0, 100, 420), Rect(-320, -297, 100, 0), Rect(100, -420, 397, 0)
            };
            for (int r = 0; r < 4; r++)
            {
                var block = new FrameBlock(new Point3D(100, 0, 0), 420, 297, (Rotation)r, 1, 7);
                // LeftBottom and RightTop come back normalized, so they compare directly to the
                // min/max rectangles above.
                SameRect(expected[r], new Rectangle { LeftBottom = block.LeftBottom(), RightTop = block.RightTop() });
            }
        }

        [Fact]
        public void RegionSetAtOneRotationIsReadBackInWorldCoordinatesAndFollowsTheFrame()
        {
            var titleBlock = Rect(300, 0, 420, 40); // drawn in the frame's own 0° coordinates (mm)
            var p = new Point3D(1000, 500, 0);
            for (int r = 0; r < 4; r++)
            {
                var rotation = (Rotation)r;
                var frame = new Frame(FrameSize.A3, FrameExtent.Zero, DirectionMode.H);
                // At scale 2 the A3 block is 840×594 in world units, turned about p.
                var block = new FrameBlock(p, 420 * 2, 297 * 2, rotation, 2, 1);
                var frameRect = new Rectangle { LeftBottom = block.LeftBottom(), RightTop = block.RightTop() };
                // This is where the title block lands in world coordinates. With r = 0, the local
                // (300, 0)-(420, 40) becomes (1600, 500)-(1840, 580).
                var picked = PlaceRect(titleBlock, p, rotation, 2);

                // As SelectRegionForm stores a picked window.
                frame.SetRelTitleRect(new Rectangle
                {
                    LeftBottom = picked.LeftBottom.WCSToRelative(frameRect),
                    RightTop = picked.RightTop.WCSToRelative(frameRect)
                }, rotation);

                // The stored relative rectangle, mapped back through the same frame rectangle and
                // rotation, gives the picked window exactly.
                SameRect(picked, frame.GetTitleRect(frameRect, rotation));
                // The same frame kind placed elsewhere, at another scale and at 0°, finds its title there.
                var q = new Point3D(-50, 20, 0);
                // At q, scale 1 and 0°, the stored rectangle must give (250, 20)-(370, 60), which
                // is q plus the local title block, whichever rotation it was picked at. So the
                // stored form depends on neither position, scale nor rotation.
                var other = new FrameBlock(q, 420, 297, Rotation.Angle0, 1, 2);
                SameRect(PlaceRect(titleBlock, q, Rotation.Angle0, 1),
                    frame.GetTitleRect(new Rectangle { LeftBottom = other.LeftBottom(), RightTop = other.RightTop() }, Rotation.Angle0));
            }
        }

        [Fact]
        public void TextsAreJoinedInReadingOrderForEachRotation()
        {
            // Two lines, "标题" above "ABC", written in the frame's own coordinates, given out of order.
            var local = new[] { ("B", 5.0, 0.0), ("题", 5.0, 10.0), ("C", 10.0, 0.0), ("标", 0.0, 10.0), ("A", 0.0, 0.0) };
            // All characters turn about p together, so at r = 2 the upper line lies below the
            // lower one in world y. The helper must use the rotation to recover the frame's own
            // reading order.
            var p = new Point3D(300, -40, 0);
            for (int r = 0; r < 4; r++)
            {
                // A height of 3.5 gives the helper a real line height to group by, unlike the
                // height-less case below.
                var texts = local.Select(t => new TextData { Text = t.Item1, Position = Place(t.Item2, t.Item3, p, (Rotation)r, 1), Height = 3.5 });
                Assert.Equal("标题ABC", TextDataHelper.ConvertToOneString(texts.ToList(), (Rotation)r));
            }
            // Left-aligned lines 10 apart with no height (the fallback tolerance of 20 takes them as one line).
            var lines = new[] { new TextData { Text = "一层", Position = new Point3D(0, 10, 0) }, new TextData { Text = "平面图", Position = new Point3D(0, 0, 0) } };
            // The upper line comes first, so "一层" precedes "平面图" even though both start at x = 0.
            Assert.Equal("一层平面图", TextDataHelper.ConvertToOneString(lines, Rotation.Angle0));
        }

        [Fact]
        public void FramesAreSavedAndReadBackAndStandardFramesComeWhenThereIsNoFile()
        {
            // FrameCollection.Instance is one collection shared by every test here, which is why
            // the file is deleted and read again at the end.
            var frames = FrameCollection.Instance;
            PresenterDataFixture.Delete("Frames.json");
            frames.ReadFromFile();
            // With no file, ReadFromFile fills in 90 standard frames, each with its own Id.
            Assert.Equal(5 * 9 * 2, frames.Count());
            Assert.True(frames.All(f => f.IsStandard));
            Assert.Equal(frames.Count(), frames.Select(f => f.Id).Distinct().Count());

            var custom = new Frame("自定义", 500, 300);
            frames.Add(custom);
            // A custom frame gets an Id above every standard Id, so the two can never clash.
            Assert.True(custom.Id > frames.Where(f => f.IsStandard).Max(f => f.Id));
            custom.SetRelNumberRect(Rect(0.8, 0, 1, 0.1), Rotation.Angle0);
            var a3 = frames.First(f => f.DisplayName == "A3横 420×297");
            // Removing a standard frame must persist: after the re-read it stays gone instead of
            // returning from the built-in list.
            frames.Remove(a3);
            frames.Save();

            frames.ReadFromFile(); // as after a restart
            // Reading from the saved file brings back only what was kept, matched by Id.
            Assert.False(frames.TryGet(a3.Id, out _));
            Assert.True(frames.TryGet(custom.Id, out var read));
            Assert.Equal("自定义 500×300", read.DisplayName);
            Assert.False(read.IsStandard);
            SameRect(Rect(0.8, 0, 1, 0.1), read.RelNumberRect);
            // The title region was never set, so it comes back null rather than as an empty
            // rectangle.
            Assert.Null(read.RelTitleRect);
            // Deleting the file and reading again returns the shared collection to the standard
            // list for later tests.
            PresenterDataFixture.Delete("Frames.json");
            frames.ReadFromFile();
        }

        [Fact]
        public void SettingsAreSavedAndReadBack()
        {
            // The shared instance is changed and saved. Read builds a separate object from the
            // file, so the asserts check what reached the JSON, not what is in memory.
            var s = NBSettings.Instance;
            s.PlotListSortColumn = new ColumnSortEntity { Name = "Number", SortOrder = SortOrder.Descending };
            // Padding is the Windows Forms struct, and all four of its sides must survive the
            // round trip.
            s.PrintSettings = new PrintSettings { Padding = new Padding(1, 2, 3, 4) };
            s.LastFrameRotation = Rotation.Angle270;
            s.LastPlotDevice = "输出PDF";
            s.PaperScale = 100;
            s.Save();

            var read = NBSettings.Read(); // as after a restart
            Assert.Equal("Number", read.PlotListSortColumn.Name);
            Assert.Equal(SortOrder.Descending, read.PlotListSortColumn.SortOrder);
            Assert.Equal(new Padding(1, 2, 3, 4), read.PrintSettings.Padding);
            Assert.Equal(Rotation.Angle270, read.LastFrameRotation);
            Assert.Equal("输出PDF", read.LastPlotDevice);
            Assert.Equal(100, read.PaperScale);
        }

        [Fact]
        public void FileNamePatternTurnsNamesIntoIndicesAndBack()
        {
            var format = new FileNameFormat();
            // Known variable names become their indices and unknown ones stay as text: {图号}
            // becomes {0}, {子项} becomes {2}, and {其他} is left alone.
            format.RefreshFormat("{图号}-{子项}_{其他}");
            format.Save();
            // Save writes the indexed form into the settings file, where Read finds it.
            Assert.Equal("{0}-{2}_{其他}", NBSettings.Read().FileNameFormat);

            // A new FileNameFormat starts from the saved indexed text. Replacing each {i} with
            // GetVarName(i) for every index below VAR_NUM restores the names a user would see.
            var again = new FileNameFormat();
            var shown = again.Format;
            for (int i = 0; i < FileNameFormat.VAR_NUM; i++)
                shown = shown.Replace("{" + i + "}", "{" + again.GetVarName(i) + "}");
            Assert.Equal("{图号}-{子项}_{其他}", shown);
        }

        [Fact]
        public void TwoPdfsMergeIntoOneWithABookmarkPerFile()
        {
            // A fresh temp folder per run keeps the inputs and the merged output apart from any
            // other test.
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            try
            {
                var files = new[] { Path.Combine(dir, "图1.pdf"), Path.Combine(dir, "图2.pdf") };
                for (int i = 0; i < 2; i++)
                {
                    using (var doc = new PdfDocument())
                    {
                        // The first file gets one page and the second gets two (n runs 0..i), so
                        // the merged document should have three.
                        for (int n = 0; n <= i; n++) doc.AddPage();
                        doc.Save(files[i]);
                    }
                }
                var outFile = Path.Combine(dir, "merged.pdf");

                PdfHelper.MergePdfFilesWithBookMark(files, outFile);

                using (var merged = PdfReader.Open(outFile, PdfDocumentOpenMode.Modify))
                {
                    Assert.Equal(3, merged.PageCount);
                    // Each bookmark is titled with its source file name without the extension, in
                    // input order.
                    Assert.Equal(new[] { "图1", "图2" }, merged.Outlines.Select(o => o.Title).ToArray());
                    Assert.Same(merged.Pages[0], merged.Outlines[0].DestinationPage);
                    // Each bookmark points to its file's first page. The second file starts at
                    // page index 1, right after the one-page first file.
                    Assert.Same(merged.Pages[1], merged.Outlines[1].DestinationPage);
                }
            }
            finally
            {
                // The recursive delete removes the inputs and the output even when an assertion
                // has failed.
                Directory.Delete(dir, true);
            }
        }
    }
}
