namespace DBImportUtility
{
    using System;
    using System.Windows.Forms;

    public partial class frmEditGrid : System.Windows.Forms.Form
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmEditGrid));
            this.c1szrMain = new C1.Win.C1Sizer.C1Sizer();
            this.tabMain = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.c1szrTab1 = new C1.Win.C1Sizer.C1Sizer();
            this.grdData = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.c1szrTab2 = new C1.Win.C1Sizer.C1Sizer();
            this.grdDiagnostics = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.c1szrTab3 = new C1.Win.C1Sizer.C1Sizer();
            this.grdDiagnostics2 = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.c1szrTab4 = new C1.Win.C1Sizer.C1Sizer();
            this.grdDiagnostics3 = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.pgbImportProgress = new System.Windows.Forms.ProgressBar();
            this.btnRemoveDuplicates = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnGetData = new System.Windows.Forms.Button();
            this.printForm1 = new Microsoft.VisualBasic.PowerPacks.Printing.PrintForm(this.components);
            ((System.ComponentModel.ISupportInitialize)this.c1szrMain).BeginInit();
            this.c1szrMain.SuspendLayout();
            this.tabMain.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.c1szrTab1).BeginInit();
            this.c1szrTab1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.grdData).BeginInit();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.c1szrTab2).BeginInit();
            this.c1szrTab2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.grdDiagnostics).BeginInit();
            this.tabPage3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.c1szrTab3).BeginInit();
            this.c1szrTab3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.grdDiagnostics2).BeginInit();
            this.tabPage4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.c1szrTab4).BeginInit();
            this.c1szrTab4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.grdDiagnostics3).BeginInit();
            this.SuspendLayout();
            //
            //c1szrMain
            //
            this.c1szrMain.Controls.Add(this.tabMain);
            this.c1szrMain.Controls.Add(this.pgbImportProgress);
            this.c1szrMain.Controls.Add(this.btnRemoveDuplicates);
            this.c1szrMain.Controls.Add(this.btnClose);
            this.c1szrMain.Controls.Add(this.btnGetData);
            this.c1szrMain.GridDefinition = resources.GetString("c1szrMain.GridDefinition");
            this.c1szrMain.Location = new System.Drawing.Point(1, 1);
            this.c1szrMain.Margin = new System.Windows.Forms.Padding(1);
            this.c1szrMain.Name = "c1szrMain";
            this.c1szrMain.Padding = new System.Windows.Forms.Padding(1);
            this.c1szrMain.Size = new System.Drawing.Size(673, 463);
            this.c1szrMain.TabIndex = 173;
            this.c1szrMain.Text = "c1Sizer1";
            //
            //tabMain
            //
            this.tabMain.Controls.Add(this.tabPage1);
            this.tabMain.Controls.Add(this.tabPage2);
            this.tabMain.Controls.Add(this.tabPage3);
            this.tabMain.Controls.Add(this.tabPage4);
            this.tabMain.Location = new System.Drawing.Point(1, 1);
            this.tabMain.Name = "tabMain";
            this.tabMain.SelectedIndex = 0;
            this.tabMain.Size = new System.Drawing.Size(671, 425);
            this.tabMain.TabIndex = 180;
            //
            //tabPage1
            //
            this.tabPage1.Controls.Add(this.c1szrTab1);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(663, 399);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Data";
            this.tabPage1.UseVisualStyleBackColor = true;
            //
            //c1szrTab1
            //
            this.c1szrTab1.Controls.Add(this.grdData);
            this.c1szrTab1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.c1szrTab1.GridDefinition = "97.9643765903308:False:False;\t98.7823439878234:False:False;";
            this.c1szrTab1.Location = new System.Drawing.Point(3, 3);
            this.c1szrTab1.Name = "c1szrTab1";
            this.c1szrTab1.Size = new System.Drawing.Size(657, 393);
            this.c1szrTab1.TabIndex = 0;
            this.c1szrTab1.Text = "c1Sizer1";
            //
            //grdData
            //
            this.grdData.ColumnInfo = "10,0,0,0,0,85,Columns:";
            this.grdData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdData.ExtendLastCol = true;
            this.grdData.Location = new System.Drawing.Point(0, 0);
            this.grdData.Name = "grdData";
            this.grdData.Rows.DefaultSize = 17;
            this.grdData.Rows.Fixed = 0;
            this.grdData.Size = new System.Drawing.Size(657, 393);
            this.grdData.TabIndex = 180;
            //
            //tabPage2
            //
            this.tabPage2.Controls.Add(this.c1szrTab2);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(663, 399);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Diagnostics";
            this.tabPage2.UseVisualStyleBackColor = true;
            //
            //c1szrTab2
            //
            this.c1szrTab2.Controls.Add(this.grdDiagnostics);
            this.c1szrTab2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.c1szrTab2.GridDefinition = "97.9643765903308:False:False;\t98.7823439878234:False:False;";
            this.c1szrTab2.Location = new System.Drawing.Point(3, 3);
            this.c1szrTab2.Name = "c1szrTab2";
            this.c1szrTab2.Size = new System.Drawing.Size(657, 393);
            this.c1szrTab2.TabIndex = 0;
            this.c1szrTab2.Text = "c1Sizer2";
            //
            //grdDiagnostics
            //
            this.grdDiagnostics.ColumnInfo = "10,0,0,0,0,85,Columns:";
            this.grdDiagnostics.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdDiagnostics.ExtendLastCol = true;
            this.grdDiagnostics.Location = new System.Drawing.Point(0, 0);
            this.grdDiagnostics.Name = "grdDiagnostics";
            this.grdDiagnostics.Rows.DefaultSize = 17;
            this.grdDiagnostics.Rows.Fixed = 0;
            this.grdDiagnostics.Size = new System.Drawing.Size(657, 393);
            this.grdDiagnostics.TabIndex = 180;
            //
            //tabPage3
            //
            this.tabPage3.Controls.Add(this.c1szrTab3);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(663, 399);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Diagnostics2";
            this.tabPage3.UseVisualStyleBackColor = true;
            //
            //c1szrTab3
            //
            this.c1szrTab3.Controls.Add(this.grdDiagnostics2);
            this.c1szrTab3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.c1szrTab3.GridDefinition = "97.9949874686717:False:False;\t98.7933634992459:False:False;";
            this.c1szrTab3.Location = new System.Drawing.Point(0, 0);
            this.c1szrTab3.Name = "c1szrTab3";
            this.c1szrTab3.Size = new System.Drawing.Size(663, 399);
            this.c1szrTab3.TabIndex = 1;
            this.c1szrTab3.Text = "c1Sizer2";
            //
            //grdDiagnostics2
            //
            this.grdDiagnostics2.ColumnInfo = "10,0,0,0,0,85,Columns:";
            this.grdDiagnostics2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdDiagnostics2.ExtendLastCol = true;
            this.grdDiagnostics2.Location = new System.Drawing.Point(0, 0);
            this.grdDiagnostics2.Name = "grdDiagnostics2";
            this.grdDiagnostics2.Rows.DefaultSize = 17;
            this.grdDiagnostics2.Rows.Fixed = 0;
            this.grdDiagnostics2.Size = new System.Drawing.Size(663, 399);
            this.grdDiagnostics2.TabIndex = 180;
            //
            //tabPage4
            //
            this.tabPage4.Controls.Add(this.c1szrTab4);
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Size = new System.Drawing.Size(663, 399);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "Diagnostics3";
            this.tabPage4.UseVisualStyleBackColor = true;
            //
            //c1szrTab4
            //
            this.c1szrTab4.Controls.Add(this.grdDiagnostics3);
            this.c1szrTab4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.c1szrTab4.GridDefinition = "97.9949874686717:False:False;\t98.7933634992459:False:False;";
            this.c1szrTab4.Location = new System.Drawing.Point(0, 0);
            this.c1szrTab4.Name = "c1szrTab4";
            this.c1szrTab4.Size = new System.Drawing.Size(663, 399);
            this.c1szrTab4.TabIndex = 2;
            this.c1szrTab4.Text = "c1Sizer2";
            //
            //grdDiagnostics3
            //
            this.grdDiagnostics3.ColumnInfo = "10,0,0,0,0,85,Columns:";
            this.grdDiagnostics3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdDiagnostics3.ExtendLastCol = true;
            this.grdDiagnostics3.Location = new System.Drawing.Point(0, 0);
            this.grdDiagnostics3.Name = "grdDiagnostics3";
            this.grdDiagnostics3.Rows.DefaultSize = 17;
            this.grdDiagnostics3.Rows.Fixed = 0;
            this.grdDiagnostics3.Size = new System.Drawing.Size(663, 399);
            this.grdDiagnostics3.TabIndex = 180;
            //
            //pgbImportProgress
            //
            this.pgbImportProgress.Location = new System.Drawing.Point(257, 447);
            this.pgbImportProgress.Name = "pgbImportProgress";
            this.pgbImportProgress.Size = new System.Drawing.Size(301, 15);
            this.pgbImportProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.pgbImportProgress.TabIndex = 177;
            this.pgbImportProgress.UseWaitCursor = true;
            this.pgbImportProgress.Visible = false;
            //
            //btnRemoveDuplicates
            //
            this.btnRemoveDuplicates.Location = new System.Drawing.Point(132, 430);
            this.btnRemoveDuplicates.Name = "btnRemoveDuplicates";
            this.btnRemoveDuplicates.Size = new System.Drawing.Size(121, 32);
            this.btnRemoveDuplicates.TabIndex = 176;
            this.btnRemoveDuplicates.Text = "Remove Duplicates";
            this.btnRemoveDuplicates.UseVisualStyleBackColor = true;
            this.btnRemoveDuplicates.Click += new System.EventHandler(this.btnRemoveDuplicates_Click);
            //
            //btnClose
            //
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Location = new System.Drawing.Point(562, 430);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(97, 32);
            this.btnClose.TabIndex = 175;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            //
            //btnGetData
            //
            this.btnGetData.Location = new System.Drawing.Point(16, 430);
            this.btnGetData.Name = "btnGetData";
            this.btnGetData.Size = new System.Drawing.Size(112, 32);
            this.btnGetData.TabIndex = 174;
            this.btnGetData.Text = "Get Data";
            this.btnGetData.UseVisualStyleBackColor = true;
            this.btnGetData.Visible = false;
            this.btnGetData.Click += new System.EventHandler(this.btnGetData_Click);
            //
            //printForm1
            //
            this.printForm1.DocumentName = "document";
            this.printForm1.Form = this;
            this.printForm1.PrintAction = System.Drawing.Printing.PrintAction.PrintToPrinter;
            this.printForm1.PrinterSettings = ((System.Drawing.Printing.PrinterSettings)(resources.GetObject("printForm1.PrinterSettings")));
            this.printForm1.PrintFileName = null;
            //
            //frmEditGrid
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(674, 463);
            this.Controls.Add(this.c1szrMain);
            this.Name = "frmEditGrid";
            this.Text = "Edit Grid";
            this.Load += new System.EventHandler(this.frmEditGrid_Load);
            this.Resize += new System.EventHandler(this.frmEditGrid_Resize);
            ((System.ComponentModel.ISupportInitialize)this.c1szrMain).EndInit();
            this.c1szrMain.ResumeLayout(false);
            this.tabMain.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.c1szrTab1).EndInit();
            this.c1szrTab1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.grdData).EndInit();
            this.tabPage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.c1szrTab2).EndInit();
            this.c1szrTab2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.grdDiagnostics).EndInit();
            this.tabPage3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.c1szrTab3).EndInit();
            this.c1szrTab3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.grdDiagnostics2).EndInit();
            this.tabPage4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.c1szrTab4).EndInit();
            this.c1szrTab4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.grdDiagnostics3).EndInit();
            this.ResumeLayout(false);

        }

        private C1.Win.C1Sizer.C1Sizer c1szrMain;
        private Button btnClose;
        private Button btnGetData;
        private Button btnRemoveDuplicates;
        private ProgressBar pgbImportProgress;
        private TabControl tabMain;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private C1.Win.C1Sizer.C1Sizer c1szrTab2;
        private Microsoft.VisualBasic.PowerPacks.Printing.PrintForm printForm1;
        private C1.Win.C1Sizer.C1Sizer c1szrTab1;
        private C1.Win.C1FlexGrid.C1FlexGrid grdData;
        private C1.Win.C1FlexGrid.C1FlexGrid grdDiagnostics;
        private TabPage tabPage3;
        private C1.Win.C1Sizer.C1Sizer c1szrTab3;
        private C1.Win.C1FlexGrid.C1FlexGrid grdDiagnostics2;
        private TabPage tabPage4;
        private C1.Win.C1Sizer.C1Sizer c1szrTab4;
        private C1.Win.C1FlexGrid.C1FlexGrid grdDiagnostics3;
    }
}
