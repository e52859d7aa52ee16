/*
 * Tests of the upgrade tab: adding, replacing and refusing .sgu files, HMI upgrades over serial,
 * TCP and UDP against StandIn devices, stopping an upgrade, and the version, DSP-failure and
 * attribute parsers. Settings writes the key and file path into the program's IAP settings, and
 * Sgu has the DeviceStandIn packer build an image; both happen before the main form opens.
 * Upgraded is the usual wait condition: a result cell with the expected text and the upgrade
 * thread finished. xUnit builds a new instance per test, so Dispose removes that test's decrypted
 * images and a Config folder only if this instance found none.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using IapAtributeAnaly;
using iConfig.Language;
using Xunit;

namespace iConfig.Tests
{
    [Collection("ui")]
    public class UpgradeTests : IDisposable
    {
        private const string Port = "/dev/ttyUSB7";
        /// <summary>
        /// Sixteen-character key used both by the packer and in the program's settings; a file
        /// packed with another key must be refused.
        /// </summary>
        private const string Key = "UpgradeTestKey16";
        // the program keeps its IAP settings and writes the decrypted image next to its executable
        private static readonly string Cfg = Path.Combine(Application.StartupPath, "Config");
        /// <summary>
        /// Recorded when the instance is built, so Dispose deletes Config only if it didn't exist
        /// before this test.
        /// </summary>
        private readonly bool madeCfg = !Directory.Exists(Cfg);

        public void Dispose()
        {
            foreach (string f in Directory.GetFiles(Application.StartupPath, "LCD_SG30KTL_V1*")) File.Delete(f);
            if (madeCfg && Directory.Exists(Cfg)) Directory.Delete(Cfg, true);
        }

        // the IAP settings with the key and the file to load when the upgrade tab opens
        private static void Settings(string sgu)
        {
            Directory.CreateDirectory(Cfg);
            // Copies the working directory's SystemMemoParameters.ini with the empty SguKey= and
            // SGUFilePath= entries filled in; an empty sgu leaves the path entry empty.
            File.WriteAllText(Path.Combine(Cfg, "SystemMemoParameters.ini"), File.ReadAllText("Config/SystemMemoParameters.ini").Replace("SguKey=", "SguKey=" + Key).Replace("SGUFilePath=", "SGUFilePath=" + sgu));
        }

        // an .sgu made by the stand-in's packer: APP version app, n code bytes
        private static string Sgu(string app, int n, string key)
        {
            string stubs = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(stubs, "stubs"))) stubs = Path.GetDirectoryName(stubs.TrimEnd('/'));
            // The file name without extension, such as LCD_SG30KTL_V11_A, is the version text the
            // program shows and compares.
            string sgu = Path.GetFullPath(app + ".sgu");
            // info.txt gives model SG30KTL and device version V1.01-1, which the file grid shows;
            // code.txt holds n bytes, byte i being i*7 modulo 256.
            File.WriteAllText("info.txt", "[DEV]\r\nMOD=SG30KTL\r\nDVER=V1.01-1\r\n[PCB1]\r\nPBNO=PB001\r\n[MCU1]\r\nAPP=" + app + "\r\n");
            File.WriteAllBytes("code.txt", Enumerable.Range(0, n).Select(i => (byte)(i * 7)).ToArray());
            // WaitForExit blocks until the packer has written the .sgu file.
            Process.Start(new ProcessStartInfo("mono", stubs + "/stubs/DeviceStandIn/bin/Release/net48/DeviceStandIn.exe --make-sgu " + sgu + " --info info.txt --code code.txt --key " + key) { UseShellExecute = false, RedirectStandardOutput = true }).WaitForExit();
            return sgu;
        }

        private static DataGridViewCell Result(mainForm main, int row)
        {
            DataGridView dgv = Fixture.Field<DataGridView>(main, "dgvResult");
            // Returns null while the grid has no such row yet, so Upgraded can be polled from the
            // start.
            return dgv.Rows.Count > row ? dgv.Rows[row].Cells["upgrade_info"] : null;
        }

        private static bool Upgraded(mainForm main, int row, string text)
        {
            DataGridViewCell c = Result(main, row);
            // the upgrade thread has ended, so nothing of it reaches the window after the test closes it
            return c != null && text.Equals(c.Value) && !main.bIsUpdate && !Fixture.Field<Thread>(main, "thIapshow").IsAlive;
        }

        [Fact]
        public void UpgradeFileIsAddedReplacedAndDeletedAndACorruptFileOrOneOfAnotherKeyIsRefused()
        {
            Fixture.NewWorkDir();
            Settings("");
            // v11 and v12 are valid files; next is the path the file-dialog callback types in,
            // changed before each add.
            string v11 = Sgu("LCD_SG30KTL_V11_A", 1000, Key), v12 = Sgu("LCD_SG30KTL_V12_A", 1000, Key), next = v11;
            byte[] b = File.ReadAllBytes(v12);
            // V13 is V12 with one bit flipped at offset 70, and V14 is V12 with only its last byte
            // flipped; these two and the file packed under another key must each be refused with
            // "File error".
            b[70] ^= 1;
            File.WriteAllBytes("LCD_SG30KTL_V13_A.sgu", b);
            b[70] ^= 1;
            b[b.Length - 1] ^= 1;
            File.WriteAllBytes("LCD_SG30KTL_V14_A.sgu", b);
            string[] bad = { Path.GetFullPath("LCD_SG30KTL_V13_A.sgu"), Path.GetFullPath("LCD_SG30KTL_V14_A.sgu"), Sgu("LCD_SG30KTL_V15_A", 1000, "AnotherKey123456") };
            Dbopt.SQLiteHelper.ExecuteSql("INSERT INTO devcomMgr VALUES(1,'" + Port + "','NET0001',1,'SG30KTL')");
            // Mono's file dialog opens its last folder, else the Desktop, and stops at a box when neither exists
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            using (Dialogs dialogs = new Dialogs())
            using (mainForm main = Fixture.OpenMain("super3333"))
            {
                dialogs.Answer = (f, text) =>
                {
                    // Only the Open dialog is driven: the first empty ComboBox gets the path and
                    // Open is pressed from the message loop; other dialogs get Yes.
                    if (!text.StartsWith("Open")) return DialogResult.Yes;
                    f.Controls.OfType<ComboBox>().First(c => c.Text == "").Text = next;
                    f.BeginInvoke((Action)f.Controls.OfType<Button>().First(c => c.Text == "Open").PerformClick);
                    return DialogResult.None;
                };
                System.Data.DataTable files = Fixture.Field<System.Data.DataTable>(main, "onlineUp_table");
                // Each file row is shown as model|device version|file name.
                Func<string> shown = () => string.Join(";", files.Rows.Cast<System.Data.DataRow>().Select(r => r[1] + "|" + r[2] + "|" + r[3]));
                Fixture.Call(main, "toolStripButton1_Click", main, EventArgs.Empty);
                Fixture.Call(main, "btnAddFile_Click", main, EventArgs.Empty);
                Assert.True(Dialogs.Pump(() => files.Rows.Count == 1, 5000), dialogs.All);
                Assert.Equal("SG30KTL|V1.01-1|LCD_SG30KTL_V11_A", shown());
                // Collects the header texts of both grids; opening the tab again after switching
                // tabs must give the same list, so no columns are added twice.
                Func<string> columns = () => string.Join(",", new[] { "dataGridViewUP", "dgvResult" }.SelectMany(g => Fixture.Field<DataGridView>(main, g).Columns.Cast<DataGridViewColumn>()).Select(c => c.HeaderText));
                string first = columns();
                Assert.DoesNotContain("upgrade_info", first);
                main.TabPageView(1);
                Fixture.Call(main, "toolStripButton1_Click", main, EventArgs.Empty);
                Assert.Equal(first, columns());
                next = v12;
                // Adding V12 replaces V11: still one row, now V12.
                Fixture.Call(main, "btnAddFile_Click", main, EventArgs.Empty);
                Assert.True(Dialogs.Pump(() => shown().Contains("V12"), 5000), dialogs.All);
                Assert.Equal("SG30KTL|V1.01-1|LCD_SG30KTL_V12_A", shown());
                // A click on column 5 of row 0 removes the file row.
                Fixture.Call(main, "dataGridViewUP_CellClick", main, new DataGridViewCellEventArgs(5, 0));
                Assert.Equal(0, files.Rows.Count);
                foreach (string f in bad)
                {
                    // Seen is cleared so that the "File error" found comes from this file's
                    // attempt.
                    dialogs.Seen.Clear();
                    next = f;
                    Fixture.Call(main, "btnAddFile_Click", main, EventArgs.Empty);
                    Assert.True(Dialogs.Pump(() => dialogs.All.Contains("File error"), 5000), f + dialogs.All);
                    Assert.Equal(0, files.Rows.Count);
                }
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void HmiUpgradeSendsTheWholeImageToOneDeviceOverSerialOrTcp(bool serial)
        {
            Fixture.NewWorkDir();
            // 3000 code bytes; the StandIn must report 3024 bytes, 24 more than the code, in 15
            // packages.
            Settings(Sgu("LCD_SG30KTL_V11_A", 3000, Key));
            Dbopt.SQLiteHelper.ExecuteSql(serial ? "INSERT INTO devcomMgr VALUES(1,'" + Port + "','NET0001',1,'SG30KTL')" : "INSERT INTO devnetMgr VALUES(1,'NET','NET0001',1,'127.0.0.72','SG30KTL')");
            LanType.channeltype = 1;
            using (StandIn standIn = new StandIn(Port, "--no-udp-any", "NET0001,A001,1,127.0.0.72"))
            using (Dialogs dialogs = new Dialogs())
            using (mainForm main = Fixture.OpenMain("super3333"))
            {
                Fixture.Call(main, "toolStripButton1_Click", main, EventArgs.Empty);
                // Checking the HMI button starts the upgrade; Upgraded also waits for the upgrade
                // thread to end.
                Fixture.Field<RadioButton>(main, "radioButtonHMI").Checked = true;
                Assert.True(Dialogs.Pump(() => Upgraded(main, 0, "Upgrade successful"), 60000), dialogs.All + standIn.Text);
                Assert.Contains("NET0001 IAP file LCD_SG30KTL_V11_A, 3024 bytes, 15 packages", standIn.Text);
                Assert.Contains("NET0001 IAP image complete, state 4", standIn.Text);
                // Only the serial run makes the device switch to 57600 baud.
                Assert.Equal(serial, standIn.Text.Contains("NET0001 serial speed now 57600"));
                Assert.Contains("File packages:15", Fixture.Field<RichTextBox>(main, "richTextBoxIap").Text);
            }
        }

        [Fact]
        public void UdpUpgradeReachesSeveralDevicesAndTheSameVersionAgainAsksForAForcedUpgrade()
        {
            Fixture.NewWorkDir();
            Settings(Sgu("LCD_SG30KTL_V11_A", 3000, Key));
            Dbopt.SQLiteHelper.ExecuteSql("INSERT INTO devnetMgr VALUES(1,'NET','NET0001',1,'127.0.0.72','SG30KTL'),(2,'NET','NET0004',4,'127.0.0.75','SG30KTL')");
            using (StandIn standIn = new StandIn(Port, "", "NET0001,A001,1,127.0.0.72", "NET0004,A001,4,127.0.0.75"))
            using (Dialogs dialogs = new Dialogs())
            using (mainForm main = Fixture.OpenMain("super3333"))
            {
                main.searchobj.broadcastip = "127.255.255.255";
                Fixture.Call(main, "toolStripButton1_Click", main, EventArgs.Empty);
                // Checking the first type node and calling treeViewClick selects both SG30KTL
                // devices for the upgrade.
                main.treeView1.Nodes[0].Nodes[0].Checked = true;
                Fixture.Call(main, "treeViewClick");
                Fixture.Field<RadioButton>(main, "radioButtonHMI").Checked = true;
                Assert.True(Dialogs.Pump(() => Upgraded(main, 0, "Upgrade successful") && Upgraded(main, 1, "Upgrade successful"), 60000), dialogs.All + standIn.Text);
                Assert.Contains("UDP  0.0.0.0:502", standIn.Text);
                Assert.Contains("NET0001 IAP image complete, state 4", standIn.Text);
                Assert.Contains("NET0004 IAP image complete, state 4", standIn.Text);
                // A second upgrade with the same version asks to force it; answering No must end
                // both rows with "Fail: forced upgrade cancelled".
                dialogs.Answer = (f, text) => DialogResult.No;
                Fixture.Call(main, "UpgradeMethod", 36000);
                Assert.True(Dialogs.Pump(() => Upgraded(main, 1, "Fail: forced upgrade cancelled"), 20000), dialogs.All);
                Assert.Contains("The device already has this version. Force the upgrade?", dialogs.All);
                Assert.Equal("Fail: forced upgrade cancelled", Result(main, 0).Value);
            }
        }

        [Fact]
        public void StopDuringAnUpgradeLogsTheDeviceOutAndReportsTheStop()
        {
            Fixture.NewWorkDir();
            // 600000 code bytes keep the transfer running long enough to press Stop; the pump
            // waits until the StandIn has logged the file record.
            Settings(Sgu("LCD_SG30KTL_V11_A", 600000, Key));
            Dbopt.SQLiteHelper.ExecuteSql("INSERT INTO devcomMgr VALUES(1,'" + Port + "','NET0001',1,'SG30KTL')");
            LanType.channeltype = 1;
            using (StandIn standIn = new StandIn(Port, "--no-udp-any", "NET0001,A001,1,127.0.0.72"))
            using (Dialogs dialogs = new Dialogs())
            using (mainForm main = Fixture.OpenMain("super3333"))
            {
                Fixture.Call(main, "toolStripButton1_Click", main, EventArgs.Empty);
                Fixture.Field<RadioButton>(main, "radioButtonHMI").Checked = true;
                Assert.True(Dialogs.Pump(() => standIn.Text.Contains("IAP file"), 20000), dialogs.All + standIn.Text);
                // While upgrading, adding files and choosing DSP are disabled; after Stop both
                // must be enabled again.
                Assert.False(Fixture.Field<Button>(main, "btnAddFile").Enabled || Fixture.Field<RadioButton>(main, "radioButtonDSP").Enabled);
                Fixture.Call(main, "btnStop_Click", main, EventArgs.Empty);
                Assert.True(Dialogs.Pump(() => Upgraded(main, 0, "Fail: Stop upgrade"), 60000), dialogs.All + standIn.Text);
                Assert.True(Fixture.Field<Button>(main, "btnAddFile").Enabled && Fixture.Field<RadioButton>(main, "radioButtonDSP").Enabled);
                Assert.Contains("NET0001 IAP logout", standIn.Text);
                Assert.DoesNotContain("IAP image complete", standIn.Text);
            }
        }

        [Fact]
        public void FileVersionIsComparedWithTheDeviceVersionOfTheSamePrefix()
        {
            ClassSguAnaly a = new ClassSguAnaly();
            // getVer returns the listed version whose prefix (LCD, DSP) matches the file's, or ""
            // when none does.
            Assert.Equal("LCD_SG30KTL_V10_A", a.getVer("LCD_SG30KTL_V11_A", new[] { "DSP_SG30KTL_V10_A", "LCD_SG30KTL_V10_A" }));
            Assert.Equal("", a.getVer("LCD_SG30KTL_V11_A", new[] { "DSP_SG30KTL_V10_A" }));
            Assert.Equal("SG30KTL", a.sGetVersionMid("LCD_SG30KTL_V10_A"));
            // By these cases compaAppVer returns 0 when the file is newer, 1 when equal and 2 when
            // older; a later letter counts as newer.
            Assert.Equal(0, a.compaAppVer("LCD_SG30KTL_V11_A", "LCD_SG30KTL_V10_A"));
            Assert.Equal(0, a.compaAppVer("LCD_SG30KTL_V11_B", "LCD_SG30KTL_V11_A"));
            Assert.Equal(1, a.compaAppVer("LCD_SG30KTL_V11_A", "LCD_SG30KTL_V11_A"));
            Assert.Equal(2, a.compaAppVer("LCD_SG30KTL_V11_A", "LCD_SG30KTL_V11_B"));
            // V9 is older than V10, so the number is compared as a number: as text "V9" would sort
            // after "V10".
            Assert.Equal(2, a.compaAppVer("LCD_SG30KTL_V9_A", "LCD_SG30KTL_V10_A"));
            // With a list, "nullempt" entries don't stop the match: the result equals the one for
            // V10_A alone.
            Assert.Equal(0, a.compaAppVer("LCD_SG30KTL_V11_A", new[] { "nullempt", "LCD_SG30KTL_V10_A" }));
        }

        [Fact]
        public void SerialUpgradeOfSeveralDevicesSendsTheFileWhenOneOfThemRefusesIt()
        {
            Fixture.NewWorkDir();
            Settings(Sgu("LCD_SG30KTL_V11_A", 3000, Key));
            // NET0001 at address 2 and NET0002 at address 1 share the port; NET0002 is given
            // another model by the StandIn.
            Dbopt.SQLiteHelper.ExecuteSql("INSERT INTO devcomMgr VALUES(1,'" + Port + "','NET0001',2,'SG30KTL'),(2,'" + Port + "','NET0002',1,'SG30KTL')");
            LanType.channeltype = 1;
            // NET0002 is of another model: it takes the file record but faults
            using (StandIn standIn = new StandIn(Port, "--no-udp-any", "NET0001,A001,2,127.0.0.72", "NET0002,A001,1,127.0.0.73,SG60KTL"))
            using (Dialogs dialogs = new Dialogs())
            using (mainForm main = Fixture.OpenMain("super3333"))
            {
                Fixture.Call(main, "toolStripButton1_Click", main, EventArgs.Empty);
                main.treeView1.Nodes[0].Nodes[0].Checked = true;
                Fixture.Call(main, "treeViewClick");
                Fixture.Field<RadioButton>(main, "radioButtonHMI").Checked = true;
                Assert.True(Dialogs.Pump(() => Upgraded(main, 1, "Upgrade successful"), 60000), dialogs.All + standIn.Text);
                Assert.Contains("NET0002 IAP file of another model, state 3", standIn.Text);
                Assert.Contains("NET0001 IAP image complete, state 4", standIn.Text);
                // The first result row shows "Upgrade failed" while NET0001 still received the
                // whole image.
                Assert.Equal("Upgrade failed", Result(main, 0).Value);
            }
        }

        [Fact]
        public void AWriteThatNoDeviceAnswersFails()
        {
            Fixture.NewWorkDir();
            LanType.channeltype = 1;
            using (StandIn standIn = new StandIn(Port, "--no-udp-any", "NET0001,A001,1,127.0.0.72"))
            using (mainForm main = Fixture.OpenMain("super3333"))
            {
                main.searchobj.comPort = Port;
                // A write to address 1, which the StandIn device holds, returns true; one to
                // address 9, where no device answers, returns false.
                Assert.True((bool)Fixture.Call(main, "WriteVar", 0, 1, 21017, 1, 0x55));
                Assert.False((bool)Fixture.Call(main, "WriteVar", 0, 9, 21017, 1, 0x55));
            }
        }

        [Fact]
        public void DspFailuresAreNamedForAnyDspCount()
        {
            Device_Manager.updata up = new Device_Manager.updata("DSP_SG30KTL_V11_A");
            // With no failure bits recorded, the name list is empty.
            Assert.Equal("", Fixture.Call(up, "getDspFailNumber"));
            // 0xFFFFFFFD has every bit set except bit 1; with 40 DSPs, more than 32 bits, the
            // clear bit is reported as DSP "2".
            Fixture.Call(up, "BitCount", 0xFFFFFFFDu);
            up.iapdspnum = 40;
            Assert.Equal("2", Fixture.Call(up, "getDspFailNumber"));
        }

        [Fact]
        public void DeviceAttributesKeepTheirTextsMacsAndEmptyCounts()
        {
            // 230 bytes of 0xFF with zeroed fields filled in: serial at 10, model at 32, text H1.0
            // at 48, six MAC bytes and six zeros at 84, 00 01 at 162 and the firmware name at 164.
            byte[] buf = Enumerable.Repeat((byte)0xFF, 230).ToArray();
            Array.Clear(buf, 10, 20);
            System.Text.Encoding.ASCII.GetBytes("SN123").CopyTo(buf, 10);
            Array.Clear(buf, 32, 36);
            System.Text.Encoding.ASCII.GetBytes("SG30KTL").CopyTo(buf, 32);
            System.Text.Encoding.ASCII.GetBytes("H1.0").CopyTo(buf, 48);
            new byte[] { 0x00, 0x1A, 0x2B, 0x3C, 0x4D, 0x5E, 0, 0, 0, 0, 0, 0 }.CopyTo(buf, 84);
            buf[162] = 0; buf[163] = 1;
            Array.Clear(buf, 164, 30);
            System.Text.Encoding.ASCII.GetBytes("LCD_SG30KTL_V11_A").CopyTo(buf, 164);
            ClassAttriAnaly a = new ClassAttriAnaly("");
            string[,] str = new string[1, 29];
            Assert.True((bool)Fixture.Call(a, "getDevAttr", buf, str, 0));
            // Texts end at their first zero byte; output columns 3, 5, 6 and 21 receive them.
            Assert.Equal(new[] { "SN123", "SG30KTL", "H1.0", "LCD_SG30KTL_V11_A" }, new[] { str[0, 3], str[0, 5], str[0, 6], str[0, 21] });
            // The six MAC bytes are formatted as dashed upper-case hex; the all-zero bytes after
            // them give "nullempt" in column 10.
            Assert.Equal("00-1A-2B-3C-4D-5E", str[0, 9]);
            Assert.Equal("nullempt", str[0, 10]);
            Fixture.Call(a, "struDeviceAttrInfo", new object[] { str });
            System.Data.DataRow row = Fixture.Field<classGroupTab>(a, "classgroupTab").dtabeAttrInfo.Rows[0];
            // struDeviceAttrInfo copies the parsed strings into the group table: these two counts
            // come out DBNull, FirmwareVersionNo is 1 and DevSn is the serial.
            Assert.Equal(DBNull.Value, row["ProtolAddrNumber"]);
            Assert.Equal(DBNull.Value, row["MaintainProtolNo"]);
            Assert.Equal(1, row["FirmwareVersionNo"]);
            Assert.Equal("SN123", row["DevSn"]);
        }
    }
}
