/*
 * UI tests of program start: the login form's password check and what it writes to
 * Config/Login.xml, and loading the device types and the serial devices stored in devcomMgr into
 * the grid and the tree.
 */
using System.IO;
using System.Windows.Forms;
using iConfig.BLL;
using iConfig.Dbopt;
using iConfig.Models;
using Xunit;

namespace iConfig.Tests
{
    [Collection("ui")]
    public class StartTests
    {
        [Fact]
        public void LoginAcceptsTheThreePasswordsAndRefusesWrongOrEmpty()
        {
            Fixture.NewWorkDir();
            using (mainForm main = new mainForm())
            using (loginForm login = new loginForm())
            {
                Fixture.Call(login, "loginForm_Load", login, System.EventArgs.Empty);
                TextBox box = Fixture.Field<TextBox>(login, "textBox1");
                // Each accepted password must validate, while Login.xml keeps an empty password
                // attribute and never holds the typed text.
                foreach (string pwd in new[] { "user1111", "admin2222", "super3333" })
                {
                    box.Text = pwd;
                    Assert.True((bool)Fixture.Call(login, "isValidate", pwd));
                    Assert.Contains("password=\"\"", File.ReadAllText("Config/Login.xml"));
                    Assert.DoesNotContain(pwd, File.ReadAllText("Config/Login.xml"));
                }
                // A prefix of an accepted password and the empty string are refused, and loading
                // the form again leaves the password box empty.
                Assert.False((bool)Fixture.Call(login, "isValidate", "user111"));
                Assert.False((bool)Fixture.Call(login, "isValidate", ""));
                Assert.Contains("password=\"\"", File.ReadAllText("Config/Login.xml"));
                Fixture.Call(login, "loginForm_Load", login, System.EventArgs.Empty);
                Assert.Equal("", box.Text);
            }
        }

        [Fact]
        public void StartLoadsDeviceTypesAndTheDevicesSavedAtClose()
        {
            Fixture.NewWorkDir();
            // Two devices on one port; by the assertions below the columns are number, port,
            // serial, address and type name.
            SQLiteHelper.ExecuteSql("INSERT INTO devcomMgr VALUES(1,'/dev/ttyUSB9','SN0001',3,'SG30KTL'),(2,'/dev/ttyUSB9','SN0002',4,'SG110CX')");
            using (mainForm main = new mainForm())
            {
                Assert.Equal("SG110CX", searchObj.DeviceType[0xA080]);
                Fixture.Call(main, "loadLastDevices");
                Assert.Equal("/dev/ttyUSB9", main.searchobj.comPort);
                Assert.Equal(2, main.table.Rows.Count);
                TreeNode root = main.treeView1.Nodes[0];
                Assert.Equal("/dev/ttyUSB9", root.Text);
                Assert.Equal(2, root.Nodes.Count);
                // The SG110CX type node comes first, so SN0001 is found under the second type
                // node.
                Assert.Equal("SG110CX", root.Nodes[0].Text);
                Assert.Equal("SN0002", ((Device)root.Nodes[0].Nodes[0].Tag).Sn);
                Assert.Equal("#3(SN0001)", root.Nodes[1].Nodes[0].Text);
            }
            // Checked after main is disposed: both rows are still in devcomMgr.
            Assert.Equal(2, devBLL.haveDevice_com());
        }
    }
}
