namespace C2FutureClient
{
    partial class InstDlg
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
            this.broswer_inst = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // broswer_inst
            // 
            this.broswer_inst.Dock = System.Windows.Forms.DockStyle.Fill;
            this.broswer_inst.Location = new System.Drawing.Point(0, 0);
            this.broswer_inst.MinimumSize = new System.Drawing.Size(20, 20);
            this.broswer_inst.Name = "broswer_inst";
            this.broswer_inst.ScrollBarsEnabled = false;
            this.broswer_inst.Size = new System.Drawing.Size(471, 340);
            this.broswer_inst.TabIndex = 0;
            this.broswer_inst.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.broswer_inst_Completed);
            // 
            // InstDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(471, 340);
            this.Controls.Add(this.broswer_inst);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InstDlg";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "选择合约";
            this.Load += new System.EventHandler(this.InstDlg_Load);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.WebBrowser broswer_inst;
    }
}
