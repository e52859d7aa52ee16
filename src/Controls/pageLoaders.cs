/*
 * Fills three tab pages of the main form with setting sub-pages listed in the SQLite page tables.
 * Each page class does all its work in its constructor. It asks pageLoader.Query for the sub-page
 * ids under a fixed parentid for the device type and the current permission password.
 * pageLoader.ShowTab then shows or hides the tab and disposes the old sub-pages, and the class
 * adds one user control per recognised id in row order. Finally the main form resizes the panel,
 * and ids with no matching case add nothing.
 */
using System;
using System.Data;
using System.Windows.Forms;
using iConfig.Common;
using iConfig.Dbopt;
using iConfig.Models;
using iConfig.Usercontrol;
using iConfig.NewUserControl;

namespace iConfig.Controls
{
    /// <summary>
    /// 页签加载的公共部分：查询子页，显示或隐藏页签，清空流式面板
    /// </summary>
    static class pageLoader
    {
        static string SqlText(object value)
        {
            // Doubling each single quote lets the value sit inside a quoted SQL literal; a null
            // value becomes an empty string through Convert.ToString.
            return Convert.ToString(value).Replace("'", "''");
        }

        //本机型、本权限在 parentid 下的子页号（CX 机型查 sub_new_Page）
        public static DataSet Query(string type, string parentid)
        {
            string table = gvs.isNewDevtype(type) ? "sub_new_Page" : "subPage";
            // A row matches when its devtypes and password columns contain the type and the main
            // form's permission password as substrings; only subid is selected, and callers read
            // the rows from Tables[0].
            return SQLiteHelper.QueryToDataset("SELECT subid FROM " + table + " where parentid='" + parentid + "' and devtypes like '%"
                + SqlText(type) + "%' AND password LIKE '%" + SqlText(gvs.mainfrm.permi_password) + "%'");
        }

        //页签是面板所在的 TabPage（mainForm 的 tabPage2/4/7 不公开）：本机型、本权限无子页时隐藏（如同选中类型节点时）
        public static void ShowTab(FlowLayoutPanel panel, DataSet ds)
        {
            // The panel must have a parent; with zero rows the tab is hidden yet still cleared, so
            // old sub-pages are disposed in both cases.
            panel.Parent.Visible = ds.Tables[0].Rows.Count > 0;
            Clear(panel);
        }

        //清空流式面板并释放移走的子页（其句柄、定时器随之释放）
        public static void Clear(Control panel)
        {
            // The controls are copied out first because Controls.Clear only detaches them; the
            // array keeps the references needed to dispose each one. An empty panel gives an empty
            // array and nothing to dispose.
            Control[] old = new Control[panel.Controls.Count];
            panel.Controls.CopyTo(old, 0);
            panel.Controls.Clear();
            foreach (Control c in old)
            {
                c.Dispose();
            }
        }
    }

    /// <summary>
    /// 系统参数（tabPage2，parentid 2）
    /// </summary>
    public class sysparaControl
    {
        public sysparaControl(string type, int addr, Device mdev)
        {
            FlowLayoutPanel panel = gvs.mainfrm.flowLayoutPanel1;
            DataSet ds = pageLoader.Query(type, "2");
            pageLoader.ShowTab(panel, ds);
            // Rows keep the query's order, which becomes the order of the sub-pages in the flow
            // panel; a subid outside 1 to 8 adds nothing.
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                switch (Convert.ToInt16(row[0]))
                {
                    case 1:
                        panel.Controls.Add(new ucDate(addr, mdev));
                        break;
                    case 2:
                        panel.Controls.Add(new ucLanguage(addr, mdev));
                        break;
                    case 3:
                        panel.Controls.Add(new ucTextbox(addr, mdev));
                        break;
                    case 4:
                        panel.Controls.Add(new ucEtotalAdd(addr, mdev));
                        break;
                    case 5:
                        panel.Controls.Add(new ucAltitude(addr, mdev));
                        break;
                    case 6:
                        panel.Controls.Add(new ucReset(addr, mdev));
                        break;
                    case 7:
                        panel.Controls.Add(new ucReset_30050(addr, mdev));
                        break;
                    case 8:
                        panel.Controls.Add(new ucRestore3scr(addr, mdev));
                        break;
                }
            }
            // Called once after the loop, when the panel holds every added sub-page.
            gvs.mainfrm.flowLayoutAutoSize(panel);
        }
    }

    /// <summary>
    /// 保护参数（tabPage4，parentid 4）：故障屏蔽、绝缘检测，新协议另有电网保护
    /// </summary>
    public class protectControl
    {
        public protectControl(string type, int addr, Device mdev)
        {
            FlowLayoutPanel panel = gvs.mainfrm.flowLayoutPanelProtect;
            // New-protocol types get newErrorMask and newISO for ids 1 and 2, old ones get
            // ucErrorMask and ucISO; id 3 adds eNetProtect for any type.
            bool isnew = gvs.isNewDevtype(type);
            DataSet ds = pageLoader.Query(type, "4");
            pageLoader.ShowTab(panel, ds);
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                switch (Convert.ToInt16(row[0]))
                {
                    case 1:
                        // The cast to Control gives both branches of the conditional a common
                        // type.
                        panel.Controls.Add(isnew ? (Control)new newErrorMask(addr, mdev) : new ucErrorMask(addr, mdev));
                        break;
                    case 2:
                        panel.Controls.Add(isnew ? (Control)new newISO(addr, mdev) : new ucISO(addr, mdev));
                        break;
                    case 3:
                        panel.Controls.Add(new eNetProtect(addr, mdev));
                        break;
                }
            }
            gvs.mainfrm.flowLayoutAutoSize(panel);
        }
    }

    /// <summary>
    /// SN 更新（tabPage7，parentid 7）：只对一台设备（多台时 mainForm 提示 onlyonedev，地址为 0）
    /// </summary>
    public class snupdateControl
    {
        public snupdateControl(string type, int addr, Device mdev)
        {
            FlowLayoutPanel panel = gvs.mainfrm.flowLayoutPanelSN;
            DataSet ds = pageLoader.Query(type, "7");
            pageLoader.ShowTab(panel, ds);
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                // With address 0 no ParaPage is added, but ShowTab has already shown the tab if
                // rows exist, so the tab stays visible and empty.
                if (addr != 0 && 1 == Convert.ToInt16(row[0]))
                {
                    panel.Controls.Add(new ParaPage(addr, mdev, "snupdate"));
                }
            }
            gvs.mainfrm.flowLayoutAutoSize(panel);
        }
    }
}
