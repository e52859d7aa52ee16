/*
 * Moves device records between the SQLite tables devcomMgr and devnetMgr and the in-memory device
 * stores. The addTreehash methods group rows by dtype into TreeTypeObj nodes and register them
 * with devCommon. The getHashDev methods load full rows into devCommon and into
 * searchObj.SearchDevHash, keyed by serial. The InsertTable methods write every device in
 * devCommon.hashdev back out as batched INSERT ... SELECT ... UNION ALL statements. All SQL is
 * built as text, with string values passed through Quote.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using iConfig.Dbopt;
using iConfig.Models;

namespace iConfig.BLL
{
    public class devBLL
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, e.g. a'b
        /// becomes a''b; null becomes an empty string rather than throwing.
        /// </summary>
        static string Quote(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        public static void addTreehash_COM()
        {
            DataSet ds = SQLiteHelper.QueryToDataset("SELECT DISTINCT(dtype) FROM devcomMgr");
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                string dtype = ds.Tables[0].Rows[i][0].ToString().Trim();
                TreeTypeObj treeObj = new TreeTypeObj();
                treeObj.typeViewName = dtype;
                string channel = "";
                // Because dtype was trimmed, a stored value with surrounding spaces matches no
                // rows here, leaving the node without devices and channel empty; otherwise channel
                // ends as the last row's value.
                DataSet devds = SQLiteHelper.QueryToDataset("SELECT d_id,channel FROM devcomMgr where  dtype='" + Quote(dtype) + "'");
                for (int k = 0; k < devds.Tables[0].Rows.Count; k++)
                {
                    // Convert.ToInt16 throws OverflowException for a d_id outside -32768..32767.
                    int did = Convert.ToInt16(devds.Tables[0].Rows[k][0]);
                    Device dev = devCommon.getDeviceFrmComm(did);
                    treeObj.addDeviceToTree(dev);
                    channel = Convert.ToString(devds.Tables[0].Rows[k][1]);
                }
                treeObj.channelViewName = channel;
                devCommon.addTreeHash(treeObj);
            }
        }

        public static void addTreehash_NET()
        {
            DataSet ds = SQLiteHelper.QueryToDataset("SELECT DISTINCT(dtype) FROM devnetMgr");
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                string dtype = ds.Tables[0].Rows[i][0].ToString().Trim();
                TreeTypeObj treeObj = new TreeTypeObj();
                treeObj.typeViewName = dtype;
                DataSet devds = SQLiteHelper.QueryToDataset("SELECT d_id FROM devnetMgr where dtype='" + Quote(dtype) + "'");
                for (int k = 0; k < devds.Tables[0].Rows.Count; k++)
                {
                    int did = Convert.ToInt16(devds.Tables[0].Rows[k][0]);
                    Device dev = devCommon.getDeviceFrmComm(did);
                    treeObj.addDeviceToTree(dev);
                }
                // Network nodes take the fixed channel name NET instead of a value from the table.
                treeObj.channelViewName = "NET";
                devCommon.addTreeHash(treeObj);
            }
        }

        public static void getDeviceType()
        {
            DataSet ds = SQLiteHelper.QueryToDataset("SELECT typeid,typename FROM deviceType");
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                string typeidText = Convert.ToString(ds.Tables[0].Rows[i][0]);
                // typeid is stored as hex text and parsed in base 16, e.g. "1A" gives key 26; text
                // that is not hex throws FormatException.
                int typeid = Convert.ToInt32(typeidText, 16);
                string typename = ds.Tables[0].Rows[i][1].ToString();
                searchObj.DeviceType.Add(typeid, typename);
            }
        }

        public static int haveDevice_com()
        {
            // COUNT(*) always yields exactly one row, so Rows[0] exists and an empty table gives
            // 0.
            DataSet ds = SQLiteHelper.QueryToDataset("SELECT COUNT(*) FROM devcomMgr");
            return Convert.ToInt32(ds.Tables[0].Rows[0][0]);
        }

        public static int haveDevice_net()
        {
            DataSet ds = SQLiteHelper.QueryToDataset("SELECT COUNT(*) FROM devnetMgr");
            return Convert.ToInt32(ds.Tables[0].Rows[0][0]);
        }

        public static void getHashDev_net()
        {
            DataSet ds = SQLiteHelper.QueryToDataset("SELECT d_id,channel,sn,addr,ipaddr,dtype FROM devnetMgr");
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                Device dev = new Device();
                dev.Did = Convert.ToInt16(ds.Tables[0].Rows[i][0]);
                dev.Channelname = ds.Tables[0].Rows[i][1].ToString();
                dev.Sn = ds.Tables[0].Rows[i][2].ToString();
                dev.Addr = Convert.ToInt16(ds.Tables[0].Rows[i][3]);
                dev.Ipaddr = ds.Tables[0].Rows[i][4].ToString();
                dev.Devtype = ds.Tables[0].Rows[i][5].ToString();
                devCommon.addDeviceToCommon(dev);
                // The key is the serial exactly as read, without trimming.
                searchObj.SearchDevHash.Add(dev.Sn, dev);
            }
        }

        public static void getHashDev_com()
        {
            // Rows arrive in descending d_id order, so devices are added to devCommon and
            // SearchDevHash highest id first.
            DataSet ds = SQLiteHelper.QueryToDataset("SELECT d_id,channel,sn,addr,dtype FROM devcomMgr ORDER BY d_id desc");
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                Device dev = new Device();
                dev.Did = Convert.ToInt16(ds.Tables[0].Rows[i][0]);
                dev.Channelname = ds.Tables[0].Rows[i][1].ToString();
                dev.Sn = ds.Tables[0].Rows[i][2].ToString();
                dev.Addr = Convert.ToInt16(ds.Tables[0].Rows[i][3]);
                dev.Devtype = ds.Tables[0].Rows[i][4].ToString();
                devCommon.addDeviceToCommon(dev);
                searchObj.SearchDevHash.Add(dev.Sn, dev);
            }
        }

        public static int DeleteTabel(string tablename)
        {
            // Removes every row of the named table; the name is concatenated into the SQL as is,
            // so it must be a plain table identifier.
            return SQLiteHelper.ExecuteSql("Delete from " + tablename);
        }

        public static int InsertTable_com()
        {
            StringBuilder sb = new StringBuilder();
            // Takes a snapshot of the ids in devCommon.hashdev. Sorting it makes rows go out in
            // ascending d_id order, and the foreach cast requires every key to be an int.
            ArrayList keys = new ArrayList(devCommon.hashdev.Keys);
            int result = 0, terms = 0;
            if (keys.Count > 0)
            {
                keys.Sort();
                foreach (int did in keys)
                {
                    Console.WriteLine("did:------------ " + did);
                    Device dev = (Device)devCommon.hashdev[did];
                    // terms is raised before the test, so for 1200 devices the flushes carry 499
                    // rows (at 500), then 500 rows (at 1000), and the final flush carries 201; the
                    // row that triggers a flush opens the next statement.
                    if (++terms % 500 == 0)//SQLite 一条复合 SELECT 最多 500 项，分批插入
                    {
                        result += SQLiteHelper.ExecuteSql(sb.ToString());
                        sb.Clear();
                    }
                    // An empty builder means a new statement, so this row opens with the INSERT
                    // header; later rows are appended as UNION ALL selects.
                    if (string.IsNullOrEmpty(sb.ToString()))
                    {
                        // Channelname, Sn and Devtype are trimmed before quoting, so they must not
                        // be null. NUL characters in Sn become spaces first, so trailing ones are
                        // trimmed away.
                        sb.AppendFormat("INSERT INTO [devcomMgr](d_id,channel,sn,addr,dtype) select {0},'{1}','{2}',{3},'{4}' ",
                            did, Quote(dev.Channelname.Trim()), Quote(dev.Sn.Replace('\0', ' ').Trim()), dev.Addr, Quote(dev.Devtype.Trim()));
                    }
                    else
                    {
                        sb.AppendFormat(" UNION ALL  select {0},'{1}','{2}',{3},'{4}'",
                            did, Quote(dev.Channelname.Trim()), Quote(dev.Sn.Replace('\0', ' ').Trim()), dev.Addr, Quote(dev.Devtype.Trim()));
                    }
                }
                // Flushes the last batch, which holds at least one row here; with no keys nothing
                // is executed and 0 is returned.
                result += SQLiteHelper.ExecuteSql(sb.ToString());
                sb.Clear();
            }
            return result;
        }

        public static int InsertTable_net()
        {
            StringBuilder sb = new StringBuilder();
            // Reads the same devCommon.hashdev as InsertTable_com, so this table receives the full
            // device set as well.
            ArrayList keys = new ArrayList(devCommon.hashdev.Keys);
            int result = 0, terms = 0;
            if (keys.Count > 0)
            {
                keys.Sort();
                foreach (int did in keys)
                {
                    Console.WriteLine("did:------------ " + did);
                    Device dev = (Device)devCommon.hashdev[did];
                    if (++terms % 500 == 0)//SQLite 一条复合 SELECT 最多 500 项，分批插入
                    {
                        result += SQLiteHelper.ExecuteSql(sb.ToString());
                        sb.Clear();
                    }
                    if (string.IsNullOrEmpty(sb.ToString()))
                    {
                        // Ipaddr goes through Quote without Trim, so unlike the other text fields
                        // it may be null and is then written as an empty string.
                        sb.AppendFormat("INSERT INTO [devnetMgr](d_id,channel,sn,addr,ipaddr,dtype) select {0},'{1}','{2}',{3},'{4}','{5}' ",
                            did, Quote(dev.Channelname.Trim()), Quote(dev.Sn.Replace('\0', ' ').Trim()), dev.Addr, Quote(dev.Ipaddr), Quote(dev.Devtype.Trim()));
                    }
                    else
                    {
                        sb.AppendFormat(" UNION ALL  select {0},'{1}','{2}',{3},'{4}','{5}'",
                            did, Quote(dev.Channelname.Trim()), Quote(dev.Sn.Replace('\0', ' ').Trim()), dev.Addr, Quote(dev.Ipaddr), Quote(dev.Devtype.Trim()));
                    }
                }
                result += SQLiteHelper.ExecuteSql(sb.ToString());
                sb.Clear();
            }
            return result;
        }

        public devBLL()
        {
        }
    }
}
