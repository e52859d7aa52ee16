using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using Timer = System.Windows.Forms.Timer;
using iConfig.Dbopt;
using iConfig.Models;
using Xunit;

namespace iConfig.Tests
{
    /// <summary>
    /// Each test class works in a fresh folder with the shipped Config files and a new database.
    /// </summary>
    public static class Fixture
    {
        public static string NewWorkDir()
        {
            // CodeBase is a URI, so LocalPath turns it back into a file path. The shipped Config
            // files are taken from beside the test assembly, not from the working folder.
            string src = Path.Combine(Path.GetDirectoryName(new Uri(typeof(Fixture).Assembly.CodeBase).LocalPath), "Config");
            // A new Guid per call gives every test class its own folder and database, so runs
            // never share files.
            string dir = Path.Combine(Path.GetTempPath(), "iconfig-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "Config"));
            foreach (string f in Directory.GetFiles(src))
            {
                File.Copy(f, Path.Combine(dir, "Config", Path.GetFileName(f)));
            }
            // Relative paths resolve under the fresh folder from here on.
            Environment.CurrentDirectory = dir;
            SQLiteHelper.DbPath = Path.Combine(dir, "Config", "iConfig.db");
            NewStart();
            return dir;
        }

        /// <summary>Empties the program's static device lists, as a new start of the program finds them.</summary>
        public static void NewStart()
        {
            searchObj.DeviceType.Clear();
            searchObj.SearchDevHash.Clear();
            devCommon.hashdev.Clear();
            devCommon.treeHash.Clear();
        }

        /// <summary>The main window as the program shows it, logged in with the given password.</summary>
        public static mainForm OpenMain(string password)
        {
            mainForm main = new mainForm();
            main.permi_password = password;
            // This instance answers only dialogs that come up while Show runs. Tests open their
            // own Dialogs for later ones.
            using (new Dialogs())
            {
                main.Show();
            }
            return main;
        }

        public static object Call(object target, string method, params object[] args)
        {
            // A method that does not exist on the runtime type gives null here, and Invoke then
            // throws NullReferenceException. An overloaded name throws AmbiguousMatchException.
            MethodInfo mi = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return mi.Invoke(target, args);
        }

        public static T Field<T>(object target, string name)
        {
            // A wrong name gives NullReferenceException, and a field of another type gives
            // InvalidCastException.
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }
    }

    /// <summary>
    /// Answers the program's modal dialogs (frmAsk, MessageBox, ...) while a test pumps messages;
    /// FormWaiting is left to the worker that closes it. Seen holds each dialog's texts.
    /// </summary>
    public sealed class Dialogs : IDisposable
    {
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, and only while messages are pumped by
        /// Pump, DoEvents or a modal loop.
        /// </summary>
        private readonly Timer timer = new Timer { Interval = 200 };
        public readonly List<string> Seen = new List<string>();
        private readonly HashSet<Form> handled = new HashSet<Form>();
        public Func<Form, string, DialogResult> Answer = (f, text) => DialogResult.Yes;

        public Dialogs()
        {
            timer.Tick += (s, e) =>
            {
                // OpenForms is copied first, because setting DialogResult closes the form and
                // would change the collection during the loop.
                foreach (Form f in new ArrayList(Application.OpenForms))
                {
                    // handled.Add is false for a form seen before, so each dialog is answered once
                    // even if it stays open.
                    if (!f.Visible || !f.Modal || f is mainForm || f is FormWaiting || !handled.Add(f)) continue;
                    string text = Describe(f);
                    Seen.Add(text);
                    DialogResult r = Answer(f, text);
                    // None leaves the dialog open for the test itself to close.
                    if (r != DialogResult.None) f.DialogResult = r;
                }
            };
            timer.Start();
        }

        public string All
        {
            get { return string.Join("\n", Seen); }
        }

        private static string Describe(Control c)
        {
            string text = c.Text;
            // The walk stops before Form and Control, so only string fields of the dialog's own
            // classes, such as a message text, are added. A null field adds just a space.
            for (Type t = c.GetType(); t != typeof(Form) && t != typeof(Control) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo fi in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (fi.FieldType == typeof(string)) text += " " + fi.GetValue(c);
                }
            }
            foreach (Control child in c.Controls) text += " " + Describe(child);
            return text;
        }

        public void Dispose()
        {
            timer.Dispose();
        }

        /// <summary>Pumps the message loop until the condition holds or the time is up.</summary>
        public static bool Pump(Func<bool> until, int ms)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                if (until()) return true;
                Thread.Sleep(20);
            }
            // One last check means a condition met during the final sleep still counts.
            return until();
        }
    }

    /// <summary>
    /// UI tests share static device lists, the current directory and DbPath, so they must run one
    /// at a time.
    /// </summary>
    [CollectionDefinition("ui", DisableParallelization = true)]
    public class UiCollection { }
}
