using System;
using System.Data;
using System.Linq;
using System.Net.Sockets;
using System.Windows.Forms;
using iConfig.Dbopt;
using iConfig.Language;
using Xunit;

namespace iConfig.Tests
{
    [Collection("ui")]
    public class InfoViewTests
    {
        private const string Port = "/dev/ttyUSB6";

        // Devices saved by the last run (type name, SN, address), the main window, the info view opened by its button.
        private static mainForm OpenInfoView(string password, params string[] devs)
        {
            Fixture.NewWorkDir();
            for (int i = 0; i < devs.Length; i++)
            {
                string[] d = devs[i].Split(',');
                // Row values in order: number from 1, port, SN (second field), address (third
                // field), type name (first field); the address goes in unquoted as a number.
                SQLiteHelper.ExecuteSql("INSERT INTO devcomMgr VALUES(" + (i + 1) + ",'" + Port + "','" + d[1] + "'," + d[2] + ",'" + d[0] + "')");
            }
            LanType.channeltype = 1;
            mainForm main = Fixture.OpenMain(password);
            // The handler is not public, so it is invoked through Fixture.Call with a null sender.
            Fixture.Call(main, "tsbInfoView_Click", null, EventArgs.Empty);
            return main;
        }

        private static string Cell(mainForm main, string grid, int row, int col)
        {
            DataTable t = (DataTable)Fixture.Field<DataGridView>(main, grid).DataSource;
            // Gives "" while the table has fewer rows, so polling conditions can run before the
            // first read fills the grid.
            return t.Rows.Count > row ? t.Rows[row][col].ToString() : "";
        }

        // The device's fault code (register 5038, wire 5037) changes: FC10 over Modbus TCP to the stand-in.
        private static void SetFault(string ip, int code)
        {
            using (TcpClient c = new TcpClient(ip, 502))
            {
                // MBAP header with length 9 (unit 1 plus 8 PDU bytes), then FC 0x10 writing one
                // register at wire address 0x13AD = 5037 with byte count 2; the high byte is 0, so
                // codes above 255 cannot be sent this way.
                c.GetStream().Write(new byte[] { 0, 0, 0, 0, 0, 9, 1, 0x10, 0x13, 0xAD, 0, 1, 2, 0, (byte)code }, 0, 15);
                // An FC10 reply is 12 bytes (7 header, 1 function, 2 address, 2 quantity); waiting
                // for it means the write is done before the test polls the view.
                c.GetStream().Read(new byte[12], 0, 12);
            }
        }

        // old: SG30KTL, phase A voltage right in row 1, debug row 16 the DSP version; new: SG110CX, left in row 24, debug row 5 grid voltage L1
        [Theory]
        [InlineData("SG30KTL", "A001", 1, 6, 16, "DSP_SG30KTL_V10_A")]
        [InlineData("SG110CX", "A080", 24, 2, 5, "230")]
        public void InfoViewShowsTheDeviceValuesAndRefreshesThem(string name, string type, int vrow, int vcol, int drow, string dvalue)
        {
            using (StandIn standIn = new StandIn(Port, "--no-udp-any", "SN0061," + type + ",1,127.0.0.61"))
            using (Dialogs dialogs = new Dialogs())
            using (mainForm main = OpenInfoView("super3333", name + ",SN0061,1"))
            {
                Assert.True(Dialogs.Pump(() => Cell(main, "dgvInfo", 4, 2).Contains(DateTime.Now.Year + " "), 20000), standIn.Text);
                Assert.Equal(new[] { name, "Serial number", "SN0061", "No fault" },
                    new[] { Cell(main, "dgvInfo", 0, 2), Cell(main, "dgvInfo", 1, 1), Cell(main, "dgvInfo", 1, 2), Cell(main, "dgvInfo", 2, 2) });
                // The label sits in the column left of the value, e.g. SG30KTL row 1, columns 5
                // and 6.
                Assert.Equal("Phase A voltage (V)=230", Cell(main, "dgvInfo", vrow, vcol - 1) + "=" + Cell(main, "dgvInfo", vrow, vcol));
                SetFault("127.0.0.61", 5);
                // The test expects fault code 5 to show as "Islanding" after a later refresh.
                Assert.True(Dialogs.Pump(() => Cell(main, "dgvInfo", 2, 2) == "Islanding", 15000), standIn.Text);
                main.tabControlInfo.SelectedTab = main.tpDebug;
                Assert.True(Dialogs.Pump(() => Cell(main, "dgvDebug", drow, 2) == dvalue, 15000), Cell(main, "dgvDebug", drow, 2));
            }
        }

        // A device without register 5071 answers its read with an exception: that cell keeps its initial 0, the rest is read
        [Fact]
        public void AnExceptionReplyLeavesItsCellAsItWasAndTheViewGoesOn()
        {
            using (StandIn standIn = new StandIn(Port, "--no-udp-any --no-reg 5071", "SN0061,A080,1,127.0.0.61"))
            using (Dialogs dialogs = new Dialogs())
            using (mainForm main = OpenInfoView("super3333", "SG110CX,SN0061,1"))
            {
                Assert.True(Dialogs.Pump(() => Cell(main, "dgvInfo", 4, 2).Contains(DateTime.Now.Year + " "), 20000), standIn.Text);
                // The same row 4 wait still succeeds, showing the other reads go on, while the
                // cell at row 6, column 6 keeps "0".
                Assert.Equal("0", Cell(main, "dgvInfo", 6, 6));
            }
        }

        [Fact]
        public void DebugInfoIsForTheSuperPasswordOnlyAndSeveralDevicesAreRefused()
        {
            // Two devices with their own addresses and IPs, opened with a password the test
            // expects to get no debug tab.
            using (new StandIn(Port, "--no-udp-any", "SN0061,A001,1,127.0.0.61", "SN0062,A001,2,127.0.0.62"))
            using (Dialogs dialogs = new Dialogs())
            using (mainForm main = OpenInfoView("user1111", "SG30KTL,SN0061,1", "SG30KTL,SN0062,2"))
            {
                Assert.DoesNotContain(main.tpDebug, main.tabControlInfo.TabPages.Cast<TabPage>());
                main.treeView1.Nodes[0].Nodes[0].Checked = true;
                // The node is checked and the click handler is called with both devices listed;
                // the refusal arrives as a modal dialog whose text Dialogs records.
                Fixture.Call(main, "treeView1_Click", null, EventArgs.Empty);
                Assert.True(Dialogs.Pump(() => dialogs.All.Contains("Please select only one device."), 10000), dialogs.All);
            }
        }
    }
}
