/*
 * A plain XML record for one configurable device entry: a name attribute plus description, picture
 * name, device type, id and version elements, all kept as strings. ConfigList's indexer matches
 * entries on DevId, so that element acts as the key. DevType stays text here, whereas PlcDevice
 * reads its dev_type as an integer.
 */
using System;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Engine;

namespace SyviNia.PLCDeviceInfoFile
{
    [Serializable]
    public class DevBaseInfo
    {
        /// <summary>
        /// 描述名字
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("name")]
        public string name
        {
            get;
            set;
        }
        /// <summary>
        /// 描述信息
        /// </summary>
        [System.Xml.Serialization.XmlElement("description")]
        public string Description
        {
            get;
            set;
        }
        /// <summary>
        /// 设备图片
        /// </summary>
        [System.Xml.Serialization.XmlElement("picture_name")]
        public string picName
        {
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
        /// <summary>
        /// This is the key for ConfigList's indexer. It is compared as an exact string, so "01" and
        /// "1" are different ids.
        /// </summary>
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
    }
}
