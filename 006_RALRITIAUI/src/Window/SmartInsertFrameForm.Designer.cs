namespace RALRITIA.UI.Window
{
    partial class SmartInsertFrameForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label labMain;
        private System.Windows.Forms.TableLayoutPanel pnlMain;
        private System.Windows.Forms.FlowLayoutPanel pnlBotom;
        private System.Windows.Forms.Button btnOk;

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
            this.labMain = new System.Windows.Forms.Label();
            this.pnlMain = new System.Windows.Forms.TableLayoutPanel();
            this.pnlBotom = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOk = new System.Windows.Forms.Button();
            this.pnlMain.SuspendLayout();
            this.pnlBotom.SuspendLayout();
            this.SuspendLayout();
            // 
            // labMain
            // 
            this.labMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labMain.Location = new System.Drawing.Point(3, 0);
            this.labMain.Name = "labMain";
            this.labMain.Size = new System.Drawing.Size(358, 199);
            this.labMain.TabIndex = 0;
            this.labMain.Text = "label1";
            this.labMain.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlMain
            // 
            this.pnlMain.ColumnCount = 1;
            this.pnlMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.pnlMain.Controls.Add(this.labMain, 0, 0);
            this.pnlMain.Controls.Add(this.pnlBotom, 0, 1);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(10, 10);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.RowCount = 3;
            this.pnlMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.pnlMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.pnlMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnlMain.Size = new System.Drawing.Size(364, 229);
            this.pnlMain.TabIndex = 1;
            // 
            // pnlBotom
            // 
            this.pnlBotom.Controls.Add(this.btnOk);
            this.pnlBotom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBotom.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.pnlBotom.Location = new System.Drawing.Point(0, 199);
            this.pnlBotom.Margin = new System.Windows.Forms.Padding(0);
            this.pnlBotom.Name = "pnlBotom";
            this.pnlBotom.Size = new System.Drawing.Size(364, 30);
            this.pnlBotom.TabIndex = 1;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(272, 3);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(89, 24);
            this.btnOk.TabIndex = 5;
            this.btnOk.Text = "知道了";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // SmartInsertFrameForm
            // 
            this.ClientSize = new System.Drawing.Size(384, 249);
            this.Controls.Add(this.pnlMain);
            this.Name = "SmartInsertFrameForm";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.Text = "SmartInsertFrameForm";
            this.pnlMain.ResumeLayout(false);
            this.pnlBotom.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
