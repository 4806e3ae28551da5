/*
 * Each test opens a frmEditGrid dialog through the RunFolder's OnUi, passing answers that act in
 * turn on the windows it shows. The answers press buttons, give a file name to save to, and accept
 * messages. The assertions then read the grid, the saved file or the recorded messages. Settings
 * changed in the shared ini file are written back in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using Misc.Misc;
using Xunit;

namespace DBImportUtility.Tests
{
    [Collection("Program")]
    public class GridTests
    {
        private readonly RunFolder _run;

        public GridTests(RunFolder run)
        {
            _run = run;
        }

        /// <summary>Shows the grid form, reads its grid with check and closes it.</summary>
        private void Show(frmEditGrid EditGrid, Action<C1.Win.C1FlexGrid.C1FlexGrid> check, params string[] buttons)
        {
            // The named buttons are clicked in the order given, before check reads the grid and
            // the form is closed.
            EditGrid.SqlConnection = _run.SqlConnection;
            _run.OnUi(() => EditGrid.ShowDialog(), new Answer(form => form == EditGrid, form =>
            {
                foreach (string sButton in buttons) RunFolder.Field<System.Windows.Forms.Button>(form, sButton).PerformClick();
                check(EditGrid.EditGridData);
                form.Close();
            }));
        }

        [Fact]
        public void XlsLoadsWithItsFirstRowAsHeaderAndSavesAsCsv()
        {
            string sFile = Path.Combine(_run.Folder, "Customers.xls");
            string sSaved = Path.Combine(_run.Folder, "FromXls.csv");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestData", "Customers.xls"), sFile, true);
            frmEditGrid EditGrid = new frmEditGrid { InputFilename = sFile, SqlConnection = _run.SqlConnection };
            // The answers go in order: press btnClose, give sSaved as the file to save to, then
            // accept the message that follows.
            _run.OnUi(() => EditGrid.ShowDialog(), RunFolder.Press<frmEditGrid>("btnClose"), RunFolder.FileName(sSaved), _run.Ok());
            // Exactly one fixed row is expected, holding the sheet's first row as the column
            // names.
            Assert.Equal(1, EditGrid.EditGridData.Rows.Fixed);
            Assert.Equal("fldtxtCustomerName,fldtxtPropertyNumber,fldintPostCode\r\nGrey,P-XLS-1,800\r\nWhite,P-XLS-2,2000\r\n", File.ReadAllText(sSaved));
        }

        [Fact]
        public void PipeExportOfPropertyCommentsHasTheirLineBreaksRemoved()
        {
            _run.Update("INSERT INTO tblPropertyComments (fldlngBranchUniqueID, fldlngPropertyID, fldmemComment) VALUES (70000901, 70000621, 'Line one\r\ntwo')");
            string sConfig = File.ReadAllText(clsMisc.Instance.DefaultIniFile);
            string sSaved = Path.Combine(_run.Folder, "PropertyComments.txt");
            clsMisc.Instance.IniWriteValue("EBSPc2", "ExportUsingPipe", "1");
            try
            {
                frmEditGrid EditGrid = new frmEditGrid { SqlConnection = _run.SqlConnection };
                EditGrid.SqlQuery = "SELECT fldlngUniqueID, fldlngBranchUniqueID, " + GlobalClass.PropertyComments + " FROM tblPropertyComments WHERE fldlngBranchUniqueID = 70000901";
                _run.OnUi(() => EditGrid.ShowDialog(), RunFolder.Press<frmEditGrid>("btnGetData", "btnClose"), RunFolder.FileName(sSaved), _run.Ok());
            }
            finally
            {
                File.WriteAllText(clsMisc.Instance.DefaultIniFile, sConfig);
            }
            // Splitting on '\n' gives three parts: the header, the one row, and an empty part
            // after the final line break. The row's CR LF inside the comment must come out as two
            // spaces, as in "Line one  two".
            string[] rows = File.ReadAllText(sSaved).Split('\n');
            Assert.Equal(3, rows.Length);
            Assert.StartsWith("fldlngUniqueID|fldlngBranchUniqueID|fldlngPropertyID|fldmemComment|fldintOfficeUseOnly|", rows[0]);
            Assert.Contains("|70000901|70000621|Line one  two|", rows[1]);
        }

        [Fact]
        public void TimesComeOutAsHoursAndMinutes()
        {
            // The finish time is text that is not a time. The grid must still show 08:30 for the
            // start and 01:30 for the finish.
            _run.Update("INSERT INTO tblJOB (fldtxtJobNumber, fldtimStartTime, fldtimFinishTime) VALUES ('J-TIME', '2026-12-01 08:30:00', 'soon')");
            frmEditGrid EditGrid = new frmEditGrid { SqlQuery = "SELECT fldtxtJobNumber, fldtimStartTime, fldtimFinishTime FROM tblJOB WHERE fldtxtJobNumber = 'J-TIME'" };
            Show(EditGrid, Grid => Assert.Equal(new object[] { "J-TIME", "08:30", "01:30" }, Enumerable.Range(0, 3).Select(i => Grid[1, i])), "btnGetData");
        }

        [Fact]
        public void RemoveDuplicatesDropsJobNumbersInTheDatabaseAndRefusesOtherData()
        {
            _run.Update("INSERT INTO tblJOB (fldlngBranchUniqueID, fldtxtJobNumber) VALUES (70000951, 'J-DUP')");
            string sFile = Path.Combine(_run.Folder, "Jobs.csv");
            // fldtxtJobNumber is the eighth column (index 7), which is where the grid is read
            // below, and J-DUP appears twice.
            File.WriteAllText(sFile, "a,b,c,d,e,f,g,fldtxtJobNumber\r\n,,,,,,,J-DUP\r\n,,,,,,,J-FRESH\r\n,,,,,,,J-DUP\r\n");
            _run.OnUi(() => new frmEditGrid { InputFilename = sFile, SqlConnection = _run.SqlConnection, CompareType = 2 }.ShowDialog(),
                new Answer(form => form is frmEditGrid, form =>
                {
                    RunFolder.Field<System.Windows.Forms.Button>(form, "btnRemoveDuplicates").PerformClick();
                    C1.Win.C1FlexGrid.C1FlexGrid Grid = ((frmEditGrid)form).EditGridData;
                    // With CompareType 2, both J-DUP rows go because that number is already in
                    // tblJOB, leaving row 0 (the header) and J-FRESH.
                    Assert.Equal(new object[] { "fldtxtJobNumber", "J-FRESH" }, Enumerable.Range(0, Grid.Rows.Count).Select(i => Grid[i, 7]));
                    ((frmEditGrid)form).CompareType = 0;
                    RunFolder.Field<System.Windows.Forms.Button>(form, "btnRemoveDuplicates").PerformClick();
                    Assert.Equal(2, Grid.Rows.Count);
                    form.Close();
                }), _run.Ok(), _run.Ok());
            // The two Ok answers accept one message per click, and these must be the last two
            // recorded, in this order.
            Assert.Equal(new[] { "Completed!", "Not implemented for this data type yet!" }, _run.Messages.Skip(_run.Messages.Count - 2));
        }
    }
}
