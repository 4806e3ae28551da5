/*
 * Reads its settings from a config file, makes sure the database and its tables exist, then offers
 * a fixed list of tables to export, import or edit. Export opens frmEditGrid on a SELECT built
 * from the chosen table's column list; Import and Edit File first ask for a data file and open
 * frmEditGrid on it. After an accepted import, ImportGrid inserts each grid row into the chosen
 * table, stamps a branch unique ID when the row has none and writes an invoice transaction for
 * each invoiced job. The connection string and branch ID kept in frmMain_Load are shared by every
 * handler, so all of them rely on the form having loaded first.
 */
namespace DBImportUtility
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Windows.Forms;
    using Misc.Misc;

    public partial class frmMain : Form
    {
        /// <summary>
        /// The same path is set as clsMisc's default ini file and handed to clsDatabaseConfirmation
        /// in frmMain_Load.
        /// </summary>
        private const string C_ConfigFile = @"C:\PELRORIX\EBSPc\EBSPc.cfg";

        /// <summary>
        /// The tables offered, each with the column list that GlobalClass holds for it.
        /// </summary>
        private static readonly Dictionary<string, string> _TableFields = new Dictionary<string, string>
        {
            { "tblCustomer", GlobalClass.CustomerFields },
            { "tblJOB", GlobalClass.JobFields },
            { "tblMailAddr", GlobalClass.MailAddrFields },
            { "tblSuburbs", GlobalClass.SuburbFields },
            { "tblPropertyComments", GlobalClass.PropertyComments },
            { "tblJobService", GlobalClass.JobServiceFields },
            { "tblTreatment", GlobalClass.TreatmentFields },
            { "tblEmployee", GlobalClass.EmployeeFields },
            { "tblMarketCode", GlobalClass.MarketCodeFields },
            { "tblJobCat", GlobalClass.JobCategoryFields },
            { "tblAreaCode", GlobalClass.AreaCodeFields },
            { "tblCompany", GlobalClass.CompanyInfoFields }
        };

        /// <summary>
        /// Empty until frmMain_Load sets it from clsDatabaseConfirmation; every grid, connection
        /// and transaction object below is given this string.
        /// </summary>
        private string _sSqlConnection = string.Empty;
        /// <summary>
        /// Passed to clsTransactions and to the branch unique ID stamping in ImportGrid.
        /// </summary>
        private int _iBranchID = 0;

        public frmMain()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Settings are read from the config file from here on. The database and its tables are
        /// created when missing, then their connection string and branch ID are kept.
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
            // Points clsMisc at the same config file that clsDatabaseConfirmation is built from.
            clsMisc.Instance.DefaultIniFile = C_ConfigFile;
            using (DatabaseConfirmation.clsDatabaseConfirmation DBConfirm = new DatabaseConfirmation.clsDatabaseConfirmation(C_ConfigFile))
            {
                // The existence check runs on a copy of the connection switched to master, because
                // a connection naming a catalog that does not exist yet cannot be opened.
                SqlConnectionStringBuilder MasterConnection = new SqlConnectionStringBuilder(DBConfirm.SqlConnection);
                MasterConnection.InitialCatalog = "master";
                DBConfirm.ConfirmDatabaseExists(DBConfirm.InitialCatalog, MasterConnection.ConnectionString, true);
                // Tables are checked only after the database is confirmed, on the connection that
                // names the real catalog.
                DBConfirm.ConfirmTablesExists(DBConfirm.SqlConnection);
                _sSqlConnection = DBConfirm.SqlConnection;
                _iBranchID = DBConfirm.BranchID;
            }
            foreach (string sTable in _TableFields.Keys)
            {
                cboTable.Items.Add(sTable);
            }
            // Selecting the first table means cboTable.Text is never empty, so the _TableFields
            // lookup in btnExport_Click always finds its key.
            cboTable.SelectedIndex = 0;
        }

        /// <summary>
        /// A flagged-only job export also gathers the customers, contacts and suburbs of those jobs.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            frmEditGrid EditGrid = new frmEditGrid();
            EditGrid.SqlConnection = _sSqlConnection;
            // The two ID columns come first, then the table's column list, e.g. tblJOB gives
            // "SELECT fldlngUniqueID, fldlngBranchUniqueID, " + JobFields + " FROM tblJOB".
            EditGrid.SqlQuery = "SELECT fldlngUniqueID, fldlngBranchUniqueID, " + _TableFields[cboTable.Text] + " FROM " + cboTable.Text;
            // Substring(3) drops the "tbl" prefix, so tblCustomer is saved as Customer.csv and
            // tblJOB as JOB.csv.
            EditGrid.SaveFilename = cboTable.Text.Substring(3) + ".csv";
            if (cboTable.Text == "tblJOB" && chkFlaggedOnly.Checked)
            {
                // The base query has no WHERE yet, so one is appended; in T-SQL & binds tighter
                // than >, so this keeps jobs whose fldlngFlags has bit 0x0008 set.
                EditGrid.SqlQuery = EditGrid.SqlQuery + " WHERE (tblJOB.fldlngFlags & 0x0008 > 0)";
                // The grid is told through its flags that this is a flagged-only job export,
                // alongside the filtered query.
                EditGrid.int32Flags = clsMisc.BitSetL(EditGrid.int32Flags, (int)enFlags.eFlaggedForExportOnly);
            }
            EditGrid.ShowDialog();
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            frmEditGrid EditGrid = NewEditGrid();
            // Null means the file dialog was cancelled, so nothing opens and nothing is imported.
            if (EditGrid == null) return;
            EditGrid.int32Flags = clsMisc.BitSetL(EditGrid.int32Flags, (int)enFlags.eImportMode);
            // Rows are written only when the dialog closes with OK and ReturnVal is 0; any other
            // result leaves the database untouched.
            if (EditGrid.ShowDialog() == DialogResult.OK && EditGrid.ReturnVal == 0)
            {
                int iRows = ImportGrid(cboTable.Text, EditGrid.EditGridData);
                MessageBox.Show(iRows + " rows imported into " + cboTable.Text);
            }
        }

        private void btnEditFile_Click(object sender, EventArgs e)
        {
            frmEditGrid EditGrid = NewEditGrid();
            if (EditGrid == null) return;
            // Saving goes back to the file that was opened, so edits overwrite it.
            EditGrid.SaveFilename = EditGrid.InputFilename;
            EditGrid.ShowDialog();
        }

        /// <summary>
        /// Asks for the file to load; null when the dialog is cancelled.
        /// </summary>
        private frmEditGrid NewEditGrid()
        {
            OpenFileDialog OFD = new OpenFileDialog();
            OFD.Filter = "Data Files (*.csv;*.xls;*.txt)|*.csv;*.xls;*.txt|All Files (*.*)|*.*";
            OFD.Title = "Data Files";
            if (OFD.ShowDialog() == DialogResult.Cancel)
            {
                return null;
            }
            frmEditGrid EditGrid = new frmEditGrid();
            EditGrid.InputFilename = OFD.FileName;
            EditGrid.SqlConnection = _sSqlConnection;
            // CompareType is 1 for tblCustomer, 2 for tblJOB and 0 for every other table.
            EditGrid.CompareType = cboTable.Text == "tblCustomer" ? 1 : cboTable.Text == "tblJOB" ? 2 : 0;
            return EditGrid;
        }

        /// <summary>
        /// Inserts each row below the header into sTable, a parameter for each column named in row 0;
        /// fldlngUniqueID is left to the identity and an empty cell goes in as NULL. A row that brings
        /// no branch unique ID is stamped with one, and each invoiced job gets its invoice.
        /// </summary>
        private int ImportGrid(string sTable, C1.Win.C1FlexGrid.C1FlexGrid Grid)
        {
            // Built once per import and shared by every WriteInvoice call for its rows.
            clsTransactions Transactions = new clsTransactions(_sSqlConnection, _iBranchID);
            using (EBSInterface.clsEBSInterface EBS1 = new EBSInterface.clsEBSInterface(_sSqlConnection))
            using (SqlConnection cn = new SqlConnection(_sSqlConnection))
            {
                // One connection serves the whole import; rows are inserted one by one with no
                // enclosing transaction, so an insert that throws stops the loop after the earlier
                // rows are already stored.
                cn.Open();
                // Starts at 1 because row 0 holds the column names.
                for (int iRow = 1; iRow < Grid.Rows.Count; iRow++)
                {
                    // A fresh command per row, so each row's parameters start from none.
                    SqlCommand cmd = new SqlCommand(string.Empty, cn);
                    string sFields = string.Empty;
                    string sValues = string.Empty;
                    for (int iCol = 0; iCol < Grid.Cols.Count; iCol++)
                    {
                        string sField = Convert.ToString(Grid[0, iCol]).Trim();
                        // Columns with a blank header are skipped, as is fldlngUniqueID in any
                        // case, so the database assigns that value itself.
                        if (sField.Length == 0 || sField.ToUpper() == "FLDLNGUNIQUEID") continue;
                        string sValue = Convert.ToString(Grid[iRow, iCol]);
                        sFields = sFields + (sFields.Length > 0 ? ", [" : "[") + sField + "]";
                        // Parameters are named by grid column index, not by position among the
                        // kept columns: with fldlngUniqueID in column 0, the first value is @p1,
                        // which still lines up because names and values are added in the same
                        // step.
                        sValues = sValues + (sValues.Length > 0 ? ", @p" : "@p") + iCol;
                        // An empty cell goes in as DBNull; any other cell goes in as text, left to
                        // SQL Server to convert to the column's type.
                        cmd.Parameters.AddWithValue("@p" + iCol, sValue.Length > 0 ? (object)sValue : DBNull.Value);
                    }
                    cmd.CommandText = "INSERT INTO " + sTable + " (" + sFields + ") VALUES (" + sValues + ")";
                    cmd.ExecuteNonQuery();

                    // When the grid's branch unique ID reads as 0, the value returned by
                    // UpdateEBSBranchUniqueIDUsingMAXRecord for this table and branch is used
                    // instead, and whichever value results is the job ID given to WriteInvoice.
                    long lBranchUniqueID = CellText(Grid, iRow, "fldlngBranchUniqueID").ToLong();
                    if (lBranchUniqueID == 0)
                    {
                        lBranchUniqueID = EBS1.UpdateEBSBranchUniqueIDUsingMAXRecord(sTable, _iBranchID);
                    }
                    // Only tblJOB rows whose fldintInvoiced reads as nonzero get an invoice.
                    if (sTable == "tblJOB" && CellText(Grid, iRow, "fldintInvoiced").ToLong() != 0)
                    {
                        WriteInvoice(Transactions, Grid, iRow, lBranchUniqueID);
                    }
                }
            }
            // Counts the data rows below the header: a grid of 11 rows reports 10, each of which
            // was inserted, since a failing insert throws before this line.
            return Grid.Rows.Count - 1;
        }

        /// <summary>
        /// Updates the job's invoice when it already has one, else adds it.
        /// </summary>
        private static void WriteInvoice(clsTransactions Transactions, C1.Win.C1FlexGrid.C1FlexGrid Grid, int iRow, long lJobID)
        {
            // All values come from the same grid row, looked up by header name, so column order in
            // the file does not matter.
            long lCustomerID = CellText(Grid, iRow, "fldlngCustuID").ToLong();
            long lInvoiceTo = CellText(Grid, iRow, "fldlngInvoiceTo").ToLong();
            string sInvoiceNumber = CellText(Grid, iRow, "fldtxtInvoiceNumber");
            string sOrderNumber = CellText(Grid, iRow, "fldtxtOrderNumber");
            string sReferenceNumber = CellText(Grid, iRow, "fldtxtReferenceNumber");
            // CellDate throws a FormatException when the cleaned text is not a date, which ends
            // the whole import.
            DateTime dateJobDate = CellDate(Grid, iRow, "flddateJobDate");
            DateTime dateInvoicedDate = CellDate(Grid, iRow, "flddateInvoicedDate");
            decimal currQuoteValue = clsMisc.CleanPrice(CellText(Grid, iRow, "fldcurrQuoteValue"));
            // Whether a transaction already exists for lJobID picks update or add; only AddJob
            // also takes the start time, the creator and the record's creation date.
            if (Transactions.IsTransactionFromJobID(lJobID))
            {
                Transactions.UpdateJob(lJobID, lCustomerID, lInvoiceTo, sInvoiceNumber, sOrderNumber, sReferenceNumber, dateJobDate, dateInvoicedDate, currQuoteValue);
            }
            else
            {
                Transactions.AddJob(lJobID, lCustomerID, lInvoiceTo, sInvoiceNumber, sOrderNumber, sReferenceNumber, dateJobDate,
                    CellDate(Grid, iRow, "fldtimStartTime"), dateInvoicedDate, currQuoteValue,
                    CellText(Grid, iRow, "fldlngCreatedBy").ToLong(), CellDate(Grid, iRow, "flddateRecordCreatedDate"));
            }
        }

        /// <summary>
        /// The text of the cell under the header sField, or an empty string when no column has it.
        /// </summary>
        private static string CellText(C1.Win.C1FlexGrid.C1FlexGrid Grid, int iRow, string sField)
        {
            for (int iCol = 0; iCol < Grid.Cols.Count; iCol++)
            {
                // Headers are compared trimmed and case-insensitively, and with duplicate headers
                // the leftmost column wins.
                if (Convert.ToString(Grid[0, iCol]).Trim().ToUpper() == sField.ToUpper())
                {
                    return Convert.ToString(Grid[iRow, iCol]);
                }
            }
            // An empty result also stands for a column the file does not have.
            return string.Empty;
        }

        private static DateTime CellDate(C1.Win.C1FlexGrid.C1FlexGrid Grid, int iRow, string sField)
        {
            // DateTime.Parse reads the cleaned text with the current culture.
            return DateTime.Parse(clsMisc.CleanDate(CellText(Grid, iRow, sField)));
        }
    }
}
