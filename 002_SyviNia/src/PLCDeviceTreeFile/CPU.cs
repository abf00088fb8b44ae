/*
 * Describes the CPU section of a hardware device: a showConfigurationNode flag kept as text,
 * counts of ED, BD and IO modules, and the IO module entries. The counts are read as independent
 * numbers, and nothing here checks them against how many IOModule elements actually appear.
 */
using System;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.Core.Engine;
using _3S.CoDeSys.Core.Objects;
using static _3S.CoDeSys.Core.SystemInstances;
using System.Xml;

namespace SyviNia.PLCDeviceTreeFile
{
    [Serializable]
    public class CPU
    {
        [System.Xml.Serialization.XmlAttribute("showConfigurationNode")]
        public string showConfigurationNode { get; set; }
        /// <summary>
        /// These three counts are attributes and must parse as integers, or deserialization fails.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("edModulenNum")]
        public int EDModuleCount { get; set; }
        [System.Xml.Serialization.XmlAttribute("bdModulenNum")]
        public int BDModuleCount { get; set; }
        [System.Xml.Serialization.XmlAttribute("ioModulenNum")]
        public int IOModuleCount { get; set; }

        [System.Xml.Serialization.XmlElement("IOModule")]
        public IOModule[] CpuIoModule { get; set; }
    }
}
