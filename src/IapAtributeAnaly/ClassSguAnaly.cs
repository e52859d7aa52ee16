/*
 * Builds a DevAttr tree from a text file of bracketed section headers and KEY=VALUE lines, and
 * compares version strings. GetAttr trims every line into the static sTxtlines, then getAllSection
 * records the index of each header and fills ListModule as it goes. The per-section readers and
 * the PCB/MCU finders then scan forward from those indices. The PCBs before the first MODU header
 * become device-level boards; each MODU header expands into one Module per comma-separated name.
 * Because the lists and lines are static, each GetAttr call replaces them for every instance, and
 * the lookups that read them only work after GetAttr has filled them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace IapAtributeAnaly
{
   /// <summary>
   /// Stateless apart from the static fields below, which GetAttr repopulates on every call.
   /// </summary>
   public class ClassSguAnaly
    {
       #region  

       //获取当前选中产品的版本信息
       #region

        public static string[] sTxtlines;
        /// <summary>
        /// Every line containing '[' with its index, in file order; replaced by each GetAttr call.
        /// </summary>
        public static List<section> ListSection = new List<section>();
        /// <summary>
        /// PCB headers that appear before the first section whose name contains "MODU".
        /// </summary>
        public static List<section> ListPcb = new List<section>();
        /// <summary>
        /// Every line containing "[MODU", assigned inside getAllSection rather than by GetAttr
        /// directly.
        /// </summary>
        public static List<section> ListModule = new List<section>();
        public static List<section> ListModuPcb = new List<section>();

        /// <summary>
        /// 读取产品版本信息
        /// </summary>
        /// <returns></returns>
        private DevAttr sDevAttrDate()
        {
            DevAttr mDevAttr = new DevAttr();
            for (int i = 1; i < sTxtlines.Length; i++)
            {
                // A line whose key is not one of the four and which contains '[' ends the scan.
                // This covers the next header and also an unmatched KEY=VALUE line whose text
                // contains '['.
                if (ReadLeft(sTxtlines[i]) == "MOD")
                    mDevAttr.mod = ReadRight(sTxtlines[i]);
                else if (ReadLeft(sTxtlines[i]) == "DVER")
                    mDevAttr.dver = ReadRight(sTxtlines[i]);
                else if (ReadLeft(sTxtlines[i]) == "HVER")
                    mDevAttr.hver = ReadRight(sTxtlines[i]);
                else if (ReadLeft(sTxtlines[i]) == "SVER")
                    mDevAttr.sver = ReadRight(sTxtlines[i]);
                else
                    if (sTxtlines[i].Contains("["))
                    {
                        break;
                    }
            }
            return mDevAttr;
        }

        /// <summary>
        /// 读取PCB版本信息
        /// </summary>
        /// <returns></returns>
        private Pcb sPcbAttrDate(int sline)
        {
            Pcb mPcb = new Pcb();
            // sline is the header's index, so reading begins on the line after it and stops at the
            // next unmatched line containing '['.
            for (int i = sline + 1; i < sTxtlines.Length; i++)
            {
                if (ReadLeft(sTxtlines[i]) == "PN")
                    mPcb.pn = ReadRight(sTxtlines[i]);
                else if (ReadLeft(sTxtlines[i]) == "PBNO")
                    mPcb.pbno = ReadRight(sTxtlines[i]);
                else if (ReadLeft(sTxtlines[i]) == "PBOM")
                    mPcb.pbom = ReadRight(sTxtlines[i]);
                else if (ReadLeft(sTxtlines[i]) == "PBSN")
                    mPcb.pbsn = ReadRight(sTxtlines[i]);
                else
                    if (sTxtlines[i].Contains("["))
                        break;
            }
            return mPcb;
        }

        /// <summary>
        /// 读取MODULE版本信息
        /// </summary>
        /// <returns></returns>
        private Module sModuAttrDate(int sline)
        {
            Module mModule = new Module();
            // Same scan as the PCB reader but with module keys; the values found apply to every
            // name listed in the MODU header.
            for (int i = sline + 1; i < sTxtlines.Length; i++)
            {
                if (ReadLeft(sTxtlines[i]) == "MOD")
                    mModule.mod = ReadRight(sTxtlines[i]);
                else if (ReadLeft(sTxtlines[i]) == "DVER")
                    mModule.dver = ReadRight(sTxtlines[i]);
                else if (ReadLeft(sTxtlines[i]) == "HVER")
                    mModule.hver = ReadRight(sTxtlines[i]);
                else if (ReadLeft(sTxtlines[i]) == "SN")
                    mModule.sn = ReadRight(sTxtlines[i]);
                else
                    if (sTxtlines[i].Contains("["))
                        break;
            }
            return mModule;
        }

        /// <summary>
        /// 读取MCU版本信息
        /// </summary>
        /// <returns></returns>
        private Mcu sMcuAttrDate(int sline)
        {
            Mcu mMcu = new Mcu();
            // Reads the MCU keys under one MCU header up to the next unmatched line containing
            // '['.
            for (int i = sline + 1; i < sTxtlines.Length; i++)
            {
                if (ReadLeft(sTxtlines[i]) == "CHIP")
                    mMcu.chip = ReadRight(sTxtlines[i]);
                else if (ReadLeft(sTxtlines[i]) == "BOOT")
                    mMcu.boot = ReadRight(sTxtlines[i]);
                else if (ReadLeft(sTxtlines[i]) == "OS")
                    mMcu.os = ReadRight(sTxtlines[i]);
                else if (ReadLeft(sTxtlines[i]) == "APP")
                    mMcu.app = ReadRight(sTxtlines[i]);
                else
                    if (sTxtlines[i].Contains("["))
                        break;
            }
            return mMcu;
        }

        /// <summary>
        /// 读取字符串左边
        /// </summary>
        /// <param name="sline"></param>
        /// <returns></returns>
        private string ReadLeft(string sline)
        {
            string m;
            m = "";
            // Lines without '=' yield "", which never equals a key, so they fall through to the
            // '[' check. Only whole lines were trimmed, so "PN =x" gives the key "PN " and does
            // not match.
            if (sline.Contains("="))
            {
                string[] sr = sline.Split('=');
                m = sr[0];
            }
            return m;
        }

        /// <summary>
        /// 读取字符串右边
        /// </summary>
        /// <param name="sline"></param>
        /// <returns></returns>
        private string ReadRight(string sline)
        {
            string m;
            m = "";
            if (sline.Contains("="))
            {
                string[] sr = sline.Split('=');
                // Only the text between the first and second '=' is returned. For example,
                // "PN=A=B" yields "A".
                m = sr[1];
            }
            return m;
        }

        /// <summary>
        /// 得到名字，并补全格式
        /// </summary>
        /// <returns></returns>
        private string GsetionName(string[] sname, int idex, string slab)
        {
            string m;
            // An index past the end yields "". The module loop relies on this when a comma list
            // such as PBSN has fewer entries than the module header.
            if ((idex + 1) > sname.Length)
                return "";
            m = "";
            // Example with "[MODU1,2,3]" split on ',': index 0 "[MODU1" contains the label, giving
            // "[MODU1]"; index 1 "2" gives "[MODU2]"; index 2 "3]" already has ']', giving
            // "[MODU3]". A single-element array is returned trimmed whatever the label is.
            if (sname.Length != 1)
            {
                if (slab != "")
                {
                    if (!sname[idex].Contains(slab))
                    {
                        if (sname[idex].Contains("]"))
                            m = (slab + sname[idex]).Trim();
                        else
                            m = (slab + sname[idex] + "]").Trim();
                    }
                    else
                        m = (sname[idex] + "]").Trim();
                }
                else
                {
                    // With an empty label the element is only trimmed. For example, PBSN "S1,S2"
                    // at index 1 gives "S2".
                    m = sname[idex].Trim();
                }
            }
            else
                m = sname[0].Trim();
            return m;
        }

        /// <summary>
        /// 读取文件获取参数
        /// </summary>
        /// <param name="sPath">文件路径</param>
        /// <returns></returns>
        public DevAttr GetAttr(string sPath)
        {
            DevAttr DevAttr = new DevAttr();
            
            string[] txtlines = File.ReadAllLines(sPath, Encoding.Default);
            sTxtlines = new string[txtlines.Length];
            for (int i = 0; i < txtlines.Length; i++)
            {
                // Trimming lets the key comparisons and the '[' and '=' tests ignore surrounding
                // whitespace; all later scans read sTxtlines, not the raw lines.
                sTxtlines[i] = txtlines[i].Trim();
            }

            // This must run first. getPcbSetion reads ListSection, and the module loop reads
            // ListModule, which this call sets.
            ListSection = getAllSection();

            DevAttr sTmpDevAttr = sDevAttrDate();
            DevAttr.mod = sTmpDevAttr.mod;
            DevAttr.dver = sTmpDevAttr.dver;
            DevAttr.hver = sTmpDevAttr.hver;
            DevAttr.sver = sTmpDevAttr.sver;

            // Only PCB headers before the first MODU section count as device-level boards; the
            // array is sized to that count.
            ListPcb = getPcbSetion();
            DevAttr.pcbCnt = ListPcb.Count;
            DevAttr.pcb = new Pcb[DevAttr.pcbCnt];

            int i1 = 0;
            foreach (section sPcbsection in ListPcb)
            {
                Pcb mPcb = new Pcb();
                // ssLocation is the header's line index, so the reader starts on the line after
                // it. pcbname keeps the full trimmed header line.
                Pcb mtmpPcb = sPcbAttrDate(sPcbsection.ssLocation);
                mPcb.pcbname = sPcbsection.ssectionName;
                mPcb.pn = mtmpPcb.pn;
                mPcb.pbno = mtmpPcb.pbno;
                mPcb.pbom = mtmpPcb.pbom;
                mPcb.pbsn = mtmpPcb.pbsn;

                //获取PCB_Mcu的位置
                List<section> ListMcu = getPcbMcu(sPcbsection);
                // getPcbMcu stops only at the next "[PCB" line, not at a MODU header. MCU headers
                // between a MODU header and its first PCB are therefore counted under the
                // preceding PCB.
                mPcb.mcuCnt = ListMcu.Count;
                mPcb.mcu = new Mcu[ListMcu.Count];
                
                //获取的Mcu信息
                int i2=0;
                foreach (section smcusection in ListMcu)
                {
                    Mcu mMcu = new Mcu();
                    Mcu mtmpMcu = sMcuAttrDate(smcusection.ssLocation);
                    mMcu.mcuname = smcusection.ssectionName;
                    mMcu.chip = mtmpMcu.chip;
                    mMcu.os = mtmpMcu.os;
                    mMcu.app = mtmpMcu.app;
                    mMcu.boot = mtmpMcu.boot;
                    mPcb.mcu[i2++] = mMcu;
                }
                DevAttr.pcb[i1++] = mPcb;
            }

            int i4 = 0;
            // getNum sums comma-separated names across all MODU headers, and the loop below
            // creates one Module per name, so i4 stays within the array. For example, "[MODU1,2]"
            // plus "[MODU3]" gives 3.
            DevAttr.moduCnt = getNum(ListModule);
            DevAttr.module = new Module[DevAttr.moduCnt];

            foreach (section sModsection in ListModule)
            {
                //模组名
                string[] sName = sModsection.ssectionName.Trim().Split(',');
                //读取模组信息
                Module mModule = sModuAttrDate(sModsection.ssLocation);
                // Module fields are read once per header and copied to every module named in it;
                // only the PBSN of each PCB differs per name.
                string sModulod = mModule.mod;
                string sModulDVer = mModule.dver;
                string sModulHVer = mModule.hver;
                string sModulSN = mModule.sn;
                //获取模组下对应的PCB位置
                List<section> ListPcb = getModuPcb(sModsection);
                //操作模组
                for (int i3 = 0; i3 < sName.Length; i3++)
                {
                    // One Module per name in the header; i3 selects both the module name and the
                    // matching PBSN entry.
                    Module mModule1 = new Module();
                    mModule1.moduname = GsetionName(sName, i3, "[MODU");
                    mModule1.mod = sModulod;
                    mModule1.dver = sModulDVer;
                    mModule1.hver = sModulHVer;
                    mModule1.sn = sModulSN;
                    mModule1.pcbCnt = ListPcb.Count;
                    mModule1.pcb = new Pcb[ListPcb.Count];
                    

                    int m1 = 0;
                    //获取PCB信息
                    foreach (section spcbsection in ListPcb)
                    {
                        Pcb mPcb1 = new Pcb();
                        Pcb mtmpPcb1 = sPcbAttrDate(spcbsection.ssLocation);
                        // Keeps the text before the first comma and closes it with ']'. For
                        // example, "[PCB1,PCB2]" becomes "[PCB1]".
                        mPcb1.pcbname = (spcbsection.ssectionName.Split(','))[0] + ']';
                        mPcb1.pn = mtmpPcb1.pn;
                        mPcb1.pbno = mtmpPcb1.pbno;
                        mPcb1.pbom = mtmpPcb1.pbom;
                        // PBSN is treated as a comma list indexed like the module names. "S1,S2"
                        // gives "S2" for the second module, and a single value is shared by all.
                        mPcb1.pbsn = GsetionName(mtmpPcb1.pbsn.Split(','), i3, "");
                        //获取模组下的PCB的对应MCu
                        List<section> ListMcu = getPcbMcu(spcbsection);
                        mPcb1.mcuCnt = ListMcu.Count;
                        mPcb1.mcu = new Mcu[ListMcu.Count];
                        
                        int m2 = 0;
                        foreach (section smcusection in ListMcu)
                        {
                            Mcu mMcu1 = new Mcu();
                            Mcu mtmpMcu1 = sMcuAttrDate(smcusection.ssLocation);
                            // MCU names are shortened the same way as PCB names, e.g.
                            // "[MCU1,MCU2]" becomes "[MCU1]".
                            mMcu1.mcuname = (smcusection.ssectionName.Split(','))[0] + ']';
                            mMcu1.os = mtmpMcu1.os;
                            mMcu1.boot = mtmpMcu1.boot;
                            mMcu1.chip = mtmpMcu1.chip;
                            mMcu1.app = mtmpMcu1.app;
                            mPcb1.mcu[m2++] = mMcu1;
                        }
                        mModule1.pcb[m1++] = mPcb1;
                    }
                    DevAttr.module[i4++] = mModule1;
                }
            }

            return DevAttr;
        }

        #endregion

        /// <summary>
        /// 获取信息，并检查参数
        /// </summary>
        /// <param name="smoduname">模组名字</param>
        /// <param name="spcbname">PCB板</param>
        /// <param name="smcuname">MCU</param>
        /// <param name="sPath">SGU文件路径</param>
        /// <returns></returns>
        public string[] getSguAppVer(string smoduname, string spcbname, string smcuname, string sPath)
        {
             // Slots: [0] device DVER, [1] board PBNO, [2] MCU APP, [3] device MOD. Slots stay ""
             // when no name matches.
             string[] stmpVer = new string[] { "", "", "", "" };

             DevAttr mDevAttr = GetAttr(sPath);
             //获取目标产品的代码版本
             stmpVer[0] = mDevAttr.dver;
            //获取目标产品型号
             stmpVer[3] = mDevAttr.mod;
            //获取模组下的软件版本
             if (smoduname == "")
             {
                // An empty module name selects the device-level boards. The break leaves only the
                // MCU loop, so a later PCB with the same name overwrites slots 1 and 2.
                foreach (Pcb mPcb in mDevAttr.pcb)
                 {
                     if (mPcb.pcbname == spcbname)
                     {
                         stmpVer[1] = mPcb.pbno;
                         foreach (Mcu mMcu in mPcb.mcu)
                         {
                            if (mMcu.mcuname == smcuname)
                            {
                                stmpVer[2] = mMcu.app;
                                break;
                            }
                         }
                        
                     }
                 }
             }
            //非默认模组
             else
             {
                 foreach (Module mModule in mDevAttr.module)
                 {
                     // Names are compared exactly, including brackets, so callers pass the forms
                     // built in GetAttr, e.g. "[MODU2]", "[PCB1]", "[MCU1]".
                     if (mModule.moduname == smoduname)
                     {
                         foreach (Pcb mPcb in mModule.pcb)
                         {
                             if (mPcb.pcbname == spcbname)
                             {
                                 stmpVer[1] = mPcb.pbno;
                                 foreach (Mcu mMcu in mPcb.mcu)
                                 {
                                     if (mMcu.mcuname == smcuname)
                                     {
                                         stmpVer[2] = mMcu.app;
                                         break;
                                     }
                                 }

                             }
                         }
                     }
                 }
             }
            return stmpVer; 
        }

        /// <summary>
        /// 版本比较
        /// </summary>
        /// <param name="sguVer">要升级文件的版本信息</param>
        /// <param name="AttrVer">字符串的信息</param>
        /// <returns></returns>
        public int compaAppVer(string sguVer, string[] AttrVer)
        {
            // Return codes: 0 when sguVer is newer, 1 when equal, 2 when older, and 4 when no
            // entry shares its prefix. Only the first entry with a matching prefix is compared.
            int state = 4;

            int Vindex = sguVer.LastIndexOf("V");
            // The prefix drops the last 'V' and the two characters before it, so sguVer needs its
            // last 'V' at index 2 or more or Substring throws. Entries failing the same test are
            // skipped below.
            string sgPrefix = sguVer.Substring(0, Vindex - 2);

            foreach (string s in AttrVer)
            {
                int VindexS = s.LastIndexOf("V");
                if (VindexS < 2)
                    continue;
                string strPrefix = s.Substring(0, VindexS - 2);

                if (sgPrefix == strPrefix)
                {
                    // Example: "APP01V12_B" vs "APP02V10_C" share prefix "APP"; the parts from 'V'
                    // split into ["V12","B"] and ["V10","C"].
                    string[] tmpSG = sguVer.Substring(Vindex).Split('_');
                    string[] tmpS = s.Substring(VindexS).Split('_');
                    // The digits after 'V' are converted with Convert.ToInt16, which throws on
                    // non-numeric text or values above 32767. Continuing the example, 12 > 10
                    // returns 0.
                    int Vint_sg = System.Convert.ToInt16((tmpSG[0].Split('V'))[1]);
                    int Vint_s = System.Convert.ToInt16((tmpS[0].Split('V'))[1]);
                    if (Vint_sg > Vint_s)
                        return 0;
                    else if (Vint_sg == Vint_s)
                    {
                        // On equal numbers the first character after '_' is compared by char code;
                        // 'B' (66) < 'C' (67) returns 2. A version without '_' throws here.
                        int Vchar_sg = tmpSG[1][0];
                        int Vchar_s = tmpS[1][0];
                        if (Vchar_sg > Vchar_s)
                            return 0;
                        else if (Vchar_sg < Vchar_s)
                            return 2;
                        else if (Vchar_sg == Vchar_s)
                            return 1;
                    }
                    else if (Vint_sg < Vint_s)
                        return 2;

                }

            }

            return state;

        }

        /// <summary>
        /// 获取当前软件版本 可能是第四位
        /// </summary>
        /// <returns>前面</returns>
        public string sGetVersionPre(string sVer)
        {
            // Searches backward for a 'V' that is neither the last character nor followed by '_',
            // and returns the text through that 'V'. For example, "APP_01V12_B" gives "APP_01V".
            if (sVer == "")
                return "";
            string preVer = "";
            int stag=0;
            // Index 0 is never examined. If no qualifying 'V' is found, stag stays 0 and only the
            // first character is returned.
            for (int i = sVer.Length - 1; i > 0; i--)
            {
                if (sVer[i].ToString() == "V"&&i!=(sVer.Length-1)&&sVer[i+1].ToString()!="_")
                {
                    stag = i;
                    break;
                }
            }
            preVer = sVer.Substring(0, stag + 1);
            return preVer;
        }

        /// <summary>
        /// 获取项目 获取当前软件版本 只获取前面的第二位和后面
        /// </summary>
        /// <returns>后面 _123L</returns>
        public string sGetVersionMid(string sVer)
        {
            string sMidVer = "";
            string sPrever = sGetVersionPre(sVer);
            int index = sPrever.IndexOf("_");
            // Drops everything through the first '_' plus the final two characters, i.e. the 'V'
            // and the one before it. For example, "APP_XYZ1V12_B" has prefix "APP_XYZ1V" and
            // yields "XYZ". Without '_', index is -1 and only the last two characters are cut.
            sMidVer = sPrever.Substring(index+1, sPrever.Length-index-3);
            return sMidVer;
        }

        /// <summary>
        /// 版本比较
        /// </summary>
        /// <param name="sguVer">要升级文件的版本信息</param>
        /// <param name="AttrVerx">字符串的信息</param>
        /// <returns></returns>
        public int compaAppVer(string sguVer, string AttrVerx)
        {
            //默认的不相同
            int state = 4;

            // Same return codes as the array overload, but only sguVer's prefix is computed.
            // AttrVerx is cut at the same offset and its prefix is not compared, and it must be at
            // least that long or Substring throws.
            string preVer = sGetVersionPre(sguVer);

            //拆分再比较
            int differIndex = preVer.Length;
            string from_sgu=sguVer.Substring(differIndex,sguVer.Length-differIndex);
            string from_AttrVerx = AttrVerx.Substring(differIndex, AttrVerx.Length - differIndex);
            string[] tmpSG = from_sgu.Split('_');
            string[] tmpS = from_AttrVerx.Split('_');
            // Example: "APP_01V12_B" vs "APP_01V12_A" leave "12_B" and "12_A". 12 equals 12, and
            // 'B' (66) > 'A' (65) returns 0. Non-numeric text before '_' makes Convert.ToInt16
            // throw.
            int verVa_before = System.Convert.ToInt16(tmpSG[0]);
            int verVa_back = System.Convert.ToInt16(tmpS[0]);
            if (verVa_before > verVa_back)
                return  0;
            else if (verVa_before == verVa_back)
            {
                int Vchar_sg = tmpSG[1][0];
                int Vchar_s = tmpS[1][0];
                if (Vchar_sg > Vchar_s)
                    return 0;
                else if (Vchar_sg < Vchar_s)
                    return 2;
                else if (Vchar_sg == Vchar_s)
                    return 1;
            }
            else if (verVa_before  < verVa_back)
                return 2;

            return state;

        }

       /// <summary>
        /// 获取匹配的软件版本号
        /// </summary>
        /// <param name="sguVer">文件里面获取的</param>
        /// <param name="AttrVer">代码常量里面的</param>
        /// <returns></returns>
        public string getVer(string sguVer, string[] AttrVer)
        {
            // Returns the first entry whose sGetVersionPre prefix equals sguVer's, or "" when none
            // does.
            string s_Ver = "";
                string sgPrefix = sGetVersionPre(sguVer);
                string strPrefix;
                foreach (string s1 in AttrVer)
                {
                   // An empty entry or "nullempt" ends the search, so entries after it are never
                   // examined.
                   if(s1==""||s1=="nullempt")
                    {
                        break;
                    }
                    strPrefix = sGetVersionPre(s1);

                    if (sgPrefix == strPrefix)
                    {
                        s_Ver = s1;
                        break;
                    }

                }
               
            return s_Ver;
        }
        /// <summary>
        /// 比较
        /// </summary>
        /// <param name="souVer"></param>
        /// <param name="desVer"></param>
        /// <returns></returns>
        public int checkAppVer(byte[] souVer, byte[] desVer)
        {
            //默认目标和产品不一致
            int state = 4;
            // Both buffers are decoded as UTF-8. Only the destination is cut at its first '\0', so
            // the source must not carry trailing NULs to match.
            Encoding ecod = Encoding.GetEncoding("utf-8");

            //转换格式
            string sousVer = ecod.GetString(souVer);
            string dessVer = ecod.GetString(desVer);
            
            //去掉\0
            string desVL = dessVer.Split('\0')[0];
            
            //比较
            if (sousVer == "unknow")
                return state;
            // Returns 1 on an exact match and 4 otherwise; a source of "unknow" always yields 4.
            if (sousVer == desVL)
                return 1;
                
            return state;
        }
        
        /// <summary>
        /// 得到所有SECTION的信息
        /// </summary>
        /// <returns></returns>
        private List<section> getAllSection()
        {
            //返回section分布情况
            List<section> ListSection = new List<section>();

            //Module分布情况
            List<section> ListModule = new List<section>();
            

            // i1 mirrors the foreach position, so each recorded ssLocation is an index into
            // sTxtlines. Any line containing '[', even a KEY=VALUE line, is recorded as a section.
            int i1 = 0;
            //分段存储
            foreach (string s2 in sTxtlines)
            {
                //检测每一个段开头
                if (s2.Contains("["))
                {
                    // MODU headers go into both lists; the local lists shadow the static fields of
                    // the same names.
                    if (s2.Contains("[MODU"))
                    {
                        section sModule = new section();
                        sModule.ssectionName = s2;
                        sModule.ssLocation = i1;
                        ListModule.Add(sModule);
                    }
                    section tmpsection = new section();
                    tmpsection.ssectionName = s2;
                    tmpsection.ssLocation = i1;
                    ListSection.Add(tmpsection);
                }
                i1++;
            }
            // Publishing the module list here is what makes ListModule valid for GetAttr's module
            // loop.
            ClassSguAnaly.ListModule = ListModule;
            return ListSection;
        }

        /// <summary>
        /// 获取模组的数量
        /// </summary>
        /// <param name="list1"></param>
        /// <returns></returns>
        private int getNum(List<section> list1)
        {
            int idex = 0;
            foreach (section s1 in list1)
            {
                // Counts comma-separated names, e.g. "[MODU1,2,3]" adds 3, matching the number of
                // modules GetAttr creates for that header.
                idex += s1.ssectionName.Split(',').Length;
            }
            return idex;
        }

        /// <summary>
        /// 获取PCB下的SECTION
        /// </summary>
        /// <returns></returns>
        private List<section> getPcbSetion()
        {
            List<section> ListPcb = new List<section>();
            foreach (section s in ListSection)
            {
                // The test is for "MODU" without a bracket, so the first section name containing
                // that text ends the device-level PCB list.
                if (s.ssectionName.Contains("MODU"))
                    return ListPcb;
                if (s.ssectionName.Contains("[PCB"))
                    ListPcb.Add(s);
            }
            return ListPcb;
        }

        /// <summary>
        /// 获取模组下的Pcb的Section
        /// </summary>
        /// <param name="sModu"></param>
        /// <returns></returns>
        private List<section> getModuPcb(section sModu)
        {
            List<section> ListPcb = new List<section>();
            // Collects "[PCB" lines from just after the MODU header up to the next "[MODU" line;
            // the last module runs to the end of the file.
            for (int i = sModu.ssLocation + 1; i < sTxtlines.Length; i++)
            {
                if (sTxtlines[i].Contains("[MODU"))
                    return ListPcb;
                if (sTxtlines[i].Contains("[PCB"))
                {
                    section tmp = new section();
                    tmp.ssLocation = i;
                    tmp.ssectionName = sTxtlines[i];
                    ListPcb.Add(tmp);
                }

            }
            return ListPcb;
        }

        /// <summary>
        /// 获取PCB下的MCU
        /// </summary>
        /// <param name="spcb"></param>
        /// <returns></returns>
        private List<section> getPcbMcu(section spcb)
        {
            List<section> ListMcu = new List<section>();
            // Only a following "[PCB" line ends the MCU list, so the last PCB in the file collects
            // every later "[MCU" line.
            for (int i = spcb.ssLocation + 1; i < sTxtlines.Length; i++)
            {
                if (sTxtlines[i].Contains("[PCB"))
                    return ListMcu;
                if (sTxtlines[i].Contains("[MCU"))
                {
                    section tmp = new section();
                    tmp.ssLocation = i;
                    tmp.ssectionName = sTxtlines[i];
                    ListMcu.Add(tmp);
                }
            }
            return ListMcu;
        }
        #endregion
    }
}
