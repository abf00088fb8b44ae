/*
 * Holds the data attached to each tree node in the module list: whether it is a folder, a device
 * node or a version node, and for device nodes the device type, id, version, bus location, name
 * and description. The tree view reads these tags on double-click and drag, and when removing
 * uninstalled devices.
 */
using System;

namespace DeviceConfigurationEditor.UI
{
    public class HWNodeTag
    {
        /// <summary>
        /// 是否是版本节点 (主要扩展模块)
        /// </summary>
        public bool IsVersionNode = false;
        /// <summary>
        /// 是否移动引起的
        /// </summary>
        public bool isMove = false;
        /// <summary>
        /// Device id, type and version are compared with an uninstalled device identification to
        /// find the node to remove.
        /// </summary>
        public string Id;
        public int Type = 0;
        public string Version;
        public IoModuleType ioModule;
        public bool isDeviceNode;
        public string NodeName;
        /// <summary>
        /// Defaults to EX; only module nodes built for the first two IO categories set BD or ED.
        /// </summary>
        public ExtendLocationEnum moduleType = ExtendLocationEnum.EX;
        public string descritp;
        public HWNodeTag()
        {

        }

        /// <summary>
        /// Used for folder and version nodes, which carry no device data.
        /// </summary>
        public HWNodeTag(IoModuleType ioModule, bool isDeviceNode, bool isversionNode = false)
        {
            this.ioModule = ioModule;
            this.isDeviceNode = isDeviceNode;
            IsVersionNode = isversionNode;
        }

        /// <summary>
        /// Used for module nodes in the list; the IsVersionNode value defaults to false.
        /// </summary>
        public HWNodeTag(IoModuleType ioModule, bool isDeviceNode, string id, int type, string version, ExtendLocationEnum location, string name, string descritp, bool isversionNode = false)
        {
            this.ioModule = ioModule;
            this.isDeviceNode = isDeviceNode;
            this.Id = id;
            this.Type = type;
            this.Version = version;
            this.moduleType = location;
            this.NodeName = name;
            this.descritp = descritp;
            this.IsVersionNode = isversionNode;
        }

        /// <summary>
        /// Leaves ioModule at its default and isDeviceNode false, so the double-click and removal
        /// logic skip such tags.
        /// </summary>
        public HWNodeTag(bool ismove, string id, int type, string version, ExtendLocationEnum location, string name, string descritp, bool isversionNode = false)
        {
            this.isMove = ismove;
            this.Id = id;
            this.Type = type;
            this.Version = version;
            this.moduleType = location;
            this.NodeName = name;
            this.descritp = descritp;
            this.IsVersionNode = isversionNode;
        }
    }
}
