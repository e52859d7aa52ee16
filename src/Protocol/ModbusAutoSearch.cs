/*
 * Builds the request frames for a discovery, confirm and addressing exchange, plus timeout,
 * end-marker and DHCP writes. Each method is static, keeps no state and returns a byte array for
 * the caller to send. The mode decides the builder: RTU goes to proMgr.getCmdReadData2 or
 * getCmdWriteData, and TCP and UDP share the _net variants. Discovery, confirm and setup frames
 * are addressed to 0, while searchDevFromAddr targets one given address.
 */
using System;
using System.Text;

namespace iConfig.Protocol
{
    class ModbusAutoSearch
    {
        /// <summary>
        /// Only 0, 1 and 3 are defined. Any other value cast to this enum falls into the default
        /// branches and gets an empty array.
        /// </summary>
        public enum ProtocolMode
        {
            ModbusRtu = 0,
            ModbusTcp = 1,
            ModbusUdp = 3

        }

        /// <summary>
        /// 第二次 扫描指定访问的 机器的 响应包。
        /// </summary>
        public static byte[] searchDevFromAddr(ProtocolMode pMode,int addr)
        {
            byte[] dat;
            // An int cast to byte keeps only its low 8 bits in the default unchecked context, so
            // addr 257 is sent as address 1.
            switch (pMode)
            {
                case ProtocolMode.ModbusRtu:
                    dat = proMgr.getCmdReadData2((byte)addr, 4, 4989, 0, 11);
                    break;
                case ProtocolMode.ModbusTcp:
                case ProtocolMode.ModbusUdp:
                    dat = proMgr.getCmdReadData2_net((byte)addr, 4, 4989, 0, 11);
                    break;
                // A zero-length array, not null, marks an unsupported mode, so callers should
                // check Length before sending.
                default:
                    dat = new byte[0];
                    break;
            }
            return dat;
        }

        /// <summary>
        /// 获取发现请求 信息
        /// </summary>
        public static byte[] getCmdSearchFirst(ProtocolMode pMode)
        {
            byte[] dat;
            // Both branches read from 4805, but RTU passes 10 as the last argument and the network
            // builders pass 12.
            switch (pMode)
            {
                case ProtocolMode.ModbusRtu:
                    dat = proMgr.getCmdReadData2(0, 4, 4805, 0, 10);
                    break;
                case ProtocolMode.ModbusTcp:
                case ProtocolMode.ModbusUdp:
                    dat = proMgr.getCmdReadData2_net(0, 4, 4805, 0, 12);
                    break;
                default:
                    dat = new byte[0];
                    break;
            }
            return dat;
        }

        /// <summary>
        /// Same shape as getCmdSearchFirst but reads from 4835, again with 10 for RTU and 12 for
        /// TCP/UDP.
        /// </summary>
        public static byte[] getCmdSearchRest(ProtocolMode pMode)
        {
            byte[] dat;
            switch (pMode)
            {
                case ProtocolMode.ModbusRtu:
                    dat = proMgr.getCmdReadData2(0, 4, 4835, 0, 10);
                    break;
                case ProtocolMode.ModbusTcp:
                case ProtocolMode.ModbusUdp:
                    dat = proMgr.getCmdReadData2_net(0, 4, 4835, 0, 12);
                    break;
                default:
                    dat = new byte[0];
                    break;
            }
            return dat;
        }

        // Confirm 命令
        public static byte[] getCmdConfirm(ProtocolMode pMode,string sSN)
        {
            byte[] dat;
            // snToBytes throws if the serial number encodes to more than 16 bytes, so an oversized
            // SN fails here before any mode is checked.
            byte[] bytSN = snToBytes(sSN, 16);

            switch (pMode)
            {
                case ProtocolMode.ModbusRtu:
                    dat = proMgr.getCmdWriteData(0, 16, 4865, bytSN);
                    break;
                case ProtocolMode.ModbusTcp:
                case ProtocolMode.ModbusUdp:
                    dat = proMgr.getCmdWriteData_net(0, 16, 4865, bytSN);
                    break;
                default:
                    dat = new byte[0];
                    break;
            }
            return dat;
        }
        // 修改通信地址。 最后一位为地址
        public static byte[] getCmdSetAddress(ProtocolMode pMode, string sSN, byte bytAddr, byte ip1 = 0, byte ip2 = 0, byte ip3 = 0 ,byte ip4=0)
        {
            byte[] dat;

            switch (pMode)
            {
                // RTU payload is 18 bytes: bytes 0–15 carry the zero-padded SN, byte 16 is left 0
                // and byte 17 holds the new address.
                case ProtocolMode.ModbusRtu:
                    byte[] bytSN = snToBytes(sSN, 16);
                    byte[] bytData = new byte[2 + 16];
                    for (int i = 0; i <= 15; i++)
                    {
                        bytData[i] = bytSN[i];
                    }
                    bytData[17] = bytAddr;
                    dat = proMgr.getCmdWriteData(0, 16, 4873, bytData);
                    // Writes the finished RTU frame to the console as hyphen-separated hex for
                    // tracing.
                    Console.WriteLine("@@@@@&&&&&&&&&&*********ModbusAutoSearch: " + BitConverter.ToString(dat));

                    break;
                case ProtocolMode.ModbusTcp:
                case ProtocolMode.ModbusUdp:
                    byte[] bytSN2 = snToBytes(sSN, 16);
                    // Network payload is the same 18 bytes plus four IP octets at 18–21, so
                    // ip1..ip4 default to 0 when not given.
                    byte[] bytData2 = new byte[2 + 16 + 4]; // 最后四位 是IP地址
                    for (int i = 0; i <= 15; i++)
                    {
                        bytData2[i] = bytSN2[i];
                    }
                    bytData2[17] = bytAddr;
                    bytData2[18] = ip1;
                    bytData2[19] = ip2;
                    bytData2[20] = ip3;
                    bytData2[21] = ip4;
                    dat = proMgr.getCmdWriteData_net(0, 16, 4873, bytData2);
                    break;
                default:
                    dat = new byte[0];
                    break;
            }
            return dat;
        }

        public static byte[] getCmdSetTimeout(ProtocolMode pMode, byte bytTime)
        { 
            // The two-byte value is {0, bytTime}, so the timeout sits in the second byte and can
            // only range from 0 to 255.
            byte[] bytData = new byte[2]; bytData[0] = 0; bytData[1] = bytTime;
            byte[] dat;

            switch (pMode)
            {
                case ProtocolMode.ModbusRtu:
                    dat = proMgr.getCmdWriteData(0, 16, 4885, bytData);
                    break;
                case ProtocolMode.ModbusTcp:
                case ProtocolMode.ModbusUdp:
                    dat = proMgr.getCmdWriteData_net(0, 16, 4885, bytData);
                    break;
                default:
                    dat = new byte[0];
                    break;
            }
            return dat;
        }

        public static byte[] getCmdSetAddrEnd(ProtocolMode pMode)
        {
            // Writes the fixed pair {0, 0xAA} to 4886.
            byte[] bytData = new byte[2]; bytData[0] = 0; bytData[1] = 0xAA;
            byte[] dat;

            switch (pMode)
            {
                case ProtocolMode.ModbusRtu:
                    dat = proMgr.getCmdWriteData(0, 16, 4886, bytData);
                    break;
                case ProtocolMode.ModbusTcp:
                case ProtocolMode.ModbusUdp:
                    dat = proMgr.getCmdWriteData_net(0, 16, 4886, bytData);
                    break;
                default:
                    dat = new byte[0];
                    break;
            }
            return dat;
        }


        // 字符串转 byte，不足 length 的部分补 0x00
        public static byte[] snToBytes(string sSn,int length)
        {
           
            // The array starts zeroed, so any bytes past the encoded string stay 0x00. For
            // example, "AB12" with length 16 gives 41 42 31 32 followed by twelve zeros.
            byte[] strByt = new byte[length];
          
            // ASCIIEncoding.UTF8 is the inherited Encoding.UTF8, so non-ASCII characters take
            // several bytes each. A null sSn throws ArgumentNullException.
            byte[] bytTemp = ASCIIEncoding.UTF8.GetBytes(sSn);
            // Array.Copy throws ArgumentException when the encoded string is longer than length,
            // because the destination is too short.
            Array.Copy(bytTemp, strByt, bytTemp.Length);

            return strByt;
        }
        // Byte 转字符串
        public static string bytesToSn(byte[] bytA)
        {
            
            // Returns hex pairs joined by hyphens, not the original text: {0x41, 0x42} becomes
            // "41-42".
            return BitConverter.ToString(bytA);
        }

        // DHCP_on
        public static byte[] SetDHCP_on( ProtocolMode pMode)
        {
          
            byte[] dat;
            // Both DHCP commands write to 4887. On sends {0, 0xAA} and off sends {0, 0x55}
            // followed by 8 more bytes.
            byte[] bytData = new byte[2]; bytData[0] = 0; bytData[1] = 0xAA;
           

            // RTU has no case here, so it returns an empty array.
            switch (pMode)
            {
                case ProtocolMode.ModbusTcp:
                case ProtocolMode.ModbusUdp:
                    dat = proMgr.getCmdWriteData_net(0, 16, 4887, bytData);
                    break;
                default:
                    dat = new byte[0];
                    break;
            }
            return dat;
        }

        // DHCP_off,参考上外网指令 ff 02 0a   modbus   - ModbusTCP, 字节数10
        public static byte[] SetDHCPB_off(ProtocolMode pMode, byte[] sub)
        {
            byte[] dat;

            byte[] bytData = new byte[2 + 8]; bytData[0] = 0; bytData[1] = 0x55;
            // Takes exactly the first 8 bytes of sub. A null sub or one shorter than 8 throws
            // before any frame is built.
            Array.Copy(sub, 0, bytData, 2, 8);

            switch (pMode)
            {
                case ProtocolMode.ModbusTcp:
                case ProtocolMode.ModbusUdp:
                    dat = proMgr.getCmdWriteData_net(0, 16, 4887, bytData);
                    break;
                default:
                    dat = new byte[0];
                    break;
            }
            return dat;
        }
    }
}
