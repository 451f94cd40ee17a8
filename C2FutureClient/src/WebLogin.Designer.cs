namespace C2FutureClient
{
    partial class WebLogin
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebLogin));
            this.broswer_login = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // broswer_login
            // 
            this.broswer_login.Dock = System.Windows.Forms.DockStyle.Fill;
            this.broswer_login.Location = new System.Drawing.Point(0, 0);
            this.broswer_login.MinimumSize = new System.Drawing.Size(20, 20);
            this.broswer_login.Name = "broswer_login";
            this.broswer_login.Size = new System.Drawing.Size(614, 394);
            this.broswer_login.TabIndex = 0;
            this.broswer_login.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.broswer_login_Completed);
            // 
            // WebLogin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(614, 394);
            this.Controls.Add(this.broswer_login);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WebLogin";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "登录-量化易期货交易客户端";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.WebBrowser broswer_login;
    }
}
