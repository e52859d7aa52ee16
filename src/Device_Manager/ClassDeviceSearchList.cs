/*
 * Holds the data model for device search and protocol description, and parses a protocol XML file
 * into point descriptions. ClassDeviceSearchList owns a fixed array of channels, and each channel
 * has its own list of devices. The attribute classes hold identity and protocol versions, with
 * ClassXmlProtol slots for parsed protocols. InitialProtol reads the root's children in two
 * passes: the first builds pntList from device elements through getPoint and collects password
 * pairs, and the second builds a ClassSOE from soe elements, which needs the finished pntList.
 * getPoint looks up enumeration and bitenumeration tables among the same root children by point
 * id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;

namespace Device_Manager
{
    public class ClassDeviceSearchList
    {
        public ClassChannel[] arrayDevCh;
        public int iSearchMode = 0;
        public ClassIapCfgInfo objIapCfgInfo = new ClassIapCfgInfo();
        public bool bisEnable = true;
        /// <summary>
        /// Creates iChNum channels up front so every slot holds a ready ClassChannel rather than
        /// null; 0 gives an empty array, and a negative count makes the array allocation throw
        /// OverflowException.
        /// </summary>
        public ClassDeviceSearchList(int iChNum)
		{
            arrayDevCh = new ClassChannel[iChNum];
            for (int i = 0; i < arrayDevCh.Length; i++)
			{
                arrayDevCh[i] = new ClassChannel();
			}
		}
    }
    public class ClassChannel
    {
        public int iChannelId = 0;
        public int iChType = 0;
        public int iCommCycle = 1000;
        public string strChannelName = "";
		
        public int iChDevNum = 0;
        public int iStartAddr = -1;
        public int iEndAddr = -1;
        public bool isEnable = true;
        /// <summary>
        /// Each channel gets its own empty list, so devices added to one channel never show up in
        /// another.
        /// </summary>
        public List<ClassDeviceInfo> DeviceInfoList = new List<ClassDeviceInfo>();

    }
    public class ClassDeviceInfo
    {
        public ClassDeviceInfo(int iprotolType)
        {

        }
        /// <summary>
        /// Only these four fields are set; strSubAddrExp and strPareIndexExp stay null, isEnable
        /// stays true and iDistribDevAddr stays -1.
        /// </summary>
        public ClassDeviceInfo(string strSn, string strDevType, int iAddr, int ishowType)
        {
            strDeviceSn = strSn;
            strDeviceType = strDevType;
            iDeviceAddr = iAddr;
            iDevShowType = ishowType;

        }
        public string strDeviceSn;
        public string strDeviceType;
        public int iDeviceAddr;
        public string strSubAddrExp;
        public string strPareIndexExp;
        public bool isEnable = true;
        public int iDevShowType = -1;
	
        public int iDistribDevAddr = -1;
    }
    public class ClassIapCfgInfo
    {
        public bool isAllowAdjustBaud = true;
        public int iBaudRate = 57600;
        public int iLogMode = 1;
        public int ireSentPackNum = 10;
        public int iBroadcastInterval = 300;
    }


    public class ClassShowDevInfo
    {
        /// <summary>
        /// Field initializers run before this body, so iProtocolType ends up -1, not the 0 on its
        /// declaration.
        /// </summary>
        public ClassShowDevInfo()
        {
            iProtocolType = -1;
        }
        public ClassAttributeProtocol objAttributeProtol = null;
        public ClassXmlProtol objXmlProtol = null;
        public int iProtocolType = 0;
    }

    public class ClassAttributeProtocol
    {
        /// <summary>
        /// Replaces the null initializers, so a new instance always has both parts present; the
        /// protocol slots inside them still start null.
        /// </summary>
        public ClassAttributeProtocol()
        {
            objApp = new CAppAttribute();
            objMaintain = new CMaintainAttribute();
        }
        public CAppAttribute objApp = null;
        public CMaintainAttribute objMaintain = null;
    }
    public class CAppAttribute
    {
        public ClassXmlProtol objAPPProtol = null;
        public string strDevAttributeProtolNo = string.Empty;
        public string strDevAttributeProtolVersion = string.Empty;
        public int iProtolAddrNumber = 0;
        public string strDevSn = string.Empty;
        public string strDevTypeNumber = string.Empty;
        public string strDevType = string.Empty;
        public string strDevVersion = string.Empty;
        public string strAppProtolNo = string.Empty;
        public string strAppProtolVersion = string.Empty;
        public string strMAC1 = string.Empty;
        public string strMAC2 = string.Empty;
 

    }
    public class CMaintainAttribute
    {
        public ClassXmlProtol objIAPProtol = null; //IAP协议
        public ClassXmlProtol objIACProtol = null; //IAC协议
        public ClassXmlProtol objIADProtol = null; //IAD协议
        public ClassXmlProtol objIATProtol = null; //IAT协议
        public int iMaintainProtolNumber = 0;
        public string strIAPProtolNo = string.Empty;
        public string strIAPProtolVersion = string.Empty;
        public string strIACProtolNo = string.Empty;
        public string strIACProtolVersion = string.Empty;
        public string strIADProtolNo = string.Empty;
        public string strIADProtolVersion = string.Empty;
        public string strIATProtolNo = string.Empty;
        public string strIATProtolVersion = string.Empty;
        public int iFirmwareVersionNumber = 0;
        public string strMCUFirmwareVersionNumber1 = string.Empty;
        public string strMCUFirmwareVersionNumber2 = string.Empty;
        public string strMCUFirmwareVersionNumber3 = string.Empty;
        public string strMCUFirmwareVersionNumber4 = string.Empty;
        public string strMCUFirmwareVersionNumber5 = string.Empty;
        public string strMCUFirmwareVersionNumber6 = string.Empty;
        public string strMCUFirmwareVersionNumber7 = string.Empty;
        public string strMCUFirmwareVersionNumber8 = string.Empty;

    }
    public class ClassXmlProtol
    {
        /// <summary>
        /// Returns -8 when the file does not exist, -9 as soon as a device element has no child
        /// elements, and 0 otherwise; XML that fails to load, or a missing required attribute,
        /// throws instead of returning a code. Points are appended to pntList, which is not cleared
        /// first.
        /// </summary>
        private int InitialProtol(string strXmlPath)
        {
            if (!System.IO.File.Exists(strXmlPath))
                return -8;
            XmlDocument objXmlDoc = new XmlDocument();
            objXmlDoc.Load(strXmlPath);
            // SelectNodes("*") yields only element children, so text and comments under the root
            // are skipped and the foreach cast to XmlElement holds.
            XmlNodeList nodeList = objXmlDoc.DocumentElement.SelectNodes("*");
            foreach (XmlElement eleDevice in nodeList)
            {
                // Tag names are compared lower-cased, so Device or DEVICE also match; enumeration
                // elements are ignored in this pass and read by getPoint instead.
                if (eleDevice.Name.ToLower() == "device")
                {
                    XmlNodeList nodeSecondList = eleDevice.SelectNodes("*");
                    if (nodeSecondList.Count <= 0)
                        return -9;
                    // i is the point's position inside this device element: getPoint stores it and
                    // increments it through ref, so three children get indices 0, 1 and 2, and the
                    // next device element starts again at 0.
                    int i = 0;
                    foreach (XmlElement eleDeviceChild in nodeSecondList)
                    {
                        pntList.Add(getPoint(nodeList, eleDeviceChild, ref i));
                    }
                }
                else if (eleDevice.Name.ToLower() == "password")
                {
                    // timeinterval is required, because the indexer yields null for a missing
                    // attribute and .Value then throws; an empty value leaves iTimeInterval at -1.
                    if (eleDevice.Attributes["timeinterval"].Value != "")
                         iTimeInterval = Convert .ToInt32 ( eleDevice.Attributes["timeinterval"].Value);
                    XmlNodeList nodeSecondList = eleDevice.SelectNodes("*");
                    if (nodeSecondList.Count > 0)
                    {
                        // One row per child, with column 0 from addr and column 1 from var; with
                        // no children strsPassWord keeps its previous value.
                        strsPassWord = new string[nodeSecondList.Count, 2];
                        int i = 0;
                        foreach (XmlElement eleDeviceChild in nodeSecondList)
                        {
                            strsPassWord[i,0] = eleDeviceChild.Attributes["addr"].Value;
                            strsPassWord[i,1] = eleDeviceChild.Attributes["var"].Value;
                            i++;
                        }
                    }
                }
 
            }

            // A second pass over the same nodes, so soe elements are handled after every device
            // element, wherever they sit in the file.
            foreach (XmlElement eleDevice in nodeList)
            {
                if (eleDevice.Name.ToLower() == "soe")
                {
                    // Without points there is nothing to resolve ids against, so the whole pass
                    // stops and objSoe stays as it was.
                    if (pntList.Count <= 0)
                        break;
                    string strEnable = "";
                    string strIds = "";
                    bool bisrepeat = false;
                    int ispecifiedNo = -1;
                    // specifiedid is optional: when it is absent ispecifiedNo stays -1, and when
                    // it is present but not a number TryParse sets it to 0.
                    if (eleDevice.HasAttribute("specifiedid") )
                    {
                        string strispecifiedid = eleDevice.Attributes["specifiedid"].Value;
                        Int32.TryParse(strispecifiedid, out ispecifiedNo);
                    }
                    strEnable = eleDevice.Attributes["enable"].Value.ToLower();
                    if (eleDevice.Attributes["repeat"].Value.ToLower() == "true")
                        bisrepeat = true;
                     strIds = eleDevice.Attributes["idsexp"].Value.ToLower();
                     // Each soe element replaces objSoe, so only the last one in the file remains;
                     // InitialAPnt must run after construction to turn point ids into list
                     // positions.
                     objSoe = new ClassSOE(bisrepeat, ispecifiedNo, strEnable, strIds, pntList);
                     objSoe.InitialAPnt();
                }
           }
            return 0;
        }

        /// <summary>
        /// Builds one CPointExp from a point element. id, name, cof, type, datatype, unit and
        /// datalen are read directly and throw if missing, while the other attributes fall back to
        /// defaults. Numbers are converted at the end, so a non-numeric id, addr, datalen, cof,
        /// abserror or relerror throws FormatException.
        /// </summary>
        private CPointExp getPoint(XmlNodeList nodsFirst, XmlElement elnodsSecond, ref int ipntIndex)
        {
            CPointExp objPntExp = new CPointExp();
            string strPntId = elnodsSecond.Attributes["id"].Value;

            string strPntName = elnodsSecond.Attributes["name"].Value;
            string strCoefficient = elnodsSecond.Attributes["cof"].Value;
            // An empty cof becomes 1, so the coefficient defaults to a factor of 1 instead of
            // failing conversion.
            strCoefficient = strCoefficient == "" ? "1" : strCoefficient;
            string strPntAddress = "1";
            if (elnodsSecond.HasAttribute("addr"))
                strPntAddress = elnodsSecond.Attributes["addr"].Value;
            string strPntType = elnodsSecond.Attributes["type"].Value;
            string strDataType = elnodsSecond.Attributes["datatype"].Value.ToLower ();
            string strUnit = elnodsSecond.Attributes["unit"].Value;
            string strRemark = "";
            if (elnodsSecond.HasAttribute("remark"))
                strRemark = elnodsSecond.Attributes["remark"].Value;
            string strDataLength = elnodsSecond.Attributes["datalen"].Value;
            string strSysRemark = "dec";
            // A blank or whitespace-only sysremark also falls back to dec, and a value that is set
            // is stored trimmed.
            if (elnodsSecond.HasAttribute("sysremark") && elnodsSecond.Attributes["sysremark"].Value.Trim().Length != 0)
                strSysRemark = elnodsSecond.Attributes["sysremark"].Value.Trim();
            string strstrCatagory = "";
            if (elnodsSecond.HasAttribute("category"))
                strstrCatagory = elnodsSecond.Attributes["category"].Value;
            string strEnable = "";
            if (elnodsSecond.HasAttribute("enable"))
                strEnable = elnodsSecond.Attributes["enable"].Value;
            string strWriteData = "";
            if (elnodsSecond.HasAttribute("data"))
                strWriteData = elnodsSecond.Attributes["data"].Value;
            string strMaxValue ="";
            if (elnodsSecond.HasAttribute("maxvar"))
                strMaxValue = elnodsSecond.Attributes["maxvar"].Value;
            string strMinValue = "";
            if (elnodsSecond.HasAttribute("minvar"))
                strMinValue = elnodsSecond.Attributes["minvar"].Value;

            // -1 is stored for either error limit when its attribute is absent.
            string strstrAbsoluteError = "-1";
            string strstrRelativeError = "-1";
            if (elnodsSecond.HasAttribute("abserror"))
                strstrAbsoluteError = elnodsSecond.Attributes["abserror"].Value;
            if (elnodsSecond.HasAttribute("relerror"))
                strstrRelativeError = elnodsSecond.Attributes["relerror"].Value;
            string strstrCurveNumber = "0";
            if (elnodsSecond.HasAttribute("curvenumber"))
                strstrCurveNumber = elnodsSecond.Attributes["curvenumber"].Value;
            string strstrfilter = "";
            if (elnodsSecond.HasAttribute("filterstring"))
                strstrfilter = elnodsSecond.Attributes["filterstring"].Value;

            // Post-increment: this point takes the current index and the caller's counter advances
            // by one.
            objPntExp.iPointIndex = ipntIndex++;
            objPntExp.iPointId = Convert.ToInt32(strPntId);
            objPntExp.iAddress = Convert.ToInt32(strPntAddress);
            objPntExp.strPointName = strPntName;
            objPntExp.fCoefficient = Convert.ToDouble(strCoefficient);
            objPntExp.strData = strWriteData;
            objPntExp.iDataLength = Convert.ToInt32(strDataLength);
            objPntExp.strPointType = strPntType;
            objPntExp.strMaxmumValue = strMaxValue;
            objPntExp.strMinmumValue = strMinValue;
            objPntExp.strDataType = strDataType;
            objPntExp.strUnit = strUnit;
            objPntExp.strRemark = strRemark;
            objPntExp.strSysRemark = strSysRemark;
            objPntExp.strCategory = strstrCatagory;
            objPntExp.strEnable = strEnable;
            objPntExp.strCurveNumber = strstrCurveNumber;
            objPntExp.IATdAbsoluteError = Convert.ToDouble(strstrAbsoluteError);
            objPntExp.IATdRelativeError = Convert.ToDouble(strstrRelativeError);
            objPntExp.strFilter = strstrfilter;
            // Scans every root child for tables whose id equals this point's id as text, so
            // id="01" does not match a table with id="1"; a later matching table overwrites an
            // earlier one.
            foreach (XmlElement eleDevice in nodsFirst)
            {
                if (eleDevice.Name.ToLower() == "enumeration")
                {
                    if (strPntId == eleDevice.Attributes["id"].Value)
                    {
                        XmlNodeList nodelist = eleDevice.SelectNodes("*");
                        // One row per child: column 0 is its inner text and column 1 its var
                        // attribute.
                        objPntExp.strArrayWord = new string[nodelist.Count, 2];
                        int iq = 0;
                        foreach (XmlElement eleDeviceChild in nodelist)
                        {
                            objPntExp.strArrayWord[iq, 0] = eleDeviceChild.InnerText;
                            objPntExp.strArrayWord[iq, 1] = eleDeviceChild.Attributes["var"].Value;
                            iq++;
                        }
                    }
                }
                else if (eleDevice.Name.ToLower() == "bitenumeration")
                {
                    
                    if (strPntId == eleDevice.Attributes["id"].Value)
                    {
                        XmlNodeList nodelist = eleDevice.SelectNodes("*");
                        int iIndex = 0;
                        // strDataType was lower-cased above; any datatype containing 32, such as
                        // uint32, gets 32 bit rows, and all others get 16.
                        if ( strDataType.Contains ("32"))
                        {
                            objPntExp.strArrayBit = new string[32, 3];
                        }
                        else
                        {
                            objPntExp.strArrayBit = new string[16, 3];
                        }                              
                        foreach (XmlElement eleDeviceChild in nodelist)
                        {
                            // Rows are indexed by the bit attribute, not by order, so bit="5"
                            // fills row 5. Bits that are not listed stay null, and a bit at or
                            // beyond the row count throws IndexOutOfRangeException.
                            iIndex =  Convert.ToInt32(eleDeviceChild.Attributes["bit"].Value);
                            objPntExp.strArrayBit[iIndex, 0] = eleDeviceChild.InnerText;
                            objPntExp.strArrayBit[iIndex, 1] = eleDeviceChild.Attributes["var0"].Value;
                            objPntExp.strArrayBit[iIndex, 2] = eleDeviceChild.Attributes["var1"].Value;
                        }
                    }
                }
            }
            return objPntExp;
        }

        /// <summary>
        /// Output of InitialProtol; the same list instance is handed to ClassSOE, which resolves
        /// ids against it.
        /// </summary>
        public List<CPointExp> pntList = new List<CPointExp>();
        public string[,] strsPassWord = null;
        public int iTimeInterval = -1;
        public string[,] strsIADCfg = null;
        public int iIADMinTimeInterval=1;
        public string strIADTimeUnit = "ms";
        public ClassSOE objSoe = null;

        
    }

    public class ClassSOE
    {
        /// <summary>
        /// Only stores the arguments; the specified id goes to ispId, and ispecifiedNo stays -1
        /// until InitialAPnt resolves it to a position in pntL.
        /// </summary>
        public ClassSOE(bool isrep, int ispeid, string strlogCnd, string strIds, List<CPointExp> pntL)
        {
            ispId = ispeid;
            isrepeat = isrep;
            strLogCondition = strlogCnd;
            strId = strIds;
            pntList = pntL;
        }
        public bool isrepeat = false;
        public int ispecifiedNo = -1;
        public string strLogCondition = "";
        public List<int> ipntNoList = null;
        public string strOldData = "nullempty";
        private string strId="";
        private List<CPointExp> pntList = null;
        private int ispId = -1;
        /// <summary>
        /// Translates point ids into positions in pntList. Example: with points of ids 10, 20 and
        /// 30 and idsexp "30 10 99", ipntNoList becomes [2, 0], with 99 dropped for lack of a
        /// match; a specified id of 20 sets ispecifiedNo to 1.
        /// </summary>
        public void InitialAPnt()
        {
            // With an empty id expression ipntNoList stays null, not an empty list.
            if (strId != "")
            {
                // Ids are separated by spaces, and repeated spaces are ignored; a non-numeric
                // token makes Convert.ToInt32 throw.
                string[] sIds = strId.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                ipntNoList = new List<int>();
                foreach (string strs in sIds)
                {
                    for (int i = 0; i < pntList.Count; i++)
                    {
                        if (Convert.ToInt32(strs) == pntList[i].iPointId)
                        {
                            ipntNoList.Add(i);
                            // Only the first point with a given id is taken, and an id repeated in
                            // the expression adds the same position twice.
                            break;
                       }
                    }
                }               
            } 
            // Runs after the id list, so the early return cannot skip that work; if no point has
            // ispId, ispecifiedNo stays -1.
            for (int i = 0; i < pntList.Count; i++)
            {
                if (ispId == pntList[i].iPointId)
                {
                    ispecifiedNo = i;
                    return;
                }
            }
        }


     }

    public class ClassIACPoint
    {
        public ClassIACPoint()
        {
        }

        public string strPointName;

        public List<CPointExp> pntList = new List<CPointExp>();

    }

    public class ClassIATPoint
    {
        public ClassIATPoint()
        {
        }

        public string strPointName;
        public bool isbCalibration = false;
        public List<CPointExp> pntList = new List<CPointExp>();



    }
    /// <summary>
    /// One parsed point. iPointIndex is its position within its own device element, not within
    /// pntList as a whole; strArrayWord and strArrayBit stay null unless a matching enumeration or
    /// bitenumeration table exists.
    /// </summary>
    public class CPointExp
    {
        public int iPointIndex;
        public int iPointId;
        public int iAddress;
        public string strPointName;
        public string strData;
        public string strDataType;
        public int iDataLength;
        public string strPointType;
        public double fCoefficient;
        public string strMaxmumValue;
        public string strMinmumValue;
        public string strUnit;
        public string strRemark;
        public string strSysRemark;
        public string strCategory;
        public string strEnable;
        public string[,] strArrayBit;
        public string[,] strArrayWord;
        public string IATstrMeasuredValue = null;
        public double IATdAbsoluteError;
        public double IATdRelativeError;
        public string strCurveNumber;
	    public string strFilter;
        public bool isEnable = true;
    }
    public class CDataWriteFlag 
    {
        public int iPageNo;
        public int iPntNo;
        public int iGridRowNo;
        public int iGridColNo;
        public string strChangedValue;
        public string strChangingValue;
    }
    //chHis节点
    public class HisExp
    {
        public List<ChHisExp> listCh = new List<ChHisExp>();
    }
    //chid节点
    public class ChHisExp
    {
        public int iGChId = 0;
        public List<DevHisExp> listDev = new List<DevHisExp>();
    }
    //devserial节点
    public class DevHisExp
    {
        public int iGDevId = 0;
        public int iCurrentPoint = 0;
        public List<string[]> listPnts = new List<string[]>();
    }
    public class MainScreenConfig
    {
        public MainScreenConfig()
        {
        
        }
        public string strScreenName = "";
        public string strScreenCaption = "";
        public string strProtolType = "";
        public bool isVisible = true;
    }
}
