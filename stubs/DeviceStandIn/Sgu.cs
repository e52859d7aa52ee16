// Stand-in for the device hardware (not the maker's firmware): a packer for .sgu firmware files in
// the layout SguFileCls.sguAnaly reads, standing in for the maker's packing tool.
//   bytes 0..63  header: "SGU" at 0, info area length (Int32 LE) at 26..29, info CRC at 32..35,
//                code CRC at 38..41 (each CRC as the 4 bytes CRC32Ret4 returns, so that
//                BitConverter.ToInt32 of the file bytes equals BitConverter.ToInt32 of CRC32Ret4)
//   byte 64...   info area, then code area: each AES-ECB with the key's UTF-8 bytes, plain text
//                zero-padded to a multiple of 16; each CRC is over the padded plain text.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DeviceStandIn
{
    static class Sgu
    {
        const string CodeHead = "[PCB1]\r\n[MCU1]\r\n";

        // CRC-32 (poly 0xEDB88320, init and xor-out 0xFFFFFFFF), most significant byte first,
        // as SguFileCls.CRC32Ret4.
        public static byte[] Crc32(byte[] data)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? c >> 1 ^ 0xEDB88320 : c >> 1;
            }
            c ^= 0xFFFFFFFF;
            return new[] { (byte)(c >> 24), (byte)(c >> 16), (byte)(c >> 8), (byte)c };
        }

        static byte[] Pad16(byte[] a)
        {
            var p = new byte[(a.Length + 15) / 16 * 16];
            Array.Copy(a, p, a.Length);
            return p;
        }

        static byte[] Aes(byte[] data, byte[] key, bool encrypt)
        {
            using (var aes = new RijndaelManaged { Key = key, Mode = CipherMode.ECB, Padding = PaddingMode.None })
            using (var t = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
                return t.TransformFinalBlock(data, 0, data.Length);
        }

        public static int Make(string outPath, string infoPath, string codePath, string keyText)
        {
            var key = Encoding.UTF8.GetBytes(keyText ?? "");
            if (key.Length != 16 && key.Length != 24 && key.Length != 32)
            {
                Console.Error.WriteLine("--key must be 16 bytes (AES-128) in UTF-8 (24 or 32 also work); got " + key.Length);
                return 2;
            }
            var info = Pad16(File.ReadAllBytes(infoPath));
            var codeText = File.ReadAllBytes(codePath);
            string start = Encoding.ASCII.GetString(codeText, 0, Math.Min(codeText.Length, CodeHead.Length));
            if (start != CodeHead && !start.StartsWith("[MODU"))
            {   // the program reads "[PCB1]" and "[MCU1]" from the first two CR-separated lines
                var h = Encoding.ASCII.GetBytes(CodeHead);
                var c = new byte[h.Length + codeText.Length];
                h.CopyTo(c, 0); codeText.CopyTo(c, h.Length);
                codeText = c;
            }
            var code = Pad16(codeText);
            var head = new byte[64];
            Encoding.ASCII.GetBytes("SGU").CopyTo(head, 0);
            BitConverter.GetBytes(info.Length).CopyTo(head, 26);
            Crc32(info).CopyTo(head, 32);
            Crc32(code).CopyTo(head, 38);
            using (var f = File.Create(outPath))
            {
                f.Write(head, 0, 64);
                var ei = Aes(info, key, true); f.Write(ei, 0, ei.Length);
                var ec = Aes(code, key, true); f.Write(ec, 0, ec.Length);
            }
            // read it back the way sguAnaly does
            var all = File.ReadAllBytes(outPath);
            int il = BitConverter.ToInt32(all, 26);
            var di = Aes(Sub(all, 64, il), key, false);
            var dc = Aes(Sub(all, 64 + il, all.Length - 64 - il), key, false);
            bool ok = BitConverter.ToInt32(all, 32) == BitConverter.ToInt32(Crc32(di), 0)
                   && BitConverter.ToInt32(all, 38) == BitConverter.ToInt32(Crc32(dc), 0);
            Console.WriteLine("wrote " + outPath + ": info " + il + " bytes, code " + dc.Length + " bytes, info CRC "
                + BitConverter.ToString(Crc32(di)) + ", code CRC " + BitConverter.ToString(Crc32(dc)) + (ok ? ", checked" : ", CHECK FAILED"));
            return ok ? 0 : 1;
        }

        static byte[] Sub(byte[] a, int off, int n)
        {
            var r = new byte[n];
            Array.Copy(a, off, r, 0, n);
            return r;
        }
    }
}
