/*
 * One IO module group of a CPU: name, version and maximum power consumption, the last kept as
 * text. It also holds device_modules lists, each a ModuleInfos tagged by an integer type, whose
 * modules are found through that class's indexers.
 */
using System;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.Core.Engine;

namespace SyviNia.PLCDeviceTreeFile
{
    [Serializable]
    public class IOModule
    {
        [System.Xml.Serialization.XmlAttribute("name")]
        public string name { get; set; }
        [System.Xml.Serialization.XmlAttribute("Version")]
        public string Version { get; set; }
        [System.Xml.Serialization.XmlElement("MaxPowerConsumption")]
        public string MaxPowerConsumption { get; set; }
        /// <summary>
        /// 单机模块信息
        /// </summary>
        [System.Xml.Serialization.XmlElement("device_modules")]
        public ModuleInfos[] DeviceModules { get; set; }
    }
}
