/*
 * Collects the config entries of a configuration_list section as DevBaseInfo records, found by
 * device id.
 */
using System;
using System.Xml.Serialization;

namespace SyviNia.PLCDeviceInfoFile
{
    [Serializable]
    public class ConfigList
    {
        [System.Xml.Serialization.XmlElement("config")]
        public DevBaseInfo[] configList
        {
            get;
            set;
        }

        /// <summary>
        /// Looks up by DevId, not by name. The first case-sensitive match on the id string wins,
        /// and a miss returns null. configList must be set.
        /// </summary>
        public DevBaseInfo this[string id]
        {
            get
            {
                for (int i = 0; i < configList.Length; i++)
                {
                    DevBaseInfo info = configList[i];
                    if (string.Compare(info.DevId, id) == 0)
                    {
                        return info;
                    }
                }
                return null;
            }
        }
    }
}
