/*
 * These tests check database confirmation and the EBS interface against the database named by the
 * shared RunFolder. They assert on the existence of databases and tables, inserted rows, built
 * addresses and errors. Several tests rewrite config or schema files under C:\PELRORIX and put the
 * old text back in finally blocks, so later tests find them unchanged.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using DatabaseConfirmation;
using EBSInterface;
using Xunit;

namespace DBImportUtility.Tests
{
    /// <summary>
    /// Tests in one xUnit collection do not run in parallel with each other, which these need
    /// because they rewrite shared files. The collection also supplies the RunFolder that the
    /// constructor receives.
    /// </summary>
    [Collection("Program")]
    public class DatabaseTests
    {
        private const string C_ConfigFile = @"C:\PELRORIX\EBSPc\EBSPc.cfg";
        private readonly RunFolder _run;

        public DatabaseTests(RunFolder run)
        {
            _run = run;
        }

        /// <summary>
        /// ConfirmDatabaseExists is handed this copy of the connection string, with only the
        /// catalog switched to master.
        /// </summary>
        private static string Master(string sConnection)
        {
            return new SqlConnectionStringBuilder(sConnection) { InitialCatalog = "master" }.ConnectionString;
        }

        [Fact]
        public void ConfirmationCreatesTheDatabaseItsTablesAndNewColumns()
        {
            // The schema text is kept so it can be written back after the altered copy below has
            // been tried.
            string sSchema = File.ReadAllText(@"C:\PELRORIX\EBSPc\tblAreaCode.txt");
            using (clsDatabaseConfirmation DBConfirm = new clsDatabaseConfirmation(C_ConfigFile))
            {
                Assert.Equal(7, DBConfirm.BranchID);
                // EBS08 must be reported as existing (1) here and on every later call, both with
                // and without the third argument. Confirming a database that already exists must
                // therefore also give 1.
                Assert.Equal(1, DBConfirm.ConfirmDatabaseExists("EBS08", Master(DBConfirm.SqlConnection), true));
            }
            using (clsDatabaseConfirmation DBConfirm = new clsDatabaseConfirmation(C_ConfigFile))
            {
                Assert.Equal(1, DBConfirm.ConfirmDatabaseExists("EBS08", Master(DBConfirm.SqlConnection)));
                Assert.Equal(1, DBConfirm.ConfirmDatabaseExists("EBS08", Master(DBConfirm.SqlConnection), true));
            }
            string sPlainConfig = Path.Combine(_run.Folder, "Plain.cfg");
            // This config holds only the connection string, in an EBSPc2 section, so the catalog
            // EBS07 and branch 7 asserted below must both be found from that one setting.
            File.WriteAllText(sPlainConfig, "[EBSPc2]\r\nEBSConnectionString=" + _run.SqlConnection + "\r\n");
            using (clsDatabaseConfirmation DBConfirm = new clsDatabaseConfirmation(sPlainConfig))
            {
                Assert.Equal("EBS07", DBConfirm.InitialCatalog);
                Assert.Equal(7, DBConfirm.BranchID);
            }
            using (clsDatabaseConfirmation DBConfirm = new clsDatabaseConfirmation(C_ConfigFile))
            {
                // A database named EBS99 is expected to give 0 when asked without the third
                // argument.
                Assert.Equal(0, DBConfirm.ConfirmDatabaseExists("EBS99", Master(DBConfirm.SqlConnection)));
                string sEBS08 = new SqlConnectionStringBuilder(DBConfirm.SqlConnection) { InitialCatalog = "EBS08" }.ConnectionString;
                Assert.Equal(1, DBConfirm.ConfirmTablesExists(sEBS08));
                // An fldtxtRegion column and a primary key are added before the closing
                // parenthesis of the tblAreaCode schema. The next confirmation then meets a table
                // without a column its schema names. The select of fldtxtRegion at the end shows
                // the column was added.
                File.WriteAllText(@"C:\PELRORIX\EBSPc\tblAreaCode.txt", sSchema.Replace(" \r\n)", " ,\r\n\t[fldtxtRegion] [nvarchar] (50) NULL ,\r\n\tCONSTRAINT [PK_tblAreaCode] PRIMARY KEY ([fldlngUniqueID]) \r\n)"));
                try
                {
                    Assert.Equal(1, DBConfirm.ConfirmTablesExists(sEBS08));
                }
                finally
                {
                    // Written back in finally, so the shared schema file is restored even when the
                    // assertion fails.
                    File.WriteAllText(@"C:\PELRORIX\EBSPc\tblAreaCode.txt", sSchema);
                }
                using (clsEBSInterface EBS1 = new clsEBSInterface(sEBS08))
                {
                    foreach (string sTable in File.ReadAllLines(@"C:\PELRORIX\EBSPc\TableList.txt"))
                    {
                        // Every table named in TableList.txt must exist in EBS08 and hold no rows.
                        Assert.Equal(0, EBS1.EBSDataSelect("SELECT * FROM " + sTable).Rows.Count);
                    }
                    Assert.Equal("fldtxtRegion", EBS1.EBSDataSelect("SELECT fldtxtRegion FROM tblAreaCode").Columns[0].ColumnName);
                }
            }
        }

        [Fact]
        public void InterfaceInsertsSelectsReadsAndStampsBranchUniqueIDs()
        {
            using (clsEBSInterface EBS1 = new clsEBSInterface(_run.SqlConnection))
            {
                EBS1.EBSDataUpdate("INSERT INTO tblEmployee (fldtxtFirstName, fldtxtLastName) VALUES ('Ann', 'Lee')");
                // The newest row is expected to get branch 7's ID, which is 70000000 plus its
                // fldlngUniqueID. For example, unique ID 5 gives 70000005, as the first assertion
                // checks.
                int iBranchUniqueID = EBS1.UpdateEBSBranchUniqueIDUsingMAXRecord("tblEmployee", 7);
                DataTable Table = EBS1.EBSDataSelect("SELECT fldlngUniqueID, fldlngBranchUniqueID, fldtxtFirstName FROM tblEmployee WHERE fldlngBranchUniqueID = " + iBranchUniqueID);
                Assert.Equal(70000000 + Convert.ToInt32(Table.Rows[0][0]), iBranchUniqueID);
                Assert.Equal("Ann", Table.Rows[0][2]);
                Assert.Equal("Ann", EBS1.GetDataItem("tblEmployee", "fldtxtFirstName", iBranchUniqueID));
                using (SqlDataReader DataReader = EBS1.EBSDataReader("SELECT fldtxtLastName FROM tblEmployee WHERE fldlngBranchUniqueID = " + iBranchUniqueID))
                {
                    Assert.True(DataReader.Read());
                    Assert.Equal("Lee", DataReader.GetString(0));
                }
            }
        }

        [Fact]
        public void MailAddressesAndEmployeeNamesAreReadForEachID()
        {
            using (clsEBSInterface EBS1 = new clsEBSInterface(_run.SqlConnection))
            {
                EBS1.EBSDataUpdate("INSERT INTO tblSuburbs (fldlngBranchUniqueID, fldtxtSuburb, fldintPostCode) VALUES (70000401, 'Darwin', 800)");
                EBS1.EBSDataUpdate("INSERT INTO tblSuburbs (fldlngBranchUniqueID, fldtxtSuburb, fldintPostCode) VALUES (70000402, 'Sydney', 2000)");
                EBS1.EBSDataUpdate("INSERT INTO tblMailAddr (fldlngBranchUniqueID, fldintContactPerson, fldtxtTitle, fldtxtOtherName, fldtxtCustomerName, fldtxtCompanyName, fldtxtPOBox, fldlngSuburb) VALUES (70000411, 1, 'Mr', 'Sam', 'Lee', 'Acme', '12', 70000401)");
                EBS1.EBSDataUpdate("INSERT INTO tblMailAddr (fldlngBranchUniqueID, fldintContactPerson, fldintCompany, fldtxtCompanyName, fldtxtStreetNumber, fldtxtStreetName, fldlngSuburb) VALUES (70000412, 0, 1, 'Beta', '5', 'High St', 70000402)");
                EBS1.EBSDataUpdate("INSERT INTO tblEmployee (fldlngBranchUniqueID, fldtxtFirstName, fldtxtLastName) VALUES (70000421, 'Ann', 'Ng')");
                EBS1.EBSDataUpdate("INSERT INTO tblEmployee (fldlngBranchUniqueID, fldtxtFirstName, fldtxtLastName) VALUES (70000422, 'Bo', 'Li')");
                // A contact address is built from title, other name, customer name, " , ",
                // company, "PO Box" and suburb. The post code is padded to four digits, so 800
                // becomes 0800. A company address gives company, street and suburb. An alias
                // replaces the name part, and an unknown ID gives an empty string.
                Assert.Equal("Mr Sam Lee , Acme PO Box 12 Darwin 0800", EBS1.GetFullMailAddress(70000411, true, ""));
                Assert.Equal("Beta  5 High St Sydney 2000", EBS1.GetFullMailAddress(70000412, true, ""));
                Assert.Equal("Alias PO Box 12 Darwin 0800", EBS1.GetFullMailAddress(70000411, true, "Alias"));
                Assert.Equal("", EBS1.GetFullMailAddress(70000499, true, ""));
                string sTableDefs = File.ReadAllText(@"C:\PELRORIX\ebs3\TableDefs.txt");
                // A blank line after the tblMailAddr heading in TableDefs.txt must not change the
                // address that is built.
                File.WriteAllText(@"C:\PELRORIX\ebs3\TableDefs.txt", sTableDefs.Replace("TABLENAME=tblMailAddr\r\n", "TABLENAME=tblMailAddr\r\n\r\n"));
                try
                {
                    Assert.Equal("Beta  5 High St Sydney 2000", EBS1.GetFullMailAddress(70000412, true, ""));
                }
                finally
                {
                    File.WriteAllText(@"C:\PELRORIX\ebs3\TableDefs.txt", sTableDefs);
                }
                Assert.Equal("Ann Ng", EBS1.GetEmployeeName(70000421));
                Assert.Equal("Bo Li", EBS1.GetEmployeeName(70000422));
                Assert.Equal("", EBS1.GetEmployeeName(70000499));
            }
        }

        [Fact]
        public void BadStatementRaisesSqlException()
        {
            using (clsEBSInterface EBS1 = new clsEBSInterface(_run.SqlConnection))
            {
                // An unknown table and an unknown column must both surface as SqlException, not be
                // swallowed.
                Assert.Throws<SqlException>(() => EBS1.EBSDataUpdate("UPDATE tblNoSuchTable SET fldtxtName = 'x'"));
                Assert.Throws<SqlException>(() => EBS1.EBSDataSelect("SELECT fldtxtNoSuchColumn FROM tblEmployee"));
            }
        }

        [Fact]
        public void ParameterlessInterfaceReadsEBS3ConfigWithoutProvider()
        {
            // Without arguments, the settings come from C:\PELRORIX\ebs3\EBS3.cfg. The connection
            // string must not keep a PROVIDER part, because SqlClient rejects that keyword. An ID
            // of 0 must give an empty item.
            using (clsEBSInterface EBS1 = new clsEBSInterface())
            {
                Assert.Equal("EBS07", EBS1.InitialCatalog);
                Assert.DoesNotContain("PROVIDER", EBS1.SqlConnection.ToUpper());
                Assert.Equal(0, EBS1.GetDataItem("tblEmployee", "fldtxtFirstName", 0).Length);
            }
            string sConfig = File.ReadAllText(@"C:\PELRORIX\ebs3\EBS3.cfg");
            // Even with only an EBSPc section holding the connection string, the catalog must
            // still come out as EBS07.
            File.WriteAllText(@"C:\PELRORIX\ebs3\EBS3.cfg", "[EBSPc]\r\nEBSConnectionString=" + _run.SqlConnection + "\r\n");
            try
            {
                using (clsEBSInterface EBS1 = new clsEBSInterface())
                {
                    Assert.Equal("EBS07", EBS1.InitialCatalog);
                }
            }
            finally
            {
                File.WriteAllText(@"C:\PELRORIX\ebs3\EBS3.cfg", sConfig);
            }
        }
    }
}
