/*
 * Presents a borderless login window that restores its last settings from Config/Login.xml, lets
 * the user pick a UI language, and on a correct password hands control to the main form. Choosing
 * a language sets the thread's UI culture and reapplies the form's localized resources to every
 * nested control. On Enter, the code checks the text against three passwords held on gvs.mainfrm
 * and rewrites Login.xml. It then records the language and channel type in LanType's static fields
 * and validates the serial port or local network. Finally it hides itself and, after a yes/no
 * prompt, opens a device search or a main-form tab.
 */
using iConfig.BLL;
using iConfig.Common;
using iConfig.Channel;
using iConfig.Language;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Globalization;
using System.Drawing;
using System.Drawing.Drawing2D;
using iConfig.LOG;
using System.Threading;
using System.Net.NetworkInformation;
using System.Net;
using System.Net.Sockets;
using System.IO.Ports;
using System.Collections.Specialized;
using System.Management;

namespace iConfig
{
    public class loginForm : Form
    {
        private System.Windows.Forms.Label lbl_percode;
        private System.Windows.Forms.Button btn_enter;
        private System.Windows.Forms.Button btn_cancel;
        private System.Windows.Forms.Label lbl_welcome;
        private System.Windows.Forms.Label lbl_langtext;
        private System.Windows.Forms.TextBox textBox1;
        private ComboBox comboBox1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureBox3;
        private ComboBox comboBox2;
        private Label lbl_mode;
        private Label lbl_name;
        private Label label1;
        private PictureBox pictureBox1;
        private IContainer components = null;
        private PictureBox pictureBox4;
        private Label lblnetTip;
        public Form Opener = null;
        private System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(loginForm));

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each control's properties come from the form's resource file for the current UI culture,
        /// keyed by the control's Name. SetLang later reapplies the same keys under another
        /// culture, so a renamed control without matching resource keys stays untranslated.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(loginForm));
            this.lbl_percode = new System.Windows.Forms.Label();
            this.btn_enter = new System.Windows.Forms.Button();
            this.btn_cancel = new System.Windows.Forms.Button();
            this.lbl_welcome = new System.Windows.Forms.Label();
            this.lbl_langtext = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            this.lbl_mode = new System.Windows.Forms.Label();
            this.lbl_name = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.lblnetTip = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_percode
            // 
            resources.ApplyResources(this.lbl_percode, "lbl_percode");
            this.lbl_percode.BackColor = System.Drawing.Color.FromArgb(245, 246, 250);
            this.lbl_percode.Name = "lbl_percode";
            // 
            // btn_enter
            // 
            resources.ApplyResources(this.btn_enter, "btn_enter");
            this.btn_enter.Name = "btn_enter";
            this.btn_enter.UseVisualStyleBackColor = true;
            this.btn_enter.Click += new System.EventHandler(this.btn_enter_Click);
            // 
            // btn_cancel
            // 
            resources.ApplyResources(this.btn_cancel, "btn_cancel");
            this.btn_cancel.Name = "btn_cancel";
            this.btn_cancel.UseVisualStyleBackColor = true;
            this.btn_cancel.Click += new System.EventHandler(this.btn_cancel_Click);
            // 
            // lbl_welcome
            // 
            resources.ApplyResources(this.lbl_welcome, "lbl_welcome");
            this.lbl_welcome.BackColor = System.Drawing.Color.FromArgb(245, 246, 250);
            this.lbl_welcome.ForeColor = System.Drawing.Color.Black;
            this.lbl_welcome.Name = "lbl_welcome";
            // 
            // lbl_langtext
            // 
            resources.ApplyResources(this.lbl_langtext, "lbl_langtext");
            this.lbl_langtext.BackColor = System.Drawing.Color.FromArgb(245, 246, 250);
            this.lbl_langtext.Name = "lbl_langtext";
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            // 
            // comboBox1
            // 
            resources.ApplyResources(this.comboBox1, "comboBox1");
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // pictureBox2
            // 
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Click += new System.EventHandler(this.pictureBox2_Click);
            // 
            // pictureBox3
            // 
            resources.ApplyResources(this.pictureBox3, "pictureBox3");
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.TabStop = false;
            this.pictureBox3.Click += new System.EventHandler(this.pictureBox3_Click);
            // 
            // comboBox2
            // 
            resources.ApplyResources(this.comboBox2, "comboBox2");
            this.comboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox2.FormattingEnabled = true;
            this.comboBox2.Items.AddRange(new object[] {
            resources.GetString("comboBox2.Items")});
            this.comboBox2.Name = "comboBox2";
            // 
            // lbl_mode
            // 
            resources.ApplyResources(this.lbl_mode, "lbl_mode");
            this.lbl_mode.BackColor = System.Drawing.Color.FromArgb(245, 246, 250);
            this.lbl_mode.Name = "lbl_mode";
            // 
            // lbl_name
            // 
            resources.ApplyResources(this.lbl_name, "lbl_name");
            this.lbl_name.BackColor = System.Drawing.Color.FromArgb(236, 239, 244);
            this.lbl_name.ForeColor = System.Drawing.Color.Black;
            this.lbl_name.Name = "lbl_name";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.FromArgb(0, 147, 83);
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Name = "label1";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.loginForm_MouseDown);
            this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.loginForm_MouseMove);
            // 
            // pictureBox4
            // 
            resources.ApplyResources(this.pictureBox4, "pictureBox4");
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.TabStop = false;
            // 
            // lblnetTip
            // 
            resources.ApplyResources(this.lblnetTip, "lblnetTip");
            this.lblnetTip.BackColor = System.Drawing.Color.FromArgb(245, 246, 250);
            this.lblnetTip.Name = "lblnetTip";
            // 
            // loginForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.lblnetTip);
            this.Controls.Add(this.pictureBox4);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lbl_name);
            this.Controls.Add(this.comboBox2);
            this.Controls.Add(this.lbl_mode);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.lbl_langtext);
            this.Controls.Add(this.lbl_welcome);
            this.Controls.Add(this.btn_cancel);
            this.Controls.Add(this.btn_enter);
            this.Controls.Add(this.lbl_percode);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "loginForm";
            this.Load += new System.EventHandler(this.loginForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public loginForm()
        {
            InitializeComponent();
            // Added after InitializeComponent, so "English" is index 0 and the only language
            // entry; loginForm_Load selects it, which raises comboBox1_SelectedIndexChanged.
            this.comboBox1.Items.AddRange(new object[] { "English" });
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The channel selection is saved before comboBox2 is cleared, because Clear resets
            // SelectedIndex to -1, and it is restored after the single item is re-added. On the
            // first call from loginForm_Load it is still -1, so nothing is selected until Load
            // sets index 0.
            int index = comboBox2.SelectedIndex;
            int i = comboBox1.SelectedIndex;
            if (i == 0)
            {
                // Index 0 maps to en-US and any other index to zh-CN; the culture set here is read
                // back in btn_enter_Click as the language stored in LanType.
                SetLang("en-US", this, (typeof(loginForm)));

                comboBox2.Items.Clear();
                comboBox2.Items.Add("COM");
                comboBox2.SelectedIndex = index;

            }
            else
            {
                SetLang("zh-CN", this, (typeof(loginForm)));
                comboBox2.Items.Clear();
                comboBox2.Items.Add("串口");
                comboBox2.SelectedIndex = index;
            }

        }
        private static void AppLang(ComboBox item, System.ComponentModel.ComponentResourceManager resources)
        {
            if (item != null)
            {
                resources.ApplyResources(item, item.Name);
                ComboBox menuItem = item;
                if (menuItem.Items.Count > 0)
                {
                    foreach (ComboBox subItem in menuItem.Items)
                    {
                        AppLang(subItem, resources);
                    }

                }
            }
        }
        /// <summary>
        /// The UI culture must be set before ApplyResources, because ComponentResourceManager picks
        /// the culture-specific resources from CurrentUICulture. "$this" is the key prefix for the
        /// form's own properties, and AppLang then covers the child controls.
        /// </summary>
        public static void SetLang(string lang, Form form, Type formType)
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);
            if (form != null)
            {
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(formType);
                resources.ApplyResources(form, "$this");
                AppLang(form, resources);
            }
        }

        /// <summary>
        /// Walks the control tree depth-first: each child gets the resources stored under its Name
        /// and is then searched for its own children, so controls inside containers are reached
        /// too. A MenuStrip also has its items and their drop-downs localized through the
        /// ToolStripMenuItem overload, since those items are not in Controls.
        /// </summary>
        private static void AppLang(System.Windows.Forms.Control control, System.ComponentModel.ComponentResourceManager resources)
        {
            if (control is MenuStrip)
            {
                resources.ApplyResources(control, control.Name);
                MenuStrip mStrip = (MenuStrip)control;
                if (mStrip.Items.Count > 0)
                {
                    foreach (ToolStripMenuItem item in mStrip.Items)
                    {
                        AppLang(item, resources);
                    }

                }
            }
            foreach (System.Windows.Forms.Control subcontrol in control.Controls)
            {
                Console.WriteLine("----------------------------***" + subcontrol.Name);
                resources.ApplyResources(subcontrol, subcontrol.Name);
                AppLang(subcontrol, resources);
            }
        }
        private static void AppLang(ToolStripMenuItem item, System.ComponentModel.ComponentResourceManager resources)
        {
            if (item != null)
            {
                resources.ApplyResources(item, item.Name);
                ToolStripMenuItem menuItem = item;
                if (menuItem.DropDownItems.Count > 0)
                {
                    foreach (ToolStripMenuItem subItem in menuItem.DropDownItems)
                    {
                        AppLang(subItem, resources);
                    }

                }
            }
        }
        private void btn_enter_Click(object sender, EventArgs e)
        {
            try
            {
                // Surrounding spaces are dropped before comparing, and the trimmed text is what
                // gets stored as the permission password.
                string textboxtext = textBox1.Text.Trim();
                // A match also rewrites Login.xml through writeLoginXML, so the language and
                // channel selections are saved only after a successful login.
                bool isright = isValidate(textboxtext);
                if (isright)
                {
                    gvs.mainfrm.permi_password = textboxtext;
                    Console.WriteLine("cul************************************************:    " + System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
                    // CurrentUICulture was set by SetLang, so this is its culture name, e.g.
                    // "en-US" after choosing English.
                    iConfig.Language.LanType.language = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
                    iConfig.Language.LanType.channeltype = 1;
                    if (iConfig.Language.LanType.channeltype == 0)
                    {
                        // The network path needs exactly one non-loopback IPv4 address. Its
                        // address, mask and gateway are copied into searchobj, and the first
                        // broadcast address becomes the search target.
                        if (!isValidateIpV4())
                        {
                            return;
                        }
                        string[] getLocalNet = getLocalSubNet();
                        ModifyLocalNetInfo(getLocalNet);
                        IPAddress[] ipAddresses = gvs.mainfrm.getBroadcasetAddress();
                        gvs.mainfrm.searchobj.broadcastip = ipAddresses[0].ToString();
                    }
                    else
                    {
                        // With no serial port the login stops here while the form is still shown,
                        // so the user can retry.
                        if (SerialPort.GetPortNames().Length<1)
                        {
                            MessageBox.Show(LanType.getText("comcheck",""));
                            return;
                        }
                    }
                    // The login form is hidden rather than closed before the prompt, and nothing
                    // below shows it again.
                    this.Hide();
                    frmAsk frmask = new frmAsk(LanType.getText("title_ask", ""), LanType.getText("search_first", ""));
                    DialogResult dr = frmask.ShowDialog();
                    // Yes marks a guided start, empties the device table for the chosen channel
                    // and opens the matching search form, so the search begins from an empty list.
                    if (dr == DialogResult.Yes)
                    {
                        gvs.mainfrm.isGuide = 1;
                        if (LanType.channeltype == 0)
                        {
                            string[] localNet = getLocalSubNet();
                            ModifyLocalNetInfo(localNet);
                            devBLL.DeleteTabel("devnetMgr");
                            gvs.mainfrm.showSearchFrm("NET");
                        }
                        else
                        {
                            devBLL.DeleteTabel("devcomMgr");
                            gvs.mainfrm.showSearchFrm("COM");
                        }
                    }
                    else
                    {
                        // No reuses stored devices: a nonzero result from haveDevice_net or
                        // haveDevice_com opens tab 6 with the run-info grid, and zero opens tab 1.
                        gvs.mainfrm.isFirst++;
                        int ret = 0;
                        if (LanType.channeltype == 0)
                        {
                            string[] localNet = getLocalSubNet();
                            ModifyLocalNetInfo(localNet);
                            ret = devBLL.haveDevice_net();
                        }
                        else
                        {
                            ret = devBLL.haveDevice_com();
                        }

                        if (ret != 0)
                        {
                            // A serial setup whose stored port is no longer valid is treated like
                            // having no devices: the table is emptied and tab 1 opens instead of
                            // tab 6.
                            if ((LanType.channeltype == 1) && !ChannelAdapter.IsCommPortValid(gvs.mainfrm.searchobj.comPort))
                            {
                                MessageBox.Show(LanType.getText("comnuuse", ""));
                                devBLL.DeleteTabel("devcomMgr");
                                gvs.mainfrm.setChecked_Delegate(1);
                                gvs.mainfrm.TabPageView(1);
                                return;
                            }
                            gvs.mainfrm.setChecked_Delegate(6);
                            gvs.mainfrm.TabPageView(6);
                            gvs.mainfrm.initalDgvRunInfo(gvs.mainfrm.Info_tabledgv);
                        }
                        else
                        {
                            gvs.mainfrm.setChecked_Delegate(1);
                            gvs.mainfrm.TabPageView(1);
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Invalid Password.");
                    textBox1.Text = "";
                    textBox1.Focus();
                }


            }
            catch (Exception err)
            {
                // Exceptions from validation, file access or the main form are printed and shown
                // as a message instead of ending the application.
                Console.WriteLine(err.ToString());
                MessageBox.Show(err.Message);
            }

        }

        /// <summary>
        /// Expects getLocalSubNet's three-slot layout: address, subnet mask, default gateway. A
        /// slot may be null when the WMI query failed or found nothing.
        /// </summary>
        private static void ModifyLocalNetInfo(string[] getLocalNet)
        {
            gvs.mainfrm.searchobj.currentip = getLocalNet[0];
            gvs.mainfrm.searchobj.subnets = getLocalNet[1];
            gvs.mainfrm.searchobj.defaultGateway = getLocalNet[2];
        }

        private void loginForm_Load(object sender, EventArgs e)
        {
            string channelid, lanstr,pwd;
            // readLoginXML opens the file with FileMode.Open, so a missing Config/Login.xml throws
            // here. The stored password is normally empty, because writeLoginXML blanks it on each
            // successful login.
            readLoginXML(out channelid, out lanstr,out pwd);
            // Index 0 is the English entry from the constructor; setting it raises
            // SelectedIndexChanged, which applies en-US resources and refills comboBox2 before the
            // next line selects its item.
            comboBox1.SelectedIndex = lanstr.Trim() == "中文" ? 0 : 0;
            textBox1.Text = pwd;
            comboBox2.SelectedIndex = 0;
            LanType lan = new LanType();
        }

        private void btn_cancel_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }
        private void pictureBox2_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        private void pictureBox3_Click(object sender, EventArgs e)
        {

            Application.Exit();
        }
        private Point start;//记录鼠标按下时坐标
        private Point locat;//记录窗体被按下时位置
        /// <summary>
        /// Moves the borderless window while the left button is held on pictureBox1, adding the
        /// cursor's travel since the press to the form's location at the press. Example: a press at
        /// screen (500,300) with the form at (100,100), and the cursor now at (520,310), gives a
        /// location of (120,110). Screen coordinates are used because the form moves under the
        /// cursor, which would shift control-relative ones.
        /// </summary>
        private void loginForm_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Point temp = Control.MousePosition;
                this.Location = new Point(locat.X + temp.X - start.X, locat.Y + temp.Y - start.Y);
            }
        }

        private void loginForm_MouseDown(object sender, MouseEventArgs e)
        {
            start = Control.MousePosition;//记录鼠标按下时坐标
            locat = this.Location;//记录窗体被按下时位置
        }
        private bool isValidate(string textboxtext)
        {
            // The length check keeps an empty entry from matching a password that is itself empty.
            // Comparison is exact and case-sensitive against the general, advance and super
            // passwords.
            if (textboxtext.Length != 0 && (textboxtext.Equals(gvs.mainfrm.general_password) || textboxtext.Equals(gvs.mainfrm.advance_password) || textboxtext.Equals(gvs.mainfrm.super_password)))
            {
                writeLoginXML();
                return true;
            }
            else
            {
                return false;
            }
        }

        private void writeLoginXML()
        {
            // FileShare.ReadWrite lets xmldoc.Save reopen the same file for writing while this
            // read stream is still open. The relative path resolves against the process's current
            // directory.
            FileStream fs = new FileStream(@"Config/Login.xml", System.IO.FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            XmlDocument xmldoc = new XmlDocument();
            // A null resolver keeps Load from fetching external DTDs or entities.
            xmldoc.XmlResolver = null;
            xmldoc.Load(fs);
            XmlNode xn1 = xmldoc.SelectSingleNode("Config/Name");
            if (xn1 != null)
            {
                // Each attribute must already exist on Config/Name, or the indexer returns null
                // and the assignment throws. Channel is stored as an index such as "0", and
                // language as the item text such as "English".
                xn1.Attributes["channel"].Value = comboBox2.SelectedIndex.ToString().Trim();
                xn1.Attributes["language"].Value = comboBox1.SelectedItem.ToString().Trim();
                // Blanking the password on each save means a login does not leave it in the file.
                xn1.Attributes["password"].Value = "";
                xmldoc.Save(@"Config/Login.xml");
            }

            xmldoc = null;
            fs.Close();
        }
        private void readLoginXML(out string channelid, out string lanstr, out string pwd)
        {
            FileStream fs = new FileStream(@"Config/Login.xml", System.IO.FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            xmldoc.Load(fs);
            XmlNode xn1 = xmldoc.SelectSingleNode("Config/Name");
            // Without a Config/Name element, defaults are returned: channel "-1", language "中文"
            // and an empty password. When the element is present, all three attributes must exist.
            if (xn1 != null)
            {
                channelid = xn1.Attributes["channel"].Value;
                Console.WriteLine(channelid);
                lanstr = xn1.Attributes["language"].Value;
                Console.WriteLine(lanstr);
                pwd = xn1.Attributes["password"].Value;
            }
            else
            {
                channelid = "-1";
                lanstr = "中文";
                pwd = "";
            }

            xmldoc = null;
            fs.Close();
        }

        public bool isValidateIpV4()
        {
            string[] localIP = GetLocalIpv4();

            string msg = "IP:";
            for (int i = 0; i < localIP.Length; i++)
            {
                msg += localIP[i] + ";";
                Console.WriteLine("getlocalip:" + localIP[i]);
            }
            if (localIP.Length > 1)
            {
                MessageBox.Show(msg + LanType.getText("msgMultiIP", ""));
                return false;
            }
            else
            {
                if (localIP[0].Contains("127.0.0.1"))
                {
                    MessageBox.Show(LanType.getText("msgSetipTip", ""));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 获得本地所有IPv4地址
        /// </summary>
        /// <returns>返回IP地址列表,如果出错,返回null</returns>
        public string[] GetLocalIpv4()
        {
            // Resolves the local host name and keeps only InterNetwork (IPv4) entries, in the
            // order DNS returns them. On any exception the error is logged and null is returned.
            try
            {
                IPAddress[] addressList = Dns.GetHostAddresses(Dns.GetHostName());
                StringCollection scList = new StringCollection();
                foreach (IPAddress ipaddress in addressList)
                {
                    if (ipaddress.AddressFamily == AddressFamily.InterNetwork) //只是IPv4
                        scList.Add(ipaddress.ToString());
                }
                string[] array = null;
                array = new string[scList.Count];
                scList.CopyTo(array, 0);
                return array;
            }
            catch (Exception err)
            {
                Console.WriteLine("Error: " + err.ToString());
                LogOut.Error(err.ToString());
            }
            return null;
        }
        private string[] getLocalSubNet()
        {
            string[] getLocalNet = new string[3];
            try
            {
                // Queries WMI for IP-enabled adapters and takes the first address, mask and
                // gateway of each. Every adapter overwrites the same three slots, so the last one
                // enumerated wins.
                ManagementObjectSearcher mos = new ManagementObjectSearcher(
          "SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = 'TRUE'");
                ManagementObjectCollection moc = mos.Get();
                foreach (ManagementObject mo in moc)
                {
                    string[] ips = (string[])(mo["IPAddress"]);
                    string[] ipsubnets = (string[])(mo["IPSubnet"]);
                    string[] gateways = (string[])(mo["DefaultIPGateway"]);
                    getLocalNet[0] = ips[0];
                    getLocalNet[1] = ipsubnets[0];
                    getLocalNet[2] = gateways[0];
                }

            }
            catch (Exception err)
            {
                // An exception ends the loop, and slots assigned before it keep their values, so
                // the result may be partly null or mixed across adapters.
                LogOut.Error(err.ToString());
                Console.WriteLine(err.ToString());
            }

            return getLocalNet;

        }
    }

}
