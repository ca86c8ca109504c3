namespace GarnoNix.Scribe
{
    partial class OutputForm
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

        private void InitializeComponent()
        {
            this.btnStart = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnFolder = new System.Windows.Forms.Button();
            this.txtFolderPath = new System.Windows.Forms.TextBox();
            this.radMutipleHtml = new System.Windows.Forms.RadioButton();
            this.chkDisplayHtml = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(451, 128);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(75, 23);
            this.btnStart.TabIndex = 1;
            this.btnStart.Text = "Start";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(370, 128);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "Cancel";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnFolder
            // 
            this.btnFolder.Location = new System.Drawing.Point(38, 38);
            this.btnFolder.Name = "btnFolder";
            this.btnFolder.Size = new System.Drawing.Size(105, 23);
            this.btnFolder.TabIndex = 6;
            this.btnFolder.Text = "Set Output Folder";
            this.btnFolder.Click += new System.EventHandler(this.btnFolder_Click);
            // 
            // txtFolderPath
            // 
            this.txtFolderPath.Location = new System.Drawing.Point(149, 40);
            this.txtFolderPath.Name = "txtFolderPath";
            this.txtFolderPath.Size = new System.Drawing.Size(377, 20);
            this.txtFolderPath.TabIndex = 4;
            this.txtFolderPath.Leave += new System.EventHandler(this.txtFolderPath_Leave);
            // 
            // radMutipleHtml
            // 
            this.radMutipleHtml.AutoSize = true;
            this.radMutipleHtml.Checked = true;
            this.radMutipleHtml.Location = new System.Drawing.Point(12, 12);
            this.radMutipleHtml.Name = "radMutipleHtml";
            this.radMutipleHtml.Size = new System.Drawing.Size(142, 17);
            this.radMutipleHtml.TabIndex = 5;
            this.radMutipleHtml.TabStop = true;
            this.radMutipleHtml.Text = "Multiple Html Documents";
            this.radMutipleHtml.UseVisualStyleBackColor = true;
            // 
            // chkDisplayHtml
            // 
            this.chkDisplayHtml.AutoSize = true;
            this.chkDisplayHtml.Checked = true;
            this.chkDisplayHtml.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkDisplayHtml.Location = new System.Drawing.Point(343, 94);
            this.chkDisplayHtml.Name = "chkDisplayHtml";
            this.chkDisplayHtml.Size = new System.Drawing.Size(183, 17);
            this.chkDisplayHtml.TabIndex = 7;
            this.chkDisplayHtml.Text = "Open Html Pages When Finished";
            this.chkDisplayHtml.UseVisualStyleBackColor = true;
            // 
            // OutputForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(545, 163);
            this.Controls.Add(this.chkDisplayHtml);
            this.Controls.Add(this.radMutipleHtml);
            this.Controls.Add(this.txtFolderPath);
            this.Controls.Add(this.btnFolder);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnStart);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmOutput";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.frmOutput_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnFolder;
        private System.Windows.Forms.TextBox txtFolderPath;
        private System.Windows.Forms.RadioButton radMutipleHtml;
        private System.Windows.Forms.CheckBox chkDisplayHtml;
    }
}
