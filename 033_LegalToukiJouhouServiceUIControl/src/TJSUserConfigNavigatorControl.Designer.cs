
namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    partial class TJSUserConfigNavigatorControl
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
            this.tjsWSBrowser = new TJSWebSiteBrowser();
            this.SuspendLayout();
            // 
            // tjsWSBrowser
            // 
            this.tjsWSBrowser.Location = new System.Drawing.Point(3, 0);
            this.tjsWSBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.tjsWSBrowser.Name = "tjsWSBrowser";
            this.tjsWSBrowser.Size = new System.Drawing.Size(188, 162);
            this.tjsWSBrowser.TabIndex = 1;
            // 
            // TJSUserConfigNavigatorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tjsWSBrowser);
            this.Name = "TJSUserInfoNavigatorControl";
            this.Size = new System.Drawing.Size(560, 206);
            this.ResumeLayout(false);
        }

        private TJSWebSiteBrowser tjsWSBrowser;
    }
}
