namespace RALRITIA.UI.Window
{
    partial class SelectRegionForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.label_name = new System.Windows.Forms.Label();
            this.label_number = new System.Windows.Forms.Label();
            this.textBox_name = new System.Windows.Forms.TextBox();
            this.textBox_number = new System.Windows.Forms.TextBox();
            this.button_name = new System.Windows.Forms.Button();
            this.button_number = new System.Windows.Forms.Button();
            this.labtRegionComment = new System.Windows.Forms.Label();
            this.labSplit = new System.Windows.Forms.Label();
            this.checkBox_neverPopup = new System.Windows.Forms.CheckBox();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.labClickWhenDisabled = new System.Windows.Forms.Label();
            this.button_item = new System.Windows.Forms.Button();
            this.textBox_item = new System.Windows.Forms.TextBox();
            this.label_item = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label_name
            // 
            this.label_name.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_name.Location = new System.Drawing.Point(3, 30);
            this.label_name.Name = "label_name";
            this.label_name.Size = new System.Drawing.Size(114, 30);
            this.label_name.TabIndex = 3;
            this.label_name.Text = "设置图名区域";
            this.label_name.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label_number
            // 
            this.label_number.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_number.Location = new System.Drawing.Point(3, 60);
            this.label_number.Name = "label_number";
            this.label_number.Size = new System.Drawing.Size(114, 30);
            this.label_number.TabIndex = 6;
            this.label_number.Text = "设置图号区域";
            this.label_number.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBox_name
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.textBox_name, 2);
            this.textBox_name.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox_name.Enabled = false;
            this.textBox_name.Location = new System.Drawing.Point(123, 35);
            this.textBox_name.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.textBox_name.Name = "textBox_name";
            this.textBox_name.Size = new System.Drawing.Size(318, 21);
            this.textBox_name.TabIndex = 4;
            // 
            // textBox_number
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.textBox_number, 2);
            this.textBox_number.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox_number.Enabled = false;
            this.textBox_number.Location = new System.Drawing.Point(123, 65);
            this.textBox_number.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.textBox_number.Name = "textBox_number";
            this.textBox_number.Size = new System.Drawing.Size(318, 21);
            this.textBox_number.TabIndex = 7;
            // 
            // button_name
            // 
            this.button_name.Location = new System.Drawing.Point(447, 33);
            this.button_name.Name = "button_name";
            this.button_name.Size = new System.Drawing.Size(74, 24);
            this.button_name.TabIndex = 5;
            this.button_name.Text = "框选";
            this.button_name.UseVisualStyleBackColor = true;
            this.button_name.Click += new System.EventHandler(this.button_name_Click);
            // 
            // button_number
            // 
            this.button_number.Location = new System.Drawing.Point(447, 63);
            this.button_number.Name = "button_number";
            this.button_number.Size = new System.Drawing.Size(74, 24);
            this.button_number.TabIndex = 8;
            this.button_number.Text = "框选";
            this.button_number.UseVisualStyleBackColor = true;
            this.button_number.Click += new System.EventHandler(this.button_number_Click);
            // 
            // labtRegionComment
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.labtRegionComment, 5);
            this.labtRegionComment.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labtRegionComment.Location = new System.Drawing.Point(3, 90);
            this.labtRegionComment.Name = "labtRegionComment";
            this.labtRegionComment.Size = new System.Drawing.Size(518, 50);
            this.labtRegionComment.TabIndex = 9;
            this.labtRegionComment.Text = "说明：在图纸中框选子项、图名、图号的区域，打印时可以自动命名。";
            this.labtRegionComment.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // labSplit
            // 
            this.labSplit.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.tableLayoutPanel1.SetColumnSpan(this.labSplit, 4);
            this.labSplit.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labSplit.Location = new System.Drawing.Point(3, 143);
            this.labSplit.Name = "labSplit";
            this.labSplit.Size = new System.Drawing.Size(518, 2);
            this.labSplit.TabIndex = 7;
            this.labSplit.Text = "label4";
            // 
            // checkBox_neverPopup
            // 
            this.checkBox_neverPopup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBox_neverPopup.Location = new System.Drawing.Point(3, 148);
            this.checkBox_neverPopup.Name = "checkBox_neverPopup";
            this.checkBox_neverPopup.Size = new System.Drawing.Size(114, 24);
            this.checkBox_neverPopup.TabIndex = 10;
            this.checkBox_neverPopup.Text = "不再提示";
            this.checkBox_neverPopup.UseVisualStyleBackColor = true;
            // 
            // button_ok
            // 
            this.button_ok.Location = new System.Drawing.Point(447, 238);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(74, 24);
            this.button_ok.TabIndex = 12;
            this.button_ok.Text = "确定";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // button_cancel
            // 
            this.button_cancel.Location = new System.Drawing.Point(367, 238);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(74, 24);
            this.button_cancel.TabIndex = 11;
            this.button_cancel.Text = "取消";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 5;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.label_name, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.labClickWhenDisabled, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.textBox_name, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.button_name, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.button_number, 3, 2);
            this.tableLayoutPanel1.Controls.Add(this.checkBox_neverPopup, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.textBox_number, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.labSplit, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.label_number, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.labtRegionComment, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.button_item, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.textBox_item, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label_item, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.button_cancel, 2, 8);
            this.tableLayoutPanel1.Controls.Add(this.button_ok, 3, 8);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(10, 10);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 10;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(524, 266);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // labClickWhenDisabled
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.labClickWhenDisabled, 4);
            this.labClickWhenDisabled.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labClickWhenDisabled.Location = new System.Drawing.Point(3, 175);
            this.labClickWhenDisabled.Name = "labClickWhenDisabled";
            this.labClickWhenDisabled.Size = new System.Drawing.Size(518, 30);
            this.labClickWhenDisabled.TabIndex = 13;
            this.labClickWhenDisabled.Text = "（关闭后可以右击图框打开设置）";
            this.labClickWhenDisabled.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // button_item
            // 
            this.button_item.Location = new System.Drawing.Point(447, 3);
            this.button_item.Name = "button_item";
            this.button_item.Size = new System.Drawing.Size(74, 24);
            this.button_item.TabIndex = 2;
            this.button_item.Text = "框选";
            this.button_item.UseVisualStyleBackColor = true;
            this.button_item.Click += new System.EventHandler(this.button_item_Click);
            // 
            // textBox_item
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.textBox_item, 2);
            this.textBox_item.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox_item.Enabled = false;
            this.textBox_item.Location = new System.Drawing.Point(123, 5);
            this.textBox_item.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.textBox_item.Name = "textBox_item";
            this.textBox_item.Size = new System.Drawing.Size(318, 21);
            this.textBox_item.TabIndex = 1;
            // 
            // label_item
            // 
            this.label_item.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_item.Location = new System.Drawing.Point(3, 0);
            this.label_item.Name = "label_item";
            this.label_item.Size = new System.Drawing.Size(114, 30);
            this.label_item.TabIndex = 0;
            this.label_item.Text = "设置子项区域";
            this.label_item.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // SelectRegionForm
            // 
            this.ClientSize = new System.Drawing.Size(544, 286);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "SelectRegionForm";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.Text = "SelectRegionForm";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SelectRegionForm_FormClosed);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label label_name;
        private System.Windows.Forms.Label label_number;
        private System.Windows.Forms.TextBox textBox_name;
        private System.Windows.Forms.TextBox textBox_number;
        private System.Windows.Forms.Button button_name;
        private System.Windows.Forms.Button button_number;
        private System.Windows.Forms.Label labtRegionComment;
        private System.Windows.Forms.Label labSplit;
        private System.Windows.Forms.CheckBox checkBox_neverPopup;
        private System.Windows.Forms.Button button_ok;
        private System.Windows.Forms.Button button_cancel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button button_item;
        private System.Windows.Forms.TextBox textBox_item;
        private System.Windows.Forms.Label label_item;
        private System.Windows.Forms.Label labClickWhenDisabled;
    }
}
