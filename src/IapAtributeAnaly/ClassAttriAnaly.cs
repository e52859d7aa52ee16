/*
 * Decodes a fixed binary device-attribute record into a two-dimensional string array and copies
 * such arrays into DataTable rows held by a classGroupTab instance. getDevAttr starts at a buffer
 * offset and fills row 0 of the caller's array in field order. It reads big-endian 16-bit counts,
 * word-swapped 32-bit values shown as eight hex digits, zero-padded UTF-8 text and MAC bytes. A
 * field gets the placeholder "nullempt" when its bytes are all 0xFF (numbers) or all zero (text
 * and MACs). struDeviceAttrInfo expects exactly that column order and appends one row to
 * dtabeAttrInfo, while struLoggerSubAttrInfo expects the same fields shifted five columns right
 * behind identifier columns and rebuilds dtabeSubAttrInfo.
 */
using System;
using System.Data;
using System.Text;

namespace IapAtributeAnaly
{
    /// <summary>
    /// Holds the two output tables in classgroupTab and exposes getDevAttr as the public decoder;
    /// the two row builders are private.
    /// </summary>
    public class ClassAttriAnaly
    {
        string spath = "";
        /// <summary>
        /// Each instance creates its own classGroupTab, so the tables are not shared between
        /// ClassAttriAnaly objects.
        /// </summary>
        classGroupTab classgroupTab = new classGroupTab();
        int iAttrLen = 29;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="path"></param>
        public ClassAttriAnaly(string path)
        {
            // Only stores the path; the tables come from the classgroupTab field initializer, so
            // no other setup is needed before decoding.
            spath = path;
        }

        /// <summary>
        /// 获取设备属性解析信息
        /// </summary>
        /// <param name="buf"></param>
        /// <param name="i"></param>
        /// <returns></returns>
        public bool getDevAttr(Byte[] buf, ref string[,] str, int i)
        {
            // Decodes one record starting at buf[i] into row 0 of str: columns 0-20 hold the fixed
            // fields and columns from 21 on hold the firmware entries. The caller supplies str and
            // must size it for at least 21 columns plus one per firmware entry. Byte ranges 76-83
            // and 130-161 relative to i are skipped.
            try
            {
                uint uival = Convert.ToUInt32(0);
                string strHex = string.Empty;
                // Every field goes into row 0 and this index never changes, so any other rows of
                // str are left untouched.
                int iRow = 0;
                Byte[] bvs;
                string strTmp = string.Empty;

                //0-3其他应用协议类型
                if (buf[i + 2] == 255 && buf[i + 3] == 255 && buf[i] == 255 && buf[i + 1] == 255)
                {
                    // Only all four bytes 0xFF count as absent; any other pattern, including all
                    // zero, is formatted as a number.
                    str[iRow, 0] = "nullempt";
                }
                else
                {
                    // Four-byte fields store their second 16-bit word as the high half, each word
                    // big-endian, so bytes 12 34 56 78 at i..i+3 give 0x56781234 and the text
                    // "56781234", while 00 01 00 00 gives "00000001". The largest sum is
                    // 0xFFFFFFFF, so the uint arithmetic cannot overflow.
                    uival = Convert.ToUInt32(buf[i + 2] * 65536u * 256u + buf[i + 3] * 65536u + buf[i] * 256u + buf[i + 1]);
                    strHex = getHexString(uival, 8);
                    str[iRow, 0] = strHex.Trim();
                }

                //4-7通讯规约编号
                if (buf[i + 6] == 255 && buf[i + 7] == 255 && buf[i + 4] == 255 && buf[i + 5] == 255)
                {
                    str[iRow, 1] = "nullempt";
                }
                else
                {
                    // Same layout as the first field: the word at i+6 is the high half and the
                    // word at i+4 the low half.
                    uival = Convert.ToUInt32(buf[i + 6] * 65536u * 256u + buf[i + 7] * 65536u + buf[i + 4] * 256u + buf[i + 5]);
                    strHex = getHexString(uival, 8);
                    str[iRow, 1] = strHex.Trim();
                }

                //8-9协议入网地址个数
                if (buf[i + 8] == 255 && buf[i + 9] == 255)
                {
                    str[iRow, 2] = "nullempt";
                }
                else
                {
                    // Two-byte counts are plain big-endian and written in decimal, e.g. 01 02
                    // gives 258; only FF FF means absent, so 0 is a real value.
                    uival = Convert.ToUInt32(buf[i + 8] * 256 + buf[i + 9]);
                    str[iRow, 2] = uival.ToString();
                }

                //10-29设备序列号
                if (buf[i + 10] == 0 && buf[i + 11] == 0 && buf[i + 12] == 0 && buf[i + 13] == 0 && buf[i + 14] == 0 && buf[i + 15] == 0 && buf[i + 16] == 0 && buf[i + 17] == 0 && buf[i + 18] == 0 && buf[i + 19] == 0 && buf[i + 20] == 0 && buf[i + 21] == 0 && buf[i + 22] == 0 && buf[i + 23] == 0 && buf[i + 24] == 0 && buf[i + 25] == 0 && buf[i + 26] == 0 && buf[i + 27] == 0 && buf[i + 28] == 0 && buf[i + 29] == 0)
                {
                    // All twenty bytes must be zero for the placeholder; a single nonzero byte
                    // makes the whole slot decode as text.
                    str[iRow, 3] = "nullempt";
                }
                else
                {
                    bvs = new Byte[20];
                    // Text fields are fixed-width slots, so all 20 bytes from i+10 are copied
                    // regardless of where the text ends.
                    Array.Copy(buf, 10 + i, bvs, 0, 20);

                    // UTF-8 decoding replaces an invalid sequence, such as a multi-byte character
                    // cut off at the slot end, instead of throwing.
                    Encoding encode = Encoding.GetEncoding("utf-8");
                    strTmp = encode.GetString(bvs);
                    // Trim('\0') strips zero padding from both ends before the whitespace trim, so
                    // "AB\0\0" becomes "AB"; a NUL inside the text is kept.
                    str[iRow, 3] = strTmp.Trim('\0').Trim();
                }

                //30-31设备类型编号
                if (buf[i + 30] == 255 && buf[i + 31] == 255)
                {
                    str[iRow, 4] = "nullempt";
                }
                else
                {
                    // Device type number follows the same big-endian decimal rule and is stored as
                    // text even though it is numeric.
                    uival = Convert.ToUInt32(buf[i + 30] * 256 + buf[i + 31]);
                    str[iRow, 4] = uival.ToString();
                }

                //32-47设备类型名称
                if (buf[i + 32] == 0 && buf[i + 33] == 0 && buf[i + 34] == 0 && buf[i + 35] == 0 && buf[i + 36] == 0 && buf[i + 37] == 0 && buf[i + 38] == 0 && buf[i + 39] == 0 && buf[i + 40] == 0 && buf[i + 41] == 0 && buf[i + 42] == 0 && buf[i + 43] == 0 && buf[i + 44] == 0 && buf[i + 45] == 0 && buf[i + 46] == 0 && buf[i + 47] == 0)
                {
                    str[iRow, 5] = "nullempt";
                }
                else
                {
                    // Device type name is a 16-byte slot at i+32, decoded and trimmed like the
                    // serial number.
                    bvs = new Byte[16];
                    Array.Copy(buf, 32 + i, bvs, 0, 16);
                    strTmp = System.Text.Encoding.GetEncoding("utf-8").GetString(bvs);
                    str[iRow, 5] = strTmp.Trim('\0').Trim();
                }

                //48-67硬件版本信息
                if (buf[i + 48] == 0 && buf[i + 49] == 0 && buf[i + 50] == 0 && buf[i + 51] == 0 && buf[i + 52] == 0 && buf[i + 53] == 0 && buf[i + 54] == 0 && buf[i + 55] == 0 && buf[i + 56] == 0 && buf[i + 57] == 0 && buf[i + 58] == 0 && buf[i + 59] == 0 && buf[i + 60] == 0 && buf[i + 61] == 0 && buf[i + 62] == 0 && buf[i + 63] == 0 && buf[i + 64] == 0 && buf[i + 65] == 0 && buf[i + 66] == 0 && buf[i + 67] == 0)
                {
                    str[iRow, 6] = "nullempt";
                }
                else
                {
                    bvs = new Byte[20];
                    // Hardware version is a 20-byte slot at i+48 handled the same way as the other
                    // text slots.
                    Array.Copy(buf, 48+ i, bvs, 0, 20);
                    strTmp = System.Text.Encoding.GetEncoding("utf-8").GetString(bvs);
                    str[iRow, 6] = strTmp.Trim('\0').Trim();
                }

                //68-71应用协议编号
                if (buf[i + 70] == 255 && buf[i + 71] == 255 && buf[i + 68] == 255 && buf[i + 69] == 255)
                {
                    str[iRow, 7] = "nullempt";
                }
                else
                {
                    // Another word-swapped four-byte value, here with the high word at i+70 and
                    // the low word at i+68.
                    uival = Convert.ToUInt32(buf[i + 70] * 65536u * 256u + buf[i + 71] * 65536u + buf[i + 68] * 256u + buf[i + 69]);
                    strHex = getHexString(uival, 8);
                    str[iRow, 7] = strHex.Trim();
                }

                //72-75应用协议版本
                if (buf[i + 74] == 255 && buf[i + 75] == 255 && buf[i + 72] == 255 && buf[i + 73] == 255)
                {
                    str[iRow, 8] = "nullempt";
                }
                else
                {
                    uival = Convert.ToUInt32(buf[i + 74] * 65536u * 256u + buf[i + 75] * 65536u + buf[i + 72] * 256u + buf[i + 73]);
                    strHex = getHexString(uival, 8);
                    str[iRow, 8] = strHex.Trim();
                }

                //76-83保留
                //84-89MAC1
                if (buf[i + 84] == 0 && buf[i + 85] == 0 && buf[i + 86] == 0 && buf[i + 87] == 0 && buf[i + 88] == 0 && buf[i + 89] == 0)
                {
                    str[iRow, 9] = "nullempt";
                }
                else
                {
                    bvs = new Byte[6];
                    Array.Copy(buf, 84 + i, bvs, 0, 6);
                    // BitConverter.ToString writes each byte as two uppercase hex digits joined by
                    // hyphens, e.g. 00 1A 2B 3C 4D 5E becomes "00-1A-2B-3C-4D-5E".
                    strTmp = BitConverter.ToString(bvs);
                    str[iRow, 9] = strTmp.Trim();
                }

                //90-95MAC2
                if (buf[i + 90] == 0 && buf[i + 91] == 0 && buf[i + 92] == 0 && buf[i + 93] == 0 && buf[i + 94] == 0 && buf[i + 95] == 0)
                {
                    str[iRow, 10] = "nullempt";
                }
                else
                {
                    bvs = new Byte[6];
                    Array.Copy(buf, 90 + i, bvs, 0, 6);
                    strTmp = BitConverter.ToString(bvs);
                    str[iRow, 10] = strTmp.Trim();
                }
                //96-97维护协议编号
                if (buf[i + 96] == 255 && buf[i + 97] == 255)
                {
                    str[iRow, 11] = "nullempt";
                }
                else
                {
                    // Maintenance number is a two-byte decimal field; struDeviceAttrInfo parses it
                    // back into an Int32 column.
                    uival = Convert.ToUInt32(buf[i + 96] * 256 + buf[i + 97]);
                    str[iRow, 11] = uival.ToString();
                }

                //98-101IAP协议编号
                if (buf[i + 100] == 255 && buf[i + 101] == 255 && buf[i + 98] == 255 && buf[i + 99] == 255)
                {
                    str[iRow, 12] = "nullempt";
                }
                else
                {
                    // The four number/version pairs from i+98 to i+129 repeat the word-swapped hex
                    // layout and fill columns 12-19, two consecutive columns per pair.
                    uival = Convert.ToUInt32(buf[i + 100] * 65536u * 256u + buf[i + 101] * 65536u + buf[i + 98] * 256u + buf[i + 99]);
                    strHex = getHexString(uival, 8);
                    str[iRow, 12] = strHex.Trim();
                }

                //102-105IAP协议版本
                if (buf[i + 104] == 255 && buf[i + 105] == 255 && buf[i + 102] == 255 && buf[i + 103] == 255)
                {
                    str[iRow, 13] = "nullempt";
                }
                else
                {
                    uival = Convert.ToUInt32(buf[i + 104] * 65536u * 256u + buf[i + 105] * 65536u + buf[i + 102] * 256u + buf[i + 103]);
                    strHex = getHexString(uival, 8);
                    str[iRow, 13] = strHex.Trim();
                }

                //106-109IAC协议编号
                if (buf[i + 108] == 255 && buf[i + 109] == 255 && buf[i + 106] == 255 && buf[i + 107] == 255)
                {
                    str[iRow, 14] = "nullempt";
                }
                else
                {
                    uival = Convert.ToUInt32(buf[i + 108] * 65536u * 256u + buf[i + 109] * 65536u + buf[i + 106] * 256u + buf[i + 107]);
                    strHex = getHexString(uival, 8);
                    str[iRow, 14] = strHex.Trim();
                }

                //110-113IAC协议版本
                if (buf[i + 112] == 255 && buf[i + 113] == 255 && buf[i + 110] == 255 && buf[i + 111] == 255)
                {
                    str[iRow, 15] = "nullempt";
                }
                else
                {
                    uival = Convert.ToUInt32(buf[i + 112] * 65536u * 256u + buf[i + 113] * 65536u + buf[i + 110] * 256u + buf[i + 111]);
                    strHex = getHexString(uival, 8);
                    str[iRow, 15] = strHex.Trim();
                }

                //114-117IAD协议编号
                if (buf[i + 116] == 255 && buf[i + 117] == 255 && buf[i + 114] == 255 && buf[i + 115] == 255)
                {
                    str[iRow, 16] = "nullempt";
                }
                else
                {
                    uival = Convert.ToUInt32(buf[i + 116] * 65536u * 256u + buf[i + 117] * 65536u + buf[i + 114] * 256u + buf[i + 115]);
                    strHex = getHexString(uival, 8);
                    str[iRow, 16] = strHex.Trim();
                }

                //118-121IAD协议版本
                if (buf[i + 120] == 255 && buf[i + 121] == 255 && buf[i + 118] == 255 && buf[i + 119] == 255)
                {
                    str[iRow, 17] = "nullempt";
                }
                else
                {
                    uival = Convert.ToUInt32(buf[i + 120] * 65536u * 256u + buf[i + 121] * 65536u + buf[i + 118] * 256u + buf[i + 119]);
                    strHex = getHexString(uival, 8);
                    str[iRow, 17] = strHex.Trim();
                }

                //122-125IAT协议编号
                if (buf[i + 124] == 255 && buf[i + 125] == 255 && buf[i + 122] == 255 && buf[i + 123] == 255)
                {
                    str[iRow, 18] = "nullempt";
                }
                else
                {
                    uival = Convert.ToUInt32(buf[i + 124] * 65536u * 256u + buf[i + 125] * 65536u + buf[i + 122] * 256u + buf[i + 123]);
                    strHex = getHexString(uival, 8);
                    str[iRow, 18] = strHex.Trim();
                }

                //126-129IAT协议版本
                if (buf[i + 128] == 255 && buf[i + 129] == 255 && buf[i + 126] == 255 && buf[i + 127] == 255)
                {
                    str[iRow, 19] = "nullempt";
                }
                else
                {
                    uival = Convert.ToUInt32(buf[i + 128] * 65536u * 256u + buf[i + 129] * 65536u + buf[i + 126] * 256u + buf[i + 127]);
                    strHex = getHexString(uival, 8);
                    str[iRow, 19] = strHex.Trim();
                }

                //130-161保留
                //162-163固件版本个数定义
                int iCount = 0;
                // The firmware count decides how many 30-byte entries follow from i+164; FF FF
                // leaves iCount at 0, so no entries are read.
                if (buf[i + 162] == 255 && buf[i + 163] == 255)
                {
                    str[iRow, 20] = "nullempt";
                }
                else
                {
                    uival = Convert.ToUInt32(buf[i + 162] * 256 + buf[i + 163]);
                    str[iRow, 20] = uival.ToString();
                    // iCount can reach 65534 at most, because 0xFFFF is taken as absent.
                    iCount = Convert.ToInt32(uival);
                }

                // k is the output column, starting right after the count column, and j is the byte
                // offset of the current entry, growing by 30 per entry. With a count of 2, entries
                // land in columns 21 and 22 from offsets i+164 and i+194. buf must hold
                // i+164+30*count bytes and str must have 21+count columns, or the index exception
                // is caught below with the earlier entries already written.
                for (int k = 21, i1 = 0, j = 0; i1 < iCount; i1++)
                {
                    // An entry whose 30 bytes are all zero gets the placeholder but still uses up
                    // its column and its slot.
                    if (buf[i + 164 + j] == 0 && buf[i + 165 + j] == 0 && buf[i + 166 + j] == 0 && buf[i + 167 + j] == 0 && buf[i + 168 + j] == 0 && buf[i + 169 + j] == 0 && buf[i + 170 + j] == 0 && buf[i + 171 + j] == 0 && buf[i + 172 + j] == 0 && buf[i + 173 + j] == 0 && buf[i + 174 + j] == 0 && buf[i + 175 + j] == 0 && buf[i + 176 + j] == 0 && buf[i + 177 + j] == 0 && buf[i + 178 + j] == 0 && buf[i + 179 + j] == 0 && buf[i + 180 + j] == 0 && buf[i + 181 + j] == 0 && buf[i + 182 + j] == 0 && buf[i + 183 + j] == 0 && buf[i + 184 + j] == 0 && buf[i + 185 + j] == 0 && buf[i + 186 + j] == 0 && buf[i + 187 + j] == 0 && buf[i + 188 + j] == 0 && buf[i + 189 + j] == 0 && buf[i + 190 + j] == 0 && buf[i + 191 + j] == 0 && buf[i + 192 + j] == 0 && buf[i + 193 + j] == 0)
                    {
                        str[iRow, k] = "nullempt";
                    }
                    else
                    {
                        bvs = new Byte[30];
                        // Each slot is copied whole and trimmed like the other text fields.
                        Array.Copy(buf, i + 164 + j, bvs, 0, 30);
                        strTmp = System.Text.Encoding.GetEncoding("utf-8").GetString(bvs);
                        str[iRow, k] = strTmp.Trim('\0').Trim();
                    }
                    k++;
                    j += 30;
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as an index past the end of buf or str, is logged with its
                // stack trace and turned into a false result; fields written before the failure
                // stay in str.
                iConfig.LOG.LogOut.Error(ex.ToString());
                return false;
            }
            // True means every fixed field and every declared firmware entry was written to row 0.
            return true;
        }
        /// <summary>
        /// Copies row 0 of an array laid out by getDevAttr into a new row appended to
        /// dtabeAttrInfo, so repeated calls accumulate rows. It reads columns 0-28, which covers at
        /// most eight firmware entries. An array with fewer than 29 columns throws
        /// IndexOutOfRangeException, which is not caught here.
        /// </summary>
        private void struDeviceAttrInfo(string[,] str)
        {
            // Columns are addressed by name, so every name below must exist in classGroupTab's
            // schema or the indexer throws ArgumentException.
            DataRow rtAttr = classgroupTab.dtabeAttrInfo.NewRow();
            rtAttr["DevAttributeProtolNo"] = str[0, 0];
            rtAttr["DevAttributeProtolVersion"] = str[0, 1];
            // Only the three Int32 columns turn the placeholder into DBNull; other non-numeric
            // text makes Convert.ToInt32 throw FormatException. String columns keep "nullempt" as
            // literal text.
            rtAttr["ProtolAddrNumber"] = str[0, 2] == "nullempt" ? (object)DBNull.Value : Convert.ToInt32(str[0, 2]);
            rtAttr["DevSn"] = str[0, 3];
            rtAttr["DevTypeNumber"] = str[0, 4];
            rtAttr["DevType"] = str[0, 5];
            rtAttr["DevVersion"] = str[0, 6];
            rtAttr["AppProtolNo"] = str[0, 7];
            rtAttr["AppProtolVersion"] = str[0, 8];
            rtAttr["MAC1"] = str[0, 9];
            rtAttr["MAC2"] = str[0, 10];
            rtAttr["MaintainProtolNo"] = str[0, 11] == "nullempt" ? (object)DBNull.Value : Convert.ToInt32(str[0, 11]);
            rtAttr["IAPProtolNo"] = str[0, 12];
            rtAttr["IAPProtolVersion"] = str[0, 13];
            rtAttr["IACProtolNo"] = str[0, 14];
            rtAttr["IACProtolVersion"] = str[0, 15];
            rtAttr["IADProtolNo"] = str[0, 16];
            rtAttr["IADProtolVersion"] = str[0, 17];
            rtAttr["IATProtolNo"] = str[0, 18];
            rtAttr["IATProtolVersion"] = str[0, 19];
            rtAttr["FirmwareVersionNo"] = str[0, 20] == "nullempt" ? (object)DBNull.Value : Convert.ToInt32(str[0, 20]);
            // Firmware columns beyond the record's declared count were never written by
            // getDevAttr, so they carry whatever the caller's array already held.
            rtAttr["MCUFirmwareVersionNumber1"] = str[0, 21];
            rtAttr["MCUFirmwareVersionNumber2"] = str[0, 22];
            rtAttr["MCUFirmwareVersionNumber3"] = str[0, 23];
            rtAttr["MCUFirmwareVersionNumber4"] = str[0, 24];
            rtAttr["MCUFirmwareVersionNumber5"] = str[0, 25];
            rtAttr["MCUFirmwareVersionNumber6"] = str[0, 26];
            rtAttr["MCUFirmwareVersionNumber7"] = str[0, 27];
            rtAttr["MCUFirmwareVersionNumber8"] = str[0, 28];
            classgroupTab.dtabeAttrInfo.Rows.Add(rtAttr);
        }
        /// <summary>
        /// Formats uival as uppercase hexadecimal padded with leading zeros to len digits, so 0x1A
        /// with len 8 gives "0000001A"; longer values are not truncated.
        /// </summary>
        private string getHexString(uint uival, int len)
        {
            string strHex = string.Format("{0:X" + len + "}", uival);
            return strHex.Trim();
        }

        /// <summary>
        /// Builds a fresh sub-device table from every row of str and swaps it into classgroupTab,
        /// discarding the previous dtabeSubAttrInfo and its rows. Each row carries identifiers in
        /// columns 1-3 and getDevAttr's column c at column c+5, up to column 33; columns 0 and 4
        /// are not read. Nothing is caught here, so a bad number or a short row throws to the
        /// caller before the swap and leaves the old table in place.
        /// </summary>
        private void struLoggerSubAttrInfo(string[,] str)
        {
            // 通用处理，第一列总是SN, 第二列子或者桩序号
            DataTable dtSubAttrInfo = new DataTable();
            // The schema repeats the one in classGroupTab column for column, so the replacement
            // keeps the same names and types.
            dtSubAttrInfo.Columns.Add(new DataColumn("psn", System.Type.GetType("System.String")));
            dtSubAttrInfo.Columns.Add(new DataColumn("channelNo", System.Type.GetType("System.Int32")));
            dtSubAttrInfo.Columns.Add(new DataColumn("DevAddr", System.Type.GetType("System.Int32")));
            dtSubAttrInfo.Columns.Add(new DataColumn("DevAttributeProtolNo", System.Type.GetType("System.String")));
            dtSubAttrInfo.Columns.Add(new DataColumn("DevAttributeProtolVersion", System.Type.GetType("System.String")));
            dtSubAttrInfo.Columns.Add(new DataColumn("ProtolAddrNumber", System.Type.GetType("System.Int32")));
            dtSubAttrInfo.Columns.Add(new DataColumn("DevSn", System.Type.GetType("System.String")));
            dtSubAttrInfo.Columns.Add(new DataColumn("DevTypeNumber", System.Type.GetType("System.String")));
            dtSubAttrInfo.Columns.Add(new DataColumn("DevType", System.Type.GetType("System.String")));
            dtSubAttrInfo.Columns.Add(new DataColumn("DevVersion", System.Type.GetType("System.String")));
            dtSubAttrInfo.Columns.Add(new DataColumn("AppProtolNo", System.Type.GetType("System.String")));
            dtSubAttrInfo.Columns.Add(new DataColumn("AppProtolVersion", System.Type.GetType("System.String")));
            dtSubAttrInfo.Columns.Add(new DataColumn("MAC1", System.Type.GetType("System.String")));
            dtSubAttrInfo.Columns.Add(new DataColumn("MAC2", System.Type.GetType("System.String")));
            dtSubAttrInfo.Columns.Add(new DataColumn("MaintainProtolNo", System.Type.GetType("System.Int32")));
            dtSubAttrInfo.Columns.Add(new DataColumn("IAPProtolNo", System.Type.GetType("System.String")));
            dtSubAttrInfo.Columns.Add(new DataColumn("IAPProtolVersion", System.Type.GetType("System.String")));
            dtSubAttrInfo.Columns.Add(new DataColumn("IACProtolNo", System.Type.GetType("System.String")));
            dtSubAttrInfo.Columns.Add(new DataColumn("IACProtolVersion", System.Type.GetType("System.String")));
            dtSubAttrInfo.Columns.Add(new DataColumn("IADProtolNo", System.Type.GetType("System.String")));
            dtSubAttrInfo.Columns.Add(new DataColumn("IADProtolVersion", System.Type.GetType("System.String")));
            dtSubAttrInfo.Columns.Add(new DataColumn("IATProtolNo", System.Type.GetType("System.String")));
            dtSubAttrInfo.Columns.Add(new DataColumn("IATProtolVersion", System.Type.GetType("System.String")));
            dtSubAttrInfo.Columns.Add(new DataColumn("FirmwareVersionNo", System.Type.GetType("System.Int32")));
            dtSubAttrInfo.Columns.Add(new DataColumn("MCUFirmwareVersionNumber1", System.Type.GetType("System.String")));
            dtSubAttrInfo.Columns.Add(new DataColumn("MCUFirmwareVersionNumber2", System.Type.GetType("System.String")));
            dtSubAttrInfo.Columns.Add(new DataColumn("MCUFirmwareVersionNumber3", System.Type.GetType("System.String")));
            dtSubAttrInfo.Columns.Add(new DataColumn("MCUFirmwareVersionNumber4", System.Type.GetType("System.String")));
            dtSubAttrInfo.Columns.Add(new DataColumn("MCUFirmwareVersionNumber5", System.Type.GetType("System.String")));
            dtSubAttrInfo.Columns.Add(new DataColumn("MCUFirmwareVersionNumber6", System.Type.GetType("System.String")));
            dtSubAttrInfo.Columns.Add(new DataColumn("MCUFirmwareVersionNumber7", System.Type.GetType("System.String")));
            dtSubAttrInfo.Columns.Add(new DataColumn("MCUFirmwareVersionNumber8", System.Type.GetType("System.String")));
            // GetLength(0) is the row count, so an array with zero rows yields an empty table that
            // still replaces the old one.
            for (int i = 0; i < str.GetLength(0); i++)
            {
                DataRow drSub = dtSubAttrInfo.NewRow();
                // psn is a String column, but the value passes through Convert.ToInt32 first, so
                // it must be decimal text; non-numeric text throws FormatException and a null cell
                // becomes 0.
                drSub["psn"] = Convert.ToInt32(str[i, 1]);
                // Channel number and device address are parsed the same way, with no placeholder
                // check.
                drSub["channelNo"] = Convert.ToInt32(str[i, 2]);
                drSub["DevAddr"] = Convert.ToInt32(str[i, 3]);
                drSub["DevAttributeProtolNo"] = str[i, 5];
                drSub["DevAttributeProtolVersion"] = str[i, 6];
                // The same placeholder-to-DBNull rule as in struDeviceAttrInfo applies to the
                // three Int32 attribute columns, each five columns later than in getDevAttr's
                // layout.
                drSub["ProtolAddrNumber"] = str[i, 7] == "nullempt" ? (object)DBNull.Value : Convert.ToInt32(str[i, 7]);
                drSub["DevSn"] = str[i, 8];
                drSub["DevTypeNumber"] = str[i, 9];
                drSub["DevType"] = str[i, 10];
                drSub["DevVersion"] = str[i, 11];
                drSub["AppProtolNo"] = str[i, 12];
                drSub["AppProtolVersion"] = str[i, 13];
                drSub["MAC1"] = str[i, 14];
                drSub["MAC2"] = str[i, 15];
                drSub["MaintainProtolNo"] = str[i, 16] == "nullempt" ? (object)DBNull.Value : Convert.ToInt32(str[i, 16]);
                drSub["IAPProtolNo"] = str[i, 17];
                drSub["IAPProtolVersion"] = str[i, 18];
                drSub["IACProtolNo"] = str[i, 19];
                drSub["IACProtolVersion"] = str[i, 20];
                drSub["IADProtolNo"] = str[i, 21];
                drSub["IADProtolVersion"] = str[i, 22];
                drSub["IATProtolNo"] = str[i, 23];
                drSub["IATProtolVersion"] = str[i, 24];
                drSub["FirmwareVersionNo"] = str[i, 25] == "nullempt" ? (object)DBNull.Value : Convert.ToInt32(str[i, 25]);
                // Columns 26-33 hold up to eight firmware entries, matching getDevAttr's columns
                // 21-28.
                drSub["MCUFirmwareVersionNumber1"] = str[i, 26];
                drSub["MCUFirmwareVersionNumber2"] = str[i, 27];
                drSub["MCUFirmwareVersionNumber3"] = str[i, 28];
                drSub["MCUFirmwareVersionNumber4"] = str[i, 29];
                drSub["MCUFirmwareVersionNumber5"] = str[i, 30];
                drSub["MCUFirmwareVersionNumber6"] = str[i, 31];
                drSub["MCUFirmwareVersionNumber7"] = str[i, 32];
                drSub["MCUFirmwareVersionNumber8"] = str[i, 33];
                dtSubAttrInfo.Rows.Add(drSub);
            }
            // Assigning the reference replaces the table, so code that kept the old DataTable
            // object will not see these rows.
            classgroupTab.dtabeSubAttrInfo = dtSubAttrInfo;
        }
    }
}
