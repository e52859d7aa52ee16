/*
 * UI tests that drive the main form's serial search, address assignment, submit, delete, tree
 * checking and saving against a StandIn process serving the devices in Devs on one serial path.
 * Every test starts from Fixture.NewWorkDir, and most first call Search to log in and finish a
 * search before acting. Dialogs answers each modal dialog through its Answer callback, so a test
 * replaces Answer before any step that opens a different dialog. Rows, DeviceNodes and Row read
 * the grid table and the tree as sorted text, so the assertions don't depend on the order replies
 * arrive in. The "ui" collection keeps these tests from running in parallel with the other UI test
 * classes.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using iConfig.Language;
using Xunit;

namespace iConfig.Tests
{
    [Collection("ui")]
    public class SearchTests
    {
        /// <summary>
        /// Serial path the StandIn opens for its link and the search form is set to;
        /// StandIn.Dispose deletes this path afterwards.
        /// </summary>
        private const string Port = "/dev/ttyUSB8";
        /// <summary>
        /// Each entry becomes one --dev argument of the StandIn: serial number, hex device type,
        /// address and an IPv4 address; by the assertions below, types A001, A002 and A080 are
        /// shown as SG30KTL, SG60KTL and SG110CX.
        /// </summary>
        private static readonly string[] Devs = { "SN0001,A001,1,127.0.0.12", "SN0002,A002,2,127.0.0.13", "SN0003,A080,3,127.0.0.14" };

        // login, then the search form as btn_com opens it, filled in and started
        private static mainForm Search(Dialogs dialogs, int isFirst = 0)
        {
            // Logs in with one of the three passwords that StartTests shows are accepted.
            mainForm main = Fixture.OpenMain("super3333");
            // isFirst 0 gives the broadcast search; with a value above 0 the callback also fills
            // numBegin and numEnd, and ManualSearchFindsTheDevicesOfAnAddressRange relies on that
            // range being searched.
            main.isFirst = isFirst;
            // The callback runs for every modal dialog: frmAsk questions get Yes, except the offer
            // to assign addresses, which gets No so the search ends without readdressing; other
            // dialogs apart from the search form get OK.
            dialogs.Answer = (f, text) =>
            {
                if (f is frmAsk) return text.Contains("Assign addresses") ? DialogResult.No : DialogResult.Yes;
                if (!(f is frmSearch_multi)) return DialogResult.OK;
                // The search form is filled in through its private controls: the StandIn's port
                // and an expected count of 3.
                Fixture.Field<ComboBox>(f, "cboPort").SelectedItem = Port;
                Fixture.Field<NumericUpDown>(f, "numCount").Value = 3;
                if (isFirst > 0)
                {
                    // Range 2 to 5 covers addresses 2 and 3 but not 1, so the manual search should
                    // find 2 of the 3 devices.
                    Fixture.Field<NumericUpDown>(f, "numBegin").Value = 2;
                    Fixture.Field<NumericUpDown>(f, "numEnd").Value = 5;
                }
                // BeginInvoke queues the Start click on the form's message loop, so it runs after
                // the callback returns and the form is showing, not inside the callback.
                f.BeginInvoke((Action)(() => Fixture.Call(f, "btnStart_Click", null, EventArgs.Empty)));
                return DialogResult.None;
            };
            main.showSearchFrm("COM");
            // The search finishes on the message loop, so Dialogs.Pump runs it until the tree has
            // a root or 60 s pass; dialogs.All is the failure message, so a timeout reports every
            // dialog text seen.
            Assert.True(Dialogs.Pump(() => main.treeView1.Nodes.Count > 0, 60000), dialogs.All);
            return main;
        }

        private static string[] Rows(mainForm main)
        {
            // Each grid row becomes serial|address|type from columns 3, 4 and 5, sorted, e.g.
            // "SN0002|2|SG60KTL".
            return main.table.Rows.Cast<DataRow>().Select(r => r[3] + "|" + r[4] + "|" + r[5]).OrderBy(s => s).ToArray();
        }

        private static string[] DeviceNodes(mainForm main)
        {
            // The tree has three levels, port root, device-type nodes and device leaves named
            // "#address(serial)"; only the leaf texts are returned, sorted.
            return main.treeView1.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).SelectMany(n => n.Nodes.Cast<TreeNode>())
                .Select(n => n.Text).OrderBy(s => s).ToArray();
        }

        private static DataRow Row(mainForm main, string sn)
        {
            // First throws when no row has that serial, so a missing device fails the test at
            // once.
            return main.table.Rows.Cast<DataRow>().First(r => (string)r[3] == sn);
        }

        [Fact]
        public void BroadcastSearchFindsEveryDeviceOnTheSerialLine()
        {
            // The exact counts asserted in these tests rely on starting without devices saved by
            // an earlier test.
            Fixture.NewWorkDir();
            // The usings are disposed in reverse order, so the form closes before Dialogs and
            // before the StandIn process is killed.
            using (new StandIn(Port, "--no-udp-any", Devs))
            using (Dialogs dialogs = new Dialogs())
            using (mainForm main = Search(dialogs))
            {
                // The broadcast search lists all three devices with their starting addresses, and
                // the root is named after the port.
                Assert.Equal(new[] { "SN0001|1|SG30KTL", "SN0002|2|SG60KTL", "SN0003|3|SG110CX" }, Rows(main));
                Assert.Equal(Port, main.treeView1.Nodes[0].Text);
                Assert.Equal(new[] { "#1(SN0001)", "#2(SN0002)", "#3(SN0003)" }, DeviceNodes(main));
            }
        }

        [Fact]
        public void ContinueSearchFindsTheDeviceThatMissedTheFirstBroadcast()
        {
            Fixture.NewWorkDir();
            // With --no-first 3 the third device misses the first broadcast; "Continue searching?"
            // is a question that Search's callback answers Yes, and the next round must find it.
            using (new StandIn(Port, "--no-udp-any --no-first 3", Devs))
            using (Dialogs dialogs = new Dialogs())
            using (mainForm main = Search(dialogs))
            {
                Assert.Contains("Continue searching?", dialogs.All);
                Assert.Equal(new[] { "#1(SN0001)", "#2(SN0002)", "#3(SN0003)" }, DeviceNodes(main));
            }
        }

        [Fact]
        public void ManualSearchFindsTheDevicesOfAnAddressRange()
        {
            Fixture.NewWorkDir();
            using (new StandIn(Port, "--no-udp-any", Devs))
            using (Dialogs dialogs = new Dialogs())
            using (mainForm main = Search(dialogs, 1))
            {
                // The 2 to 5 range that Search sets for isFirst 1 leaves out address 1, so only
                // SN0002 and SN0003 are listed.
                Assert.Contains("2 of 3 devices found", dialogs.All);
                Assert.Equal(new[] { "SN0002|2|SG60KTL", "SN0003|3|SG110CX" }, Rows(main));
                Assert.Equal(new[] { "#2(SN0002)", "#3(SN0003)" }, DeviceNodes(main));
            }
        }

        [Fact]
        public void AutomaticAssignmentGivesConsecutiveAddresses()
        {
            Fixture.NewWorkDir();
            using (StandIn standin = new StandIn(Port, "--no-udp-any", Devs))
            using (Dialogs dialogs = new Dialogs())
            using (mainForm main = Search(dialogs))
            {
                // Only the address dialog is driven: start address 10, then Yes; every other
                // dialog, confirmations included, gets OK.
                dialogs.Answer = (f, text) =>
                {
                    if (!(f is frmSettingAddr)) return DialogResult.OK;
                    Fixture.Field<NumericUpDown>(f, "numericUpDown1").Value = 10;
                    f.BeginInvoke((Action)(() => Fixture.Call(f, "btnYES_Click", null, EventArgs.Empty)));
                    return DialogResult.None;
                };
                // Expected result: consecutive addresses from 10, SN0001 to 10, SN0002 to 11 and
                // SN0003 to 12; the pump waits until the last leaf has been renamed to 12.
                Fixture.Call(main, "btnAssignAddr_Click", null, EventArgs.Empty);
                Assert.True(Dialogs.Pump(() => DeviceNodes(main).Contains("#12(SN0003)"), 45000), dialogs.All);
                Assert.Equal(new[] { "SN0001|10|SG30KTL", "SN0002|11|SG60KTL", "SN0003|12|SG110CX" }, Rows(main));
                // standin.Text is the StandIn's output log; it shows that the devices themselves
                // took the new addresses, not only the grid.
                Assert.Contains("SN0001 now address 10", standin.Text);
                Assert.Contains("SN0003 now address 12", standin.Text);
            }
        }

        [Fact]
        public void SubmitReaddressesTheEditedDeviceAndRefusesAConflict()
        {
            Fixture.NewWorkDir();
            using (StandIn standin = new StandIn(Port, "--no-udp-any", Devs))
            using (Dialogs dialogs = new Dialogs())
            using (mainForm main = Search(dialogs))
            {
                // Column 0 is the row's check box and column 4 its address; SN0001 is checked and
                // given 20.
                Row(main, "SN0001")[0] = true;
                Row(main, "SN0001")[4] = 20;
                dialogs.Answer = (f, text) => DialogResult.OK;
                bool treeOffUiThread = false;
                // Records whether any tree expansion during submit ran on a thread other than the
                // UI thread; |= keeps one such occurrence through later calls.
                main.treeView1.AfterExpand += (s, e) => treeOffUiThread |= main.treeView1.InvokeRequired;
                Fixture.Call(main, "submit_Click", null, EventArgs.Empty);
                Assert.Contains("SN0001 now address 20", standin.Text);
                Assert.Contains("#20(SN0001)", DeviceNodes(main));
                Assert.False(treeOffUiThread);

                Row(main, "SN0001")[0] = false;
                Row(main, "SN0002")[0] = true;
                Row(main, "SN0002")[4] = 3;
                // Address 3 already belongs to SN0003; the confirmation is cancelled, the conflict
                // message must still appear, and the StandIn must log no new address for SN0002.
                dialogs.Answer = (f, text) => text.Contains("Are you sure to update") ? DialogResult.Cancel : DialogResult.OK;
                Fixture.Call(main, "submit_Click", null, EventArgs.Empty);
                Assert.Contains("Modbus address conflict", dialogs.All);
                Assert.DoesNotContain("SN0002 now address", standin.Text);
            }
        }
    
        [Fact]
        public void DeleteCheckAllNoneAndDeleteAllUpdateGridTreeAndDeviceTables()
        {
            Fixture.NewWorkDir();
            using (new StandIn(Port, "--no-udp-any", Devs))
            using (Dialogs dialogs = new Dialogs())
            using (mainForm main = Search(dialogs))
            {
                // chkyes and chkno set or clear column 0 of every row.
                CheckBox all = Fixture.Field<CheckBox>(main, "chkyes");
                CheckBox none = Fixture.Field<CheckBox>(main, "chkno");
                all.Checked = true;
                Assert.All(main.table.Rows.Cast<DataRow>(), r => Assert.True((bool)r[0]));
                none.Checked = true;
                Assert.All(main.table.Rows.Cast<DataRow>(), r => Assert.False((bool)r[0]));

                // With no row checked, delete only shows the prompt and removes nothing.
                Fixture.Call(main, "btnDelete_Click", null, EventArgs.Empty);
                Assert.Contains("Please check the devices to delete.", dialogs.All);
                Row(main, "SN0002")[0] = true;
                Fixture.Call(main, "btnDelete_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { "SN0001|1|SG30KTL", "SN0003|3|SG110CX" }, Rows(main));
                Assert.Equal(new[] { "#1(SN0001)", "#3(SN0003)" }, DeviceNodes(main));
                // Deleting also removes the device from the static tables devCommon.hashdev and
                // searchObj.SearchDevHash, not only from the grid and tree.
                Assert.Equal(2, Models.devCommon.hashdev.Count);
                Assert.False(Models.searchObj.SearchDevHash.Contains("SN0002"));

                // button1 deletes every device without any row checked, emptying the grid, the
                // tree and hashdev.
                Fixture.Call(main, "button1_Click", null, EventArgs.Empty);
                Assert.Empty(Rows(main));
                Assert.Empty(main.treeView1.Nodes);
                Assert.Empty(Models.devCommon.hashdev);
            }
        }

        [Fact]
        public void ASearchAfterADeletionGivesTheFoundDeviceANumberNoListedDeviceHas()
        {
            Fixture.NewWorkDir();
            using (new StandIn(Port, "--no-udp-any", Devs))
            using (Dialogs dialogs = new Dialogs())
            using (mainForm main = Search(dialogs))
            {
                // SN0002 is deleted first, so the new search has to find it again while SN0001 and
                // SN0003 are still listed.
                Row(main, "SN0002")[0] = true;
                Fixture.Call(main, "btnDelete_Click", null, EventArgs.Empty);
                dialogs.Answer = (f, text) =>
                {
                    // Only the search form is driven; every other dialog gets No, which declines
                    // both continuing and address assignment.
                    if (f is frmSearch_multi) f.BeginInvoke((Action)(() => Fixture.Call(f, "btnStart_Click", null, EventArgs.Empty)));
                    return f is frmSearch_multi ? DialogResult.None : DialogResult.No;
                };
                main.isFirst = 0;
                main.showSearchFrm("COM");
                Assert.True(Dialogs.Pump(() => DeviceNodes(main).Length == 3, 30000), dialogs.All);
                // Column 1 must come out as 1, 2, 3: the refound SN0002 gets 2, a number neither
                // remaining device holds.
                Assert.Equal(new[] { "SN0001|1", "SN0002|2", "SN0003|3" }, main.table.Rows.Cast<DataRow>().Select(r => r[3] + "|" + r[1]).OrderBy(s => s));
                Assert.Equal(3, Models.devCommon.hashdev.Count);
            }
        }

        [Fact]
        public void ASearchThatFindsTheListedDevicesAgainEndsByItselfAndTheirAssignmentShowsInTheTree()
        {
            Fixture.NewWorkDir();
            using (new StandIn(Port, "--no-udp-any", Devs))
            using (Dialogs dialogs = new Dialogs())
            using (mainForm main = Search(dialogs))
            {
                // Here the assignment offer gets Yes, the address dialog gets start 10 and is
                // confirmed, and other questions get No.
                dialogs.Answer = (f, text) =>
                {
                    if (f is frmSettingAddr) Fixture.Field<NumericUpDown>(f, "numericUpDown1").Value = 10;
                    if (f is frmSearch_multi || f is frmSettingAddr) f.BeginInvoke((Action)(() => Fixture.Call(f, f is frmSettingAddr ? "btnYES_Click" : "btnStart_Click", null, EventArgs.Empty)));
                    return f is frmSearch_multi || f is frmSettingAddr ? DialogResult.None : text.Contains("Assign addresses") ? DialogResult.Yes : DialogResult.No;
                };
                main.isFirst = 0;
                main.showSearchFrm("COM");
                Assert.True(Dialogs.Pump(() => DeviceNodes(main).Contains("#12(SN0003)"), 45000), dialogs.All);
                // Finding only devices already listed must end the search without asking to
                // continue.
                Assert.DoesNotContain("Continue searching?", dialogs.All);
            }
        }

        [Fact]
        public void TreeKeepsOneDeviceTypeCheckedAtATime()
        {
            Fixture.NewWorkDir();
            using (new StandIn(Port, "--no-udp-any", Devs))
            using (Dialogs dialogs = new Dialogs())
            using (mainForm main = Search(dialogs))
            {
                // types are the device-type nodes under the port root; the handler is called
                // directly with ByMouse, as if the user had clicked the check box.
                TreeNode[] types = main.treeView1.Nodes[0].Nodes.Cast<TreeNode>().ToArray();
                types[0].Nodes[0].Checked = true;
                Fixture.Call(main, "treeView1_AfterCheck", main.treeView1, new TreeViewEventArgs(types[0].Nodes[0], TreeViewAction.ByMouse));
                types[1].Nodes[0].Checked = true;
                Fixture.Call(main, "treeView1_AfterCheck", main.treeView1, new TreeViewEventArgs(types[1].Nodes[0], TreeViewAction.ByMouse));
                Assert.False(types[0].Nodes[0].Checked);
                // Nodes with a Tag are device leaves (StartTests shows a Device in Tag), so after
                // the click listNodes must hold only the one device left checked.
                Fixture.Call(main, "treeView1_Click", main.treeView1, EventArgs.Empty);
                Assert.Equal(new[] { types[1].Nodes[0].Text }, main.listNodes.Where(n => n.Tag != null).Select(n => n.Text));
            }
        }

        [Fact]
        public void DevicesFoundAreSavedAtCloseAndShownAtTheNextStart()
        {
            Fixture.NewWorkDir();
            using (new StandIn(Port, "--no-udp-any", Devs))
            using (Dialogs dialogs = new Dialogs())
            {
                using (mainForm main = Search(dialogs))
                {
                    // FormClosed is raised directly so the form saves its devices; NewStart and a
                    // second login then build a new form from what was saved.
                    Fixture.Call(main, "mainForm_FormClosed", main, new FormClosedEventArgs(CloseReason.UserClosing));
                }
                Fixture.NewStart();
                using (mainForm next = Fixture.OpenMain("super3333"))
                {
                    Assert.Equal(new[] { "SN0001|1|SG30KTL", "SN0002|2|SG60KTL", "SN0003|3|SG110CX" }, Rows(next));
                    Assert.Equal(new[] { "#1(SN0001)", "#2(SN0002)", "#3(SN0003)" }, DeviceNodes(next));
                }
            }
        }

        [Fact]
        public void SearchFormRefusesAnAddressRangeThatEndsBeforeItStarts()
        {
            Fixture.NewWorkDir();
            using (Dialogs dialogs = new Dialogs())
            using (mainForm main = Fixture.OpenMain("super3333"))
            {
                // isFirst 1 makes the range fields count; successCount is set to 7 to show that a
                // refused start leaves it unchanged.
                main.isFirst = 1;
                main.searchobj.successCount = 7;
                dialogs.Answer = (f, text) =>
                {
                    if (!(f is frmSearch_multi)) return DialogResult.OK;
                    Fixture.Field<NumericUpDown>(f, "numBegin").Value = 5;
                    Fixture.Field<NumericUpDown>(f, "numEnd").Value = 2;
                    // Start is clicked with begin 5 above end 2 and the form is then closed, so
                    // showSearchFrm returns.
                    f.BeginInvoke((Action)(() => { Fixture.Call(f, "btnStart_Click", null, EventArgs.Empty); f.Close(); }));
                    return DialogResult.None;
                };
                main.showSearchFrm("COM");
                Assert.Contains("The start address must not be greater than the end address.", dialogs.All);
                Assert.Equal(7, main.searchobj.successCount);
            }
        }

        [Fact]
        public void SearchRepliesAreTakenOnlyWithAValidCrcAmidNoise()
        {
            Fixture.NewWorkDir();
            using (mainForm main = Fixture.OpenMain("super3333"))
            {
                LanType.channeltype = 1;
                main.searchobj.currSearchCount = 3;
                byte[] good = Reply("SN0007", 0xA002, 7);
                byte[] bad = Reply("SN0008", 0xA001, 8);
                // Flipping one bit of byte 10, which lies inside the serial number, makes that
                // reply's CRC fail, so only SN0007 may be listed.
                bad[10] ^= 0x01;
                // The buffer is three leading bytes, the good 25-byte reply, one 0xFF and the
                // damaged reply, so the parser has to skip bytes that don't begin a valid reply.
                byte[] buf = new byte[] { 0x55, 0x00, 0x04 }.Concat(good).Concat(new byte[] { 0xFF }).Concat(bad).ToArray();
                Fixture.Call(main, "comProcessRecv", buf);
                Assert.Equal(new[] { "SN0007|7|SG60KTL" }, Rows(main));
            }
        }

        // a device's answer to the broadcast search: 00 04 14, SN16, type, 00, address, CRC
        private static byte[] Reply(string sn, int type, int addr)
        {
            // Layout: bytes 3 to 18 hold the serial in ASCII with zero padding, 19 and 20 the type
            // high byte first, 21 stays zero, 22 the address, 23 and 24 the CRC; byte 0 stays
            // zero.
            byte[] r = new byte[25];
            r[1] = 0x04;
            r[2] = 0x14;
            System.Text.Encoding.ASCII.GetBytes(sn).CopyTo(r, 3);
            r[19] = (byte)(type >> 8);
            r[20] = (byte)type;
            r[22] = (byte)addr;
            // CRC-16 as Modbus RTU uses it: start at 0xFFFF, XOR in each of bytes 0 to 22, then
            // eight right shifts, XORing in 0xA001 after each shift that drops a 1.
            int crc = 0xFFFF;
            for (int i = 0; i < 23; i++)
            {
                crc ^= r[i];
                for (int b = 0; b < 8; b++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
            }
            // The CRC is stored low byte first: a CRC of 0x1234 gives r[23] = 0x34 and r[24] =
            // 0x12.
            r[23] = (byte)crc;
            r[24] = (byte)(crc >> 8);
            return r;
        }
    }
}
