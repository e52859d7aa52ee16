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
            return (Device)hashdev[did];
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
