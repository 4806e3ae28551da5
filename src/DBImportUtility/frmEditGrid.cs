/*
 * Loads rows into grdData for editing and writes them out to a delimited file. The rows come
 * either from the file named by InputFilename or from SqlQuery run against SqlConnection. The
 * caller sets these properties and int32Flags before the form loads. frmEditGrid_Load then picks
 * file mode or query mode, and in query mode btnGetData_Click fills the grids through
 * GetDataToGrid. RemoveDuplicates drops rows whose key is found in the database, and
 * RemoveDuplicatesOnGrid drops rows that equal the row above. btnClose_Click saves the grids,
 * records ReturnVal and hides the form rather than closing it, so the caller can still read
 * ReturnVal and EditGridData afterwards.
 */
namespace DBImportUtility
{
    using System;
    using System.Windows.Forms;

    public partial class frmEditGrid : Form
    {

        /// <summary>
        /// Bit flags tested with BitValueL against enFlags.eImportMode in btnClose_Click and
        /// against enFlags.eFlaggedForExportOnly in both btnClose_Click and btnGetData_Click.
        /// </summary>
        private uint _int32Flags;
        public uint int32Flags
        {
            get
            {
                return _int32Flags;
            }
            set
            {
                _int32Flags = value;
            }
        }

        /// <summary>
        /// Chooses the duplicate check run by btnRemoveDuplicates_Click: 0, 1 and 2 pass column
        /// offsets -1, 1 and 7 to RemoveDuplicates. btnGetData_Click sets it to 1 on a flagged
        /// export, and the caller can read the new value back through CompareType.
        /// </summary>
        private int _iCompareType = 0;
        public int CompareType
        {
            get
            {
                return _iCompareType;
            }
            set
            {
                _iCompareType = value;
            }
        }

        /// <summary>
        /// Has no setter. btnClose_Click writes 0 after an export or in import mode, and 1 when the
        /// first save dialog is cancelled.
        /// </summary>
        private int _iReturnVal = 0;
        public int ReturnVal
        {
            get
            {
                return _iReturnVal;
            }
        }

        /// <summary>
        /// A non-empty value makes frmEditGrid_Load read this file into grdData instead of offering
        /// the Get Data button.
        /// </summary>
        private string _sInputFilename = string.Empty;
        public string InputFilename
        {
            get
            {
                return _sInputFilename;
            }
            set
            {
                _sInputFilename = value;
            }
        }

        /// <summary>
        /// Passed to every clsEBSInterface that GetDataToGrid and RemoveDuplicates create, so it
        /// must be set before either of them runs.
        /// </summary>
        private string _sSqlConnection = string.Empty;
        public string SqlConnection
        {
            get
            {
                return _sSqlConnection;
            }
            set
            {
                _sSqlConnection = value;
            }
        }

        /// <summary>
        /// Run by btnGetData_Click to fill grdData. It is also searched, case-sensitively, for
        /// "tblPropertyComments" to decide whether the grid gets cleaned.
        /// </summary>
        private string _sSqlQuery = string.Empty;
        public string SqlQuery
        {
            get
            {
                return _sSqlQuery;
            }
            set
            {
                _sSqlQuery = value;
            }

        }

        /// <summary>
        /// Only pre-fills the name in the first save dialog; the path the user picks there is not
        /// stored back here.
        /// </summary>
        private string _sSaveFilename = string.Empty;
        public string SaveFilename
        {
            get
            {
                return _sSaveFilename;
            }
            set
            {
                _sSaveFilename = value;
            }
        }

        /// <summary>
        /// Returns the grid control itself rather than a copy of its data, so the caller sees every
        /// edit and row removal made on the form.
        /// </summary>
        public C1.Win.C1FlexGrid.C1FlexGrid EditGridData
        {
            get
            {
                return grdData;
            }
        }

        public frmEditGrid()
        {
            InitializeComponent();
        }

        /// <summary>
        /// In import mode the export is skipped and the form closes with ReturnVal 0. Cancelling
        /// the first dialog sets ReturnVal 1. Cancelling one of the later job dialogs hides the form
        /// without setting ReturnVal, leaving whatever value it held before.
        /// </summary>
        private void btnClose_Click(object sender, System.EventArgs e)
        {
            // Import mode writes no files at all and reports success.
            if (Misc.Misc.clsMisc.BitValueL(_int32Flags, (int)enFlags.eImportMode))
            {
                _iReturnVal = 0;
                this.Hide();
                return;
            }

            SaveFileDialog SFD = new SaveFileDialog();
            SFD.Filter = "Data Export Files (*.csv)|*.csv|Text Files (*.txt)|*.txt";
            SFD.Title = "Data Export Files";
            // Only the file name is preset. The save format below is decided by the ini setting
            // alone, so a name ending in .txt still gets whichever format that setting picks.
            SFD.FileName = _sSaveFilename;

            if (SFD.ShowDialog() == DialogResult.Cancel)
            {
                _iReturnVal = 1;
                this.Hide();
                return;
            }

            // A nonzero EBSPc2/ExportUsingPipe value saves with "|" between columns and a newline
            // between rows. Otherwise the grid is saved comma-separated. Both ways include the
            // fixed header row. The separator setting stays on grdData after the save.
            if (Misc.Misc.StringConversionExtensions.ToInt(Misc.Misc.clsMisc.Instance.IniReadValue("EBSPc2", "ExportUsingPipe")) != 0)
            {
                grdData.ClipSeparators = "|\n";
                grdData.SaveGrid(SFD.FileName, C1.Win.C1FlexGrid.FileFormatEnum.TextCustom, C1.Win.C1FlexGrid.FileFlags.IncludeFixedCells);
            }
            else
            {
                grdData.SaveGrid(SFD.FileName, C1.Win.C1FlexGrid.FileFormatEnum.TextComma, C1.Win.C1FlexGrid.FileFlags.IncludeFixedCells);
            }
            MessageBox.Show("Exported to " + SFD.FileName);

            // The three extra grids are filled only by btnGetData_Click under the same flag.
            // Cancelling any one of the dialogs below leaves the files already saved in place.
            if (Misc.Misc.clsMisc.BitValueL(_int32Flags, (int)enFlags.eFlaggedForExportOnly))
            {
                // Export was a job, now do customers, mailaddr and suburbs
                SFD = new SaveFileDialog();
                SFD.Filter = "Data Export Files (*.csv)|*.csv|Text Files (*.txt)|*.txt";
                SFD.Title = "Data Export Files";
                SFD.FileName = "Customer.csv";

                if (SFD.ShowDialog() == DialogResult.Cancel)
                {
                    this.Hide();
                    return;
                }

                // These extra files are always comma-separated, whatever ExportUsingPipe holds.
                grdDiagnostics.SaveGrid(SFD.FileName, C1.Win.C1FlexGrid.FileFormatEnum.TextComma, C1.Win.C1FlexGrid.FileFlags.IncludeFixedCells);
                MessageBox.Show("Properties/Sites (tblCustomers) exported to " + SFD.FileName);

                SFD = new SaveFileDialog();
                SFD.Filter = "Data Export Files (*.csv)|*.csv|Text Files (*.txt)|*.txt";
                SFD.Title = "Data Export Files";
                SFD.FileName = "MailAddr.csv";

                if (SFD.ShowDialog() == DialogResult.Cancel)
                {
                    this.Hide();
                    return;
                }

                grdDiagnostics2.SaveGrid(SFD.FileName, C1.Win.C1FlexGrid.FileFormatEnum.TextComma, C1.Win.C1FlexGrid.FileFlags.IncludeFixedCells);
                MessageBox.Show("Contacts (tblMailAddr) exported to " + SFD.FileName);

                SFD = new SaveFileDialog();
                SFD.Filter = "Data Export Files (*.csv)|*.csv|Text Files (*.txt)|*.txt";
                SFD.Title = "Data Export Files";
                SFD.FileName = "Suburbs.csv";

                if (SFD.ShowDialog() == DialogResult.Cancel)
                {
                    this.Hide();
                    return;
                }

                grdDiagnostics3.SaveGrid(SFD.FileName, C1.Win.C1FlexGrid.FileFormatEnum.TextComma, C1.Win.C1FlexGrid.FileFlags.IncludeFixedCells);
                MessageBox.Show("Suburbs (tblSuburbs) exported to " + SFD.FileName);

            }

            // Reached after every file chosen in the dialogs has been saved.
            _iReturnVal = 0;
            this.Hide();

        }

        private void btnGetData_Click(object sender, System.EventArgs e)
        {

            // The fresh load rebuilds grdData's columns from the query's own schema.
            GetDataToGrid(grdData, _sSqlQuery, false);
            // Cleaning runs only when EBSPc2/PropertyCommentsRemoveCRLF is nonzero and the query
            // text names tblPropertyComments. The grid is then passed to clsEBSRules.CleanGridData
            // with 1.
            if (Misc.Misc.StringConversionExtensions.ToInt(Misc.Misc.clsMisc.Instance.IniReadValue("EBSPc2", "PropertyCommentsRemoveCRLF")) != 0)
            {

                clsEBSRules rules = new clsEBSRules();
                if (_sSqlQuery.IndexOf("tblPropertyComments") >= 0)
                    rules.CleanGridData(1, grdData);
            }
            // On a flagged job export the customers, contacts and suburbs linked to flagged jobs
            // are gathered into the three diagnostics grids, which btnClose_Click saves as extra
            // files.
            if (Misc.Misc.clsMisc.BitValueL(_int32Flags, (int)enFlags.eFlaggedForExportOnly))
            {
                // This is a job, so get customer/mailaddr etc

                string sSQL = "SELECT tblCustomer.fldlngUniqueID, tblCustomer.fldlngBranchUniqueID, " + Misc.Misc.GlobalClass.CustomerFields + " FROM tblCustomer INNER JOIN " + " tblJOB ON tblCustomer.fldlngBranchUniqueID = tblJOB.fldlngCustuID " + " WHERE (tblJOB.fldlngFlags & 0x0008 > 0) AND tblJOB.fldlngCustuID > 0";

                // The customer grid starts fresh here; it is the only customer query.
                GetDataToGrid(grdDiagnostics, sSQL, false);
                // Setting this here changes what CompareType reports to the caller, but it plays
                // no part in the on-grid check two lines below.
                _iCompareType = 1;
                // Sorting on column 1, the branch unique ID, puts a customer reached by several
                // flagged jobs on consecutive rows before the adjacent-row removal.
                grdDiagnostics.Sort(C1.Win.C1FlexGrid.SortFlags.Ascending, 1);
                // Check type 1 compares column 1 of each row with the row above as numbers, and
                // runs silently.
                RemoveDuplicatesOnGrid(grdDiagnostics, _iCompareType, 1, true);

                // This first contact query defines grdDiagnostics2's columns. The nine queries
                // after it append by field index, so every one of them must return the same
                // columns in the same order.
                sSQL = "SELECT tblMailAddr.fldlngUniqueID, tblMailAddr.fldlngBranchUniqueID, " + Misc.Misc.GlobalClass.MailAddrFields + "FROM tblMailAddr INNER JOIN " + " tblJOB ON tblMailAddr.fldlngBranchUniqueID = tblJOB.fldlngInvoiceTo " + " WHERE (tblJOB.fldlngFlags & 0x0008 > 0) AND tblJOB.fldlngInvoiceTo > 0";

                GetDataToGrid(grdDiagnostics2, sSQL, false);
                sSQL = "SELECT tblMailAddr.fldlngUniqueID, tblMailAddr.fldlngBranchUniqueID, " + Misc.Misc.GlobalClass.MailAddrFields + "FROM tblMailAddr INNER JOIN " + " tblJOB ON tblMailAddr.fldlngBranchUniqueID = tblJOB.fldlngContactID " + " WHERE (tblJOB.fldlngFlags & 0x0008 > 0) AND tblJOB.fldlngContactID > 0";

                GetDataToGrid(grdDiagnostics2, sSQL, true);
                sSQL = "SELECT tblMailAddr.fldlngUniqueID, tblMailAddr.fldlngBranchUniqueID, " + Misc.Misc.GlobalClass.MailAddrFields + "FROM tblMailAddr INNER JOIN " + " tblJOB ON tblMailAddr.fldlngBranchUniqueID = tblJOB.fldlngSiteContactID " + " WHERE (tblJOB.fldlngFlags & 0x0008 > 0) AND tblJOB.fldlngSiteContactID > 0";

                GetDataToGrid(grdDiagnostics2, sSQL, true);
                sSQL = "SELECT tblMailAddr.fldlngUniqueID, tblMailAddr.fldlngBranchUniqueID, " + Misc.Misc.GlobalClass.MailAddrFields + "FROM tblMailAddr INNER JOIN " + " tblJOB ON tblMailAddr.fldlngBranchUniqueID = tblJOB.fldlngReferredBy " + " WHERE (tblJOB.fldlngFlags & 0x0008 > 0) AND tblJOB.fldlngReferredBy > 0";

                GetDataToGrid(grdDiagnostics2, sSQL, true);
                sSQL = "SELECT tblMailAddr.fldlngUniqueID, tblMailAddr.fldlngBranchUniqueID, " + Misc.Misc.GlobalClass.MailAddrFields + " FROM tblMailAddr INNER JOIN " + " tblCustomer ON tblMailAddr.fldlngBranchUniqueID = tblCustomer.fldlngBuilderuID " + " INNER JOIN " + " tblJOB ON tblCustomer.fldlngBranchUniqueID = tblJOB.fldlngCustuID " + " WHERE (tblJOB.fldlngFlags & 0x0008 > 0) AND tblJOB.fldlngCustuID > 0";

                GetDataToGrid(grdDiagnostics2, sSQL, true);
                sSQL = "SELECT tblMailAddr.fldlngUniqueID, tblMailAddr.fldlngBranchUniqueID, " + Misc.Misc.GlobalClass.MailAddrFields + " FROM tblMailAddr INNER JOIN " + " tblCustomer ON tblMailAddr.fldlngBranchUniqueID = tblCustomer.fldlngRealEstateID " + " INNER JOIN " + " tblJOB ON tblCustomer.fldlngBranchUniqueID = tblJOB.fldlngCustuID " + " WHERE (tblJOB.fldlngFlags & 0x0008 > 0) AND tblJOB.fldlngCustuID > 0";

                GetDataToGrid(grdDiagnostics2, sSQL, true);
                sSQL = "SELECT tblMailAddr.fldlngUniqueID, tblMailAddr.fldlngBranchUniqueID, " + Misc.Misc.GlobalClass.MailAddrFields + " FROM tblMailAddr INNER JOIN " + " tblCustomer ON tblMailAddr.fldlngBranchUniqueID = tblCustomer.fldlngTenantID " + " INNER JOIN " + " tblJOB ON tblCustomer.fldlngBranchUniqueID = tblJOB.fldlngCustuID " + " WHERE (tblJOB.fldlngFlags & 0x0008 > 0) AND tblJOB.fldlngCustuID > 0";

                GetDataToGrid(grdDiagnostics2, sSQL, true);
                sSQL = "SELECT tblMailAddr.fldlngUniqueID, tblMailAddr.fldlngBranchUniqueID, " + Misc.Misc.GlobalClass.MailAddrFields + " FROM tblMailAddr INNER JOIN " + " tblCustomer ON tblMailAddr.fldlngBranchUniqueID = tblCustomer.fldlngMailAddruID " + " INNER JOIN " + " tblJOB ON tblCustomer.fldlngBranchUniqueID = tblJOB.fldlngCustuID " + " WHERE (tblJOB.fldlngFlags & 0x0008 > 0) AND tblJOB.fldlngCustuID > 0";

                GetDataToGrid(grdDiagnostics2, sSQL, true);
                sSQL = "SELECT tblMailAddr.fldlngUniqueID, tblMailAddr.fldlngBranchUniqueID, " + Misc.Misc.GlobalClass.MailAddrFields + " FROM tblMailAddr INNER JOIN " + " tblCustomer ON tblMailAddr.fldlngBranchUniqueID = tblCustomer.fldlngSiteContactID " + " INNER JOIN " + " tblJOB ON tblCustomer.fldlngBranchUniqueID = tblJOB.fldlngCustuID " + " WHERE (tblJOB.fldlngFlags & 0x0008 > 0) AND tblJOB.fldlngCustuID > 0";

                GetDataToGrid(grdDiagnostics2, sSQL, true);
                sSQL = "SELECT tblMailAddr.fldlngUniqueID, tblMailAddr.fldlngBranchUniqueID, " + Misc.Misc.GlobalClass.MailAddrFields + " FROM tblMailAddr INNER JOIN " + " tblCustomer ON tblMailAddr.fldlngBranchUniqueID = tblCustomer.fldlngInvoiceToID " + " INNER JOIN " + " tblJOB ON tblCustomer.fldlngBranchUniqueID = tblJOB.fldlngCustuID " + " WHERE (tblJOB.fldlngFlags & 0x0008 > 0) AND tblJOB.fldlngCustuID > 0";

                GetDataToGrid(grdDiagnostics2, sSQL, true);
                // Sorting on column 1 makes identical contacts reached through different job or
                // customer links sit next to each other.
                grdDiagnostics2.Sort(C1.Win.C1FlexGrid.SortFlags.Ascending, 1);
                grdDiagnostics2.Redraw = true;
                // Check type 2 treats two rows as equal when column 1 matches after trimming and
                // upper-casing.
                RemoveDuplicatesOnGrid(grdDiagnostics2, 2, 1, true);

                // Looks for the suburb column by its header text in fixed row 0. If no header
                // matches, the offset stays 0 and column 0 is used instead.
                int iColumnOffset = 0;
                for (int i = 0; i < grdDiagnostics.Cols.Count; i++)
                {
                    if (grdDiagnostics[0, i].ToString().Trim().ToUpper() == "FLDLNGSUBURB")
                    {
                        iColumnOffset = i;
                        break;
                    }
                }

                // Runs one query per data row, putting that row's suburb value straight into the
                // WHERE clause.
                for (int i = 1; i < grdDiagnostics.Rows.Count; i += 1)
                {
                    sSQL = "SELECT tblSuburbs.fldlngUniqueID, tblSuburbs.fldlngBranchUniqueID, " + Misc.Misc.GlobalClass.SuburbFields + " FROM tblSuburbs " + " WHERE (tblSuburbs.fldlngBranchUniqueID = " + grdDiagnostics[i, iColumnOffset].ToString() + ")";
                    // The first lookup starts the suburb grid fresh, a customer's or, when there
                    // are no customer rows, a contact's; every later lookup appends to it.
                    if (i > 1)
                        GetDataToGrid(grdDiagnostics3, sSQL, true);
                    else
                        GetDataToGrid(grdDiagnostics3, sSQL, false);
                }
                // The offset is not reset before this search. If grdDiagnostics2 has no
                // FLDLNGSUBURB column, the offset found in grdDiagnostics carries over.
                for (int i = 0; i < grdDiagnostics2.Cols.Count; i++)
                {
                    if (grdDiagnostics2[0, i].ToString().Trim().ToUpper() == "FLDLNGSUBURB")
                    {
                        iColumnOffset = i;
                        break;
                    }
                }
                // If both grids hold only their header row, neither loop runs and grdDiagnostics3
                // keeps whatever it held before.
                for (int i = 1; i < grdDiagnostics2.Rows.Count; i += 1)
                {
                    sSQL = "SELECT tblSuburbs.fldlngUniqueID, tblSuburbs.fldlngBranchUniqueID, " + Misc.Misc.GlobalClass.SuburbFields + " FROM tblSuburbs " + " WHERE (tblSuburbs.fldlngBranchUniqueID = " + grdDiagnostics2[i, iColumnOffset].ToString() + ")";
                    // Appends unless this is the first contact and the customer grid had no data
                    // rows. For example, if grdDiagnostics.Rows.Count is 1, then at i = 1 the call
                    // passes false and starts the suburb grid fresh.
                    GetDataToGrid(grdDiagnostics3, sSQL, i > 1 || grdDiagnostics.Rows.Count > 1);
                }
                // Sorting on column 1 puts repeated suburbs next to each other, since many
                // customers and contacts can share one suburb.
                grdDiagnostics3.Sort(C1.Win.C1FlexGrid.SortFlags.Ascending, 1);
                grdDiagnostics3.Redraw = true;
                RemoveDuplicatesOnGrid(grdDiagnostics3, 2, 1, true);

            }
        }
        private void btnRemoveDuplicates_Click(object sender, System.EventArgs e)
        {
            // Any value other than 0, 1 or 2 makes the button do nothing.
            switch (_iCompareType)
            {
                case 0:
                    {
                        // The -1 is never used as a column, because type 0 shows its message and
                        // returns before any cell is read.
                        RemoveDuplicates(grdData, _iCompareType, -1, false);
                        break;
                    }

                case 1:
                    {
                        RemoveDuplicates(grdData, _iCompareType, 1, false);
                        break;
                    }

                case 2:
                    {
                        // Column 7 must hold the job number, because type 2 looks it up in tblJOB.
                        RemoveDuplicates(grdData, _iCompareType, 7, false);
                        break;
                    }
            }
        }
        private void frmEditGrid_Resize(object sender, System.EventArgs e)
        {
            // Keeps the main sizer a fixed margin inside the form. For example, a form of 690 by
            // 500 gives a sizer of 680 by 460.
            c1szrMain.Size = new System.Drawing.Size(Size.Width - 10, Size.Height - 40);
        }

        private void frmEditGrid_Load(object sender, System.EventArgs e)
        {
            if (_sInputFilename.Length > 0)
            {
                // Cuts the grid back to a single row so the load starts from an empty grid.
                grdData.Rows.Count = 1;
                this.Text = "Loading File - " + _sInputFilename;
                // Only the last three characters are checked, so "data.xls" goes to LoadExcel
                // while "data.xlsx" ends in "LSX" and is read as comma text.
                if (Misc.Misc.StringExtensions.Right(_sInputFilename.ToUpper(), 3) == "XLS")
                {
                    grdData.LoadExcel(_sInputFilename);
                }
                else
                {
                    grdData.LoadGrid(_sInputFilename, C1.Win.C1FlexGrid.FileFormatEnum.TextComma);
                }
                // Makes the file's first row the header row. The duplicate loops start below it
                // and the export writes it back out.
                grdData.Rows.Fixed = 1;
                this.Text = "Change the data as required and press Close";
            }
            else
            {
                // Query mode: the grid stays empty until Get Data is pressed, and Remove
                // Duplicates stays hidden.
                btnGetData.Visible = true;
                btnRemoveDuplicates.Visible = false;
            }
        }

        /// <summary>
        /// Runs the query twice. EBSDataSelect gives a row count for the progress bar, then a data
        /// reader fills the grid. When bAppend is false the columns are rebuilt from the reader's
        /// schema. When it is true, rows are added under the existing columns by field index.
        /// </summary>
        private void GetDataToGrid(C1.Win.C1FlexGrid.C1FlexGrid Grid, string sSqlQuery, bool bAppend)
        {

            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            int iCount = 0;
            using (EBSInterface.clsEBSInterface EBS1 = new EBSInterface.clsEBSInterface(_sSqlConnection))
            {

                System.Data.DataTable Table = EBS1.EBSDataSelect(sSqlQuery);
                if (!bAppend)
                {
                    // For an append the maximum also counts the existing rows. For example, 5 grid
                    // rows and 3 new rows give iCount 8 and a maximum of 9, and the bar then shows
                    // 5, 6 and 7.
                    iCount = Table.Rows.Count;
                }
                else
                {
                    iCount = Grid.Rows.Count + Table.Rows.Count;
                }
            }

            using (EBSInterface.clsEBSInterface EBS1 = new EBSInterface.clsEBSInterface(_sSqlConnection))
            {

                Grid.Redraw = false;
                System.Data.SqlClient.SqlDataReader DataReader = EBS1.EBSDataReader(sSqlQuery);

                if (!bAppend)
                {
                    // Configure columns of the grid to match those of the datareader object
                    Grid.Rows.Fixed = 1;
                    // Each schema row describes one result column; its ColumnName and DataType set
                    // the matching grid column.
                    System.Data.DataTable dataTable = DataReader.GetSchemaTable();
                    // Clearing the columns first means a fresh load never keeps columns left over
                    // from an earlier query.
                    Grid.Cols.Count = 0;
                    foreach (System.Data.DataRow item in dataTable.Rows)
                    {
                        C1.Win.C1FlexGrid.Column column = Grid.Cols.Add();
                        column.Caption = column.Name = (string)item["ColumnName"];
                        if (Misc.Misc.StringExtensions.Left(column.Name, 6).ToUpper() == "FLDTIM")
                        {
                            // Columns whose names start with FLDTIM are typed as string, because
                            // their cells are filled with "HH:mm" text below.
                            column.DataType = typeof(string);
                        }
                        else
                            column.DataType = (System.Type)item["DataType"];
                    }
                }
                pgbImportProgress.Visible = true;
                pgbImportProgress.Minimum = 0;
                pgbImportProgress.Maximum = iCount + 1;
                // Unbinds any data source so rows can be added to the grid by hand.
                Grid.DataSource = null;
                int iRow = 1;
                if (!bAppend)
                {
                    Grid.Rows.Count = 1;
                }
                else
                {
                    // In append mode, writing starts at the first row index past the existing
                    // rows.
                    iRow = Grid.Rows.Count;
                }
                while (DataReader.Read())
                {
                    pgbImportProgress.Value = Grid.Rows.Count;
                    // Lets the progress bar repaint, and lets other queued UI events run, while
                    // the load is still going.
                    Application.DoEvents();
                    Grid.Rows.Add();
                    for (int i = 0; i < DataReader.FieldCount; i++)
                    {
                        // Checks the header caption in row 0. In append mode that caption comes
                        // from the earlier fresh load, not from this query.
                        if (Misc.Misc.StringExtensions.Left(Grid[0, i].ToString(), 6).ToUpper() == "FLDTIM")
                        {
                            DateTime e;
                            if (!DateTime.TryParse(DataReader.GetValue(i).ToString(), out e))
                            {
                                // A format string applied to a string argument ignores the format,
                                // so a value that does not parse as a date or time is stored as
                                // the text "01:30".
                                Grid[iRow, i] = string.Format("{0:HH:mm}", "01:30");
                            }
                            else
                            {
                                // Only the time of day is kept, in 24-hour form. For example, a
                                // value that parses as 2:05 PM is stored as "14:05".
                                Grid[iRow, i] = string.Format("{0:HH:mm}", e);
                            }
                        }
                        else
                            Grid[iRow, i] = DataReader.GetValue(i);


                    }
                    iRow++;
                }


                Grid.Redraw = true;
                // Resizes every column to fit its contents now that all rows are in.
                Grid.AutoSizeCols();
                pgbImportProgress.Visible = false;
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }
        /// <summary>
        /// For each data row, looks up the value in column iColumnOffset in the database and
        /// removes the row if any record is found. Type 1 checks customer property numbers, type 2
        /// job numbers and type 3 numeric branch IDs in tblMailAddr.
        /// </summary>
        private void RemoveDuplicates(C1.Win.C1FlexGrid.C1FlexGrid Grid, int iCompareType, int iColumnOffset, bool bSilent)
        {

            using (EBSInterface.clsEBSInterface EBS1 = new EBSInterface.clsEBSInterface(_sSqlConnection))
            {

                pgbImportProgress.Visible = true;
                pgbImportProgress.Minimum = 0;
                // Rows are only ever removed, so iRow never goes past this maximum.
                pgbImportProgress.Maximum = Grid.Rows.Count - 1;
                System.Data.DataTable Table = null;
                for (int iRow = 1; iRow < Grid.Rows.Count; iRow++)
                {
                    pgbImportProgress.Value = iRow;
                    Application.DoEvents();
                    switch (iCompareType)
                    {

                        case 0:
                            {
                                MessageBox.Show("Not implemented for this data type yet!");
                                // Returns before hiding the progress bar and before the
                                // "Completed!" message.
                                return;
                            }

                        case 1:
                            {
                                // Single quotes in the cell are doubled so they stay inside the
                                // SQL string literal.
                                Table = EBS1.EBSDataSelect("SELECT fldlngBranchUniqueID " + " FROM tblCustomer " + "WHERE fldtxtPropertyNumber = '" + Grid[iRow, iColumnOffset].ToString().Replace("'", "''") + "'");
                                break;
                            }

                        case 2:
                            {
                                Table = EBS1.EBSDataSelect("SELECT fldlngBranchUniqueID " + " FROM tblJOB " + "WHERE fldtxtJobNumber = '" + Grid[iRow, iColumnOffset].ToString().Replace("'", "''") + "'");
                                break;
                            }

                        case 3:
                            {
                                decimal dBranchUniqueID;
                                // Parsed with the invariant culture. A cell that does not parse
                                // leaves dBranchUniqueID at 0, so the lookup is for branch ID 0.
                                decimal.TryParse((Grid[iRow, iColumnOffset]).ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dBranchUniqueID);
                                Table = EBS1.EBSDataSelect("SELECT fldlngBranchUniqueID " + " FROM tblMailAddr " + "WHERE fldlngBranchUniqueID = " + dBranchUniqueID.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                break;
                            }
                    }

                    if (Table.Rows.Count > 0)
                    {

                        // Stepping iRow back after the removal makes the row that moved up into
                        // this index get checked next.
                        Grid.Rows.Remove(iRow--);

                    }
                }
                pgbImportProgress.Visible = false;
            }
            if (!bSilent)
                MessageBox.Show("Completed!");
        }

        /// <summary>
        /// Removes each row whose value in column iColumnOffset equals the value in the row
        /// directly above it. Only neighbouring rows are compared, so the grid must already be
        /// sorted on that column, as every caller in this form does first.
        /// </summary>
        private void RemoveDuplicatesOnGrid(C1.Win.C1FlexGrid.C1FlexGrid Grid, int iCompareType, int iColumnOffset, bool bSilent)
        {

            pgbImportProgress.Visible = true;
            pgbImportProgress.Minimum = 0;
            pgbImportProgress.Maximum = Grid.Rows.Count - 1;
            // Starts at 2 because row 0 is the header and row 1 has no data row above it.
            for (int iRow = 2; iRow < Grid.Rows.Count; iRow++)
            {
                bool bMatch = false;
                pgbImportProgress.Value = iRow;
                Application.DoEvents();
                switch (iCompareType)
                {

                    case 0:
                        {
                            MessageBox.Show("Not implemented for this data type yet!");
                            // Leaves the progress bar showing and skips the "Completed!" message.
                            return;
                        }

                    case 1:
                        {
                            if (Misc.Misc.StringConversionExtensions.ToDouble(Grid[iRow, iColumnOffset]) == Misc.Misc.StringConversionExtensions.ToDouble(Grid[iRow - 1, iColumnOffset]))
                                bMatch = true;
                            break;
                        }

                    case 2:
                        {
                            if (Grid[iRow, iColumnOffset].ToString().Trim().ToUpper() == Grid[iRow - 1, iColumnOffset].ToString().Trim().ToUpper())
                                bMatch = true;
                            break;
                        }
                }
                if (bMatch)
                {
                    // For example, with rows 1 to 3 holding 5, 5 and 7: at iRow 2 the second 5 is
                    // removed, iRow falls back to 1 and then moves up to 2, where 7 is compared
                    // with 5 and kept.
                    Grid.Rows.Remove(iRow--);
                }
            }
            pgbImportProgress.Visible = false;
            if (!bSilent)
                MessageBox.Show("Completed!");
        }

    }
}
