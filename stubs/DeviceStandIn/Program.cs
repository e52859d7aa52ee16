// Stand-in for the device hardware (not the maker's firmware): plays N inverters for iConfig on a
// serial pseudo-terminal, Modbus TCP and UDP, and packs .sgu files (--make-sgu).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

namespace DeviceStandIn
{
    static class Program
    {
        public static readonly object Sync = new object();
        public static readonly List<Device> Devices = new List<Device>();
        public static int SlotMs = 300;
        public static bool CheckBaud;
        public static bool NoUdpAny;      // no UDP on 0.0.0.0: this stand-in hears no broadcast
        public static readonly List<int> NoReg = new List<int>();   // reads starting here get exception 2 (--no-reg)
        static readonly object logLock = new object();

        const string Usage =
@"Device stand-in (not the maker's firmware).
  DeviceStandIn.exe --dev SN,TYPE,ADDR,IP[,NAME] [--dev ...] [--devices FILE] [options]
    TYPE    type code in hex (A001, A002, A080, ...), answered as is
    ADDR    Modbus address 1..247;  IP  127.0.0.x (loopback)
    NAME    model name used in the version strings (default from TYPE: A001 SG30KTL,
            A002 SG60KTL, A080 SG110CX, else DEV<TYPE>)
    FILE    one device per line in the same form; '#' starts a comment
  --serial NAME     pty link name (default /dev/ttyUSB9; 'none' = no serial)
  --no-first N      device N (1-based) ignores the first 'search first' broadcast
  --bad-crc N       device N answers serial reads and writes with a wrong CRC
  --slot-ms MS      serial search reply slot (default 300; limited by the 4885 window)
  --check-baud      a device hears serial frames only at its own speed (set by 21003/21005)
  --no-udp-any      no UDP on 0.0.0.0 (no broadcasts heard; several stand-ins can run side by side)
  --baud N          initial serial speed of the devices (default 9600)
  --no-reg R        a read starting at register R (the code's number, wire R-1) gets exception 2
  DeviceStandIn.exe --make-sgu OUT.sgu --info INFO.txt --code CODE.txt --key KEY";

        static int Main(string[] args)
        {
            var specs = new List<string>();
            var noFirst = new List<int>();
            var badCrc = new List<int>();
            string serial = "/dev/ttyUSB9", sgu = null, info = null, code = null, key = null;
            int baud = 9600;
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string a = args[i];
                    Func<string> next = () => { if (i + 1 >= args.Length) throw new ArgumentException(a + " needs a value"); return args[++i]; };
                    switch (a)
                    {
                        case "--dev": specs.Add(next()); break;
                        case "--devices":
                            foreach (var line in File.ReadAllLines(next()))
                            {
                                var l = line.Split('#')[0].Trim();
                                if (l.Length > 0) specs.Add(l);
                            }
                            break;
                        case "--serial": serial = next(); break;
                        case "--no-first": noFirst.Add(int.Parse(next())); break;
                        case "--bad-crc": badCrc.Add(int.Parse(next())); break;
                        case "--slot-ms": SlotMs = int.Parse(next()); break;
                        case "--check-baud": CheckBaud = true; break;
                        case "--no-udp-any": NoUdpAny = true; break;
                        case "--baud": baud = int.Parse(next()); break;
                        case "--no-reg": NoReg.Add(int.Parse(next())); break;
                        case "--make-sgu": sgu = next(); break;
                        case "--info": info = next(); break;
                        case "--code": code = next(); break;
                        case "--key": key = next(); break;
                        case "-h": case "--help": Console.WriteLine(Usage); return 0;
                        default: throw new ArgumentException("unknown option " + a);
                    }
                }
                if (sgu != null)
                {
                    if (info == null || code == null || key == null) throw new ArgumentException("--make-sgu needs --info, --code and --key");
                    return Sgu.Make(sgu, info, code, key);
                }
                foreach (var s in specs) Devices.Add(ParseDevice(s, baud));
                if (Devices.Count == 0) throw new ArgumentException("no devices given");
                foreach (int n in noFirst)
                {
                    if (n < 1 || n > Devices.Count) throw new ArgumentException("--no-first " + n + ": no such device");
                    Devices[n - 1].SkipFirst = 1;
                }
                foreach (int n in badCrc)
                {
                    if (n < 1 || n > Devices.Count) throw new ArgumentException("--bad-crc " + n + ": no such device");
                    Devices[n - 1].BadCrc = true;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IOException)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine(Usage);
                return 2;
            }

            for (int i = 0; i < Devices.Count; i++)
            {
                var d = Devices[i];
                d.Index = i + 1;
                Log("device " + d.Index + ": SN " + d.Sn + ", type " + d.Type.ToString("X4") + " (" + d.Name + "), address "
                    + d.Addr + ", IP " + d.Ip + (d.SkipFirst > 0 ? ", ignores the first search" : "") + (d.BadCrc ? ", wrong CRC on serial" : ""));
            }
            Console.CancelKeyPress += (s, e) => { Links.RemoveSerialLink(); };
            if (serial != "none") Links.StartSerial(serial);
            Links.StartNet();
            Log("ready");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        static Device ParseDevice(string spec, int baud)
        {
            var f = spec.Split(',');
            if (f.Length < 4) throw new ArgumentException("device '" + spec + "': expected SN,TYPE,ADDR,IP[,NAME]");
            string sn = f[0].Trim(), ip = f[3].Trim();
            int type = int.Parse(f[1].Trim(), NumberStyles.HexNumber), addr = int.Parse(f[2].Trim());
            if (sn.Length == 0 || Encoding.ASCII.GetByteCount(sn) > 16) throw new ArgumentException("device '" + spec + "': SN must be 1..16 characters");
            if (addr < 1 || addr > 247) throw new ArgumentException("device '" + spec + "': address must be 1..247");
            System.Net.IPAddress.Parse(ip);
            string name = f.Length > 4 && f[4].Trim().Length > 0 ? f[4].Trim()
                : type == 0xA001 ? "SG30KTL" : type == 0xA002 ? "SG60KTL" : type == 0xA080 ? "SG110CX" : "DEV" + type.ToString("X4");
            return new Device(sn, type, addr, ip, name, baud);
        }

        public static void Log(string s)
        {
            lock (logLock) Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff ") + s);
        }

        public static string Hex(byte[] b, int max)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < b.Length && i < max; i++) sb.Append(i > 0 ? " " : "").Append(b[i].ToString("X2"));
            if (b.Length > max) sb.Append(" ..(" + b.Length + " B)");
            return sb.ToString();
        }

        // Modbus CRC-16 (0xFFFF, 0xA001); low byte goes first on the wire. A whole frame gives 0.
        public static int Crc16(byte[] b, int n)
        {
            int c = 0xFFFF;
            for (int i = 0; i < n; i++)
            {
                c ^= b[i];
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? c >> 1 ^ 0xA001 : c >> 1;
            }
            return c;
        }
    }
}
