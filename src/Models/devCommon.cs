/*
 * Keeps two process-wide tables, found devices keyed by Did and tree type nodes keyed by view
 * name. Adding under an existing key replaces the old entry.
 */
using System.Collections;

namespace iConfig.Models
{
    /// <summary>
    /// 已搜索到的设备（Did -> Device）与设备树（类型名 -> TreeTypeObj）
    /// </summary>
    public class devCommon
    {
        public static Hashtable hashdev = new Hashtable();
        public static Hashtable treeHash = new Hashtable();

        public static void addDeviceToCommon(Device dev)
        {
            hashdev[dev.Did] = dev;
        }

        public static void deleteDeviceToCommon(int did)
        {
            hashdev.Remove(did);
        }

        public static Device getDeviceFrmComm(int did)
        {
            // Returns null when no device has that Did.
            return (Device)hashdev[did];
        }

        /// <summary>列表中该 Modbus 地址的设备，没有时为 null</summary>
        public static Device getDeviceByAddr(int addr)
        {
            // Hashtable order is unspecified, so with two devices on one address either may be
            // returned.
            foreach (Device dev in hashdev.Values)
            {
                if (dev.Addr == addr) return dev;
            }
            return null;
        }

        /// <summary>没有设备在用的最小 Did（新设备的序号）</summary>
        public static int freeDid()
        {
            // Smallest positive unused number: with Dids 1, 2 and 4 taken it returns 3.
            int did = 1;
            while (hashdev.ContainsKey(did)) did++;
            return did;
        }

        public static void addTreeHash(TreeTypeObj treeObj)
        {
            treeHash[treeObj.typeViewName] = treeObj;
        }

        public static TreeTypeObj getTreeHash(string typename)
        {
            return (TreeTypeObj)treeHash[typename];
        }
    }
}
