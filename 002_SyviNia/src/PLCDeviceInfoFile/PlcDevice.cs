/*
 * Describes one PLC model in the device description XML. It holds the name, localized
 * descriptions, catalog index and picture, a numeric type and string id, and capability flags. It
 * also holds the list of versions with their patch notes, and nested electrical interface, bus
 * field and configuration list sections. PLCDeviceDescriptDefine matches a device by DevId and
 * DevType, then reads Description, Index, picName or VersionLst from it.
 */
using System;
using System.Linq;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.Core.Engine;

namespace SyviNia.PLCDeviceInfoFile
{
    [Serializable]
    public class PlcDevice
    {
        /// <summary>
        /// hc3u-xxx
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("name")]
        public string name
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlElement("Type")]
        public string type
        {
            get;
            set;
        }
        /// <summary>
        /// 英文描述信息
        /// </summary>
        [System.Xml.Serialization.XmlElement("en_description")]
        public string Descript_en
        {
            get;
            set;
        }
        /// <summary>
        /// 中文描述信息
        /// </summary>
        [System.Xml.Serialization.XmlElement("zh_description")]
        public string Descript_zh
        {
            get;
            set;
        }
        /// <summary>
        /// Picks the language from the current thread's UI culture name. A name containing "zh"
        /// gives Descript_zh, exactly "en" gives Descript_en, and anything else falls back to
        /// Descript_zh. For example, "zh-CN" and "fr-FR" both return the Chinese text.
        /// </summary>
        public string Description
        {
            get
            {
                string cname = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
                if (cname.Contains("zh"))
                {
                    return Descript_zh;
                }
                else if (cname == "en")
                {
                    return Descript_en;
                }
                else
                {
                    return Descript_zh;
                }
            }
        }
        [System.Xml.Serialization.XmlElement("index")]
        public int Index
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlElement("picture_name")]
        public string picName
        {
            get;
            set;
        }

        /// <summary>
        /// Read as an integer so it can be compared with IDeviceIdentification.Type in the lookups.
        /// A non-numeric dev_type element makes deserialization fail.
        /// </summary>
        [System.Xml.Serialization.XmlElement("dev_type")]
        public int DevType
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
        [System.Xml.Serialization.XmlElement("MaxEtherCatAxis")]
        public int MaxEtherCatAxis
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlElement("SimpleDevice")]
        public bool SimpleDevice
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlElement("ArmCpu")]
        public bool ARMCPU
        {
            get;
            set;
        }
        /// <summary>
        /// 是否动态网络
        /// </summary>
        [System.Xml.Serialization.XmlElement("DynamicNetWork")]
        public bool isDynamicNetWork
        {
            get;
            set;
        }

        /// <summary>
        /// Each repeated dev_version element becomes one VersionInfo, in file order.
        /// TryGetDevicePatchDescription searches them in that order and takes the first equal one.
        /// </summary>
        [System.Xml.Serialization.XmlElement("dev_version")]
        public VersionInfo[] VersionLst
        {
            get;
            set;
        }
        /// <summary>
        /// This and the two sections below are single nested elements, not arrays. When an element
        /// is absent, its property stays null.
        /// </summary>
        [System.Xml.Serialization.XmlElement("electrical_interface")]
        public ElectricalInterface elecInterface
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlElement("bus_field")]
        public BusField busField
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlElement("configuration_list")]
        public ConfigList configurationList
        {
            get;
            set;
        }
    }
}
