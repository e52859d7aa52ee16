/*
 * Builds byte frames for device read and write commands and computes their 16-bit check value.
 * getCmdReadData, getCmdWriteData and getCmdWriteData06 lay out address, command, register address
 * and data, then append CRC16 of everything before it, low byte first. getCmdReadData2 only splits
 * a numeric address and forwards it to getCmdReadData. The _net builders and createControlBytes
 * add no CRC; instead they put a 6-byte header in front, whose byte 5 holds the number of bytes
 * that follow and whose other bytes stay zero. CRC16 reads the shared Language.LanType.channeltype
 * and yields 0 when it is 0, so frames then end in two zero bytes.
 */
using System;

namespace iConfig.Protocol
{
    /// <summary>
    /// 一条控制命令包含的数据
    /// </summary>
    public class proMgr
    {
        public byte[] bytStartAddr = new byte[2]; //命令包发送的数据起始地址
        public int iDataLen = 77;               //命令包含的数据个数 
        public byte[] bytCRC = new byte[2];      //数据包尾部检验码
       
        public byte bytAddr; //设备地址位
        public byte bytCmd;   //设备命令位
        public byte[] bytBufA; //从设备收到的数据 
        public byte[] bytDevDataA; //ASCII数据转换成的字节数据
        public byte[] bytCmdSendA; //发送给设备的数据包
        //创建添加的字节
        public byte[] createControlBytes(int addr, int regaddr, int regnum, byte[] value)
        {
            byte[] sendBytes = new byte[1];

            // Length is 13 + 2*regnum: the 6-byte header, 7 fixed bytes (address, the constant
            // 0x10 byte, register address high/low, count high/low, byte count), then 2 bytes per
            // register. For example, regnum 2 gives 17 bytes.
            sendBytes = new byte[7 + 2 * regnum + 6];

            sendBytes[0] = 0x00;
            sendBytes[1] = 0x00;
            sendBytes[2] = 0x00;
            sendBytes[3] = 0x00;
            sendBytes[4] = 0x00;
            // Byte 5 counts the bytes from index 6 to the end, 7 + 2*regnum; for regnum 2 that is
            // 11. Convert.ToByte throws OverflowException above 255, so regnum must stay at or
            // below 124.
            sendBytes[5] = System.Convert.ToByte(7 + (2 * regnum));

            sendBytes[6] = System.Convert.ToByte(addr);

            sendBytes[7] = 0x10;

            // The register address is stored high byte then low, so regaddr 0x0203 gives 0x02,
            // 0x03. A negative regaddr, or one of 65536 or more, makes Convert.ToByte throw.
            sendBytes[8] = System.Convert.ToByte(regaddr / 256);

            sendBytes[9] = System.Convert.ToByte(regaddr % 256);

            // The register count gets a fixed zero high byte, and byte 12 repeats it as a byte
            // count, regnum * 2.
            sendBytes[10] = 0x00;

            sendBytes[11] = System.Convert.ToByte(regnum);

            sendBytes[12] = System.Convert.ToByte(regnum * 2);

            // Copies exactly 2*regnum bytes of value, starting at index 0. A shorter value throws
            // IndexOutOfRangeException, and extra bytes are ignored.
            for (int i = 13, j = 0; i < sendBytes.Length; i++, j++)
            {
                sendBytes[i] = value[j];
            }

            return sendBytes;
        }
        /// <summary>
        /// 16位CRC校验
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static long CRC16(byte[] data)
        {
            // When channeltype is 0, every caller gets 0, so the frame builders write two zero
            // check bytes instead of a computed CRC.
            if (Language.LanType.channeltype == 0)
            {
                return 0;
            }
            long retValue = 0;
            try
            {

                byte CRCByte1 = 0;
                byte CRCByte2 = 0;
                byte AddByte1 = 0;
                byte AddByte2 = 0;
                byte BitMove1 = 0;
                byte BitMove2 = 0;
                int i = 0;
                int BitId = 0;

                // CRCByte1 and CRCByte2 are the low and high halves of a 16-bit register that
                // starts at 0xFFFF. AddByte1 and AddByte2 are the low and high halves of the value
                // XORed in whenever a 1 bit is shifted out.
                CRCByte1 = 0xFF;
                CRCByte2 = 0xFF;
                AddByte1 = 0x01;
                AddByte2 = 0xA0;
                for (i = 0; i <= data.Length - 1; i++)
                {
                    // Each data byte is XORed into the low half, and eight one-bit right shifts
                    // follow.
                    CRCByte1 = Convert.ToByte(CRCByte1 ^ data[i]);
                    for (BitId = 0; BitId <= 7; BitId++)
                    {
                        BitMove1 = CRCByte2;
                        BitMove2 = CRCByte1;
                        // Dividing each half by 2 shifts the pair right as one 16-bit value. The
                        // high half's old lowest bit, saved in BitMove1, is carried into bit 7 of
                        // the low half below, and the low half's old lowest bit, BitMove2, is the
                        // bit shifted out.
                        CRCByte2 = Convert.ToByte(CRCByte2 / 2);
                        CRCByte1 = Convert.ToByte(CRCByte1 / 2);

                        if ((BitMove1 & 0x01) == 1)
                        {
                            CRCByte1 = (byte)(CRCByte1 | 0x80);
                        }
                        // When the shifted-out bit was 1, 0xA0 is XORed into the high half and
                        // 0x01 into the low half.
                        if ((BitMove2 & 0x01) == 1)
                        {
                            CRCByte2 = (byte)(CRCByte2 ^ AddByte2);
                            CRCByte1 = (byte)(CRCByte1 ^ AddByte1);
                        }
                    }

                }
                // The result is high * 256 + low; callers split it back and store the low byte
                // first. An empty array skips the loop and returns 0xFFFF.
                retValue = CRCByte2 * 256 + CRCByte1;

            }
            catch (Exception e)
            {
                // A null array ends up here: the error is logged and 0 is returned, the same value
                // as in the channeltype-0 case.
                LOG.LogOut.Error("CRC16 error, detail:" + e.ToString());
                 return 0;
            }

            return retValue;
            
        }
        //构造读数据库数据指令
        public static byte[] getCmdReadData2(byte bytDevAddr, byte bytCmd, long  bytAddrDB, byte bytDbLenH, byte bytDbLenL)
        {
            // Splits the address into a low byte (bytAddrDB & 0xFF) and a high byte ((bytAddrDB /
            // 256) & 0xFF) and passes them high first, so 0x1234 gives 0x12 then 0x34. Bits above
            // the lowest 16 are dropped.
            byte bytAddrDB1 = (byte)(bytAddrDB & 0xFF);
            byte bytAddrDB2 = Convert.ToByte((bytAddrDB / 256) & 0xFF);
          
            return getCmdReadData(bytDevAddr, bytCmd, bytAddrDB2, bytAddrDB1, bytDbLenH, bytDbLenL);
           
          
        }

        /// <summary>
        /// Builds a 12-byte frame. Bytes 0 to 4 stay zero, byte 5 is 6 (the body length), and bytes
        /// 6 to 11 hold the same six fields getCmdReadData uses, with no CRC.
        /// </summary>
        public static byte[] getCmdReadData2_net(byte bytDevAddr, byte bytCmd, long bytAddrDB, byte bytDbLenH, byte bytDbLenL)
        {
          byte bytAddrDB1 = (byte)(bytAddrDB & 0xFF);
            byte bytAddrDB2 = Convert.ToByte((bytAddrDB / 256) & 0xFF);
            byte[] bytCmdRead = new byte[6];

            byte[] bytCmdSend = new byte[12];
            bytCmdRead[0] = bytDevAddr;
            bytCmdRead[1] = bytCmd;
            bytCmdRead[2] = bytAddrDB2;
            bytCmdRead[3] = bytAddrDB1;
            bytCmdRead[4] = bytDbLenH;
            bytCmdRead[5] = bytDbLenL;

            bytCmdSend[5] = 6;
            Array.Copy(bytCmdRead, 0, bytCmdSend, 6, bytCmdRead.Length);


            return bytCmdSend;
        }
        /// <summary>
        /// 得到读数据指令
        /// </summary>
        /// <param name="bytDevAddr">设备地址</param>
        /// <param name="bytCmd">读操作指令</param>
        /// <param name="bytAddrH">起始地址</param>
        /// <param name="bytAddrL">起始地址</param>
        /// <param name="bytDbLenH">寄存器长度</param>
        /// <param name="bytDbLenL">寄存器长度</param>
        /// <returns></returns>
        public static byte[] getCmdReadData(byte bytDevAddr, byte bytCmd, byte bytAddrH, byte bytAddrL,
                                             byte bytDbLenH, byte bytDbLenL)
        {
            // The frame is 8 bytes: six fields, then two CRC bytes. Only the first six are copied
            // into bytCmdCRCA, because CRC16 always covers the whole array it is given.
            byte[] bytCmdReadA = new Byte[8];
            byte[] bytCmdCRCA = new Byte[6];
            int i = 0;
            int iLoop = 0;
            bytCmdReadA[0] = bytDevAddr;
            bytCmdReadA[1] = bytCmd;
            bytCmdReadA[2] = bytAddrH;
            bytCmdReadA[3] = bytAddrL;
            bytCmdReadA[4] = bytDbLenH;
            bytCmdReadA[5] = bytDbLenL;
            //计算CRC数组为0-5总共取6个字节
            for (iLoop = 0; iLoop <= 5; iLoop++)
            {
                bytCmdCRCA[iLoop] = bytCmdReadA[iLoop];
            }
            	
            i = (int)CRC16(bytCmdCRCA);
            // The CRC goes low byte then high byte, the reverse order of the address and length
            // fields.
            bytCmdReadA[6] = Convert.ToByte(i & 0xFF);
            bytCmdReadA[7] = Convert.ToByte((i / 256) & 0xFF);

            return bytCmdReadA;
        }
        /// <summary>
        /// 构造写数据包 请求包
        /// </summary>
        /// <param name="bytAddr"> 地址 </param>
        /// <param name="bytCmd"> </param>
        /// <param name="iAddr">地址位偏移量</param>
        /// <param name="bytDataA">偏移量以后的具体数据</param>
        /// <returns> 返回值为字节数组包含写数据信号 </returns>
        public static byte[] getCmdWriteData(byte bytAddr, byte bytCmd, int iAddr, byte[] bytDataA)
        {
            byte[] bytCmdWriteA = null;
            byte[] bytCmdCRC = null;
            int iDataLen = 0;
            int i = 0;
            int j = 0;

            // A null array throws here and is not caught. An empty one gives a 9-byte frame with
            // zero counts and the copy loop skipped.
            iDataLen = bytDataA.GetLength(0);//数据的长度
           
            // Frame length is 9 + n for n data bytes: 7 header bytes, the data, then 2 CRC bytes;
            // bytCmdCRC holds everything except the CRC. With n = 4 and iAddr 0x0102, the frame is
            // addr, cmd, 0x01, 0x02, 0x00, 0x02, 0x04, four data bytes, CRC low, CRC high: 13
            // bytes.
            bytCmdWriteA = new Byte[9 + iDataLen];//增加9个字节
            bytCmdCRC = new Byte[9 + iDataLen - 2];

            bytCmdWriteA[0] = bytAddr;//设备当前地址
            bytCmdWriteA[1] = bytCmd;//写的功能码
            //起始地址高低字节
            bytCmdWriteA[2] = Convert.ToByte((iAddr / 256) & 0xFF);; 
            bytCmdWriteA[3] = (byte)(iAddr & 0xFF);
            //将要写的寄存器个数高低字节
            bytCmdWriteA[4] = Convert.ToByte((iDataLen / 2 / 256) & 0xFF);
            bytCmdWriteA[5] = Convert.ToByte((iDataLen / 2) & 0xFF);

            // Byte 6 keeps only the low 8 bits of n, so a data length above 255 wraps.
            bytCmdWriteA[6] = Convert.ToByte((iDataLen) & 0xFF);//数据长度

            for (i = 0; i <= bytDataA.GetUpperBound(0); i++)//循环将数据包装到bytCmdWriteA
            {
                bytCmdWriteA[7 + i] = bytDataA[i];
            }
            
            //computer CRC
            for (i = 0; i <= bytCmdWriteA.Length - 3; i++)
            {
                bytCmdCRC[i] = bytCmdWriteA[i];
            }

            j = (int)CRC16( bytCmdCRC);
            bytCmdWriteA[bytCmdWriteA.Length - 2] = (byte)(j & 0xFF);
            bytCmdWriteA[bytCmdWriteA.Length - 1] = Convert.ToByte((j / 256) & 0xFF);

            return bytCmdWriteA;
        }

        public static byte[] getCmdWriteData_net(byte bytAddr, byte bytCmd, int iAddr, byte[] bytDataA)
        {
            byte[] bytCmdWriteA = null;
            byte[] tempWriteA = null;
            
            int iDataLen = 0;
            int i = 0;

            iDataLen = bytDataA.GetLength(0);//数据的长度
            
           

            // The body has the same 7 + n layout as getCmdWriteData, without a CRC. tempWriteA
            // adds the 6-byte header in front, giving 13 + n bytes.
            bytCmdWriteA = new Byte[7 + iDataLen];//增加7个字节
            tempWriteA = new Byte[bytCmdWriteA.Length + 6];

            bytCmdWriteA[0] = bytAddr;//设备当前地址
            bytCmdWriteA[1] = bytCmd;//写的功能码
            //起始地址高低字节
            bytCmdWriteA[2] = Convert.ToByte((iAddr / 256) & 0xFF); ;
            bytCmdWriteA[3] = (byte)(iAddr & 0xFF);
            //将要写的寄存器个数高低字节
            bytCmdWriteA[4] = Convert.ToByte((iDataLen / 2 / 256) & 0xFF);
            bytCmdWriteA[5] = Convert.ToByte((iDataLen / 2) & 0xFF);

            bytCmdWriteA[6] = Convert.ToByte((iDataLen) & 0xFF);//数据长度

            for (i = 0; i <= bytDataA.GetUpperBound(0); i++)//循环将数据包装到bytCmdWriteA
            {
                bytCmdWriteA[7 + i] = bytDataA[i];
            }

            // Byte 5 holds the body length through a plain byte cast, so a body over 255 bytes (n
            // above 248) wraps. Bytes 0 to 4 stay zero.
            tempWriteA[5] = (byte)(bytCmdWriteA.Length);
            Array.Copy(bytCmdWriteA, 0, tempWriteA, 6, bytCmdWriteA.Length);

            return tempWriteA;
          
        }

        



        //06指令
        public static byte[] getCmdWriteData06(byte bytAddr, byte bytCmd, byte bytAddrH,  byte bytAddrL,  byte[] bytDataA)
        {
            byte[] bytCmdWriteA = null;
            byte[] bytCmdCRC = null;
            int i = 0;
            int j = 0;
            

            // Fixed 8-byte frame: address, command, register address high and low, one 16-bit
            // value from bytDataA[0] and bytDataA[1], then CRC low and high. Extra data bytes are
            // ignored, and fewer than two throw IndexOutOfRangeException.
            bytCmdWriteA = new Byte[8];
            bytCmdCRC = new Byte[8 - 2];

            bytCmdWriteA[0] = bytAddr;//设备当前地址
            bytCmdWriteA[1] = bytCmd;//写的功能码
            //起始地址高低字节
            bytCmdWriteA[2] = bytAddrH;  
            bytCmdWriteA[3] = bytAddrL;
          
            bytCmdWriteA[4] = bytDataA[0];
           
            bytCmdWriteA[5] = bytDataA[1];


           

            //computer CRC
            for (i = 0; i <= bytCmdWriteA.Length - 3; i++)
            {
                bytCmdCRC[i] = bytCmdWriteA[i];
            }


            j = (int)CRC16( bytCmdCRC);
            bytCmdWriteA[bytCmdWriteA.Length - 2] = (byte)(j & 0xFF);
            bytCmdWriteA[bytCmdWriteA.Length - 1] = Convert.ToByte((j / 256) & 0xFF);

           

            return bytCmdWriteA;
        }



    }
}
