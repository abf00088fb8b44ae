/*
 * Root of the device tree XML, with root element configuration_info_description. It holds the
 * hardware_device entries and exposes them through a lazily parsed static instance and a name
 * indexer. InstancePLCData calls Parse on first access. Parse opens the file from
 * GetConfigDevTreeFileName, deserializes it, and reports any failure through the engine's message
 * service instead of throwing. Each HardwareDev then leads to a CPU with its IO modules and module
 * descriptions.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.Core.Engine;
using System.IO;
using _3S.CoDeSys.Core.Components;
using static _3S.CoDeSys.Core.SystemInstances;
using System.Diagnostics;

namespace SyviNia.PLCDeviceTreeFile
{
    [Serializable]
    [System.Xml.Serialization.XmlRootAttribute("configuration_info_description", IsNullable = false)]
    public class DeviceTreeDescriptDefine
    {
        /// <summary>
        /// The backing field for HdDev. The XML mapping sits on the public property, which is what
        /// XmlSerializer reads and writes.
        /// </summary>
        private HardwareDev[] hdDevField;

        /// <summary>
        /// A cache shared by all callers. It stays null after a failed parse, so the next access
        /// parses again and, on another failure, shows the error again.
        /// </summary>
        private static DeviceTreeDescriptDefine _deviceTreeDescriptDefine;
        [System.Xml.Serialization.XmlElement("hardware_device")]
        public HardwareDev[] HdDev
        {
            get { return this.hdDevField; }
            set { this.hdDevField = value; }
        }
        /// <summary>
        /// Any exception is caught, from a missing file under FileMode.Open to malformed XML; its
        /// message is shown and null is returned. The finally block closes the stream and the
        /// reader on every path, including the successful return.
        /// </summary>
        private static DeviceTreeDescriptDefine Parse()
        {
            XmlReader read = null;
            Stream stream = null;
            try
            {
                string filepath = GetConfigDevTreeFileName();
                stream = new FileStream(filepath, FileMode.Open, FileAccess.Read);
                read=System.Xml.XmlReader.Create(stream);
                XmlSerializer serializer = new XmlSerializer(typeof(DeviceTreeDescriptDefine));
                // The as-cast yields null instead of throwing if the result is not a
                // DeviceTreeDescriptDefine.
                return serializer.Deserialize(read) as DeviceTreeDescriptDefine;
            }
            catch(Exception ex)
            {
                Engine.MessageService.Error(ex.Message);
                return null;
            }
            finally
            {
                if (stream != null) stream.Close();
                if (read != null) read.Close();
            }
            
        }

        public static DeviceTreeDescriptDefine InstancePLCData
        {
            get
            {
                if (_deviceTreeDescriptDefine == null)
                {
                    _deviceTreeDescriptDefine = Parse();
                    return _deviceTreeDescriptDefine;
                }
                return _deviceTreeDescriptDefine;
            }
        }
        /// <summary>
        /// Returns the first hardware device whose dev_name matches case-sensitively, or null.
        /// HdDev must be set.
        /// </summary>
        public HardwareDev this[string name]
        {
            get
            {
                for (int i = 0; i < HdDev.Length; i++)
                {
                    HardwareDev hw = HdDev[i];
                    if (string.Compare(hw.HardwareName, name) == 0)
                    {
                        return hw;
                    }
                }
                return null;
            }
        }


        public static string GetConfigDevTreeFileName()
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

            // The file is looked for in "Peltaro Data" in the program's folder, whatever the
            // culture is.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Peltaro Data", "PELTARODeviceTree.xml");
        }
    }

}
