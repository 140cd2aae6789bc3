using System;
using System.ComponentModel;
using System.Drawing;
using System.Management;
using System.Windows.Forms;

namespace IXVEVO.EnterpriseServices.Settings
{
    public partial class FrmSettings
    {
        protected System.ComponentModel.IContainer components;
        protected internal System.Windows.Forms.TabPage tabSettings;
        protected internal System.Windows.Forms.Button btnSaveSetting;
        protected internal System.Windows.Forms.Button btnDeleteSetting;
        protected internal System.Windows.Forms.TextBox tbSettingName;
        protected internal System.Windows.Forms.TextBox tbSettingValue;
        protected internal System.Windows.Forms.PictureBox btnDrop;
        protected internal System.Windows.Forms.Label lblSettingValue;
        protected internal System.Windows.Forms.Label lblSettingName;
        protected internal System.Windows.Forms.TextBox tbSettingDescription;
        protected internal System.Windows.Forms.Label lblSettingDescription;
        protected internal System.Windows.Forms.ListView lvSettings;
        protected internal System.Windows.Forms.ColumnHeader hdrName;
        protected internal System.Windows.Forms.ColumnHeader hdrValue;
        protected internal System.Windows.Forms.TabControl tabControl;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel tspStatusLabel;

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        protected internal virtual void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FrmSettings));
            this.tabSettings = new TabPage();
            this.tbSettingDescription = new System.Windows.Forms.TextBox();
            this.lblSettingDescription = new System.Windows.Forms.Label();
            this.lvSettings = new System.Windows.Forms.ListView();
            this.hdrName = new System.Windows.Forms.ColumnHeader();
            this.hdrValue = new System.Windows.Forms.ColumnHeader();
            this.btnDrop = new System.Windows.Forms.PictureBox();
            this.tbSettingValue = new System.Windows.Forms.TextBox();
            this.btnSaveSetting = new System.Windows.Forms.Button();
            this.btnDeleteSetting = new System.Windows.Forms.Button();
            this.tbSettingName = new System.Windows.Forms.TextBox();
            this.lblSettingValue = new System.Windows.Forms.Label();
            this.lblSettingName = new System.Windows.Forms.Label();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tspStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.tabSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnDrop)).BeginInit();
            this.tabControl.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            this.tabSettings.BackColor = System.Drawing.SystemColors.Control;
            this.tabSettings.Controls.Add(this.tbSettingDescription);
            this.tabSettings.Controls.Add(this.lblSettingDescription);
            this.tabSettings.Controls.Add(this.lvSettings);
            this.tabSettings.Controls.Add(this.btnDrop);
            this.tabSettings.Controls.Add(this.tbSettingValue);
            this.tabSettings.Controls.Add(this.btnSaveSetting);
            this.tabSettings.Controls.Add(this.btnDeleteSetting);
            this.tabSettings.Controls.Add(this.tbSettingName);
            this.tabSettings.Controls.Add(this.lblSettingValue);
            this.tabSettings.Controls.Add(this.lblSettingName);
            this.tabSettings.Location = new System.Drawing.Point(4, 22);
            this.tabSettings.Name = "tabSettings";
            this.tabSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tabSettings.Size = new System.Drawing.Size(471, 327);
            this.tabSettings.TabIndex = 0;
            this.tabSettings.Text = "Settings";
            this.tbSettingDescription.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tbSettingDescription.Location = new System.Drawing.Point(80, 266);
            this.tbSettingDescription.Name = "tbSettingDescription";
            this.tbSettingDescription.Size = new System.Drawing.Size(387, 22);
            this.tbSettingDescription.TabIndex = 8;
            this.tbSettingDescription.TextChanged += new EventHandler(this.tbSettingDescription_TextChanged);
            this.lblSettingDescription.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.lblSettingDescription.AutoSize = true;
            this.lblSettingDescription.Location = new System.Drawing.Point(8, 269);
            this.lblSettingDescription.Name = "lblSettingDescription";
            this.lblSettingDescription.Size = new System.Drawing.Size(66, 13);
            this.lblSettingDescription.TabIndex = 7;
            this.lblSettingDescription.Text = "Description";
            this.lvSettings.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.lvSettings.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.hdrName,
            this.hdrValue});
            this.lvSettings.FullRowSelect = true;
            this.lvSettings.GridLines = true;
            this.lvSettings.Location = new System.Drawing.Point(3, 6);
            this.lvSettings.Name = "lvSettings";
            this.lvSettings.Size = new System.Drawing.Size(465, 198);
            this.lvSettings.TabIndex = 1;
            this.lvSettings.UseCompatibleStateImageBehavior = false;
            this.lvSettings.View = System.Windows.Forms.View.Details;
            this.lvSettings.SelectedIndexChanged += new EventHandler(lvSettings_SelectedIndexChanged);
            this.lvSettings.FontChanged += new EventHandler(this.lvSettings_FontChanged);
            this.hdrName.Text = "Name";
            this.hdrName.Width = 45;
            this.hdrValue.Text = "Value";
            this.hdrValue.Width = 45;
            this.btnDrop.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnDrop.Image = Properties.Resources.drop;
            this.btnDrop.Location = new System.Drawing.Point(450, 240);
            this.btnDrop.Margin = new Padding(0);
            this.btnDrop.Name = "btnDrop";
            this.btnDrop.Size = new System.Drawing.Size(17, 18);
            this.btnDrop.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnDrop.TabIndex = 6;
            this.btnDrop.TabStop = false;
            this.btnDrop.Click += new EventHandler(this.btnDrop_Click);
            this.btnDrop.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnDrop_MouseDown);
            this.btnDrop.MouseEnter += new EventHandler(this.btnDrop_MouseEnter);
            this.btnDrop.MouseLeave += new EventHandler(this.btnDrop_MouseLeave);
            this.btnDrop.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnDrop_MouseUp);
            this.tbSettingValue.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tbSettingValue.Location = new System.Drawing.Point(80, 238);
            this.tbSettingValue.Name = "tbSettingValue";
            this.tbSettingValue.Size = new System.Drawing.Size(367, 22);
            this.tbSettingValue.TabIndex = 5;
            this.tbSettingValue.TextChanged += new EventHandler(this.tbSettingValue_TextChanged);
            this.btnSaveSetting.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnSaveSetting.Image = Properties.Resources.disk;
            this.btnSaveSetting.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSaveSetting.Location = new System.Drawing.Point(408, 295);
            this.btnSaveSetting.Name = "btnSaveSetting";
            this.btnSaveSetting.Size = new System.Drawing.Size(59, 27);
            this.btnSaveSetting.TabIndex = 10;
            this.btnSaveSetting.Text = "Save";
            this.btnSaveSetting.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnSaveSetting.UseVisualStyleBackColor = true;
            this.btnSaveSetting.Click += new EventHandler(this.btnSaveSetting_Click);
            this.btnDeleteSetting.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnDeleteSetting.Image = Properties.Resources.delete;
            this.btnDeleteSetting.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDeleteSetting.Location = new System.Drawing.Point(339, 295);
            this.btnDeleteSetting.Name = "btnDeleteSetting";
            this.btnDeleteSetting.Size = new System.Drawing.Size(63, 27);
            this.btnDeleteSetting.TabIndex = 9;
            this.btnDeleteSetting.Text = "Delete";
            this.btnDeleteSetting.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnDeleteSetting.UseVisualStyleBackColor = true;
            this.btnDeleteSetting.Click += new EventHandler(this.btnDeleteSetting_Click);
            this.tbSettingName.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tbSettingName.Location = new System.Drawing.Point(80, 210);
            this.tbSettingName.Name = "tbSettingName";
            this.tbSettingName.Size = new System.Drawing.Size(387, 22);
            this.tbSettingName.TabIndex = 3;
            this.tbSettingName.TextChanged += new EventHandler(this.tbSettingName_TextChanged);
            this.lblSettingValue.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.lblSettingValue.AutoSize = true;
            this.lblSettingValue.Location = new System.Drawing.Point(38, 241);
            this.lblSettingValue.Name = "lblSettingValue";
            this.lblSettingValue.Size = new System.Drawing.Size(36, 13);
            this.lblSettingValue.TabIndex = 4;
            this.lblSettingValue.Text = "Value";
            this.lblSettingName.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.lblSettingName.AutoSize = true;
            this.lblSettingName.Location = new System.Drawing.Point(38, 213);
            this.lblSettingName.Name = "lblSettingName";
            this.lblSettingName.Size = new System.Drawing.Size(36, 13);
            this.lblSettingName.TabIndex = 2;
            this.lblSettingName.Text = "Name";
            this.tabControl.Controls.Add(this.tabSettings);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(479, 353);
            this.tabControl.TabIndex = 1;
            this.tabControl.SelectedIndexChanged += new EventHandler(tabControl_SelectedIndexChanged);
            this.statusStrip1.Items.AddRange(new ToolStripItem[] {
            tspStatusLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 353);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(479, 22);
            this.statusStrip1.TabIndex = 0;
            this.statusStrip1.Text = "statusStrip1";
            this.statusStrip1.Resize += new EventHandler(this.statusStrip1_Resize);
            this.tspStatusLabel.Image = Properties.Resources.info;
            this.tspStatusLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.tspStatusLabel.Name = "tspStatusLabel";
            this.tspStatusLabel.Size = new System.Drawing.Size(16, 17);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(479, 375);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.statusStrip1);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(375, 377);
            this.Name = "FrmSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Settings";
            this.tabSettings.ResumeLayout(false);
            this.tabSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnDrop)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
