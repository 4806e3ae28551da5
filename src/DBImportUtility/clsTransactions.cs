/*
 * Reads and writes tblTransactions rows that mirror jobs, each identified by the source table name
 * 'tblJob' plus the job ID. Every method opens its own clsEBSInterface on the connection string
 * given to the constructor and disposes it when done. Text values pass through SqlText before
 * being embedded in SQL built by concatenation. IsTransactionFromJobID reports whether a live row
 * for a job exists, UpdateJob rewrites the rows for a job, and AddJob inserts a debit row and then
 * calls the branch update with the branch ID held by the instance.
 */
using System;
using System.Data;
using System.Windows.Forms;
using EBSInterface;
using Misc;

namespace DBImportUtility
{
    class clsTransactions
    {
        const string C_ClassName = "clsMYOB()";
        string _sSqlConnection = string.Empty;
        /// <summary>
        /// Branch ID passed to UpdateEBSBranchUniqueIDUsingMAXRecord after each insert; the
        /// constructor always replaces the initial 11.
        /// </summary>
        int _iEBS3BranchID = 11;

        public clsTransactions(string sSqlConnection, int iEBS3BranchID)
        {
           
            _sSqlConnection = sSqlConnection;
            _iEBS3BranchID = iEBS3BranchID;

        }

        /// <summary>
        /// Doubles each apostrophe so a value can sit inside a single-quoted SQL literal, for
        /// example O'Neil becomes O''Neil; null yields an empty string, so a null argument is
        /// stored as ''.
        /// </summary>
        private static string SqlText(string sValue)
        {
            return sValue == null ? string.Empty : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Returns true when at least one row links to this job and has fldintDeleted = 0; the
        /// selected column is never read, only the row count matters.
        /// </summary>
        public bool IsTransactionFromJobID(long lJobID)
        {
            using (clsEBSInterface EBSSql = new clsEBSInterface(_sSqlConnection))
            {
                string sSql = "SELECT fldlngBranchUniqueID " +
                                " FROM tblTransactions " +
                                " WHERE fldtxtSourceTableName = 'tblJob' " +
                                " AND fldlngSourceTableID = " + lJobID + " AND fldintDeleted = 0";

                DataTable dt = EBSSql.EBSDataSelect(sSql);

                if (dt.Rows.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Overwrites the numbers, customer, mail address, dates and debit of every row whose
        /// source is this job; fldintDeleted is not checked here, and fldlngUnallocatedTech is
        /// reset to 0.
        /// </summary>
        public void UpdateJob(
                        long lJobID,
                        long lCustomerUniqueID,
                        long lMailAddressUniqueID,
                        string sInvoiceNumber,
                        string sOrderNumber,
                        string sReferenceNumber,
                        DateTime dateJobDateTime,
                        DateTime dateInvoicedDateTime,
                        decimal currDebit
                      )
        {
            using (clsEBSInterface EBSSql = new clsEBSInterface(_sSqlConnection))
            {

                // Dates are written as unquoted integers: yyyyMMdd gives an eight-digit
                // year-month-day number and HHmm turns 14:07 into 1407; the invoiced date fills
                // both the invoice-or-refund date and the ageing date.
                EBSSql.EBSDataUpdate("UPDATE tblTransactions"
                                        + " SET fldtxtNumber = '" + SqlText(sInvoiceNumber) + "'"
                                        + ", fldtxtOrderNumber = '" + SqlText(sOrderNumber) + "'"
                                        + ", fldtxtReferenceNumber = '" + SqlText(sReferenceNumber) + "'"
                                        + ", fldlngCustomerUniqueID = " + lCustomerUniqueID.ToString()
                                        + ", fldlngMailAddressUniqueID = " + lMailAddressUniqueID.ToString()
                                        + ", fldlngUnallocatedTech = 0"
                                        + ", fldlngTransDate = " + string.Format("{0:yyyyMMdd}", dateJobDateTime)
                                        + ", fldlngTransTime = " + string.Format("{0:HHmm}", dateJobDateTime)
                                        + ",fldlngInvoiceOrRefundDate = " + string.Format("{0:yyyyMMdd}", dateInvoicedDateTime)
                                        + ",fldlngAgeingInvoiceDate = " + string.Format("{0:yyyyMMdd}", dateInvoicedDateTime)
                                        + ", fldcurrDebit = " + currDebit
                                        + " WHERE fldtxtSourceTableName = 'tblJob'"
                                        + " AND fldlngSourceTableID = " + lJobID);

            }
        }

        /// <summary>
        /// Inserts one debit row for the job, storing the job ID as both the source ID and
        /// fldlngAnyUniqueID and the invoice-to ID in fldlngMailAddressUniqueID; the transaction
        /// date and time come from separate parameters.
        /// </summary>
        public void AddJob(
                         long lJobID,
                         long lCustomerUniqueID,
                         long lInvoiceToUniqueID,
                         string sInvoiceNumber,
                         string sOrderNumber,
                         string sReferenceNumber,
                         DateTime dateJobDate,
                         DateTime dateJobTime,                       
                         DateTime dateInvoicedDateTime,
                         decimal curJobQuoteValue,
                         long lCreatedBy,
                         DateTime dateCreationDate
                         )
        {
            // The sentinel creation date is replaced by the current moment; because day and month
            // are both 01, the parse gives the same value whatever the culture's day and month
            // order.
            if (dateCreationDate == DateTime.Parse("01/01/1980")) dateCreationDate = DateTime.Now;
            
            using (clsEBSInterface EBSSql = new clsEBSInterface(_sSqlConnection))
            {
                // Values follow the column list in order: created date and time come from the
                // creation date, modified date and time are 0, fldcurrDebit takes the quote value
                // and fldcurrCredit is 0.
                EBSSql.EBSDataUpdate("INSERT INTO tblTransactions ( "
                                       + "fldlngSourceTableID, fldtxtSourceTableName"
                                       + ", fldlngCustomerUniqueID, fldlngMailAddressUniqueID"
                                       + ", fldlngAnyUniqueID"
                                       + ", fldtxtNumber"
                                       + ", fldlngUnallocatedTech, fldtxtOrderNumber, fldtxtReferenceNumber"
                                       + ", fldtxtTransType"
                                       + ", fldlngTransDate, fldlngTransTime"
                                       + ", fldlngInvoiceOrRefundDate"
                                       + ", fldlngAgeingInvoiceDate"
                                       + ", fldlngTransCreatedDate, fldlngTransCreatedTime"
                                       + ", fldlngTransModifiedDate, fldlngTransModifiedTime"
                                       + ", fldcurrDebit, fldcurrCredit"
                                       + ", fldlngCreatedBy"
                                       + ") VALUES ("
                                       + lJobID + ", 'tblJob'"
                                       + ", " + lCustomerUniqueID + ", " + lInvoiceToUniqueID
                                       + ", " + lJobID
                                       + ", '" + SqlText(sInvoiceNumber) + "'"
                                       + ", 0,'" + SqlText(sOrderNumber) + "', '" + SqlText(sReferenceNumber) + "'"
                                       + ", 'DEBIT'"
                                       + ", " + string.Format("{0:yyyyMMdd}", dateJobDate) + ", " + string.Format("{0:HHmm}", dateJobTime)
                                       + "," + string.Format("{0:yyyyMMdd}", dateInvoicedDateTime)
                                       + ", " + string.Format("{0:yyyyMMdd}", dateInvoicedDateTime)
                                       + ", " + string.Format("{0:yyyyMMdd}", dateCreationDate) + ", " + string.Format("{0:HHmm}", dateCreationDate)
                                       + ",0, 0, " + curJobQuoteValue
                                       + ", 0, " + lCreatedBy
                                       + ")");

                // Runs after the INSERT on the same clsEBSInterface instance, passing the table
                // name and the branch ID from the constructor; fldlngBranchUniqueID is the column
                // IsTransactionFromJobID selects.
                EBSSql.UpdateEBSBranchUniqueIDUsingMAXRecord("tblTransactions", _iEBS3BranchID);
                
            }

        }

}

}
