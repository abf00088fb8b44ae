/*
 * One port of an electrical interface: a port number and a dynamicSymbol_enum integer as
 * attributes, plus English and Chinese descriptions that the value property chooses between by UI
 * culture.
 */
using System;
using System.Linq;

namespace SyviNia.PLCDeviceInfoFile
{
    [Serializable]
    public class Port
    {
        [System.Xml.Serialization.XmlAttribute("port_num")]
        public int portNum
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlAttribute("dynamicSymbol_enum")]
        public int dynamicSymbolEnum
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlElement("en_description")]
        public string Descript_en
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlElement("zh_description")]
        public string Descript_zh
        {
            get;
            set;
        }
        /// <summary>
        /// Reading follows the same culture rule as PlcDevice.Description: "zh..." or any name
        /// other than exactly "en" gives the Chinese text. Writing stores the same text in both
        /// languages, so a value set in code reads back unchanged under any culture. Because the
        /// property is public and read-write, XmlSerializer also maps it as an element named value.
        /// </summary>
        public string value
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
            set
            {
                Descript_zh = value;
                Descript_en = value;
            }
        }

    }
}
