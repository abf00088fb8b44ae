namespace DeviceConfigurationEditor
{
    partial class HardWareConfigOutPutForm
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HardWareConfigOutPutForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.DeviceInfodgv = new System.Windows.Forms.DataGridView();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            ((System.ComponentModel.ISupportInitialize)(this.DeviceInfodgv)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.SuspendLayout();
            // 
            // DeviceInfodgv
            // 
            resources.ApplyResources(this.DeviceInfodgv, "DeviceInfodgv");
            this.DeviceInfodgv.AllowUserToAddRows = false;
            this.DeviceInfodgv.AllowUserToDeleteRows = false;
            this.DeviceInfodgv.AllowUserToResizeRows = false;
            this.DeviceInfodgv.BackgroundColor = System.Drawing.Color.White;
            this.DeviceInfodgv.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.DeviceInfodgv.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.DeviceInfodgv.GridColor = System.Drawing.SystemColors.ButtonFace;
            this.DeviceInfodgv.Name = "DeviceInfodgv";
            this.DeviceInfodgv.ReadOnly = true;
            this.DeviceInfodgv.RowHeadersVisible = false;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F);
            this.DeviceInfodgv.RowsDefaultCellStyle = dataGridViewCellStyle1;
            this.DeviceInfodgv.RowTemplate.Height = 20;
            this.DeviceInfodgv.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DeviceInfodgv.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DeviceInfodgv_CellClick);
            this.DeviceInfodgv.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DeviceInfodgv_CellDoubleClick);
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPage1
            // 
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Controls.Add(this.DeviceInfodgv);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // HardWareConfigOutPutForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.Name = "HardWareConfigOutPutForm";
            ((System.ComponentModel.ISupportInitialize)(this.DeviceInfodgv)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView DeviceInfodgv;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;




    }
}
