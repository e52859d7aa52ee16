// Stand-in for the device hardware (not the maker's firmware): one simulated inverter with its
// register bank, the search/addressing registers, a clock, live running values and the IAP-V2
// bootloader. Every answer is computed from the request and this state.
//
// Addresses here are wire addresses (what travels in the frame). The program's pages name a
// register r and send r-1 (e.g. the info view's "4990" is wire 4989); the IAP code (updata.cs),
// the clock (4999) and the search frames (4805...) put their numbers on the wire as they are.
using System;
using System.Collections.Generic;
using System.Text;

namespace DeviceStandIn
{
    class Device
    {
        public string Sn, Ip, Name;
        public int Type, Addr, Index;
        public bool Confirmed;          // confirmed by 4865 in the current search: no answer to "search rest"
        public int SkipFirst;           // number of "search first" broadcasts still to ignore (--no-first)
        public bool BadCrc;             // serial replies carry a wrong CRC (--bad-crc)
        public int Window = 10;         // reply window factor written at 4885
        public int Baud, PendingBaud;   // serial speed the device listens at (checked only with --check-baud)
        public bool Dhcp;
        public object NetState;         // sockets of this device (Links.cs)

        const int Rated = 30000;        // W, for the simulated running values
        readonly Dictionary<int, ushort> hold = new Dictionary<int, ushort>();   // FC03 / FC06 / FC10
        readonly Dictionary<int, ushort> input = new Dictionary<int, ushort>();  // FC04
        readonly DateTime started = DateTime.Now;
        TimeSpan clockOffset;

        // IAP-V2 bootloader state
        static readonly byte[] IapPassword = { 0xA1, 0x90, 0x75, 0xF7, 0x09, 0xA2, 0xC7, 0x43 };
        public int McuCount = 1, Attributes = 0x0008;   // bit 3: baud rate may be adjusted
        int iapState = 1;                               // 1 none, 2 upgrading, 3 fault, 4 success
        uint anomaly, lowerOk;
        bool loggedIn;
        int timeoutMin;
        DateTime lastIap;
        byte[] fileVer, fileCrc, image;
        bool[] got;
        int fileLen, pkgLen, total, gotCount;

        // Version strings (old-protocol info view and pre-upgrade read): code 36000/36015/36030/36045.
        public static readonly int[] VersionRegs = { 35999, 36014, 36029, 36044 };
        static readonly string[] VersionMcus = { "LCD", "DSP", "PVD", "CPLD" };

        public Device(string sn, int type, int addr, string ip, string name, int baud)
        {
            Sn = sn; Type = type; Addr = addr; Ip = ip; Name = name; Baud = baud;
            for (int i = 0; i < 4; i++)
                SetString(input, VersionRegs[i], VersionMcus[i] + "_" + name + "_V10_A", 30);
        }

        static void SetString(Dictionary<int, ushort> bank, int reg, string s, int bytes)
        {
            var b = new byte[bytes];
            var a = Encoding.ASCII.GetBytes(s);
            Array.Copy(a, b, Math.Min(a.Length, bytes));
            for (int i = 0; i < bytes / 2; i++) bank[reg + i] = (ushort)(b[2 * i] << 8 | b[2 * i + 1]);
        }

        byte[] SnBytes(int n)
        {
            var b = new byte[n];
            var a = Encoding.ASCII.GetBytes(Sn);
            Array.Copy(a, b, Math.Min(a.Length, n));
            return b;
        }

        bool SnIs(byte[] d)
        {
            return d.Length >= 16 && Encoding.ASCII.GetString(d, 0, 16).TrimEnd('\0', ' ') == Sn;
        }

        static int W(byte[] d, int i) { return i + 1 < d.Length ? d[i] << 8 | d[i + 1] : 0; }

        static byte[] Exc(byte[] p, int code) { return new byte[] { p[0], (byte)(p[1] | 0x80), (byte)code }; }

        // Handles one request PDU (unit, fc, ...). Returns the reply PDU or null (no reply).
        // bcast: unit 0 (only an SN-targeted broadcast write gets a reply, from that device). p2p: TCP, where
        // unit 0 simply means "this device".
        public byte[] Handle(byte[] p, bool serial, bool p2p)
        {
            bool bcast = p[0] == 0;
            CheckIapTimeout();
            int fc = p[1];
            if (fc != 3 && fc != 4 && fc != 6 && fc != 16) return bcast && !p2p ? null : Exc(p, 1);
            if (p.Length < 6) return null;
            int start = p[2] << 8 | p[3], n = p[4] << 8 | p[5];
            if (fc == 3 || fc == 4)
            {
                bool search = bcast && fc == 4 && (start == 4805 || start == 4835);
                if (search)
                {
                    if (start == 4805) { Confirmed = false; if (SkipFirst > 0) { SkipFirst--; return null; } }
                    else if (Confirmed) return null;
                }
                else if (bcast && !p2p) return null;
                if (n < 1 || n > 125) return Exc(p, 3);
                if (Program.NoReg.Contains(start + 1)) return Exc(p, 2);
                var r = new byte[3 + 2 * n];
                r[0] = search ? (byte)Addr : p[0]; r[1] = (byte)fc; r[2] = (byte)(2 * n);
                for (int i = 0; i < n; i++)
                {
                    int v = Read(fc, start + i);
                    r[3 + 2 * i] = (byte)(v >> 8); r[4 + 2 * i] = (byte)v;
                }
                return r;
            }
            if (fc == 6 || fc == 16)
            {
                byte[] data;
                if (fc == 6) { n = 1; data = new[] { p[4], p[5] }; }
                else
                {
                    // a byte count of 2n+1 (one byte past the last register) is taken too
                    if (p.Length < 7 || n < 1 || n > 123 || p[6] / 2 != n || p.Length < 7 + p[6])
                        return bcast && !p2p ? null : Exc(p, 3);
                    data = new byte[p[6]];
                    Array.Copy(p, 7, data, 0, data.Length);
                }
                bool snMatch;
                int code = Write(start, n, data, out snMatch);
                if (code < 0) return null;                               // SN-targeted, not this device
                if (bcast && !p2p && !snMatch) return null;                 // plain broadcast: no reply; SN-targeted ones answer
                if (code > 0) return Exc(p, code);
                byte u = bcast ? (byte)Addr : p[0];
                return fc == 6 ? new byte[] { u, 6, p[2], p[3], p[4], p[5] }
                               : new byte[] { u, 16, p[2], p[3], p[4], p[5] };
            }
            return null;
        }

        public int Read(int fc, int w)
        {
            ushort v;
            int x;
            if (fc == 3) return HoldLive(w, out v) || hold.TryGetValue(w, out v) ? v : w >= 32199 && w < 32263 && Running(w + 1, out x) ? x : 0;
            if (InputLive(w, out v) || input.TryGetValue(w, out v)) return v;
            return hold.TryGetValue(w, out v) ? v : 0;   // FC04 falls back to what FC10 wrote
        }

        // ---- writes ----
        // Returns 0 ok, >0 Modbus exception code, -1 "addressed to another SN".
        int Write(int start, int n, byte[] d, out bool snMatch)
        {
            snMatch = false;
            int code = 0;
            switch (start)
            {
                case 4865:   // confirm: SN16
                    if (!SnIs(d)) return -1;
                    snMatch = true; Confirmed = true;
                    Program.Log("  " + Sn + " confirmed");
                    break;
                case 4873:   // set address: SN16, 00, addr [, ip1..ip4]
                    if (d.Length < 18 || !SnIs(d)) return -1;
                    snMatch = true;
                    if (d[17] < 1 || d[17] > 247) return 3;
                    Addr = d[17];
                    if (d.Length >= 22 && d[18] != 0)
                    {
                        string ip = d[18] + "." + d[19] + "." + d[20] + "." + d[21];
                        if (ip != Ip) { Ip = ip; Links.Rebind(this); }
                    }
                    Program.Log("  " + Sn + " now address " + Addr + (d.Length >= 22 ? ", IP " + Ip : ""));
                    break;
                case 4885: Window = Math.Max(1, W(d, 0)); break;
                case 4886: if (W(d, 0) == 0xAA) Confirmed = false; break;
                case 4887:   // 00 AA: DHCP on; 00 55 + mask4 + gateway4: static
                    if (W(d, 0) == 0xAA) Dhcp = true;
                    else if (W(d, 0) == 0x55 && d.Length >= 10) Dhcp = false;
                    else return 3;
                    break;
                case 20009: code = IapLogin(d); break;
                case 20021: code = IapFileRecord(d); break;
                case 20044: return IapPackage(d);
                case 21003: PendingBaud = W(d, 0) | W(d, 2) << 16; break;
                case 21005:
                    if ((W(d, 0) | W(d, 2) << 16) != PendingBaud) return 3;
                    Baud = PendingBaud;
                    Program.Log("  " + Sn + " serial speed now " + Baud);
                    break;
            }
            if (code != 0) return code;
            if (start <= 5004 && start + n > 4999)
            {   // clock: year, month, day, hour, minute, second at 4999..5004
                var c = Clock();
                int[] t = { c.Year, c.Month, c.Day, c.Hour, c.Minute, c.Second };
                for (int i = 0; i < n; i++) if (start + i >= 4999 && start + i <= 5004) t[start + i - 4999] = W(d, 2 * i);
                try { clockOffset = new DateTime(t[0], t[1], t[2], t[3], t[4], t[5]) - DateTime.Now; }
                catch (ArgumentException) { return 3; }
            }
            for (int i = 0; i < n; i++) hold[start + i] = (ushort)W(d, 2 * i);
            if (start <= 4998 && start + n > 4989)
            {   // SN at 4989..4998 (20 bytes)
                var sb = SnBytes(20);
                for (int i = 0; i < n; i++)
                {
                    int k = start + i - 4989;
                    if (k >= 0 && k < 10) { sb[2 * k] = d[2 * i]; sb[2 * k + 1] = d[2 * i + 1]; }
                }
                Sn = Encoding.ASCII.GetString(sb).TrimEnd('\0', ' ');
            }
            return 0;
        }

        DateTime Clock() { return DateTime.Now + clockOffset; }

        // ---- reads computed from state ----
        bool HoldLive(int w, out ushort v)
        {
            int x;
            if (w >= 4999 && w <= 5004)
            {
                var c = Clock();
                x = new[] { c.Year, c.Month, c.Day, c.Hour, c.Minute, c.Second }[w - 4999];
            }
            else if (w >= 4989 && w <= 4998) return InputLive(w, out v);   // SN: FC03 reads it where FC04 does (SN page)
            else if (w == 19999) x = 0x0100;   // protocol version: updata.iapVer reads 8208 (V2)
            else if (w == 20000) x = 0x0200;
            else if (w == 20002) x = McuCount;
            else if (w == 20003) x = Attributes;
            else if (w == 20004) x = iapState;
            else if (w == 20005 || w == 20006) x = (int)(w == 20005 ? anomaly & 0xFFFF : anomaly >> 16);
            else if (w == 20007 || w == 20008) x = (int)(w == 20007 ? lowerOk & 0xFFFF : lowerOk >> 16);
            else if (w == 20044) x = image == null ? 0 : FirstMissing() == 0 ? total : FirstMissing();
            else if (w == 20166) x = gotCount;
            else if (w >= 20170 && w <= 20174) x = LostReport(w - 20170);
            else { v = 0; return false; }
            v = (ushort)x;
            return true;
        }

        bool InputLive(int w, out ushort v)
        {
            int x;
            if (w >= 4989 && w <= 4998) { var b = SnBytes(20); int k = w - 4989; x = b[2 * k] << 8 | b[2 * k + 1]; }
            else if (w == 4999) x = Type;
            else if (w >= 4805 && w <= 4816) x = SearchRecord(w - 4805);
            else if (w >= 4835 && w <= 4846) x = SearchRecord(w - 4835);
            else if (!Running(w + 1, out x)) { v = 0; return false; }
            v = (ushort)x;
            return true;
        }

        // Search answer: SN16, type, address, IP (two registers).
        int SearchRecord(int k)
        {
            if (k < 8) { var b = SnBytes(16); return b[2 * k] << 8 | b[2 * k + 1]; }
            if (k == 8) return Type;
            if (k == 9) return Addr;
            var ip = Ip.Split('.');
            if (k == 10) return int.Parse(ip[0]) << 8 | int.Parse(ip[1]);
            return int.Parse(ip[2]) << 8 | int.Parse(ip[3]);
        }

        // Running values of the info view, by the code's register number (U32: low word first); FC04,
        // and FC03 for 32200-32263. Registers not named here read 0 or what FC10 wrote (5038 fault code).
        bool Running(int r, out int x)
        {
            double t = (DateTime.Now - started).TotalSeconds;
            double p = Rated * (0.6 + 0.2 * Math.Sin(t * 2 * Math.PI / 300));   // AC power, W
            double pdc = p * 1.03, pl = 0.4 * p, pg = p - pl;                    // DC, local load, grid export
            long pl32 = (long)pl, pg3 = (long)(pg / 3), pg32 = (long)pg;
            long daily = (long)(0.6 * Rated * t / 3600 / 100);                   // 0.1 kWh
            long totalKwh = 20000 + daily / 10, hours = 1000 + (long)(t / 3600);
            switch (r)
            {
                case 5001: x = Rated / 100; break;                                // 0.1 kW
                case 5002: x = 2; break;
                case 5003: x = (int)daily; break;
                case 5004: case 5005: x = (int)(r == 5004 ? totalKwh & 0xFFFF : totalKwh >> 16); break;
                case 5006: case 5007: x = (int)(r == 5006 ? hours & 0xFFFF : hours >> 16); break;
                case 5008: x = (int)(350 + 100 * p / Rated); break;               // 0.1 C
                case 5011: case 5013: x = r == 5011 ? 6000 : 5980; break;         // MPPT voltage, 0.1 V
                case 5012: case 5014: x = (int)(pdc / 2 / 600 * 10); break;       // MPPT current, 0.1 A
                case 5015: case 5016: x = 0xFFFF; break;                          // no third MPPT
                case 5017: case 5018: x = (int)(r == 5017 ? (long)pdc & 0xFFFF : (long)pdc >> 16); break;
                case 5019: case 5020: case 5021: x = 2300; break;                 // 0.1 V
                case 5022: case 5023: case 5024: x = (int)(p / 3 / 230 * 10); break;
                case 5031: case 5032: x = (int)(r == 5031 ? (long)p & 0xFFFF : (long)p >> 16); break;
                case 5035: x = 1000; break;                                       // power factor 0.001
                case 5036: x = 500; break;                                        // 0.1 Hz
                case 5071: x = 1500; break;                                       // insulation, kOhm
                case 5049: x = Rated / 200; break;                                // 0.1 kvar
                case 5113: case 5114: x = r == 5113 ? 48 : 80; break;             // battery V, SOC %
                case 5115: case 5116: x = r == 5115 ? 564 : 576; break;           // 0.1 V
                case 5117: case 5118: x = 0xFFFF; break;                          // not present
                case 5128: case 5147: x = r == 5128 ? 250 : 30; break;
                case 5146: x = 0xFFF6; break;                                     // -1.0
                // local load 7013-7030 (0.01): PF, Hz, then per phase A, B, C: A, V, kW, kvar, PF; total kW
                case 7013: case 7019: case 7024: case 7029: x = 98; break;
                case 7014: x = 5000; break;
                case 7015: case 7020: case 7025: x = (int)(pl / 3 / 230 * 100); break;
                case 7016: case 7021: case 7026: x = 23000; break;
                case 7017: case 7022: case 7027: x = (int)(pl / 3 / 10); break;
                case 7018: case 7023: case 7028: x = (int)(pl / 3 / 50); break;
                case 7030: x = (int)(pl / 10); break;
                // old protocol power management 36125-36256
                case 36125: case 36126: case 36129: x = 100; break;
                case 36127: x = 50; break;
                case 36130: case 36131: case 36132: x = r == 36130 ? 2700 : r == 36131 ? 3000 : 2000; break;   // 0.01 kW
                case 36139: case 36140: x = (int)(r == 36139 ? pl32 & 0xFFFF : pl32 >> 16); break;
                case 36191: x = 10; break;
                case 36192: case 36193: x = (int)((r == 36192 ? pl : p) / 100); break;   // 0.1 kW
                case 36195: case 36196: case 36200: x = 1; break;
                case 36253: x = 5000; break;                                      // switching frequency, Hz
                case 36255: x = Rated / 100; break;
                // new protocol 32200-32263 (FC03) and 30020-30030
                case 32203: case 32204: case 32263: x = 1; break;
                case 32205: case 32206: case 32207: x = 23000; break;             // 0.01 V
                case 32208: case 32210: case 32212: x = (int)(pg3 & 0xFFFF); break;
                case 32209: case 32211: case 32213: x = (int)(pg3 >> 16); break;
                case 32214: case 32215: x = (int)(r == 32214 ? pg32 & 0xFFFF : pg32 >> 16); break;
                case 32218: x = 500; break;
                case 32219: case 32220: case 32221: x = 2300; break;
                case 32226: case 32228: x = r == 32226 ? 650 : 5; break;
                case 32230: case 32231: case 32232: x = (int)(p / 3 / 230 * 10); break;
                case 32233: case 32234: case 32235: x = (int)(p / 3); break;
                case 32236: case 32237: case 32238: x = (int)(pg / 3 / 230); break;
                case 30020: x = 1000; break;
                case 30021: case 30024: x = 10; break;
                case 30022: x = 500; break;
                case 30030: x = 5000; break;
                default: x = 0; return false;
            }
            return true;
        }

        // ---- IAP-V2 bootloader ----
        void CheckIapTimeout()
        {
            if (loggedIn && timeoutMin > 0 && iapState == 2 && (DateTime.Now - lastIap).TotalMinutes > timeoutMin)
            {
                loggedIn = false; iapState = 1; anomaly |= 4;
                Program.Log("  " + Sn + " IAP timeout, logged out");
            }
            if (loggedIn) lastIap = DateTime.Now;
        }

        int IapLogin(byte[] d)   // 9 registers: 00 AA|55, password 8 bytes, 00 timeout, ..., 00 iapcmd
        {
            if (d.Length < 18) return 3;
            if (d[1] == 0xAA)
            {
                for (int i = 0; i < 8; i++)
                    if (d[2 + i] != IapPassword[i]) { anomaly |= 2; return 0; }
                loggedIn = true; anomaly = 0; timeoutMin = d[11]; lastIap = DateTime.Now;
                if (iapState != 5) iapState = 2;
                Program.Log("  " + Sn + " IAP login, state 2");
            }
            else if (d[1] == 0x55)
            {
                if (loggedIn && iapState == 2) { iapState = 1; anomaly |= 8; }
                loggedIn = false;
                Program.Log("  " + Sn + " IAP logout, state " + iapState);
            }
            else return 3;
            return 0;
        }

        // 23 registers: version 30 bytes, autoid, 1, CRC 4 bytes, length (low, high word), package length, count.
        int IapFileRecord(byte[] d)
        {
            if (!loggedIn) { anomaly |= 1; return 4; }
            if (d.Length < 46) return 3;
            int len = W(d, 38) | W(d, 40) << 16, plen = W(d, 42), count = W(d, 44);
            if (plen < 2 || plen > 238 || len < 1 || len > 64 << 20 || count != (len + plen - 1) / plen) return 3;
            if (!Encoding.ASCII.GetString(d, 0, 30).Contains("_" + Name + "_"))
            {   // a file of another model: taken, but the upgrade faults (anomaly 16, model mismatch)
                iapState = 3; anomaly |= 16;
                Program.Log("  " + Sn + " IAP file of another model, state 3");
                return 0;
            }
            fileVer = new byte[30]; Array.Copy(d, 0, fileVer, 0, 30);
            fileCrc = new byte[4]; Array.Copy(d, 34, fileCrc, 0, 4);
            fileLen = len; pkgLen = plen; total = count;
            image = new byte[len]; got = new bool[count]; gotCount = 0;
            iapState = 2; anomaly = 0; lowerOk = 0;
            Program.Log("  " + Sn + " IAP file " + Encoding.ASCII.GetString(fileVer).TrimEnd('\0') + ", " + len + " bytes, " + count + " packages");
            return 0;
        }

        // pkgno, offset (low, high word), length, data
        int IapPackage(byte[] d)
        {
            if (!loggedIn) { anomaly |= 1; return 4; }
            if (image == null || (iapState != 2 && iapState != 4)) return 4;
            if (d.Length < 8) return 3;
            int no = W(d, 0), off = W(d, 2) | W(d, 4) << 16, len = W(d, 6);
            if (no < 1 || no > total || off != (no - 1) * pkgLen || len != Math.Min(pkgLen, fileLen - off)) return 3;
            Array.Copy(d, 8, image, off, Math.Min(len, d.Length - 8));
            if (!got[no - 1]) { got[no - 1] = true; gotCount++; }
            if (gotCount == total) FinishImage();
            return 0;
        }

        void FinishImage()
        {
            var c = Sgu.Crc32(image);
            bool ok = true, rev = true;
            for (int i = 0; i < 4; i++) { ok &= c[i] == fileCrc[i]; rev &= c[i] == fileCrc[3 - i]; }
            if (!ok && !rev)
            {
                iapState = 3; anomaly |= 512;
                Program.Log("  " + Sn + " IAP image complete but CRC differs: state 3, file check failure");
                return;
            }
            iapState = 4; lowerOk = (uint)((1L << McuCount) - 1);
            string ver = Encoding.ASCII.GetString(fileVer).TrimEnd('\0', ' ');
            int slot = ver.Contains("DSP") ? 1 : ver.Contains("PVD") ? 2 : ver.Contains("CPLD") ? 3 : 0;
            for (int i = 0; i < 15; i++) input[VersionRegs[slot] + i] = (ushort)(fileVer[2 * i] << 8 | fileVer[2 * i + 1]);
            Program.Log("  " + Sn + " IAP image complete, state 4, version " + ver);
        }

        int FirstMissing()
        {
            for (int i = 0; i < total; i++) if (!got[i]) return i + 1;
            return 0;
        }

        // 20170..20174: lost package number, offset (low, high word), length, number of lost packages
        int LostReport(int k)
        {
            int m = image == null ? 0 : FirstMissing();
            if (m == 0) return 0;
            int off = (m - 1) * pkgLen;
            switch (k)
            {
                case 0: return m;
                case 1: return off & 0xFFFF;
                case 2: return off >> 16;
                case 3: return Math.Min(pkgLen, fileLen - off);
                default: return total - gotCount;
            }
        }
    }
}
