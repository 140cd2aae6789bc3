/*
 * Puts each of a setting's values in a multi-line text box, one Text per line, and on OK turns the
 * lines back into Values. Cancel works only through its DialogResult and the form's CancelButton,
 * so Setting stays the object passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace IXVEVO.EnterpriseServices.Settings
{
    /// <summary>
    /// Edits the values of one setting, one value a line. Only OK replaces Setting with a setting
    /// of the same key and description holding the edited lines; Cancel leaves the one passed in.
    /// </summary>
    public class FrmMultiLineEdit : Form
    {
        protected internal TextBox tbValues;
        protected internal Button btnOK;
        protected internal Button btnCancel;

        private Setting m_Setting;

        public virtual Setting Setting
        {
            get
            {
                return m_Setting;
            }

            protected set
            {
                m_Setting = value;
            }
        }

        public FrmMultiLineEdit(Setting setting)
        {
            InitializeComponent();

            Setting = setting;
            // Reading setting.Values here means a null setting throws.
            this.tbValues.Lines = setting.Values.Select(v => v.Text).ToArray();
        }

        protected internal virtual void InitializeComponent()
        {
            this.tbValues = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.tbValues.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tbValues.AcceptsReturn = true;
            this.tbValues.Location = new System.Drawing.Point(6, 6);
            this.tbValues.Multiline = true;
            this.tbValues.Name = "tbValues";
            this.tbValues.ScrollBars = ScrollBars.Both;
            this.tbValues.Size = new System.Drawing.Size(462, 198);
            this.tbValues.TabIndex = 0;
            this.tbValues.WordWrap = false;

            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Location = new System.Drawing.Point(324, 212);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(69, 27);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);

            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(399, 212);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(69, 27);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;

            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(474, 245);
            this.Controls.Add(this.tbValues);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MinimizeBox = false;
            this.Name = "FrmMultiLineEdit";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Values";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected internal virtual void btnOK_Click(object sender, EventArgs e)
        {
            var values = new List<Value>();

            foreach (var line in this.tbValues.Lines)
            {
                // Blank lines are not skipped: each one becomes an empty Value.
                values.Add(new Value(line));
            }

            Setting = new Setting(Setting.Key, values, Setting.Description);
            // Setting is replaced before the dialog closes, so a caller that sees OK reads the new
            // one.
            this.DialogResult = DialogResult.OK;
        }
    }
}
