/*
 * Declares the column schemas for the two device-attribute DataTables that ClassAttriAnaly fills.
 * dtabeAttrInfo has 29 columns: protocol numbers and versions, serial, type and version strings,
 * two MAC strings, three Int32 counts and eight firmware version strings. dtabeSubAttrInfo has the
 * same 29 columns preceded by psn, channelNo and DevAddr, 32 in all. Both tables start empty;
 * ClassAttriAnaly appends rows to the first and replaces the second wholesale.
 */
using System;
using System.Data;

namespace IapAtributeAnaly
{
    /// <summary>
    /// Plain container with public, assignable table fields, so callers can read rows directly and
    /// ClassAttriAnaly can swap in a new sub table.
    /// </summary>
    public class classGroupTab
    {
        /// <summary>
        /// Gets one row per struDeviceAttrInfo call; that method matches columns by name string, so
        /// renaming a column here makes it throw ArgumentException.
        /// </summary>
        public DataTable dtabeAttrInfo = new DataTable();
        /// <summary>
        /// This instance and its schema are dropped whenever struLoggerSubAttrInfo assigns its own
        /// table, which is built with the same columns.
        /// </summary>
        public DataTable dtabeSubAttrInfo = new DataTable();
        /// <summary>
        /// Columns are added in the order getDevAttr emits its fields; rows are filled by name, so
        /// the order matters only for positional access and display.
        /// </summary>
        public classGroupTab()
        {
            // Protocol numbers and versions are String columns because the decoder renders them as
            // eight-digit hex text such as "56781234", or as the placeholder.
            dtabeAttrInfo.Columns.Add(new DataColumn("DevAttributeProtolNo", System.Type.GetType("System.String")));
            dtabeAttrInfo.Columns.Add(new DataColumn("DevAttributeProtolVersion", System.Type.GetType("System.String")));
            // ProtolAddrNumber, MaintainProtolNo and FirmwareVersionNo are the only Int32 columns
            // in this table; they receive DBNull when the decoded field was the "nullempt"
            // placeholder.
            dtabeAttrInfo.Columns.Add(new DataColumn("ProtolAddrNumber", System.Type.GetType("System.Int32")));
            dtabeAttrInfo.Columns.Add(new DataColumn("DevSn", System.Type.GetType("System.String")));
            dtabeAttrInfo.Columns.Add(new DataColumn("DevTypeNumber", System.Type.GetType("System.String")));
            dtabeAttrInfo.Columns.Add(new DataColumn("DevType", System.Type.GetType("System.String")));
            dtabeAttrInfo.Columns.Add(new DataColumn("DevVersion", System.Type.GetType("System.String")));
            dtabeAttrInfo.Columns.Add(new DataColumn("AppProtolNo", System.Type.GetType("System.String")));
            dtabeAttrInfo.Columns.Add(new DataColumn("AppProtolVersion", System.Type.GetType("System.String")));
            // MAC columns hold hyphen-separated hex text, or the placeholder string when all six
            // bytes were zero.
            dtabeAttrInfo.Columns.Add(new DataColumn("MAC1", System.Type.GetType("System.String")));
            dtabeAttrInfo.Columns.Add(new DataColumn("MAC2", System.Type.GetType("System.String")));
            dtabeAttrInfo.Columns.Add(new DataColumn("MaintainProtolNo", System.Type.GetType("System.Int32")));
            dtabeAttrInfo.Columns.Add(new DataColumn("IAPProtolNo", System.Type.GetType("System.String")));
            dtabeAttrInfo.Columns.Add(new DataColumn("IAPProtolVersion", System.Type.GetType("System.String")));
            dtabeAttrInfo.Columns.Add(new DataColumn("IACProtolNo", System.Type.GetType("System.String")));
            dtabeAttrInfo.Columns.Add(new DataColumn("IACProtolVersion", System.Type.GetType("System.String")));
            dtabeAttrInfo.Columns.Add(new DataColumn("IADProtolNo", System.Type.GetType("System.String")));
            dtabeAttrInfo.Columns.Add(new DataColumn("IADProtolVersion", System.Type.GetType("System.String")));
            dtabeAttrInfo.Columns.Add(new DataColumn("IATProtolNo", System.Type.GetType("System.String")));
            dtabeAttrInfo.Columns.Add(new DataColumn("IATProtolVersion", System.Type.GetType("System.String")));
            dtabeAttrInfo.Columns.Add(new DataColumn("FirmwareVersionNo", System.Type.GetType("System.Int32")));
            // These eight firmware columns limit how many entries can be stored, even when a
            // record declares more.
            dtabeAttrInfo.Columns.Add(new DataColumn("MCUFirmwareVersionNumber1", System.Type.GetType("System.String")));
            dtabeAttrInfo.Columns.Add(new DataColumn("MCUFirmwareVersionNumber2", System.Type.GetType("System.String")));
            dtabeAttrInfo.Columns.Add(new DataColumn("MCUFirmwareVersionNumber3", System.Type.GetType("System.String")));
            dtabeAttrInfo.Columns.Add(new DataColumn("MCUFirmwareVersionNumber4", System.Type.GetType("System.String")));
            dtabeAttrInfo.Columns.Add(new DataColumn("MCUFirmwareVersionNumber5", System.Type.GetType("System.String")));
            dtabeAttrInfo.Columns.Add(new DataColumn("MCUFirmwareVersionNumber6", System.Type.GetType("System.String")));
            dtabeAttrInfo.Columns.Add(new DataColumn("MCUFirmwareVersionNumber7", System.Type.GetType("System.String")));
            dtabeAttrInfo.Columns.Add(new DataColumn("MCUFirmwareVersionNumber8", System.Type.GetType("System.String")));

            // psn is typed String, although struLoggerSubAttrInfo derives its value with
            // Convert.ToInt32.
            dtabeSubAttrInfo.Columns.Add(new DataColumn("psn", System.Type.GetType("System.String")));
            // channelNo and DevAddr are Int32 with no placeholder handling, so their source cells
            // must always hold numbers.
            dtabeSubAttrInfo.Columns.Add(new DataColumn("channelNo", System.Type.GetType("System.Int32")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("DevAddr", System.Type.GetType("System.Int32")));
            // From here the sub table repeats dtabeAttrInfo's 29 columns in the same order and
            // with the same types.
            dtabeSubAttrInfo.Columns.Add(new DataColumn("DevAttributeProtolNo", System.Type.GetType("System.String")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("DevAttributeProtolVersion", System.Type.GetType("System.String")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("ProtolAddrNumber", System.Type.GetType("System.Int32")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("DevSn", System.Type.GetType("System.String")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("DevTypeNumber", System.Type.GetType("System.String")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("DevType", System.Type.GetType("System.String")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("DevVersion", System.Type.GetType("System.String")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("AppProtolNo", System.Type.GetType("System.String")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("AppProtolVersion", System.Type.GetType("System.String")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("MAC1", System.Type.GetType("System.String")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("MAC2", System.Type.GetType("System.String")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("MaintainProtolNo", System.Type.GetType("System.Int32")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("IAPProtolNo", System.Type.GetType("System.String")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("IAPProtolVersion", System.Type.GetType("System.String")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("IACProtolNo", System.Type.GetType("System.String")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("IACProtolVersion", System.Type.GetType("System.String")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("IADProtolNo", System.Type.GetType("System.String")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("IADProtolVersion", System.Type.GetType("System.String")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("IATProtolNo", System.Type.GetType("System.String")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("IATProtolVersion", System.Type.GetType("System.String")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("FirmwareVersionNo", System.Type.GetType("System.Int32")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("MCUFirmwareVersionNumber1", System.Type.GetType("System.String")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("MCUFirmwareVersionNumber2", System.Type.GetType("System.String")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("MCUFirmwareVersionNumber3", System.Type.GetType("System.String")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("MCUFirmwareVersionNumber4", System.Type.GetType("System.String")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("MCUFirmwareVersionNumber5", System.Type.GetType("System.String")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("MCUFirmwareVersionNumber6", System.Type.GetType("System.String")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("MCUFirmwareVersionNumber7", System.Type.GetType("System.String")));
            dtabeSubAttrInfo.Columns.Add(new DataColumn("MCUFirmwareVersionNumber8", System.Type.GetType("System.String")));
        }
    }
}
