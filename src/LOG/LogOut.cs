/*
 * Passes error and info text to one named log4net logger, configured from the application's config
 * file without watching it for changes.
 */
using log4net;

[assembly: log4net.Config.XmlConfigurator(Watch = false)]

namespace iConfig.LOG
{
    /// <summary>
    /// 日志输出（log4net，配置见 iConfig.exe.config）
    /// </summary>
    public class LogOut
    {
        private static readonly ILog log = LogManager.GetLogger("iConfigLogger");

        public static void Error(string msg)
        {
            log.Error(msg);
        }

        public static void Info(string msg)
        {
            log.Info(msg);
        }
    }
}
