/*
 * Tool window that lists frames from the shared FrameCollection, filtered by standard and custom
 * checkboxes, and places the selected frame in the drawing at a chosen scale and rotation. Init
 * loads the collection and the last-used choices from NBSettings, and the checkboxes and the
 * size-mode menu write back to NBSettings and save at once. Scale and rotation are saved when the
 * form closes. Placing goes through LoopLocateFrame, which hides the form and keeps calling
 * LocateFrame, one rectangle drag through IJigger each time, until a drag ends other than OK.
 * Adding, deleting or re-measuring frames changes the collection, then refreshes the list, then
 * saves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DormeLix.Presenter.Entity;
using DormeLix.Presenter.Geometry;
using DormeLix.Presenter.Interface;
using RALRITIA.Common;
using DormeLix.Presenter;
using RALRITIA.UI.Properties;

namespace RALRITIA.UI.Window
{
    /// <summary>
    /// 插入图幅，修改图幅比例窗口
    /// </summary>
    public class SelectFrameForm : ToolFormBase
    {
        /// <summary>
        /// May be left null; every use goes through "?.", and it is handed on to the child dialogs.
        /// </summary>
        public IMessageDisplayer Displayer { get; set; }
        public SelectFrameForm(IDatabase db, IJigger jigger)
        {
            // Controls must exist before Init sets their text and values.
            InitializeComponent();
            _database = db;
            _jigger = jigger;

            Init();
        }

        private void Init()
        {
            KeyPreview = true;
            //控件设置文字
            label_newFrame.Text = Resources.newFrame;
            button_OK.Text = Resources.confirm;
            label_scale.Text = Resources.paperScale;
            label_rotation.Text = Resources.rotate;
            label_degree.Text = Resources.degree;


            //初始化角度
            comboBox_degree.Items.Add(0);
            comboBox_degree.Items.Add(90);
            comboBox_degree.Items.Add(180);
            comboBox_degree.Items.Add(270);
            // The stored Rotation is used directly as a list index, so Rotation's numeric values
            // must match the item order 0, 90, 180, 270. FormClosing stores the index back the
            // same way.
            comboBox_degree.SelectedIndex = (int)NBSettings.Instance.LastFrameRotation;

            Text = $"{Resources.main_menu_name}-{Resources.selectFrame}";

            // The collection must be read before RefreshFrameList fills the list from it.
            _frameCollection.ReadFromFile();
            numericUpDown_scale.Value = NBSettings.Instance.PaperScale;

            chkStandard.Checked = NBSettings.Instance.StandardFrame;
            chkCustom.Checked = NBSettings.Instance.CustomFrame;

            RefreshFrameList();

            // Handlers are attached only after the boxes were set from the settings, so that
            // initial assignment does not trigger a save.
            chkStandard.CheckedChanged += chkStandard_CheckedChanged;
            chkCustom.CheckedChanged += chkStandard_CheckedChanged;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            new Analytics.ScreenAnalyticsItem("选择图幅").UploadAsync();
            new Analytics.EventAnalyticsItem("选择图幅", "打开", null).UploadAsync();
        }


        /// <summary>
        /// With nothing selected the click does nothing.
        /// </summary>
        private void button_OK_Click(object sender, EventArgs e)
        {
            Frame f = listBox_frames.SelectedItem as Frame;
            if (f == null)
            {
                return;
            }

            LoopLocateFrame(f);
        }

        private void label_newFrame_Click(object sender, EventArgs e)
        {
            try
            {
                // Shown modally. The append handler is attached only while the dialog is open, and
                // new frames arrive through AddForm_OnAppendFrame.
                using (AddCustomFrameForm form = new AddCustomFrameForm
                {
                    ShowInTaskbar = false,
                    Displayer = Displayer
                })
                {
                    form.OnAppendFrame += AddForm_OnAppendFrame;
                    form.ShowDialog();
                    form.OnAppendFrame -= AddForm_OnAppendFrame;
                }
            }
            catch (Exception exp)
            {
                Logger.Default.Warn(exp);
                Displayer?.Console(exp.Message);
                new Analytics.ExceptionAnalyticsItem(exp).UploadAsync();
            }
        }

        /// <summary>
        /// Returns false when the drag finishes with OK, which makes LoopLocateFrame start another
        /// placement of the same frame. Ignore, Cancel, Error and any other status return true and
        /// end the loop. The userInteraction argument is not read.
        /// </summary>
        private bool LocateFrame(Frame selected, IUserInteraction userInteraction)
        {
            Hide();

            int paperW = selected.Measurement.Width;
            int paperH = selected.Measurement.Height;
            Logger.Default.InfoFormat("New frame. Size:{0}; Extent:{1}.",
                paperW, paperH);

            #region set parameters
            // The drag starts at the current mouse position converted to world coordinates.
            Point3D ucsCenter = _database.ScreenToWCS(Control.MousePosition);

            double scale = GetScale();
            // The paper size is multiplied by the scale. A 400 x 300 frame at scale 100 is dragged
            // as 40000 x 30000.
            var status = _jigger.DragRectangle(ucsCenter,
                paperW * scale, paperH * scale, GetRotation(), scale, selected, out Rectangle extentRect);

            switch (status)
            {
                case JiggerStatus.OK:
                    Logger.Default.DebugFormat("Frame position. LB:{0}; RT:{1}.",
                        extentRect.LeftBottom, extentRect.RightTop);
                    // The region dialog opens only when the setting allows it, it was not
                    // cancelled earlier in this loop, and the frame still lacks a number or title
                    // region. Cancelling it clears _popupSelectRegionForm, so later placements in
                    // the same loop skip it.
                    if (NBSettings.Instance.PopupSelectRegionForm && _popupSelectRegionForm && (selected.RelNumberRect == null || selected.RelTitleRect == null))
                    {
                        using (var region = new SelectRegionForm(_database, _jigger, selected, _frameCollection, extentRect, GetRotation())
                        {
                            ShowInTaskbar = false,
                            Displayer = Displayer
                        })
                        {
                            region.ShowDialog();
                            _popupSelectRegionForm = !region.Cancelled;
                        }
                    }

                    return false;
                case JiggerStatus.Ignore:
                    break;
                case JiggerStatus.Cancel:
                    break;
                case JiggerStatus.Error:
                    break;
                default:
                    break;
            }
            return true;

            #endregion
        }

        /// <summary>
        /// Maps the selected degree to a Rotation. The combo holds only the four values handled
        /// here, and any other value throws.
        /// </summary>
        private Rotation GetRotation()
        {
            int degree = (int)comboBox_degree.SelectedItem;
            if (degree == 0)
            {
                return Rotation.Angle0;
            }
            else if (degree == 90)
            {
                return Rotation.Angle90;
            }
            else if (degree == 180)
            {
                return Rotation.Angle180;
            }
            else if (degree == 270)
            {
                return Rotation.Angle270;
            }
            throw new ArgumentOutOfRangeException("无法解析的角度");
        }

        private double GetScale()
        {
            return System.Convert.ToDouble(numericUpDown_scale.Value);
        }

        /// <summary>
        /// A null frame is ignored. Otherwise the frame is added, the list is refreshed, and the
        /// collection is saved.
        /// </summary>
        private void AddForm_OnAppendFrame(object sender, Frame frame)
        {
            if (frame != null)
            {
                _frameCollection.Add(frame);
                RefreshFrameList();
                _frameCollection.Save();
            }
        }

        private void 删除图幅ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The selected frames are copied first, so the set to delete is fixed before the
            // collection changes and the list is rebuilt.
            List<Frame> removeList = new List<Frame>();
            foreach (Frame f in listBox_frames.SelectedItems)
            {
                removeList.Add(f);
            }

            if (removeList.Count < 1)
            {
                MessageBox.Show(this, "请先选中列表中需要删除的图幅。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (MessageBox.Show(this, $"您将删除{removeList.Count}个图幅，删除后可能导致图幅无法识别，请确认是否继续？", "询问", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                foreach (Frame f in removeList)
                {
                    _frameCollection.Remove(f);
                }
                RefreshFrameList();
                _frameCollection.Save();
            }
        }

        private void RefreshFrameList()
        {
            bool includeStandard = NBSettings.Instance.StandardFrame;
            bool includeCustom = NBSettings.Instance.CustomFrame;
            listBox_frames.Items.Clear();
            foreach (Frame f in _frameCollection)
            {
                // A standard frame shows only when includeStandard is set, and a custom frame only
                // when includeCustom is set. For IsStandard true the test reduces to
                // includeStandard. With both flags off the list is empty.
                if ((includeStandard || !f.IsStandard) && (includeCustom || f.IsStandard))
                {
                    listBox_frames.Items.Add(f);
                }
            }
        }

        /// <summary>
        /// 列表中鼠标双击
        /// </summary>
        private void listBox_frames_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A double-click on empty space below the items is ignored, so it does not place
            // whatever frame was selected before.
            if (listBox_frames.IndexFromPoint(e.Location) == -1)
            {
                return;
            }

            Frame f = listBox_frames.SelectedItem as Frame;
            if (f == null)
            {
                return;
            }

            LoopLocateFrame(f);
        }

        #region 内部变量
        /// <summary>
        /// The shared singleton instance, so frames added or removed here change the same
        /// collection other code uses.
        /// </summary>
        private FrameCollection _frameCollection = FrameCollection.Instance;
        private IJigger _jigger;
        private IDatabase _database;
        private bool _popupSelectRegionForm = true;
        #endregion

        private void LoopLocateFrame(Frame selected)
        {
            try
            {
                // Reset for each new placement session, so the region dialog can appear again
                // after being cancelled in an earlier session.
                _popupSelectRegionForm = true;
                bool ret = false;
                while (!ret)
                {
                    ret = LocateFrame(selected, null);
                }
                Show();
            }
            catch (Exception exp)
            {
                Logger.Default.Warn(exp);
                Displayer?.Console(exp.Message);
                // LocateFrame hid the form before the failure, so it has to be shown again here as
                // well.
                new Analytics.ExceptionAnalyticsItem(exp).UploadAsync();
                // LocateFrame hid the dialog; it comes back after a failure too.
                Show();
            }
        }

        private void SelectFrameForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }

        private void SelectFrameForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // The decimal value is cast to int. The control is created with a maximum of
                // 10000.
                NBSettings.Instance.PaperScale = (int)numericUpDown_scale.Value;
                NBSettings.Instance.LastFrameRotation = (Rotation)comboBox_degree.SelectedIndex;
                NBSettings.Instance.Save();
            }
            catch (Exception exp)
            {
                // A failed save is only reported, and the form still closes.
                new Analytics.ExceptionAnalyticsItem(exp).UploadAsync();
            }
        }

        /// <summary>
        /// Handles both checkboxes and reads both states, so one handler keeps the two settings and
        /// the filter in step.
        /// </summary>
        private void chkStandard_CheckedChanged(object sender, EventArgs e)
        {
            NBSettings.Instance.StandardFrame = chkStandard.Checked;
            NBSettings.Instance.CustomFrame = chkCustom.Checked;
            RefreshFrameList();
            NBSettings.Instance.Save();
        }

        private void btnShare_Click(object sender, EventArgs e)
        {
            new ShareForm().Show(this);
        }

        private void cmsFrameList_Opening(object sender, CancelEventArgs e)
        {
            // Setting the index here also raises SelectedIndexChanged. That handler does nothing
            // because the mode still equals the stored setting.
            cmbStandardFrameSizeCalcMode.SelectedIndex = (int)NBSettings.Instance.StandardFrameSizeCalcMode;
        }

        private void cmbStandardFrameSizeCalcMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo's item order must match the numeric values of FrameSizeCalcMode.
            var calcMode = (FrameSizeCalcMode)cmbStandardFrameSizeCalcMode.SelectedIndex;
            if (calcMode != NBSettings.Instance.StandardFrameSizeCalcMode)
            {
                NBSettings.Instance.StandardFrameSizeCalcMode = calcMode;
                // Every frame's measurement is reset under the new mode before the list is redrawn
                // and both the collection and the settings are saved.
                foreach (Frame frame in _frameCollection)
                {
                    frame.ResetMeasurement();
                }

                RefreshFrameList();
                _frameCollection.Save();
                NBSettings.Instance.Save();
                cmsFrameList.Hide();
            }
        }

        #region 控件
        private IContainer components;
        private ListBox listBox_frames;
        private Label label_newFrameHint;
        private Label label_newFrame;
        private Button button_OK;
        private TableLayoutPanel pnlMain;
        private Label label_scale;
        private Label label_rotation;
        private NumericUpDown numericUpDown_scale;
        private Label label_degree;
        private ComboBox comboBox_degree;
        private FlowLayoutPanel flowLayoutPanel1;
        private CheckBox chkCustom;
        private CheckBox chkStandard;
        private ContextMenuStrip cmsFrameList;
        private ToolStripMenuItem 删除图幅ToolStripMenuItem;
        private ToolStripMenuItem 标准图幅尺寸计算方式ToolStripMenuItem;
        private ToolStripComboBox cmbStandardFrameSizeCalcMode;
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a 5-row, 4-column layout and wires every event handler except the checkbox ones,
        /// which Init attaches. Values set here, such as checked boxes and a scale of 100, are
        /// replaced by Init from the settings.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            listBox_frames = new ListBox();
            cmsFrameList = new ContextMenuStrip(components);
            删除图幅ToolStripMenuItem = new ToolStripMenuItem();
            标准图幅尺寸计算方式ToolStripMenuItem = new ToolStripMenuItem();
            cmbStandardFrameSizeCalcMode = new ToolStripComboBox();
            label_newFrameHint = new Label();
            label_newFrame = new Label();
            button_OK = new Button();
            pnlMain = new TableLayoutPanel();
            label_scale = new Label();
            label_rotation = new Label();
            numericUpDown_scale = new NumericUpDown();
            label_degree = new Label();
            comboBox_degree = new ComboBox();
            flowLayoutPanel1 = new FlowLayoutPanel();
            chkCustom = new CheckBox();
            chkStandard = new CheckBox();
            cmsFrameList.SuspendLayout();
            pnlMain.SuspendLayout();
            ((ISupportInitialize)numericUpDown_scale).BeginInit();
            flowLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // listBox_frames
            // 
            pnlMain.SetColumnSpan(listBox_frames, 4);
            listBox_frames.ContextMenuStrip = cmsFrameList;
            listBox_frames.Dock = DockStyle.Fill;
            listBox_frames.FormattingEnabled = true;
            listBox_frames.ItemHeight = 12;
            listBox_frames.Location = new System.Drawing.Point(3, 23);
            listBox_frames.Name = "listBox_frames";
            listBox_frames.Size = new System.Drawing.Size(326, 352);
            listBox_frames.TabIndex = 1;
            listBox_frames.MouseDoubleClick += listBox_frames_MouseDoubleClick;
            // 
            // cmsFrameList
            // 
            cmsFrameList.Items.AddRange(new ToolStripItem[] { 删除图幅ToolStripMenuItem, 标准图幅尺寸计算方式ToolStripMenuItem });
            cmsFrameList.Name = "cmsFrameList";
            cmsFrameList.RenderMode = ToolStripRenderMode.System;
            cmsFrameList.ShowImageMargin = false;
            cmsFrameList.Size = new System.Drawing.Size(172, 48);
            cmsFrameList.Opening += cmsFrameList_Opening;
            // 
            // 删除图幅ToolStripMenuItem
            // 
            删除图幅ToolStripMenuItem.Name = "删除图幅ToolStripMenuItem";
            删除图幅ToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            删除图幅ToolStripMenuItem.Text = "删除图幅";
            删除图幅ToolStripMenuItem.ToolTipText = "删除选中的自定义图幅";
            删除图幅ToolStripMenuItem.Click += 删除图幅ToolStripMenuItem_Click;
            // 
            // 标准图幅尺寸计算方式ToolStripMenuItem
            // 
            标准图幅尺寸计算方式ToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { cmbStandardFrameSizeCalcMode });
            标准图幅尺寸计算方式ToolStripMenuItem.Name = "标准图幅尺寸计算方式ToolStripMenuItem";
            标准图幅尺寸计算方式ToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            标准图幅尺寸计算方式ToolStripMenuItem.Text = "标准图幅尺寸计算方式";
            // 
            // cmbStandardFrameSizeCalcMode
            // 
            cmbStandardFrameSizeCalcMode.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbStandardFrameSizeCalcMode.Items.AddRange(new object[] { "四舍五入", "向上取整", "向下取整", "标准尺寸" });
            cmbStandardFrameSizeCalcMode.Name = "cmbStandardFrameSizeCalcMode";
            cmbStandardFrameSizeCalcMode.Size = new System.Drawing.Size(121, 25);
            cmbStandardFrameSizeCalcMode.SelectedIndexChanged += cmbStandardFrameSizeCalcMode_SelectedIndexChanged;
            // 
            // label_newFrameHint
            // 
            pnlMain.SetColumnSpan(label_newFrameHint, 3);
            label_newFrameHint.Dock = DockStyle.Fill;
            label_newFrameHint.Location = new System.Drawing.Point(3, 378);
            label_newFrameHint.Margin = new Padding(3, 0, 0, 0);
            label_newFrameHint.Name = "label_newFrameHint";
            label_newFrameHint.Size = new System.Drawing.Size(247, 30);
            label_newFrameHint.TabIndex = 2;
            label_newFrameHint.Text = "列表中没有想要的图幅？点击";
            label_newFrameHint.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label_newFrame
            // 
            label_newFrame.AutoSize = true;
            label_newFrame.ForeColor = System.Drawing.SystemColors.HotTrack;
            label_newFrame.Location = new System.Drawing.Point(250, 378);
            label_newFrame.Margin = new Padding(0, 0, 3, 0);
            label_newFrame.Name = "label_newFrame";
            label_newFrame.Size = new System.Drawing.Size(53, 12);
            label_newFrame.TabIndex = 3;
            label_newFrame.Text = "新增图幅";
            label_newFrame.Click += label_newFrame_Click;
            // 
            // button_OK
            // 
            button_OK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button_OK.Location = new System.Drawing.Point(255, 441);
            button_OK.Name = "button_OK";
            button_OK.Size = new System.Drawing.Size(74, 24);
            button_OK.TabIndex = 9;
            button_OK.Text = "确认";
            button_OK.UseVisualStyleBackColor = true;
            button_OK.Click += button_OK_Click;
            // 
            // pnlMain
            // 
            pnlMain.ColumnCount = 4;
            pnlMain.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120F));
            pnlMain.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
            pnlMain.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40F));
            pnlMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            pnlMain.Controls.Add(listBox_frames, 0, 1);
            pnlMain.Controls.Add(label_newFrameHint, 0, 2);
            pnlMain.Controls.Add(label_scale, 0, 3);
            pnlMain.Controls.Add(label_rotation, 0, 4);
            pnlMain.Controls.Add(numericUpDown_scale, 1, 3);
            pnlMain.Controls.Add(label_newFrame, 3, 2);
            pnlMain.Controls.Add(label_degree, 2, 4);
            pnlMain.Controls.Add(comboBox_degree, 1, 4);
            pnlMain.Controls.Add(flowLayoutPanel1, 1, 0);
            pnlMain.Controls.Add(button_OK, 3, 4);
            pnlMain.Dock = DockStyle.Fill;
            pnlMain.Location = new System.Drawing.Point(10, 10);
            pnlMain.Name = "pnlMain";
            pnlMain.RowCount = 5;
            pnlMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            pnlMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            pnlMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            pnlMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            pnlMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            pnlMain.Size = new System.Drawing.Size(332, 468);
            pnlMain.TabIndex = 0;
            // 
            // label_scale
            // 
            label_scale.Dock = DockStyle.Fill;
            label_scale.Location = new System.Drawing.Point(3, 408);
            label_scale.Name = "label_scale";
            label_scale.Size = new System.Drawing.Size(114, 30);
            label_scale.TabIndex = 4;
            label_scale.Text = "图纸比例 1:";
            label_scale.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label_rotation
            // 
            label_rotation.Dock = DockStyle.Fill;
            label_rotation.Location = new System.Drawing.Point(3, 438);
            label_rotation.Name = "label_rotation";
            label_rotation.Size = new System.Drawing.Size(114, 30);
            label_rotation.TabIndex = 6;
            label_rotation.Text = "旋转";
            label_rotation.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // numericUpDown_scale
            // 
            numericUpDown_scale.Dock = DockStyle.Fill;
            numericUpDown_scale.Location = new System.Drawing.Point(123, 413);
            numericUpDown_scale.Margin = new Padding(3, 5, 3, 3);
            numericUpDown_scale.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            numericUpDown_scale.Name = "numericUpDown_scale";
            numericUpDown_scale.Size = new System.Drawing.Size(84, 21);
            numericUpDown_scale.TabIndex = 5;
            numericUpDown_scale.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            // label_degree
            // 
            label_degree.Anchor = AnchorStyles.Left;
            label_degree.AutoSize = true;
            label_degree.Location = new System.Drawing.Point(213, 447);
            label_degree.Name = "label_degree";
            label_degree.Size = new System.Drawing.Size(17, 12);
            label_degree.TabIndex = 8;
            label_degree.Text = "度";
            label_degree.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox_degree
            // 
            comboBox_degree.Dock = DockStyle.Fill;
            comboBox_degree.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox_degree.FormattingEnabled = true;
            comboBox_degree.Location = new System.Drawing.Point(123, 443);
            comboBox_degree.Margin = new Padding(3, 5, 3, 3);
            comboBox_degree.Name = "comboBox_degree";
            comboBox_degree.Size = new System.Drawing.Size(84, 20);
            comboBox_degree.TabIndex = 7;
            // 
            // flowLayoutPanel1
            // 
            pnlMain.SetColumnSpan(flowLayoutPanel1, 3);
            flowLayoutPanel1.Controls.Add(chkCustom);
            flowLayoutPanel1.Controls.Add(chkStandard);
            flowLayoutPanel1.Dock = DockStyle.Fill;
            flowLayoutPanel1.FlowDirection = FlowDirection.RightToLeft;
            flowLayoutPanel1.Location = new System.Drawing.Point(120, 0);
            flowLayoutPanel1.Margin = new Padding(0);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new System.Drawing.Size(212, 20);
            flowLayoutPanel1.TabIndex = 0;
            // 
            // chkCustom
            // 
            chkCustom.AutoSize = true;
            chkCustom.Checked = true;
            chkCustom.CheckState = CheckState.Checked;
            chkCustom.Location = new System.Drawing.Point(149, 3);
            chkCustom.Margin = new Padding(3, 3, 3, 0);
            chkCustom.Name = "chkCustom";
            chkCustom.Size = new System.Drawing.Size(60, 16);
            chkCustom.TabIndex = 1;
            chkCustom.Text = "自定义";
            chkCustom.UseVisualStyleBackColor = true;
            // 
            // chkStandard
            // 
            chkStandard.AutoSize = true;
            chkStandard.Checked = true;
            chkStandard.CheckState = CheckState.Checked;
            chkStandard.Location = new System.Drawing.Point(95, 3);
            chkStandard.Margin = new Padding(3, 3, 3, 0);
            chkStandard.Name = "chkStandard";
            chkStandard.Size = new System.Drawing.Size(48, 16);
            chkStandard.TabIndex = 0;
            chkStandard.Text = "标准";
            chkStandard.UseVisualStyleBackColor = true;
            // 
            // SelectFrameForm
            // 
            ClientSize = new System.Drawing.Size(352, 488);
            Controls.Add(pnlMain);
            Name = "SelectFrameForm";
            Padding = new Padding(10);
            Text = "SelectFrameForm";
            FormClosing += SelectFrameForm_FormClosing;
            KeyDown += SelectFrameForm_KeyDown;
            cmsFrameList.ResumeLayout(false);
            pnlMain.ResumeLayout(false);
            pnlMain.PerformLayout();
            ((ISupportInitialize)numericUpDown_scale).EndInit();
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
