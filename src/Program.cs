/*
 * Starts the main form unless another process already holds the named mutex.
 */
using System;
using System.Windows.Forms;
using System.Security.Principal;
using log4net;
using log4net.Config;
namespace iConfig
{
    internal static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] Args)
        {
            // createNew is false when another process holds the name; then only a message is shown
            // and Main returns.
            System.Threading.Mutex mutex = new System.Threading.Mutex(true, "OnlyRunOneInstance", out bool createNew);
            if (!createNew)
            {
                MessageBox.Show("This program is already running.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                mutex.ReleaseMutex();
                WindowsIdentity identity = WindowsIdentity.GetCurrent();

                Application.EnableVisualStyles();
                Application.Run(new mainForm());
                // Keeps the mutex object reachable until the form closes, so its name stays
                // registered for the whole run.
                GC.KeepAlive(mutex);
            }
        }
    }


}
