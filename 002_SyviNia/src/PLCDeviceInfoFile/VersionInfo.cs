/*
 * One dev_version entry of a PLC device. It holds the version string that
 * TryGetDevicePatchDescription parses and compares, plus English and Chinese patch notes, and
 * PatchInfo chooses between them by the current UI culture.
 */
using System;
using System.Linq;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Engine;

namespace SyviNia.PLCDeviceInfoFile
{
    [Serializable]
    public class VersionInfo
    {
        [System.Xml.Serialization.XmlElement("version")]
        public string Version
        {
            get;
            set;
        }
        /// <summary>
        /// 英文补丁的说明
        /// </summary>
        [System.Xml.Serialization.XmlElement("en_patch")]
        public string PatchInfo_en
        {
            get;
            set;
        }
        /// <summary>
        /// 中文补丁说明
        /// </summary>
        [System.Xml.Serialization.XmlElement("zh_patch")]
        public string PatchInfo_zh
        {
            get;
            set;
        }

        /// <summary>
        /// Follows the same rule as PlcDevice.Description: a culture name containing "zh", or any
        /// name other than exactly "en", returns PatchInfo_zh. The result is null when the chosen
        /// element was absent from the XML.
        /// </summary>
        public string PatchInfo
        {
            get
            {
                string cname = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
                if (cname.Contains("zh"))
                {
                    return PatchInfo_zh;
                }
                else if (cname == "en")
                {
                    return PatchInfo_en;
                }
                else
                {
                    return PatchInfo_zh;
                }
            }
        }
    }
}
