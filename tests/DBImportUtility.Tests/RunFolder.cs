// Test helper: lays out a run folder as the start script does (the config, schema and table-definition
// files under their Windows names, pointed at the SQL Server stand-in started on a free port), runs the
// forms on one UI thread and answers, in order, the dialogs and message boxes that a job opens.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace DBImportUtility.Tests
{
    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<RunFolder>
    {
    }

    public class RunFolder : IDisposable
    {
        public readonly string Folder;
        public readonly string SqlConnection;
        public readonly List<string> Messages = new List<string>();
        private readonly Process _server;
        private readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();

        public RunFolder()
        {
            Folder = Path.Combine(Path.GetTempPath(), "DBImportUtility.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int iPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string sData = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            foreach (string sFile in Directory.GetFiles(sData, "*", SearchOption.AllDirectories))
            {
                string sName = @"C:\PELRORIX\" + Path.GetFileName(Path.GetDirectoryName(sFile)) + @"\" + Path.GetFileName(sFile);
                File.WriteAllText(Path.Combine(Folder, sName), File.ReadAllText(sFile).Replace("127.0.0.1,1433", "127.0.0.1," + iPort));
            }
            Environment.CurrentDirectory = Folder;
            // Mono's file dialogs open in the last folder they used, else in the desktop folder.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            SqlConnection = "Data Source=127.0.0.1," + iPort + ";Initial Catalog=EBS07;User ID=sa;Password=EBSPc;";

            string sServer = typeof(RunFolder).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "SqlServer").Value;
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + sServer + "\" " + iPort + " databases");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            _server = Process.Start(start);
            _server.OutputDataReceived += (sender, e) => File.AppendAllText(Path.Combine(Folder, "server.log"), e.Data + "\n");
            _server.BeginOutputReadLine();
            for (int i = 0; ; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", iPort)) break;
                }
                catch (SocketException) when (i < 100)
                {
                    Thread.Sleep(200);
                }
            }

            Thread ui = new Thread(() =>
            {
                foreach (Action action in _work.GetConsumingEnumerable()) action();
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            // The main window's load creates the database and its tables.
            OnUi(() =>
            {
                using (frmMain Main = new frmMain()) Main.Show();
            });
        }

        /// <summary>
        /// Runs action on the UI thread. Each answer is offered the topmost form and says whether it is
        /// the one it answers; it then acts from the message loop, so the dialogs it opens are answered
        /// by the ones after it. Fails unless every answer was used.
        /// </summary>
        public void OnUi(Action action, params Answer[] answers)
        {
            Queue<Answer> queue = new Queue<Answer>(answers);
            Exception error = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            _work.Add(() =>
            {
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                timer.Interval = 50;
                HashSet<Form> answered = new HashSet<Form>();
                timer.Tick += (sender, e) =>
                {
                    Form top = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Visible);
                    if (top == null || answered.Contains(top) || queue.Count == 0 || !queue.Peek().For(top)) return;
                    answered.Add(top);
                    Answer answer = queue.Dequeue();
                    top.BeginInvoke((Action)(() =>
                    {
                        try
                        {
                            answer.Do(top);
                        }
                        catch (Exception failure)
                        {
                            Messages.Add(failure.ToString());
                        }
                    }));
                };
                timer.Start();
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    error = e;
                }
                finally
                {
                    timer.Dispose();
                    done.Set();
                }
            });
            Assert.True(done.Wait(TimeSpan.FromMinutes(1)), "The UI did not finish; answers left: " + queue.Count + "; open: " +
                string.Join(", ", Application.OpenForms.Cast<Form>().Select(form => form.GetType().Name + " " + form.Text)) + "; " + string.Join("; ", Messages));
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
            Assert.Empty(queue);
        }

        /// <summary>Clicks OK on the next message box, keeping its text in Messages.</summary>
        public Answer Ok()
        {
            return new Answer(form => form.GetType().Name == "MessageBoxForm", form =>
            {
                Messages.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form));
                form.Controls.OfType<Button>().First(button => button.Text == "OK").PerformClick();
            });
        }

        /// <summary>Types sFilename into the next file dialog and accepts it.</summary>
        public static Answer FileName(string sFilename)
        {
            return new Answer(form => form.GetType().Name == "DialogForm", form =>
            {
                form.Controls.OfType<ComboBox>().Last(combo => combo.GetType() == typeof(ComboBox)).Text = sFilename;
                form.Controls.OfType<Button>().First(button => button.Text == "Save" || button.Text == "Open").PerformClick();
            });
        }

        /// <summary>Presses, in order, the named buttons of the next form of type T.</summary>
        public static Answer Press<T>(params string[] buttons) where T : Form
        {
            return new Answer(form => form is T, form =>
            {
                foreach (string sButton in buttons) Field<Button>(form, sButton).PerformClick();
            });
        }

        /// <summary>Runs statements through the project's database interface.</summary>
        public void Update(params string[] statements)
        {
            using (EBSInterface.clsEBSInterface EBS1 = new EBSInterface.clsEBSInterface(SqlConnection))
            {
                foreach (string sSql in statements) EBS1.EBSDataUpdate(sSql);
            }
        }

        public static T Field<T>(object owner, string sName)
        {
            return (T)owner.GetType().GetField(sName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        public static T Call<T>(object owner, string sMethod, params object[] args)
        {
            return (T)owner.GetType().GetMethod(sMethod, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Static).Invoke(owner, args);
        }

        public void Dispose()
        {
            _work.CompleteAdding();
            _server.Kill();
            _server.WaitForExit();
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(Folder, true);
        }
    }

    public class Answer
    {
        public readonly Func<Form, bool> For;
        public readonly Action<Form> Do;

        public Answer(Func<Form, bool> isFor, Action<Form> act)
        {
            For = isFor;
            Do = act;
        }
    }
}
