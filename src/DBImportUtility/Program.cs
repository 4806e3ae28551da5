/*
 * Starts the Windows Forms application. If a fixed project folder exists, the user is flagged as
 * the programmer, named "Programmer", and routine maintenance runs on that folder. Otherwise, two
 * arguments are required: the first is checked against today's date and the second becomes the
 * login name before frmMain opens.
 */
using System;
using System.Windows.Forms;
using Misc.Misc;

namespace DBImportUtility
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            DateTime dateToday = DateTime.Now;
            // Only the presence of this folder decides programmer mode, which skips both argument
            // checks below.
            if (System.IO.Directory.Exists(@"C:\PROJECTS\UTILS\SQL2005DataImport"))
            {
                GlobalClass.IsProgrammer = true;
                GlobalClass.LoginName = "Programmer";
                GlobalClass.RoutineMaintenance(@"C:\PROJECTS\UTILS\SQL2005DataImport\", @"C:\PROJECTS\UTILS\SOURCEBACKUP\SQL2005DataImport\");
            }

            if (args.Length < 2 && !GlobalClass.IsProgrammer)
            {
                MessageBox.Show("This program can only be run from within EBS");
                return 1;
            }

            for (int i = 0; i <  args.Length; i++)
            {
                // The first seven characters of the first argument, ignoring case, must equal
                // today's ConvertDateToLong value written in hexadecimal; a mismatch exits with
                // code 1.
                if (args[0].ToString().Left(7).ToUpper() != dateToday.ConvertDateToLong().ToString("X").ToUpper() && !GlobalClass.IsProgrammer)
                {
                    MessageBox.Show("This program can only be run from within EBS");
                    return 1;
                }
                GlobalClass.LoginName = args[1].ToString();
            } 

            Application.Run(new frmMain());
            return 0;
        }
    }
}
