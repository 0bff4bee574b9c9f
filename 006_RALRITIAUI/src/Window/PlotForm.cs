/*
 * Drives batch plotting of the frames found in a drawing. A background job reads the frames, the
 * form numbers and names them, and the user then picks rows, device, style and folder to print,
 * preview or build a frame table. Until extraction ends, the grid shows one placeholder row that
 * carries read progress, and _framesLoaded, guarded by _framesLoadedLocker, makes the action
 * buttons return early. Grid rows and the _frameBlocks list are tied by each frame's Index, which
 * the row handlers use to find the block behind a row. Device, style, folder and sort column
 * persist in NBSettings between openings.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.VisualBasic.FileIO;
using RALRITIA.Async;
using RALRITIA.UI.Analytics;
using RALRITIA.UI.Properties;
using RALRITIA.Common;
using DormeLix.Presenter.App;
using DormeLix.Presenter.Entity;
using DormeLix.Presenter.Interface;
using DormeLix.Presenter.Pdf;

#endregion

namespace RALRITIA.UI.Window
{
    public partial class PlotForm : ToolFormBase
    {
        /// <summary>
        /// Key under which a hand-edited file name is stored in a frame's extended data; a
        /// non-empty value there overrides the computed name when frames are loaded.
        /// </summary>
        private const string KEY_FRAMEBLOCK_NAME = "NB_FRAME_NAME";
        /// <summary>
        /// Characters stripped from each variable value before it is put into the file-name format,
        /// so a Number such as "A/B:1" contributes "AB1".
        /// </summary>
        private const string ILLEGAL = "\\/:*?\"<>|\r\n";
        /// <summary>
        /// Set by OnClosing on the UI thread and read by OnFrameReadProgress on the extraction
        /// thread to abort a read in progress.
        /// </summary>
        private bool _closing;
        private IDatabase _database;
        /// <summary>
        /// True while the grid holds only the placeholder row; click, sort and re-sort renaming are
        /// skipped until ExtractFrames clears it.
        /// </summary>
        private bool _loadding = true;
        /// <summary>
        /// Backing list for the grid; rows map back to entries through the Index property, not
        /// through row position, because the grid may show a sorted copy.
        /// </summary>
        private List<FrameBlock> _frameBlocks = new List<FrameBlock>();
        /// <summary>
        /// Blocks that reported success in the current batch; emptied when the printer signals the
        /// batch end.
        /// </summary>
        private List<FrameBlock> _printedBlocks = new List<FrameBlock>();
        private IPrinter _printer;
        private IFrameAnalyzer _frameAnalyzer;
        private FileNameFormat _fileNameFormat;
        /// <summary>
        /// Becomes true only after extracted frames are named and bound; read and written under
        /// _framesLoadedLocker.
        /// </summary>
        private bool _framesLoaded;
        private object _framesLoadedLocker = new object();
        /// <summary>
        /// Mirrors the header checkbox, and is reapplied to it after each data binding.
        /// </summary>
        private bool _selectAll = true;

        private ToolTip _listToolTip = new ToolTip();

        public PlotForm(IPrinter printer, IDatabase database, IFrameAnalyzer frameAnalyzer)
        {
            // The designer controls must exist before Init, which relabels them and adds the
            // checkbox column.
            InitializeComponent();
            _database = database;
            _printer = printer;
            _frameAnalyzer = frameAnalyzer;
            _fileNameFormat = new FileNameFormat();
            IsPreviewing = false;
            // Fills the grid with the placeholder, the device list and the last output folder;
            // style sheets are filled later in OnLoad.
            Init();

            
        }
        public event DisplayPreviewEventHandler DisplayPreview;
        
        public bool IsPreviewing
        {
            get;
            set;
        }
        public int PrintedCount
        {
            get;
            private set;
        }

        private void Init()
        {
            // All captions are replaced from resources, so the designer texts only show at design
            // time.
            Text = string.Format("{0}-{1}", Properties.Resources.main_menu_name, Properties.Resources.plot);
            label_device.Text = Properties.Resources.plotDevice;
            label_count.Text = Properties.Resources.plotCount;
            label_style.Text = Properties.Resources.plotStyle;
            label_outDir.Text = Properties.Resources.plotDir;
            button_select.Text = Properties.Resources.select;
            button_setFilename.Text = Properties.Resources.printSetting;
            btnBuildFrameTable.Text = Properties.Resources.build_frame_table;
            button_preview.Text = Properties.Resources.plotPreview;
            button_print.Text = Properties.Resources.plot;

            // Added before any data source is bound, so this column stays at index 0;
            // GetSelectedBlocks and the header handling rely on that position.
            GridViewCheckBoxColumn colSelected = new GridViewCheckBoxColumn()
            {
                
                Name = "Selected", DataPropertyName = "Selected", Frozen = true
            };
            colSelected.HeaderText = string.Empty;
            DatagridViewCheckBoxHeaderCell cell = colSelected.HeaderCell as DatagridViewCheckBoxHeaderCell;
            // A header click sets every frame's Selected to the header state, through
            // PlotForm_OnCheckBoxClicked.
            cell.OnCheckBoxClicked += PlotForm_OnCheckBoxClicked;
            
            //Header row is Checkbox
            dataGridView_paper.Columns.Add(colSelected);

            dataGridView_paper.DataBindingComplete += DataGridView_paper_DataBindingComplete;
            dataGridView_paper.ColumnHeaderMouseClick += DataGridView_paper_ColumnHeaderMouseClick;
            dataGridView_paper.CellClick += DataGridView_paper_CellClick;
            // Must precede SetColStyle, whose Number, SizeName and Index columns only exist once a
            // FrameBlock list has been bound.
            SetDefaultDatasource();
            SetColStyle();
            SetPlotDevice();
            SetLastConfig();

            try
            {
                // The page is optional; any navigation error is swallowed so the form still opens.
                wbAd.Navigate(Resources.PlotAdUrl);
            }
            catch
            {
                //Do nothing
            }
        }

        private void DataGridView_paper_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (_loadding)
                return;
            // Only clicks in the Selected column are handled; a header click (RowIndex -1) flips
            // every frame to the opposite of the header's current Checked value.
            if (dataGridView_paper.Columns[e.ColumnIndex].Name == "Selected")
            {
                var cell = dataGridView_paper.Columns[e.ColumnIndex].HeaderCell as DatagridViewCheckBoxHeaderCell;
                if (e.ColumnIndex == 0 && e.RowIndex == -1)
                {
                    _frameBlocks.ForEach(p =>
                    {
                        p.Selected = !cell.Checked;  
                    });
                    dataGridView_paper.InvalidateColumn(e.ColumnIndex);
                }
                else if (e.ColumnIndex == 0 && e.RowIndex >= 0)
                {
                    var rowCell = dataGridView_paper[e.ColumnIndex, e.RowIndex];
                    // Clicking a row that is currently checked clears the header checkbox, since
                    // not every row is selected any more.
                    if ((bool)rowCell.Value)
                    {
                        _selectAll = false;
                        cell.Checked = _selectAll;
                        dataGridView_paper.InvalidateCell(cell);
                    }

                    // The row's Index cell finds the frame, whose Selected flag is toggled; a row
                    // without a matching frame is left as it is.
                    var idx = _frameBlocks.FindIndex(p => p.Index == (int)dataGridView_paper["Index", e.RowIndex].Value);
                    if (idx >= 0) _frameBlocks[idx].Selected = !_frameBlocks[idx].Selected;
                    dataGridView_paper.InvalidateCell(rowCell);
                }
            }
        }

        /// <summary>
        /// Raised by the header cell with its new state; the state is stored so the next binding
        /// shows the same header.
        /// </summary>
        private void PlotForm_OnCheckBoxClicked(int columnIndex, bool state)
        {
            _selectAll = state;
            _frameBlocks.ForEach(p =>
            {
                p.Selected = state;
            });
        }

        private void SetDefaultDatasource()
        {
            // Placeholder frame shown while extraction runs; its FileName cell is overwritten with
            // progress text by OnFrameReadProgress.
            var frameBlock = new FrameBlock(new DormeLix.Presenter.Geometry.Point3D(), 0, 0, new Rotation(), 1, 0)
            {
                Name = Resources.loadding,
                Number = string.Empty,
                Frame = new Frame(FrameSize.A4, FrameExtent.Zero, DirectionMode.H)
            };
            _frameBlocks = new List<FrameBlock> { frameBlock };
            SetDataSource(_frameBlocks);
            // Set after binding, so the placeholder binding and any handlers it fires all see the
            // loading state.
            _loadding = true;
        }
        
        private void DataGridView_paper_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            (dataGridView_paper.Columns[0].HeaderCell as DatagridViewCheckBoxHeaderCell).Checked = _selectAll;
            // The header cell is not part of the bound data, so it is repainted by hand after each
            // rebind.
            dataGridView_paper.InvalidateCell(dataGridView_paper.Columns[0].HeaderCell);

            foreach (DataGridViewColumn col in dataGridView_paper.Columns)
            {
                if (!string.IsNullOrEmpty(col.DataPropertyName))
                {
                    // Columns are looked up by property name; Mono names generated columns by DisplayName.
                    if (col.Name != col.DataPropertyName)
                    {
                        col.HeaderText = col.Name;
                        col.Name = col.DataPropertyName;
                    }
                    // Programmatic mode stops the grid sorting on its own; ColumnHeaderMouseClick
                    // and RefreshDataSource sort the list instead.
                    col.SortMode = DataGridViewColumnSortMode.Programmatic;
                    if (NBSettings.Instance.PlotListSortColumn != null &&
                        col.Name == NBSettings.Instance.PlotListSortColumn.Name)
                    {
                        // Restores the saved sort arrow on the matching column after each rebind,
                        // since new columns start with no glyph.
                        col.HeaderCell.SortGlyphDirection = NBSettings.Instance.PlotListSortColumn.SortOrder;

                    }
                }
            }
            dataGridView_paper.Refresh();
            dataGridView_paper.RefreshEdit();
        }
        private void DataGridView_paper_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (_loadding)
                return;
            var column = dataGridView_paper.Columns[e.ColumnIndex];

            // The checkbox column and unbound columns are not sortable.
            if (column == null || string.IsNullOrEmpty(column.DataPropertyName) || column.DataPropertyName == "Selected")
                return;

            var order = column.HeaderCell.SortGlyphDirection;

            // Each click advances the column through None, Ascending, Descending and back to None;
            // on the third click the saved sort is cleared, and the loop below resets every glyph,
            // this one included.
            switch (order)
            {
                case SortOrder.None:
                    column.HeaderCell.SortGlyphDirection = SortOrder.Ascending;
                    NBSettings.Instance.PlotListSortColumn = new ColumnSortEntity { Name = column.Name, SortOrder = SortOrder.Ascending};
                    break;
                case SortOrder.Ascending:
                    column.HeaderCell.SortGlyphDirection = SortOrder.Descending;
                    NBSettings.Instance.PlotListSortColumn = new ColumnSortEntity { Name = column.Name, SortOrder = SortOrder.Descending };
                    break;
                case SortOrder.Descending:
                    NBSettings.Instance.PlotListSortColumn = null;
                    break;
            }
            // Saved at once, so the order is restored the next time the form opens.
            NBSettings.Instance.Save();
            
            // Only one column keeps a glyph; every other column is reset to None.
            foreach (DataGridViewColumn col in dataGridView_paper.Columns)
            {
                if (NBSettings.Instance.PlotListSortColumn == null || NBSettings.Instance.PlotListSortColumn.Name != col.Name)
                {
                    col.HeaderCell.SortGlyphDirection = SortOrder.None;
                }
            }

            // Re-sorts and rebinds; after a re-sort RefreshDataSource also recomputes the file
            // names.
            RefreshDataSource();
        }

        private int GetRowNo(DataGridViewRow row)
        {
            return int.Parse(row.Cells["Index"].Value.ToString());
        }

        private void SetLastConfig()
        {
            //Get out dir
            if (!string.IsNullOrEmpty(NBSettings.Instance.LastPlotDir))
            {
                textBox_outDir.Text = NBSettings.Instance.LastPlotDir;
            }
            else
            {
                // With no saved folder, output defaults to a "Plot" folder on the desktop;
                // InternalPrint creates it if missing.
                textBox_outDir.Text = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop), "Plot");
            }
        }

        /// <summary>
        /// Orders the frames by Number, numbers them 1..n and picks each file name. A name
        /// stored in the frame's extended data wins. A frame with neither Name nor Number gets its
        /// index. Otherwise the name comes from the format, so a "序号" value inside a computed
        /// name is the frame's final Index.
        /// </summary>
        private List<FrameBlock> AssignFileNameAndIndex(List<FrameBlock> frameBlocks)
        {
            // Numbers compare as strings, so "10" sorts before "9"; the loop then assigns Index
            // 1..n in this order.
            var orderFrameBlocks = frameBlocks.OrderBy(p => p.Number).ToList();

            for (int i = 0; i < orderFrameBlocks.Count; i++)
            {
                //first reset the index
                orderFrameBlocks[i].Index = i + 1;

                var fileName = GetFileNameInFrameExData(orderFrameBlocks[i]);
                if (string.IsNullOrEmpty(fileName))
                {
                    if (string.IsNullOrEmpty(orderFrameBlocks[i].Name) && string.IsNullOrEmpty(orderFrameBlocks[i].Number))
                    {
                        orderFrameBlocks[i].FileName = orderFrameBlocks[i].Index.ToString();
                    }
                    else
                    {
                        // The count is passed so the index can be zero-padded to the width of the
                        // largest index.
                        orderFrameBlocks[i].FileName = ComputeFileNameByFormat(orderFrameBlocks[i], orderFrameBlocks.Count);
                    }
                }
                else
                {
                    orderFrameBlocks[i].FileName = fileName;
                }
            }

            return orderFrameBlocks;
        }

        private void SetColStyle()
        {
            // These lookups throw if a FrameBlock data source has not been bound yet.
            dataGridView_paper.Columns["Number"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridView_paper.Columns["SizeName"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridView_paper.Columns["Index"].HeaderCell.Style.WrapMode = DataGridViewTriState.False;
            foreach (var col in dataGridView_paper.Columns)
            {
                (col as DataGridViewColumn).HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }
        }

        /// <summary>
        /// Devices come from the database in its order; a saved device is reselected by its exact
        /// text.
        /// </summary>
        private void SetPlotDevice()
        {
            var devices = _database.GetPlotDevices();
            comboBox_device.Items.Clear();
            foreach (var device in devices)
            {
                comboBox_device.Items.Add(device);
            }
            if (comboBox_device.Items.Count > 0)
            {
                if (!string.IsNullOrEmpty(NBSettings.Instance.LastPlotDevice))
                {
                    var index = comboBox_device.Items.IndexOf(NBSettings.Instance.LastPlotDevice);
                    // A saved device no longer in the list (IndexOf gives -1) falls back to the
                    // first entry.
                    comboBox_device.SelectedIndex = index < 0 ? 0 : index;
                }
                else
                {
                    // With no saved device, the second entry is preferred when there are at least
                    // two; one device gives index 0.
                    comboBox_device.SelectedIndex = comboBox_device.Items.Count > 1 ? 1 : 0;
                }
            }
        }

        private void SetPlotSheet()
        {
            var sheets = _database.GetStyleSheets();
            comboBox_style.Items.Clear();
            foreach (var sheet in sheets)
            {
                comboBox_style.Items.Add(sheet);
            }
            if (comboBox_style.Items.Count > 0)
            {
                if (!string.IsNullOrEmpty(NBSettings.Instance.LastStyleSheet))
                {
                    var index = comboBox_style.Items.IndexOf(NBSettings.Instance.LastStyleSheet);
                    // Same rule as devices: an unknown saved sheet falls back to the first entry,
                    // and no saved sheet also picks the first.
                    comboBox_style.SelectedIndex = index < 0 ? 0 : index;
                }
                else
                {
                    comboBox_style.SelectedIndex = 0;
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            new ScreenAnalyticsItem("批量打印").UploadAsync();
            new RALRITIA.UI.Analytics.EventAnalyticsItem("批量打印", "打开", null, 0).UploadAsync();
            // base.OnLoad raises Load, so PlotForm_Load starts frame extraction before the style
            // list is filled.
            base.OnLoad(e);
            SetPlotSheet();
        }

        /// <summary>
        /// Errors are logged and reported, and the empty result makes AssignFileNameAndIndex fall
        /// back to the computed name.
        /// </summary>
        private string GetFileNameInFrameExData(FrameBlock frameBlock)
        {
            try
            {
                return _database.GetFrameExData(frameBlock.ObjectID, KEY_FRAMEBLOCK_NAME);
            }
            catch (Exception e)
            {
                Logger.Default.ErrorFormat("Fail to get ex data from Frame: {0}", e);
                new ExceptionAnalyticsItem(e, "", false).UploadAsync();
                return string.Empty;
            }
        }

        /// <summary>
        /// An empty name clears the stored override; failures are only logged and reported.
        /// </summary>
        private void SetFileNameInFrameExData(FrameBlock frameBlock, string name)
        {
            try
            {
                _database.SetFrameExData(frameBlock.ObjectID, KEY_FRAMEBLOCK_NAME, name);
            }
            catch (Exception e)
            {
                Logger.Default.ErrorFormat("Fail to set ex data of Frame: {0}", e);
                new ExceptionAnalyticsItem(e, "", false).UploadAsync();
            }
        }

        private string ComputeFileNameByFormat(FrameBlock frameBlock, int frameBlockCount)
        {
            try
            {
                // One slot per format variable; a slot left null because no property matched
                // becomes empty text in string.Format.
                var names = new string[FileNameFormat.VAR_NUM];
                for (int i = 0; i < FileNameFormat.VAR_NUM; i++)
                {
                    var key = _fileNameFormat.GetVarName(i);
                    // A property fills a slot when its DisplayName attribute text equals the
                    // variable name; the first matching property wins.
                    foreach (var pro in frameBlock.GetType().GetProperties())
                    {
                        bool setted = false;
                        foreach (var att in pro.GetCustomAttributes(false))
                        {
                            if (att is DisplayNameAttribute)
                            {
                                var dName = (att as DisplayNameAttribute).DisplayName;
                                if (key == dName)
                                {
                                    names[i] = pro.GetValue(frameBlock, null)?.ToString() ?? string.Empty;
                                    if (dName == FrameBlock.COL_INDEX)
                                    {
                                        // The index is zero-padded to the digit count of the frame
                                        // total: with 120 frames, index 7 becomes "007".
                                        names[i] = names[i].PadLeft(frameBlockCount.ToString().Length, '0');
                                    }
                                    setted = true;
                                    break;
                                }
                            }
                        }

                        if (setted)
                        {
                            break;
                        }
                    }
                }

                // Null slots are skipped here, and the others lose every character listed in
                // ILLEGAL.
                for (int i = 0; i < FileNameFormat.VAR_NUM; i++)
                {
                    string name = names[i];
                    if (name != null)
                    {
                        string fixedName = string.Empty;

                        foreach (var c in name)
                        {
                            if (!ILLEGAL.Contains(c))
                            {
                                fixedName += c;
                            }
                        }

                        names[i] = fixedName;
                    }
                }
                // Slot i feeds placeholder {i} in the format; any exception returns the raw format
                // text as the name.
                return string.Format(_fileNameFormat.Format, names);
            }
            catch
            {
                return _fileNameFormat.Format;
            }
        }

        private void button_print_Click(object sender, EventArgs e)
        {
            lock (_framesLoadedLocker)
            {
                // Until extraction has bound real frames, the click does nothing.
                if (!_framesLoaded)
                    return;
            }
            try
            {
                if (SelectedHasDuplicateFileName())
                {
                    MessageBox.Show(this, "本次打印的图幅存在重复的文件名，请修改后再打印。",
                        "提示",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // Removing before adding keeps each handler attached at most once; the finally
                // block detaches them again, so they stay attached only during this click.
                _printer.OnPrindEnd -= Printer_OnPrindEnd;
                _printer.OnPrindEnd += Printer_OnPrindEnd;
                _printer.OnBatchPrintEnd -= Printer_OnBatchPrintEnd;
                _printer.OnBatchPrintEnd += Printer_OnBatchPrintEnd;
                InternalPrint();
            }
            catch (Exception ex)
            {
                // Any error from printing, including GetSelectedBlocks finding no frame for a row,
                // ends up here and is shown to the user.
                Logger.Default.Warn(ex);
                new ExceptionAnalyticsItem(ex, "", false).UploadAsync();
                MessageBox.Show(Resources.printProblem + ex.Message);
            }
            finally
            {
                _printer.OnPrindEnd -= Printer_OnPrindEnd;
                _printer.OnBatchPrintEnd -= Printer_OnBatchPrintEnd;
            }
        }

        /// <summary>
        /// Only checked rows count. Names compare ignoring case, as the file names they become do,
        /// and the first repeat returns true.
        /// </summary>
        private bool SelectedHasDuplicateFileName()
        {
            List<string> names = new List<string>();
            foreach (DataGridViewRow row in dataGridView_paper.Rows)
            {
                // The cell is cast straight to bool, so every row's Selected cell must hold a
                // value.
                if ((bool)row.Cells["Selected"].Value)
                {
                    string name = (string) row.Cells["FileName"].Value;
                    if (!names.Contains(name, StringComparer.OrdinalIgnoreCase))
                    {
                        names.Add(name);
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private void InternalPrint()
        {
            string deviceName = comboBox_device.SelectedItem as string;
            string stylesheet = comboBox_style.SelectedItem as string;
            string outDir = textBox_outDir.Text;
            // Kept separately because merging redirects output to a temporary folder while the
            // merged file goes to the chosen one.
            string orgOutDir = outDir;

            bool mergPdf = false;
            // Merging applies only when enabled in settings and the device name starts with the
            // prefix checked here, compared without case.
            if ( NBSettings.Instance.EnableMergPdf && deviceName.StartsWith("输出PDF", StringComparison.OrdinalIgnoreCase))
            {
                mergPdf = true;
                // A fresh GUID folder under the temp path holds the single-frame PDFs until they
                // are merged.
                outDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            }
            
            try
            {
                // Creates any missing parent folders; an existing folder is accepted. The chosen
                // folder is created too, as a merged PDF goes there. Failure aborts the print.
                FileSystem.CreateDirectory(outDir);
                FileSystem.CreateDirectory(orgOutDir);
            }
            catch (Exception e)
            {
                new ExceptionAnalyticsItem(e, "", false).UploadAsync();
                MessageBox.Show(Resources.folderPathInvalid);
                return;
            }
            var selectedBlocks = GetSelectedBlocks();

            // Paths are built under outDir, so in merge mode the printer writes into the temporary
            // folder.
            var requests = GeneratePlotRequests(outDir, selectedBlocks);
           
            _printer.Print(requests, deviceName, stylesheet);
            if (mergPdf)
            {
                List<string> files = new List<string>(Directory.GetFiles(outDir, "*.pdf"));
                if (files.Count > 0)
                {
                    // Files are ordered by the position of their frame among the selected blocks,
                    // matched on the name minus its four-character extension; a file with no
                    // matching frame gets -1 and sorts first.
                    files = files.OrderBy(p =>
                    {
                        var name = FileSystem.GetName(p);
                        name = name.Remove(name.Length - 4);
                        return selectedBlocks.FindIndex(f => f.FileName.Equals(name, StringComparison.OrdinalIgnoreCase));
                    }).ToList();
                    // The merged file takes the name of the first file in that order, placed in
                    // the chosen folder.
                    var outFile = Path.Combine(orgOutDir, FileSystem.GetName(files[0]));
                    PdfHelper.MergePdfFilesWithBookMark(files.ToArray(), outFile);
                    try
                    {
                        // Cleanup of the temporary folder is best effort; a failure leaves it
                        // behind without an error.
                        FileSystem.DeleteDirectory(outDir, DeleteDirectoryOption.DeleteAllContents);
                    }
                    catch
                    {
                        //Do nothing
                    }
                }
            }

            // Counts the selected frames sent to the printer, not just the ones that reported
            // success.
            PrintedCount = selectedBlocks.Count;
        }

        private void btnBuildFrameTable_Click(object sender, EventArgs e)
        {
            lock (_framesLoadedLocker)
            {
                if (!_framesLoaded)
                    return;
            }
            List<int> selectedIndex = new List<int>();
            foreach (DataGridViewRow row in dataGridView_paper.Rows)
            {
                if ((bool)row.Cells["Selected"].Value)
                {
                    // Frame indexes are collected from the grid's current order, so the table
                    // follows the order shown.
                    selectedIndex.Add((int)row.Cells["Index"].Value);
                }
            }
            if (selectedIndex.Count < 1)
            {
                MessageBox.Show(this, Resources.mustSelectOneMore, Resources.tip,
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // Each index is mapped back to its frame in _frameBlocks before the form closes.
            var blocks = selectedIndex.Select(p => _frameBlocks.Find(q => q.Index == p)).ToArray();
            Close();
            _database.InsertFrameTable(blocks);
        }

        private void button_preview_Click(object sender, EventArgs e)
        {
            lock (_framesLoadedLocker)
            {
                if (!_framesLoaded)
                    return;
            }

            string outDir = textBox_outDir.Text;
            string deviceName = comboBox_device.SelectedItem as string;
            string stylesheet = comboBox_style.SelectedItem as string;
            var selectedBlocks = GetSelectedBlocks();

            var requests = GeneratePlotRequests(outDir, selectedBlocks);
            DisplayPreview?.Invoke(this, new PreviewArg() {Requests = requests, Device = deviceName, StyleSheet = stylesheet});
            // The form is hidden rather than closed, keeping the loaded frames and selection;
            // IsPreviewing marks this state for the code that handles DisplayPreview.
            Hide();
            IsPreviewing = true;
        }

        private List<PlotRequest> GeneratePlotRequests(string outDir, List<FrameBlock> selectedBlocks)
        {
            var requests = new List<PlotRequest>();
            foreach (var block in selectedBlocks)
            {
                var request = new PlotRequest()
                {
                    FrameBlock = block,
                    OutPaths = new List<string>()
                };
                // The frame's FileName is joined to the folder with no extension added here.
                var path = Path.Combine(outDir, block.FileName);

                if ((int) numericUpDown_count.Value == 1)
                {
                    request.OutPaths.Add(path);
                }
                else
                {
                    for (int i = 0; i < (int) numericUpDown_count.Value; i++)
                    {
                        // For more than one copy, a numbered suffix is appended: three copies of a
                        // path ending in "A" give "A(1)", "A(2)" and "A(3)".
                        request.OutPaths.Add(string.Format("{0}({1})", path, i + 1));
                    }
                }
                requests.Add(request);
            }
            return requests;
        }

        private List<FrameBlock> GetSelectedBlocks()
        {
            var selectedBlocks = new List<FrameBlock>();
            // Rows are read in grid order, so the requests follow the current sort.
            for (int i = 0; i < dataGridView_paper.RowCount; i++)
            {
                var selected = dataGridView_paper[0, i];
                if (selected is DataGridViewCheckBoxCell)
                {
                    var box = selected as DataGridViewCheckBoxCell;
                    if (box.Value != null && (bool) box.Value)
                    {
                        int index = GetIndexOfFrame(i);
                        var block = _frameBlocks.FirstOrDefault(f => f.Index == index);
                        if (block == null)
                        {
                            // A checked row whose Index matches no frame stops the whole
                            // collection with an exception.
                            throw new Exception(string.Format(Resources.cantFindFrameByIndex, index));
                        }

                        selectedBlocks.Add(block);
                    }
                }
                else
                {
                    // Column 0 is the checkbox column added in Init; any other cell type there is
                    // treated as an error.
                    throw new Exception(Resources.firstColumnCellHasProblem);
                }
            }
            return selectedBlocks;
        }

        private int GetIndexOfFrame(int rowIndex)
        {
            return (int) dataGridView_paper["Index", rowIndex].Value;
        }


        /// <summary>
        /// Results are stored on the matching frame's PlotStatus and show up in the grid after the
        /// refresh below.
        /// </summary>
        private void Printer_OnPrindEnd(object sender, PrintResultArg arg)
        {
            if (arg.Result == PrintResultArg.Status.Success)
            {
                Logger.Default.DebugFormat("Print Success.");
                if (arg.Block != null)
                {
                    SetPlotStatus(arg.Block.Index, Resources.success);
                }
            }
            else
            {
                Logger.Default.DebugFormat("Print Failed: {0}.", arg.ErrorMsg);
                if (arg.Block != null)
                {
                    SetPlotStatus(arg.Block.Index, arg.ErrorMsg);

                }
            }
            dataGridView_paper.Refresh();
            if (arg.Result == PrintResultArg.Status.Success && arg.Block != null)
            {
                // Only successful blocks are recorded, each at most once per batch.
                if (!_printedBlocks.Contains(arg.Block))
                    _printedBlocks.Add(arg.Block);
            }

        }

        private void Printer_OnBatchPrintEnd(object sender, EventArgs e)
        {
            _printedBlocks.Clear();
        }

        private void SetPlotStatus(int frameIndex, string status)
        {
            FrameBlock block = _frameBlocks.FirstOrDefault(f => f.Index == frameIndex);
            if (block != null)
            {
                block.PlotStatus = status;
            }
        }

        private void button_select_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // An OK result with an empty path leaves the folder box unchanged.
                    if (!string.IsNullOrEmpty(dialog.SelectedPath))
                    {
                        textBox_outDir.Text = dialog.SelectedPath;
                    }
                }
            }
        }

        private void button_setFilename_Click(object sender, EventArgs e)
        {
            using (var form = new PrintSettingForm(_fileNameFormat) {ShowInTaskbar = false})
            {
                // The dialog gets the same format object, and names are recomputed from it
                // afterwards however the dialog was closed.
                form.ShowDialog();
            }
            lock (_framesLoadedLocker)
            {
                if (!_framesLoaded)
                    return;
            }
            // Only runs once frames are loaded; before that the placeholder row has nothing to
            // rename.
            RefreshOutFileNameByFormat(_frameBlocks);
        }

        private void RefreshOutFileNameByFormat(List<FrameBlock> frameBlocks)
        {
            for (int i = 0; i < frameBlocks.Count; i++)
            {
                frameBlocks[i].FileName = ComputeFileNameByFormat(frameBlocks[i], frameBlocks.Count);
                // Stored overrides are cleared, so hand-edited names give way to the format from
                // now on.
                SetFileNameInFrameExData(frameBlocks[i], string.Empty);
            }
            dataGridView_paper.Refresh();
        }

        private void PlotForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Saves the folder, device and style so SetLastConfig, SetPlotDevice and
                // SetPlotSheet restore them next time.
                NBSettings.Instance.LastPlotDir = textBox_outDir.Text;
                NBSettings.Instance.LastPlotDevice = comboBox_device.SelectedItem as string;
                NBSettings.Instance.LastStyleSheet = comboBox_style.SelectedItem as string;
                NBSettings.Instance.Save();
            }
            catch (Exception ex)
            {
                // A failed save is only reported; closing goes on.
                new ExceptionAnalyticsItem(ex, "", false).UploadAsync();
            }
        }

        private void comboBox_device_MouseHover(object sender, EventArgs e)
        {
            _listToolTip.UseFading = true;
            _listToolTip.IsBalloon = true;
            _listToolTip.ShowAlways = true;
            _listToolTip.AutoPopDelay = 5000;
            _listToolTip.InitialDelay = 1000;
            _listToolTip.ReshowDelay = 0;
            // The tooltip shows the full device name, which may be cut off in the narrow combo
            // box.
            _listToolTip.SetToolTip(comboBox_device, comboBox_device.Text);
        }

        private void PlotForm_Load(object sender, EventArgs e)
        {
            lock (_framesLoadedLocker)
            {
                // Extraction runs only once per form; showing it again after a preview does not
                // reread the frames.
                if (_framesLoaded)
                    return;
            }
            // A run already in progress is stopped before a new one starts.
            if (AsyncManager.Instance.IsRunning(ExtractFrames))
            {
                AsyncManager.Instance.StopInvoke(ExtractFrames);
            }
            AsyncManager.Instance.BeginInvoke(ExtractFrames);
        }
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!e.Cancel)
            {
                // Set only when no handler cancelled the close, so a cancelled close leaves
                // extraction running.
                _closing = true;
            }
        }

        private void OnFrameReadProgress(FrameReadProgressEventArgs args)
        {
            if (_closing)
            {
                // Throwing from the progress callback aborts the read; ExtractFrames catches and
                // logs the exception.
                throw new Exception(Resources.userStopPrint);
            }
            // Extraction runs on a background thread; the grid is written on the form's thread.
            UtilityHelper.SafeBeginInvoke(this, () => dataGridView_paper["FileName", 0].Value = string.Format(Resources.frameReadProgressFormat, args.CurrentIndex / (double)args.Totle, args.ReadedCount));
        }

        /// <summary>
        /// The lock is held for the whole extraction. A button's check of _framesLoaded on the UI
        /// thread waits until it ends, and finds it false until the posted grid update has run. If
        /// extraction throws, _framesLoaded stays false, the placeholder row stays, and the buttons
        /// keep returning early.
        /// </summary>
        private void ExtractFrames(AsyncContext context)
        {
            try
            {
                var frameBlocks = new List<FrameBlock>();
                lock (_framesLoadedLocker)
                {
                    
                    var sw = Stopwatch.StartNew();
                    frameBlocks.AddRange(
                    _database.ExtractFrameBlocks(FrameCollection.Instance, OnFrameReadProgress)
                        .ToList());
                    sw.Stop();
                    Logger.Default.DebugFormat("Time for Extract frames: {0} ", sw.Elapsed.TotalSeconds);
                }

                // Grid and list updates are marshalled back to the form's thread. Frames count as
                // loaded only once the list and the grid hold them.
                UtilityHelper.SafeBeginInvoke(this, () =>
                {
                    // Naming and indexing happen before the rebind, so the grid shows final
                    // indexes and names on its first real binding.
                    _frameBlocks = AssignFileNameAndIndex(frameBlocks);
                    RefreshDataSource();
                    lock (_framesLoadedLocker)
                    {
                        _framesLoaded = true;
                    }
                    // Cleared last, so the rebind above does not trigger re-sort renaming and
                    // stored names survive.
                    _loadding = false;
                });

                
            }
            catch (Exception e)
            {
                Logger.Default.Error(e);
                new ExceptionAnalyticsItem(e, "", false).UploadAsync();
            }
        }

        private void RefreshDataSource()
        {
            bool filenameChanged = false;
            // A copy is sorted, so _frameBlocks keeps its own order while the grid shows the
            // sorted view.
            var dataSource = _frameBlocks.ToList();
            if (NBSettings.Instance.PlotListSortColumn != null &&
                !string.IsNullOrEmpty(NBSettings.Instance.PlotListSortColumn.Name) &&
                NBSettings.Instance.PlotListSortColumn.SortOrder != SortOrder.None
                && dataSource != null && dataSource.Count > 0)
            {
                IOrderedEnumerable<FrameBlock> orderedList = null;
                var column = NBSettings.Instance.PlotListSortColumn;
                // A saved column name missing from the grid leaves the list unsorted and the names
                // untouched.
                if (dataGridView_paper.Columns.Contains(column.Name))
                {
                    // The direction comes from the column's glyph, which ColumnHeaderMouseClick or
                    // DataBindingComplete has already set from the saved sort.
                    if ( dataGridView_paper.Columns[column.Name].HeaderCell.SortGlyphDirection == SortOrder.Ascending)
                    {
                        if (orderedList == null)
                        {
                            orderedList = dataSource.OrderBy(p => GetValue(p, column.Name));
                        }
                        else
                        {
                            orderedList = orderedList.OrderBy(p => GetValue(p, column.Name));
                        }
                    }
                    else
                    {
                        if (orderedList == null)
                        {
                            orderedList = dataSource.OrderByDescending(p => GetValue(p, column.Name));
                        }
                        else
                        {
                            orderedList = orderedList.OrderByDescending(p => GetValue(p, column.Name));
                        }
                    }
                    dataSource = orderedList.ToList();
                    filenameChanged = true;
                }
            }
            SetDataSource(dataSource);
            // After a re-sort every file name is recomputed and each frame's stored name is cleared.
            // Hand-edited names do not survive a re-sort. The binding that loads the frames keeps
            // the names AssignFileNameAndIndex gave, so stored names win there.
            if (filenameChanged && !_loadding)
                RefreshOutFileNameByFormat(dataSource);
        }

        private void SetDataSource(object dataSource)
        {
            // Wrapped in a BindingList: Mono keeps the cells of a plain List read-only.
            dataGridView_paper.DataSource = new BindingList<FrameBlock>((List<FrameBlock>)dataSource);
            // Widths are recomputed after every rebind so the progress text and long file names
            // fit.
            dataGridView_paper.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);

        }

        /// <summary>
        /// Maps a column name to the sort key; names not listed here return 0, so every frame gets
        /// the same key.
        /// </summary>
        private object GetValue(FrameBlock frameBlock, string pName)
        {
            switch (pName)
            {
                case "Index":
                    return frameBlock.Index;
                case "Name":
                    return frameBlock.Name;
                case "Number":
                    return frameBlock.Number;
                case "SizeName":
                    return frameBlock.SizeName;
                case "FileName":
                    return frameBlock.FileName;
                case "PlotStatus":
                    return frameBlock.PlotStatus;
            }
            return 0;
        }

        private void dataGridView_paper_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0)
                return;
            // Double-clicking a cell focuses the drawing object behind the row's frame.
            var frameIndex = (int) dataGridView_paper.Rows[e.RowIndex].Cells["Index"].Value;
            var block = _frameBlocks.FirstOrDefault(f => f.Index == frameIndex);
            if (block != null)
            {
                _database.FocusOnObject(block.ObjectID);
            }
            else
            {
                Logger.Default.Error("Cannot find frame with index:" + frameIndex);
            }
        }

        private void dataGridView_paper_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != dataGridView_paper.Columns["FileName"].Index)
                return;
            // Only FileName edits are saved; the new text is stored as the frame's override so
            // later loads keep it.
            int index = GetIndexOfFrame(e.RowIndex);
            var block = _frameBlocks.FirstOrDefault(f => f.Index == index);
            if (block != null)
            {
                var cell = dataGridView_paper[e.ColumnIndex, e.RowIndex];
                SetFileNameInFrameExData(block, (string) cell.Value);
            }
            else
            {
                Logger.Default.Error("Cannot find frame with index:" + index);
            }
        }

        private void btnShare_Click(object sender, EventArgs e)
        {
            ShareForm form = new ShareForm();
            form.Show(this);
        }

        private void btnStyleEdit_Click(object sender, EventArgs e)
        {
            EditStyle(comboBox_style.Text);
        }

        public void EditStyle(string plotStyle)
        {
            try
            {
                // The search path may hold several folders separated by ';', and empty entries are
                // dropped.
                string searchPath = AppHelper.AcadInfo.PrinterStyleSheetDir();
                List<string> paths = new List<string>();
                if (!string.IsNullOrEmpty(searchPath))
                {
                    paths.AddRange(searchPath.Split(new char[] {';'}, StringSplitOptions.RemoveEmptyEntries));
                }
                foreach (var path in paths)
                {
                    var file = Path.Combine(path, plotStyle);
                    if (File.Exists(file))
                    {
                        // The first folder that holds the style file wins, and the file is opened
                        // through the shell; if no folder holds it, nothing happens.
                        Process.Start(file);
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Default.Error(e);
                new ExceptionAnalyticsItem(e, "", false).UploadAsync();
            }
        }
    }
}
