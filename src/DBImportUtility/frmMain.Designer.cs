namespace DBImportUtility
{
    using System;
    using System.Windows.Forms;

    public partial class frmMain : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.lblTable = new System.Windows.Forms.Label();
            this.cboTable = new System.Windows.Forms.ComboBox();
            this.chkFlaggedOnly = new System.Windows.Forms.CheckBox();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnImport = new System.Windows.Forms.Button();
            this.btnEditFile = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            //lblTable
            //
            this.lblTable.AutoSize = true;
            this.lblTable.Location = new System.Drawing.Point(16, 19);
            this.lblTable.Name = "lblTable";
            this.lblTable.Size = new System.Drawing.Size(34, 13);
            this.lblTable.TabIndex = 0;
            this.lblTable.Text = "Table";
            //
            //cboTable
            //
            this.cboTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboTable.Location = new System.Drawing.Point(64, 16);
            this.cboTable.Name = "cboTable";
            this.cboTable.Size = new System.Drawing.Size(200, 21);
            this.cboTable.TabIndex = 1;
            //
            //chkFlaggedOnly
            //
            this.chkFlaggedOnly.AutoSize = true;
            this.chkFlaggedOnly.Location = new System.Drawing.Point(64, 48);
            this.chkFlaggedOnly.Name = "chkFlaggedOnly";
            this.chkFlaggedOnly.Size = new System.Drawing.Size(120, 17);
            this.chkFlaggedOnly.TabIndex = 2;
            this.chkFlaggedOnly.Text = "Flagged jobs only";
            this.chkFlaggedOnly.UseVisualStyleBackColor = true;
            //
            //btnExport
            //
            this.btnExport.Location = new System.Drawing.Point(16, 80);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(97, 32);
            this.btnExport.TabIndex = 3;
            this.btnExport.Text = "Export";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            //
            //btnImport
            //
            this.btnImport.Location = new System.Drawing.Point(121, 80);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(97, 32);
            this.btnImport.TabIndex = 4;
            this.btnImport.Text = "Import";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            //
            //btnEditFile
            //
            this.btnEditFile.Location = new System.Drawing.Point(226, 80);
            this.btnEditFile.Name = "btnEditFile";
            this.btnEditFile.Size = new System.Drawing.Size(97, 32);
            this.btnEditFile.TabIndex = 5;
            this.btnEditFile.Text = "Edit File";
            this.btnEditFile.UseVisualStyleBackColor = true;
            this.btnEditFile.Click += new System.EventHandler(this.btnEditFile_Click);
            //
            //frmMain
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(340, 128);
            this.Controls.Add(this.lblTable);
            this.Controls.Add(this.cboTable);
            this.Controls.Add(this.chkFlaggedOnly);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.btnEditFile);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "frmMain";
            this.Text = "DB Import Utility";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label lblTable;
        private ComboBox cboTable;
        private CheckBox chkFlaggedOnly;
        private Button btnExport;
        private Button btnImport;
        private Button btnEditFile;
    }
}
