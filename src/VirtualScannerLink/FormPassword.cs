/*
 * A modal dialog that asks for a password and compares it with a constant. Its captions come from
 * the message XML after the designer has built the controls. OK closes the dialog only on an exact
 * match. Otherwise it shows an error box and leaves the text selected for retyping. Cancel and
 * Escape close it with DialogResult.Cancel through the designer's CancelButton setting.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace VirtualScannerLink
{
    /// <summary>
    /// Asks for the administrator password; closes with DialogResult.OK only when it matches.
    /// </summary>
    public class FormPassword : System.Windows.Forms.Form
    {
        private const string AdministratorPassword = "VslAdmin";

        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;

        public FormPassword()
        {
            InitializeComponent();
            // ReadCaption writes to controls that InitializeComponent creates, so it must run
            // second; in the other order the fields are still null.
            ReadCaption();
        }

        private void ReadCaption()
        {
            XmlDocument xmldoc;
            MyMessage.GetXmlContent(out xmldoc);
            // Each ReadCaption call falls back to the given English text when the XML lacks the
            // key or could not be loaded.
            labelPassword.Text = MyMessage.ReadCaption(xmldoc, "C009", "Password:");
            buttonOK.Text = MyMessage.ReadCaption(xmldoc, "S004", "OK");
            buttonCancel.Text = MyMessage.ReadCaption(xmldoc, "S005", "Cancel");
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // String equality here is ordinal and case-sensitive, so "vsladmin" is rejected.
            // Setting DialogResult on a modal form closes it.
            if (textBoxPassword.Text == AdministratorPassword)
            {
                DialogResult = DialogResult.OK;
                return;
            }
            MessageBox.Show(MyMessage.ReadErrorMsg("E029", "Incorrect password."), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            // Selecting before focusing lets the user type straight over the rejected text.
            textBoxPassword.SelectAll();
            textBoxPassword.Focus();
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelPassword
            // 
            this.labelPassword.Location = new System.Drawing.Point(12, 15);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(100, 23);
            this.labelPassword.TabIndex = 0;
            this.labelPassword.Text = "Password:";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(118, 12);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.Size = new System.Drawing.Size(180, 22);
            this.textBoxPassword.TabIndex = 1;
            this.textBoxPassword.UseSystemPasswordChar = true;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(118, 50);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(86, 30);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(212, 50);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(86, 30);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // FormPassword
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(314, 92);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormPassword";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
