/*
 * Wraps the interface elements of an electrical_interface section and finds one by name.
 */
using System;

namespace SyviNia.PLCDeviceInfoFile
{
    [Serializable]
    public class ElectricalInterface
    {
        [System.Xml.Serialization.XmlElement("interface")]
        public Interface[] Interfaces
        {
            get;
            set;
        }
        /// <summary>
        /// Returns the first Interface whose name matches case-sensitively, or null. Interfaces
        /// must not be null.
        /// </summary>
        public Interface this[string name]
        {
            get
            {
                for (int i = 0; i < Interfaces.Length; i++)
                {
                    Interface inter = Interfaces[i];
                    if (string.Compare(inter.name, name) == 0)
                    {
                        return inter;
                    }
                }
                return null;
            }
        }
    }
}
