namespace LTJSImporter
{
    public partial class MainForm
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

        #region Windows フォーム デザイナーで生成されたコード

        private void InitializeComponent()
        {
            this.lblTjsDir = new System.Windows.Forms.Label();
            this.txtTjsDir = new System.Windows.Forms.TextBox();
            this.lblBoxDir = new System.Windows.Forms.Label();
            this.txtBoxDir = new System.Windows.Forms.TextBox();
            this.lblBoxType = new System.Windows.Forms.Label();
            this.cmbBoxType = new System.Windows.Forms.ComboBox();
            this.btnImport = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblTjsDir
            // 
            this.lblTjsDir.AutoSize = true;
            this.lblTjsDir.Location = new System.Drawing.Point(12, 15);
            this.lblTjsDir.Name = "lblTjsDir";
            this.lblTjsDir.Text = "TJSデータ";
            // 
            // txtTjsDir
            // 
            this.txtTjsDir.Location = new System.Drawing.Point(100, 12);
            this.txtTjsDir.Name = "txtTjsDir";
            this.txtTjsDir.Size = new System.Drawing.Size(320, 19);
            this.txtTjsDir.TabIndex = 0;
            // 
            // lblBoxDir
            // 
            this.lblBoxDir.AutoSize = true;
            this.lblBoxDir.Location = new System.Drawing.Point(12, 43);
            this.lblBoxDir.Name = "lblBoxDir";
            this.lblBoxDir.Text = "Box";
            // 
            // txtBoxDir
            // 
            this.txtBoxDir.Location = new System.Drawing.Point(100, 40);
            this.txtBoxDir.Name = "txtBoxDir";
            this.txtBoxDir.Size = new System.Drawing.Size(320, 19);
            this.txtBoxDir.TabIndex = 1;
            // 
            // lblBoxType
            // 
            this.lblBoxType.AutoSize = true;
            this.lblBoxType.Location = new System.Drawing.Point(12, 71);
            this.lblBoxType.Name = "lblBoxType";
            this.lblBoxType.Text = "Box種別";
            // 
            // cmbBoxType
            // 
            this.cmbBoxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBoxType.Location = new System.Drawing.Point(100, 68);
            this.cmbBoxType.Name = "cmbBoxType";
            this.cmbBoxType.Size = new System.Drawing.Size(150, 20);
            this.cmbBoxType.TabIndex = 2;
            // 
            // btnImport
            // 
            this.btnImport.Location = new System.Drawing.Point(345, 96);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(75, 23);
            this.btnImport.TabIndex = 3;
            this.btnImport.Text = "取込";
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(432, 131);
            this.Controls.Add(this.lblTjsDir);
            this.Controls.Add(this.txtTjsDir);
            this.Controls.Add(this.lblBoxDir);
            this.Controls.Add(this.txtBoxDir);
            this.Controls.Add(this.lblBoxType);
            this.Controls.Add(this.cmbBoxType);
            this.Controls.Add(this.btnImport);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TJSデータ取込";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblTjsDir;
        private System.Windows.Forms.TextBox txtTjsDir;
        private System.Windows.Forms.Label lblBoxDir;
        private System.Windows.Forms.TextBox txtBoxDir;
        private System.Windows.Forms.Label lblBoxType;
        private System.Windows.Forms.ComboBox cmbBoxType;
        private System.Windows.Forms.Button btnImport;
    }
}
