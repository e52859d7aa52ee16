using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using iConfig.Language;
using Xunit;

namespace iConfig.Tests
{
    [Collection("ui")]
    public class ModbusDebugTests
    {
        private const string Port = "/dev/ttyUSB6";
        private const string Reply = "01 03 04 00 00 00 00 FA 33";

        // The debug tab of a serial session, opened by its button.
        private static mainForm OpenDebugTab()
        {
            Fixture.NewWorkDir();
            mainForm main = Fixture.OpenMain("super3333");
            LanType.channeltype = 1;
            main.searchobj.comPort = Port;
            Fixture.Call(main, "tsbDebugSet_Click", null, EventArgs.Empty);
            return main;
        }

        private static void Send(mainForm main, string hex)
        {
            Fixture.Field<RichTextBox>(main, "richTextBoxSend").Text = hex;
            Fixture.Call(main, "btnSend_Click", null, EventArgs.Empty);
        }

        private static string[] Received(mainForm main)
        {
            // Empty entries are dropped, so trailing newlines don't add to the line counts the
            // tests compare.
            return Fixture.Field<RichTextBox>(main, "richTextBoxRecv").Text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void RawSendGetsItsCrcOnSerialAndShowsTheReplyAsHex()
        {
            using (StandIn standIn = new StandIn(Port, "--no-udp-any", "SN0061,A001,1,127.0.0.61"))
            using (Dialogs dialogs = new Dialogs())
            using (mainForm main = OpenDebugTab())
            {
                Send(main, "01 03 00 00 00 02");
                Send(main, "01 03 00 00 00 02 C4 0B");
                Assert.Equal(new[] { Reply, Reply }, Received(main));
                Assert.Equal(2, Regex.Matches(standIn.Text, @"SER  01 03 00 00 00 02 C4 0B \|").Count);
            }
        }

        [Fact]
        public void BadHexIsReportedAndAutoSendRepeatsUntilUnchecked()
        {
            using (new StandIn(Port, "--no-udp-any", "SN0061,A001,1,127.0.0.61"))
            using (Dialogs dialogs = new Dialogs())
            using (mainForm main = OpenDebugTab())
            {
                CheckBox crc = Fixture.Field<CheckBox>(main, "checkBoxCRC");
                // 0G is not hex: the send leaves two lines in the receive box, none of them the
                // reply, and the CRC box then shows only its label.
                Send(main, "01 0G");
                crc.Checked = true;
                Assert.Equal("CRC", crc.Text);
                Assert.Equal(2, Received(main).Length);
                Assert.DoesNotContain(Reply, Received(main));
                // The CRC text is set when the box becomes checked, so it is unchecked before the
                // new frame is typed and checked again after it.
                crc.Checked = false;
                Fixture.Field<RichTextBox>(main, "richTextBoxSend").Text = "01 03 00 00 00 02";
                crc.Checked = true;
                Assert.Equal("C4 0B", crc.Text);
                Fixture.Call(main, "btnClearRecv_Click", null, EventArgs.Empty);
                main.chkAutoSend.Checked = true;
                // Auto-send must bring at least three lines within 8 s, and the toolbar stays
                // disabled while it runs.
                Assert.True(Dialogs.Pump(() => Received(main).Length >= 3, 8000), string.Join("|", Received(main)));
                Assert.False(Fixture.Field<ToolStrip>(main, "toolStrip1").Enabled);
                main.chkAutoSend.Checked = false;
                // After unchecking, 2.5 s of pumping must add no line, every line must be the
                // reply, and the toolbar is enabled again.
                int n = Received(main).Length;
                Dialogs.Pump(() => false, 2500);
                Assert.Equal(Enumerable.Repeat(Reply, n), Received(main));
                Assert.True(Fixture.Field<ToolStrip>(main, "toolStrip1").Enabled);
            }
        }
    }
}
