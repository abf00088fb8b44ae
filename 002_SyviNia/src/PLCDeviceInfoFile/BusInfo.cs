/*
 * Describes one device that can be placed on a bus: its name, default object name, integer type
 * code, device type, id and version, plus a nested DeviceIdDesc for its parent device. Unlike its
 * sibling classes, it derives from the engine library's GenericObject2 and carries TypeGuid and
 * StorageVersion attributes, so it is also a GenericObject2 instance.
 */
using System;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Device;

namespace SyviNia.PLCDeviceInfoFile
{
    [Serializable]
    [TypeGuid("{9DEBFE0C-FED9-4C66-9951-096B7CAA3822}")]
    [StorageVersion("1.0.0.0")]
    public class BusInfo : GenericObject2
    {
        /// <summary>
        /// DM-XXX
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("name")]
        public string name
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlAttribute("DefaultObjectName")]
        public string DefaultObjectName
        {
            get;
            set;
        }
        /// <summary>
        /// 本站，从站
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("type")]
        public int MasterSlaveType
        {
            // The value comes from the XML attribute named "type", not "MasterSlaveType". It must
            // parse as an integer, or deserialization fails.
            get;
            set;
        }
        /// <summary>
        /// 设备类型
        /// </summary>
        [System.Xml.Serialization.XmlElement("dev_type")]
        public string DevType
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlElement("dev_id")]
        public string DevId
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlElement("dev_version")]
        public string Version
        {
            get;
            set;
        }
        /// <summary>
        /// 依附于
        /// </summary>
        [System.Xml.Serialization.XmlElement("ParentDevId")]
        public DeviceIdDesc ParentDevId
        {
            get;
            set;
        }
    }
}
