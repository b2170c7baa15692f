namespace Legal.WebCam.Control
{
    partial class WebCamView
    {
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.cameraCtrl = new Camera_NET.CameraControl();
            this.SuspendLayout();
            // 
            // cameraCtrl
            // 
            this.cameraCtrl.AutoSize = true;
            this.cameraCtrl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.cameraCtrl.DirectShowLogFilepath = "";
            this.cameraCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cameraCtrl.Location = new System.Drawing.Point(0, 0);
            this.cameraCtrl.Name = "cameraCtrl";
            this.cameraCtrl.Size = new System.Drawing.Size(150, 150);
            this.cameraCtrl.TabIndex = 0;
            this.cameraCtrl.TabStop = false;
            // 
            // WebCamView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cameraCtrl);
            this.Name = "WebCamView";
            this.Load += new System.EventHandler(this.WebCamView_Load);
            this.ControlRemoved += new System.Windows.Forms.ControlEventHandler(this.WebCamView_ControlRemoved);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        private Camera_NET.CameraControl cameraCtrl;
    }
}
