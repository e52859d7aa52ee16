/*
 * Each query or statement opens its own SQLite connection to the database in the application's
 * Config folder and disposes it afterwards. If the file is missing when a connection opens, the
 * file beside it with the .sql extension runs as one script first, so the schema exists before the
 * caller's SQL.
 */
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Windows.Forms;

namespace iConfig.Dbopt
{
    /// <summary>
    /// 数据库 Config/iConfig.db；文件不存在时由 Config/iConfig.sql 建立
    /// </summary>
    public class SQLiteHelper
    {
        public static string DbPath = Path.Combine(Application.StartupPath, "Config", "iConfig.db");

        private static SQLiteConnection Open()
        {
            // This is checked before Open because opening creates an empty file, and after that
            // the check would always be false.
            bool create = !File.Exists(DbPath);
            SQLiteConnection conn = new SQLiteConnection("Data Source=" + DbPath);
            conn.Open();
            if (create)
            {
                using (SQLiteCommand cmd = new SQLiteCommand(File.ReadAllText(Path.ChangeExtension(DbPath, ".sql")), conn))
                {
                    cmd.ExecuteNonQuery();
                }
            }
            return conn;
        }

        public static DataSet QueryToDataset(string sql)
        {
            DataSet ds = new DataSet();
            using (SQLiteConnection conn = Open())
            using (SQLiteDataAdapter da = new SQLiteDataAdapter(sql, conn))
            {
                da.Fill(ds);
            }
            return ds;
        }

        public static int ExecuteSql(string sql)
        {
            using (SQLiteConnection conn = Open())
            using (SQLiteCommand cmd = new SQLiteCommand(sql, conn))
            {
                return cmd.ExecuteNonQuery();
            }
        }
    }
}
