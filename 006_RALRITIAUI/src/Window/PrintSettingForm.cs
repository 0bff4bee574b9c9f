/*
 * A settings dialog that edits the output file-name template, the four print margins, three
 * recognition flags and a merge-PDF flag. Init copies current values from the passed
 * FileNameFormat and the NBSettings singleton into the controls. OK copies them back and saves
 * both, plus FrameCollection. Cancel only closes, so nothing is written to disk. The template is
 * stored with numeric placeholders such as {0}, but the user edits it with named placeholders,
 * which RefreshFormat is given back on OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DormeLix.Presenter.Entity;
using RALRITIA.UI.Analytics;

namespace RALRITIA.UI.Window
{
    public class PrintSettingForm : ToolFormBase
    {
        /// <summary>
        /// The template object supplied by the caller. Init reads it, and only button_ok_Click
        /// changes and saves it.
        /// </summary>
        private FileNameFormat _fileNameFormat;

        public PrintSettingForm(FileNameFormat fileNameFormat)
        {
            // Controls must exist before Init writes their text and values, and the field must be
            // set before Init reads it.
            InitializeComponent();
            _fileNameFormat = fileNameFormat;
            Init();
        }

        private void Init()
        {
            Text = string.Format("{0}-{1}", Properties.Resources.main_menu_name, Properties.Resources.printSetting);

            labTip.Text = Properties.Resources.descSetFileName;
            label_insertVar.Text = Properties.Resources.insertVar;
            button_ok.Text = Properties.Resources.confirm;
            button_cancel.Text = Properties.Resources.Cancel;

            comboBox_var.Items.Clear();
            comboBox_var.Items.Add("图号");
            comboBox_var.Items.Add("图名");
            comboBox_var.Items.Add("子项");
            comboBox_var.Items.Add("图幅");
            comboBox_var.Items.Add("序号");
            comboBox_var.MouseWheel += ComboBox_var_MouseWheel;

            var tempDisplay = _fileNameFormat.Format;

            // Swaps each numeric placeholder for a named one: with names A and B, "{0}_{1}" is
            // shown as "{A}_{B}". Indexes at or above VAR_NUM stay as digits.
            for (int i = 0; i < FileNameFormat.VAR_NUM; i++)
            {
                var varName = _fileNameFormat.GetVarName(i);
                tempDisplay = tempDisplay.Replace($"{{{i}}}", $"{{{varName}}}");
            }

            textBox_filename.Text = tempDisplay;

            // A missing PrintSettings is created with zero margins so the Padding read below
            // cannot hit null. It stays in memory even on Cancel, but is only saved on OK.
            if (NBSettings.Instance.PrintSettings == null)
            {
                NBSettings.Instance.PrintSettings = new PrintSettings()
                {
                    Padding = new Padding(0),
                };
            }
            
            var padding = NBSettings.Instance.PrintSettings.Padding;
            // NumericUpDown.Value throws if given a value outside Minimum..Maximum. Here that
            // range is 0 to 999999 from the designer defaults, so a stored negative margin would
            // fail.
            ndPaddingLeft.Value = padding.Left;
            ndPaddingTop.Value = padding.Top;
            ndPaddingRight.Value = padding.Right;
            ndPaddingBottom.Value = padding.Bottom;

            chxEnableWucha.Checked = NBSettings.Instance.SmartFrameEnableWucha;
            chxEnableAdjustRotation.Checked = NBSettings.Instance.SmartFrameEnableAdjustRotation;
            chxEnableBoundsAndRect.Checked = NBSettings.Instance.SmartFrameEnableBoundsAndRect;

            chxMergPdf.Checked = NBSettings.Instance.EnableMergPdf;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            new ScreenAnalyticsItem("打印设置").UploadAsync();
            new EventAnalyticsItem("打印设置", "打开").UploadAsync();
        }

        /// <summary>
        /// Marks wheel scrolling as handled so the list's selection cannot change. A change would
        /// fire SelectedIndexChanged and insert a placeholder into the name.
        /// </summary>
        private void ComboBox_var_MouseWheel(object sender, MouseEventArgs e)
        {
            (e as HandledMouseEventArgs).Handled = true;
        }

        private void textBox_filename_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Puts "{name}" at the caret, or in place of the selected text. With text "ab", the caret
        /// at 1 and item X chosen, the result is "a{X}b"; with "b" selected, it becomes "a{X}".
        /// </summary>
        private void comboBox_var_SelectedIndexChanged(object sender, EventArgs e)
        {
            var varName = comboBox_var.SelectedItem as string;
            var tempDisplay = textBox_filename.Text;
            var placeholder = "{" + varName + "}";

            if (textBox_filename.SelectionLength == 0)
            {
                textBox_filename.Text = tempDisplay.Insert(textBox_filename.SelectionStart, placeholder);
            }
            else
            {
                textBox_filename.Text = tempDisplay.Substring(0, textBox_filename.SelectionStart) + placeholder + tempDisplay.Substring(textBox_filename.SelectionStart + textBox_filename.SelectionLength);
            }
        }

        private void SetFileNameForm_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The template is refreshed and saved first, then the flags and margins are copied into
        /// NBSettings before it is saved, and FrameCollection is saved last.
        /// </summary>
        private void button_ok_Click(object sender, EventArgs e)
        {
            _fileNameFormat.RefreshFormat(textBox_filename.Text);
            _fileNameFormat.Save();

            // Guards against PrintSettings having been cleared elsewhere since Init ran.
            if (NBSettings.Instance.PrintSettings == null)
                NBSettings.Instance.PrintSettings = new PrintSettings();

            NBSettings.Instance.SmartFrameEnableWucha = chxEnableWucha.Checked; 
            NBSettings.Instance.SmartFrameEnableAdjustRotation = chxEnableAdjustRotation.Checked; 
            NBSettings.Instance.SmartFrameEnableBoundsAndRect = chxEnableBoundsAndRect.Checked;


            NBSettings.Instance.EnableMergPdf = chxMergPdf.Checked;

            // The spinners' decimal values are cast to int, and Padding takes left, top, right and
            // bottom in that order.
            NBSettings.Instance.PrintSettings.Padding = new Padding((int)ndPaddingLeft.Value, (int)ndPaddingTop.Value, (int)ndPaddingRight.Value, (int)ndPaddingBottom.Value);

            NBSettings.Instance.Save();
            FrameCollection.Instance.Save();

            Close();
        }

        /// <summary>
        /// Disposed in Dispose when disposing is true, after which the base form disposes itself.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.labTip = new System.Windows.Forms.Label();
            this.textBox_filename = new System.Windows.Forms.TextBox();
            this.label_insertVar = new System.Windows.Forms.Label();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.comboBox_var = new System.Windows.Forms.ComboBox();
            this.pnlFileName = new System.Windows.Forms.TableLayoutPanel();
            this.pnlMain = new System.Windows.Forms.TableLayoutPanel();
            this.gbxFileName = new System.Windows.Forms.GroupBox();
            this.gbxBorder = new System.Windows.Forms.GroupBox();
            this.pnlBorder = new System.Windows.Forms.TableLayoutPanel();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.ndPaddingTop = new System.Windows.Forms.NumericUpDown();
            this.ndPaddingBottom = new System.Windows.Forms.NumericUpDown();
            this.ndPaddingLeft = new System.Windows.Forms.NumericUpDown();
            this.ndPaddingRight = new System.Windows.Forms.NumericUpDown();
            this.gbxSmartFrame = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this.chxEnableBoundsAndRect = new System.Windows.Forms.CheckBox();
            this.chxEnableAdjustRotation = new System.Windows.Forms.CheckBox();
            this.chxEnableWucha = new System.Windows.Forms.CheckBox();
            this.gbxFile = new System.Windows.Forms.GroupBox();
            this.chxMergPdf = new System.Windows.Forms.CheckBox();
            this.pnlFileName.SuspendLayout();
            this.pnlMain.SuspendLayout();
            this.gbxFileName.SuspendLayout();
            this.gbxBorder.SuspendLayout();
            this.pnlBorder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ndPaddingTop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ndPaddingBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ndPaddingLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ndPaddingRight)).BeginInit();
            this.gbxSmartFrame.SuspendLayout();
            this.gbxFile.SuspendLayout();
            this.SuspendLayout();
            // 
            // labTip
            // 
            this.pnlFileName.SetColumnSpan(this.labTip, 6);
            this.labTip.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labTip.Location = new System.Drawing.Point(3, 0);
            this.labTip.Name = "labTip";
            this.labTip.Size = new System.Drawing.Size(653, 30);
            this.labTip.TabIndex = 0;
            this.labTip.Text = "在下方编辑区域输入文本，插入公式{图号}_{图名}，返回的图名为“图号_图名”";
            // 
            // textBox_filename
            // 
            this.pnlFileName.SetColumnSpan(this.textBox_filename, 5);
            this.textBox_filename.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox_filename.Location = new System.Drawing.Point(103, 65);
            this.textBox_filename.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.textBox_filename.Name = "textBox_filename";
            this.textBox_filename.Size = new System.Drawing.Size(553, 21);
            this.textBox_filename.TabIndex = 3;
            this.textBox_filename.Click += new System.EventHandler(this.textBox_filename_Click);
            // 
            // label_insertVar
            // 
            this.label_insertVar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_insertVar.Location = new System.Drawing.Point(3, 30);
            this.label_insertVar.Name = "label_insertVar";
            this.label_insertVar.Size = new System.Drawing.Size(94, 30);
            this.label_insertVar.TabIndex = 1;
            this.label_insertVar.Text = "插入变量";
            this.label_insertVar.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // button_ok
            // 
            this.button_ok.Location = new System.Drawing.Point(514, 485);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(74, 24);
            this.button_ok.TabIndex = 4;
            this.button_ok.Text = "确定";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // button_cancel
            // 
            this.button_cancel.Location = new System.Drawing.Point(594, 485);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(74, 24);
            this.button_cancel.TabIndex = 5;
            this.button_cancel.Text = "取消";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // comboBox_var
            // 
            this.comboBox_var.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBox_var.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_var.FormattingEnabled = true;
            this.comboBox_var.Location = new System.Drawing.Point(103, 35);
            this.comboBox_var.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.comboBox_var.Name = "comboBox_var";
            this.comboBox_var.Size = new System.Drawing.Size(94, 20);
            this.comboBox_var.TabIndex = 2;
            this.comboBox_var.SelectedIndexChanged += new System.EventHandler(this.comboBox_var_SelectedIndexChanged);
            // 
            // pnlFileName
            // 
            this.pnlFileName.ColumnCount = 6;
            this.pnlFileName.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.pnlFileName.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.pnlFileName.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.pnlFileName.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.pnlFileName.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.pnlFileName.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.pnlFileName.Controls.Add(this.labTip, 0, 0);
            this.pnlFileName.Controls.Add(this.comboBox_var, 1, 1);
            this.pnlFileName.Controls.Add(this.label_insertVar, 0, 1);
            this.pnlFileName.Controls.Add(this.textBox_filename, 1, 2);
            this.pnlFileName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFileName.Location = new System.Drawing.Point(3, 17);
            this.pnlFileName.Name = "pnlFileName";
            this.pnlFileName.RowCount = 5;
            this.pnlFileName.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.pnlFileName.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.pnlFileName.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.pnlFileName.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.pnlFileName.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnlFileName.Size = new System.Drawing.Size(659, 97);
            this.pnlFileName.TabIndex = 0;
            // 
            // pnlMain
            // 
            this.pnlMain.ColumnCount = 3;
            this.pnlMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.pnlMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.pnlMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.pnlMain.Controls.Add(this.gbxFileName, 0, 0);
            this.pnlMain.Controls.Add(this.gbxBorder, 0, 1);
            this.pnlMain.Controls.Add(this.gbxSmartFrame, 0, 2);
            this.pnlMain.Controls.Add(this.button_ok, 1, 5);
            this.pnlMain.Controls.Add(this.button_cancel, 2, 5);
            this.pnlMain.Controls.Add(this.gbxFile, 0, 3);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(10, 10);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.RowCount = 6;
            this.pnlMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 125F));
            this.pnlMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.pnlMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 175F));
            this.pnlMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 56F));
            this.pnlMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.pnlMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.pnlMain.Size = new System.Drawing.Size(671, 512);
            this.pnlMain.TabIndex = 0;
            // 
            // gbxFileName
            // 
            this.pnlMain.SetColumnSpan(this.gbxFileName, 3);
            this.gbxFileName.Controls.Add(this.pnlFileName);
            this.gbxFileName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbxFileName.Location = new System.Drawing.Point(3, 3);
            this.gbxFileName.Margin = new System.Windows.Forms.Padding(3, 3, 3, 5);
            this.gbxFileName.Name = "gbxFileName";
            this.gbxFileName.Size = new System.Drawing.Size(665, 117);
            this.gbxFileName.TabIndex = 0;
            this.gbxFileName.TabStop = false;
            this.gbxFileName.Text = "输出名设置";
            // 
            // gbxBorder
            // 
            this.pnlMain.SetColumnSpan(this.gbxBorder, 3);
            this.gbxBorder.Controls.Add(this.pnlBorder);
            this.gbxBorder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbxBorder.Location = new System.Drawing.Point(3, 130);
            this.gbxBorder.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.gbxBorder.Name = "gbxBorder";
            this.gbxBorder.Size = new System.Drawing.Size(665, 90);
            this.gbxBorder.TabIndex = 1;
            this.gbxBorder.TabStop = false;
            this.gbxBorder.Text = "打印边距设置";
            // 
            // pnlBorder
            // 
            this.pnlBorder.ColumnCount = 7;
            this.pnlBorder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.pnlBorder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.pnlBorder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.pnlBorder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.pnlBorder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.pnlBorder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.pnlBorder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.pnlBorder.Controls.Add(this.label2, 0, 1);
            this.pnlBorder.Controls.Add(this.label3, 2, 0);
            this.pnlBorder.Controls.Add(this.label4, 2, 1);
            this.pnlBorder.Controls.Add(this.label1, 0, 0);
            this.pnlBorder.Controls.Add(this.label5, 3, 0);
            this.pnlBorder.Controls.Add(this.label6, 3, 1);
            this.pnlBorder.Controls.Add(this.label7, 5, 0);
            this.pnlBorder.Controls.Add(this.label8, 5, 1);
            this.pnlBorder.Controls.Add(this.ndPaddingTop, 1, 0);
            this.pnlBorder.Controls.Add(this.ndPaddingBottom, 1, 1);
            this.pnlBorder.Controls.Add(this.ndPaddingLeft, 4, 0);
            this.pnlBorder.Controls.Add(this.ndPaddingRight, 4, 1);
            this.pnlBorder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBorder.Location = new System.Drawing.Point(3, 17);
            this.pnlBorder.Name = "pnlBorder";
            this.pnlBorder.RowCount = 3;
            this.pnlBorder.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.pnlBorder.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.pnlBorder.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.pnlBorder.Size = new System.Drawing.Size(659, 70);
            this.pnlBorder.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Location = new System.Drawing.Point(3, 30);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(94, 30);
            this.label2.TabIndex = 6;
            this.label2.Text = "下边距";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label3.Location = new System.Drawing.Point(183, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(74, 30);
            this.label3.TabIndex = 2;
            this.label3.Text = "mm";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            this.label4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label4.Location = new System.Drawing.Point(183, 30);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(74, 30);
            this.label4.TabIndex = 8;
            this.label4.Text = "mm";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(94, 30);
            this.label1.TabIndex = 0;
            this.label1.Text = "上边距";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label5
            // 
            this.label5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label5.Location = new System.Drawing.Point(263, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(94, 30);
            this.label5.TabIndex = 3;
            this.label5.Text = "左边距";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label6
            // 
            this.label6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label6.Location = new System.Drawing.Point(263, 30);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(94, 30);
            this.label6.TabIndex = 9;
            this.label6.Text = "右边距";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label7
            // 
            this.label7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label7.Location = new System.Drawing.Point(443, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(74, 30);
            this.label7.TabIndex = 5;
            this.label7.Text = "mm";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label8
            // 
            this.label8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label8.Location = new System.Drawing.Point(443, 30);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(74, 30);
            this.label8.TabIndex = 11;
            this.label8.Text = "mm";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ndPaddingTop
            // 
            this.ndPaddingTop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ndPaddingTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ndPaddingTop.Location = new System.Drawing.Point(103, 5);
            this.ndPaddingTop.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.ndPaddingTop.Maximum = new decimal(new int[] {
            999999,
            0,
            0,
            0});
            this.ndPaddingTop.Name = "ndPaddingTop";
            this.ndPaddingTop.Size = new System.Drawing.Size(74, 21);
            this.ndPaddingTop.TabIndex = 1;
            // 
            // ndPaddingBottom
            // 
            this.ndPaddingBottom.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ndPaddingBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ndPaddingBottom.Location = new System.Drawing.Point(103, 35);
            this.ndPaddingBottom.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.ndPaddingBottom.Maximum = new decimal(new int[] {
            999999,
            0,
            0,
            0});
            this.ndPaddingBottom.Name = "ndPaddingBottom";
            this.ndPaddingBottom.Size = new System.Drawing.Size(74, 21);
            this.ndPaddingBottom.TabIndex = 7;
            // 
            // ndPaddingLeft
            // 
            this.ndPaddingLeft.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ndPaddingLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ndPaddingLeft.Location = new System.Drawing.Point(363, 5);
            this.ndPaddingLeft.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.ndPaddingLeft.Maximum = new decimal(new int[] {
            999999,
            0,
            0,
            0});
            this.ndPaddingLeft.Name = "ndPaddingLeft";
            this.ndPaddingLeft.Size = new System.Drawing.Size(74, 21);
            this.ndPaddingLeft.TabIndex = 4;
            // 
            // ndPaddingRight
            // 
            this.ndPaddingRight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ndPaddingRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ndPaddingRight.Location = new System.Drawing.Point(363, 35);
            this.ndPaddingRight.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.ndPaddingRight.Maximum = new decimal(new int[] {
            999999,
            0,
            0,
            0});
            this.ndPaddingRight.Name = "ndPaddingRight";
            this.ndPaddingRight.Size = new System.Drawing.Size(74, 21);
            this.ndPaddingRight.TabIndex = 10;
            // 
            // gbxSmartFrame
            // 
            this.pnlMain.SetColumnSpan(this.gbxSmartFrame, 3);
            this.gbxSmartFrame.Controls.Add(this.label9);
            this.gbxSmartFrame.Controls.Add(this.chxEnableBoundsAndRect);
            this.gbxSmartFrame.Controls.Add(this.chxEnableAdjustRotation);
            this.gbxSmartFrame.Controls.Add(this.chxEnableWucha);
            this.gbxSmartFrame.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbxSmartFrame.Location = new System.Drawing.Point(3, 230);
            this.gbxSmartFrame.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.gbxSmartFrame.Name = "gbxSmartFrame";
            this.gbxSmartFrame.Size = new System.Drawing.Size(665, 165);
            this.gbxSmartFrame.TabIndex = 2;
            this.gbxSmartFrame.TabStop = false;
            this.gbxSmartFrame.Text = "智能识图";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label9.Location = new System.Drawing.Point(24, 84);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(579, 73);
            this.label9.TabIndex = 3;
            this.label9.Text = "说明：\r\n块内最大矩形尺寸：可能由闭合多边形或线段组成。意外情况：部分图块只能获取到块内第二大的矩形；\r\n块尺寸：包含块原点的块范围尺寸。意外情况：部分块原点不在图框范围内；\r\n如不勾选，则默认以块内最大矩形尺寸来匹配，当出意外情况时，可能匹配失败。" +
    "\r\n如不勾选也可识别成功，为了提高识别速度，可不勾选此项。\r\n";
            this.label9.UseCompatibleTextRendering = true;
            // 
            // chxEnableBoundsAndRect
            // 
            this.chxEnableBoundsAndRect.AutoSize = true;
            this.chxEnableBoundsAndRect.Location = new System.Drawing.Point(8, 65);
            this.chxEnableBoundsAndRect.Name = "chxEnableBoundsAndRect";
            this.chxEnableBoundsAndRect.Size = new System.Drawing.Size(264, 16);
            this.chxEnableBoundsAndRect.TabIndex = 2;
            this.chxEnableBoundsAndRect.Text = "分别使用块内最大矩形尺寸和块尺寸匹配图幅";
            this.chxEnableBoundsAndRect.UseVisualStyleBackColor = true;
            // 
            // chxEnableAdjustRotation
            // 
            this.chxEnableAdjustRotation.AutoSize = true;
            this.chxEnableAdjustRotation.Location = new System.Drawing.Point(8, 43);
            this.chxEnableAdjustRotation.Name = "chxEnableAdjustRotation";
            this.chxEnableAdjustRotation.Size = new System.Drawing.Size(432, 16);
            this.chxEnableAdjustRotation.TabIndex = 1;
            this.chxEnableAdjustRotation.Text = "根据长宽修正方向（仅支持0度和270度），适用于识别目录等没有图签的图幅";
            this.chxEnableAdjustRotation.UseVisualStyleBackColor = true;
            // 
            // chxEnableWucha
            // 
            this.chxEnableWucha.AutoSize = true;
            this.chxEnableWucha.Location = new System.Drawing.Point(8, 21);
            this.chxEnableWucha.Name = "chxEnableWucha";
            this.chxEnableWucha.Size = new System.Drawing.Size(72, 16);
            this.chxEnableWucha.TabIndex = 0;
            this.chxEnableWucha.Text = "启用误差";
            this.chxEnableWucha.UseVisualStyleBackColor = true;
            // 
            // gbxFile
            // 
            this.pnlMain.SetColumnSpan(this.gbxFile, 3);
            this.gbxFile.Controls.Add(this.chxMergPdf);
            this.gbxFile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbxFile.Location = new System.Drawing.Point(3, 403);
            this.gbxFile.Name = "gbxFile";
            this.gbxFile.Size = new System.Drawing.Size(665, 50);
            this.gbxFile.TabIndex = 3;
            this.gbxFile.TabStop = false;
            this.gbxFile.Text = "文件设置";
            // 
            // chxMergPdf
            // 
            this.chxMergPdf.AutoSize = true;
            this.chxMergPdf.Location = new System.Drawing.Point(8, 20);
            this.chxMergPdf.Name = "chxMergPdf";
            this.chxMergPdf.Size = new System.Drawing.Size(90, 16);
            this.chxMergPdf.TabIndex = 0;
            this.chxMergPdf.Text = "合并PDF文件";
            this.chxMergPdf.UseVisualStyleBackColor = true;
            // 
            // PrintSettingForm
            // 
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(691, 532);
            this.Controls.Add(this.pnlMain);
            this.Name = "PrintSettingForm";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.Text = "SetFileNameForm";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SetFileNameForm_FormClosed);
            this.pnlFileName.ResumeLayout(false);
            this.pnlFileName.PerformLayout();
            this.pnlMain.ResumeLayout(false);
            this.gbxFileName.ResumeLayout(false);
            this.gbxBorder.ResumeLayout(false);
            this.pnlBorder.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ndPaddingTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ndPaddingBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ndPaddingLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ndPaddingRight)).EndInit();
            this.gbxSmartFrame.ResumeLayout(false);
            this.gbxSmartFrame.PerformLayout();
            this.gbxFile.ResumeLayout(false);
            this.gbxFile.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion


        private System.Windows.Forms.Label labTip;

        private System.Windows.Forms.TextBox textBox_filename;

        private System.Windows.Forms.Label label_insertVar;

        private System.Windows.Forms.Button button_ok;
        private System.Windows.Forms.Button button_cancel;
        private System.Windows.Forms.ComboBox comboBox_var;
        private System.Windows.Forms.TableLayoutPanel pnlFileName;
        private System.Windows.Forms.TableLayoutPanel pnlMain;
        private System.Windows.Forms.GroupBox gbxFileName;
        private System.Windows.Forms.GroupBox gbxBorder;
        private System.Windows.Forms.TableLayoutPanel pnlBorder;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        /// <summary>
        /// The four margin spinners; Init and button_ok_Click map them one to one onto
        /// PrintSettings.Padding sides.
        /// </summary>
        private System.Windows.Forms.NumericUpDown ndPaddingTop;
        private System.Windows.Forms.NumericUpDown ndPaddingBottom;
        private System.Windows.Forms.NumericUpDown ndPaddingLeft;
        private System.Windows.Forms.NumericUpDown ndPaddingRight;
        private System.Windows.Forms.GroupBox gbxSmartFrame;
        /// <summary>
        /// Each of the four checkboxes mirrors one NBSettings flag, read in Init and written back
        /// only on OK.
        /// </summary>
        private System.Windows.Forms.CheckBox chxEnableWucha;
        private System.Windows.Forms.CheckBox chxEnableAdjustRotation;
        private System.Windows.Forms.CheckBox chxEnableBoundsAndRect;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.GroupBox gbxFile;
        private System.Windows.Forms.CheckBox chxMergPdf;
    }
}
