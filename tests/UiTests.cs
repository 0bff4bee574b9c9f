/*
 * Drives the plug-in's plot window end to end from the test thread. Each test copies the sample
 * drawing and its style files into a fresh temp folder, resets the shared NBSettings singleton and
 * opens the drawing through CadSystem. It then opens the window through the loaded plug-in and
 * waits for its background frame read to finish. Every control access goes through Ui.Run or
 * Ui.Post so it happens on the UI thread, and private controls are reached by field name through
 * Ui.Field. Results are checked in grid columns, output files, the drawing's data and the settings
 * a later window reads back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CadHost;
using DormeLix.Presenter.Entity;
using DormeLix.Presenter.Geometry;
using PdfSharp.Pdf.IO;
using RALRITIA.Async;
using RALRITIA.Connection;
using RALRITIA.UI;
using RALRITIA.UI.Window;
using Xunit;

namespace RALRITIA.Tests
{
    /// <summary>
    /// The plug-in's batch-plot window, started through PluginEntry on the sample drawing held by the
    /// CadHost stand-in, driven on the UI thread as a user would. In the PresenterData collection: the
    /// plug-in's data files are moved aside, and it runs alone after the parallel collections (the windows'
    /// analytics hold pool threads), so NBSessionContext already holds the BimServer fixture's settings.
    /// </summary>
    [Collection("PresenterData")]
    public class UiTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test gets its own folder; the
        /// "N" format gives 32 hex digits with no dashes.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "ui-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Only named here, never created: tests that print expect the window to create it, and
        /// tests that print nothing assert it is absent.
        /// </summary>
        readonly string _out;
        readonly CadSystem _cad;

        /// <summary>
        /// Settings are reset on every run because NBSettings.Instance is shared and earlier tests
        /// change the format, the merge flag, the sort and the last choices; the drawing is opened
        /// last, after its files are in place.
        /// </summary>
        public UiTests()
        {
            Directory.CreateDirectory(Path.Combine(_dir, "styles"));
            // The sample drawing and styles are looked up in a CadHost folder beside the test
            // assembly.
            var sample = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CadHost");
            File.Copy(Path.Combine(sample, "sample.json"), Path.Combine(_dir, "sample.json"));
            foreach (var f in Directory.GetFiles(Path.Combine(sample, "styles")))
                File.Copy(f, Path.Combine(_dir, "styles", Path.GetFileName(f)));
            _out = Path.Combine(_dir, "out");
            var s = NBSettings.Instance;
            // In this pattern {0} is the number and {1} the name, giving names like 建施-01-一层平面图; a
            // frame with neither falls back to its index.
            s.FileNameFormat = "{0}-{1}";
            s.EnableMergPdf = false;
            s.PlotListSortColumn = null;
            // Cleared so the window starts from its own defaults rather than a device or style
            // remembered by another test.
            s.LastPlotDevice = s.LastStyleSheet = null;
            s.LastPlotDir = _out;
            _cad = CadSystem.Open(Path.Combine(_dir, "sample.json"));
        }

        /// <summary>
        /// Windows are closed on the UI thread before the folder is deleted; ToList takes a
        /// snapshot because closing a form removes it from Application.OpenForms during the loop.
        /// </summary>
        public void Dispose()
        {
            Ui.Run(() =>
            {
                foreach (var f in Application.OpenForms.OfType<ToolFormBase>().ToList())
                    f.Close();
            });
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// BatchPrint builds the window on the UI thread, and the frames are read in the
        /// background; the private _loadding flag, used as spelled, is polled until it drops.
        /// </summary>
        PlotForm OpenPlot()
        {
            var form = Ui.Run(() => (PlotForm)_cad.LoadPlugin().BatchPrint());
            Ui.WaitFor(() => !Ui.Field<bool>(form, "_loadding"), "the frames");
            return form;
        }

        static DataGridView Grid(PlotForm f) => Ui.Field<DataGridView>(f, "dataGridView_paper");

        /// <summary>
        /// Convert.ToString turns a null cell into an empty string, so blank cells compare as "",
        /// and check cells read as "True" or "False".
        /// </summary>
        static List<string> Column(PlotForm f, string name)
        {
            return Ui.Run(() => Grid(f).Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[name].Value)).ToList());
        }

        static void Click(Form f, string button) => Ui.Run(() => Ui.Field<Button>(f, button).PerformClick());

        /// <summary>
        /// Raises the grid's protected click handler for column 0 of the given row; the tests show
        /// that this toggles the row's tick.
        /// </summary>
        static void ClickRow(PlotForm f, int row) => Ui.Run(() => Ui.Raise(Grid(f), "OnCellClick", new DataGridViewCellEventArgs(0, row)));

        static void ClickHeader(PlotForm f, string column)
        {
            Ui.Run(() =>
            {
                var g = Grid(f);
                // Row index -1 marks the header, with one left click.
                Ui.Raise(g, "OnColumnHeaderMouseClick", new DataGridViewCellMouseEventArgs(g.Columns[column].Index, -1, 1, 1, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0)));
            });
        }

        /// <summary>
        /// Runs a real begin/end edit so the grid's own end-of-edit handling fires; P1 shows the
        /// new name is written back to the frame's ExData.
        /// </summary>
        static void EditFileName(PlotForm f, int row, string name)
        {
            Ui.Run(() =>
            {
                var g = Grid(f);
                g.CurrentCell = g["FileName", row];
                g.BeginEdit(true);
                g.EditingControl.Text = name;
                g.EndEdit();
            });
        }

        static void Choose(PlotForm f, string combo, string item) => Ui.Run(() => Ui.Field<ComboBox>(f, combo).SelectedItem = item);

        static void SetOutDir(PlotForm f, string dir) => Ui.Run(() => Ui.Field<TextBox>(f, "textBox_outDir").Text = dir);

        /// <summary>
        /// Ordinal ordering keeps the expected file order independent of culture.
        /// </summary>
        static string[] Files(string dir) => Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();

        static string[] Bookmarks(string pdf)
        {
            // Import mode is enough to read the outline titles, which the merged PDF uses as
            // bookmarks.
            using (var doc = PdfReader.Open(pdf, PdfDocumentOpenMode.Import))
                return doc.Outlines.Select(o => o.Title).ToArray();
        }

        [Fact]
        public void P1_FramesAreListedTickedPrintedAndTheLastChoicesComeBack()
        {
            Control.CheckForIllegalCrossThreadCalls = true; // the read's progress reaches the grid on the window's thread
            PlotForm form;
            // The flag is static, so finally restores it; it covers only the open, and the clicks
            // that follow run without the check.
            try { form = OpenPlot(); } finally { Control.CheckForIllegalCrossThreadCalls = false; }
            // Five frames; the first has no name or number, so its file name falls back to its
            // index "1".
            Assert.Equal(new[] { "1", "2", "3", "4", "5" }, Column(form, "Index"));
            Assert.Equal(new[] { "", "一层平面图", "二层平面图", "立面图", "总平面图" }, Column(form, "Name"));
            Assert.Equal(new[] { "", "建施-01", "建施-02", "建施-10", "总施-01" }, Column(form, "Number"));
            Assert.Equal(new[] { "A3", "A3", "A3", "A2", "A3" }, Column(form, "SizeName"));
            Assert.Equal(new[] { "1", "建施-01-一层平面图", "建施-02-二层平面图", "建施-10-立面图", "总施-01-总平面图" }, Column(form, "FileName"));
            Assert.Equal(new[] { "Selected", "Index", "Name", "Number", "SizeName", "FileName", "PlotStatus" }, Ui.Run(() => Grid(form).Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.Name).ToArray()));
            Assert.Equal(new[] { "打印机.pc3", "输出PDF.pc3", "输出PLT.pc3" }, Ui.Run(() => Ui.Field<ComboBox>(form, "comboBox_device").Items.Cast<string>().ToArray()));

            ClickHeader(form, "Selected"); // all off
            // Frames start ticked, so after the header click only these two rows print.
            ClickRow(form, 1);
            ClickRow(form, 2);
            Assert.Equal(new[] { "False", "True", "True", "False", "False" }, Column(form, "Selected"));
            EditFileName(form, 1, "封面");
            Choose(form, "comboBox_device", "打印机.pc3");
            Choose(form, "comboBox_style", "acad.ctb");
            Click(form, "button_print");

            // Only the ticked rows print, under their edited names; the printer device produces
            // .plt files.
            Assert.Equal(new[] { "封面.plt", "建施-02-二层平面图.plt" }, Files(_out));
            Assert.Contains("style: acad.ctb", File.ReadAllLines(Path.Combine(_out, "封面.plt")));
            Assert.Equal(new[] { "", "成功", "成功", "", "" }, Column(form, "PlotStatus"));
            Assert.Equal("封面", _cad.Drawing.Frames.Single(f => f.Id == 1).ExData["NB_FRAME_NAME"]);

            Ui.Run(() => form.Close());
            NBSettings.Instance.PlotListSortColumn = new ColumnSortEntity { Name = "Index", SortOrder = SortOrder.Ascending }; // kept sort: the stored name still wins
            form = OpenPlot();
            // Reopening brings back the device, style and folder used by the last print.
            Assert.Equal("打印机.pc3", Ui.Run(() => Ui.Field<ComboBox>(form, "comboBox_device").SelectedItem));
            Assert.Equal("acad.ctb", Ui.Run(() => Ui.Field<ComboBox>(form, "comboBox_style").SelectedItem));
            Assert.Equal(_out, Ui.Run(() => Ui.Field<TextBox>(form, "textBox_outDir").Text));
            Assert.Equal("封面", Column(form, "FileName")[1]);
        }

        [Fact]
        public void P2_PreviewHandsTheRequestsToTheHostAndThePlotWindowComesBack()
        {
            // Preview clicked once the frames are read but before the grid has them: ignored.
            var (form, previewing) = Ui.Run(() =>
            {
                // The UI thread stays inside this call while it waits, so the background read can
                // finish without its result reaching the grid, which sets up the early click; the
                // wait is capped at 500 × 20 ms, or 10 s.
                var f = (PlotForm)_cad.LoadPlugin().BatchPrint();
                // Binds the window's private ExtractFrames so AsyncManager can be asked about the
                // same method the window started.
                var extract = (Action<AsyncContext>)Delegate.CreateDelegate(typeof(Action<AsyncContext>), f, "ExtractFrames");
                for (int i = 0; i < 500 && AsyncManager.Instance.IsRunning(extract); i++) System.Threading.Thread.Sleep(20);
                Ui.Field<Button>(f, "button_preview").PerformClick();
                return (f, f.IsPreviewing);
            });
            Assert.False(previewing);
            Ui.WaitFor(() => !Ui.Field<bool>(form, "_loadding"), "the frames");
            // Unticks the first frame, which has no number, leaving the four numbered frames for
            // preview.
            ClickRow(form, 0);
            Click(form, "button_preview");
            // The window is hidden during preview and counts as back only once it is visible and
            // no longer previewing.
            Ui.WaitFor(() => form.Visible && !form.IsPreviewing, "the plot window back");
            Assert.Equal(new[] { "建施-01-一层平面图.pdf", "建施-02-二层平面图.pdf", "建施-10-立面图.pdf", "总施-01-总平面图.pdf" },
                _cad.PreviewFiles.Select(Path.GetFileName).ToArray());
            Assert.All(_cad.PreviewFiles, p => Assert.True(File.Exists(p)));
            // Preview files go to the host, not to the output folder.
            Assert.False(Directory.Exists(_out));
        }

        [Fact]
        public void P3_TheTickedFramesAreInsertedAsATableInGridOrder()
        {
            var form = OpenPlot();
            // The first header click sorts ascending and the second sorts descending.
            ClickHeader(form, "Number");
            ClickHeader(form, "Number"); // descending
            ClickRow(form, 4);           // the frame without texts, now last
            Click(form, "btnBuildFrameTable");

            // Building the table closes the window.
            Assert.True(Ui.Run(() => form.IsDisposed));
            var table = _cad.Drawing.Tables.Single();
            Assert.Equal(new[] { "序号", "图号", "图名", "图幅" }, table.Rows[0]);
            Assert.Equal(new[] { "总施-01", "建施-10", "建施-02", "建施-01" }, table.Rows.Skip(1).Select(r => r[1]));
            // 序号 keeps each frame's original index rather than renumbering the table rows.
            Assert.Equal(new[] { "5", "4", "3", "2" }, table.Rows.Skip(1).Select(r => r[0]));
        }

        [Fact]
        public void P4_PrintSettingsChangeTheFileNamePatternAndTheNamesFollow()
        {
            var form = OpenPlot();
            // The click opens a window that holds the UI call until it closes, so it is posted,
            // and Ui.Done awaits it after OK.
            var click = Ui.Post(() => Ui.Field<Button>(form, "button_setFilename").PerformClick());
            Ui.WaitFor(() => Ui.Open<PrintSettingForm>() != null, "the print settings window");
            Ui.Run(() =>
            {
                var ps = Ui.Open<PrintSettingForm>();
                var text = Ui.Field<TextBox>(ps, "textBox_filename");
                Assert.Equal("{图号}-{图名}", text.Text);
                text.Text = "{图名}_{子项}_";
                // With the caret at the end, choosing 序号 appends its variable, which the saved
                // format shows as {4}.
                text.SelectionStart = text.Text.Length;
                Ui.Field<ComboBox>(ps, "comboBox_var").SelectedItem = "序号";
                Ui.Field<CheckBox>(ps, "chxMergPdf").Checked = true;
                Ui.Field<NumericUpDown>(ps, "ndPaddingLeft").Value = 5;
                Ui.Field<Button>(ps, "button_ok").PerformClick();
            });
            Ui.Done(click);

            Assert.Equal("{1}_{2}_{4}", NBSettings.Instance.FileNameFormat);
            Assert.True(NBSettings.Instance.EnableMergPdf);
            Assert.Equal(5, NBSettings.Instance.PrintSettings.Padding.Left);
            // The first frame has no name and no sub-item, so only the separators and its index
            // "1" remain.
            Assert.Equal(new[] { "__1", "一层平面图_1#楼_2", "二层平面图_1#楼_3", "立面图_1#楼_4", "总平面图_2#楼_5" }, Column(form, "FileName"));
        }

        [Fact]
        public void P8_TheShareButtonOpensTheShareWindowWithTheProductAddress()
        {
            var form = OpenPlot();
            Click(form, "btnShare");
            Ui.Run(() =>
            {
                var box = Ui.Open<ShareForm>().Controls.OfType<TextBox>().Single();
                Assert.True(box.ReadOnly);
                // The share window shows the address from NBSessionContext in a read-only box.
                Assert.Equal(NBSessionContext.GetWebURL(), box.Text);
            });
        }

        [Fact]
        public void P9_StyleEditOpensTheStyleFileFoundInTheHostsStyleFolders()
        {
            // An executable style file: opening it runs it, and it writes down its own path.
            var folder = Path.Combine(_dir, "more-styles");
            var marker = Path.Combine(_dir, "opened.txt");
            Directory.CreateDirectory(folder);
            var style = Path.Combine(folder, "edit.ctb");
            // $0 is the path the script was started with; echo appends a newline, which Trim
            // removes before the comparison.
            File.WriteAllText(style, "#!/bin/sh\necho \"$0\" > '" + marker + "'\n");
            // The file must be executable for opening it to run it.
            Process.Start("chmod", "+x '" + style + "'").WaitForExit();
            // The folder is registered by relative name; the script sits under _dir, beside the
            // drawing.
            _cad.Drawing.Host.StyleSheets.Add("edit.ctb");
            _cad.Drawing.Host.StyleSheetDirs.Add("more-styles");

            var form = OpenPlot();
            Choose(form, "comboBox_style", "edit.ctb");
            Click(form, "btnStyleEdit");
            // Waits up to 250 × 20 ms, or 5 s, for the script to run.
            for (int i = 0; i < 250 && !File.Exists(marker); i++) System.Threading.Thread.Sleep(20);
            Assert.Equal(style, File.ReadAllText(marker).Trim());
        }

        [Fact]
        public void FileNamesDropIllegalCharactersPadTheIndexAndFallBackToTheIndex()
        {
            // Six more A3 frames (eleven in all, so 序号 gets two digits); one number holds illegal characters.
            for (int i = 0; i < 6; i++)
            {
                // New frames are spaced 500 apart from x = 2000; each number text sits at x + 360,
                // y = 12 inside its frame.
                var x = 2000 + 500 * i;
                _cad.Drawing.Frames.Add(new FrameRef { Id = 100 + i, FrameId = 301, Position = new Point3D(x, 0, 0) });
                // The first added frame gets a number with characters that are not allowed in file
                // names.
                _cad.Drawing.Texts.Add(new TextEntity { Id = 200 + i, Text = i == 0 ? "总施/<02>*" : "结施-0" + i, Position = new Point3D(x + 360, 12, 0), Height = 5 });
            }
            // Number, then 序号.
            NBSettings.Instance.FileNameFormat = "{0}_{4}";

            var form = OpenPlot();
            // The drawing lists the frame without a number fifth, so extraction order is not number order:
            // each row's name still ends with its own 序号.
            var index = Column(form, "Index");
            var number = Column(form, "Number");
            var file = Column(form, "FileName");
            Assert.Equal(Enumerable.Range(1, 11).Select(i => i.ToString()), index);
            for (int i = 0; i < index.Count; i++)
                Assert.Equal(number[i] == "" ? index[i] : number[i].Replace("/<", "").Replace(">*", "") + "_" + index[i].PadLeft(2, '0'), file[i]);
        }

        [Fact]
        public void DuplicateFileNamesAmongTickedFramesAreRefused()
        {
            var form = OpenPlot();
            // Row 2 takes row 1's name while both are still ticked.
            EditFileName(form, 2, "建施-01-一层平面图");
            // Posted because the refusal message holds the click until it is closed.
            var click = Ui.Post(() => Ui.Field<Button>(form, "button_print").PerformClick());
            Ui.WaitFor(() => Application.OpenForms.Cast<Form>().Any(f => f.Text == "提示"), "the duplicate-name message");
            Ui.Run(() => Application.OpenForms.Cast<Form>().First(f => f.Text == "提示").Close());
            Ui.Done(click);
            // Nothing is printed when the names clash.
            Assert.False(Directory.Exists(_out));

            // Unticking row 1 removes the clash, so rows 0, 2, 3 and 4 print as four files.
            ClickRow(form, 1); // only ticked frames count
            Click(form, "button_print");
            Assert.Equal(4, Files(_out).Length);
        }

        [Fact]
        public void MergedPdfFollowsTheGridOrderAndIsNamedAfterItsFirstFrame()
        {
            NBSettings.Instance.EnableMergPdf = true;
            var form = OpenPlot();
            ClickHeader(form, "Number");
            ClickHeader(form, "Number"); // descending
            // Unticks the frame without a number, which is last after the descending sort.
            ClickRow(form, 4);
            Click(form, "button_print");
            // One file, named after the first ticked row in grid order.
            Assert.Equal(new[] { "总施-01-总平面图.pdf" }, Files(_out));
            Assert.Equal(new[] { "总施-01-总平面图", "建施-10-立面图", "建施-02-二层平面图", "建施-01-一层平面图" }, Bookmarks(Path.Combine(_out, "总施-01-总平面图.pdf")));

            // Merging applies to the 输出PDF devices only.
            Directory.Delete(_out, true);
            // A PLT device prints each frame separately even with merging on.
            Choose(form, "comboBox_device", "输出PLT.pc3");
            Click(form, "button_print");
            Assert.Equal(4, Files(_out).Length);
        }

        [Fact]
        public void SortCyclesAscendingDescendingNoneAndIsKeptNextTime()
        {
            var form = OpenPlot();
            // Rows are already in index order, so the first click, which sorts ascending, leaves
            // them unchanged.
            ClickHeader(form, "Index");
            Assert.Equal(new[] { "1", "2", "3", "4", "5" }, Column(form, "Index"));
            ClickHeader(form, "Index");
            Assert.Equal(new[] { "5", "4", "3", "2", "1" }, Column(form, "Index"));
            // The chosen sort is saved to settings as soon as it changes.
            Assert.Equal(SortOrder.Descending, NBSettings.Instance.PlotListSortColumn.SortOrder);

            Ui.Run(() => form.Close());
            form = OpenPlot();
            Assert.Equal(new[] { "5", "4", "3", "2", "1" }, Column(form, "Index"));
            // The reopened window restores both the row order and the header's sort glyph.
            Assert.Equal(SortOrder.Descending, Ui.Run(() => Grid(form).Columns["Index"].HeaderCell.SortGlyphDirection));

            ClickHeader(form, "Index");
            // A third click clears the sort, removes it from settings and returns the rows to
            // extraction order.
            Assert.Null(NBSettings.Instance.PlotListSortColumn);
            Assert.Equal(new[] { "1", "2", "3", "4", "5" }, Column(form, "Index"));
        }
    }
}
