namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    partial class SyozaiSelectDialog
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
            this.timList = new System.Windows.Forms.ListBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btmOK = new System.Windows.Forms.Button();
            this.msgLbl = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // timList
            // 
            this.timList.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.timList.FormattingEnabled = true;
            this.timList.ItemHeight = 16;
            this.timList.Location = new System.Drawing.Point(12, 59);
            this.timList.Name = "timList";
            this.timList.Size = new System.Drawing.Size(251, 100);
            this.timList.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnCancel.Location = new System.Drawing.Point(171, 165);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(92, 27);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btmOK
            // 
            this.btmOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btmOK.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btmOK.Location = new System.Drawing.Point(58, 165);
            this.btmOK.Name = "btmOK";
            this.btmOK.Size = new System.Drawing.Size(92, 27);
            this.btmOK.TabIndex = 2;
            this.btmOK.Text = "決定";
            this.btmOK.UseVisualStyleBackColor = true;
            this.btmOK.Click += new System.EventHandler(this.btmOK_Click);
            // 
            // msgLbl
            // 
            this.msgLbl.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.msgLbl.Location = new System.Drawing.Point(12, 9);
            this.msgLbl.Name = "msgLbl";
            this.msgLbl.Size = new System.Drawing.Size(247, 49);
            this.msgLbl.TabIndex = 3;
            this.msgLbl.Text = "地名が唯一に決まりませんでした。地名を選択してください。";
            // 
            // SyozaiSelectDialog
            // 
            this.AcceptButton = this.btmOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(275, 199);
            this.Controls.Add(this.msgLbl);
            this.Controls.Add(this.btmOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.timList);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "SyozaiSelectDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "地名選択";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SyozaiSelectDialog_FormClosing);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ListBox timList;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btmOK;
        private System.Windows.Forms.Label msgLbl;
    }
}
