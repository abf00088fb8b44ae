/*
 * Root of the device description XML, with root element PLCDevices. The PlcDevice list is
 * deserialized into a static cache, and lookups are answered against it. InstancePLCData calls
 * Parse on first use, which reads the file located by GetPlcDeviceFileName. The name indexer and
 * the Get helpers then search PlcDevices; the helpers match on the id and type of an
 * IDeviceIdentification. TryGetDevicePatchDescription also parses version strings through
 * XSDeviceIdentification to pick the patch note for one exact version.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.Core.Engine;
using System.IO;
using System.Diagnostics;
using _3S.CoDeSys.Core.Components;

namespace SyviNia.PLCDeviceInfoFile
{
    [Serializable]
    [System.Xml.Serialization.XmlRootAttribute("PLCDevices", IsNullable = false)]
    public class PLCDeviceDescriptDefine
    {
        [System.Xml.Serialization.XmlElement("PlcDevice")]
        public PlcDevice[] PlcDevices
        {
            get;
            set;
        }

        /// <summary>
        /// A cache shared by all callers and filled by InstancePLCData. It stays null while the
        /// file is missing, so each later access calls Parse again until one succeeds.
        /// </summary>
        private static PLCDeviceDescriptDefine _pLCDeviceDescriptDefine;
        public static PLCDeviceDescriptDefine InstancePLCData
        {
            get
            {
                if (_pLCDeviceDescriptDefine == null)
                {
                    _pLCDeviceDescriptDefine = Parse();
                    return _pLCDeviceDescriptDefine;
                }
                else
                {
                    return _pLCDeviceDescriptDefine;
                }
            }
        }

        /// <summary>
        /// Returns null when the file does not exist. If the file exists but does not deserialize,
        /// the XmlSerializer exception propagates to the caller, because nothing here catches it.
        /// </summary>
        private static PLCDeviceDescriptDefine Parse()
        {
            string file = GetPlcDeviceFileName();
            PLCDeviceDescriptDefine plcDes = null;
            if (System.IO.File.Exists(file))
            {
                // The using block disposes the reader once deserialization ends, whether it
                // succeeds or throws.
                using (System.IO.StreamReader reader = new System.IO.StreamReader(file))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(PLCDeviceDescriptDefine));
                    plcDes = (PLCDeviceDescriptDefine)serializer.Deserialize(reader);
                }
            }
            return plcDes;
        }
        public static string GetPlcDeviceFileName()
        {
            ComponentManager manager = ComponentManager.Singleton;
            System.Globalization.CultureInfo culture;
            if (manager.SameStartupCultureAsOS)
            {
                culture = System.Globalization.CultureInfo.InstalledUICulture;
            }
            else
            {
                culture = manager.SpecificStartupCulture;
            }

            // Reads "XINJEPLCDevice.xml" from "Peltaro Data" in the program's folder.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Peltaro Data", "XINJEPLCDevice.xml");
        }

        /// <summary>
        /// Returns the first device whose name attribute matches case-sensitively, or null.
        /// PlcDevices must be set.
        /// </summary>
        public PlcDevice this[string name]
        {
            get
            {
                for (int i = 0; i < PlcDevices.Length; i++)
                {
                    PlcDevice plcdev = PlcDevices[i];
                    if (string.Compare(plcdev.name, name) == 0)
                    {
                        return plcdev;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// A match needs both the string id and the integer type to be equal, and FirstOrDefault
        /// takes the first such device in file order. A miss returns an empty string rather than
        /// null. The text comes from PlcDevice.Description, so its language follows the current UI
        /// culture.
        /// </summary>
        public string GetDeviceDescription(IDeviceIdentification idt)
        {
            PlcDevice device = PlcDevices.Where(d => d.DevId == idt.Id && d.DevType == idt.Type).FirstOrDefault();
            if (device == null)
            {
                return "";
            }
            return device.Description;
        }
        /// <summary>
        /// Uses the same id-and-type match as GetDeviceDescription. It returns -1 when no device
        /// matches.
        /// </summary>
        public int GetDeviceIndex(IDeviceIdentification idt)
        {
            PlcDevice device = PlcDevices.Where(d => d.DevId == idt.Id && d.DevType == idt.Type).FirstOrDefault();
            if (device == null)
            {
                return -1;
            }
            return device.Index;
        }
        /// <summary>
        /// Uses the same id-and-type match and returns an empty string when no device is found.
        /// </summary>
        public string GetDevicePictureName(IDeviceIdentification idt)
        {
            PlcDevice device = PlcDevices.Where(d => d.DevId == idt.Id && d.DevType == idt.Type).FirstOrDefault();
            if (device == null)
            {
                return "";
            }
            return device.picName;
        }
        /// <summary>
        /// Returns true with the localized patch text only when all three conditions hold: the
        /// given version carries a patch number, a device with the same id and type exists, and one
        /// of its listed versions compares equal. Otherwise it returns false, with patchInfo left
        /// as an empty string.
        /// </summary>
        public bool TryGetDevicePatchDescription(IDeviceIdentification idt,out string patchInfo)
        {
            patchInfo = "";
            XSDeviceIdentification identification = new XSDeviceIdentification(idt);
            //只处理带有P的
            if (string.IsNullOrEmpty(identification.VerisonDetialInfo.PatchNum))
            {
                return false;
            }
            else
            {
                PlcDevice device = PlcDevices.Where(d => d.DevId == idt.Id && d.DevType == idt.Type).FirstOrDefault();
                if (device == null)
                {
                    return false;
                }

                // Each listed version string is wrapped in a new XSDeviceIdentification so it goes
                // through the same parsing, and CompareTo then decides equality. That comparison
                // reads only the format flag, CompatOfficialVersion and PatchNum.
                var vers = device.VersionLst.Select(v => { return new { v = v , listed = new XSDeviceIdentification { Version = v.Version } }; })
                    .Where(d => d.listed.CompareTo(identification) == 0).Select(d=>d.v);
                // The query is lazy, so parsing and comparing only run here. They stop at the
                // first listed version that compares equal.
                VersionInfo ver = vers.FirstOrDefault();
                if (ver == null)
                    return false;
                patchInfo = ver.PatchInfo;
                return true;
            }
        }
    }
}
