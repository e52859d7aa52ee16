using System.Linq;
using System.Windows.Forms;
using iConfig.Language;
using iConfig.Models;
using Xunit;

namespace iConfig.Tests
{
    [Collection("ui")]
    public class SearchTests
    {
        private const string Port = "/dev/ttyUSB8";
        private static readonly string[] Devs = { "SN0001,A001,1,127.0.0.12", "SN0002,A002,2,127.0.0.13", "SN0003,A080,3,127.0.0.14" };

        private static mainForm Search(Dialogs dialogs, int count)
        {
            mainForm main = Fixture.OpenMain("super3333");
            LanType.channeltype = 1;
            main.searchobj.comPort = Port;
            main.searchobj.currSearchCount = count;
            main.searchobj.successCount = 0;
            dialogs.Answer = (f, text) => text.Contains("Assign addresses") ? DialogResult.No : DialogResult.OK;
            main.searchFirst();
            return main;
        }

        [Fact]
        public void BroadcastSearchFindsEveryDeviceOnTheSerialLine()
        {
            Fixture.NewWorkDir();
            using (new StandIn(Port, Devs))
            using (Dialogs dialogs = new Dialogs())
            using (mainForm main = Search(dialogs, 3))
            {
                Assert.True(Dialogs.Pump(() => main.treeView1.Nodes.Count > 0, 20000), dialogs.All);
                Assert.Equal(new[] { "SN0001|1|SG30KTL", "SN0002|2|SG60KTL", "SN0003|3|SG110CX" },
                    main.table.Rows.Cast<System.Data.DataRow>().Select(r => r[3] + "|" + r[4] + "|" + r[5]).OrderBy(s => s));
                TreeNode root = main.treeView1.Nodes[0];
                Assert.Equal(Port, root.Text);
                Assert.Equal(new[] { "#1(SN0001)", "#2(SN0002)", "#3(SN0003)" },
                    root.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).Select(n => n.Text).OrderBy(s => s));
            }
        }
    }
}
