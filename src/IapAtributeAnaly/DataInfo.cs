/*
 * Plain data holders with no behaviour. DevAttr holds Pcb and Module arrays, each Module holds its
 * own Pcb array, and each Pcb holds Mcu records, so the attribute tree goes device to board or
 * module, then board, then MCU. The remaining classes carry per-node lists and per-name result
 * strings.
 */
using System.Collections.Generic;

namespace IapAtributeAnaly
{
    public class DevAttr
    {
        public string mod;
        public string dver;
        public string hver;
        public string sver;
        public Pcb[] pcb;
        /// <summary>
        /// The count is a separate field, and nothing here ties it to pcb.Length. The same holds
        /// for moduCnt and module, and for the other Cnt fields.
        /// </summary>
        public int pcbCnt;
        public Module[] module;
        public int moduCnt;
    }

    public class Pcb
    {
        public string pcbname;		//板卡名称
        public string pn;			//板卡型号
        public string pbno;		   //板卡编号
        public string pbom;		   //BOM编号
        public string pbsn;		   //板卡序列号

        public Mcu[] mcu;
        public int mcuCnt;
    }

    public class Module
    {
        public string moduname;		//模块名称
        public string sn;			//模块序列号
        public string mod;			//型号
        public string dver;		    //版本
        public string hver;

        public Pcb[] pcb;
        public int pcbCnt;
    }

    public class Mcu
    {
        public string mcuname;
        public string chip;
        public string boot;
        public string os;
        public string app;
    }

    public class section
    {
        public string ssectionName;
        public int ssLocation;
    }

    public class nodeupinfo
    {
        public int ilevel;
        public string psn;
        /// <summary>
        /// The lists are created inline, so a new instance can be appended to without a null check.
        /// Nothing here keeps the three lists the same length.
        /// </summary>
        public List<string> arySnList = new List<string>();
        public List<iConfig.Models.Device> aryNameList = new List<iConfig.Models.Device>();
        public int iUpType = 0;
        public List<int> aryDevNumList = new List<int>();
    }
    public class nodeup
    {
        public string snodeName;
        public List<nodeupinfo> nodeOther = new List<nodeupinfo>();
    }

    public class nodeUPresult
    {
        public string sname;
        public string beforeUPver;
        public string afterUPver;
        public string result;
    }
}
