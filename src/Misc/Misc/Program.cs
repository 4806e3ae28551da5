/*
 * Provides a debug window that shows a block of text, generated accessors for resources and
 * settings, and two SQL Server helper classes. clsEBSInterface reads a connection string from a
 * config file and strips any Provider part before creating one shared SqlConnection and one shared
 * DataSet. Its queries run through that connection, and the connection stays open after any update
 * or reader call until Dispose. GetFullMailAddress reads column lists from a table-definition text
 * file, builds SELECT statements from them, and finds result columns by counting positions in the
 * same order. clsDatabaseConfirmation parses a connection string the same way and takes a branch
 * number from the last two characters of the catalog name. It then checks or creates a database,
 * its tables and any missing columns from schema text files, reporting failures in a message box
 * and returning 0.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Misc.Misc
{
    /// <summary>
    /// A window whose whole client area is one rich text box. Setting DebugText replaces everything
    /// the box shows.
    /// </summary>
    public class frmDebug : System.Windows.Forms.Form
    {
        /// <summary>
        /// Disposed together with the form when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Backing value for DebugText. The getter returns this field, not the box's current text,
        /// so anything typed into the box is not seen by the getter.
        /// </summary>
        private string m_sDebugText = string.Empty;
        private System.Windows.Forms.RichTextBox txtDebugOut;
        /// <summary>
        /// Components are disposed only on the explicit dispose path (disposing true). The base
        /// call then disposes the form and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the single text box and docks it to Fill, so it resizes with the 715x488 client
        /// area. SuspendLayout and ResumeLayout(false) batch the property changes into one layout
        /// pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtDebugOut = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // txtDebugOut
            // 
            this.txtDebugOut.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtDebugOut.Location = new System.Drawing.Point(0, 0);
            this.txtDebugOut.Name = "txtDebugOut";
            this.txtDebugOut.Size = new System.Drawing.Size(715, 488);
            this.txtDebugOut.TabIndex = 0;
            this.txtDebugOut.Text = "";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(715, 488);
            this.Controls.Add(this.txtDebugOut);
            this.Name = "frmDebug";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Debug";
            this.ResumeLayout(false);
        }
        public string DebugText
        {
            get
            {
                return this.m_sDebugText;
            }
            set
            {
                this.m_sDebugText = value;
                // The field is updated first and then copied to the box. Both stay equal after
                // each set.
                this.txtDebugOut.Text = this.m_sDebugText;
            }
        }
        /// <summary>
        /// InitializeComponent must run before DebugText is set, because the setter writes to
        /// txtDebugOut, which is null until it is created here.
        /// </summary>
        public frmDebug()
        {
            InitializeComponent();
        }
    }
}

namespace DBImportUtility.Properties
{
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources
    {

        /// <summary>
        /// Created on first use of ResourceManager and reused on every later call.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Stays null until Culture is assigned.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Creates the manager only on the first access, so later reads return the same
                // instance.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must match the name of the embedded resources in this
                    // assembly, or lookups find nothing.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DBImportUtility.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
    }
}

namespace EBSInterface
{
    /// <summary>
    /// Wraps one SqlConnection (_cn) and one DataSet (_dsData) shared by every query on this
    /// instance. The named EBSDataSelect returns that shared DataSet, so tables loaded by earlier
    /// calls stay in it beside newer ones.
    /// </summary>
    public class clsEBSInterface : System.IDisposable
    {
        /// <summary>
        /// Created in each constructor and not opened there. EBSDataUpdate and EBSDataReader open
        /// it when closed and leave it open. The SqlDataAdapter fills open and close it themselves
        /// only when it is closed.
        /// </summary>
        private System.Data.SqlClient.SqlConnection _cn = null;
        /// <summary>
        /// Holds the adapter from the most recent named EBSDataSelect call. Dispose disposes it.
        /// </summary>
        private System.Data.SqlClient.SqlDataAdapter _dAdapt = null;
        /// <summary>
        /// Shared result store. Each named select clears and refills only the table with that name.
        /// </summary>
        private System.Data.DataSet _dsData = null;
        /// <summary>
        /// Filled from the Initial Catalog or Database part by the parameterless constructor. The
        /// string constructor leaves it empty.
        /// </summary>
        private string _sInitialCatalog = string.Empty;
        private string m_sSqlConnection = string.Empty;
        public string InitialCatalog
        {
            get
            {
                return this._sInitialCatalog;
            }
            set
            {
                this._sInitialCatalog = value;
            }
        }
        /// <summary>
        /// Assigning this changes only the stored string. _cn keeps the connection string it was
        /// created with.
        /// </summary>
        public string SqlConnection
        {
            get
            {
                return this.m_sSqlConnection;
            }
            set
            {
                this.m_sSqlConnection = value;
            }
        }
        /// <summary>
        /// Uses the given connection string exactly as passed, with no Provider stripping or
        /// catalog parsing, so InitialCatalog stays empty.
        /// </summary>
        public clsEBSInterface(string sSqlConnection)
        {
            // Adds 4000 bytes of memory pressure, which Dispose removes again.
            System.GC.AddMemoryPressure(4000L);
            this.m_sSqlConnection = sSqlConnection;
            // Create Connection
            this._cn = new System.Data.SqlClient.SqlConnection(this.m_sSqlConnection);
            this._dsData = new System.Data.DataSet();
        }
        public clsEBSInterface()
        {
            // Ensures that memory is allocated - otherwise it will die with an odd exception and never recover
            System.GC.AddMemoryPressure(4000L);
            // Reads key EBSConnectionString in section EBSPc of the fixed config file.
            this.m_sSqlConnection = Misc.Misc.clsMisc.Instance.IniReadValue("EBSPc", "EBSConnectionString", "C:\\PELRORIX\\ebs3\\EBS3.cfg");

            // Rebuilds the string without Provider parts. For "Provider=SQLOLEDB;Data
            // Source=srv;Initial Catalog=Sales07;", the Provider segment is dropped, the empty
            // last segment is skipped, the result is "Data Source=srv;Initial Catalog=Sales07;",
            // and the catalog becomes "Sales07".
            string sTemp = "";
            foreach (string s in this.m_sSqlConnection.Split(';'))
            {
                // A segment is dropped if the word PROVIDER appears anywhere in it, in any letter
                // case.
                if (s.Trim().ToUpper().IndexOf("PROVIDER") > -1)
                {
                    continue;
                }
                else if (s.Length > 0)
                {
                    // Initial Catalog is tested before Database. The value is everything after the
                    // first '=' and is not trimmed, so "Initial Catalog = X" gives " X".
                    if (s.Trim().ToUpper().IndexOf("INITIAL CATALOG") > -1)
                    {
                        this._sInitialCatalog = s.Substring(s.IndexOf("=") + 1, s.Length - s.IndexOf("=") - 1);
                    }
                    else if (s.Trim().ToUpper().IndexOf("DATABASE") > -1)
                    {
                        this._sInitialCatalog = s.Substring(s.IndexOf("=") + 1, s.Length - s.IndexOf("=") - 1);
                    }
                    sTemp = sTemp + s + ";";
                }

            }

            // Every kept segment ends with ';', so the rebuilt string always ends with one unless
            // nothing was kept.
            this.m_sSqlConnection = sTemp;
            // Create Connection
            this._cn = new System.Data.SqlClient.SqlConnection(this.m_sSqlConnection);
            this._dsData = new System.Data.DataSet();
        }
        ~clsEBSInterface()
        {

        }

        //Returns a list array of string arrays
        private System.Collections.Generic.List<string[]> ReadTableDef(string sTableWanted)
        {
            // Scans TableDefs.txt. A line starting "TABLENAME=" starts a section named by the text
            // before its first comma, in upper case. While the wanted section is current, each
            // other line except TABLEEND lines is split on commas and added. For
            // "TABLENAME=tblSuburbs", "fldtxtSuburb,...", "TABLEEND", the call
            // ReadTableDef("tblSuburbs") returns one array whose first element is "fldtxtSuburb".
            System.Collections.Generic.List<string[]> TableFields = new System.Collections.Generic.List<string[]>();
            //Reads the lines from the list
            System.IO.FileInfo fi = new System.IO.FileInfo("C:\\PELRORIX\\ebs3\\TableDefs.txt");
            // A missing file throws with the path in the message. An existing file without the
            // wanted table returns an empty list.
            if (fi.Exists)
            {
                using (System.IO.StreamReader rdr = new System.IO.StreamReader(fi.FullName))
                {
                    string sCurrTableName = "";
                    string s = "";
                    while ((s = rdr.ReadLine()) != null)
                    {
                        if (s.ToUpper().StartsWith("TABLENAME=") && s != sCurrTableName)
                        {
                            string[] sFields = s.Trim().ToUpper().Split(',');
                            sCurrTableName = sFields[0];
                        }

                        //if is table b eing searched snip it into one arraw of fields
                        if (sCurrTableName == "TABLENAME=" + sTableWanted.Trim().ToUpper())
                        {
                            if (!s.ToUpper().StartsWith("TABLEEND") && !s.ToUpper().StartsWith("TABLENAME="))
                            {
                                TableFields.Add(s.Trim().Split(','));
                            }
                        }
                    }
                }
            }
            else
            {
                throw (new Exception("C:\\PELRORIX\\ebs3\\TableDefs.txt file is missing."));
            }
            return TableFields;
        }

        /// <summary>
        /// Returns the column of the first definition line whose first element matches, ignoring
        /// case and surrounding spaces, or -1 if none matches. Lines of three characters or fewer
        /// are left out of the SELECT list, so they are not counted.
        /// </summary>
        private int GetFieldNameOffset(System.Collections.Generic.List<string[]> TableFields, string sFieldNameWanted)
        {
            //Given a List of arrays of the fields and the required field name return the offset of the required field
            int iOffset = 0;
            for (int i = 0; i < TableFields.Count; i++)
            {
                if (TableFields[i][0].ToUpper().Trim() == sFieldNameWanted.ToUpper().Trim())
                {
                    return iOffset;
                }
                // Example: definition names "ID", "fldtxtTitle", "fldtxtOtherName". "ID" is not
                // counted, so fldtxtOtherName gets offset 1, matching "SELECT
                // fldtxtTitle,fldtxtOtherName". Using a -1 result as a row index throws.
                if (TableFields[i][0].Length > 3) iOffset++;
            }
            return -1;
        }

        /// <summary>
        /// Loads the first tblMailAddr row for the ID and builds, in order, a name part, a first
        /// address line, and then the suburb and postcode from tblSuburbs. Every piece is followed
        /// by a space. Returns an empty string when no mail row is found.
        /// </summary>
        public string GetFullMailAddress(long lMailID, bool bIncludeName, string sCustomerAliasName)
        {
            //tblMailAddr
            //tblSuburbs
            string SQL = "SELECT ";
            string sFullMailAddress = "";
            System.Collections.Generic.List<string[]> TableFields = ReadTableDef("tblMailAddr");
            for (int i = 0; i < TableFields.Count; i++)
            {
                // Names of three characters or fewer are skipped, and column positions in the
                // result follow this order, as GetFieldNameOffset counts them.
                if (TableFields[i][0].Length > 3) SQL = SQL + TableFields[i][0] + ",";
            }
            // Removes the trailing comma left by the loop.
            SQL = SQL.Substring(0, SQL.Length - 1);
            SQL = SQL + " FROM tblMailAddr WHERE fldlngBranchUniqueID = " + lMailID.ToString();
            // Loads into table "MailDetails" in the shared DataSet, which is cleared first.
            System.Data.DataSet ppDataSet = this.EBSDataSelect(SQL, "MailDetails");
            if (ppDataSet != null && ppDataSet.Tables["MailDetails"].Rows.Count > 0)
            {
                //If contact person is NOT ZERO
                if (Misc.Misc.clsMisc.Val(ppDataSet.Tables["MailDetails"].Rows[0][GetFieldNameOffset(TableFields, "fldintContactPerson")].ToString()) != 0)
                {
                    // In each of the three cases, a non-empty alias replaces the whole name part.
                    if (sCustomerAliasName.Length > 0)
                    {
                        sFullMailAddress = sCustomerAliasName + " ";
                    }
                    else
                    {
                        sFullMailAddress = ppDataSet.Tables["MailDetails"].Rows[0][GetFieldNameOffset(TableFields, "fldtxtTitle")].ToString() + " ";
                        sFullMailAddress = sFullMailAddress + ppDataSet.Tables["MailDetails"].Rows[0][GetFieldNameOffset(TableFields, "fldtxtOtherName")].ToString() + " ";
                        sFullMailAddress = sFullMailAddress + ppDataSet.Tables["MailDetails"].Rows[0][GetFieldNameOffset(TableFields, "fldtxtCustomerName")].ToString() + " ";
                        sFullMailAddress = sFullMailAddress + ", " + ppDataSet.Tables["MailDetails"].Rows[0][GetFieldNameOffset(TableFields, "fldtxtCompanyName")].ToString() + " ";
                    }
                }
                else if (Misc.Misc.clsMisc.Val(ppDataSet.Tables["MailDetails"].Rows[0][GetFieldNameOffset(TableFields, "fldintCompany")].ToString()) != 0) //If contact person is ZERO and Company is NOT ZERO
                {
                    if (sCustomerAliasName.Length > 0)
                    {
                        sFullMailAddress = sCustomerAliasName + " ";
                    }
                    else
                    {
                        sFullMailAddress = ppDataSet.Tables["MailDetails"].Rows[0][GetFieldNameOffset(TableFields, "fldtxtCompanyName")].ToString() + " ";
                    }
                }
                else
                {
                    if (sCustomerAliasName.Length > 0)
                    {
                        sFullMailAddress = sCustomerAliasName + " ";
                    }
                    else
                    {
                        //If contact person is ZERO and Company is ZERO
                        sFullMailAddress = ppDataSet.Tables["MailDetails"].Rows[0][GetFieldNameOffset(TableFields, "fldtxtTitle")].ToString() + " ";
                        sFullMailAddress = sFullMailAddress + ppDataSet.Tables["MailDetails"].Rows[0][GetFieldNameOffset(TableFields, "fldtxtOtherName")].ToString() + " ";
                        sFullMailAddress = sFullMailAddress + ppDataSet.Tables["MailDetails"].Rows[0][GetFieldNameOffset(TableFields, "fldtxtCustomerName")].ToString() + " ";
                    }
                }

                //If PO Box is NOT empty
                //MailAddr Line1
                if (ppDataSet.Tables["MailDetails"].Rows[0][GetFieldNameOffset(TableFields, "fldtxtPOBox")].ToString() != "")
                {
                    sFullMailAddress = sFullMailAddress + "PO Box " + ppDataSet.Tables["MailDetails"].Rows[0][GetFieldNameOffset(TableFields, "fldtxtPOBox")].ToString() + " ";
                }
                else
                {
                    sFullMailAddress = sFullMailAddress + ppDataSet.Tables["MailDetails"].Rows[0][GetFieldNameOffset(TableFields, "fldtxtLotNumber")].ToString() + " ";
                    if (ppDataSet.Tables["MailDetails"].Rows[0][GetFieldNameOffset(TableFields, "fldtxtUnitNumber")].ToString() != "")
                    {
                        sFullMailAddress = sFullMailAddress + ppDataSet.Tables["MailDetails"].Rows[0][GetFieldNameOffset(TableFields, "fldtxtUnitNumber")].ToString() + " ";
                    }
                    sFullMailAddress = sFullMailAddress + ppDataSet.Tables["MailDetails"].Rows[0][GetFieldNameOffset(TableFields, "fldtxtStreetNumber")].ToString() + " ";
                    sFullMailAddress = sFullMailAddress + ppDataSet.Tables["MailDetails"].Rows[0][GetFieldNameOffset(TableFields, "fldtxtStreetName")].ToString() + " ";
                }

                // The suburb definition is read separately, and its offsets are looked up in
                // SuburbFields, not TableFields.
                System.Collections.Generic.List<string[]> SuburbFields = ReadTableDef("tblSuburbs");
                SQL = "SELECT ";
                for (int i = 0; i < SuburbFields.Count; i++)
                {
                    if (SuburbFields[i][0].Length > 3) SQL = SQL + SuburbFields[i][0] + ",";
                }
                SQL = SQL.Substring(0, SQL.Length - 1);
                // The suburb ID comes from the mail row's fldlngSuburb column and is written into
                // the SQL text as it stands.
                SQL = SQL + " FROM tblSuburbs WHERE fldlngBranchUniqueID = " + ppDataSet.Tables["MailDetails"].Rows[0][GetFieldNameOffset(TableFields, "fldlngSuburb")].ToString();
                System.Data.DataSet pp2DataSet = this.EBSDataSelect(SQL, "SuburbDetails");
                // With no suburb row, the address ends after the first line, including its
                // trailing space.
                if (pp2DataSet != null && pp2DataSet.Tables["SuburbDetails"].Rows.Count > 0)
                {
                    sFullMailAddress = sFullMailAddress + pp2DataSet.Tables["SuburbDetails"].Rows[0][GetFieldNameOffset(SuburbFields, "fldtxtSuburb")].ToString() + " ";
                    string sPostcode = pp2DataSet.Tables["SuburbDetails"].Rows[0][GetFieldNameOffset(SuburbFields, "fldintPostCode")].ToString();
                    // A postcode whose Val is 800 is written as "0800". One whose Val is 0 or
                    // below adds nothing. One whose Val is 1000 or more is appended unchanged.
                    if (Misc.Misc.clsMisc.Val(sPostcode) < 1000)
                    {
                        if (Misc.Misc.clsMisc.Val(sPostcode) > 0)
                        {
                            sFullMailAddress = sFullMailAddress + "0" + sPostcode;
                        }
                    }
                    else
                    {
                        sFullMailAddress += sPostcode;
                    }
                }
            }
            return sFullMailAddress;
        }

        /// <summary>
        /// Returns first name, a space, then last name, taken by column position from table
        /// "EmployeeName" in the shared DataSet. Returns an empty string when no employee row
        /// exists.
        /// </summary>
        public string GetEmployeeName(long lEmployeeID)
        {
            string SQL = "SELECT fldtxtFirstName, fldtxtLastName FROM tblEmployee WHERE fldlngBranchUniqueID = " + lEmployeeID.ToString();
            System.Data.DataSet pp2DataSet = this.EBSDataSelect(SQL, "EmployeeName");
            if (pp2DataSet != null && pp2DataSet.Tables["EmployeeName"].Rows.Count > 0)
            {
                return pp2DataSet.Tables["EmployeeName"].Rows[0][0].ToString() + " " + pp2DataSet.Tables["EmployeeName"].Rows[0][1].ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the first column of the first row matching the branch unique ID. An ID of 0
        /// returns an empty string without querying. A database NULL comes back as DBNull, whose
        /// ToString is empty, so the result is empty as well.
        /// </summary>
        public string GetDataItem(string sTablename, string sFieldName, int lBranchUniqueID)
        {
            string sRetVal = string.Empty;
            if (lBranchUniqueID != 0)
            {
                // Both names are bracket-quoted. A table of "my]tbl" becomes "[my]]tbl]", while
                // the numeric ID is appended as text.
                string SQL = "SELECT " + QuoteIdentifier(sFieldName) + " FROM " + QuoteIdentifier(sTablename) + " WHERE fldlngBranchUniqueID = " + lBranchUniqueID.ToString();
                System.Data.DataTable dt = this.EBSDataSelect(SQL);
                if (dt.Rows.Count > 0)
                {
                    if (dt.Rows[0][0] != null) sRetVal = dt.Rows[0][0].ToString();
                }
            }
            return sRetVal;
        }

        private static string QuoteIdentifier(string sName)
        {
            // Trims, doubles every ']' and wraps the name in brackets. Null gives "[]". "dbo.tbl"
            // becomes the single name "[dbo.tbl]" and is not split into schema and table.
            return "[" + (sName ?? string.Empty).Trim().Replace("]", "]]") + "]";
        }

        /// <summary>
        /// The named table is emptied first, so it holds only this query's rows.
        /// </summary>
        public System.Data.DataSet EBSDataSelect(string sSQL, string sDataSetDef)
        {
            if (this._dsData.Tables.Contains(sDataSetDef)) this._dsData.Tables[sDataSetDef].Clear();
            // A new adapter is built on each call and stored in _dAdapt. Fill opens _cn if it is
            // closed and closes it again afterward.
            this._dAdapt = new System.Data.SqlClient.SqlDataAdapter(sSQL, this._cn);
            this._dAdapt.Fill(this._dsData, sDataSetDef);
            // Returns the whole shared DataSet, so callers must index the table by the name they
            // passed.
            return this._dsData;
        }

        /// <summary>
        /// Fills a new DataTable that is not kept in _dsData, so earlier named results are left
        /// untouched.
        /// </summary>
        public System.Data.DataTable EBSDataSelect(string sSQL)
        {
            System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(sSQL, this._cn);
            System.Data.DataTable dTable = new System.Data.DataTable();
            da.Fill(dTable);
            return dTable;
        }

        public void EBSDataUpdate(string sSQL)
        {
            //Uses an insert statement to put data into an EBS table
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
            cmd.CommandText = sSQL;
            cmd.Connection = this._cn;
            // Opens the connection only when it is closed, and leaves it open for later calls
            // until Dispose.
            if (this._cn.State == System.Data.ConnectionState.Closed)
            {
                this._cn.Open();
            }
            cmd.ExecuteNonQuery();
            // Lets the window process pending messages after each statement.
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Same as EBSDataUpdate. Any statement text is run as passed.
        /// </summary>
        public void InsertEBSData(string sSQL)
        {
            this.EBSDataUpdate(sSQL);
        }

        /// <summary>
        /// The reader is returned on the open connection, which is left open. Unless the connection
        /// string enables multiple active result sets, the reader must be closed before another
        /// command runs on _cn.
        /// </summary>
        public System.Data.SqlClient.SqlDataReader EBSDataReader(string sSQL)
        {
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
            cmd.CommandText = sSQL;
            cmd.Connection = this._cn;
            if (this._cn.State == System.Data.ConnectionState.Closed)
            {
                this._cn.Open();
            }
            return cmd.ExecuteReader();
        }

        public int UpdateEBSBranchUniqueIDUsingMAXRecord(string sTablename, int iEBS3BranchID)
        {
            // MAX over an empty table is NULL. Its text is empty, and Convert.ToInt32 then throws
            // a FormatException.
            System.Data.DataTable rsUpdateRec = this.EBSDataSelect("SELECT MAX(fldlngUniqueID)  FROM " + QuoteIdentifier(sTablename) + " ");
            // Branch 3 with maximum unique ID 45 gives 3 * 10000000 + 45 = 30000045. The result
            // fits in an int only while it stays within 2147483647, so branch 214 is the highest
            // that can fit. Without checked arithmetic, larger values wrap around.
            int lBranchUniqueId = iEBS3BranchID * 10000000 + System.Convert.ToInt32(rsUpdateRec.Rows[0][0].ToString());
            // Writes the derived ID onto the row that holds the maximum unique ID.
            this.EBSDataUpdate("UPDATE " + QuoteIdentifier(sTablename) + " SET fldlngBranchUniqueID = " + lBranchUniqueId.ToString() + " WHERE fldlngUniqueID = " + rsUpdateRec.Rows[0][0].ToString());
            System.Windows.Forms.Application.DoEvents();
            return lBranchUniqueId;
        }

        /// <summary>
        /// Closes the connection if open, disposes the last stored adapter, and removes the memory
        /// pressure added by the constructor.
        /// </summary>
        public void Dispose()
        {
            if (this._cn.State != System.Data.ConnectionState.Closed)
            {
                this._cn.Close();
            }
            if (this._dAdapt != null) { this._dAdapt.Dispose(); }
            System.GC.RemoveMemoryPressure(4000L);
        }
    }
}

namespace DBImportUtility.Properties
{


    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {

        /// <summary>
        /// The single shared settings instance, wrapped by Synchronized so that access from several
        /// threads is serialized.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }
    }
}

namespace DatabaseConfirmation
{
	/// <summary>
    /// clsDatabaseConfirmation connects to a sql database and ensures that all needed tables exist.
    /// The class also provides the Branch id of a current branch as well as the Multiplier applied 
    /// to each uniqueid to insure that this value is created at the local branch.
    /// </summary>
    class clsDatabaseConfirmation : System.IDisposable
    {
        /// <summary>
        /// The same factor of 10000000 that UpdateEBSBranchUniqueIDUsingMAXRecord multiplies the
        /// branch ID by.
        /// </summary>
        private int _iMultiplier = 10000000;
        private System.Data.SqlClient.SqlConnection _cn = null;
        /// <summary>
        /// Set by Initalise from the last two characters of the catalog name.
        /// </summary>
        private int _iBranchID = 0;
        private string _sInitialCatalog = string.Empty;
        private string _sSqlConnection = string.Empty;
        /// <summary>
        /// The Data Source value after the first '=', not trimmed. Empty when the string has no
        /// such part.
        /// </summary>
        private string _DataSource = string.Empty;
        public int BranchID
        {
            get
            {
                return this._iBranchID;
            }
        }
        public int Multiplier
        {
            get
            {
                return this._iMultiplier;
            }
        }
        public string InitialCatalog
        {
            get
            {
                return this._sInitialCatalog;
            }
            set
            {
                this._sInitialCatalog = value;
            }
        }

        public string SqlConnection
        {
            get
            {
                return this._sSqlConnection;
            }
            set
            {
                this._sSqlConnection = value;
            }
        }

        public string DataSource
        {
            get
            {
                return this._DataSource;
            }
        }

        /// <summary>
        /// Reads the connection string from key EBSConnectionString in section EBSPc2 of the given
        /// config file.
        /// </summary>
        public clsDatabaseConfirmation(string sConfigFile)
        {
            Initalise(sConfigFile, true);
        }

        /// <summary>
        /// With true, the parameter is a config file path, and its connection string is stripped of
        /// Provider parts. With false, the parameter is itself the connection string, which is
        /// parsed but kept unchanged. Both paths end by creating an unopened connection and
        /// deriving BranchID.
        /// </summary>
        private void Initalise(string sConfigFile, bool bParamIsConfigFile)
        {
            System.GC.AddMemoryPressure(4000L);
            if (bParamIsConfigFile)
            {
                this._sSqlConnection = Misc.Misc.clsMisc.Instance.IniReadValue("EBSPc2", "EBSConnectionString", sConfigFile);

                // Same Provider stripping as clsEBSInterface. The data source and catalog are read
                // whether or not the string has a Provider part.
                string sTemp = "";
                foreach (string s in this._sSqlConnection.Split(';'))
                {
                    if (s.Trim().ToUpper().IndexOf("PROVIDER") > -1)
                    {
                        continue;
                    }
                    else if (s.Length > 0)
                    {
                        // Data Source is tested with its own if, independent of the catalog tests
                        // that follow.
                        if (s.Trim().ToUpper().IndexOf("DATA SOURCE") > -1)
                        {
                            this._DataSource = s.Substring(s.IndexOf("=") + 1, s.Length - s.IndexOf("=") - 1);
                        }
                        if (s.Trim().ToUpper().IndexOf("INITIAL CATALOG") > -1)
                        {
                            this._sInitialCatalog = s.Substring(s.IndexOf("=") + 1, s.Length - s.IndexOf("=") - 1);
                        }
                        else if (s.Trim().ToUpper().IndexOf("DATABASE") > -1)
                        {
                            this._sInitialCatalog = s.Substring(s.IndexOf("=") + 1, s.Length - s.IndexOf("=") - 1);
                        }
                        sTemp = sTemp + s + ";";
                    }

                }

                this._sSqlConnection = sTemp;
            }
            else
            {
                // Reads Data Source and the catalog the same way, but keeps the string exactly as
                // passed, including any Provider part.
                foreach (string s in sConfigFile.Split(';'))
                {
                    if (s.Length > 0)
                    {
                        if (s.Trim().ToUpper().IndexOf("DATA SOURCE") > -1)
                        {
                            this._DataSource = s.Substring(s.IndexOf("=") + 1, s.Length - s.IndexOf("=") - 1);
                        }
                        if (s.Trim().ToUpper().IndexOf("INITIAL CATALOG") > -1)
                        {
                            this._sInitialCatalog = s.Substring(s.IndexOf("=") + 1, s.Length - s.IndexOf("=") - 1);
                        }
                        else if (s.Trim().ToUpper().IndexOf("DATABASE") > -1)
                        {
                            this._sInitialCatalog = s.Substring(s.IndexOf("=") + 1, s.Length - s.IndexOf("=") - 1);
                        }
                    }

                }
                this._sSqlConnection = sConfigFile;
            }
            this._cn = new System.Data.SqlClient.SqlConnection(this._sSqlConnection);
            // Catalog "Sales07" passes "07" to ToInt. A catalog shorter than two characters,
            // including an empty one when none was found, makes Substring throw.
            this._iBranchID = Misc.Misc.StringConversionExtensions.ToInt(this._sInitialCatalog.Substring(this._sInitialCatalog.Length - 2, 2));
        }

        /// <summary>
        /// For each schema line that contains "fld" after its first character, the column name is
        /// taken up to the next ']'. Any column not yet in the table is added with an ALTER TABLE
        /// built from that line, minus its trailing comma. Returns 0 on the first failure after
        /// showing a message, otherwise 1.
        /// </summary>
        private int ValidateFields(string sTablename, string sTableCreationSQL)
        {
            // Splits only on CRLF, so a schema using bare LF line endings is treated as one line.
            string[] lines = System.Text.RegularExpressions.Regex.Split(sTableCreationSQL, "\r\n");
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].IndexOf("fld") > 0)
                {
                    //found a field!
                    int iStart = lines[i].IndexOf("fld");
                    // If no ']' follows "fld" on the line, iFinish is -1 and Substring throws.
                    // That throw is outside the try and is not caught here.
                    int iFinish = lines[i].IndexOf("]", iStart);
                    string FieldName = lines[i].Substring(iStart, iFinish - iStart);
                    // Reads the column list again for each field line, so columns added earlier in
                    // the loop are seen. GetSchema needs an open connection, which
                    // ConfirmTablesExists opens before calling this.
                    System.Data.DataTable tblTableDef = this._cn.GetSchema("columns");

                    System.Data.DataRow[] aRow = tblTableDef.Select("COLUMN_NAME='" + FieldName + "' AND TABLE_NAME='" + sTablename + "'");
                    if (aRow.Length == 0)
                    {
                        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
                        // For "  [fldtxtSuburb] [varchar](50) NULL,", the name is "fldtxtSuburb"
                        // and the command is "ALTER TABLE tblSuburbs ADD [fldtxtSuburb]
                        // [varchar](50) NULL". A line with no comma after its first character is
                        // used whole.
                        int iLastComma = lines[i].LastIndexOf(',');
                        string sCleanSql = lines[i].Substring(0, iLastComma > 0 ? iLastComma : lines[i].Length);
                        // Unlike clsEBSInterface queries, the table name is inserted without
                        // bracket quoting.
                        cmd.CommandText = "ALTER TABLE " + sTablename + " ADD " + sCleanSql.Trim();
                        cmd.Connection = this._cn;
                        try
                        {
                            cmd.ExecuteNonQuery();
                        }
                        catch (System.Exception er)
                        {
                            System.Windows.Forms.MessageBox.Show("ValidateFields():" + er.Message);
                            return 0;
                        }
                    }
                }
            }
            return 1;
        }
        /// <summary>
        /// Switches the connection to the given string, then reads table names from TableList.txt,
        /// one per CRLF line, skipping blank lines. For each name, runs the guarded schema from its
        /// own file and adds any missing columns. Returns 0 at the first failure or empty schema,
        /// leaving earlier tables already created; otherwise returns 1.
        /// </summary>
        public int ConfirmTablesExists(string sConnectionString)
        {
            if (this._cn.State != System.Data.ConnectionState.Closed)
            {
                this._cn.Close();
            }
            this._cn.ConnectionString = sConnectionString;

            string[] lines = System.Text.RegularExpressions.Regex.Split(Misc.Misc.clsMisc.ReadFileToString("C:\\PELRORIX\\EBSPc\\TableList.txt", true), "\r\n");
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Length > 0) 
                {
                    //This will import the table and update it to the database
                    //Read the list of tables
                    System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
                    string sTableSchema = Misc.Misc.clsMisc.ReadFileToString("C:\\PELRORIX\\EBSPc\\" + lines[i] + ".txt", true);
                    if (sTableSchema.Length > 0)
                    {
                        // For tblSuburbs, this gives "IF NOT EXISTS (...
                        // object_id(N'[dbo].[tblSuburbs]') ...)" followed directly by the schema
                        // text. The IF guards only the first statement, or BEGIN...END block, in
                        // that text.
                        string sSQL = "IF NOT EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id(N'[dbo].[" + lines[i] + "]') AND OBJECTPROPERTY(id, N'IsUserTable') = 1)";
                        sSQL = sSQL + sTableSchema;

                        cmd.CommandText = sSQL;
                        cmd.Connection = this._cn;
                        // Opened here and left open. ValidateFields relies on this open
                        // connection.
                        if (this._cn.State == System.Data.ConnectionState.Closed)
                        {
                            this._cn.Open();
                        }
                        try
                        {
                            cmd.ExecuteNonQuery();
                        }
                        catch (System.Exception er)
                        {
                            System.Windows.Forms.MessageBox.Show("ConfirmTablesExists():" + er.Message);
                            return 0;
                        }
                        // Run even when the table already existed, so tables created by older
                        // schemas get their new columns. A failure there stops the check with 0.
                        if (ValidateFields(lines[i], sTableSchema) == 0) return 0;
                    }
                    else
                    {
                        // An empty schema stops the whole check, and later tables in the list are
                        // not processed.
                        return 0;
                    }
                }
            }
            return 1;
        }

        public int ConfirmDatabaseExists(string sDatabasename, string sBaseConnectionString)
        {
            // ConnectionString can only be changed while the connection is closed, and an earlier
            // call leaves it open.
            if (this._cn.State != System.Data.ConnectionState.Closed)
            {
                this._cn.Close();
            }
            this._cn.ConnectionString = sBaseConnectionString;

            // The count runs through an adapter. The database name is passed as a
            // parameter, so it never becomes part of the SQL text.
            string sSQL = "USE master SELECT Count(*) FROM sys.databases WHERE [name] = @DatabaseName";
            if (this._cn.State == System.Data.ConnectionState.Closed)
            {
                // Opened outside the try, so a failure to connect throws to the caller instead of
                // returning 0.
                this._cn.Open();
            }
            try
            {

                // A local DataSet and adapter, separate from any other state in this class.
                System.Data.DataSet _dsData = new System.Data.DataSet();
                System.Data.SqlClient.SqlDataAdapter _dAdapt = new System.Data.SqlClient.SqlDataAdapter(sSQL, this._cn);
                _dAdapt.SelectCommand.Parameters.AddWithValue("@DatabaseName", sDatabasename ?? string.Empty);
                _dAdapt.Fill(_dsData, "DBExistsData");
                // Returns 1 only when the count in the first row is greater than zero.
                if (_dsData != null && _dsData.Tables["DBExistsData"].Rows.Count > 0 && System.Convert.ToInt32(_dsData.Tables["DBExistsData"].Rows[0][0]) > 0)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            catch (System.Exception er)
            {
                System.Windows.Forms.MessageBox.Show("ConfirmDatabaseExists():" + er.Message);
                return 0;
            }
        }

        /// <summary>
        /// Creates the database unless one with that name exists. The name is tested through a
        /// parameter and bracket-quoted in CREATE DATABASE, so "Sales]07" becomes "[Sales]]07]".
        /// Returns 1 whether the database was created or already existed, and 0 after a message on
        /// failure. Opening the connection happens outside the try, so a connection failure throws
        /// instead of returning 0.
        /// </summary>
        public int ConfirmDatabaseExists(string sDatabasename, string sBaseConnectionString, bool bCreate)
        {
            //Must Create the Database Oterwise
            if (this._cn.State != System.Data.ConnectionState.Closed)
            {
                this._cn.Close();
            }
            this._cn.ConnectionString = sBaseConnectionString;

            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
            string sSQL = "IF NOT EXISTS (SELECT * FROM master..sysdatabases WHERE Name = @DatabaseName)\n" +
                            "CREATE DATABASE [" + (sDatabasename ?? string.Empty).Replace("]", "]]") + "] ";
            cmd.CommandText = sSQL;
            cmd.Parameters.AddWithValue("@DatabaseName", sDatabasename ?? string.Empty);
            cmd.Connection = this._cn;
            if (this._cn.State == System.Data.ConnectionState.Closed)
            {
                this._cn.Open();
            }
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (System.Exception er)
            {
                System.Windows.Forms.MessageBox.Show("ConfirmDatabaseExists():" + er.Message);
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Closes the shared connection if any call left it open.
        /// </summary>
        public void Dispose()
        {
            if (this._cn.State != System.Data.ConnectionState.Closed)
            {
                this._cn.Close();
            }
        }
    }
}
