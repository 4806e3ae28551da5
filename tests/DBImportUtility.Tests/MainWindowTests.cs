/*
 * Drives the main window end to end against the database that the shared RunFolder fixture starts.
 * Each test seeds rows through RunFolder.Update, then calls OnUi with a queue of answers that
 * picks a table, presses a button and, in the order the job opens them, answers the grid window,
 * file dialogs and message boxes. Results are checked by reading the written CSV files or by
 * selecting rows back through the project's database interface. All tests share one database, so
 * each uses its own range of branch unique IDs from 70000501 up to find its rows.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EBSInterface;
using Xunit;

namespace DBImportUtility.Tests
{
    /// <summary>
    /// Joins the "Program" collection, so xUnit hands this class the single RunFolder instance and
    /// runs it one test at a time with the other classes in that collection.
    /// </summary>
    [Collection("Program")]
    public class MainWindowTests
    {
        private readonly RunFolder _run;

        public MainWindowTests(RunFolder run)
        {
            _run = run;
        }

        /// <summary>Opens the main window, picks the table and presses one of its buttons.</summary>
        private static void Press(string sTable, string sButton, bool bFlaggedOnly = false)
        {
            // Must run inside OnUi: the click's dialogs open modally inside PerformClick and are
            // answered by the OnUi timer, and the window is disposed as soon as the click returns.
            using (frmMain Main = new frmMain())
            {
                // Show runs the form's Load handler before any field is set.
                Main.Show();
                // The controls are private fields, reached by reflection; the table name has to be
                // one of the combo's items.
                RunFolder.Field<ComboBox>(Main, "cboTable").SelectedItem = sTable;
                RunFolder.Field<CheckBox>(Main, "chkFlaggedOnly").Checked = bFlaggedOnly;
                // sButton is the button's field name, such as "btnExport" or "btnImport".
                RunFolder.Field<Button>(Main, sButton).PerformClick();
            }
        }

        /// <summary>
        /// Opens a new interface for each query and disposes it; the returned DataTable is read
        /// afterwards.
        /// </summary>
        private DataTable Select(string sSql)
        {
            using (clsEBSInterface EBS1 = new clsEBSInterface(_run.SqlConnection))
            {
                return EBS1.EBSDataSelect(sSql);
            }
        }

        private string NewFile(string sName, string sText = null)
        {
            // The GUID in "N" format is 32 hex digits with no dashes, so names never collide and
            // still end in sName, as in "…Customer.csv".
            string sFile = Path.Combine(_run.Folder, Guid.NewGuid().ToString("N") + sName);
            // With no text, no file is created; export tests just hand this path to the program to
            // write.
            if (sText != null) File.WriteAllText(sFile, sText);
            return sFile;
        }

        [Fact]
        public void ExportWritesTheTableAsCsv()
        {
            // The customer name contains a comma, so the export must quote it.
            _run.Update("INSERT INTO tblCustomer (fldlngBranchUniqueID, fldtxtPropertyNumber, fldtxtCustomerName) VALUES (70000501, 'P-EXPORT', 'Brown, Jo')");
            string sFile = NewFile("Customer.csv");
            // Answer order: the grid window loads data and closes, the save dialog gets the path,
            // then one message box is confirmed.
            _run.OnUi(() => Press("tblCustomer", "btnExport"),
                RunFolder.Press<frmEditGrid>("btnGetData", "btnClose"), RunFolder.FileName(sFile), _run.Ok());
            string[] lines = File.ReadAllLines(sFile);
            // The header lists the table's columns, beginning with the unique ID.
            Assert.StartsWith("fldlngUniqueID,fldlngBranchUniqueID,fldlngCustCatuID,", lines[0]);
            // Each value is matched together with its surrounding commas, so a partial match
            // inside another column does not count.
            Assert.Contains(lines, line => line.Contains(",70000501,") && line.Contains(",P-EXPORT,") && line.Contains(",\"Brown, Jo\","));
        }

        /// <summary>Exports the flagged jobs, then their customers, contacts and suburbs; the files' data rows.</summary>
        private string[][] ExportFlaggedJobs()
        {
            // The four paths are in the order the export asks for them: jobs, customers, contacts,
            // suburbs.
            string[] files = { NewFile("JOB.csv"), NewFile("Customer.csv"), NewFile("MailAddr.csv"), NewFile("Suburbs.csv") };
            // Every save dialog is followed by a message box that must be confirmed before the
            // next file is asked for.
            _run.OnUi(() => Press("tblJOB", "btnExport", true), RunFolder.Press<frmEditGrid>("btnGetData", "btnClose"),
                RunFolder.FileName(files[0]), _run.Ok(), RunFolder.FileName(files[1]), _run.Ok(),
                RunFolder.FileName(files[2]), _run.Ok(), RunFolder.FileName(files[3]), _run.Ok());
            // Skip(1) drops each header, so a file with no data rows gives an empty array.
            return files.Select(sFile => File.ReadAllLines(sFile).Skip(1).ToArray()).ToArray();
        }

        [Fact]
        public void FlaggedJobExportWritesTheirCustomersContactsAndSuburbsOnce()
        {
            // Jobs with flags 8 and 9 share the bit worth 8 and are expected to export, while
            // flags 0 are not. Jobs 1 and 3 name the same customer and invoice contact, which must
            // each still appear once.
            _run.Update("INSERT INTO tblSuburbs (fldlngBranchUniqueID, fldtxtSuburb, fldintPostCode) VALUES (70000601, 'Flagton', 800)",
                "INSERT INTO tblSuburbs (fldlngBranchUniqueID, fldtxtSuburb, fldintPostCode) VALUES (70000602, 'Plainville', 900)",
                "INSERT INTO tblMailAddr (fldlngBranchUniqueID, fldtxtCustomerName, fldlngSuburb) VALUES (70000611, 'Payer', 70000601)",
                "INSERT INTO tblMailAddr (fldlngBranchUniqueID, fldtxtCustomerName, fldlngSuburb) VALUES (70000612, 'Tenant', 70000601)",
                "INSERT INTO tblMailAddr (fldlngBranchUniqueID, fldtxtCustomerName, fldlngSuburb) VALUES (70000613, 'Plain payer', 70000602)",
                "INSERT INTO tblCustomer (fldlngBranchUniqueID, fldtxtPropertyNumber, fldlngSuburb, fldlngTenantID) VALUES (70000621, 'P-FLAG-1', 70000601, 70000612)",
                "INSERT INTO tblCustomer (fldlngBranchUniqueID, fldtxtPropertyNumber, fldlngSuburb) VALUES (70000622, 'P-FLAG-2', 70000601)",
                "INSERT INTO tblCustomer (fldlngBranchUniqueID, fldtxtPropertyNumber, fldlngSuburb) VALUES (70000623, 'P-PLAIN', 70000602)",
                "INSERT INTO tblJOB (fldlngBranchUniqueID, fldtxtJobNumber, fldlngCustuID, fldlngInvoiceTo, fldlngFlags) VALUES (70000631, 'J-FLAG-1', 70000621, 70000611, 8)",
                "INSERT INTO tblJOB (fldlngBranchUniqueID, fldtxtJobNumber, fldlngCustuID, fldlngInvoiceTo, fldlngFlags) VALUES (70000632, 'J-FLAG-2', 70000622, 70000611, 9)",
                "INSERT INTO tblJOB (fldlngBranchUniqueID, fldtxtJobNumber, fldlngCustuID, fldlngInvoiceTo, fldlngFlags) VALUES (70000633, 'J-FLAG-3', 70000621, 70000611, 8)",
                "INSERT INTO tblJOB (fldlngBranchUniqueID, fldtxtJobNumber, fldlngCustuID, fldlngFlags) VALUES (70000634, 'J-PLAIN', 70000623, 0)");
            string[][] rows = ExportFlaggedJobs();
            // Field 19 of a job row is the job number; J-PLAIN must be absent. Splitting on commas
            // holds only while no earlier field contains one.
            Assert.Equal(new[] { "J-FLAG-1", "J-FLAG-2", "J-FLAG-3" }, rows[0].Select(line => line.Split(',')[19]));
            // Field 1 is the branch unique ID; 70000621 is named by two jobs yet appears once.
            Assert.Equal(new[] { "70000621", "70000622" }, rows[1].Select(line => line.Split(',')[1]));
            // The tenant of a flagged job's customer counts though the job names no contact.
            Assert.Equal(new[] { "70000611", "70000612" }, rows[2].Select(line => line.Split(',')[1]));
            // Flagton is used by both customers and both contacts but is written once; Plainville
            // belongs only to unflagged rows.
            Assert.Equal(new[] { "Flagton" }, rows[3].Select(line => line.Split(',')[3]));

            // With no customer rows, the contacts' suburbs start the suburb file.
            _run.Update("UPDATE tblJOB SET fldlngFlags = 0 WHERE fldlngBranchUniqueID IN (70000631, 70000632, 70000633)",
                "INSERT INTO tblJOB (fldlngBranchUniqueID, fldtxtJobNumber, fldlngInvoiceTo, fldlngFlags) VALUES (70000635, 'J-FLAG-4', 70000613, 8)");
            rows = ExportFlaggedJobs();
            Assert.Equal(new[] { "J-FLAG-4" }, rows[0].Select(line => line.Split(',')[19]));
            // Only the header was written, because the one flagged job names no customer.
            Assert.Empty(rows[1]);
            Assert.Equal(new[] { "70000613" }, rows[2].Select(line => line.Split(',')[1]));
            Assert.Equal(new[] { "Plainville" }, rows[3].Select(line => line.Split(',')[3]));
        }

        [Fact]
        public void ImportWithRemoveDuplicatesPutsInOnlyNewCustomers()
        {
            // P-HAVE already exists, so only the P-NEW line of the file is new.
            _run.Update("INSERT INTO tblCustomer (fldlngBranchUniqueID, fldtxtPropertyNumber) VALUES (70000701, 'P-HAVE')");
            string sFile = NewFile("Customers.csv", "fldtxtCustomerName,fldtxtPropertyNumber,fldtxtStreetName\r\nSmith,P-HAVE,A St\r\nJones,P-NEW,B St\r\n");
            // The first message box closes the grid step; the second reports the count and is
            // checked last.
            _run.OnUi(() => Press("tblCustomer", "btnImport"), RunFolder.FileName(sFile),
                RunFolder.Press<frmEditGrid>("btnRemoveDuplicates", "btnClose"), _run.Ok(), _run.Ok());
            // A single row means the duplicate line was left out rather than inserted again.
            Assert.Equal(1, Select("SELECT * FROM tblCustomer WHERE fldtxtPropertyNumber = 'P-HAVE'").Rows.Count);
            DataTable Table = Select("SELECT fldlngUniqueID, fldlngBranchUniqueID, fldtxtCustomerName, fldtxtAliasName FROM tblCustomer WHERE fldtxtPropertyNumber = 'P-NEW'");
            Assert.Equal("Jones", Table.Rows[0][2]);
            // The new row's branch unique ID is 70000000 plus its own unique ID, e.g. ID 12 gives
            // 70000012.
            Assert.Equal(70000000 + Convert.ToInt64(Table.Rows[0][0]), Convert.ToInt64(Table.Rows[0][1]));
            // The alias column is not in the file and stays null.
            Assert.Equal(DBNull.Value, Table.Rows[0][3]);
            Assert.Equal("1 rows imported into tblCustomer", _run.Messages.Last());
        }

        [Fact]
        public void ImportOfAnInvoicedJobAddsItsInvoiceThenUpdatesIt()
        {
            string sHeader = "fldlngBranchUniqueID,fldlngCustuID,fldlngInvoiceTo,fldtxtInvoiceNumber,fldtxtOrderNumber,fldtxtReferenceNumber,flddateJobDate,fldtxtJobNumber,fldtimStartTime,flddateInvoicedDate,fldcurrQuoteValue,fldlngCreatedBy,flddateRecordCreatedDate,fldintInvoiced\r\n";
            // Imports the same job twice; the second value is quoted in the CSV because it holds a
            // comma.
            foreach (string sValue in new[] { "150.50", "$1,200.00" })
            {
                string sFile = NewFile("Job.csv", sHeader + "70000801,70000621,70000611,INV-8,ORD-8,REF-8,2026-12-01,J-INV,08:30,2026-12-05,\"" + sValue + "\",3,2026-11-30,1\r\n");
                _run.OnUi(() => Press("tblJOB", "btnImport"), RunFolder.FileName(sFile), RunFolder.Press<frmEditGrid>("btnClose"), _run.Ok());
            }
            // The invoice transaction is tied to the job through fldlngSourceTableID, which holds
            // the job's branch ID.
            DataTable Table = Select("SELECT fldtxtNumber, fldcurrDebit, fldlngTransDate, fldlngTransTime, fldlngInvoiceOrRefundDate, fldlngTransCreatedDate, fldlngCustomerUniqueID, fldlngMailAddressUniqueID, fldtxtTransType, fldlngBranchUniqueID FROM tblTransactions WHERE fldlngSourceTableID = 70000801");
            // One row after two imports: the second import updated the invoice instead of adding
            // another.
            Assert.Equal(1, Table.Rows.Count);
            // The debit is 1200 from "$1,200.00", the later import. Dates become yyyymmdd longs,
            // e.g. 2026-12-01 gives 20261201; the time comes out as 0 though 08:30 was given.
            Assert.Equal(new object[] { "INV-8", 1200.0, 20261201L, 0L, 20261205L, 20261130L, 70000621L, 70000611L, "DEBIT" }, Table.Rows[0].ItemArray.Take(9));
            // Relies on the invoice being the most recently inserted transaction.
            Assert.Equal(70000000L + Convert.ToInt64(Select("SELECT MAX(fldlngUniqueID) FROM tblTransactions").Rows[0][0]), Table.Rows[0][9]);
            // The job row itself is inserted on each import, giving two rows.
            Assert.Equal(2, Select("SELECT * FROM tblJOB WHERE fldlngBranchUniqueID = 70000801").Rows.Count);
        }

        [Fact]
        public void EditFileSavesTheEditedGrid()
        {
            // The doubled quotes inside the quoted field read as the text Old "name".
            string sFile = NewFile("Edit.csv", "fldtxtPropertyNumber,fldtxtCustomerName\r\nP-1,\"Old \"\"name\"\"\"\r\n");
            string sSaved = NewFile("Saved.csv");
            // Per the expected output, cell [1, 1] is the customer name of the first data row.
            Answer edit = new Answer(form => form is frmEditGrid, form =>
            {
                ((frmEditGrid)form).EditGridData[1, 1] = "New, name";
                RunFolder.Field<Button>(form, "btnClose").PerformClick();
            });
            _run.OnUi(() => Press("tblCustomer", "btnEditFile"), RunFolder.FileName(sFile), edit, RunFolder.FileName(sSaved), _run.Ok());
            // The new value holds a comma, so it is written back quoted; each line ends in CRLF.
            Assert.Equal("fldtxtPropertyNumber,fldtxtCustomerName\r\nP-1,\"New, name\"\r\n", File.ReadAllText(sSaved));
        }
    }
}
