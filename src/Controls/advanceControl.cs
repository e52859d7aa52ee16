/*
 * Builds the advanced-settings tabs of the main form for one device, choosing one of two layouts
 * by whether gvs.isNewDevtype reports the type as new: five sections read from sub_new_Page, or
 * seven read from subPage. For each section it queries subids by a fixed parent id, filtered by
 * device type and the current permission password. A non-empty result attaches that section's tab
 * page to tabControlAdvance and passes the rows to a loader; an empty result detaches the tab.
 * Each loader empties its flow panel, adds one user control per recognised subid, each built from
 * the same address and Device, and then resizes the panel. All work happens in the constructor and
 * goes straight to controls on gvs.mainfrm, so that form must already exist.
 */
using System;
using System.Windows.Forms;
using iConfig.Common;
using iConfig.Models;
using iConfig.Dbopt;
using System.Data;
using iConfig.Usercontrol;
using iConfig.Language;
using iConfig.NewUserControl;

namespace iConfig.Controls
{
    /// <summary>
    /// Keeps no state beyond etotalpara; building an instance is what rebuilds the tabs, and the
    /// object is not needed afterwards.
    /// </summary>
    class advanceControl
    {
        /// <summary>
        /// Offset handed to every ucEtodayPara this instance creates; the constructor may replace
        /// it before any loader runs.
        /// </summary>
        private int etotalpara = 31712;
        /// <summary>
        /// type selects the layout and filters the page rows; addr and mdev are passed unchanged to
        /// every user control created below.
        /// </summary>
        public advanceControl(string type, int addr, Device mdev)
        {
            if (gvs.isNewDevtype(type))
            {
                // The assignment has to come before LoadAdvanceControl_new, because its
                // electricity section reads this field through LoadEtodayPara; the old layout
                // keeps the initializer value.
                etotalpara = 30265;//电量电价时间起始偏移
                LoadAdvanceControl_new(type, addr, mdev);
            }
            else
            {
                LoadAdvanceControl(type, addr, mdev);
            }
        }
        /// <summary>
        /// Doubles each apostrophe so the value stays inside the single-quoted literal it is
        /// spliced into, e.g. a'b becomes a''b. Null returns null, which string concatenation turns
        /// into empty text, giving the pattern '%%' that matches any non-null column value.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// Handles parent ids 9-1 to 9-5 from sub_new_Page. These ids map to different tabs than in
        /// subPage: here 9-3 is the combined PVD/AFD tab 32, 9-4 is tab 33 and 9-5 is tab 34.
        /// </summary>
        private void LoadAdvanceControl_new(string type, int addr, Device mdev)
        {
            // Clearing a TabPage's Parent removes it from the tab strip. Tabs 21 to 25 belong only
            // to the old layout, so they are hidden first and none stays visible from an earlier
            // call.
            gvs.mainfrm.tabPage21.Parent = null;
            gvs.mainfrm.tabPage22.Parent = null;
            gvs.mainfrm.tabPage23.Parent = null;
            gvs.mainfrm.tabPage24.Parent = null;
            gvs.mainfrm.tabPage25.Parent = null;
            gvs.mainfrm.tabPage32.Parent = null;
            //加载通讯页
            DataSet datasetpage2 = SQLiteHelper.QueryToDataset("SELECT subid FROM sub_new_Page where parentid='9-1' and devtypes like '%"
                + SqlText(type) + "%' AND password LIKE " + "'%" + SqlText(gvs.mainfrm.permi_password) + "%'");
            // Both LIKE filters are substring matches: devtypes must contain the type text
            // anywhere and password must contain the permission password. One row can therefore
            // cover several types, and a type such as X1 also matches a devtypes value holding
            // X10.
            if (datasetpage2.Tables[0].Rows.Count > 0)
            {
                // Setting tabControlAdvance as Parent is what shows the tab. The loader gets the
                // same rows, so it only adds controls for subids that passed the type and password
                // filter.
                gvs.mainfrm.tabPage20.Parent = gvs.mainfrm.tabControlAdvance;
                LoadComPara_new(type, addr, mdev, datasetpage2);
            }
            else
            {
                gvs.mainfrm.tabPage20.Parent = null;
            }
            //加载电量页
            DataSet datasetpage3 = SQLiteHelper.QueryToDataset("SELECT subid FROM sub_new_Page where parentid='9-2' and devtypes like '%"
                + SqlText(type) + "%' AND password LIKE " + "'%" + SqlText(gvs.mainfrm.permi_password) + "%'");
            // tabPage26 and LoadEtodayPara are shared with the old layout; only the parent id
            // differs (9-2 here, 9-3 there).
            if (datasetpage3.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage26.Parent = gvs.mainfrm.tabControlAdvance;
                LoadEtodayPara(type, addr, mdev, datasetpage3);
            }
            else
            {
                gvs.mainfrm.tabPage26.Parent = null;
            }
            //加载PVD页
            DataSet datasetpage4 = SQLiteHelper.QueryToDataset("SELECT subid FROM sub_new_Page where parentid='9-3' and devtypes like '%"
                + SqlText(type) + "%' AND password LIKE " + "'%" + SqlText(gvs.mainfrm.permi_password) + "%'");
            if (datasetpage4.Tables[0].Rows.Count > 0)
            {
                // tabPage32 was detached at the top of this method, so it comes back only when
                // this query returns rows.
                gvs.mainfrm.tabPage32.Parent = gvs.mainfrm.tabControlAdvance;
                LoadPvdAfd(type, addr, mdev, datasetpage4);
            }
            else
            {
                gvs.mainfrm.tabPage32.Parent = null;
            }
            //加载窄带载波页-xb
            DataSet datasetpage5 = SQLiteHelper.QueryToDataset("SELECT subid FROM sub_new_Page  where parentid='9-4' and devtypes like '%"
                + SqlText(type) + "%' AND password LIKE " + "'%" + SqlText(gvs.mainfrm.permi_password) + "%'");
            // Narrowband carrier section, tab 33, filled by LoadXBContorl.
            if (datasetpage5.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage33.Parent = gvs.mainfrm.tabControlAdvance;
                LoadXBContorl(type, addr, mdev, datasetpage5);
            }
            else
            {
                gvs.mainfrm.tabPage33.Parent = null;
            }
            //加载漏电页-ldl
            DataSet datasetpage6 = SQLiteHelper.QueryToDataset("SELECT subid FROM sub_new_Page  where parentid='9-5' and devtypes like '%"
                + SqlText(type) + "%' AND password LIKE " + "'%" + SqlText(gvs.mainfrm.permi_password) + "%'");
            // Leakage section, tab 34, filled by LoadLDLControl; it is the last section of the new
            // layout.
            if (datasetpage6.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage34.Parent = gvs.mainfrm.tabControlAdvance;
                LoadLDLControl(type, addr, mdev, datasetpage6);
            }
            else
            {
                gvs.mainfrm.tabPage34.Parent = null;
            }
        }
        /// <summary>
        /// Handles parent ids 9-1 to 9-7 from subPage. Tabs 32 to 34 exist only in the new layout,
        /// so they are hidden first; tabs 20 to 26 are attached or detached by the queries below.
        /// </summary>
        private void LoadAdvanceControl(string type, int addr, Device mdev)
        {
            gvs.mainfrm.tabPage32.Parent = null;
            gvs.mainfrm.tabPage33.Parent = null;
            gvs.mainfrm.tabPage34.Parent = null;

            //加载通讯页
            DataSet datasetpage2 = SQLiteHelper.QueryToDataset("SELECT subid FROM subPage where parentid='9-1' and devtypes like '%"
                + SqlText(type) + "%' AND password LIKE " + "'%" + SqlText(gvs.mainfrm.permi_password) + "%'");
            if (datasetpage2.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage20.Parent = gvs.mainfrm.tabControlAdvance;
                LoadComPara(type, addr, mdev, datasetpage2);
            }
            else
            {
                gvs.mainfrm.tabPage20.Parent = null;
            }
            //加载Enter页
            DataSet datasetpage3 = SQLiteHelper.QueryToDataset("SELECT subid FROM subPage where parentid='9-2' and devtypes like '%"
                + SqlText(type) + "%' AND password LIKE " + "'%" + SqlText(gvs.mainfrm.permi_password) + "%'");
            // The Enter section exists only in this layout.
            if (datasetpage3.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage21.Parent = gvs.mainfrm.tabControlAdvance;
                LoadEnter(type, addr, mdev, datasetpage3);
            }
            else
            {
                gvs.mainfrm.tabPage21.Parent = null;
            }
            //加载电量页
            DataSet datasetpage4 = SQLiteHelper.QueryToDataset("SELECT subid FROM subPage where parentid='9-3' and devtypes like " + "'%"
                 + SqlText(type) + "%' AND password LIKE " + "'%" + SqlText(gvs.mainfrm.permi_password) + "%'");
            // Uses the same electricity loader as the new layout, but here etotalpara still holds
            // its initializer value.
            if (datasetpage4.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage26.Parent = gvs.mainfrm.tabControlAdvance;
                LoadEtodayPara(type, addr, mdev, datasetpage4);
            }
            else
            {
                gvs.mainfrm.tabPage26.Parent = null;
            }
            //加载PVD页
            DataSet datasetpage5 = SQLiteHelper.QueryToDataset("SELECT subid FROM subPage where parentid='9-4' and devtypes like '%"
                + SqlText(type) + "%' AND password LIKE " + "'%" + SqlText(gvs.mainfrm.permi_password) + "%'");
            // In subPage, 9-4 is the PVD tab 22, whereas 9-4 in sub_new_Page selects tab 33.
            if (datasetpage5.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage22.Parent = gvs.mainfrm.tabControlAdvance;
                LoadPVD(type, addr, mdev, datasetpage5);
            }
            else
            {
                gvs.mainfrm.tabPage22.Parent = null;
            }
            //加载AFD页
            DataSet datasetpage6 = SQLiteHelper.QueryToDataset("SELECT subid FROM subPage where parentid='9-5' and devtypes like '%"
                + SqlText(type) + "%' AND password LIKE " + "'%" + SqlText(gvs.mainfrm.permi_password) + "%'");
            // AFD has its own tab 23 here; the new layout combines it with PVD on tab 32.
            if (datasetpage6.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage23.Parent = gvs.mainfrm.tabControlAdvance;
                LoadAFD(type, addr, mdev, datasetpage6);
            }
            else
            {
                gvs.mainfrm.tabPage23.Parent = null;
            }
            //加载DI页
            DataSet datasetpage7 = SQLiteHelper.QueryToDataset("SELECT subid FROM subPage where parentid='9-6' and devtypes like '%"
                + SqlText(type) + "%' AND password LIKE " + "'%" + SqlText(gvs.mainfrm.permi_password) + "%'");
            // DI and DO (tabs 24 and 25) appear only in this layout.
            if (datasetpage7.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage24.Parent = gvs.mainfrm.tabControlAdvance;
                LoadDI(type, addr, mdev, datasetpage7);
            }
            else
            {
                gvs.mainfrm.tabPage24.Parent = null;
            }
            //加载DO页
            DataSet datasetpage8 = SQLiteHelper.QueryToDataset("SELECT subid FROM subPage where parentid='9-7' and devtypes like '%"
                + SqlText(type) + "%' AND password LIKE " + "'%" + SqlText(gvs.mainfrm.permi_password) + "%'");
            if (datasetpage8.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage25.Parent = gvs.mainfrm.tabControlAdvance;
                LoadDO(type, addr, mdev, datasetpage8);
            }
            else
            {
                gvs.mainfrm.tabPage25.Parent = null;
            }
        }

        //加载通讯页
        private void LoadComPara_new(string type, int addr, Device mdev, DataSet datasetdev)
        {
            // The panel is cleared before adding, so controls from a previous load do not pile up
            // when the constructor runs again.
            pageLoader.Clear(gvs.mainfrm.flowLayoutPanel6);
            // Each row holds one subid in column 0, converted with Convert.ToInt16. A null or
            // non-numeric subid throws, a duplicate subid adds the same control twice, and a subid
            // with no branch is ignored.
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    ucModbus ucmodbus = new ucModbus(addr, mdev);
                    gvs.mainfrm.flowLayoutPanel6.Controls.Add(ucmodbus);
                }
                // Subid 2 adds newCompara only when LanType.channeltype is non-zero; with
                // channeltype 0 that row adds nothing.
                if (LanType.channeltype != 0 && 2 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    newCompara ucCompara = new newCompara(addr, mdev);
                    gvs.mainfrm.flowLayoutPanel6.Controls.Add(ucCompara);
                }
            }
            // Resizing runs once, after all controls are added, so the panel is sized for its
            // final content.
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanel6);
        }
        //加载通讯页
        private void LoadComPara(string type, int addr, Device mdev, DataSet datasetdev)
        {
            // The old communication loader recognises four subids, where the new one recognises
            // two.
            pageLoader.Clear(gvs.mainfrm.flowLayoutPanel6);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                //加载Modbus
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    ucModbus ucmodbus = new ucModbus(addr, mdev);
                    gvs.mainfrm.flowLayoutPanel6.Controls.Add(ucmodbus);
                }
                // channeltype splits the subids: non-zero allows 2 (ucCompara), zero allows 3
                // (ucNetpara) and 4 (ucBank), and 1 is always allowed. Example: rows 1, 2, 3 with
                // channeltype 0 give ucModbus and then ucNetpara.
                if (LanType.channeltype != 0 && 2 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    ucCompara ucCompara = new ucCompara(addr, mdev);
                    gvs.mainfrm.flowLayoutPanel6.Controls.Add(ucCompara);
                }
                //加载网络通讯页
                if (LanType.channeltype == 0 && 3 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    ucNetpara ucNetpara = new ucNetpara(addr, mdev);
                    gvs.mainfrm.flowLayoutPanel6.Controls.Add(ucNetpara);
                }
                if (LanType.channeltype == 0 && 4 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    ucBank ucBank = new ucBank(addr, mdev);
                    gvs.mainfrm.flowLayoutPanel6.Controls.Add(ucBank);
                }
            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanel6);
        }
        //加载Enter页
        private void LoadEnter(string type, int addr, Device mdev, DataSet datasetdev)
        {
            // Same pattern as the other single-control loaders: clear the panel, add one ucEnter
            // for each row whose subid is 1, then resize.
            pageLoader.Clear(gvs.mainfrm.flowLayoutPanel7);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    ucEnter ucenter = new ucEnter(addr, mdev);
                    gvs.mainfrm.flowLayoutPanel7.Controls.Add(ucenter);
                }
            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanel7);
        }
        //加载电量页
        private void LoadEtodayPara(string type, int addr, Device mdev, DataSet datasetdev)
        {
            // flowLayoutPanelFdlxs is shared by both layouts, so the old layout's content is
            // cleared here too.
            pageLoader.Clear(gvs.mainfrm.flowLayoutPanelFdlxs);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    // Every ucEtodayPara gets etotalpara, so its offset depends on the layout the
                    // constructor chose: 30265 for new device types and 31712 otherwise.
                    ucEtodayPara ucetoday = new ucEtodayPara(addr, mdev, etotalpara);
                    gvs.mainfrm.flowLayoutPanelFdlxs.Controls.Add(ucetoday);
                }
            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanelFdlxs);
        }
        //加载PVD页
        private void LoadPVD(string type, int addr, Device mdev, DataSet datasetdev)
        {
            // The PVD loader recognises subids 1 and 2; other values add nothing.
            pageLoader.Clear(gvs.mainfrm.flowLayoutPanel8);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                // Controls are added in row order and a FlowLayoutPanel lays them out in that
                // order, so rows 2 then 1 place ucPVD2 before ucPVD.
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    ucPVD ucpvd = new ucPVD(addr, mdev);
                    gvs.mainfrm.flowLayoutPanel8.Controls.Add(ucpvd);
                }
                //加载PVD2页
                if (2 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    ucPVD2 ucpvd2 = new ucPVD2(addr, mdev);
                    gvs.mainfrm.flowLayoutPanel8.Controls.Add(ucpvd2);
                }
            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanel8);
        }
        //加载AFD页
        private void LoadAFD(string type, int addr, Device mdev, DataSet datasetdev)
        {
            // The AFD panel takes one ucAFD per row whose subid is 1.
            pageLoader.Clear(gvs.mainfrm.flowLayoutPanel9);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    ucAFD ucafd = new ucAFD(addr, mdev);
                    gvs.mainfrm.flowLayoutPanel9.Controls.Add(ucafd);
                }
            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanel9);
        }
        //加载DI页
        private void LoadDI(string type, int addr, Device mdev, DataSet datasetdev)
        {
            // The DI panel takes one ucDI per row whose subid is 1.
            pageLoader.Clear(gvs.mainfrm.flowLayoutPanel10);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    ucDI ucdi = new ucDI(addr, mdev);
                    gvs.mainfrm.flowLayoutPanel10.Controls.Add(ucdi);
                }
            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanel10);
        }
        //加载DO页
        private void LoadDO(string type, int addr, Device mdev, DataSet datasetdev)
        {
            // The DO panel takes one ucDO per row whose subid is 1.
            pageLoader.Clear(gvs.mainfrm.flowLayoutPanel11);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    ucDO ucdo = new ucDO(addr, mdev);
                    gvs.mainfrm.flowLayoutPanel11.Controls.Add(ucdo);
                }
            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanel11);
        }

        //加载PVD/AFD页
        private void LoadPvdAfd(string type, int addr, Device mdev, DataSet datasetdev)
        {
            // Fills flowLayoutPanel19 on tab 32 with the combined ucPvdAfd, which takes the place
            // of the separate PVD and AFD loaders in the new layout.
            pageLoader.Clear(gvs.mainfrm.flowLayoutPanel19);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    ucPvdAfd ucPvdAfdCtrol = new ucPvdAfd(addr, mdev);
                    gvs.mainfrm.flowLayoutPanel19.Controls.Add(ucPvdAfdCtrol);
                }
            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanel19);
        }
        //加载XB页
        private void LoadXBContorl(string type, int addr, Device mdev, DataSet datasetdev)
        {
            // Fills flowLayoutPanel20 on tab 33 with one ucXB per row whose subid is 1.
            pageLoader.Clear(gvs.mainfrm.flowLayoutPanel20);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    ucXB ucxb = new ucXB(addr, mdev);
                    gvs.mainfrm.flowLayoutPanel20.Controls.Add(ucxb);
                }
            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanel20);
        }
        //加载LDL页
        private void LoadLDLControl(string type, int addr, Device mdev, DataSet datasetdev)
        {
            // Fills flowLayoutPanel21 on tab 34 with one ucLDL per row whose subid is 1.
            pageLoader.Clear(gvs.mainfrm.flowLayoutPanel21);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    ucLDL ucldl = new ucLDL(addr, mdev);
                    gvs.mainfrm.flowLayoutPanel21.Controls.Add(ucldl);
                }
            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanel21);
        }
    }
}
