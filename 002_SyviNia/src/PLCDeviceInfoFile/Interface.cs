/*
 * One electrical interface: name and integer interface_type attributes, plus its repeated port
 * elements, each parsed into a Port. ElectricalInterface finds it by name.
 */
using System;

namespace SyviNia.PLCDeviceInfoFile
{
    [Serializable]
    public class Interface
    {
        [System.Xml.Serialization.XmlAttribute("name")]
        public string name
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlAttribute("interface_type")]
        public int interfaceType
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlElement("port")]
        public Port[] ports
        {
            get;
            set;
        }

    }
}
