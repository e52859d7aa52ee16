using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using iConfig.Dbopt;
using iConfig.Language;
using iConfig.Usercontrol;
using Xunit;

namespace iConfig.Tests
{
    [Collection("ui")]
    public class PageTests : IDisposable
    {
        private const string Port = "/dev/ttyUSB5";

        /// <summary>Each test's devices: SN0001 (old type) at 1, SN0002 (new type) at 2, SN0003 (old type, answers with a wrong CRC) at 3.</summary>
        private readonly StandIn standIn = new StandIn(Port, "--no-udp-any --bad-crc 3", "SN0001,A001,1,127.0.0.51", "SN0002,A080,2,127.0.0.52", "SN0003,A001,3,127.0.0.53");

        public void Dispose()
        {
            standIn.Dispose();
        }

        /// <summary>The main window with the devices the last run saved (tree: SG110CX #2; SG30KTL #1, #3, #4 not played).</summary>
        private static mainForm Open(string password)
        {
            Fixture.NewWorkDir();
            SQLiteHelper.ExecuteSql("INSERT INTO devcomMgr VALUES(1,'" + Port + "','SN0001',1,'SG30KTL'),(2,'" + Port + "','SN0002',2,'SG110CX'),(3,'" + Port + "','SN0003',3,'SG30KTL'),(4,'" + Port + "','SN0004',4,'SG30KTL')");
            // Channel type 1 selects the serial pages. Some tests switch to 0 later.
            LanType.channeltype = 1;
            return Fixture.OpenMain(password);
        }

        private static TreeNode Type(mainForm main, int i)
        {
            // The root's children are type nodes and their children are devices. Type(main,
            // 1).Nodes[1] is SN0003, as the logged replies show.
            return main.treeView1.Nodes[0].Nodes[i];
        }

        /// <summary>Checks a tree node as the user does and clicks the tree: the open page reloads.</summary>
        private static void Pick(mainForm main, TreeNode node)
        {
            // Pick never unchecks anything, so tests clear the previous node first when only the
            // new one is to be ticked.
            node.Checked = true;
            Fixture.Call(main, "treeView1_Click", main.treeView1, EventArgs.Empty);
        }

        private static string Names(Control panel)
        {
            // Type names joined with commas in control order. An empty container gives an empty
            // string.
            return string.Join(",", panel.Controls.Cast<Control>().Select(c => c.GetType().Name));
        }

        /// <summary>The tabs shown and the pages on each.</summary>
        private static string Tabs(TabControl tabs)
        {
            // Each tab contributes name:pages from its first control, so a tab whose first control
            // is empty shows as "tabPage8:".
            return string.Join(" ", tabs.TabPages.Cast<TabPage>().Select(t => t.Name + ":" + Names(t.Controls[0])));
        }

        private static bool Shown(FlowLayoutPanel panel)
        {
            // Visibility is set on the panel's container, so a hidden section is checked there.
            return panel.Parent.Visible;
        }

        [Fact]
        public void SystemPageHoldsTheDatabasePagesOfTheTypeAndPermission()
        {
            using (new Dialogs())
            using (mainForm main = Open("super3333"))
            {
                // Before any pick, the pages are those of SG110CX, the type of SN0002. Picking
                // SN0001 switches to the SG30KTL list, which adds ucTextbox and ucEtotalAdd, and
                // user1111 keeps only date and language.
                Fixture.Call(main, "tsbSysPara_Click", null, EventArgs.Empty);
                Assert.Equal("ucDate,ucLanguage,ucAltitude,ucReset,ucReset_30050,ucRestore3scr", Names(main.flowLayoutPanel1));
                Pick(main, Type(main, 1).Nodes[0]);
                Assert.Equal("ucDate,ucLanguage,ucTextbox,ucEtotalAdd,ucReset,ucReset_30050,ucRestore3scr", Names(main.flowLayoutPanel1));
                main.permi_password = "user1111";
                Pick(main, Type(main, 1).Nodes[0]);
                Assert.Equal("ucDate,ucLanguage", Names(main.flowLayoutPanel1));
            }
        }

        private static bool ReadDone(Label state)
        {
            // Done when the label shows the localized text for either read outcome.
            return state.Text == LanType.getText("readsuccess", "") || state.Text == LanType.getText("readfailure", "");
        }

        [Fact]
        public void SystemPagesMadeFromTheirTextsWriteAndABadEtotalReplyIsAFailure()
        {
            using (new Dialogs())
            using (mainForm main = Open("super3333"))
            {
                // Controls built outside the window write to the address passed in, so 1 and 2
                // appear as the first frame byte. The two controls built without an address send
                // to 00. The register bytes follow the class: 75 62 is 30050 for ucReset_30050.
                Fixture.Call(new ucReset("Reset", "", 1), "btn_ucbt_Click", null, EventArgs.Empty);
                ucReset_30050 reset = new ucReset_30050("Reset", "", 2);
                Fixture.Call(reset, "btn_ucbt_Click", null, EventArgs.Empty);
                Assert.Equal(Color.Green, Fixture.Field<Label>(reset, "lbl_ucwrite").ForeColor);
                Fixture.Call(reset, "btnReset_Click", null, EventArgs.Empty);
                Fixture.Call(reset, "button1_Click", null, EventArgs.Empty);
                Fixture.Call(new ucRestore3scr("Restore", ""), "btn_ucbt_Click", null, EventArgs.Empty);
                Fixture.Call(new ucTextbox("Etotal", "Set", ""), "btn_uctwrite_Click", null, EventArgs.Empty);
                // Only the Etotal frame is awaited with Pump. The remaining frames are then looked
                // for in the log without further waiting.
                Assert.True(Dialogs.Pump(() => standIn.Text.Contains("00 10 75 54 00 01 02"), 3000), standIn.Text);
                Assert.Contains("01 10 75 57 00 01 02 00 AA", standIn.Text);
                Assert.Contains("02 10 75 61 00 01 02 00 AA", standIn.Text);
                Assert.Contains("02 10 75 4E 00 01 02 00 AA", standIn.Text);
                Assert.Contains("02 10 75 62 00 01 02 00 AA", standIn.Text);
                Assert.Contains("00 10 75 5A 00 01 02 00 AA", standIn.Text);

                Fixture.Call(main, "tsbSysPara_Click", null, EventArgs.Empty);
                // SN0003's reply is logged, but its bad CRC makes the Etotal read end red.
                Pick(main, Type(main, 1).Nodes[1]);
                ucTextbox etotal = main.flowLayoutPanel1.Controls.OfType<ucTextbox>().Single();
                Label state = Fixture.Field<Label>(etotal, "lbl1111");
                Assert.True(Dialogs.Pump(() => ReadDone(state), 10000), standIn.Text);
                Assert.Contains("SN0003 -> 03 03 02", standIn.Text);
                Assert.Equal(Color.Red, state.ForeColor);
            }
        }

        [Fact]
        public void SystemPagesWriteAndReadBackOverTcp()
        {
            Fixture.NewWorkDir();
            SQLiteHelper.ExecuteSql("INSERT INTO devnetMgr VALUES(1,'NET','SN0001',1,'127.0.0.51','SG30KTL')");
            using (new Dialogs())
            using (mainForm main = Fixture.OpenMain("super3333"))
            {
                Fixture.Call(main, "tsbSysPara_Click", null, EventArgs.Empty);
                ucTextbox etotal = main.flowLayoutPanel1.Controls.OfType<ucTextbox>().Single();
                Label state = Fixture.Field<Label>(etotal, "lbl1111");
                NumericUpDown value = Fixture.Field<NumericUpDown>(etotal, "numericUpDown1");
                Assert.True(Dialogs.Pump(() => ReadDone(state), 10000), standIn.Text);
                // The box is set to 123 and written, zeroed, then read. 123 must come back from
                // the device, not from the box.
                value.Value = 123;
                Fixture.Call(etotal, "btn_uctwrite_Click", null, EventArgs.Empty);
                value.Value = 0;
                Fixture.Call(etotal, "button1_Click", null, EventArgs.Empty);
                Assert.Equal(Color.Green, state.ForeColor);
                Assert.Equal(123, value.Value);

                Fixture.Call(new ucReset("Reset", "", 1), "btn_ucbt_Click", null, EventArgs.Empty);
                ucRestore3scr restore = new ucRestore3scr("Restore", "");
                // The logged frame carries the 1 and 30042 passed here, as address 01 and register
                // 75 5A. The serial test sent the same register to 00.
                restore.SetDevinfo(1, 30042, 1);
                Fixture.Call(restore, "btn_ucbt_Click", null, EventArgs.Empty);
                Assert.Contains("TCP  127.0.0.51:502 01 10 75 57 00 01 02 00 AA", standIn.Text);
                Assert.Contains("TCP  127.0.0.51:502 01 10 75 5A 00 01 02 00 AA", standIn.Text);
            }
        }

        [Fact]
        public void RunPagesHoldTheDatabasePagesOfTheTypeAndPermission()
        {
            using (new Dialogs())
            using (mainForm main = Open("admin2222"))
            {
                Fixture.Call(main, "tsbRunPara_Click", null, EventArgs.Empty);
                // For admin2222 before any pick, these are the SG110CX tabs. Picking SG30KTL
                // replaces the "new" pages with "uc" ones and changes tabPage29 and tabPage30.
                Assert.Equal("tabPage9:ucYG,newSpeedControl,ucErrorUp tabPage10:newWG tabPage11:ucRunTime,Uadjust,svg tabPage12:newLVRT"
                    + " tabPage13:newFrequenceL tabPage27:newEnetControl,eNetProtect,uc10minute tabPage28:newIslandActive,newIslandDetect"
                    + " tabPage29:newErrorMask,ucErrorRestore tabPage30:ucHVRT tabPage31:newISO", Tabs(main.tabControlRUN));
                Pick(main, Type(main, 1).Nodes[0]);
                Assert.Equal("tabPage9:ucYG,ucSpeedControl,ucErrorUp tabPage10:ucWG tabPage11:ucRunTime,Uadjust,svg tabPage12:ucLVRT"
                    + " tabPage13:ucFrequenceL tabPage27:ucEnetControl tabPage28:ucIslandActive,ucIslandDetect"
                    + " tabPage29:ucErrorMask tabPage30:ucErrorClear tabPage31:ucISO", Tabs(main.tabControlRUN));
                // With user1111, tabPage30 must go while tabPage31 stays.
                main.permi_password = "user1111";
                Pick(main, Type(main, 1).Nodes[0]);
                Assert.DoesNotContain("tabPage30", Tabs(main.tabControlRUN));
                Assert.Contains("tabPage31:ucISO", Tabs(main.tabControlRUN));
            }
        }

        [Fact]
        public void ProtectionPageHoldsTheDatabasePagesOfTheTypeAndPermission()
        {
            using (new Dialogs())
            using (mainForm main = Open("super3333"))
            {
                Fixture.Call(main, "tsbProPara_Click", null, EventArgs.Empty);
                // For user1111 the whole protection section hides and its panel empties.
                Assert.Equal("newErrorMask,newISO,eNetProtect", Names(main.flowLayoutPanelProtect));
                Pick(main, Type(main, 1).Nodes[0]);
                Assert.Equal("ucErrorMask,ucISO", Names(main.flowLayoutPanelProtect));
                Assert.True(Shown(main.flowLayoutPanelProtect));
                main.permi_password = "user1111";
                Pick(main, Type(main, 1).Nodes[0]);
                Assert.False(Shown(main.flowLayoutPanelProtect));
                Assert.Equal("", Names(main.flowLayoutPanelProtect));
            }
        }

        [Fact]
        public void SnPageIsForOneDeviceAndThePermissionThatHoldsIt()
        {
            using (Dialogs dialogs = new Dialogs())
            using (mainForm main = Open("admin2222"))
            {
                Fixture.Call(main, "tsbSnUpdate_Click", null, EventArgs.Empty);
                // The SN page is a single ParaPage named snupdate_new. A whole type node shows the
                // onlyonedev text and empties the page, and user1111 hides the section.
                Assert.Equal("ParaPage", Names(main.flowLayoutPanelSN));
                Assert.Equal("snupdate_new", main.flowLayoutPanelSN.Controls[0].Name);
                Pick(main, Type(main, 1));
                Assert.Contains(LanType.getText("onlyonedev", ""), dialogs.All);
                Assert.Equal("", Names(main.flowLayoutPanelSN));
                main.permi_password = "user1111";
                Pick(main, Type(main, 1).Nodes[0]);
                Assert.False(Shown(main.flowLayoutPanelSN));
            }
        }

        [Fact]
        public void SnPageShowsTheDeviceSnAndTheSnSetThereIsTheOneASearchFinds()
        {
            using (Dialogs dialogs = new Dialogs())
            using (mainForm main = Open("admin2222"))
            {
                Fixture.Call(main, "tsbSnUpdate_Click", null, EventArgs.Empty);
                ParaPage sn = (ParaPage)main.flowLayoutPanelSN.Controls[0];
                // The status label fills once the load read ends, and the first box then holds the
                // device's SN.
                Assert.True(Dialogs.Pump(() => sn.lbl_uclwrite.Text != "", 10000), standIn.Text);
                Assert.Equal("SN0002", sn.Boxes[0].Text);
                sn.Boxes[0].Text = "SNNEW0002";
                sn.btnSet.PerformClick();
                dialogs.Answer = (f, text) =>
                {
                    if (!(f is frmSearch_multi)) return DialogResult.No;
                    Fixture.Field<ComboBox>(f, "cboPort").SelectedItem = Port;
                    Fixture.Field<NumericUpDown>(f, "numBegin").Value = Fixture.Field<NumericUpDown>(f, "numEnd").Value = 2;
                    f.BeginInvoke((Action)(() => Fixture.Call(f, "btnStart_Click", null, EventArgs.Empty)));
                    return DialogResult.None;
                };
                main.isFirst = 1;
                main.showSearchFrm("COM");
                Assert.True(Dialogs.Pump(() => main.table.Rows.Cast<System.Data.DataRow>().Any(r => (string)r[3] == "SNNEW0002"), 20000), dialogs.All + standIn.Text);
            }
        }

        [Fact]
        public void AdvancedTabsFollowTypeChannelAndPermission()
        {
            using (new Dialogs())
            using (mainForm main = Open("admin2222"))
            {
                Fixture.Call(main, "tsbSysPara_Click", null, EventArgs.Empty);
                Fixture.Call(main, "toolStripButton2_Click", null, EventArgs.Empty);
                Assert.True(main.tabControlAdvance.Visible);
                Assert.Equal("tabPage20:ucModbus,newCompara tabPage26:ucEtodayPara tabPage33:ucXB tabPage34:ucLDL tabPage32:ucPvdAfd", Tabs(main.tabControlAdvance));
                Pick(main, Type(main, 1).Nodes[0]);
                Assert.Equal("tabPage20:ucModbus,ucCompara tabPage26:ucEtodayPara tabPage21:ucEnter tabPage22:ucPVD,ucPVD2 tabPage23:ucAFD"
                    + " tabPage24:ucDI tabPage25:ucDO", Tabs(main.tabControlAdvance));
                // Channel type 0 fills flowLayoutPanel6 instead. The SG30KTL device adds ucNetpara
                // and ucBank, while the SG110CX device shows only ucModbus.
                LanType.channeltype = 0;
                Pick(main, Type(main, 1).Nodes[0]);
                Assert.Equal("ucModbus,ucNetpara,ucBank", Names(main.flowLayoutPanel6));
                Pick(main, Type(main, 0).Nodes[0]);
                Assert.Equal("ucModbus", Names(main.flowLayoutPanel6));
                main.permi_password = "user1111";
                Pick(main, Type(main, 0).Nodes[0]);
                // user1111 leaves no advanced tabs at all.
                Assert.Equal("", Tabs(main.tabControlAdvance));
            }
        }

        [Fact]
        public void DebugTabsFollowTypeAndPermission()
        {
            using (new Dialogs())
            using (mainForm main = Open("super3333"))
            {
                Fixture.Call(main, "tsbDebugSet_Click", null, EventArgs.Empty);
                // super3333 gets tabPage35 with ucDebugAdvance and admin2222 doesn't. The section
                // is reopened after each change, and the pick adds tabPage16 for SG30KTL.
                Assert.Equal("tabPage8: tabPage15:newPID tabPage17:newMPPT tabPage18:newRatePower tabPage35:ucDebugAdvance", Tabs(main.tabControl1));
                main.permi_password = "admin2222";
                Fixture.Call(main, "tsbDebugSet_Click", null, EventArgs.Empty);
                Assert.Equal("tabPage8: tabPage15:newPID tabPage17:newMPPT tabPage18:newRatePower", Tabs(main.tabControl1));
                Pick(main, Type(main, 1).Nodes[0]);
                Fixture.Call(main, "tsbDebugSet_Click", null, EventArgs.Empty);
                Assert.Equal("tabPage8: tabPage15:ucPID tabPage16:ucBoost tabPage17:ucMPPT tabPage18:ucRatePower", Tabs(main.tabControl1));
            }
        }

        [Fact]
        public void PageReadsOnLoadWritesReadsBackBroadcastsAndRefusesABadCrc()
        {
            using (new Dialogs())
            using (mainForm main = Open("super3333"))
            {
                Fixture.Call(main, "tsbProPara_Click", null, EventArgs.Empty);
                Pick(main, Type(main, 1).Nodes[0]);
                // Controls[1] of the protection panel is the ISO page. Its Boxes are a check box
                // and a value box.
                ParaPage iso = (ParaPage)main.flowLayoutPanelProtect.Controls[1];
                Assert.True(Dialogs.Pump(() => iso.lbl_uclwrite.Text != "", 10000), standIn.Text);
                Assert.Equal(Color.Green, iso.lbl_uclwrite.ForeColor);
                Assert.Equal("0", iso.Boxes[1].Text);
                ((CheckBox)iso.Boxes[0]).Checked = true;
                iso.Boxes[1].Text = "500";
                // The write goes to address 01 and carries 500 as 01 F4.
                iso.btnSet.PerformClick();
                Assert.Equal(Color.Green, iso.lbl_uclwrite.ForeColor);
                Assert.Contains("01 10 7A 00 00 02 04 00 AA 01 F4", standIn.Text);
                // The boxes are cleared before the read, so their values must come back from the
                // device.
                iso.Boxes[1].Text = "";
                ((CheckBox)iso.Boxes[0]).Checked = false;
                iso.btnRead.PerformClick();
                Assert.Equal(Color.Green, iso.lbl_uclwrite.ForeColor);
                Assert.Equal("500", iso.Boxes[1].Text);
                Assert.True(((CheckBox)iso.Boxes[0]).Checked);

                // A whole type node writes to address 00, the Modbus broadcast, with read
                // disabled. 120 goes out as 00 78.
                Pick(main, Type(main, 1));
                iso = (ParaPage)main.flowLayoutPanelProtect.Controls[1];
                Assert.True(Dialogs.Pump(() => iso.Created && !iso.btnRead.Enabled, 5000));
                iso.Boxes[1].Text = "120";
                iso.btnSet.PerformClick();
                Assert.True(Dialogs.Pump(() => standIn.Text.Contains("00 10 7A 00 00 02 04 00 55 00 78"), 3000), standIn.Text);
                Assert.Equal(Color.Green, iso.lbl_uclwrite.ForeColor);

                // The type node is cleared so that only SN0003 is ticked.
                Type(main, 1).Checked = false;
                Pick(main, Type(main, 1).Nodes[1]);
                iso = (ParaPage)main.flowLayoutPanelProtect.Controls[1];
                Assert.True(Dialogs.Pump(() => iso.lbl_uclwrite.Text != "", 10000), standIn.Text);
                // SN0003's reply holds the broadcast 120 as 00 78. Its bad CRC still makes the
                // page red and leaves the box empty.
                Assert.Contains("SN0003 -> 03 03 04 00 55 00 78", standIn.Text);
                Assert.Equal(Color.Red, iso.lbl_uclwrite.ForeColor);
                Assert.Equal("", iso.Boxes[1].Text);

                Type(main, 1).Nodes[1].Checked = false;
                // SN0004 never answers, so the read ends red and the write shows the msgWriteFault
                // text.
                Pick(main, Type(main, 1).Nodes[2]);
                iso = (ParaPage)main.flowLayoutPanelProtect.Controls[1];
                Assert.True(Dialogs.Pump(() => iso.lbl_uclwrite.Text != "", 10000), standIn.Text);
                Assert.Equal(Color.Red, iso.lbl_uclwrite.ForeColor);
                iso.Boxes[1].Text = "7";
                iso.btnSet.PerformClick();
                Assert.Equal(LanType.getText("msgWriteFault", ""), iso.lbl_uclwrite.Text);
                Assert.Equal(Color.Red, iso.lbl_uclwrite.ForeColor);
            }
        }
        [Fact]
        public void NetworkCommunicationPagesWriteAndReadBackOverTcp()
        {
            Fixture.NewWorkDir();
            SQLiteHelper.ExecuteSql("INSERT INTO devnetMgr VALUES(1,'NET','SN0001',1,'127.0.0.51','SG30KTL')");
            using (new Dialogs())
            using (mainForm main = Fixture.OpenMain("super3333"))
            {
                // With the network device, the advanced section holds the network pages.
                // Controls[1] is ucNetpara and Controls[2] the bank ParaPage, and both must finish
                // their load reads.
                Fixture.Call(main, "toolStripButton2_Click", null, EventArgs.Empty);
                ucNetpara net = (ucNetpara)main.flowLayoutPanel6.Controls[1];
                ParaPage bank = (ParaPage)main.flowLayoutPanel6.Controls[2];
                Assert.True(Dialogs.Pump(() => Fixture.Field<Label>(net, "lbl_uclwrite").Text != "" && bank.lbl_uclwrite.Text != "", 10000), standIn.Text);
                Fixture.Field<RadioButton>(net, "radioButton2").Checked = true;
                Fixture.Field<ipTextbox.ipTextBox>(net, "ipTextBox1").IPaddress = "192.168.1.20";
                Fixture.Field<NumericUpDown>(net, "numericUpDown1").Value = 8502;
                Fixture.Field<Button>(net, "btn_uctwrite").PerformClick();
                ((CheckBox)bank.Boxes[0]).Checked = true;
                bank.Boxes[1].Text = "15";
                bank.btnSet.PerformClick();
                Assert.Equal(Color.Green, bank.lbl_uclwrite.ForeColor);

                // Picking the device reloads both pages, which must show the written values read
                // back.
                Pick(main, Type(main, 0).Nodes[0]);
                net = (ucNetpara)main.flowLayoutPanel6.Controls[1];
                bank = (ParaPage)main.flowLayoutPanel6.Controls[2];
                Assert.True(Dialogs.Pump(() => Fixture.Field<Label>(net, "lbl_uclwrite").Text != "" && bank.lbl_uclwrite.Text != "", 10000), standIn.Text);
                Assert.Equal("192.168.1.20", Fixture.Field<ipTextbox.ipTextBox>(net, "ipTextBox1").IPaddress);
                Assert.Equal(8502, Fixture.Field<NumericUpDown>(net, "numericUpDown1").Value);
                Assert.True(Fixture.Field<RadioButton>(net, "radioButton2").Checked);
                Assert.Equal(Color.Green, bank.lbl_uclwrite.ForeColor);
                Assert.Equal("15", bank.Boxes[1].Text);
                Assert.True(((CheckBox)bank.Boxes[0]).Checked);
            }
        }

        [Fact]
        public void FaultMaskWritesItsTwoRegistersAndRefusesABadCrc()
        {
            using (new Dialogs())
            using (mainForm main = Open("super3333"))
            {
                Fixture.Call(main, "tsbProPara_Click", null, EventArgs.Empty);
                Pick(main, Type(main, 1).Nodes[0]);
                ucErrorMask mask = (ucErrorMask)main.flowLayoutPanelProtect.Controls[0];
                Label status = Fixture.Field<Label>(mask, "lbl_uclwrite");
                Assert.True(Dialogs.Pump(() => status.Text != "", 10000), standIn.Text);
                Assert.Equal(Color.Green, status.ForeColor);
                // The two radio buttons set the mask. The write to address 01 covers two registers
                // starting at 7C C2, four data bytes.
                Fixture.Field<RadioButton>(mask, "radioButton3").Checked = true;
                Fixture.Field<RadioButton>(mask, "radioButton1").Checked = true;
                Fixture.Field<Button>(mask, "btn_uctwrite").PerformClick();
                Assert.Contains("01 10 7C C2 00 02 04 00 AA 00 AA", standIn.Text);

                // SN0003's reply has a bad CRC, so the mask page ends red.
                Type(main, 1).Nodes[0].Checked = false;
                Pick(main, Type(main, 1).Nodes[1]);
                mask = (ucErrorMask)main.flowLayoutPanelProtect.Controls[0];
                status = Fixture.Field<Label>(mask, "lbl_uclwrite");
                Assert.True(Dialogs.Pump(() => status.Text != "", 10000), standIn.Text);
                Assert.Contains("SN0003 -> 03 03 04", standIn.Text);
                Assert.Equal(Color.Red, status.ForeColor);
            }
        }
    }
}
