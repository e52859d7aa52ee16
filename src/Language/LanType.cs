/*
 * Holds the global interface language and channel type, and looks up display text in the SQLite
 * database. Messages from the languageText table are loaded once into a static cache keyed by
 * MsgText, each entry holding the Chinese and the English text. getText picks Chinese when
 * language starts with "zh" and English otherwise. View point names are not cached: each call
 * queries viewPoint for one view and maps point number to the text in the current language.
 */
using System;
using System.Collections;
using System.Data;
using iConfig.Dbopt;

namespace iConfig.Language
{
    /// <summary>
    /// 界面语言、通讯方式，以及数据库中的文字
    /// </summary>
    public class LanType
    {
        public static string language = "en-US";
        public static int channeltype = 1; //1:串口 0:网口
        private static Hashtable texts;

        public LanType()
        {
            // Clearing the cache forces the next load to read the table again, so creating an
            // instance reloads all texts.
            texts = null;
            loadTexts();
        }

        private static Hashtable loadTexts()
        {
            if (texts == null)
            {
                Hashtable ht = new Hashtable();
                DataSet ds = SQLiteHelper.QueryToDataset("SELECT MsgText,Cn,En FROM languageText");
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    ht[dr[0].ToString()] = new string[] { dr[1].ToString(), dr[2].ToString() };
                }
                texts = ht;
            }
            return texts;
        }

        public static string getText(string key, string defaultText = "")
        {
            string[] text = (string[])loadTexts()[key];
            if (text == null)
            {
                // Unknown keys fall back to defaultText, which is empty if not given. getErrorText
                // passes the code itself, so fault code 12 with no fault_12 row shows "12".
                return defaultText;
            }
            return language.StartsWith("zh") ? text[0] : text[1];
        }

        public static string getErrorText(int code)
        {
            return getText("fault_" + code, code.ToString());
        }

        //运行信息、调试信息的点表：序号 -> 名称
        private static Hashtable getViewHash(string view)
        {
            Hashtable ht = new Hashtable();
            DataSet ds = SQLiteHelper.QueryToDataset("SELECT pointno,Cn,En FROM viewPoint WHERE view='" + view + "'");
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                ht[Convert.ToInt32(dr[0])] = language.StartsWith("zh") ? dr[1].ToString() : dr[2].ToString();
            }
            return ht;
        }

        public static Hashtable getInfoViewHash()
        {
            return getViewHash("info");
        }

        public static Hashtable getInfoViewHash_new()
        {
            return getViewHash("info_new");
        }

        public static Hashtable getDebugViewHash()
        {
            return getViewHash("debug");
        }

        public static Hashtable getDebugViewHash_new()
        {
            return getViewHash("debug_new");
        }
    }
}
