namespace Tierra3D
{
    partial class MainForm
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.soupPictureBox = new System.Windows.Forms.PictureBox();
            this.cellCheckBox = new System.Windows.Forms.CheckBox();
            this.codeCheckBox = new System.Windows.Forms.CheckBox();
            this.cellCountLabel = new System.Windows.Forms.Label();
            this.panel3D = new System.Windows.Forms.Panel();
            this.timer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.soupPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // soupPictureBox
            // 
            this.soupPictureBox.Location = new System.Drawing.Point(12, 12);
            this.soupPictureBox.Name = "soupPictureBox";
            this.soupPictureBox.Size = new System.Drawing.Size(800, 200);
            this.soupPictureBox.TabIndex = 0;
            this.soupPictureBox.TabStop = false;
            // 
            // cellCheckBox
            // 
            this.cellCheckBox.AutoSize = true;
            this.cellCheckBox.Checked = true;
            this.cellCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cellCheckBox.Location = new System.Drawing.Point(12, 222);
            this.cellCheckBox.Name = "cellCheckBox";
            this.cellCheckBox.Size = new System.Drawing.Size(45, 16);
            this.cellCheckBox.TabIndex = 1;
            this.cellCheckBox.Text = "Cell";
            this.cellCheckBox.UseVisualStyleBackColor = true;
            this.cellCheckBox.CheckedChanged += new System.EventHandler(this.cellCheckBox_CheckedChanged);
            // 
            // codeCheckBox
            // 
            this.codeCheckBox.AutoSize = true;
            this.codeCheckBox.Location = new System.Drawing.Point(72, 222);
            this.codeCheckBox.Name = "codeCheckBox";
            this.codeCheckBox.Size = new System.Drawing.Size(50, 16);
            this.codeCheckBox.TabIndex = 2;
            this.codeCheckBox.Text = "Code";
            this.codeCheckBox.UseVisualStyleBackColor = true;
            this.codeCheckBox.CheckedChanged += new System.EventHandler(this.codeCheckBox_CheckedChanged);
            // 
            // cellCountLabel
            // 
            this.cellCountLabel.AutoSize = true;
            this.cellCountLabel.Location = new System.Drawing.Point(140, 224);
            this.cellCountLabel.Name = "cellCountLabel";
            this.cellCountLabel.Size = new System.Drawing.Size(45, 12);
            this.cellCountLabel.TabIndex = 3;
            this.cellCountLabel.Text = "Cells: 0";
            // 
            // panel3D
            // 
            this.panel3D.Location = new System.Drawing.Point(12, 248);
            this.panel3D.Name = "panel3D";
            this.panel3D.Size = new System.Drawing.Size(800, 300);
            this.panel3D.TabIndex = 4;
            // 
            // timer
            // 
            this.timer.Interval = 50;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(824, 560);
            this.Controls.Add(this.panel3D);
            this.Controls.Add(this.cellCountLabel);
            this.Controls.Add(this.codeCheckBox);
            this.Controls.Add(this.cellCheckBox);
            this.Controls.Add(this.soupPictureBox);
            this.Name = "MainForm";
            this.Text = "Tierra3D";
            this.Load += new System.EventHandler(this.MainForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.soupPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox soupPictureBox;
        private System.Windows.Forms.CheckBox cellCheckBox;
        private System.Windows.Forms.CheckBox codeCheckBox;
        private System.Windows.Forms.Label cellCountLabel;
        private System.Windows.Forms.Panel panel3D;
        private System.Windows.Forms.Timer timer;
    }
}
