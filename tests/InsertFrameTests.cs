/*
 * Drives the frame-insertion windows of the plug-in end to end. Each test opens a window through
 * CadSystem.LoadPlugin and sets its controls by field name on the UI thread. It then posts the
 * button click that starts a placing loop and answers every InputBox that loop opens with a point
 * or a cancel. Results are checked in the drawing's frames, rectangles and messages, in the
 * settings and frames read back from disk, and in the plot window's grid. Settings and the frame
 * collection are reset in the constructor and again in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CadHost;
using DormeLix.Presenter.Entity;
using DormeLix.Presenter.Geometry;
using RALRITIA.UI.Window;
using Xunit;

namespace RALRITIA.Tests
{
    /// <summary>
    /// Insert frame, frame regions and smart insert, started through PluginEntry on drawings held by the
    /// CadHost stand-in and driven on the UI thread as a user would; the host's input boxes are answered
    /// as the user would type. In the BimServer collection so the analytics go to the stand-in; the
    /// plug-in's data files are moved aside (PresenterDataFixture) and each test starts from the standard
    /// frames.
    /// </summary>
    [Collection("BimServer")]
    public class InsertFrameTests : IClassFixture<PresenterDataFixture>, IDisposable
    {
        /// <summary>
        /// Display name of the standard 420×297 A3 frame that several tests place and edit.
        /// </summary>
        const string A3 = "A3横 420×297";
        CadSystem _cad;

        public InsertFrameTests(BimServerFixture server, PresenterDataFixture data)
        {
            // Settings are a shared singleton, so scale, last rotation, the list filters, the
            // popup flag and the calculation mode are reset before every test.
            var s = NBSettings.Instance;
            s.PaperScale = 1;
            s.LastFrameRotation = Rotation.Angle0;
            s.StandardFrame = s.CustomFrame = s.PopupSelectRegionForm = true;
            s.StandardFrameSizeCalcMode = FrameSizeCalcMode.Standard;
            // Deleting the saved frames file and re-reading it returns the in-memory collection to
            // the standard list.
            PresenterDataFixture.Delete("Frames.json");
            FrameCollection.Instance.ReadFromFile();
            _cad = new CadSystem(new Drawing(), Path.GetTempPath());
            _cad.Drawing.Host.PlotDevices.Add("输出PDF.pc3");
            _cad.Drawing.Host.StyleSheets.Add("acad.ctb");
        }

        public void Dispose()
        {
            Ui.Run(() =>
            {
                // Forms are closed newest first, so dialogs go before the windows that opened them
                // and none is left for the next test's Ui.Open to find.
                foreach (var f in Application.OpenForms.Cast<Form>().Reverse().ToList())
                    f.Close();
            });
            // The calculation mode and frames file are reset again because a test may have saved a
            // different mode or frame list.
            NBSettings.Instance.StandardFrameSizeCalcMode = FrameSizeCalcMode.Standard;
            PresenterDataFixture.Delete("Frames.json");
            FrameCollection.Instance.ReadFromFile();
        }

        SelectFrameForm OpenInsert() => Ui.Run(() => (SelectFrameForm)_cad.LoadPlugin().InsertFrame());

        /// <summary>
        /// The display names currently shown, which follow the filter boxes and the size
        /// calculation mode.
        /// </summary>
        static List<string> Listed(SelectFrameForm f) => Ui.Run(() => Ui.Field<ListBox>(f, "listBox_frames").Items.Cast<Frame>().Select(x => x.DisplayName).ToList());

        /// <summary>Chooses the frame, scale and rotation and clicks 确认; the placing loop then waits for the host's input box.</summary>
        static IAsyncResult Place(SelectFrameForm f, string frame, int scale, int degree)
        {
            // The selection is set synchronously, so it is in place before the click is handled.
            Ui.Run(() =>
            {
                var list = Ui.Field<ListBox>(f, "listBox_frames");
                list.SelectedItem = list.Items.Cast<Frame>().Single(x => x.DisplayName == frame);
                Ui.Field<NumericUpDown>(f, "numericUpDown_scale").Value = scale;
                Ui.Field<ComboBox>(f, "comboBox_degree").SelectedItem = degree;
            });
            // The click is posted rather than run because its handler does not return until
            // placing ends; the test thread must stay free to answer input boxes, and Ui.Done
            // later waits on the returned result.
            return Ui.Post(() => Ui.Field<Button>(f, "button_OK").PerformClick());
        }

        static T WaitOpen<T>() where T : Form
        {
            // Waits until a form of that type is open, then fetches it on the UI thread.
            Ui.WaitFor(() => Ui.Open<T>() != null, typeof(T).Name);
            return Ui.Run(() => Ui.Open<T>());
        }

        /// <summary>Types the answer into the host's input box (a point "x,y"), or cancels it (null) as the user's Esc.</summary>
        static void Answer(string point)
        {
            var box = WaitOpen<InputBox>();
            Ui.Run(() =>
            {
                // A null point clears the text and presses Cancel instead of OK.
                Ui.Field<TextBox>(box, "textBox").Text = point ?? "";
                Ui.Field<Button>(box, point == null ? "buttonCancel" : "buttonOk").PerformClick();
            });
            // Waiting for disposal keeps the next Answer from finding this same box still open.
            Ui.WaitFor(() => box.IsDisposed, "the input box to close");
        }

        static IAsyncResult Click(Form f, string button) => Ui.Post(() => Ui.Field<Button>(f, button).PerformClick());

        static string Text(Form f, string box) => Ui.Run(() => Ui.Field<TextBox>(f, box).Text);

        PlotForm OpenPlot()
        {
            var form = Ui.Run(() => (PlotForm)_cad.LoadPlugin().BatchPrint());
            // The grid is read only after the window's _loadding flag has cleared.
            Ui.WaitFor(() => !Ui.Field<bool>(form, "_loadding"), "the frames");
            return form;
        }

        static List<string> Column(PlotForm f, string name)
        {
            // One column of the paper grid as text, row by row, in the window's order.
            return Ui.Run(() => Ui.Field<DataGridView>(f, "dataGridView_paper").Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[name].Value)).ToList());
        }

        static FrameCollection ReadFrames()
        {
            // A fresh collection read from disk shows what was saved, not what the shared Instance
            // holds in memory.
            var frames = new FrameCollection();
            frames.ReadFromFile();
            return frames;
        }

        [Fact]
        public void P5_ACustomFrameIsAddedAndPlacedAtScaleAndRotationUntilCancelled()
        {
            // The popup is off, so placing never stops for the region window.
            NBSettings.Instance.PopupSelectRegionForm = false;
            var form = OpenInsert();
            // The label's protected OnClick is raised through a post, since the handler waits for
            // the add dialog to close.
            var open = Ui.Post(() => Ui.Raise(Ui.Field<Label>(form, "label_newFrame"), "OnClick", EventArgs.Empty));
            var add = WaitOpen<AddCustomFrameForm>();
            // Pressing OK with no name gives the host message asking for a frame name and leaves
            // the dialog open.
            Ui.Run(() => Ui.Field<Button>(add, "button_ok").PerformClick());
            Assert.Contains("请输入图幅名称。", _cad.Messages);
            Ui.Run(() =>
            {
                Ui.Field<TextBox>(add, "textBox_name").Text = "详图框";
                Ui.Field<NumericUpDown>(add, "numericUpDown_width").Value = 500;
                Ui.Field<NumericUpDown>(add, "numericUpDown_height").Value = 300;
            });
            Ui.Run(() => Ui.Field<Button>(add, "button_ok").PerformClick());
            Ui.Done(open);
            // The new custom frame is appended to the list, with its name and size as its display
            // text.
            Assert.Equal("详图框 500×300", Listed(form).Last());
            var custom = ReadFrames().Single(f => !f.IsStandard);

            // Each placement takes one point; the final cancel ends the placing loop but leaves
            // the selection window open.
            var click = Place(form, "详图框 500×300", 100, 90);
            Answer("1000,2000");
            Answer("1000,60000");
            Answer(null);
            Ui.Done(click);
            Assert.True(Ui.Run(() => form.Visible));

            var placed = _cad.Drawing.Frames;
            Assert.Equal(new[] { 1000.0, 1000.0 }, placed.Select(r => r.Position.X));
            Assert.Equal(new[] { 2000.0, 60000.0 }, placed.Select(r => r.Position.Y));
            Assert.All(placed, r => Assert.Equal((custom.Id, Rotation.Angle90, 100.0), (r.FrameId, r.Rotation, r.Scale)));
            // At 1:100 the 500×300 frame spans 50000 by 30000; turned 90° about (1000,2000), it
            // covers x from 1000−30000 = −29000 to 1000 and y from 2000 to 52000.
            Assert.Contains("已插入图幅 详图框 500×300：(-29000,2000,0) - (1000,52000,0)", _cad.Messages);

            // Closing the window saves the last scale and rotation, which the reopened window
            // shows again.
            Ui.Run(() => form.Close());
            Assert.Equal(100, NBSettings.Read().PaperScale);
            Assert.Equal(Rotation.Angle90, NBSettings.Read().LastFrameRotation);
            form = OpenInsert();
            Assert.Equal(100m, Ui.Run(() => Ui.Field<NumericUpDown>(form, "numericUpDown_scale").Value));
            Assert.Equal(90, Ui.Run(() => Ui.Field<ComboBox>(form, "comboBox_degree").SelectedItem));
            Assert.Contains("详图框 500×300", Listed(form));
        }

        [Fact]
        public void TheListFollowsTheTwoBoxesLosesADeletedFrameAndTakesTheSizeCalculationMode()
        {
            var custom = new Frame("详图框", 500, 300);
            FrameCollection.Instance.Add(custom);
            FrameCollection.Instance.Save();
            var form = OpenInsert();
            // The list has 91 entries: 90 standard frames plus the custom one.
            Assert.Equal(91, Listed(form).Count);

            // Each box change refreshes the list and is saved to the settings.
            void Boxes(bool standard, bool customs) => Ui.Run(() =>
            {
                Ui.Field<CheckBox>(form, "chkStandard").Checked = standard;
                Ui.Field<CheckBox>(form, "chkCustom").Checked = customs;
            });
            Boxes(false, true);
            Assert.Equal(new[] { "详图框 500×300" }, Listed(form));
            Boxes(true, false);
            Assert.Equal(90, Listed(form).Count);
            Assert.DoesNotContain("详图框 500×300", Listed(form));
            Boxes(false, false);
            Assert.Empty(Listed(form));
            // Clearing both boxes saves both flags as false.
            Assert.False(NBSettings.Read().StandardFrame || NBSettings.Read().CustomFrame);
            Boxes(true, true);

            // Delete A3横, confirming the question.
            Ui.Run(() =>
            {
                var list = Ui.Field<ListBox>(form, "listBox_frames");
                list.SelectedItem = list.Items.Cast<Frame>().Single(x => x.DisplayName == A3);
            });
            // Posted because the delete asks for confirmation in a modal box; the test presses OK
            // there and then waits for the delete to finish.
            var delete = Ui.Post(() => Ui.Field<ToolStripMenuItem>(form, "删除图幅ToolStripMenuItem").PerformClick());
            Ui.WaitFor(() => Application.OpenForms.Cast<Form>().Any(f => f.Text == "询问"), "the question");
            Ui.Run(() => Application.OpenForms.Cast<Form>().First(f => f.Text == "询问").Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick());
            Ui.Done(delete);
            Assert.DoesNotContain(A3, Listed(form));
            // The deletion reaches the frames file, not only the list.
            Assert.DoesNotContain(ReadFrames(), f => f.DisplayName == A3);

            // 四舍五入 instead of the standard lengths: A2+3/4 is 594 × 7/4 = 1039.5 long.
            Assert.Contains("A2+3/4竖 420×1041", Listed(form));
            // Switching the mode recomputes the length: 1039.5 gives 1040 here, where the Standard
            // mode listed 1041, and the recomputed frame is saved.
            Ui.Run(() => Ui.Field<ToolStripComboBox>(form, "cmbStandardFrameSizeCalcMode").SelectedIndex = (int)FrameSizeCalcMode.Round);
            Assert.Contains("A2+3/4竖 420×1040", Listed(form));
            Assert.Contains(ReadFrames(), f => f.DisplayName == "A2+3/4竖 420×1040");
            Assert.Equal(FrameSizeCalcMode.Round, NBSettings.Read().StandardFrameSizeCalcMode);
        }

        [Fact]
        public void EachRotationItemPlacesTheFrameAtThatRotation()
        {
            NBSettings.Instance.PopupSelectRegionForm = false;
            var form = OpenInsert();
            // Each pass places one A3 at 1:2 at the origin and then cancels, giving one frame per
            // rotation item.
            foreach (var degree in new[] { 0, 90, 180, 270 })
            {
                var click = Place(form, A3, 2, degree);
                Answer("0,0");
                Answer(null);
                Ui.Done(click);
            }
            Assert.Equal(new[] { Rotation.Angle0, Rotation.Angle90, Rotation.Angle180, Rotation.Angle270 }, _cad.Drawing.Frames.Select(r => r.Rotation).ToArray());
            // For 270°, the A3 at 1:2 spans 840 by 594; turned 270° from the origin, it covers x
            // from 0 to 594 and y from −840 to 0.
            Assert.Contains("已插入图幅 " + A3 + "：(0,-840,0) - (594,0,0)", _cad.Messages);
        }

        /// <summary>
        /// An A3横 title block drawn in the frame's own coordinates: the title at (310,12) in the window
        /// (300,5)-(360,20), the number at (365,12) in (360,5)-(415,20).
        /// </summary>
        void TitleBlock(double x, double y, Rotation rotation, double scale, string title, string number)
        {
            // Maps a point in frame coordinates into the drawing by scaling it and turning it
            // about (x,y); for 90° at 1:100 from the origin, local (310,12) lands at
            // (−1200,31000).
            Point3D At(double lx, double ly)
            {
                switch (rotation)
                {
                    case Rotation.Angle90: return new Point3D(x - ly * scale, y + lx * scale, 0);
                    case Rotation.Angle180: return new Point3D(x - lx * scale, y - ly * scale, 0);
                    case Rotation.Angle270: return new Point3D(x + ly * scale, y - lx * scale, 0);
                    default: return new Point3D(x + lx * scale, y + ly * scale, 0);
                }
            }
            // Text height scales with the frame, so the title block matches one drawn at that
            // scale.
            _cad.Drawing.Texts.Add(new TextEntity { Id = _cad.Drawing.NextId(), Text = title, Position = At(310, 12), Height = 5 * scale });
            _cad.Drawing.Texts.Add(new TextEntity { Id = _cad.Drawing.NextId(), Text = number, Position = At(365, 12), Height = 5 * scale });
        }

        [Fact]
        public void P6_RegionsPickedOnARotatedFrameAreSavedAndNameTheFramesInThePlotWindow()
        {
            // One A3横 already in the drawing at 0° and 1:1; the texts of the one about to be placed at 90° and 1:100.
            _cad.Drawing.Frames.Add(new FrameRef { Id = 1, FrameId = 301, Position = new Point3D(100000, 0, 0) });
            // This title block belongs to the frame already at (100000,0), unrotated and at 1:1.
            TitleBlock(100000, 0, Rotation.Angle0, 1, "二层平面图", "建施-02");
            TitleBlock(0, 0, Rotation.Angle90, 100, "一层平面图", "建施-01");

            var form = OpenInsert();
            var click = Place(form, A3, 100, 90);
            // The frame lacks both regions, so after the insertion point the region window opens
            // with empty fields.
            Answer("0,0");
            var region = WaitOpen<SelectRegionForm>();
            Assert.Equal("", Text(region, "textBox_name"));
            // The title window (300,5)-(360,20), turned 90° at 1:100 from the origin, covers x
            // from −2000 to −500 and y from 30000 to 36000, so these corners enclose the title
            // text at (−1200,31000).
            var pick = Click(region, "button_name");
            Answer("-2000,30000");
            Answer("-500,36000");
            Ui.Done(pick);
            // The number window (360,5)-(415,20) maps to y from 36000 to 41500; the corners come
            // in the other order and still enclose the number text at (−1200,36500).
            pick = Click(region, "button_number");
            Answer("-2000,41500");
            Answer("-500,36000");
            Ui.Done(pick);
            Assert.Equal("一层平面图", Text(region, "textBox_name"));
            Assert.Equal("建施-01", Text(region, "textBox_number"));
            pick = Click(region, "button_name"); // a second pick, cancelled, keeps the first region
            Answer(null);
            Ui.Done(pick);
            // OK saves the regions; the next input box belongs to the placing loop, and the cancel
            // ends it.
            Click(region, "button_ok");
            Answer(null);
            Ui.Done(click);

            // The regions are stored on frame definition 301, so they apply to every frame of that
            // kind in the drawing.
            var saved = ReadFrames().Single(f => f.Id == 301);
            Assert.NotNull(saved.RelTitleRect);
            Assert.NotNull(saved.RelNumberRect);
            Ui.Run(() => form.Close());
            var plot = OpenPlot();
            // Both frames, the newly placed one and the earlier one, read their names and numbers
            // from their own title blocks.
            Assert.Equal(new[] { "一层平面图", "二层平面图" }, Column(plot, "Name"));
            Assert.Equal(new[] { "建施-01", "建施-02" }, Column(plot, "Number"));
        }

        [Fact]
        public void TheRegionWindowOpensForAFrameLackingTitleOrNumberUntilCancelledOrNeverAgain()
        {
            TitleBlock(0, 0, Rotation.Angle0, 1, "一层平面图", "建施-01");
            var a3 = FrameCollection.Instance.Single(f => f.DisplayName == A3);
            // Regions are fractions of the frame's width and height, so x from 300/420 to 360/420
            // and y from 5/297 to 20/297 is the title window.
            a3.RelTitleRect = new Rectangle { LeftBottom = new Point3D(300 / 420.0, 5 / 297.0, 0), RightTop = new Point3D(360 / 420.0, 20 / 297.0, 0) };
            FrameCollection.Instance.Save();
            var a4 = FrameCollection.Instance.Single(f => f.DisplayName == "A4横 297×210");
            // A4 gets both regions and never needs the window, while A3 gets only the title.
            a4.RelTitleRect = a4.RelNumberRect = a3.RelTitleRect;
            FrameCollection.Instance.Save();

            var form = OpenInsert();
            // A frame with both regions places without asking.
            var click = Place(form, "A4横 297×210", 1, 0);
            Answer("0,1000");
            Answer(null);
            Ui.Done(click);

            // A3 lacks its number region: the window opens with the title it already reads; 取消 stops it
            // for the rest of this placing only.
            click = Place(form, A3, 1, 0);
            // The window opens after the insertion point and already shows the title read from the
            // title block at the origin.
            Answer("0,0");
            var region = WaitOpen<SelectRegionForm>();
            Assert.Equal("一层平面图", Text(region, "textBox_name"));
            Assert.Equal("", Text(region, "textBox_number"));
            Click(region, "button_cancel");
            Answer("0,2000");
            Answer(null);
            Ui.Done(click);
            click = Place(form, A3, 1, 0);
            Answer("0,4000");
            region = WaitOpen<SelectRegionForm>();

            // 不再提示 is kept: no region window in this placing, nor after a restart of the window.
            Ui.Run(() => Ui.Field<CheckBox>(region, "checkBox_neverPopup").Checked = true);
            // The neverPopup choice is saved as PopupSelectRegionForm false, which the reopened
            // window obeys.
            Click(region, "button_cancel");
            Answer("0,6000");
            Answer(null);
            Ui.Done(click);
            Assert.False(NBSettings.Read().PopupSelectRegionForm);
            Ui.Run(() => form.Close());
            form = OpenInsert();
            click = Place(form, A3, 1, 0);
            Answer("0,8000");
            Answer(null);
            Ui.Done(click);
            // Six frames: one A4 and five A3 placements, none held up by the window.
            Assert.Equal(6, _cad.Drawing.Frames.Count);
        }

        [Fact]
        public void P7_SmartInsertTurnsTheSampleRectanglesIntoFramesCountedPerFrameThatThePlotWindowLists()
        {
            // A sample drawing from the output folder replaces the empty one made in the
            // constructor.
            _cad = CadSystem.Open(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CadHost", "rectangles.json"));
            // Detection runs off the window's thread: it ends while that thread is kept busy.
            var form = Ui.Run(() =>
            {
                var f = _cad.LoadPlugin().SmartInsertFrame();
                // Polls for up to 250 × 20 ms, about 5 s, while holding the UI thread, so the
                // three frames can appear only if detection needs nothing from that thread.
                for (int i = 0; i < 250 && _cad.Drawing.Frames.Count < 3; i++) System.Threading.Thread.Sleep(20);
                Assert.Equal(3, _cad.Drawing.Frames.Count);
                return f;
            });
            var label = Ui.Field<Label>(form, "labMain");
            // The OK button is enabled once the result is shown.
            Ui.WaitFor(() => Ui.Field<Button>(form, "btnOk").Enabled, "the result");
            Assert.Equal("识别完成：A1横 841×594：1个，A3横 420×297：2个", Ui.Run(() => label.Text));
            Assert.Single(_cad.Drawing.Rectangles); // the title block is no frame
            Ui.Run(() => Ui.Field<Button>(form, "btnOk").PerformClick());

            var plot = OpenPlot();
            // The plot grid lists the detected frames with their size names and the titles read
            // from the sample's title blocks.
            Assert.Equal(new[] { "A3", "A3", "A1" }, Column(plot, "SizeName"));
            Assert.Equal(new[] { "一层平面图", "二层平面图", "总平面图" }, Column(plot, "Name"));
        }

        [Fact]
        public void RectanglesAreRecognisedByPaperSizeTimesAWholeScaleTurnedIfNeedTheSmallestScaleFirst()
        {
            var frames = FrameCollection.Instance;
            frames.Remove(frames.Single(f => f.DisplayName == "A3竖 297×420"));
            var custom = new Frame("详图框", 500, 300);
            frames.Add(custom);
            // Saved so that detection works from this reduced list plus the custom frame.
            frames.Save();
            // Each tuple gives left, bottom, right and top of one rectangle.
            var rects = new[]
            {
                (0, 0, 29700, 42000),     // A3 upright, and only A3横 left: turned 90° at 1:100
                (0, 50000, 59400, 92000), // A2横 at 1:100 or A4横 at 1:200: A2
                (0, 100000, 1000, 100600),// 详图框 at 1:2
                (0, 200000, 630, 445.5),  // A3 at 1:1.5: no
                (0, 300000, 420, 296)     // 1 mm short: no
            };
            foreach (var r in rects)
                _cad.Drawing.Rectangles.Add(new RectEntity { Id = _cad.Drawing.NextId(), LeftBottom = new Point3D(r.Item1, r.Item2, 0), RightTop = new Point3D(r.Item3, r.Item4, 0) });

            var form = Ui.Run(() => _cad.LoadPlugin().SmartInsertFrame());
            Ui.WaitFor(() => Ui.Field<Button>(form, "btnOk").Enabled, "the result");

            Assert.Equal("识别完成：A2横 594×420：1个，A3横 420×297：1个，详图框 500×300：1个", Ui.Run(() => Ui.Field<Label>(form, "labMain").Text));
            var a3 = _cad.Drawing.Frames.Single(f => f.FrameId == 301);
            // Turned 90°, local (420,297) at 1:100 maps to (29700−29700, 0+42000), so insertion
            // point x=29700 lays the frame over 0..29700.
            Assert.Equal((Rotation.Angle90, 100.0, 29700.0, 0.0), (a3.Rotation, a3.Scale, a3.Position.X, a3.Position.Y));
            // The 594×420 rectangle fits A2横 at 1:100 and A4横 at 1:200; frame 201 at the smaller
            // scale 100 wins.
            Assert.Equal(100.0, _cad.Drawing.Frames.Single(f => f.FrameId == 201).Scale);
            Assert.Equal(2.0, _cad.Drawing.Frames.Single(f => f.FrameId == custom.Id).Scale);
            // Matched rectangles are removed from the drawing, and the two unmatched ones remain.
            Assert.Equal(2, _cad.Drawing.Rectangles.Count);
        }
    }
}
