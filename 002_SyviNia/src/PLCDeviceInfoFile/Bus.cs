/*
 * Maps one bus element of the device description XML. Its settings come in as attributes, and its
 * repeated BusInfo child elements fill an array that the string indexer searches by name. Bus
 * objects sit inside a BusField and are found through that class's own name indexer.
 */
using System;
using System.Xml.Serialization;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Engine;

namespace SyviNia.PLCDeviceInfoFile
{
    [Serializable]
    public class Bus
    {
        [System.Xml.Serialization.XmlAttribute("name")]
        public string name
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlAttribute("bus_type")]
        public string busType
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlAttribute("interface_type")]
        public string interfaceType
        {
            get;
            set;
        }

        /// <summary>
        /// Every attribute except SupportConvModule is kept as raw text. Counts such as MaxAxisNum
        /// and MaxSlavesNumber therefore reach callers unparsed, and the callers must convert them.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("MaxAxisNum")]
        public string MaxAxisNum
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlAttribute("MaxSlavesNumber")]
        public string MaxSlavesNumber
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttribute("both_support_master_slave")]
        public string bothSupportMasterSlave
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlAttribute("showNetwork")]
        public string showNetwork
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlAttribute("slaveCntInfos")]
        public string slaveCntInfos
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlAttribute("supportConvModule")]
        public bool SupportConvModule
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElement("BusInfo")]
        public BusInfo[] BusInfos
        {
            get;
            set;
        }
        /// <summary>
        /// Scans BusInfos in order and returns the first entry whose name equals the key under
        /// string.Compare, which is case-sensitive and culture-aware. A later duplicate is never
        /// returned, and a miss gives null. BusInfos must be set, because its Length is read
        /// directly.
        /// </summary>
        public BusInfo this[string name]
        {
            get
            {
                for (int i = 0; i < BusInfos.Length; i++)
                {
                    BusInfo info = BusInfos[i];
                    if (string.Compare(info.name, name) == 0)
                    {
                        return info;
                    }
                }
                return null;
            }
        }
    }
}
