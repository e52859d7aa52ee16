/*
 * Fills the debug tabs of the main form for one device. The constructor picks one of two loaders
 * by device type. Each loader asks the SQLite page table which debug sub-pages (parent id 5) the
 * type and the current permission password allow. For every sub-page id returned, it attaches the
 * matching tab to tabControl1 and rebuilds that tab's flow panel around a new control bound to the
 * Modbus address and device. All state lives on gvs.mainfrm, so the loaders only change which tabs
 * are shown and what their panels hold.
 */
using iConfig.Common;
using iConfig.Dbopt;
using iConfig.Models;
using iConfig.Usercontrol;
using iConfig.NewUserControl;
using System;
using System.Data;
using System.Windows.Forms;

namespace iConfig.Controls
{
    class debugControl
    {
        /// <summary>
        /// Exactly one loader runs per construction, and the object keeps no state of its own, so
        /// constructing it only triggers the tab setup.
        /// </summary>
        public debugControl(string type, int addr, Device mdev)
        {
            if (gvs.isNewDevtype(type))
            {
                this.LoaddebugControl_new(type, addr, mdev);
            }
            else
            {
                this.LoaddebugControl(type, addr, mdev);
            }
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside the quoted SQL literal; for example
        /// O'Neil becomes O''Neil.
        /// </summary>
        static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// 新调试界面加载控件
        /// </summary>
        /// <param name="type"></param>
        /// <param name="addr"></param>
        /// <param name="mdev"></param>
        void LoaddebugControl_new(string type, int addr, Device mdev)
        {
            // tabPage16 is the tab the standard loader shows for its Boost sub-page (id 2). The
            // new layout has no such page, so the tab is detached here. Tabs for ids that the
            // query does not return keep whatever parent an earlier load gave them.
            gvs.mainfrm.tabPage16.Parent = null;
            // A row matches when its devtypes column contains the type and its password column
            // contains the current permission password. This loader reads sub_new_Page, while the
            // standard loader reads subPage with the same filters.
            DataSet ds = SQLiteHelper.QueryToDataset("SELECT subid FROM sub_new_Page where parentid='5' and devtypes like '%" + SqlText(type) + "%' AND password LIKE '%" + SqlText(gvs.mainfrm.permi_password) + "%'");
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                // New-layout ids map as 1 PID, 2 MPPT, 3 rated power and 4 advanced, and any other
                // id is skipped. Each panel is cleared before its control is added, so a repeated
                // id still leaves only one control in that panel.
                if (1 == Convert.ToInt16(ds.Tables[0].Rows[i][0]))
                {
                    gvs.mainfrm.tabPage15.Parent = gvs.mainfrm.tabControl1;
                    pageLoader.Clear(gvs.mainfrm.flowLayoutPanelPID);
                    newPID tempctl = new newPID(addr, mdev);
                    gvs.mainfrm.flowLayoutPanelPID.Controls.Add(tempctl);
                    gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanelPID);
                }
                if (2 == Convert.ToInt16(ds.Tables[0].Rows[i][0]))
                {
                    gvs.mainfrm.tabPage17.Parent = gvs.mainfrm.tabControl1;
                    pageLoader.Clear(gvs.mainfrm.flowLayoutPanelMPPT);
                    newMPPT tempctl = new newMPPT(addr, mdev);
                    gvs.mainfrm.flowLayoutPanelMPPT.Controls.Add(tempctl);
                    gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanelMPPT);
                }
                if (3 == Convert.ToInt16(ds.Tables[0].Rows[i][0]))
                {
                    gvs.mainfrm.tabPage18.Parent = gvs.mainfrm.tabControl1;
                    pageLoader.Clear(gvs.mainfrm.flowLayoutPanelRatedPower);
                    newRatePower tempctl = new newRatePower(addr, mdev);
                    gvs.mainfrm.flowLayoutPanelRatedPower.Controls.Add(tempctl);
                    gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanelRatedPower);
                }
                if (4 == Convert.ToInt16(ds.Tables[0].Rows[i][0]))
                {
                    gvs.mainfrm.tabPage35.Parent = gvs.mainfrm.tabControl1;
                    pageLoader.Clear(gvs.mainfrm.flowLayoutPanel22);
                    ucDebugAdvance tempctl = new ucDebugAdvance(addr, mdev);
                    gvs.mainfrm.flowLayoutPanel22.Controls.Add(tempctl);
                    gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanel22);
                }
            }
        }
        /// <summary>
        /// 标准调试界面控件加载
        /// </summary>
        void LoaddebugControl(string type, int addr, Device mdev)
        {
            // tabPage35 carries the advanced page (id 4) only in the new layout, so it is hidden
            // for standard device types.
            gvs.mainfrm.tabPage35.Parent = null;
            DataSet ds = SQLiteHelper.QueryToDataset("SELECT subid FROM subPage where parentid='5' and devtypes like '%" + SqlText(type) + "%' AND password LIKE '%" + SqlText(gvs.mainfrm.permi_password) + "%'");
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                // Standard ids map as 1 PID, 2 Boost, 3 MPPT and 4 rated power. The same number
                // therefore names a different page than in the new layout: 2 is Boost here but
                // MPPT there. This is why the choice of table matters.
                if (1 == Convert.ToInt16(ds.Tables[0].Rows[i][0]))
                {
                    gvs.mainfrm.tabPage15.Parent = gvs.mainfrm.tabControl1;
                    pageLoader.Clear(gvs.mainfrm.flowLayoutPanelPID);
                    ucPID tempctl = new ucPID(addr, mdev);
                    gvs.mainfrm.flowLayoutPanelPID.Controls.Add(tempctl);
                    gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanelPID);
                }
                if (2 == Convert.ToInt16(ds.Tables[0].Rows[i][0]))
                {
                    gvs.mainfrm.tabPage16.Parent = gvs.mainfrm.tabControl1;
                    pageLoader.Clear(gvs.mainfrm.flowLayoutPanelBOOST);
                    ucBoost tempctl = new ucBoost(addr, mdev);
                    gvs.mainfrm.flowLayoutPanelBOOST.Controls.Add(tempctl);
                    gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanelBOOST);
                }
                if (3 == Convert.ToInt16(ds.Tables[0].Rows[i][0]))
                {
                    gvs.mainfrm.tabPage17.Parent = gvs.mainfrm.tabControl1;
                    pageLoader.Clear(gvs.mainfrm.flowLayoutPanelMPPT);
                    ucMPPT tempctl = new ucMPPT(addr, mdev);
                    gvs.mainfrm.flowLayoutPanelMPPT.Controls.Add(tempctl);
                    gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanelMPPT);
                }
                if (4 == Convert.ToInt16(ds.Tables[0].Rows[i][0]))
                {
                    gvs.mainfrm.tabPage18.Parent = gvs.mainfrm.tabControl1;
                    pageLoader.Clear(gvs.mainfrm.flowLayoutPanelRatedPower);
                    ucRatePower tempctl = new ucRatePower(addr, mdev);
                    gvs.mainfrm.flowLayoutPanelRatedPower.Controls.Add(tempctl);
                    gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanelRatedPower);
                }
            }
        }
    }
}
