/*
 * Builds the run-parameter tabs of the main form for one device. For each parent id from '3-1' to
 * '3-10' it queries a SQLite sub-page table for subid rows whose devtypes contain the device type
 * and whose password contains the current permission password. A tab with matching rows is
 * attached to tabControlRUN and filled with user controls; a tab with none is detached. The
 * constructor picks one of two families: the sub_new_Page table with the "_new" loaders, or the
 * subPage table with the older loaders. For the new family it first swaps the register addresses
 * that some controls receive. All UI state is reached through gvs.mainfrm, and every loader
 * follows the same order: pageLoader.Clear on its panel, add one control per recognised subid,
 * then flowLayoutAutoSize.
 */
using System;
using iConfig.Common;
using System.Data;
using iConfig.Models;
using iConfig.Dbopt;
namespace iConfig.Controls
{
    /// <summary>
    /// All work happens in the constructor. Callers create an instance for its side effects on
    /// gvs.mainfrm and need nothing from the object afterwards.
    /// </summary>
    public  class runparaControl
    {
        /// <summary>
        /// Default register address for the old device family, passed to ucYG. The constructor
        /// overwrites it for new device types.
        /// </summary>
        private int ygregaddr = 31168;
        /// <summary>
        /// Default register address passed to ucErrorUp. It is replaced for new device types.
        /// </summary>
        private int gchqaddr = 31189;
        /// <summary>
        /// Default register address passed to Uadjust by LoadRunTime, which both families use.
        /// </summary>
        private int adjustaddr = 31201;
        /// <summary>
        /// Default register address passed to the svg control in LoadRunTime.
        /// </summary>
        private int svgaddr = 31215;
        private int ddsave_addr = 31269;
        /// <summary>
        /// addr and mdev are passed unchanged to every user control created. type selects the
        /// family and is matched against the devtypes column.
        /// </summary>
        public runparaControl(string type, int  addr, Device mdev, string tabname)
        {
             // The address fields must be reassigned before LoadRunparaControl_new runs, because
             // its loaders read them when they construct controls. Moving these assignments after
             // the call would hand the old addresses to new-family controls.
             if (gvs.isNewDevtype(type))
            {
                this.ygregaddr = 31203;
                this.gchqaddr = 31207;
                this.adjustaddr = 31209;
                this.svgaddr = 31603;
                this.ddsave_addr = 31604;
                LoadRunparaControl_new(type, addr,mdev);
            }
            else
            {
                LoadRunparaControl(type, addr,mdev);
            }

        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a single-quoted SQL literal, for
        /// example A'B becomes A''B. Null stays null.
        /// </summary>
        private static string SqlText(string value)
        {
            // A null result concatenated into the query becomes an empty string. The pattern then
            // reads '%%', which matches any non-null column value.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Runs ten query-and-show blocks in a fixed order against sub_new_Page. Each block maps
        /// one parent id to one tab page and one loader. The blocks are independent, so any subset
        /// of the tabs can end up visible.
        /// </summary>
        private void LoadRunparaControl_new(string type, int addr, Device mdev)
        {
            string typeSql = SqlText(type);
            // The permission password filters the rows, so a different password can expose a
            // different set of tabs and controls.
            string pwdSql = SqlText(gvs.mainfrm.permi_password);

            // LIKE with '%' on both sides is a substring test. A type of "AB" matches a devtypes
            // value of "XABY", and the stored password only has to contain the entered one. Only
            // the subid column is selected, and the loaders read it as column 0.
            DataSet ds1 = SQLiteHelper.QueryToDataset("SELECT subid FROM sub_new_Page where parentid='3-1' and devtypes like '%" + typeSql + "%' AND password LIKE '%" + pwdSql + "%'");
            // An empty result hides the tab, and its loader is not called, so the panel keeps
            // whatever controls it held before.
            if (ds1.Tables[0].Rows.Count > 0)
            {
                // Setting a tab page's Parent to the tab control adds it as a visible tab. The
                // null assignment in the else branch removes it from the control.
                gvs.mainfrm.tabPage9.Parent = gvs.mainfrm.tabControlRUN;
                LoadYG_new(type, addr,mdev, ds1);
            }
            else
            {
                gvs.mainfrm.tabPage9.Parent = null;
            }
            // '3-2' drives tabPage10 and flowLayoutPanelWG.
            DataSet ds2 = SQLiteHelper.QueryToDataset("SELECT subid FROM sub_new_Page where parentid='3-2' and devtypes like '%" + typeSql + "%' AND password LIKE '%" + pwdSql + "%'");
            if (ds2.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage10.Parent = gvs.mainfrm.tabControlRUN;
                LoadWG_new(type, addr,mdev, ds2);
            }
            else
            {
                gvs.mainfrm.tabPage10.Parent = null;
            }
            // '3-3' uses LoadRunTime, the only loader shared with the old family. It receives the
            // address fields the constructor may have replaced.
            DataSet ds3 = SQLiteHelper.QueryToDataset("SELECT subid FROM sub_new_Page where parentid='3-3' and devtypes like '%" + typeSql + "%' AND password LIKE '%" + pwdSql + "%'");
            if (ds3.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage11.Parent = gvs.mainfrm.tabControlRUN;
                LoadRunTime(type, addr, mdev, ds3);
            }
            else
            {
                gvs.mainfrm.tabPage11.Parent = null;
            }
            // '3-4' drives tabPage12 and the LVRT panel through the new-family loader.
            DataSet ds4 = SQLiteHelper.QueryToDataset("SELECT subid FROM sub_new_Page where parentid='3-4' and devtypes like '%" + typeSql + "%' AND password LIKE '%" + pwdSql + "%'");
            if (ds4.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage12.Parent = gvs.mainfrm.tabControlRUN;
                LoadLVRT_new(type, addr, mdev, ds4);
            }
            else
            {
                gvs.mainfrm.tabPage12.Parent = null;
            }
            // '3-5' drives tabPage13 and flowLayoutPanelFrequenceL.
            DataSet ds5 = SQLiteHelper.QueryToDataset("SELECT subid FROM sub_new_Page where parentid='3-5' and devtypes like '%" + typeSql + "%' AND password LIKE '%" + pwdSql + "%'");
            if (ds5.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage13.Parent = gvs.mainfrm.tabControlRUN;
                LoadFrequenceL_new(type, addr, mdev, ds5);
            }
            else
            {
                gvs.mainfrm.tabPage13.Parent = null;
            }
            // '3-6' drives tabPage27 and flowLayoutPanel12. The new-family loader recognises three
            // subids here, the old one only subid 1.
            DataSet ds6 = SQLiteHelper.QueryToDataset("SELECT subid FROM sub_new_Page where parentid='3-6' and devtypes like '%" + typeSql + "%' AND password LIKE '%" + pwdSql + "%'");
            if (ds6.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage27.Parent = gvs.mainfrm.tabControlRUN;
                LoadENETControl_new(type, addr, mdev, ds6);
            }
            else
            {
                gvs.mainfrm.tabPage27.Parent = null;
            }
            // '3-7' drives tabPage28 and flowLayoutPanel13.
            DataSet ds7 = SQLiteHelper.QueryToDataset("SELECT subid FROM sub_new_Page where parentid='3-7' and devtypes like '%" + typeSql + "%' AND password LIKE '%" + pwdSql + "%'");
            if (ds7.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage28.Parent = gvs.mainfrm.tabControlRUN;
                LoadIsland_new(type, addr, mdev, ds7);
            }
            else
            {
                gvs.mainfrm.tabPage28.Parent = null;
            }
            // '3-8' drives tabPage29 and flowLayoutPanel14.
            DataSet ds8 = SQLiteHelper.QueryToDataset("SELECT subid FROM sub_new_Page where parentid='3-8' and devtypes like '%" + typeSql + "%' AND password LIKE '%" + pwdSql + "%'");
            if (ds8.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage29.Parent = gvs.mainfrm.tabControlRUN;
                LoadErrorMask_new(type, addr, mdev, ds8);
            }
            else
            {
                gvs.mainfrm.tabPage29.Parent = null;
            }
            // In this family '3-9' loads LoadHVRT. The old family loads LoadErrorClear for the
            // same id. Both target tabPage30 and flowLayoutPanel15.
            DataSet ds9 = SQLiteHelper.QueryToDataset("SELECT subid FROM sub_new_Page where parentid='3-9' and devtypes like '%" + typeSql + "%' AND password LIKE '%" + pwdSql + "%'");
            if (ds9.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage30.Parent = gvs.mainfrm.tabControlRUN;
                LoadHVRT(type, addr, mdev, ds9);
            }
            else
            {
                gvs.mainfrm.tabPage30.Parent = null;
            }
            // '3-10' drives tabPage31 and flowLayoutPanel16, the last of the ten tabs.
            DataSet ds10 = SQLiteHelper.QueryToDataset("SELECT subid FROM sub_new_Page where parentid='3-10' and devtypes like '%" + typeSql + "%' AND password LIKE '%" + pwdSql + "%'");
            if (ds10.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage31.Parent = gvs.mainfrm.tabControlRUN;
                LoadISO_new(type, addr, mdev, ds10);
            }
            else
            {
                gvs.mainfrm.tabPage31.Parent = null;
            }
        }


        /// <summary>
        /// Same ten-block layout as LoadRunparaControl_new, but it reads the subPage table and
        /// calls the older loaders. The tab page and panel for each parent id are the same in both
        /// families.
        /// </summary>
        private void LoadRunparaControl(string type, int addr, Device mdev)
        {
            string typeSql = SqlText(type);
            string pwdSql = SqlText(gvs.mainfrm.permi_password);

            // Uses the same substring matching on devtypes and password as the new family, so the
            // rows depend on the type string and on the password currently set on the main form.
            DataSet ds1 = SQLiteHelper.QueryToDataset("SELECT subid FROM subPage where parentid='3-1' and devtypes like '%" + typeSql + "%' AND password LIKE '%" + pwdSql + "%'");
            if (ds1.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage9.Parent = gvs.mainfrm.tabControlRUN;
                LoadYG(type, addr,mdev, ds1);
            }
            else
            {
                gvs.mainfrm.tabPage9.Parent = null;
            }
            DataSet ds2 = SQLiteHelper.QueryToDataset("SELECT subid FROM subPage where parentid='3-2' and devtypes like '%" + typeSql + "%' AND password LIKE '%" + pwdSql + "%'");
            if (ds2.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage10.Parent = gvs.mainfrm.tabControlRUN;
                LoadWG(type, addr,mdev, ds2);
            }
            else
            {
                gvs.mainfrm.tabPage10.Parent = null;
            }
            DataSet ds3 = SQLiteHelper.QueryToDataset("SELECT subid FROM subPage where parentid='3-3' and devtypes like '%" + typeSql + "%' AND password LIKE '%" + pwdSql + "%'");
            if (ds3.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage11.Parent = gvs.mainfrm.tabControlRUN;
                // LoadRunTime receives the default address fields here, because the constructor
                // only overwrites them on the new-type branch.
                LoadRunTime(type, addr,mdev, ds3);
            }
            else
            {
                gvs.mainfrm.tabPage11.Parent = null;
            }
            DataSet ds4 = SQLiteHelper.QueryToDataset("SELECT subid FROM subPage where parentid='3-4' and devtypes like '%" + typeSql + "%' AND password LIKE '%" + pwdSql + "%'");
            if (ds4.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage12.Parent = gvs.mainfrm.tabControlRUN;
                LoadLVRT(type, addr, mdev, ds4);
            }
            else
            {
                gvs.mainfrm.tabPage12.Parent = null;
            }
            DataSet ds5 = SQLiteHelper.QueryToDataset("SELECT subid FROM subPage where parentid='3-5' and devtypes like '%" + typeSql + "%' AND password LIKE '%" + pwdSql + "%'");
            if (ds5.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage13.Parent = gvs.mainfrm.tabControlRUN;
                LoadFrequenceL(type, addr,mdev, ds5);
            }
            else
            {
                gvs.mainfrm.tabPage13.Parent = null;
            }
            DataSet ds6 = SQLiteHelper.QueryToDataset("SELECT subid FROM subPage where parentid='3-6' and devtypes like '%" + typeSql + "%' AND password LIKE '%" + pwdSql + "%'");
            if (ds6.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage27.Parent = gvs.mainfrm.tabControlRUN;
                LoadENETControl(type, addr, mdev, ds6);
            }
            else
            {
                gvs.mainfrm.tabPage27.Parent = null;
            }
            DataSet ds7 = SQLiteHelper.QueryToDataset("SELECT subid FROM subPage where parentid='3-7' and devtypes like '%" + typeSql + "%' AND password LIKE '%" + pwdSql + "%'");
            if (ds7.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage28.Parent = gvs.mainfrm.tabControlRUN;
                LoadIsland(type, addr,mdev, ds7);
            }
            else
            {
                gvs.mainfrm.tabPage28.Parent = null;
            }
            DataSet ds8 = SQLiteHelper.QueryToDataset("SELECT subid FROM subPage where parentid='3-8' and devtypes like '%" + typeSql + "%' AND password LIKE '%" + pwdSql + "%'");
            if (ds8.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage29.Parent = gvs.mainfrm.tabControlRUN;
                LoadErrorMask(type, addr,mdev, ds8);
            }
            else
            {
                gvs.mainfrm.tabPage29.Parent = null;
            }
            DataSet ds9 = SQLiteHelper.QueryToDataset("SELECT subid FROM subPage where parentid='3-9' and devtypes like '%" + typeSql + "%' AND password LIKE '%" + pwdSql + "%'");//because the 3-9 storage the clearerror
            if (ds9.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage30.Parent = gvs.mainfrm.tabControlRUN;
                LoadErrorClear(type, addr, mdev, ds9);
            }
            else
            {
                gvs.mainfrm.tabPage30.Parent = null;
            }
            DataSet ds10 = SQLiteHelper.QueryToDataset("SELECT subid FROM subPage where parentid='3-10' and devtypes like '%" + typeSql + "%' AND password LIKE '%" + pwdSql + "%'");
            if (ds10.Tables[0].Rows.Count > 0)
            {
                gvs.mainfrm.tabPage31.Parent = gvs.mainfrm.tabControlRUN;
                LoadISO(type, addr,mdev, ds10);
            }
            else
            {
                gvs.mainfrm.tabPage31.Parent = null;
            }

        }
        /// <summary>
        /// Each row's subid picks one control: 1 creates ucYG, 2 creates newSpeedControl and 3
        /// creates ucErrorUp. Rows are handled in the order the query returns them, and no ORDER BY
        /// is given. A subid that appears twice adds two controls, and an unknown subid adds
        /// nothing.
        /// </summary>
        private void LoadYG_new(string type, int addr, Device mdev, DataSet datasetdev)
        {


            // The panel is passed to pageLoader.Clear before anything is added, so reloading the
            // same device does not stack a second set of controls.
            pageLoader.Clear(gvs.mainfrm.flowLayoutPanelYG);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                // Convert.ToInt16 throws for a DBNull subid, a non-numeric text value or a number
                // outside the Int16 range. One bad row aborts the rest of the tab setup.
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    // ucYG gets ygregaddr, which is 31203 for new device types and 31168
                    // otherwise.
                    iConfig.Usercontrol.ucYG uyg = new iConfig.Usercontrol.ucYG(addr,mdev,ygregaddr);
                    gvs.mainfrm.flowLayoutPanelYG.Controls.Add(uyg);
                }
                if (2 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.Usercontrol.newSpeedControl ucpfjy = new iConfig.Usercontrol.newSpeedControl(addr, mdev);
                    gvs.mainfrm.flowLayoutPanelYG.Controls.Add(ucpfjy);
                }
                if (3 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    // ucErrorUp gets gchqaddr, which is 31207 for new types and 31189 otherwise.
                    iConfig.Usercontrol.ucErrorUp ucerrorup = new iConfig.Usercontrol.ucErrorUp(addr,mdev,gchqaddr);
                    gvs.mainfrm.flowLayoutPanelYG.Controls.Add(ucerrorup);
                }
            }
            // Called after all controls are added, so the resize sees the final set of children.
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanelYG);
            
        }
        /// <summary>
        /// Old-family version of LoadYG_new. It differs only for subid 2, which creates
        /// ucSpeedControl instead of newSpeedControl; subids 1 and 3 create the same controls with
        /// the same address fields.
        /// </summary>
        private void LoadYG(string type, int addr, Device mdev, DataSet datasetdev)
        {


            pageLoader.Clear(gvs.mainfrm.flowLayoutPanelYG);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.Usercontrol.ucYG uyg = new iConfig.Usercontrol.ucYG(addr,mdev,ygregaddr);
                    gvs.mainfrm.flowLayoutPanelYG.Controls.Add(uyg);
                }
                if (2 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.Usercontrol.ucSpeedControl ucpfjy = new iConfig.Usercontrol.ucSpeedControl(addr, mdev);
                    gvs.mainfrm.flowLayoutPanelYG.Controls.Add(ucpfjy);
                }
                if (3 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.Usercontrol.ucErrorUp ucerrorup = new iConfig.Usercontrol.ucErrorUp(addr,mdev,gchqaddr);
                    gvs.mainfrm.flowLayoutPanelYG.Controls.Add(ucerrorup);
                }
            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanelYG);
            
        }

        /// <summary>
        /// Only subid 1 is recognised and creates newWG. Any other subid leaves the tab visible but
        /// without that control.
        /// </summary>
        private void LoadWG_new(string type, int addr, Device mdev, DataSet datasetdev)
        {


            pageLoader.Clear(gvs.mainfrm.flowLayoutPanelWG);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.Usercontrol.newWG uwg = new iConfig.Usercontrol.newWG(addr, mdev);
                    gvs.mainfrm.flowLayoutPanelWG.Controls.Add(uwg);
                }
            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanelWG);

        }
        /// <summary>
        /// Old-family counterpart that creates ucWG for subid 1.
        /// </summary>
        private void LoadWG(string type, int addr, Device mdev, DataSet datasetdev)
        {


            pageLoader.Clear(gvs.mainfrm.flowLayoutPanelWG);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.Usercontrol.ucWG uwg = new iConfig.Usercontrol.ucWG(addr, mdev);
                    gvs.mainfrm.flowLayoutPanelWG.Controls.Add(uwg);
                }
            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanelWG);

        }

        /// <summary>
        /// Shared by both families, so the family difference reaches it only through adjustaddr and
        /// svgaddr. Subid 1 creates ucRunTime, 2 creates Uadjust with adjustaddr, and 3 creates svg
        /// with svgaddr. For a new device type those addresses are 31209 and 31603; for the old
        /// family they are 31201 and 31215.
        /// </summary>
        private void LoadRunTime(string type, int addr, Device mdev, DataSet datasetdev)
        {


            pageLoader.Clear(gvs.mainfrm.flowLayoutPanelRunTime);
            // The else-if chain converts the subid up to three times per row. A row matches at
            // most one branch.
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.Usercontrol.ucRunTime uruntime = new iConfig.Usercontrol.ucRunTime(addr,mdev);
                    gvs.mainfrm.flowLayoutPanelRunTime.Controls.Add(uruntime);
                }
                else if (2 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.Usercontrol.Uadjust uadjust = new iConfig.Usercontrol.Uadjust(addr,mdev,adjustaddr);
                    gvs.mainfrm.flowLayoutPanelRunTime.Controls.Add(uadjust);
                }
                else if (3 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.Usercontrol.svg svg1 = new iConfig.Usercontrol.svg(addr, mdev, svgaddr);
                    gvs.mainfrm.flowLayoutPanelRunTime.Controls.Add(svg1);
                }
            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanelRunTime);
        }




        /// <summary>
        /// New-family LVRT loader. Subid 1 adds newLVRT, and other subids add nothing.
        /// </summary>
        private void LoadLVRT_new(string type, int addr, Device mdev, DataSet datasetdev)
        {


            pageLoader.Clear(gvs.mainfrm.flowLayoutPanelLVRT);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.Usercontrol.newLVRT ulvrt = new iConfig.Usercontrol.newLVRT(addr, mdev);
                    gvs.mainfrm.flowLayoutPanelLVRT.Controls.Add(ulvrt);

                }
            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanelLVRT);
        }

        /// <summary>
        /// Old-family LVRT loader. Subid 1 adds ucLVRT.
        /// </summary>
        private void LoadLVRT(string type, int addr, Device mdev, DataSet datasetdev)
        {


            pageLoader.Clear(gvs.mainfrm.flowLayoutPanelLVRT);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.Usercontrol.ucLVRT ulvrt = new iConfig.Usercontrol.ucLVRT(addr,mdev);
                    gvs.mainfrm.flowLayoutPanelLVRT.Controls.Add(ulvrt);

                }
            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanelLVRT);
        }

        /// <summary>
        /// New-family loader for flowLayoutPanelFrequenceL. Subid 1 adds newFrequenceL.
        /// </summary>
        private void LoadFrequenceL_new(string type, int addr, Device mdev, DataSet datasetdev)
        {


            pageLoader.Clear(gvs.mainfrm.flowLayoutPanelFrequenceL);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.Usercontrol.newFrequenceL uFreL = new iConfig.Usercontrol.newFrequenceL(addr, mdev);
                    gvs.mainfrm.flowLayoutPanelFrequenceL.Controls.Add(uFreL);
                }
            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanelFrequenceL);
        }
        /// <summary>
        /// Old-family counterpart. Subid 1 adds ucFrequenceL.
        /// </summary>
        private void LoadFrequenceL(string type, int addr, Device mdev, DataSet datasetdev)
        {


            pageLoader.Clear(gvs.mainfrm.flowLayoutPanelFrequenceL);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.Usercontrol.ucFrequenceL uFreL = new iConfig.Usercontrol.ucFrequenceL(addr, mdev);
                    gvs.mainfrm.flowLayoutPanelFrequenceL.Controls.Add(uFreL);
                }
            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanelFrequenceL);
        }

        /// <summary>
        /// Subid 1 adds newEnetControl, 2 adds eNetProtect and 3 adds uc10minute, all from
        /// different namespaces. The three if blocks are independent, but each row's single value
        /// still triggers at most one of them.
        /// </summary>
        private void LoadENETControl_new(string type, int addr, Device mdev, DataSet datasetdev)
        {


            pageLoader.Clear(gvs.mainfrm.flowLayoutPanel12);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.Usercontrol.newEnetControl enetControl = new iConfig.Usercontrol.newEnetControl(addr, mdev);
                    gvs.mainfrm.flowLayoutPanel12.Controls.Add(enetControl);
                }
                if (2 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.NewUserControl.eNetProtect enetControl = new iConfig.NewUserControl.eNetProtect(addr,mdev);
                    gvs.mainfrm.flowLayoutPanel12.Controls.Add(enetControl);
                }
                if (3 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.NewUserControl.uc10minute enetControl = new iConfig.NewUserControl.uc10minute(addr, mdev);
                    gvs.mainfrm.flowLayoutPanel12.Controls.Add(enetControl);
                }
            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanel12);
        }

        /// <summary>
        /// Old-family counterpart. Only subid 1 is handled, creating ucEnetControl.
        /// </summary>
        private void LoadENETControl(string type, int addr, Device mdev, DataSet datasetdev)
        {


            pageLoader.Clear(gvs.mainfrm.flowLayoutPanel12);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.Usercontrol.ucEnetControl enetControl = new iConfig.Usercontrol.ucEnetControl(addr, mdev);
                    gvs.mainfrm.flowLayoutPanel12.Controls.Add(enetControl);
                }
            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanel12);
        }

        /// <summary>
        /// Subid 1 adds newIslandActive and 2 adds newIslandDetect. If both rows are present, both
        /// controls appear in row order.
        /// </summary>
        private void LoadIsland_new(string type, int addr, Device mdev, DataSet datasetdev)
        {


            pageLoader.Clear(gvs.mainfrm.flowLayoutPanel13);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.Usercontrol.newIslandActive ilActive = new iConfig.Usercontrol.newIslandActive(addr,mdev);
                    gvs.mainfrm.flowLayoutPanel13.Controls.Add(ilActive);
                }
                else if (2 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.Usercontrol.newIslandDetect ilDet = new iConfig.Usercontrol.newIslandDetect(addr,mdev);
                    gvs.mainfrm.flowLayoutPanel13.Controls.Add(ilDet);
                }

            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanel13);
        }
        /// <summary>
        /// Old-family counterpart, with ucIslandActive for subid 1 and ucIslandDetect for subid 2.
        /// </summary>
        private void LoadIsland(string type, int addr, Device mdev, DataSet datasetdev)
        {


            pageLoader.Clear(gvs.mainfrm.flowLayoutPanel13);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.Usercontrol.ucIslandActive ilActive = new iConfig.Usercontrol.ucIslandActive(addr,mdev);
                    gvs.mainfrm.flowLayoutPanel13.Controls.Add(ilActive);
                }
                else if (2 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.Usercontrol.ucIslandDetect ilDet = new iConfig.Usercontrol.ucIslandDetect(addr, mdev);
                    gvs.mainfrm.flowLayoutPanel13.Controls.Add(ilDet);
                }

            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanel13);
        }

        /// <summary>
        /// Subid 1 adds newErrorMask and subid 2 adds ucErrorRestore from the NewUserControl
        /// namespace. The old family has no counterpart for subid 2.
        /// </summary>
        private void LoadErrorMask_new(string type, int addr, Device mdev, DataSet datasetdev)
        {


            pageLoader.Clear(gvs.mainfrm.flowLayoutPanel14);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.Usercontrol.newErrorMask uerrmask = new iConfig.Usercontrol.newErrorMask(addr, mdev);
                    gvs.mainfrm.flowLayoutPanel14.Controls.Add(uerrmask);
                }
                else if (2 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.NewUserControl.ucErrorRestore uerrmask = new iConfig.NewUserControl.ucErrorRestore(addr, mdev);
                    gvs.mainfrm.flowLayoutPanel14.Controls.Add(uerrmask);
                }
            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanel14);
        }
        /// <summary>
        /// Old-family counterpart. Subid 1 adds ucErrorMask, and other subids are ignored.
        /// </summary>
        private void LoadErrorMask(string type, int addr, Device mdev, DataSet datasetdev)
        {


            pageLoader.Clear(gvs.mainfrm.flowLayoutPanel14);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.Usercontrol.ucErrorMask uerrmask = new iConfig.Usercontrol.ucErrorMask(addr, mdev);
                    gvs.mainfrm.flowLayoutPanel14.Controls.Add(uerrmask);
                }
            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanel14);
        }
        /// <summary>
        /// Only the old family reaches this, for parent id '3-9'. It fills flowLayoutPanel15 with
        /// ucErrorClear for subid 1.
        /// </summary>
        private void LoadErrorClear(string type, int addr, Device mdev, DataSet datasetdev)
        {


            pageLoader.Clear(gvs.mainfrm.flowLayoutPanel15);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.Usercontrol.ucErrorClear ucerC = new iConfig.Usercontrol.ucErrorClear(addr, mdev);
                    gvs.mainfrm.flowLayoutPanel15.Controls.Add(ucerC);
                }
            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanel15);
        }

        /// <summary>
        /// Only the new family reaches this, for parent id '3-9'. It writes to flowLayoutPanel15,
        /// the same panel LoadErrorClear uses, so whichever family runs last decides that panel's
        /// content.
        /// </summary>
        private void LoadHVRT(string type, int addr,Device mdev, DataSet datasetdev)
        {


            pageLoader.Clear(gvs.mainfrm.flowLayoutPanel15);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.Usercontrol.ucHVRT uhvrt = new iConfig.Usercontrol.ucHVRT(addr,mdev);
                    gvs.mainfrm.flowLayoutPanel15.Controls.Add(uhvrt);

                }
            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanel15);
        }



        /// <summary>
        /// New-family loader for tab '3-10'. Subid 1 adds newISO from the NewUserControl namespace.
        /// </summary>
        private void LoadISO_new(string type, int addr, Device mdev, DataSet datasetdev)
        {


            pageLoader.Clear(gvs.mainfrm.flowLayoutPanel16);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.NewUserControl.newISO uiso = new iConfig.NewUserControl.newISO(addr, mdev);
                    gvs.mainfrm.flowLayoutPanel16.Controls.Add(uiso);

                }

            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanel16);
        }
        /// <summary>
        /// Old-family counterpart. Subid 1 adds ucISO, then flowLayoutPanel16 is resized to fit.
        /// </summary>
        private void LoadISO(string type, int addr,Device mdev, DataSet datasetdev)
        {


            pageLoader.Clear(gvs.mainfrm.flowLayoutPanel16);
            for (int i = 0; i < datasetdev.Tables[0].Rows.Count; i++)
            {
                if (1 == Convert.ToInt16(datasetdev.Tables[0].Rows[i][0]))
                {
                    iConfig.Usercontrol.ucISO uiso = new iConfig.Usercontrol.ucISO(addr,mdev);
                    gvs.mainfrm.flowLayoutPanel16.Controls.Add(uiso);

                }

            }
            gvs.mainfrm.flowLayoutAutoSize(gvs.mainfrm.flowLayoutPanel16);
        }
    }
}
