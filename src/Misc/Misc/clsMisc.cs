/*
 * General helpers used across the program: one shared instance that owns a debug form and a
 * default INI file path, plus static routines. The static routines parse numbers, dates and prices
 * from loose text, strip strings down to allowed characters, read and write whole text files, list
 * files by wildcard, create directories and change bits in a 32-bit value. The instance methods
 * read and write INI settings through the Windows profile API in kernel32. The debug window
 * methods read two of those settings before showing the form. Many of the static parsers fall back
 * to zero or a fixed date instead of throwing.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

using System.Collections.Generic;

using System.Security.Cryptography;

namespace Misc.Misc
{
    /// <summary>
    /// One shared instance is created when the type initializes and is reached through Instance.
    /// The constructor is public, so other instances can still be made, each with its own debug
    /// form and an empty default INI path.
    /// </summary>
    public sealed class clsMisc
    {
        #region Singleton

        /// <summary>
        /// Singleton design pattern.
        /// </summary>
        /// <remarks>Single global instance of this class object.  This is a 
        /// thread safe singleton, as it is instantiated before any calls are
        /// made to the class.  There is some memory expense because of this
        /// approach, but saves having to place "SyncLock"s elsewhere.
        /// Access to this instance is obtained by reference to clsMisc.Instance.</remarks>
        private static readonly clsMisc _instance = new clsMisc();

        /// <summary>
        /// Singleton design pattern.
        /// </summary>
        /// <remarks>Access to the single instance of this class.
        /// Access to this instance is obtained by reference to clsMisc.Instance.</remarks>
        public static clsMisc Instance
        {
            get { return _instance; }
        }

        #endregion

        /// <summary>
        /// When true, every DebugWindowText overload blocks on a message box until OK is pressed.
        /// Only DebugWindowShow sets it, from the INI setting.
        /// </summary>
        private bool                    m_DebugRequestConfirmation  = false;
        /// <summary>
        /// Built together with the instance, so the shared instance creates this form once at type
        /// initialization. Every DebugWindowText overload writes into it.
        /// </summary>
        private frmDebug                m_fDebug                    = new frmDebug();
                                        
        /// <summary>
        /// Target file for the INI overloads that take no file argument. It stays empty until
        /// DefaultIniFile is assigned.
        /// </summary>
        private String                  m_sDefaultIniFile           = "";

        /// <summary>
        /// The default INI path starts empty, so DefaultIniFile must be assigned before the
        /// overloads without a file argument point at a real file.
        /// </summary>
        public                          clsMisc()
        {
            m_sDefaultIniFile = "";
        }

        /// <summary>
        /// Reads DebugRequestConfirm and DebugShowForm from the Application section of a fixed
        /// configuration path, not from DefaultIniFile. A missing key reads as empty text, which
        /// Val turns into 0, so that option is off.
        /// </summary>
        public void                     DebugWindowShow()
        {
            Int32 Debug;
            // Val yields a double and Convert.ToInt32 rounds it, so "0.4" gives 0 and counts as
            // off, while "1" or "0.6" counts as on.
            Debug = System.Convert.ToInt32(Val(IniReadValue("Application", "DebugRequestConfirm", @"C:\PELRORIX\EBSPc\EBSPc.cfg")));
            m_DebugRequestConfirmation = (Debug != 0) ? true : false;
            Debug = System.Convert.ToInt32(Val(IniReadValue("Application", "DebugShowForm", @"C:\PELRORIX\EBSPc\EBSPc.cfg")));
            if (Debug != 0)
            {
                // ShowDialog is modal, so this call returns only after the debug form is closed.
                m_fDebug.ShowDialog();
            }
        }

        public void                     DebugWindowText(String sText)
        {
            // Assigns sText to the form's DebugText property. DoEvents then handles pending window
            // messages so the form can repaint while the caller keeps the UI thread busy.
            m_fDebug.DebugText = sText;
            Application.DoEvents();
            // The pause happens only when DebugWindowShow found DebugRequestConfirm non-zero.
            if (m_DebugRequestConfirmation) MessageBox.Show("Press OK to continue");
        }

        /// <summary>
        /// Same as the one-argument overload, but with bAddCrLf true it adds a CR LF pair after the
        /// assignment.
        /// </summary>
        public void                     DebugWindowText(String sText, Boolean bAddCrLf)
        {
            m_fDebug.DebugText = sText;
            if (bAddCrLf) m_fDebug.DebugText += "\r\n";
            Application.DoEvents();
            if (m_DebugRequestConfirmation) MessageBox.Show("Press OK to continue");
        }

        /// <summary>
        /// Unlike the other two overloads, this one never assigns. With bTextAppend false, sText is
        /// not used and only the optional CR LF is added, so ("x", false, true) adds just a line
        /// break.
        /// </summary>
        public void                     DebugWindowText(String sText, Boolean bTextAppend, Boolean bAddCrLf)
        {
            if (bTextAppend) m_fDebug.DebugText += sText;
            if (bAddCrLf) m_fDebug.DebugText += "\r\n";
            Application.DoEvents();
            if (m_DebugRequestConfirmation) MessageBox.Show("Press OK to continue");
        }

        /// <summary>
        /// Rearranges yyyyMMdd text into dd/MM/yyyy. Text that already holds a slash is returned
        /// unchanged.
        /// </summary>
        public static String            ConvertDateAsStringInLongFormatToDateAsString(String sDate)
        {
            // A null sDate throws here, because this check runs outside the try.
            if (sDate.IndexOf("/") < 0)
            {
                try
                {
                    // The day comes from the last two characters, the month from positions 4 and 5
                    // and the year from the first four. Text shorter than six characters makes
                    // Substring throw, and the catch returns the input unchanged.
                    sDate = sDate.Substring(sDate.Length - 2, 2) + "/" + sDate.Substring(4, 2) + "/" + sDate.Substring(0, 4);
                }
                catch
                {
                }
            }
            return sDate;
        }

        /// <summary>
        /// Same slicing and slash check as the previous method, but the month comes first, so
        /// yyyyMMdd becomes MM/dd/yyyy.
        /// </summary>
        public static String            ConvertDateAsStringInLongFormatToDateAsStringUSA(String sDate)
        {
            if (sDate.IndexOf("/") < 0)
            {
                try
                {
                    sDate = sDate.Substring(4, 2) + "/" + sDate.Substring(sDate.Length - 2, 2) + "/" + sDate.Substring(0, 4);
                }
                catch
                {
                }
            }
            return sDate;
        }

        /// <summary>
        /// Will test an expression to determine if it is a valid date/time.
        /// </summary>
        /// <param name="dateExpression">Expression to evaluate.</param>
        /// <returns>True for success or False for failure.</returns>
        public static Boolean IsDate(Object dateExpression)
        {
            DateTime dt;
            // Null gives false and a boxed DateTime gives true. A string is tried with
            // DateTime.TryParse under the current culture. Every other type, numbers included,
            // gives false.
            return dateExpression != null ? dateExpression is DateTime ? true : dateExpression is string ? DateTime.TryParse((string)dateExpression, out dt) : false : false; ;
        }

        /// <summary>
        /// Will test an expression to determine if it is a numeric value.
        /// </summary>
        /// <param name="Expression">Expression to evaluate.</param>
        /// <returns>True /False if numeric.</returns>
        public static Boolean IsNumeric(Object Expression)
        {
            if (Expression == null || Expression is DateTime)
                return false;

            // These types count as numeric without parsing, so a boxed true gives true. Other
            // types, such as byte, uint or char, fall through to parsing their text.
            if (Expression is Int16 || Expression is Int32 || Expression is Int64 || Expression is Decimal || Expression is Single || Expression is Double || Expression is Boolean)
                return true;
            // Double.Parse accepts a sign, an exponent and surrounding white space, so " -5 " and
            // "1e3" count as numeric even though Val gives 0 for "-5" and 1 for "1e3".
            try
            {
                if (Expression is string)
                    Double.Parse(Expression as string);
                else
                    Double.Parse(Expression.ToString());
                return true;
            }
            catch { } // just dismiss errors but return false
            return false;
        }

        /// <summary>
        /// Returns the whole file as one string. A missing file gives an empty string, with an
        /// optional message box. Errors while reading a file that does exist are not caught here.
        /// </summary>
        public static String            ReadFileToString(String sFilename, Boolean bWarnIfFailToRead)
        {
            String          sFileContents   = string.Empty;
            FileInfo        fiFile          = new FileInfo(sFilename);
            if (fiFile.Exists)
            {
                // StreamReader detects a byte order mark and otherwise reads the file as UTF-8.
                using (StreamReader sr = new StreamReader(fiFile.FullName))
                {
                    sFileContents = sr.ReadToEnd();
                }
            }
            else
            {
                if (bWarnIfFailToRead)
                {
                    MessageBox.Show("Failed to read critical file - " + sFilename);
                }
            }
            return sFileContents;
        }

        /// <summary>
        /// Returns false only when the user declines to overwrite. Appending to an existing file
        /// skips the prompt, and bQuiet true overwrites an existing file without asking. For a
        /// missing file bAppend has no effect and the file is created.
        /// </summary>
        public static Boolean           WriteStringToFile(String sFilename, String sText, Boolean bQuiet, Boolean bAppend)
        {
            FileInfo fiFile = new FileInfo(sFilename);
            if (fiFile.Exists && !bAppend)
            {
                if (!bQuiet)
                {
                    if (MessageBox.Show("Overwrite File - " + sFilename, "Warning!", MessageBoxButtons.YesNo) != DialogResult.Yes)
                    {
                        return false;
                    }
                }
            }
            // The create branch covers new files and overwrites. The other branch runs only when
            // the file exists and bAppend is true.
            if (!fiFile.Exists || !bAppend)
            {
                // CreateText truncates an existing file and writes UTF-8 without a byte order
                // mark.
                using (StreamWriter sr = fiFile.CreateText())
                {
                    sr.Write(sText);
                    sr.Flush();
                    sr.Close();
                }
            }
            else
            {
                using (StreamWriter sr = fiFile.AppendText())
                {
                    sr.Write(sText);
                    sr.Flush();
                    sr.Close();
                }
            }
            return true;
        }

        [DllImport("kernel32")]
        private static  extern long     WritePrivateProfileString  (String section, String key, String val, String filePath);

        /// <summary>
        /// Fills retVal with at most size characters, terminator included, and uses def when the
        /// key or section is absent.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int       GetPrivateProfileString     (String section, String key, String def, StringBuilder retVal, int size, String filePath);

        /// <summary>
        /// Read only by the IniReadValue and IniWriteValue overloads that take no file argument.
        /// </summary>
        public String                   DefaultIniFile
        {
            get { return m_sDefaultIniFile; }
            set { m_sDefaultIniFile = value; }
        }

        public void                     IniWriteValue(String sSection, String sKey, String sValue)
        {
            WritePrivateProfileString(sSection, sKey, sValue, m_sDefaultIniFile);
        }
        
        /// <summary>
        /// Writes to the given file and leaves DefaultIniFile unchanged.
        /// </summary>
        public void                     IniWriteValue(String sSection, String sKey, String sValue, String sIniFile)
        {
            WritePrivateProfileString(sSection, sKey, sValue, sIniFile);
        }

        public String                   IniReadValue(String sSection, String sKey)
        {
            // Buffer and size are both 255, so longer values come back cut to 254 characters. A
            // missing key gives the empty default.
            StringBuilder   temp            = new StringBuilder(255);
            GetPrivateProfileString(sSection, sKey, "", temp, 255, m_sDefaultIniFile);
            return temp.ToString();
        }

        public String                   IniReadValue(String sSection, String sKey, String sIniFile)
        {
            StringBuilder   temp            = new StringBuilder(255);
            // Same read against an explicit path, with the same 255-character limit.
            GetPrivateProfileString(sSection, sKey, "", temp, 255, sIniFile);
            return temp.ToString();
        }

        /// <summary>
        /// Keeps only the leading run of digits, spaces and one optional point, e.g. "12.5kg" gives
        /// 12.5, and drops the spaces, so "1 234" gives 1234. Text with no leading digit, including a
        /// leading minus sign, gives 0. The pattern is anchored, so there is at most one match.
        /// </summary>
        public static double            Val(String value)
        {
            String                          str_num         = string.Empty;
            
            // A null value throws here. Examples: "1.2.3" matches "1.2" and gives 1.2, while ".5"
            // gives 0 because a digit or space must come first.
            MatchCollection                 matches         = Regex.Matches(value, @"^[\d\s]+(\.?[\d\s]+|[\d\s]*)");
            foreach (Match match in matches)
            {
                // Add the matched string.
                str_num += match.ToString();
            }
            // Text such as "  x" matches only its leading spaces. Those become "0" so the
            // conversion below cannot fail on blank text.
            if (str_num.Trim() == "") str_num = "0";
            return Convert.ToDouble(Regex.Replace(str_num, @"\s", ""));
        }

        public static double            Val(object value)
        {
            // Works on the object's ToString text, so a null argument throws.
            return Val(value.ToString());
        }

        /// <summary>
        /// A digit gives its value, e.g. '5' gives 5; non-digit characters give 0.
        /// </summary>
        public static int               Val(char value)
        {
            if (Char.IsDigit(value))
            {
                // Char.IsDigit accepts any Unicode decimal digit, and GetNumericValue returns its
                // value, so non-ASCII digits also convert.
                return (int)Char.GetNumericValue(value);
            }
            else return 0;
        }

        /// <summary>
        /// Applies the one-argument CleanDate first. It can then raise the result to the fixed
        /// floor date and rewrite it month first.
        /// </summary>
        static public String            CleanDate(String sDate, Boolean bUSAFormat, Boolean bDoNotGoBefore1980)
        {
            sDate       = clsMisc.CleanDate(sDate);

            if (bDoNotGoBefore1980)
            {
                DateTime tThisDate;
                // TryParse results are not checked. Text that fails to parse leaves
                // DateTime.MinValue, which is below the limit and is replaced by the floor.
                DateTime.TryParse(sDate,out tThisDate);
                DateTime tLimit;
                // The floor is parsed with the current culture. Its day and month are both 1, so
                // day-month order in the culture does not change the value.
                DateTime.TryParse("01/01/1980", out tLimit);
                if (tThisDate < tLimit)
                {
                    sDate = "01/01/1980";
                }
            }

            if (bUSAFormat)
            {
                DateTime tThisDate;
                DateTime.TryParse(sDate, out tThisDate);
                // In a custom format, "/" is the culture's date separator, so the output uses that
                // character between month, day and year.
                sDate = string.Format("{0:MM/dd/yyyy}", tThisDate);
            }

            return sDate;
        }

        /// <summary>
        /// Same floor check as the three-argument overload but without reformatting. Text that
        /// parses and is on or after the floor keeps the caller's layout.
        /// </summary>
        static public String            CleanDate(String sDate, Boolean bDoNotGoBefore1980)
        {
            sDate       = clsMisc.CleanDate(sDate);

            if (bDoNotGoBefore1980)
            {
                DateTime tThisDate;
                DateTime.TryParse(sDate, out tThisDate);
                DateTime tLimit;
                DateTime.TryParse("01/01/1980", out tLimit);
                if (tThisDate < tLimit)
                {
                    sDate = "01/01/1980";
                }
            }

            return sDate;
        }

        static public String            CleanDate(String sDate)
        {
            DateTime tThisDate;
            // The argument is a plain string, so the dd/MM/yyyy pattern has no effect and
            // unparsable or null input becomes the literal floor text. Parsable input is returned
            // exactly as given, not reformatted.
            if (!DateTime.TryParse(sDate, out tThisDate)) sDate = string.Format("{0:dd/MM/yyyy}", "01/01/1980");
            return sDate;
        }

        public static Decimal           CleanPrice(String sPrice)
        {
            // With false, a CR suffix stays positive and a DB suffix turns negative.
            return clsMisc.CleanPrice(sPrice, false);
        }

        /// <summary>
        /// Strips price text into something Decimal can parse, and any text that still fails gives
        /// 0. Trace: "($1,234.50)" loses the dollar sign, then the comma, then its parentheses
        /// become a leading minus, giving "-1234.50" and -1234.50.
        /// </summary>
        public static Decimal           CleanPrice(String sPrice, Boolean bChangeCRToNegative)
        {
            Decimal                         dclCleanPrice   = new Decimal(0);
            Int32                           iPointer        = 0;
            String                          sPriceTmp       = string.Empty;

            sPriceTmp = sPrice.Trim();
            // Empty or all-space text returns 0 before any other step. A null sPrice throws at the
            // Trim above.
            if (!(sPriceTmp.Length > 0)) 
            {
                return new Decimal(0);
            }
            // Only the first dollar sign is removed, so text with two of them fails to parse and
            // gives 0.
            iPointer = sPriceTmp.IndexOf("$");
            if (iPointer >= 0)
            {
                sPriceTmp = sPriceTmp.Substring(0, iPointer) + sPriceTmp.Substring(iPointer + 1);
            }
            iPointer = sPriceTmp.IndexOf(",");
            while (iPointer >= 0)
            {
                sPriceTmp = sPriceTmp.Substring(0, iPointer) + sPriceTmp.Substring(iPointer + 1); ;
                iPointer = sPriceTmp.IndexOf(",");
            }
            // "&" binds tighter than "&&", so the Length check guards both Substring calls. "()"
            // becomes "-", which then fails to parse and gives 0.
            if ((sPriceTmp.Length > 0) && (sPriceTmp.Substring(0, 1) == ("(")) & (sPriceTmp.Substring(sPriceTmp.Length - 1, 1) == (")")))
            {
                sPriceTmp = sPriceTmp.Substring(1, sPriceTmp.Length - 2);
                sPriceTmp = "-" + sPriceTmp.Trim();
            }
            // Length must exceed 2 so that removing the suffix leaves something. The match ignores
            // case, so "100cr" gives 100, or -100 when bChangeCRToNegative is true. A bare "CR" is
            // kept and then parses to 0.
            if (sPriceTmp.Length > 2)
            {
                if (sPriceTmp.Substring(sPriceTmp.Length - 2, 2).ToUpper() == "CR")
                {
                    sPriceTmp = sPriceTmp.Substring(0, sPriceTmp.Length - 2);
                    if (bChangeCRToNegative) sPriceTmp = "-" + sPriceTmp;
                }
            }
            // DB is checked after CR, so "5DBCR" loses both suffixes. "100DB" gives -100 by
            // default and 100 when bChangeCRToNegative is true.
            if (sPriceTmp.Length > 2)
            {
                if (sPriceTmp.Substring(sPriceTmp.Length - 2, 2).ToUpper() == "DB")
                {
                    sPriceTmp = sPriceTmp.Substring(0, sPriceTmp.Length - 2);
                    if (!bChangeCRToNegative) sPriceTmp = "-" + sPriceTmp;
                }
            }
            // Decimal parsing uses the current culture with NumberStyles.Number. Leading or
            // trailing signs and surrounding spaces are accepted, but exponents are not.
            if (Decimal.TryParse(sPriceTmp, out dclCleanPrice))
            {
                dclCleanPrice = System.Convert.ToDecimal(sPriceTmp);
            }
            else
            {
                dclCleanPrice = new Decimal(0);
            }
            return dclCleanPrice;
        }

        public static String            CleanToAlphaNum_Only(String sText)
        {
            return CleanToAlphaNum_Only(sText, false);
        }

        /// <summary>
        /// Keeps only ASCII letters, digits and underscore, upper-casing each character first when
        /// asked. For example, "a-b_1!" gives "ab_1".
        /// </summary>
        public static String            CleanToAlphaNum_Only(String sText, Boolean bForceUppercase)
        {
            Int32                           i               = 0;
            Int32                           iASCII          = 0;
            String                          sChar           = string.Empty;
            String                          sLatest         = string.Empty;

            while (i < sText.Length)
            {
                sChar = sText.Substring(i, 1);
                if (bForceUppercase)
                {
                    sChar = sChar.ToUpper();
                }
                // Each character is encoded to ASCII on its own. A non-ASCII character encodes as
                // '?' (63), which lies outside the kept ranges and is dropped.
                iASCII = ASCIIEncoding.ASCII.GetBytes(sChar)[0];
                // Codes 48-57 are digits, 65-90 upper-case letters, 97-122 lower-case letters and
                // 95 the underscore.
                if (((iASCII >= 48) & (iASCII <= 57)) | ((iASCII >= 65) & (iASCII <= 90)) | ((iASCII >= 97) & (iASCII <= 122)) | ((iASCII == 95)))
                {
                    sLatest += sChar;
                }
                ++i;
            }
            return sLatest;
        }

        public static String            CleanToAlphaNumSpace_Only(String sText)
        {
            return CleanToAlphaNumSpace_Only(sText, false);
        }

        /// <summary>
        /// Same as CleanToAlphaNum_Only, but the space (32) is also kept. Tabs and other white
        /// space are still dropped.
        /// </summary>
        public static String            CleanToAlphaNumSpace_Only(String sText, Boolean bForceUppercase)
        {
            Int32                           i               = 0;
            Int32                           iASCII          = 0;
            String                          sChar           = string.Empty;
            String                          sLatest         = string.Empty;

            while (i < sText.Length)
            {
                sChar = sText.Substring(i, 1);
                if (bForceUppercase)
                {
                    sChar = sChar.ToUpper();
                }
                iASCII = ASCIIEncoding.ASCII.GetBytes(sChar)[0];
                if (((iASCII >= 48) & (iASCII <= 57)) | ((iASCII >= 65) & (iASCII <= 90)) | ((iASCII >= 97) & (iASCII <= 122)) | ((iASCII == 95)) | ((iASCII == 32)))
                {
                    sLatest += sChar;
                }
                ++i;
            }
            return sLatest;
        }

        public static String            CleanToNumExcept(String sText, String sException)
        {
            return CleanToNumExcept(sText, sException, false);
        }

        /// <summary>
        /// Keeps ASCII digits plus any character listed in sException, comparing ASCII codes. For
        /// example, ("(12) 3-4", "-") keeps 1, 2, 3, "-" and 4 and gives "123-4". An empty
        /// sException keeps digits only.
        /// </summary>
        public static String            CleanToNumExcept(String sText, String sException, Boolean bForceUppercase)
        {
            Boolean                         blnFound     = false;
            Int32                           i            = 0;
            Int32                           j            = 0;
            Int32                           iASCIIText   = 0;
            Int32                           iASCIIExcept = 0;
            String                          sChar        = string.Empty;
            String                          sExcept      = string.Empty;
            String                          sLatest      = string.Empty;

            while (i < sText.Length)
            {
                sChar = sText.Substring(i, 1);
                if (bForceUppercase)
                {
                    sChar = sChar.ToUpper();
                }
                iASCIIText = ASCIIEncoding.ASCII.GetBytes(sChar)[0];
                blnFound = false;
                j = 0;
                // The scan stops at the first match, so a character listed twice in sException is
                // still appended once.
                while ((j < sException.Length) & !(blnFound))
                {
                    sExcept = sException.Substring(j, 1);
                    if (bForceUppercase)
                    {
                        sExcept = sExcept.ToUpper();
                    }
                    // Non-ASCII characters on both sides encode as '?', so a non-ASCII character
                    // in sException lets every non-ASCII character in sText through.
                    iASCIIExcept = ASCIIEncoding.ASCII.GetBytes(sExcept)[0];
                    if (iASCIIText == iASCIIExcept)
                    {
                        sLatest += sChar;
                        blnFound = true;
                    }
                    ++j;
                }
                if (!(blnFound))
                {
                    if ((iASCIIText >= 48) & (iASCIIText <= 57))
                    {
                        sLatest += sChar;
                    }
                }
                ++i;
            }
            return sLatest;
        }

        public static String            CleanToAlphaNumExcept(String sText, String sException)
        {
            return CleanToAlphaNumExcept(sText, sException, false);
        }

        /// <summary>
        /// Same as CleanToNumExcept, but letters, digits and underscore pass by default, so
        /// sException needs only the extra characters, such as "." or " ".
        /// </summary>
        public static String            CleanToAlphaNumExcept(String sText, String sException, Boolean bForceUppercase)
        {
            Boolean                         blnFound        = false;
            Int32                           i               = 0;
            Int32                           j               = 0;
            Int32                           iASCIIText      = 0;
            Int32                           iASCIIExcept    = 0;
            String                          sChar           = string.Empty;
            String                          sExcept         = string.Empty;
            String                          sLatest         = string.Empty;

            while (i < sText.Length)
            {
                sChar = sText.Substring(i, 1);
                if (bForceUppercase)
                {
                    sChar = sChar.ToUpper();
                }
                iASCIIText = ASCIIEncoding.ASCII.GetBytes(sChar)[0];
                blnFound = false;
                j = 0;
                while ((j < sException.Length) & !(blnFound))
                {
                    sExcept = sException.Substring(j, 1);
                    if (bForceUppercase)
                    {
                        sExcept = sExcept.ToUpper();
                    }
                    iASCIIExcept = ASCIIEncoding.ASCII.GetBytes(sExcept)[0];
                    if (iASCIIText == iASCIIExcept)
                    {
                        sLatest += sChar;
                        blnFound = true;
                    }
                    ++j;
                }
                if (!(blnFound))
                {
                    if (((iASCIIText >= 48) & (iASCIIText <= 57)) | ((iASCIIText >= 65) & (iASCIIText <= 90)) | ((iASCIIText >= 97) & (iASCIIText <= 122)) | ((iASCIIText == 95)))
                    {
                        sLatest += sChar;
                    }
                }
                ++i;
            }
            return sLatest;
        }

        public static Boolean           TestForNumExcept(String sChar, String sException)
        {
            return TestForNumExcept(sChar, sException, false);
        }

        /// <summary>
        /// Tests a single character instead of a string, and only the first character of sChar is
        /// examined. Control codes below 31, characters listed in sException and ASCII digits give
        /// true. An empty sChar throws because there is no byte to read.
        /// </summary>
        public static Boolean           TestForNumExcept(String sChar, String sException, Boolean bForceUppercase)
        {
            Boolean                         blnFound        = false;
            Int32                           j               = 0;
            Int32                           iASCIIText      = 0;
            Int32                           iASCIIExcept    = 0;
            String                          sExcept         = string.Empty;
            String                          sLatest         = string.Empty;

            if (bForceUppercase)
            {
                sChar = sChar.ToUpper();
            }
            iASCIIText = ASCIIEncoding.ASCII.GetBytes(sChar)[0];
            // Codes below 31 include backspace (8), tab (9) and carriage return (13), so these
            // pass without being listed. Code 31 itself falls through and gives false unless
            // listed.
            if (iASCIIText < 31)
            {
                return true;
            }
            blnFound = false;
            while ((j < sException.Length) & !(blnFound))
            {
                sExcept = sException.Substring(j, 1);
                if (bForceUppercase)
                {
                    sExcept = sExcept.ToUpper();
                }
                iASCIIExcept = ASCIIEncoding.ASCII.GetBytes(sExcept)[0];
                if (iASCIIText == iASCIIExcept)
                {
                    sLatest += sChar;
                    blnFound = true;
                }
                ++j;
            }
            if (!(blnFound))
            {
                if ((iASCIIText >= 48) & (iASCIIText <= 57))
                {
                    blnFound = true;
                }
            }
            return blnFound;
        }

        public static Boolean           TestForAlphaNumExcept(String sChar, String sException)
        {
            return TestForAlphaNumExcept(sChar, sException, false);
        }

        /// <summary>
        /// Same rules as TestForNumExcept, with letters, digits and underscore as the default
        /// allowed set.
        /// </summary>
        public static Boolean           TestForAlphaNumExcept(String sChar, String sException, Boolean bForceUppercase)
        {
            Boolean                         blnFound        = false;
            Int32                           j               = 0;
            Int32                           iASCIIText      = 0;
            Int32                           iASCIIExcept    = 0;
            String                          sExcept         = string.Empty;
            String                          sLatest         = string.Empty;

            if (bForceUppercase)
            {
                sChar = sChar.ToUpper();
            }
            iASCIIText = ASCIIEncoding.ASCII.GetBytes(sChar)[0];
            if (iASCIIText < 31)
            {
                return true;
            }
            blnFound = false;
            while ((j < sException.Length) & !(blnFound))
            {
                sExcept = sException.Substring(j, 1);
                if (bForceUppercase)
                {
                    sExcept = sExcept.ToUpper();
                }
                iASCIIExcept = ASCIIEncoding.ASCII.GetBytes(sExcept)[0];
                if (iASCIIText == iASCIIExcept)
                {
                    sLatest += sChar;
                    blnFound = true;
                }
                ++j;
            }
            if (!(blnFound))
            {
                if (((iASCIIText >= 48) & (iASCIIText <= 57)) | ((iASCIIText >= 65) & (iASCIIText <= 90)) | ((iASCIIText >= 97) & (iASCIIText <= 122)) | ((iASCIIText == 95)))
                {
                    blnFound = true;
                }
            }
            return blnFound;
        }

        #region File Discovery

        /// <summary>
        /// Runs the single-string GetFiles on each entry and joins the results in entry order. A
        /// file matched by two patterns appears twice.
        /// </summary>
        public static String[]          GetFiles(String[] patterns)
        {
            List<String>                    lstStr              = new List<string>();

            foreach (String pattern in patterns)
            {
                lstStr.AddRange(GetFiles(pattern));
            }
            String[] strret = new string[lstStr.Count];
            lstStr.CopyTo(strret, 0);
            return strret;
        }

        /// <summary>
        /// Splits patternlist on characters that are invalid in paths, such as '|', so one string
        /// can carry several patterns. Each piece's directory part is searched without recursion,
        /// and its file name part is the wildcard.
        /// </summary>
        public static String[]          GetFiles(String patternlist)
        {
            List<String>                    lstStr              = new List<string>();
            String                          dirname;
            String[]                        strret              = null;
            foreach (String pattern in patternlist.Split(Path.GetInvalidPathChars()))
            {
                dirname = Path.GetDirectoryName(pattern);

                // A bare pattern such as "*.csv" has no directory part, so it is resolved against
                // the working directory at call time.
                if (string.IsNullOrEmpty(dirname))
                {
                    dirname = Directory.GetCurrentDirectory();
                }
                lstStr.AddRange(Directory.GetFiles(Path.GetFullPath(dirname), Path.GetFileName(pattern)));
            }
            strret = new string[lstStr.Count];
            lstStr.CopyTo(strret, 0);
            return strret;
        }


        /// <summary>
        /// MakeDirectory, MakePath and ValidateDirectory all call ValidatePath and return its
        /// result unchanged.
        /// </summary>
        public static Int32             MakeDirectory(String sPath)
        {
            return ValidatePath(sPath);
        }

        public static int               MakePath(string sPath)
        {
            return ValidatePath(sPath);
        }

        public static Int32             ValidateDirectory(String sPath)
        {
            return ValidatePath(sPath);
        }

        /// <summary>
        /// Returns 0 when the directory already exists or was created, along with any missing
        /// parents. Returns 1 when creation throws, for example on an invalid path, and the
        /// exception is discarded. A null path gives 1, because Exists returns false and
        /// CreateDirectory throws.
        /// </summary>
        public static Int32             ValidatePath(String sPath)
        {
            try
            {
                if (!Directory.Exists(sPath))
                {
                    Directory.CreateDirectory(sPath);
                    return 0;
                }
                return 0;
            }
            catch (Exception)
            {
            }
            return 1;
        }

        /// <summary>
        ///  Use instead of Left(sInput, iNewLength) to limit a string to a set width.
        /// </summary>
        /// <remarks>If the sInput is longer than iNewLength then the string is chopped to the new length.
        /// A shorter string is returned as it is.</remarks>
        /// <param name="sInput">The existing string</param>
        /// <param name="iNewLength">The length to truncate to</param>
        public static String            LeftSTRSetWidth(String sInput, Int32 iNewLength)
        {
            return LeftSTRSetWidth(sInput, iNewLength, true);
        }
        
        /// <summary>
        /// With bTruncateOnly false, shorter input is padded with spaces to exactly iNewLength.
        /// With true, shorter input is returned unchanged. Input at or over the width is cut, so
        /// ("abcdef", 3) gives "abc". A negative iNewLength makes Substring throw.
        /// </summary>
        public static String            LeftSTRSetWidth(String sInput, Int32 iNewLength, Boolean bTruncateOnly)
        {
            if ((iNewLength - sInput.Length > 0) && !bTruncateOnly)
            {
                return sInput.PadRight(iNewLength);
            }
            else
            {
                if (iNewLength - sInput.Length > 0) return sInput;
                else return sInput.Substring(0, iNewLength);
            }
        }

        /// <summary>
        /// Counts exact, case-sensitive matches. An empty string gives 0.
        /// </summary>
        public static Int32             CountChar(String sStringToSearch, char cCharToFind)
        {
            Int32                           Count            = 0;
            Char[]                          sStrArray        = sStringToSearch.ToCharArray();
            foreach (char cCurrentChar in sStrArray)
            {
                if (cCurrentChar == cCharToFind)
                {
                    ++Count;
                }
            }
            return Count;
        }

        #endregion

        /// <summary>
        /// Clears single specified bit.
        /// </summary>
        /// <param name="LongIn">The Long to clear the bit of.</param>
        /// <param name="Bit">The bit to clear (0 to 31).</param>
        /// <returns>New value with the bit cleared.</returns>
        public static uint BitClearL(uint LongIn, int Bit)
        {
            // Bits 0-30 build their mask with Math.Pow, which is exact for these powers of two,
            // and bit 31 uses a literal mask. For example, BitClearL(0xFF, 3) gives 0xF7. A
            // negative Bit gives 2^Bit below 1, which casts to 0, so the mask ~0 leaves LongIn
            // unchanged, and Bit above 31 also returns it unchanged.
            if (Bit < 31)
                return LongIn & ~((uint)Math.Pow(2, Bit));
            else if (Bit == 31)
                return LongIn & 0x7FFFFFFF;
            else
                return LongIn;
        }

        /// <summary>
        /// Sets single specified bit.
        /// </summary>
        /// <param name="LongIn">The Long to set the bit of.</param>
        /// <param name="Bit">The bit to set (0 to 31).</param>
        /// <returns>New value with the bit set.</returns>
        public static uint BitSetL(uint LongIn, int Bit)
        {
            // For example, BitSetL(0, 4) gives 16. A negative Bit casts its power to 0 and adds
            // nothing, and Bit above 31 skips both branches, so LongIn comes back unchanged.
            if (Bit < 31)
                return LongIn | (uint)Math.Pow(2, Bit);
            else if (Bit == 31)
                return LongIn | 0x80000000;
            else
                return LongIn;
        }

        /// <summary>
        /// Toggles single specified bit.
        /// </summary>
        /// <param name="LongIn">The Long to toggle the bit of.</param>
        /// <param name="Bit">The bit to toggle (0 to 31).</param>
        /// <returns>New value with the bit toggled.</returns>
        public static uint BitToggleL(uint LongIn, int Bit)
        {
            // For example, BitToggleL(5, 0) gives 4. Bits outside 0-31 leave the value unchanged,
            // as in the set and clear helpers.
            if (Bit < 31)
                return LongIn ^ (uint)Math.Pow(2, Bit);
            else if (Bit == 31)
                return LongIn ^ 0x80000000;
            else
                return LongIn;
        }

        /// <summary>
        /// Retrieves the specified bit.
        /// </summary>
        /// <param name="LongIn">The Long to get the bit of.</param>
        /// <param name="Bit">The bit to get (0 to 31).</param>
        /// <returns>True if the bit is set, false otherwise.</returns>
        public static bool BitValueL(uint LongIn, int Bit)
        {
            // The range is checked before any mask is built, so every Bit outside 0-31 reads as
            // false. For example, BitValueL(8, 3) is true.
            if (Bit >= 0 && Bit <= 31)
                return ((LongIn & (uint)Math.Pow(2, Bit)) != 0);
            else
                return false;
        }

    }
}
