/*
 * Checks program start-up and the helpers of Misc.Misc: INI reading and writing, the debug window,
 * the source backup, and number, date, text, bit and file utilities. Most tests call the static
 * helpers directly and compare exact results. Tests that show forms run them through
 * RunFolder.OnUi and read message-box text from its Messages list. The config file is the copy the
 * RunFolder fixture writes into the run folder; the one test that changes it restores its text
 * afterwards.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using Misc.Misc;
using Xunit;

namespace DBImportUtility.Tests
{
    /// <summary>
    /// Shares the "Program" collection with the window tests, so they never run alongside each
    /// other while using the same config file and Messages list.
    /// </summary>
    [Collection("Program")]
    public class MiscTests
    {
        private const string C_ConfigFile = @"C:\PELRORIX\EBSPc\EBSPc.cfg";
        private readonly RunFolder _run;

        public MiscTests(RunFolder run)
        {
            _run = run;
        }

        [Fact]
        public void ProgramRefusesToStartWithoutTheDaysAccessCodeAndALoginName()
        {
            // Main is static and non-public, so it is found by reflection; it returns the exit
            // code as an int.
            MethodInfo main = typeof(frmMain).Assembly.GetType("DBImportUtility.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            // Tries no arguments, then an access code and login name that the program is expected
            // to reject.
            foreach (string[] args in new[] { new string[0], new[] { "ABCDEF0", "Ann" } })
            {
                int iExitCode = -1;
                // Runs on the UI thread because the refusal shows a message box, answered by the
                // one Ok.
                _run.OnUi(() => iExitCode = (int)main.Invoke(null, new object[] { args }), _run.Ok());
                Assert.Equal(1, iExitCode);
                Assert.Equal("This program can only be run from within EBS", _run.Messages.Last());
            }
            // A rejected start leaves the login name empty.
            Assert.Equal(string.Empty, GlobalClass.LoginName);
        }

        [Fact]
        public void IniValuesAreReadWrittenAndAddedWithoutCase()
        {
            // Section and key names match regardless of case, as the second lookup shows.
            Assert.Equal("0", clsMisc.Instance.IniReadValue("EBSPc2", "ExportUsingPipe", C_ConfigFile));
            Assert.Equal("1", clsMisc.Instance.IniReadValue("ebspc2", "PROPERTYCOMMENTSREMOVECRLF", C_ConfigFile));
            string sIniFile = Path.Combine(_run.Folder, "Scratch.ini");
            // Spaces around "=" and a last line with no line break check how existing content is
            // rewritten.
            File.WriteAllText(sIniFile, "[One]\r\nKey = old\r\n[Two]\r\nOther=2");
            clsMisc.Instance.IniWriteValue("ONE", "key", "new value", sIniFile);
            clsMisc.Instance.IniWriteValue("One", "Added", "a", sIniFile);
            clsMisc.Instance.IniWriteValue("Two", "Last", "b", sIniFile);
            clsMisc.Instance.IniWriteValue("Three", "Key", "c", sIniFile);
            // A rewritten key takes the caller's spelling with no spaces; new keys go at the end
            // of their section, a new section at the end of the file, and every line ends in CRLF.
            Assert.Equal("[One]\r\nkey=new value\r\nAdded=a\r\n[Two]\r\nOther=2\r\nLast=b\r\n[Three]\r\nKey=c\r\n", File.ReadAllText(sIniFile));
            // A key that exists only in another section reads as an empty string, as does any key
            // of a missing file.
            Assert.Equal("", clsMisc.Instance.IniReadValue("Two", "Key", sIniFile));
            Assert.Equal("", clsMisc.Instance.IniReadValue("One", "Key", Path.Combine(_run.Folder, "Missing.ini")));
            // Writing to a file that does not exist creates it.
            clsMisc.Instance.IniWriteValue("New", "Key", "made", Path.Combine(_run.Folder, "New.ini"));
            Assert.Equal("made", clsMisc.Instance.IniReadValue("New", "Key", Path.Combine(_run.Folder, "New.ini")));
        }

        [Fact]
        public void DebugWindowShowsItsTextAndAsksForConfirmationWhenTheConfigSaysSo()
        {
            // The config is shared with the other tests, so its text is saved here and written
            // back in the finally block.
            string sConfig = File.ReadAllText(C_ConfigFile);
            clsMisc.Instance.IniWriteValue("Application", "DebugShowForm", "1", C_ConfigFile);
            clsMisc.Instance.IniWriteValue("Application", "DebugRequestConfirm", "1", C_ConfigFile);
            string sShown = null;
            try
            {
                Answer close = new Answer(form => form is frmDebug, form =>
                {
                    sShown = ((frmDebug)form).DebugText;
                    form.Close();
                });
                _run.OnUi(() =>
                {
                    // The text is shown with CRLF appended, as the check below shows.
                    clsMisc.Instance.DebugWindowText("first", true);
                    clsMisc.Instance.DebugWindowShow();
                }, close);
                // With confirmation enabled, this call shows a message box rather than the debug
                // window, so only an Ok is queued.
                _run.OnUi(() => clsMisc.Instance.DebugWindowText("second", true, false), _run.Ok());
            }
            finally
            {
                File.WriteAllText(C_ConfigFile, sConfig);
            }
            Assert.Equal("first\r\n", sShown);
            Assert.Equal("Press OK to continue", _run.Messages.Last());
        }

        [Fact]
        public void RoutineMaintenanceZipsTheProjectFilesIntoADatedArchive()
        {
            // Both folders end in a separator because the file names below are appended to them by
            // plain concatenation.
            string sSource = Path.Combine(_run.Folder, "Source") + Path.DirectorySeparatorChar;
            string sBackup = Path.Combine(_run.Folder, "Backup") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(sSource);
            Directory.CreateDirectory(sBackup);
            foreach (string sName in new[] { "EBSPc2.ico", "App.csproj", "App.sln", "Main.cs", "Main.resx", "Notes.txt", "App.config", "App.exe" })
            {
                File.WriteAllText(sSource + sName, sName);
            }
            GlobalClass.RoutineMaintenance(sSource, sBackup);
            string sArchive = Directory.GetFiles(sBackup).Single();
            // The pattern checks only the digit groups and that the name ends with the source
            // folder's name.
            Assert.Matches(@"^\d{12}_\d\d_\d\d_\d{4}_\d{4}_Source\.zip$", Path.GetFileName(sArchive));
            using (ZipArchive archive = ZipFile.OpenRead(sArchive))
            {
                // Every file except App.exe is stored by its bare name; the entries are sorted
                // because their order is not fixed.
                Assert.Equal(new[] { "App.config", "App.csproj", "App.sln", "EBSPc2.ico", "Main.cs", "Main.resx", "Notes.txt" }, archive.Entries.Select(entry => entry.FullName).OrderBy(s => s));
                Assert.Equal("Main.cs", new StreamReader(archive.GetEntry("Main.cs").Open()).ReadToEnd());
            }
        }

        [Fact]
        public void NumbersAreReadFromTheLeadingDigits()
        {
            // Val reads the leading number, so "12.5kg" gives 12.5, while "-3" gives 0 because a
            // leading minus is not read.
            Assert.Equal(12.5, clsMisc.Val("12.5kg"));
            Assert.Equal(0, clsMisc.Val("-3"));
            Assert.Equal(5, clsMisc.Val('5'));
            Assert.Equal(0, clsMisc.Val('x'));
            // ToLong gives 0 for "12.5", though ToInt reads the leading 42 of "42 units".
            Assert.Equal(0, "12.5".ToLong());
            Assert.Equal(42, "42 units".ToInt());
            Assert.Equal(7.25m, "7.25".ToDecimal());
            // CleanPrice removes the currency sign and thousands separators; parentheses and DB
            // make a value negative, CR only when the second argument is true, and text with no
            // digits gives 0.
            Assert.Equal(1234.50m, clsMisc.CleanPrice("$1,234.50"));
            Assert.Equal(-12m, clsMisc.CleanPrice("(12.00)"));
            Assert.Equal(-5m, clsMisc.CleanPrice("5CR", true));
            Assert.Equal(5m, clsMisc.CleanPrice("5CR"));
            Assert.Equal(-5m, clsMisc.CleanPrice("5DB"));
            Assert.Equal(0m, clsMisc.CleanPrice("abc"));
            Assert.True(clsMisc.IsNumeric("3.5") && clsMisc.IsNumeric(true) && !clsMisc.IsNumeric("x") && !clsMisc.IsNumeric(DateTime.Now));
        }

        [Fact]
        public void DatesConvertToAndFromLongs()
        {
            // Dates map to yyyymmdd longs both ways; a long that is not a valid date, like 123,
            // gives 1 January 1980.
            Assert.Equal(20261213L, new DateTime(2026, 12, 13).ConvertDateToLong());
            Assert.Equal(new DateTime(1999, 12, 31), 19991231L.ConvertLongToDate());
            Assert.Equal(new DateTime(1980, 1, 1), 123L.ConvertLongToDate());
            Assert.Equal("12/31/1999", 19991231L.ConvertLongToDateStringUSA());
            Assert.Equal("31/12/1999", clsMisc.ConvertDateAsStringInLongFormatToDateAsString("19991231"));
            Assert.Equal("12/31/1999", clsMisc.ConvertDateAsStringInLongFormatToDateAsStringUSA("19991231"));
            // Unreadable text falls back to 01/01/1980, and so does a 1970 date when the second
            // argument is true; with a third argument of false, the month comes first.
            Assert.Equal("01/01/1980", clsMisc.CleanDate("not a date"));
            Assert.Equal("01/01/1980", clsMisc.CleanDate("1970-05-01", true));
            Assert.Equal("05/01/2026", clsMisc.CleanDate("2026-05-01", true, false));
            // These exact expected dates pin down how fractional months and month ends are
            // handled.
            Assert.Equal(new DateTime(2026, 3, 24), new DateTime(2026, 3, 10).AddEx(0, 0.5, 0));
            Assert.Equal(new DateTime(2027, 5, 1), new DateTime(2026, 3, 20).AddEx(1, 1.5, 0));
            Assert.Equal(new DateTime(2026, 2, 28), new DateTime(2026, 1, 30).AddEx(0, 1, 1));
            Assert.True(clsMisc.IsDate("2026-12-13") && !clsMisc.IsDate("13 Smarch") && !clsMisc.IsDate(5));
        }

        [Fact]
        public void TextIsCutPaddedAndCleaned()
        {
            Assert.Equal("AB", "ABCDE".Left(2));
            Assert.Equal("DE", "ABCDE".Right(2));
            Assert.Equal("AB", "AB".Right(5));
            // Mid starts at a zero-based index and gives an empty string when the length runs past
            // the end; Right on a shorter string returns all of it.
            Assert.Equal("", "ABCDE".Mid(3, 5));
            Assert.Equal("BC", "ABCDE".Mid(1, 2));
            // Pads with spaces up to the width, or cuts down to it.
            Assert.Equal("abc  ", clsMisc.LeftSTRSetWidth("abc", 5, false));
            Assert.Equal("abc", clsMisc.LeftSTRSetWidth("abcdef", 3));
            // Underscores are kept; spaces and punctuation are dropped, and a true argument
            // upper-cases the result.
            Assert.Equal("A_1b", clsMisc.CleanToAlphaNum_Only("A_1 b!"));
            Assert.Equal("A1 B", clsMisc.CleanToAlphaNumSpace_Only("a1 b?", true));
            Assert.Equal("12.5", clsMisc.CleanToNumExcept("$12.5x", "."));
            Assert.Equal("A-1", clsMisc.CleanToAlphaNumExcept("a-1!", "-", true));
            // Characters in the second argument are allowed in addition to digits or letters.
            Assert.True(clsMisc.TestForNumExcept("7", "") && clsMisc.TestForNumExcept("-", "-") && !clsMisc.TestForNumExcept("a", ""));
            Assert.True(clsMisc.TestForAlphaNumExcept("a", "") && !clsMisc.TestForAlphaNumExcept("!", ""));
            Assert.Equal(3, clsMisc.CountChar("a,b,c,", ','));
        }

        [Fact]
        public void BitsAreSetClearedToggledAndRead()
        {
            // Bit indexes count from 0, so setting bit 1 of 0x08 gives 0x0A; index 32 is out of
            // range, leaves the value unchanged and reads as false.
            Assert.Equal(0x0Au, clsMisc.BitSetL(0x08u, 1));
            Assert.Equal(0x80000000u, clsMisc.BitSetL(0u, 31));
            Assert.Equal(5u, clsMisc.BitSetL(5u, 32));
            Assert.Equal(0x08u, clsMisc.BitClearL(0x0Au, 1));
            Assert.Equal(1u, clsMisc.BitClearL(0x80000001u, 31));
            Assert.Equal(0x02u, clsMisc.BitToggleL(0x0Au, 3));
            Assert.True(clsMisc.BitValueL(0x08u, 3) && !clsMisc.BitValueL(0x08u, 2) && !clsMisc.BitValueL(0xFFFFFFFFu, 32));
        }

        [Fact]
        public void FilesAreWrittenReadAndFound()
        {
            // Both calls are expected to return 0 for a folder two levels down that does not exist
            // yet.
            string sFolder = Path.Combine(_run.Folder, "Files", "Deep");
            Assert.Equal(0, clsMisc.ValidatePath(sFolder));
            Assert.Equal(0, clsMisc.MakePath(sFolder));
            string sFile = Path.Combine(sFolder, "a.txt");
            // A fourth argument of false overwrites the file, while true appends, giving
            // "one+two".
            Assert.True(clsMisc.WriteStringToFile(sFile, "one", true, false));
            Assert.True(clsMisc.WriteStringToFile(sFile, "+two", true, true));
            Assert.True(clsMisc.WriteStringToFile(Path.Combine(sFolder, "b.csv"), "b", true, false));
            Assert.Equal("one+two", clsMisc.ReadFileToString(sFile, false));
            // A missing file reads as an empty string.
            Assert.Equal("", clsMisc.ReadFileToString(Path.Combine(sFolder, "none.txt"), false));
            Assert.Equal(new[] { "a.txt" }, clsMisc.GetFiles(Path.Combine(sFolder, "*.txt")).Select(Path.GetFileName));
            // Results of several patterns are joined without removing repeats: two files for *.*
            // plus a.txt again for *.txt makes 3.
            Assert.Equal(3, clsMisc.GetFiles(new[] { Path.Combine(sFolder, "*.*"), Path.Combine(sFolder, "*.txt") }).Length);
        }
    }
}
