// Stand-in for the device hardware (not the maker's firmware): the links the devices answer on —
// an RTU bus on a pseudo-terminal (reachable as e.g. /dev/ttyUSB9), Modbus TCP on each device IP
// (ports 502 and 9999) and Modbus over UDP (0.0.0.0 and each device IP, ports 502 and 9999).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace DeviceStandIn
{
    static class Links
    {
        static readonly int[] Ports = { 502, 9999 };

        // Runs one request PDU through the devices that hear it; returns (device, reply PDU) pairs.
        static List<KeyValuePair<Device, byte[]>> Run(byte[] pdu, IEnumerable<Device> hearers, bool serial, bool p2p)
        {
            var res = new List<KeyValuePair<Device, byte[]>>();
            if (pdu.Length < 2) { Program.Log("     frame too short for a request, ignored: " + Program.Hex(pdu, 16)); return res; }
            lock (Program.Sync)
                foreach (var d in hearers)
                {
                    if (pdu[0] != 0 && pdu[0] != d.Addr && !(p2p && pdu[0] == 255)) continue;
                    var r = d.Handle(pdu, serial, p2p);
                    if (r != null) res.Add(new KeyValuePair<Device, byte[]>(d, r));
                }
            return res;
        }

        static string Who(List<KeyValuePair<Device, byte[]>> res)
        {
            if (res.Count == 0) return "no reply";
            return string.Join(", ", res.Select(kv => kv.Key.Sn + " -> " + Program.Hex(kv.Value, 16)));
        }

        static void Start(ThreadStart f) { new Thread(f) { IsBackground = true }.Start(); }

        // ---------------- serial (RTU on a pty) ----------------
        [StructLayout(LayoutKind.Sequential)] struct PollFd { public int fd; public short events, revents; }
        [DllImport("libc", SetLastError = true)] static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] static extern int unlockpt(int fd);
        [DllImport("libc", SetLastError = true)] static extern int ptsname_r(int fd, byte[] buf, IntPtr len);
        [DllImport("libc", SetLastError = true)] static extern int open(string path, int flags);
        [DllImport("libc", SetLastError = true)] static extern int tcgetattr(int fd, byte[] t);
        [DllImport("libc", SetLastError = true)] static extern int tcsetattr(int fd, int act, byte[] t);
        [DllImport("libc")] static extern void cfmakeraw(byte[] t);
        [DllImport("libc")] static extern uint cfgetispeed(byte[] t);
        [DllImport("libc", SetLastError = true)] static extern IntPtr read(int fd, byte[] buf, IntPtr n);
        [DllImport("libc", SetLastError = true)] static extern IntPtr write(int fd, byte[] buf, IntPtr n);
        [DllImport("libc", SetLastError = true)] static extern int poll(ref PollFd fds, uint n, int timeout);
        [DllImport("libc", SetLastError = true)] static extern int symlink(string target, string link);
        [DllImport("libc", SetLastError = true)] static extern int unlink(string path);
        [DllImport("libc", SetLastError = true)] static extern int tcflush(int fd, int queue);
        [DllImport("libc", SetLastError = true)] static extern int close(int fd);

        static int master = -1;
        static string ptsName;
        static bool portOpen;   // the program has the port open (no hang-up on the master)
        public static string SerialName;
        static readonly object serialWrite = new object();

        public static void StartSerial(string name)
        {
            master = posix_openpt(0x102);   // O_RDWR | O_NOCTTY
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
                throw new Exception("cannot create a pseudo-terminal (errno " + Marshal.GetLastWin32Error() + ")");
            var nb = new byte[128];
            ptsname_r(master, nb, (IntPtr)nb.Length);
            string pts = Encoding.ASCII.GetString(nb).TrimEnd('\0');
            var t = new byte[256];
            tcgetattr(master, t); cfmakeraw(t); tcsetattr(master, 0, t);   // raw line, no echo
            ptsName = pts;
            unlink(name);
            if (symlink(pts, name) != 0)
                throw new Exception("cannot make " + name + " -> " + pts + " (errno " + Marshal.GetLastWin32Error() + ")");
            SerialName = name;
            AppDomain.CurrentDomain.ProcessExit += (s, e) => unlink(name);
            Program.Log("serial: " + name + " -> " + pts + " (RTU, all devices on this bus)");
            Start(SerialLoop);
        }

        public static void RemoveSerialLink() { if (SerialName != null) unlink(SerialName); }

        static int LineBaud()
        {
            var t = new byte[256];
            if (tcgetattr(master, t) != 0) return 0;
            switch (cfgetispeed(t))
            {
                case 0xB: return 2400; case 0xC: return 4800; case 0xD: return 9600;
                case 0xE: return 19200; case 0xF: return 38400; case 0x1001: return 57600;
                case 0x1002: return 115200; case 0x1003: return 230400; default: return 0;
            }
        }

        static void SerialLoop()
        {
            var buf = new List<byte>();
            var chunk = new byte[1024];
            while (true)
            {
                var pfd = new PollFd { fd = master, events = 1 };
                int r = poll(ref pfd, 1, 60);
                if (r > 0 && (pfd.revents & 1) == 0 && (pfd.revents & 16) != 0)
                {   // hang-up: the program closed the port. Like a real line, what it did not read is
                    // lost and nothing is sent until it opens the port again.
                    if (portOpen)
                    {
                        int fd = open(ptsName, 0x902);   // O_RDWR | O_NOCTTY | O_NONBLOCK
                        if (fd >= 0) { tcflush(fd, 0); close(fd); }
                        buf.Clear();
                    }
                    portOpen = false;
                    Thread.Sleep(20);
                    continue;
                }
                if (r >= 0) portOpen = true;
                if (r > 0 && (pfd.revents & 1) != 0)
                {
                    long n = (long)read(master, chunk, (IntPtr)chunk.Length);
                    if (n <= 0) { Thread.Sleep(50); continue; }
                    for (int i = 0; i < n; i++) buf.Add(chunk[i]);
                    TakeFrames(buf, false);
                }
                else if (r == 0 && buf.Count > 0) TakeFrames(buf, true);   // silence ends a frame
                else if (r != 0) Thread.Sleep(50);
            }
        }

        // Cuts RTU frames out of the received bytes (length from the function code, CRC checked).
        static void TakeFrames(List<byte> buf, bool silence)
        {
            // Here frames are cut by the length their function code implies, and only a 60 ms poll
            // with no data counts as silence. A Modbus RTU line instead ends a frame after 3.5
            // character times without data, so this stub splits back-to-back requests that a real
            // bus would read as one frame.
            while (buf.Count >= 2)
            {
                int fc = buf[1], len;
                if (fc == 3 || fc == 4 || fc == 6) len = 8;
                else if (fc == 16) len = buf.Count >= 7 ? 9 + buf[6] : int.MaxValue;
                else len = silence ? buf.Count : int.MaxValue;   // unknown function: up to the silence
                if (buf.Count < len)
                {
                    if (silence) { Program.Log("SER  dropped incomplete " + Program.Hex(buf.ToArray(), 32)); buf.Clear(); }
                    return;
                }
                var f = buf.GetRange(0, len).ToArray();
                buf.RemoveRange(0, len);
                if (Program.Crc16(f, f.Length) != 0) { Program.Log("SER  bad CRC, ignored: " + Program.Hex(f, 32)); continue; }
                SerialFrame(f);
            }
        }

        static void SerialFrame(byte[] f)
        {
            var pdu = new byte[f.Length - 2];
            Array.Copy(f, pdu, pdu.Length);
            // Only the baud rate decides which devices hear a frame, and only when CheckBaud is
            // set. Parity, data bits and stop bits set on the port are never compared, whereas on
            // a real serial line a framing mismatch would garble the bytes.
            int line = Program.CheckBaud ? LineBaud() : 0;
            var hearers = Program.Devices.Where(d => !Program.CheckBaud || d.Baud == line).ToList();
            var res = Run(pdu, hearers, true, false);
            string extra = Program.CheckBaud ? " [line " + line + " baud, " + hearers.Count + " listening]" : "";
            if (res.Count > 0 && pdu[0] == 0 && pdu[1] == 4)
            {   // broadcast search: each device answers in its own slot of the reply window
                var slots = new List<KeyValuePair<int, byte[]>>();
                for (int k = 0; k < res.Count; k++)
                {
                    int slot = Math.Min(Program.SlotMs, res[k].Key.Window * 1000 / res.Count);
                    slots.Add(new KeyValuePair<int, byte[]>(20 + k * slot, res[k].Value));
                }
                Program.Log("SER  " + Program.Hex(f, 16) + " | search: " + string.Join(", ",
                    res.Select((kv, k) => kv.Key.Sn + " at +" + slots[k].Key + " ms")) + extra);
                var t0 = DateTime.Now;
                Start(() =>
                {
                    foreach (var s in slots)
                    {
                        int wait = s.Key - (int)(DateTime.Now - t0).TotalMilliseconds;
                        if (wait > 0) Thread.Sleep(wait);
                        SerialSend(s.Value);
                    }
                });
                return;
            }
            Program.Log("SER  " + Program.Hex(f, 16) + " | " + Who(res) + extra);
            foreach (var kv in res) SerialSend(kv.Value, kv.Key.BadCrc);
        }

        static void SerialSend(byte[] pdu, bool badCrc = false)
        {
            var f = new byte[pdu.Length + 2];
            Array.Copy(pdu, f, pdu.Length);
            int c = Program.Crc16(pdu, pdu.Length) ^ (badCrc ? 0xFFFF : 0);
            f[pdu.Length] = (byte)c; f[pdu.Length + 1] = (byte)(c >> 8);
            var pfd = new PollFd { fd = master, events = 4 };
            lock (serialWrite)
            {
                if (poll(ref pfd, 1, 0) > 0 && (pfd.revents & 16) != 0) { Program.Log("SER  port closed, reply dropped: " + Program.Hex(f, 16)); return; }
                write(master, f, (IntPtr)f.Length);
            }
        }

        // ---------------- network ----------------
        class Net { public List<TcpListener> Tcp = new List<TcpListener>(); public Dictionary<int, Socket> Udp = new Dictionary<int, Socket>(); }

        public static void StartNet()
        {
            foreach (int port in Program.NoUdpAny ? new int[0] : Ports)
            {
                try
                {
                    var any = UdpSocket(IPAddress.Any, port);
                    Start(() => UdpLoop(any, null, port));
                    Program.Log("udp: 0.0.0.0:" + port + " (broadcast, every device answers)");
                }
                catch (Exception e) { Program.Log("udp: cannot bind 0.0.0.0:" + port + ": " + e.Message); }
            }
            foreach (var d in Program.Devices) Bind(d);
        }

        static Socket UdpSocket(IPAddress ip, int port)
        {
            var s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            s.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            s.EnableBroadcast = true;
            s.Bind(new IPEndPoint(ip, port));
            return s;
        }

        static void Bind(Device d)
        {
            var net = new Net();
            d.NetState = net;
            var ip = IPAddress.Parse(d.Ip);
            foreach (int port in Ports)
            {
                try
                {
                    var l = new TcpListener(ip, port);
                    l.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                    l.Start();
                    net.Tcp.Add(l);
                    Start(() => AcceptLoop(d, l));
                    var u = UdpSocket(ip, port);
                    net.Udp[port] = u;
                    Start(() => UdpLoop(u, d, port));
                }
                catch (Exception e) { Program.Log("net: " + d.Sn + " cannot listen on " + d.Ip + ":" + port + ": " + e.Message); }
            }
            Program.Log("net: " + d.Sn + " on " + d.Ip + " tcp+udp " + string.Join(",", Ports));
        }

        // After an IP change (4873): the reply goes out first, then the device moves.
        public static void Rebind(Device d)
        {
            var old = d.NetState as Net;
            Start(() =>
            {
                Thread.Sleep(300);
                lock (Program.Sync)
                {
                    if (old != null)
                    {
                        foreach (var l in old.Tcp) l.Stop();
                        foreach (var u in old.Udp.Values) u.Close();
                    }
                    Bind(d);
                }
            });
        }

        static void AcceptLoop(Device d, TcpListener l)
        {
            while (true)
            {
                TcpClient c;
                try { c = l.AcceptTcpClient(); } catch { return; }
                Start(() => Serve(d, c, ((IPEndPoint)l.LocalEndpoint).Port));
            }
        }

        static bool ReadFull(NetworkStream s, byte[] b, int n)
        {
            for (int got = 0; got < n;)
            {
                int k = s.Read(b, got, n - got);
                if (k <= 0) return false;
                got += k;
            }
            return true;
        }

        static byte[] Mbap(byte[] hdr, byte[] pdu)
        {
            var o = new byte[6 + pdu.Length];
            Array.Copy(hdr, o, 4);
            o[4] = (byte)(pdu.Length >> 8); o[5] = (byte)pdu.Length;
            Array.Copy(pdu, 0, o, 6, pdu.Length);
            return o;
        }

        static void Serve(Device d, TcpClient c, int port)
        {
            c.NoDelay = true;
            var s = c.GetStream();
            var hdr = new byte[6];
            try
            {
                while (ReadFull(s, hdr, 6))
                {
                    int len = hdr[4] << 8 | hdr[5];
                    if (len > 260) break;
                    var pdu = new byte[len];
                    if (!ReadFull(s, pdu, len)) break;
                    var res = Run(pdu, new[] { d }, false, true);
                    Program.Log("TCP  " + d.Ip + ":" + port + " " + Program.Hex(pdu, 16) + " | " + Who(res));
                    if (res.Count > 0) { var o = Mbap(hdr, res[0].Value); s.Write(o, 0, o.Length); }
                }
            }
            catch (Exception) { }
            finally { c.Close(); }
        }

        static void UdpLoop(Socket s, Device only, int port)
        {
            var buf = new byte[2048];
            while (true)
            {
                EndPoint ep = new IPEndPoint(IPAddress.Any, 0);
                int n;
                try { n = s.ReceiveFrom(buf, ref ep); }
                catch (ObjectDisposedException) { return; }
                catch (SocketException)
                {
                    if (only != null && !((Net)only.NetState).Udp.ContainsValue(s)) return;   // closed by Rebind
                    Thread.Sleep(10);
                    continue;
                }
                int len = n >= 6 ? buf[4] << 8 | buf[5] : 0;
                if (n >= 6 && 6 + len > n) continue;
                var hdr = new byte[6];
                Array.Copy(buf, hdr, 6);
                var pdu = new byte[len];
                Array.Copy(buf, 6, pdu, 0, len);
                var res = Run(pdu, only != null ? new[] { only } : Program.Devices.ToArray(), false, false);
                Program.Log("UDP  " + (only != null ? only.Ip : "0.0.0.0") + ":" + port + " from " + ep + " " + Program.Hex(pdu, 16) + " | " + Who(res));
                foreach (var kv in res)
                {
                    Socket from;
                    var net = kv.Key.NetState as Net;
                    if (net == null || !net.Udp.TryGetValue(port, out from)) from = s;   // answer from the device's own IP
                    try { from.SendTo(Mbap(hdr, kv.Value), ep); } catch (Exception e) { Program.Log("UDP  send failed: " + e.Message); }
                }
            }
        }
    }
}
