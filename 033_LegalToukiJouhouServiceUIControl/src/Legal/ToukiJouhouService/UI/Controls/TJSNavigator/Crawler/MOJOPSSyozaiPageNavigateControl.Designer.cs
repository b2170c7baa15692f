using Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.Crawler {
    partial class MOJOPSSyozaiPageNavigateControl {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private TJSWebSiteBrowser tjsWebSite;

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent() {
            this.tjsWebSite = new TJSWebSiteBrowser();
            this.SuspendLayout();
            // 
            // tjsWebSite
            // 
            this.tjsWebSite.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tjsWebSite.Location = new System.Drawing.Point(0, 0);
            this.tjsWebSite.MinimumSize = new System.Drawing.Size(20, 20);
            this.tjsWebSite.Name = "tjsWebSite";
            this.tjsWebSite.ScriptErrorsSuppressed = true;
            this.tjsWebSite.Size = new System.Drawing.Size(447, 150);
            this.tjsWebSite.TabIndex = 0;
            // 
            // MOJOPSSyozaiPageNavigateControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tjsWebSite);
            this.Name = "MOJOPSSyozaiPageNavigateControl";
            this.Size = new System.Drawing.Size(447, 150);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
