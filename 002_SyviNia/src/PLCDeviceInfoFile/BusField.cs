/*
 * Holds the Bus entries of a bus_field section, which are written as repeated Bus elements with no
 * wrapper, and finds one by name.
 */
using System;

namespace SyviNia.PLCDeviceInfoFile
{
    [Serializable]
    public class BusField
    {
        [System.Xml.Serialization.XmlElement("Bus")]
        public Bus[] Buses
        {
            get;
            set;
        }

        /// <summary>
        /// The first case-sensitive name match wins and a miss returns null. Buses must not be
        /// null.
        /// </summary>
        public Bus this[string name]
        {
            get
            {
                for (int i = 0; i < Buses.Length; i++)
                {
                    Bus b = Buses[i];
                    if (string.Compare(b.name, name) == 0)
                    {
                        return b;
                    }
                }
                return null;
            }
        }
    }
}
