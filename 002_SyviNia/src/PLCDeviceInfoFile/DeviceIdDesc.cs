/*
 * Identifies the parent device referenced by BusInfo.ParentDevId. It mixes attributes (DevName,
 * DefaultObjectName) with child elements for type, id and version. Every value is kept as text,
 * and nothing here validates or resolves it.
 */
using System;

namespace SyviNia.PLCDeviceInfoFile
{
    [Serializable]
    public class DeviceIdDesc
    {
        [System.Xml.Serialization.XmlAttribute("DevName")]
        public string DevName
        {
            get;
            set;
        }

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

        [System.Xml.Serialization.XmlAttribute("DefaultObjectName")]
        public string DefaultObjectName{
            get;
            set;
        }

    }
}
