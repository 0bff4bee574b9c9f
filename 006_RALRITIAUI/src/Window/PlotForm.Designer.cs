using RALRITIA.UI.Properties;

namespace RALRITIA.UI.Window
{
    partial class PlotForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.DataGridView dataGridView_paper;
        private System.Windows.Forms.Label label_device;
        private System.Windows.Forms.ComboBox comboBox_device;
        private System.Windows.Forms.Label label_count;
        private System.Windows.Forms.NumericUpDown numericUpDown_count;
        private System.Windows.Forms.Label label_style;
        private System.Windows.Forms.ComboBox comboBox_style;
        private System.Windows.Forms.Label label_outDir;
        private System.Windows.Forms.TextBox textBox_outDir;
        private System.Windows.Forms.Button button_select;
        private System.Windows.Forms.Button button_setFilename;
        private System.Windows.Forms.Button button_preview;
        private System.Windows.Forms.Button button_print;
        
        
        
        private System.Windows.Forms.TableLayoutPanel pnlMain;
        private System.Windows.Forms.Panel pnlRight;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label labSplit;
        private System.Windows.Forms.Button btnBuildFrameTable;
        private System.Windows.Forms.Button btnShare;
        private System.Windows.Forms.WebBrowser wbAd;
        private System.Windows.Forms.Button btnStyleEdit;
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridView_paper = new System.Windows.Forms.DataGridView();
            this.label_device = new System.Windows.Forms.Label();
            this.comboBox_device = new System.Windows.Forms.ComboBox();
            this.label_count = new System.Windows.Forms.Label();
            this.numericUpDown_count = new System.Windows.Forms.NumericUpDown();
            this.label_style = new System.Windows.Forms.Label();
            this.comboBox_style = new System.Windows.Forms.ComboBox();
            this.label_outDir = new System.Windows.Forms.Label();
            this.textBox_outDir = new System.Windows.Forms.TextBox();
            this.button_select = new System.Windows.Forms.Button();
            this.button_setFilename = new System.Windows.Forms.Button();
            this.button_preview = new System.Windows.Forms.Button();
            this.button_print = new System.Windows.Forms.Button();
            this.pnlMain = new System.Windows.Forms.TableLayoutPanel();
            this.pnlRight = new System.Windows.Forms.Panel();
            this.wbAd = new System.Windows.Forms.WebBrowser();
            this.btnShare = new System.Windows.Forms.Button();
            this.btnBuildFrameTable = new System.Windows.Forms.Button();
            this.labSplit = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.btnStyleEdit = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_paper)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_count)).BeginInit();
            this.pnlMain.SuspendLayout();
            this.pnlRight.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView_paper
            // 
            this.dataGridView_paper.AllowUserToAddRows = false;
            this.dataGridView_paper.AllowUserToDeleteRows = false;
            this.dataGridView_paper.AllowUserToResizeRows = false;
            this.dataGridView_paper.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView_paper.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_paper.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView_paper.Location = new System.Drawing.Point(3, 73);
            this.dataGridView_paper.Name = "dataGridView_paper";
            this.dataGridView_paper.RowHeadersVisible = false;
            this.dataGridView_paper.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridView_paper.RowTemplate.Height = 23;
            this.dataGridView_paper.Size = new System.Drawing.Size(783, 496);
            this.dataGridView_paper.TabIndex = 0;
            this.dataGridView_paper.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_paper_CellEndEdit);
            this.dataGridView_paper.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView_paper_CellMouseDoubleClick);
            // 
            // label_device
            // 
            this.label_device.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_device.Location = new System.Drawing.Point(0, 0);
            this.label_device.Margin = new System.Windows.Forms.Padding(0);
            this.label_device.Name = "label_device";
            this.label_device.Size = new System.Drawing.Size(100, 30);
            this.label_device.TabIndex = 0;
            this.label_device.Text = "打印格式";
            this.label_device.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBox_device
            // 
            this.comboBox_device.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_device.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_device.FormattingEnabled = true;
            this.comboBox_device.Location = new System.Drawing.Point(103, 5);
            this.comboBox_device.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.comboBox_device.Name = "comboBox_device";
            this.comboBox_device.Size = new System.Drawing.Size(144, 20);
            this.comboBox_device.TabIndex = 1;
            this.comboBox_device.MouseHover += new System.EventHandler(this.comboBox_device_MouseHover);
            // 
            // label_count
            // 
            this.label_count.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_count.Location = new System.Drawing.Point(510, 0);
            this.label_count.Margin = new System.Windows.Forms.Padding(0);
            this.label_count.Name = "label_count";
            this.label_count.Size = new System.Drawing.Size(100, 30);
            this.label_count.TabIndex = 5;
            this.label_count.Text = "打印份数";
            this.label_count.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label_count.Visible = false;
            // 
            // numericUpDown_count
            // 
            this.numericUpDown_count.Location = new System.Drawing.Point(613, 5);
            this.numericUpDown_count.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.numericUpDown_count.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.numericUpDown_count.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown_count.Name = "numericUpDown_count";
            this.numericUpDown_count.Size = new System.Drawing.Size(82, 21);
            this.numericUpDown_count.TabIndex = 6;
            this.numericUpDown_count.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown_count.Visible = false;
            // 
            // label_style
            // 
            this.label_style.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_style.Location = new System.Drawing.Point(250, 0);
            this.label_style.Margin = new System.Windows.Forms.Padding(0);
            this.label_style.Name = "label_style";
            this.label_style.Size = new System.Drawing.Size(100, 30);
            this.label_style.TabIndex = 2;
            this.label_style.Text = "打印样式";
            this.label_style.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBox_style
            // 
            this.comboBox_style.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_style.FormattingEnabled = true;
            this.comboBox_style.Location = new System.Drawing.Point(353, 5);
            this.comboBox_style.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.comboBox_style.Name = "comboBox_style";
            this.comboBox_style.Size = new System.Drawing.Size(94, 20);
            this.comboBox_style.TabIndex = 3;
            // 
            // label_outDir
            // 
            this.label_outDir.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_outDir.Location = new System.Drawing.Point(0, 30);
            this.label_outDir.Margin = new System.Windows.Forms.Padding(0);
            this.label_outDir.Name = "label_outDir";
            this.label_outDir.Size = new System.Drawing.Size(100, 30);
            this.label_outDir.TabIndex = 7;
            this.label_outDir.Text = "输出路径";
            this.label_outDir.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBox_outDir
            // 
            this.textBox_outDir.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.SetColumnSpan(this.textBox_outDir, 3);
            this.textBox_outDir.Location = new System.Drawing.Point(103, 35);
            this.textBox_outDir.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.textBox_outDir.Name = "textBox_outDir";
            this.textBox_outDir.Size = new System.Drawing.Size(344, 21);
            this.textBox_outDir.TabIndex = 8;
            // 
            // button_select
            // 
            this.button_select.Location = new System.Drawing.Point(453, 33);
            this.button_select.Name = "button_select";
            this.button_select.Size = new System.Drawing.Size(54, 24);
            this.button_select.TabIndex = 9;
            this.button_select.Text = "选择";
            this.button_select.UseVisualStyleBackColor = true;
            this.button_select.Click += new System.EventHandler(this.button_select_Click);
            // 
            // button_setFilename
            // 
            this.button_setFilename.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_setFilename.Location = new System.Drawing.Point(10, 13);
            this.button_setFilename.Name = "button_setFilename";
            this.button_setFilename.Size = new System.Drawing.Size(110, 30);
            this.button_setFilename.TabIndex = 1;
            this.button_setFilename.Text = "打印设置";
            this.button_setFilename.UseVisualStyleBackColor = true;
            this.button_setFilename.Click += new System.EventHandler(this.button_setFilename_Click);
            // 
            // button_preview
            // 
            this.button_preview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_preview.Location = new System.Drawing.Point(10, 487);
            this.button_preview.Name = "button_preview";
            this.button_preview.Size = new System.Drawing.Size(110, 30);
            this.button_preview.TabIndex = 3;
            this.button_preview.Text = "打印预览";
            this.button_preview.UseVisualStyleBackColor = true;
            this.button_preview.Click += new System.EventHandler(this.button_preview_Click);
            // 
            // button_print
            // 
            this.button_print.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_print.Location = new System.Drawing.Point(10, 523);
            this.button_print.Name = "button_print";
            this.button_print.Size = new System.Drawing.Size(110, 30);
            this.button_print.TabIndex = 4;
            this.button_print.Text = "打印";
            this.button_print.UseVisualStyleBackColor = true;
            this.button_print.Click += new System.EventHandler(this.button_print_Click);
            // 
            // pnlMain
            // 
            this.pnlMain.BackColor = System.Drawing.Color.White;
            this.pnlMain.ColumnCount = 2;
            this.pnlMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.pnlMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 135F));
            this.pnlMain.Controls.Add(this.dataGridView_paper, 0, 1);
            this.pnlMain.Controls.Add(this.pnlRight, 1, 0);
            this.pnlMain.Controls.Add(this.tableLayoutPanel1, 0, 0);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(10, 10);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.RowCount = 2;
            this.pnlMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.pnlMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnlMain.Size = new System.Drawing.Size(924, 572);
            this.pnlMain.TabIndex = 0;
            // 
            // pnlRight
            // 
            this.pnlRight.Controls.Add(this.wbAd);
            this.pnlRight.Controls.Add(this.btnShare);
            this.pnlRight.Controls.Add(this.btnBuildFrameTable);
            this.pnlRight.Controls.Add(this.labSplit);
            this.pnlRight.Controls.Add(this.button_print);
            this.pnlRight.Controls.Add(this.button_preview);
            this.pnlRight.Controls.Add(this.button_setFilename);
            this.pnlRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRight.Location = new System.Drawing.Point(792, 3);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Padding = new System.Windows.Forms.Padding(0, 10, 10, 10);
            this.pnlMain.SetRowSpan(this.pnlRight, 2);
            this.pnlRight.Size = new System.Drawing.Size(129, 566);
            this.pnlRight.TabIndex = 1;
            // 
            // wbAd
            // 
            this.wbAd.AllowNavigation = false;
            this.wbAd.AllowWebBrowserDrop = false;
            this.wbAd.CausesValidation = false;
            this.wbAd.IsWebBrowserContextMenuEnabled = false;
            this.wbAd.Location = new System.Drawing.Point(10, 85);
            this.wbAd.MinimumSize = new System.Drawing.Size(20, 20);
            this.wbAd.Name = "wbAd";
            this.wbAd.ScrollBarsEnabled = false;
            this.wbAd.Size = new System.Drawing.Size(110, 360);
            this.wbAd.TabIndex = 6;
            this.wbAd.WebBrowserShortcutsEnabled = false;
            // 
            // btnShare
            // 
            this.btnShare.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnShare.ForeColor = System.Drawing.Color.Green;
            this.btnShare.Location = new System.Drawing.Point(10, 451);
            this.btnShare.Name = "btnShare";
            this.btnShare.Size = new System.Drawing.Size(110, 30);
            this.btnShare.TabIndex = 5;
            this.btnShare.Text = "分享给好友";
            this.btnShare.UseVisualStyleBackColor = true;
            this.btnShare.Click += new System.EventHandler(this.btnShare_Click);
            // 
            // btnBuildFrameTable
            // 
            this.btnBuildFrameTable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBuildFrameTable.Location = new System.Drawing.Point(10, 49);
            this.btnBuildFrameTable.Name = "btnBuildFrameTable";
            this.btnBuildFrameTable.Size = new System.Drawing.Size(110, 30);
            this.btnBuildFrameTable.TabIndex = 2;
            this.btnBuildFrameTable.Text = "生成目录";
            this.btnBuildFrameTable.UseVisualStyleBackColor = true;
            this.btnBuildFrameTable.Click += new System.EventHandler(this.btnBuildFrameTable_Click);
            // 
            // labSplit
            // 
            this.labSplit.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labSplit.Dock = System.Windows.Forms.DockStyle.Left;
            this.labSplit.Location = new System.Drawing.Point(0, 10);
            this.labSplit.Name = "labSplit";
            this.labSplit.Size = new System.Drawing.Size(2, 546);
            this.labSplit.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 7;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.tableLayoutPanel1.Controls.Add(this.button_select, 4, 1);
            this.tableLayoutPanel1.Controls.Add(this.textBox_outDir, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.label_outDir, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label_device, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.comboBox_device, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label_style, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.comboBox_style, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDown_count, 6, 0);
            this.tableLayoutPanel1.Controls.Add(this.label_count, 5, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnStyleEdit, 4, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(783, 64);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // btnStyleEdit
            // 
            this.btnStyleEdit.BackgroundImage = Resources.pen;
            this.btnStyleEdit.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnStyleEdit.Location = new System.Drawing.Point(453, 3);
            this.btnStyleEdit.Name = "btnStyleEdit";
            this.btnStyleEdit.Size = new System.Drawing.Size(24, 24);
            this.btnStyleEdit.TabIndex = 4;
            this.btnStyleEdit.UseVisualStyleBackColor = true;
            this.btnStyleEdit.Click += new System.EventHandler(this.btnStyleEdit_Click);
            // 
            // PlotForm
            // 
            this.ClientSize = new System.Drawing.Size(934, 592);
            this.Controls.Add(this.pnlMain);
            this.Name = "PlotForm";
            this.Padding = new System.Windows.Forms.Padding(10, 10, 0, 10);
            this.Text = "PlotForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PlotForm_FormClosing);
            this.Load += new System.EventHandler(this.PlotForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_paper)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_count)).EndInit();
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            this.pnlRight.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        
    }
}
