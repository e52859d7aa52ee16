/*
 * Groups the devices of one type under a type name and channel name, in a Hashtable keyed by Did.
 */
using iConfig.Protocol;
using System.Collections.Generic;
using System.Collections;
using System.Timers;
namespace iConfig.Models
{
    public class TreeTypeObj
    {
        public string typeViewName;
        public string channelViewName;
        public Hashtable devicesHash = new Hashtable();

        public void addDeviceToTree(Device dev)
        {
            // Hashtable.Add throws for a Did already present; parseSecondData_NET checks Contains
            // first and replaces instead.
            devicesHash.Add(dev.Did, dev); //9.设备添加到树中
        }
        public Device getDeviceFrmTree(int did)
        {
            return (Device)devicesHash[did];
        }
        public void deleteDeviceFrmTree(int keyid)
        {
            devicesHash.Remove(keyid);
        }
    }
}
