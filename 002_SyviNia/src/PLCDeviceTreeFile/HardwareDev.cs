/*
 * One hardware_device entry of the device tree: its name, integer type, version and id as
 * attributes, plus a nested CPU element with the module data.
 */
using System;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.Core.Engine;

namespace SyviNia.PLCDeviceTreeFile
{
    [Serializable]
    public class HardwareDev
    {

        /// <summary>
        /// 硬件类型的名字plc,plc_seg
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("dev_name")]
        public string HardwareName
        {
            get;
            set;
        }

        /// <summary>
        /// Here type, version and id are attributes, while the device description classes carry the
        /// same data as child elements. The type must parse as an integer.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("dev_type")]
        public int devType
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlAttribute("dev_version")]
        public string devVersion
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlAttribute("dev_id")]
        public string devId
        {
            get;
            set;
        }
        /// <summary>
        /// 硬件的cpu信息
        /// </summary>
        [System.Xml.Serialization.XmlElement("CPU")]
        public CPU cpu
        {
            get;
            set;
        }
    }
}
