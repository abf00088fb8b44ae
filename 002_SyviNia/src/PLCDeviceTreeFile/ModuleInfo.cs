/*
 * Defines ModuleInfo, the description record for one module (culture-selected text, picture, type,
 * id, version and power consumption), and ModuleInfos, a typed list of such records with three
 * lookups. The lookups differ: by integer id, which parses each DevId; by id with a name fallback;
 * and by name alone. Only the name-only lookup tolerates a null list and swallows errors.
 */
using System;
using System.Linq;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.Core.Engine;
using System.Threading;

namespace SyviNia.PLCDeviceTreeFile
{
    /// <summary>
    /// IOmodule，BDmodule的信息
    /// </summary>
    [Serializable]
    public class ModuleInfo
    {
        [System.Xml.Serialization.XmlAttribute("moduleName")]
        public string moduleName { get; set; }
        [System.Xml.Serialization.XmlElement("en_description")]
        public string Descript_en { get; set; }
        [System.Xml.Serialization.XmlElement("zh_description")]
        public string Descript_zh { get; set; }
        /// <summary>
        /// The same culture rule as PlcDevice.Description: "zh..." or any name other than exactly
        /// "en" returns Descript_zh.
        /// </summary>
        public string description
        {
            get
            {
                string cname = Thread.CurrentThread.CurrentUICulture.Name;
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

        [System.Xml.Serialization.XmlElement("picture_name")]
        public string PicName { get; set; }

        /// <summary>
        /// Read as an integer. DevId next to it stays a string and is parsed only by ModuleInfos'
        /// integer indexer.
        /// </summary>
        [System.Xml.Serialization.XmlElement("dev_type")]
        public int DevType { get; set; }
        [System.Xml.Serialization.XmlElement("dev_id")]
        public string DevId { get; set; }
        [System.Xml.Serialization.XmlElement("dev_version")]
        public string Version { get; set; }
        [System.Xml.Serialization.XmlElement("PowerConsumption")]
        public string PowerConsumption { get; set; }
    }
    /// <summary>
    /// IOModule，BDModule中一个模块的集合
    /// </summary>
    public class ModuleInfos
    {
        [System.Xml.Serialization.XmlAttribute("type")]
        public int type { get; set; }

        [System.Xml.Serialization.XmlElement("ModuleInfo")]
        public ModuleInfo[] Modules { get; set; }

        /// <summary>
        /// Compares numerically, so a stored "007" matches 7. Every DevId visited before the hit
        /// must parse as an int, because a null or non-numeric one makes int.Parse throw. A null
        /// Modules array throws as well.
        /// </summary>
        public ModuleInfo this[int DevId]
        {
            get
            {
                for (int i = 0; i < Modules.Length; i++)
                {
                    ModuleInfo module = Modules[i];
                    if (int.Parse(module.DevId) == DevId)
                    {
                        return module;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Runs in two passes: an exact DevId match anywhere in the list wins over any name match,
        /// and the name is searched only when no id matches. For example, with modules {id "1",
        /// name "A"} and {id "2", name "B"}, the key ("2", "A") returns the second module.
        /// </summary>
        public ModuleInfo this[string sModuleId, string sModuleName]
        {
            get
            {
                for (int i = 0; i < Modules.Length; i++)
                {
                    ModuleInfo module = Modules[i];
                    if (string.Compare(module.DevId, sModuleId) == 0)
                    {
                        return module;
                    }
                }
                //如果找不到Id则按照名字查找
                for (int i = 0; i < Modules.Length; i++)
                {
                    ModuleInfo module = Modules[i];
                    if (string.Compare(module.moduleName, sModuleName) == 0)
                    {
                        return module;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// 获取IOmodule，BDmodule中一个模块
        /// </summary>
        /// <param name="sModuleName"></param>
        /// <returns></returns>
        public ModuleInfo this[string sModuleName]
        {
            get
            {
                // Unlike the other two indexers, a null Modules array returns null, and the catch
                // turns any failure into a null result as well.
                try
                {
                    if (Modules == null)
                    {
                        return null;
                    }
                    for (int i = 0; i < Modules.Length; i++)
                    {
                        ModuleInfo module = Modules[i];
                        if (string.Compare(module.moduleName, sModuleName) == 0)
                        {
                            return module;
                        }
                    }
                }
                catch(Exception)
                {
                }
                return null;
            }
        }
    }
}
