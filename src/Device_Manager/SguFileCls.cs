/*
 * Unpacks an SGU firmware file. sguAnaly reads the whole file and takes the info length and two
 * CRC values from a fixed header. It decrypts the info region and the code region with an AES key
 * from the IAP section of SystemMemoParameters.ini and checks each region against its stored CRC
 * using CRC32Ret4. It then writes the regions as a .txt and a .bin file under the output folder,
 * named by getSguName. Finally it reads the written .bin back as text to pull out the board model,
 * sn and crcsn; any failure is printed to the console and returned as null.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Device_Manager
{
    /// <summary>
    /// SGU文件解析
    /// </summary>
    class SguFileCls
    {

        #region SGU文件解析
        /// <summary>
        /// SGU文件解析并生成Bin文件及文本文件
        /// </summary>
        /// <param name="souPath">文件源地址</param>
        /// <param name="desPath">文件输出路径</param>
        /// <returns>主板型号|主板sn|主板crcsn</returns>
        public static string[] sguAnaly(string souPath, string desPath)
        {
            try
            {
                string[] strings = new string[3];
                string key = Common.ClassINI.IniReadValue("IAP", "SguKey", System.Windows.Forms.Application.StartupPath + "\\Config\\SystemMemoParameters.ini");
                byte[] dataArray = BinFile.Read(souPath);
                // The header holds a 32-bit info-region length at byte 26 and the stored CRCs of
                // the info and code regions at bytes 32 and 38. The info region starts at byte 64,
                // and the code region runs from its end to the end of the file. For example, a
                // 1088-byte file with infolen 32 has info in bytes 64–95 and 992 code bytes in
                // 96–1087.
                int infolen = BitConverter.ToInt32(dataArray, 26);
                int crcinfo = BitConverter.ToInt32(dataArray, 32);
                int crccode = BitConverter.ToInt32(dataArray, 38);
                byte[] strInfo = new byte[infolen];
                Array.Copy(dataArray, 64, strInfo, 0, infolen);
                // If decryption fails, AESDecrypt128 returns null and CRC32Ret4 then throws on
                // data.Length. The catch below turns that into a null result.
                byte[] tmpty = AESDecrypt128(strInfo, key);
                byte[] crcinfoch4 = CRC32Ret4(tmpty);
                // Both sides go through BitConverter.ToInt32, so this is a byte-for-byte match:
                // header bytes 32–35 must equal the CRC stored most significant byte first, as
                // CRC32Ret4 returns it.
                if (crcinfo != BitConverter.ToInt32(crcinfoch4, 0))
                {
                    Console.WriteLine("信息区CRC校验错误！");
                    return null;
                }
                byte[] tmp = new byte[dataArray.Length - 64 - infolen];
                Array.Copy(dataArray, 64 + infolen, tmp, 0, tmp.Length);
                byte[] code = AESDecrypt128(tmp, key);
                byte[] crccodech4 = CRC32Ret4(code);
                if (crccode != BitConverter.ToInt32(crccodech4, 0))
                {
                    Console.WriteLine("代码区CRC校验错误！");
                    return null;
                }
                BinFile.Write(desPath + "\\" + getSguName(souPath) + ".txt", tmpty);
                BinFile.Write(desPath + "\\" + getSguName(souPath) + ".bin", code);

                // The text is taken from the decrypted code region just written, not from the info
                // file. Splitting on '\r' leaves the '\n' of each CRLF at the start of the next
                // piece, which Substring(1) strips.
                string readcode = File.ReadAllText(desPath + "\\" + getSguName(souPath) + ".bin", Encoding.Default);
                string[] sourcearr = readcode.Split('\r');
                // If the first line contains "[MODU", the three lines are model, sn and crcsn.
                // Otherwise the model is left empty and the first two lines are sn and crcsn.
                // Fewer lines than expected throw an index error, which also ends in null.
                if (sourcearr[0].Contains("[MODU"))
                {
                    strings[0] = sourcearr[0]; //主板型号
                    strings[1] = sourcearr[1].Substring(1); //主板sn
                    strings[2] = sourcearr[2].Substring(1);  //主板crcsn
                }
                else
                {
                    strings[0] = "";
                    strings[1] = sourcearr[0]; //主板sn
                    strings[2] = sourcearr[1].Substring(1);  //主板crcsn
                }
                return strings;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return null;
            }
        }

        private bool iapRead(string sn, int addr, int len, ref int idata)
        {
            return false;
        }

        private void upgrade(string sguPath, int ilevel, string[] skey)
        {

        }
        #endregion

        #region 基本算法
        /// <summary>
        /// CRC32(crc-4字节格式输出)
        /// </summary>
        /// <param name="data">计算数据</param>
        /// <returns>CRC值</returns>
        public static byte[] CRC32Ret4(byte[] data)
        {
            // The 256-entry table for the reflected CRC-32 polynomial 0xEDB88320 is rebuilt on
            // every call. Each entry is its byte value shifted right eight times, XORing in the
            // polynomial whenever the dropped bit is 1.
            uint[] crctable = new uint[256];
            uint polynomial = 0xedb88320;
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (uint j = 8; j > 0; j--)
                {
                    if ((c & 1) == 1)
                    {
                        c = (uint)((c >> 1) ^ polynomial);
                    }
                    else
                    {
                        c >>= 1;
                    }
                }
                crctable[i] = c;
            }

            byte[] crc = new byte[4];
            int len = data.Length;
            // The start value 0xFFFFFFFF and final XOR 0xFFFFFFFF make this the common CRC-32 used
            // by zip. The ASCII text 123456789 gives 0xCBF43926, and an empty array gives 0.
            uint tmp = 0xffffffff; //init_val       
            for (uint n = 0; n < len; n++)
            {
                tmp = (uint)(((tmp >> 8) & 0xffffff) ^ crctable[(tmp ^ data[n]) & 0xff]);
            }
            tmp ^= 0xffffffff; //xor_out   
            // The result is stored most significant byte first, so 0xCBF43926 comes out as CB F4
            // 39 26.
            crc[3] = (byte)(tmp & 0xff);
            crc[2] = (byte)(tmp >> 8);
            crc[1] = (byte)(tmp >> 16);
            crc[0] = (byte)(tmp >> 24);
            return crc;
        }
        /// <summary>
        /// AES128单次解密算法 ECB模式
        /// </summary>
        /// <param name="strDecryptArray">待解码字节数组</param>
        /// <param name="strKey">密钥</param>
        /// <returns>解码字节数组</returns>
        public static byte[] AESDecrypt128(byte[] strDecryptArray, string strKey)
        {
            try
            {
                // The key string's UTF-8 bytes are used directly as the AES key, so the string
                // must encode to 16, 24 or 32 bytes. Any other key length, or input that is not a
                // multiple of the 16-byte block, makes the transform throw and the method return
                // null.
                byte[] bArray = Encoding.UTF8.GetBytes(strKey);
                byte[] resultArray = null;

                using (RijndaelManaged rDel = new RijndaelManaged())
                {
                    rDel.Key = bArray;
                    rDel.Mode = CipherMode.ECB;
                    // ECB uses no IV, and zero padding strips nothing on decryption, so the output
                    // is as long as the input. The copy into tmp keeps exactly that length.
                    rDel.Padding = PaddingMode.Zeros;
                    ICryptoTransform cTransform = rDel.CreateDecryptor();
                    resultArray = cTransform.TransformFinalBlock(strDecryptArray, 0, strDecryptArray.Length);
                    byte[] tmp = new byte[strDecryptArray.Length];
                    Array.Copy(resultArray, 0, tmp, 0, strDecryptArray.Length);
                    return tmp;
                }
            }
            catch
            {

                return null;
            }
        }
        private static string getSguName(string sgufile)
        {
            // The search runs on a lowercased copy so ".SGU" is found, but the name is cut from
            // the original string to keep its case; for C:\fw\Board.SGU the result is Board. A
            // path without ".sgu" gives endindex -1, and Substring then throws.
            string tuPath = sgufile.ToLower();
            int startindex = Math.Max(tuPath.LastIndexOf(@"\"), tuPath.LastIndexOf("/"));
            int endindex = tuPath.LastIndexOf(@".sgu");
            string crcfile = sgufile.Substring(startindex + 1, endindex - startindex - 1);
            return crcfile;
        }
        #endregion
    }
}
