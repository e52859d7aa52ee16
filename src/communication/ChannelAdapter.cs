/*
 * Puts a serial port, a TCP socket and a UDP broadcast client behind one set of calls that branch
 * on Mode. A caller constructs it with a mode and runs the matching init method to build the
 * transport object. Next it calls openChannel for serial or TCP (UDP needs no open step), uses
 * writeData, bytesToRead and readData, and ends with closeChannel, which disposes the object and
 * nulls it, so the init must run again before reuse. Each transport's settings and live object sit
 * in a public struct field. Network setup reads shared state from gvs.mainfrm: startNetIoUpgrade
 * swaps the requested port for 9999, and searchobj.broadcastip supplies the UDP target.
 */
using System;

using System.IO.Ports;
using System.Net;
using System.Net.Sockets;

using iConfig.Common;
using iConfig.Language;

namespace iConfig.Channel
{
    public class ChannelAdapter
    {
        public enum ChannelMode:int
        {
            SerialPort = 0 ,
            TcpClient =  1 ,
            Udp = 3
        };

        /// <summary>
        /// These property groups are structs held in fields, so code must change them through the
        /// field, as in m_ComPropties.X = ...; assigning one to a local makes a copy whose changes
        /// are lost.
        /// </summary>
        public struct SerialProperties
        {
            public string  ComPort ;
            public int     BaudRate ;
            public Parity  Check ;
            public int     DataBits ;
            public StopBits StopBits ;

            public SerialPort SerialPort;
        }
        public struct NetProperties
        {
            public  string Host ;
            public  int    Port ;
            public  bool   blnPingEnabled ;

            public Socket  socWork ;
        }
        public struct UdpProperties
        {
            public UdpClient udpWork;
            public IPEndPoint iep;
        }

        /// <summary>
        /// Mode picks the branch in every channel method, and only initNetProperties changes it
        /// after construction.
        /// </summary>
        public ChannelMode        Mode ;
        public SerialProperties   m_ComPropties ;
        public NetProperties      m_NetProperties;
        public UdpProperties      m_udpProperties;

        public ChannelAdapter(ChannelMode iMode)
        {
            Mode = iMode;
        }

         //初始化UDP
        public bool InitalUDP(int udpport = 502)
        {
            // Replaces any existing client with a new broadcast-enabled UdpClient and sets the
            // target endpoint. Nothing is sent or bound here, so true only means the setup raised
            // no exception. A malformed broadcastip makes IPAddress.Parse throw; that is logged,
            // udpWork is cleared and false is returned.
            try
            {
                string udpip = gvs.mainfrm.searchobj.broadcastip;
                if (m_udpProperties.udpWork != null)
                {
                    m_udpProperties.udpWork.Close();
                    m_udpProperties.udpWork = null;
                }
                m_udpProperties.udpWork = new UdpClient();
                m_udpProperties.udpWork.EnableBroadcast = true;


                // In upgrade mode the target port is fixed at 9999 and udpport is ignored.
                if (gvs.mainfrm.startNetIoUpgrade)
                {
                    m_udpProperties.iep = new IPEndPoint(IPAddress.Parse(udpip), 9999);
                }
                else
                {
                    m_udpProperties.iep = new IPEndPoint(IPAddress.Parse(udpip), udpport);
                }
                return true;

            }
            catch (Exception e)
            {
                LOG.LogOut.Error(e.ToString());
                m_udpProperties.udpWork = null;
                return false;
            }
        }

         //初始化NET
        public bool initNetProperties(string Host, bool blnPingEnabled = true, int Port = 502)
        {
            try
            {
                // Forces TCP mode whatever the constructor chose, so an adapter built for another
                // mode switches to network use here.
                Mode = ChannelMode.TcpClient;
                m_NetProperties.Host = Host;
                if (gvs.mainfrm.startNetIoUpgrade)
                {
                    m_NetProperties.Port = 9999;
                }
                else
                {
                    m_NetProperties.Port = Port;
                }

                m_NetProperties.blnPingEnabled = blnPingEnabled;

                // Any previous socket is closed first. The new one is created unconnected, and
                // openChannel does the actual Connect.
                if (m_NetProperties.socWork != null)
                {
                    m_NetProperties.socWork.Close();
                    m_NetProperties.socWork = null;
                }
                m_NetProperties.socWork = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);


                //判断网络是否可以访问
                if (gvs.TestNetConnected(Host, 1, 1))
                {
                    return true;
                }

                return false;
               

            }
            catch (Exception e)
            {
                LOG.LogOut.Error(e.ToString());


                m_NetProperties.socWork = null;
                return false;
            }
        }

        //初始化串口参数
        public bool initComProperties(string sComPort, int BaudRate=9600,Parity Check=Parity.None,
               int DataBits=8,StopBits StopBits=StopBits.One )
        {
            try
            {
                 m_ComPropties.BaudRate = BaudRate;
                 m_ComPropties.Check = Check;
                 m_ComPropties.DataBits = DataBits;
                 m_ComPropties.StopBits = StopBits;
                 
                  // An existing port is closed and dropped before a new one is built. The
                  // constructor does not open it, so openChannel must follow.
                  if( m_ComPropties.SerialPort !=null )
                  {
                      m_ComPropties.SerialPort.Close();
                      m_ComPropties.SerialPort = null;
                  }
                  m_ComPropties.SerialPort = new SerialPort(sComPort, BaudRate, Check, DataBits, StopBits);

                  // Reads wait up to 10 seconds and writes up to 5 before SerialPort throws
                  // TimeoutException.
                  m_ComPropties.SerialPort.ReadTimeout = 10000;
                  m_ComPropties.SerialPort.WriteTimeout = 5000;

                 return true;
           }
           catch (Exception e)
           {
                 LOG.LogOut.Error(e.ToString());
                 m_ComPropties.SerialPort = null ;
                 return false;
           }       
        }
        //********************************通讯相关***************************
        //打开通信通道
        public bool openChannel()
        {
           
            try
            {
                switch(Mode)
                {
                        // 打开串口
                        case ChannelMode.SerialPort:
                            // Serial returns true only when this call opened the port. An already
                            // open port, or a missing one, returns false, so false does not always
                            // mean unusable; isReady tells the two apart.
                            if (m_ComPropties.SerialPort != null)
                            {
                                if (!(m_ComPropties.SerialPort.IsOpen))
                                {
                                    try
                                    {
                                        m_ComPropties.SerialPort.Open();
                                        m_ComPropties.SerialPort.DiscardInBuffer();//Windows 打开串口时清空接收缓冲，Linux 保留上次未读的回复
                                    }
                                    catch (Exception ex)
                                    {
                                        
                                            // A failure to open ends the program: the port is
                                            // closed, a localized message is shown, and
                                            // Application.Exit is called before false is returned.
                                            m_ComPropties.SerialPort.Close();
                                       
                                        System.Windows.Forms.MessageBox.Show(LanType.getText("msgport_error"));
                                        System.Windows.Forms.Application.Exit();
                                        return false;
                                    }
                                       
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        case ChannelMode.TcpClient:
                            // Host must be a literal IP address, because IPAddress.Parse does no
                            // name lookup. Parse or connect failures fall to the outer catch,
                            // which logs and returns false; an already connected socket also
                            // returns false.
                            if (m_NetProperties.socWork != null)
                            {
                                if (!(m_NetProperties.socWork.Connected))
                                {
                                    IPAddress ip = IPAddress.Parse(m_NetProperties.Host);
                                    IPEndPoint ep = new IPEndPoint(ip, m_NetProperties.Port);
                                    m_NetProperties.socWork.Connect(ep);
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }

                    // UDP falls here and returns false, even though it needs no opening and
                    // isReady reports it ready.
                    default:
                        return false;
                }
               
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                LOG.LogOut.Error(e.ToString());
                return false;
                
            }
           
        }
        //关闭通信通道
        public bool closeChannel()
        {
            
            try
            {
               
                switch(Mode)
                {
                         // 关闭串口
                         case ChannelMode.SerialPort:
                             // The serial port is closed and nulled only when it is open. A closed
                             // port object is left in place and false is returned.
                             if (m_ComPropties.SerialPort != null)
                             {
                                 if (m_ComPropties.SerialPort.IsOpen == true)
                                 {
                                     m_ComPropties.SerialPort.Close();
                                     m_ComPropties.SerialPort = null;
                                     return true;
                                 }
                                 else
                                 {
                                        return false;
                                 }
                             }
                             else
                             {
                                     m_ComPropties.SerialPort = null;
                                     return false;
                             }

                         case ChannelMode.TcpClient:
                                // The socket is closed and nulled in both cases; the return value
                                // only says whether it was connected at that moment.
                                if (m_NetProperties.socWork != null)
                                {
                                    if (m_NetProperties.socWork.Connected == true)
                                    {
                                        m_NetProperties.socWork.Close();
                                        m_NetProperties.socWork = null;
                                        return true;
                                    }
                                    else
                                    {
                                        m_NetProperties.socWork.Close();
                                        m_NetProperties.socWork = null;
                                        return false;
                                    }
                                }
                            return false;

                         case ChannelMode.Udp:
                            // After any successful close the transport object is null, so the
                            // matching init method must run again before reopening.
                            if (m_udpProperties.udpWork != null)
                            {
                                m_udpProperties.udpWork.Close();
                                m_udpProperties.udpWork = null;
                                return  true ;
                            }
                            return false;
                    default:
                        return false;

                }
                
            }
            catch (Exception e)
            {
                LOG.LogOut.Error("close channel error, detail:" + e.ToString());
                return false;
            }
        }
		//判断通道是否准备好可以通讯
        public bool isReady()
        {
            switch(Mode)
            {
                case ChannelMode.SerialPort:
                         if (m_ComPropties.SerialPort != null)
                         {
                             return m_ComPropties.SerialPort.IsOpen;
                         }
                        else 
                         {
                             return false;
                         }
                     
                case ChannelMode.TcpClient:
                         if (m_NetProperties.socWork != null)
                         {
                             return m_NetProperties.socWork.Connected;
                         }
                         else
                         {
                             return false;
                         }
                    
                // UDP counts as ready unconditionally, even before InitalUDP or after
                // closeChannel.
                case ChannelMode.Udp:
                        return true;

                default:
                        return false;
            }
        }
		//可以读取的字节数目
        public int bytesToRead()
        {
            // Returns the number of bytes already buffered by the transport, without reading them.
            // A missing, closed or disconnected transport gives 0.
            switch(Mode)
            {
                   case ChannelMode.SerialPort:
                         if (m_ComPropties.SerialPort != null)
                         {
                             if (m_ComPropties.SerialPort.IsOpen)
                             {
                                 return m_ComPropties.SerialPort.BytesToRead;
                             }
                             else
                             {
                                 return 0;
                             }
                         }
                         else
                         {
                             return 0;
                         }
                    
                   case ChannelMode.TcpClient:
                         if (m_NetProperties.socWork != null)
                         {
                             if (m_NetProperties.socWork.Connected)
                             {
                                 return m_NetProperties.socWork.Available;
                             }
                             else
                             {
                                 return 0;
                             }
                         }
                         else
                         {
                             return 0;
                         }
                   case ChannelMode.Udp:
                         if (m_udpProperties.udpWork != null)
                         {
                             return m_udpProperties.udpWork.Available;
                         }
                         return 0;
                   default:
                         return 0;

            }
        }

		//写数据
        public bool writeData(byte[] bytDataA)
        {
            // True means the bytes were handed to the transport; the count returned by Socket.Send
            // or UdpClient.Send is not checked. A null array or a transport error is logged and
            // gives false.
            try
            {
                switch (Mode)
                {
                       case ChannelMode.SerialPort:
                            if (m_ComPropties.SerialPort != null)
                            {
                                if (m_ComPropties.SerialPort.IsOpen == true)
                                {
                                    
                                    m_ComPropties.SerialPort.Write(bytDataA, 0, bytDataA.Length);
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }

                      // 数据包传输
                       case ChannelMode.TcpClient:
                            if (m_NetProperties.socWork != null)
                            {
                                if (m_NetProperties.socWork.Connected == true)
                                {
                                   
                                    m_NetProperties.socWork.Send(bytDataA, bytDataA.Length, SocketFlags.None);
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                           
                       case ChannelMode.Udp:
                            if (m_udpProperties.udpWork != null)
                            {
                                // UDP sends to iep, the endpoint InitalUDP sets and readData
                                // restores after each receive.
                                m_udpProperties.udpWork.Send(bytDataA, bytDataA.Length, m_udpProperties.iep);
                               
                                return true;
                            }
                            else
                                return false;
                        default:
                            return false;
                }
               
            }
            catch (Exception e)
            {
                LOG.LogOut.Error(e.ToString());
                return false;
            }
        }
		//读取数据
        public bool readData(ref byte[] bytDataA)
        {
            try
            {
                switch (Mode)
                {
                         // 读串口数据
                        case ChannelMode.SerialPort:
                            if (m_ComPropties.SerialPort != null)
                            {
                                if (m_ComPropties.SerialPort.IsOpen == true)
                                {
                                    // Takes exactly what is buffered now. With nothing waiting it
                                    // returns true and an empty array, so callers repeat the call
                                    // or poll bytesToRead to collect a whole reply.
                                    bytDataA = new byte[m_ComPropties.SerialPort.BytesToRead];
                                    if (bytDataA.Length > 0)//Mono 读 0 字节时要等到 ReadTimeout
                                        m_ComPropties.SerialPort.Read(bytDataA, 0, bytDataA.Length);
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }

                       // 读数据包
                        case ChannelMode.TcpClient:
                                if (m_NetProperties.socWork!=null)
                                {
                                    if (m_NetProperties.socWork.Connected == true)
                                    {
                                        
                                        // The buffer is sized from Available at this moment, so a
                                        // reply that is still arriving is collected over several
                                        // calls.
                                        bytDataA = new byte[m_NetProperties.socWork.Available];
                                        m_NetProperties.socWork.Receive(bytDataA, bytDataA.Length , SocketFlags.None);

                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }

                       // 读数据包
                        case ChannelMode.Udp:
                                if (m_udpProperties.udpWork != null)
                                {
                                    // The Available-sized array is replaced by the whole datagram
                                    // that Receive returns. Receive blocks for up to the 1-second
                                    // ReceiveTimeout and throws when it expires, which the outer
                                    // catch turns into false.
                                    bytDataA = new byte[m_udpProperties.udpWork.Available];
                                    m_udpProperties.udpWork.Client.ReceiveTimeout = 1000;
                                    System.Console.WriteLine(" m_udpProperties.iep" + m_udpProperties.iep + "pre get bytes:");
                                      
                                    int udpport = m_udpProperties.iep.Port;
                                    // Receive overwrites iep with the sender's address, so iep is
                                    // rebuilt from the current broadcastip and the saved port.
                                    // Without this, the next writeData would go only to the last
                                    // responder.
                                    bytDataA = m_udpProperties.udpWork.Receive(ref m_udpProperties.iep);
                                    m_udpProperties.iep = new IPEndPoint(IPAddress.Parse(gvs.mainfrm.searchobj.broadcastip), udpport);
                               
                                    return true;
                                }
                                else
                                    return false;
                        default:
                            return false;


                }
                
            }
            catch (Exception e)
            {
                LOG.LogOut.Error(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Runs on the finalizer thread when the adapter is collected. closeChannel catches its own
        /// exceptions, so a failed close does not propagate out of the finalizer.
        /// </summary>
        ~ChannelAdapter()
        {
            closeChannel();
        }

        /// <summary>
        /// Opens a throwaway port, holds it for one second, then closes it; true means both steps
        /// succeeded. The sleep blocks the calling thread for that second, and any failure is
        /// logged and reported as false.
        /// </summary>
        public static bool IsCommPortValid(string comport)
        {
            try
            {
                SerialPort testport = new SerialPort(comport);
                testport.Open();

                System.Threading.Thread.Sleep(1000);

                testport.Close();
            }
            catch (Exception e)
            {
                LOG.LogOut.Error(e.ToString());
                return false;
            }
            return true;


        }
    }
}
