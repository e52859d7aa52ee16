using System;
using System.IO;
using System.Reflection;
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
            string src = Path.Combine(Path.GetDirectoryName(new Uri(typeof(Fixture).Assembly.CodeBase).LocalPath), "Config");
            string dir = Path.Combine(Path.GetTempPath(), "iconfig-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "Config"));
            foreach (string f in Directory.GetFiles(src))
            {
                File.Copy(f, Path.Combine(dir, "Config", Path.GetFileName(f)));
            }
            Environment.CurrentDirectory = dir;
            SQLiteHelper.DbPath = Path.Combine(dir, "Config", "iConfig.db");
            searchObj.DeviceType.Clear();
            searchObj.SearchDevHash.Clear();
            devCommon.hashdev.Clear();
            devCommon.treeHash.Clear();
            return dir;
        }

        public static object Call(object target, string method, params object[] args)
        {
            MethodInfo mi = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return mi.Invoke(target, args);
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }
    }

    [CollectionDefinition("ui", DisableParallelization = true)]
    public class UiCollection { }
}
