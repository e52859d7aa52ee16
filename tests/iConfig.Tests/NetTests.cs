using System;
using System.Linq;
using System.Windows.Forms;
using iConfig.Language;
using iConfig.Models;
using Xunit;

namespace iConfig.Tests
{
    [Collection("ui")]
    public class NetTests
    {
        private const string Port = "/dev/ttyUSB7";
        private static readonly string[] Devs = { "NET0001,A001,1,127.0.0.72", "NET0002,A002,2,127.0.0.73", "NET0003,A080,3,127.0.0.74" };

        // fills the search form as a user types it and presses Search
        private static DialogResult FillSearch(Form f, string begin, string end, int count)
        {
            // The IP and numeric boxes are taken in control-collection order. The first two IP
            // boxes always get the local IP and mask.
            ipTextbox.ipTextBox[] ips = f.Controls.OfType<ipTextbox.ipTextBox>().ToArray();
            ips[0].IPaddress = "127.0.0.1";
            ips[1].IPaddress = "255.0.0.0";
            // With a range, IP boxes 2 and 3 take its ends, and numeric boxes 0 and 1 get 1 and 3.
            // The device count then goes to box 2, or to box 0 when there is no range.
            if (begin != null) { ips[2].IPaddress = begin; ips[3].IPaddress = end; }
            NumericUpDown[] nums = f.Controls.OfType<NumericUpDown>().ToArray();
            if (begin != null) { nums[0].Value = 1; nums[1].Value = 3; }
            nums[begin != null ? 2 : 0].Value = count;
            // The accept button is clicked here, so the handler returns None instead of a result.
            f.AcceptButton.PerformClick();
            return DialogResult.None;
        }

        [Fact]
        public void ManualSearchOverAnIpRangeFindsTheDevicesOverTcp()
        {
            Fixture.NewWorkDir();
            using (new StandIn(Port, "--no-udp-any", Devs))
            using (Dialogs dialogs = new Dialogs())
            {
                dialogs.Answer = (f, text) => f is frmSearch_multi ? FillSearch(f, "127.0.0.72", "127.0.0.75", 4) : DialogResult.OK;
                using (mainForm main = Fixture.OpenMain("super3333"))
                {
                    LanType.channeltype = 0;
                    main.isFirst = 1;
                    Fixture.Call(main, "btn_net_Click", main, EventArgs.Empty);
                    Assert.True(Dialogs.Pump(() => dialogs.All.Contains("3 of 4 devices found"), 30000), dialogs.All);
                    // Devices hang under type nodes below the root, so the count sums the children
                    // of each type node.
                    Assert.Equal(3, main.treeView1.Nodes[0].Nodes.Cast<TreeNode>().Sum(n => n.Nodes.Count));
                    Assert.Equal(new[] { "NET0001|1|127.0.0.72|SG30KTL", "NET0002|2|127.0.0.73|SG60KTL", "NET0003|3|127.0.0.74|SG110CX" },
                        main.table.Rows.Cast<System.Data.DataRow>().Select(r => r[3] + "|" + r[4] + "|" + r[5] + "|" + r[6]).OrderBy(s => s));
                }
            }
        }

        [Fact]
        public void ManualSearchOverAnIpRangeAcrossTheSecondOctetScansEachIpOnce()
        {
            Fixture.NewWorkDir();
            using (new StandIn(Port, "--no-udp-any", "NET0001,A001,1,127.0.255.254", "NET0002,A002,2,127.1.0.1"))
            using (Dialogs dialogs = new Dialogs())
            {
                dialogs.Answer = (f, text) => f is frmSearch_multi ? FillSearch(f, "127.0.255.254", "127.1.0.1", 4) : DialogResult.OK;
                using (mainForm main = Fixture.OpenMain("super3333"))
                {
                    LanType.channeltype = 0;
                    main.isFirst = 1;
                    Fixture.Call(main, "btn_net_Click", main, EventArgs.Empty);
                    Assert.True(Dialogs.Pump(() => dialogs.All.Contains("2 of 4 devices found"), 30000), dialogs.All);
                    Assert.Equal(new[] { "127.0.255.254", "127.0.255.255", "127.1.0.0", "127.1.0.1" }, main.oneIpThreads.Select(t => t.ip));
                    Assert.Equal(new[] { "NET0001|127.0.255.254", "NET0002|127.1.0.1" },
                        main.table.Rows.Cast<System.Data.DataRow>().Select(r => r[3] + "|" + r[5]).OrderBy(s => s));
                }
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AutomaticAssignmentGivesEachDeviceItsNewAddressAndIp(bool dhcp)
        {
            Fixture.NewWorkDir();
            using (StandIn standIn = new StandIn(Port, Devs))
            using (Dialogs dialogs = new Dialogs())
            {
                // The search runs without a range, and any dialog other than the setting form gets
                // Yes. The setting form gets DHCP or static mode and start address 10. In static
                // mode it also gets start IP 127.0.0.75.
                dialogs.Answer = (f, text) =>
                {
                    if (f is frmSearch_multi) return FillSearch(f, null, null, 3);
                    if (!(f is frmSettingAddr)) return DialogResult.Yes;
                    Fixture.Field<RadioButton>(f, dhcp ? "radioButton1" : "radioButton2").Checked = true;
                    Fixture.Field<NumericUpDown>(f, "numericUpDown1").Value = 10;
                    if (!dhcp) Fixture.Field<ipTextbox.ipTextBox>(f, "ipTextBox1").IPaddress = "127.0.0.75";
                    // The click is posted, so it runs from the form's message loop after this
                    // handler returns.
                    f.BeginInvoke((Action)Fixture.Field<Button>(f, "btnYES").PerformClick);
                    return DialogResult.None;
                };
                using (mainForm main = Fixture.OpenMain("super3333"))
                {
                    LanType.channeltype = 1;
                    main.isFirst = 1;
                    Fixture.Call(main, "btn_net_Click", main, EventArgs.Empty);
                    Assert.True(Dialogs.Pump(() => dialogs.All.Contains("Settings finished"), 40000), dialogs.All + standIn.Text);
                    string ips = dhcp ? "127.0.0.72|127.0.0.73|127.0.0.74" : "127.0.0.75|127.0.0.76|127.0.0.77";
                    Assert.Equal("10|11|12|" + ips, string.Join("|", main.table.Rows.Cast<System.Data.DataRow>().OrderBy(r => r[3]).Select(r => r[4]).Concat(main.table.Rows.Cast<System.Data.DataRow>().OrderBy(r => r[3]).Select(r => r[5]))));
                    Assert.Contains("NET0003 now address 12, IP " + ips.Split('|')[2], standIn.Text);
                    // The write frames start with 00, the Modbus broadcast address, and the two
                    // modes differ only in the data the frame carries.
                    Assert.Contains(dhcp ? "00 10 13 17 00 01 02 00 AA" : "00 10 13 17 00 05 0A 00 55", standIn.Text);
                }
            }
        }

        [Fact]
        public void UdpChannelOfTheNetIoUpgradeKeepsItsPortAfterAReply()
        {
            Fixture.NewWorkDir();
            using (mainForm main = Fixture.OpenMain("super3333"))
            using (System.Net.Sockets.UdpClient netIo = new System.Net.Sockets.UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 9999)))
            {
                main.searchobj.broadcastip = "127.0.0.1";
                main.startNetIoUpgrade = true;
                Channel.ChannelAdapter ch = new Channel.ChannelAdapter(Channel.ChannelAdapter.ChannelMode.Udp);
                Assert.True(ch.InitalUDP());
                netIo.Client.ReceiveTimeout = 2000;
                System.Net.IPEndPoint from = null;
                Assert.True(ch.writeData(new byte[] { 1 }));
                Assert.Equal(new byte[] { 1 }, netIo.Receive(ref from));
                // The reply goes back to the endpoint the first write came from. After reading it,
                // the channel's second write must still reach the same listener.
                netIo.Send(new byte[] { 9 }, 1, from);
                byte[] reply = null;
                Assert.True(ch.readData(ref reply));
                Assert.Equal(new byte[] { 9 }, reply);
                Assert.True(ch.writeData(new byte[] { 2 }));
                Assert.Equal(new byte[] { 2 }, netIo.Receive(ref from));
                ch.closeChannel();
                main.startNetIoUpgrade = false;
            }
        }

        [Fact]
        public void StaticAssignmentWithAnInvalidSubnetMaskStopsAtTheWarningAndSendsNothing()
        {
            Fixture.NewWorkDir();
            using (StandIn standIn = new StandIn(Port, Devs))
            using (Dialogs dialogs = new Dialogs())
            {
                Form setting = null;
                string sent = null;
                dialogs.Answer = (f, text) =>
                {
                    if (f is frmSearch_multi) return FillSearch(f, null, null, 3);
                    // The warning is answered OK. A WinForms timer then ticks on the UI thread
                    // while Pump runs, records the log after 3 s and closes the form.
                    if (text.Contains("The subnet mask is not valid."))
                    {
                        Timer later = new Timer { Interval = 3000 };//what the devices got, then the user closes the form
                        later.Tick += (s, e) => { later.Stop(); sent = standIn.Text; setting.Close(); };
                        later.Start();
                        return DialogResult.OK;
                    }
                    if (!(f is frmSettingAddr)) return DialogResult.Yes;
                    setting = f;
                    Fixture.Field<RadioButton>(f, "radioButton2").Checked = true;
                    Fixture.Field<ipTextbox.ipTextBox>(f, "ipTextBox2").IPaddress = "255.0.255.0";
                    f.BeginInvoke((Action)Fixture.Field<Button>(f, "btnYES").PerformClick);
                    return DialogResult.None;
                };
                using (mainForm main = Fixture.OpenMain("super3333"))
                {
                    LanType.channeltype = 1;
                    main.isFirst = 1;
                    Fixture.Call(main, "btn_net_Click", main, EventArgs.Empty);
                    Assert.True(Dialogs.Pump(() => sent != null, 30000), dialogs.All);
                    // Neither the frame prefix seen in the assignment test nor any address change
                    // may reach the devices.
                    Assert.DoesNotContain("00 10 13 17", sent);
                    Assert.DoesNotContain("now address", sent);
                }
            }
        }

        [Fact]
        public void SubmitRefusesAnIpOutsideTheSubnetARepeatedIpAndThePcsOwnIp()
        {
            Fixture.NewWorkDir();
            // Two saved network devices give the table rows 0 and 1 without a search.
            Dbopt.SQLiteHelper.ExecuteSql("INSERT INTO devnetMgr VALUES(1,'NET','NET0001',1,'127.0.0.72','SG30KTL'),(2,'NET','NET0002',2,'127.0.0.73','SG60KTL')");
            using (Dialogs dialogs = new Dialogs())
            using (mainForm main = Fixture.OpenMain("super3333"))
            {
                main.searchobj.currentip = "127.0.0.1";
                main.searchobj.subnets = "255.0.0.0";
                foreach (string[] c in new[] { new[] { "10.0.0.5", "127.0.0.73", "Invalid IP address." }, new[] { "127.0.0.80", "127.0.0.80", "Repeated IP address." }, new[] { "127.0.0.1", "127.0.0.73", "same as this computer's IP" } })
                {
                    dialogs.Seen.Clear();
                    // Both rows are ticked in column 0 before every submit, so both IPs are
                    // checked.
                    main.table.Rows[0][0] = main.table.Rows[1][0] = true;
                    main.table.Rows[0][5] = c[0];
                    main.table.Rows[1][5] = c[1];
                    Fixture.Call(main, "submit_Click", main, EventArgs.Empty);
                    // Each case must raise exactly one message, the one for its fault.
                    Assert.Single(dialogs.Seen);
                    Assert.Contains(c[2], dialogs.Seen[0]);
                }
            }
        }

        [Fact]
        public void BroadcastSearchFindsTheDevicesWithTheirIpsAnEditedIpIsSubmittedAndTheyComeBackAfterARestart()
        {
            Fixture.NewWorkDir();
            using (StandIn standIn = new StandIn(Port, Devs))
            using (Dialogs dialogs = new Dialogs())
            {
                // The search runs without a range, and the assignment question gets No. The found
                // devices must then keep their own addresses and IPs.
                dialogs.Answer = (f, text) => f is frmSearch_multi ? FillSearch(f, null, null, 3) : text.Contains("Assign addresses") ? DialogResult.No : DialogResult.OK;
                using (mainForm main = Fixture.OpenMain("super3333"))
                {
                    LanType.channeltype = 1;
                    main.isFirst = 1;
                    Fixture.Call(main, "btn_net_Click", main, EventArgs.Empty);
                    Assert.True(Dialogs.Pump(() => main.treeView1.Nodes.Count > 0, 20000), dialogs.All);
                    Assert.Equal(new[] { "NET0001|1|127.0.0.72|SG30KTL", "NET0002|2|127.0.0.73|SG60KTL", "NET0003|3|127.0.0.74|SG110CX" },
                        main.table.Rows.Cast<System.Data.DataRow>().Select(r => r[3] + "|" + r[4] + "|" + r[5] + "|" + r[6]).OrderBy(x => x));
                    System.Data.DataRow row = main.table.Rows.Cast<System.Data.DataRow>().First(r => r[3].ToString() == "NET0002");
                    row[0] = true;
                    row[5] = "127.0.0.78";
                    // AfterExpand records whether the tree was expanded off the UI thread while
                    // submit rebuilds it, and that must never happen.
                    bool treeOffUiThread = false;
                    main.treeView1.AfterExpand += (s, e) => treeOffUiThread |= main.treeView1.InvokeRequired;
                    Fixture.Call(main, "submit_Click", main, EventArgs.Empty);
                    Assert.True(Dialogs.Pump(() => dialogs.All.Contains("Update finished"), 10000), dialogs.All);
                    Assert.False(treeOffUiThread);
                    Assert.Contains("NET0002 now address 2, IP 127.0.0.78", standIn.Text);
                    Dbopt.SQLiteHelper.ExecuteSql("INSERT INTO devcomMgr VALUES(1,'/dev/ttyUSB9','SN0001',3,'SG30KTL')");//saved by an earlier serial run
                    main.Close();
                }
                // The second window is built directly and passes through the login form. Any other
                // dialog gets No.
                Fixture.NewStart();
                dialogs.Answer = (f, text) =>
                {
                    if (!(f is loginForm)) return DialogResult.No;
                    Fixture.Field<TextBox>(f, "textBox1").Text = "super3333";
                    f.BeginInvoke((Action)Fixture.Field<Button>(f, "btn_enter").PerformClick);
                    return DialogResult.None;
                };
                using (mainForm main = new mainForm())
                {
                    main.Show();
                    Assert.Equal("127.0.0.78", main.table.Rows[1][5]);
                    TreeNode root = main.treeView1.Nodes[0];
                    Assert.Equal("NET", root.Text);
                    Assert.Equal(new[] { "NET0001 127.0.0.72", "NET0002 127.0.0.78", "NET0003 127.0.0.74" },
                        root.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).Select(n => ((Device)n.Tag).Sn + " " + ((Device)n.Tag).Ipaddr).OrderBy(x => x));
                }
            }
        }
    }
}
