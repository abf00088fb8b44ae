// Stand-in for the host IDE's device repository: reads the installed device descriptions from
// Devices.xml in the program's folder; not the IDE's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using _3S.CoDeSys.Core.Device;

namespace _3S.CoDeSys.Host
{
    public class DeviceIdentification : IDeviceIdentification
    {
        public DeviceIdentification(int type, string id, string version)
        {
            Type = type;
            Id = id;
            Version = version;
        }

        public int Type { get; }
        public string Id { get; }
        public string Version { get; }

        public override string ToString() { return Type + " " + Id + " " + Version; }
    }

    public class SubTypeCategoryInfo : ISubTypeCategory
    {
        public string SubTypeCategory { get; set; }
    }

    public class DeviceInfo : IDeviceInfo5
    {
        public string Name { get; set; }
        public string Vendor { get; set; }
        public string Description { get; set; }
        public IList<ISubTypeCategory> SubTypeCagegories { get; set; } = new List<ISubTypeCategory>();
    }

    /// <summary>A parameter of a connector as the description gives it; elements are its sub-elements.</summary>
    public class ParameterDescription
    {
        public long Id;
        public string Name;
        public string Type;
        public string Value;
        public string Description;
        public List<ParameterDescription> Elements = new List<ParameterDescription>();

        internal static ParameterDescription Read(XElement e)
        {
            return new ParameterDescription
            {
                Id = (long?)e.Attribute("id") ?? 0,
                Name = (string)e.Attribute("name") ?? "",
                Type = (string)e.Attribute("type") ?? "std:STRING",
                Value = (string)e.Attribute("value") ?? "",
                Description = (string)e.Attribute("description") ?? "",
                Elements = e.Elements("Element").Select(Read).ToList()
            };
        }
    }

    public class ConnectorDescription : IConnector7
    {
        public int ConnectorId { get; set; }
        public ConnectorRole ConnectorRole { get; set; }
        public string Interface { get; set; }
        public string[] AdditionalInterfaces { get; set; } = new string[0];
        public List<ParameterDescription> Parameters { get; } = new List<ParameterDescription>();
    }

    /// <summary>An object the host creates under a new device, as its description names it.</summary>
    public class DefaultChild
    {
        public string Kind;
        public string Name;
        public DeviceIdentification Device;
    }

    public class DeviceDescription : IDeviceDescription
    {
        public IDeviceIdentification DeviceIdentification { get; set; }
        public IDeviceInfo DeviceInfo { get; set; }
        public IConnector7[] Connectors { get; set; }
        public List<DefaultChild> DefaultChildren { get; } = new List<DefaultChild>();
    }

    public class DeviceRepository : IDeviceRepository2
    {
        private readonly List<DeviceDescription> _devices = new List<DeviceDescription>();

        public DeviceRepository()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Devices.xml");
            if (File.Exists(file))
                Load(XDocument.Load(file));
        }

        public void Load(XDocument doc)
        {
            foreach (XElement d in doc.Root.Elements("Device"))
            {
                var desc = new DeviceDescription
                {
                    DeviceIdentification = ReadIdentification(d),
                    DeviceInfo = new DeviceInfo
                    {
                        Name = (string)d.Attribute("name"),
                        Vendor = (string)d.Attribute("vendor") ?? "",
                        Description = (string)d.Attribute("description") ?? "",
                        SubTypeCagegories = d.Elements("Category").Select(c => (ISubTypeCategory)new SubTypeCategoryInfo { SubTypeCategory = c.Value }).ToList()
                    }
                };
                var connectors = new List<IConnector7>();
                foreach (XElement c in d.Elements("Connector"))
                {
                    var con = new ConnectorDescription
                    {
                        ConnectorId = (int?)c.Attribute("id") ?? connectors.Count,
                        ConnectorRole = (string)c.Attribute("role") == "Child" ? ConnectorRole.Child : ConnectorRole.Parent,
                        Interface = (string)c.Attribute("interface") ?? "",
                        AdditionalInterfaces = ((string)c.Attribute("additionalInterfaces") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                    };
                    con.Parameters.AddRange(c.Elements("Parameter").Select(ParameterDescription.Read));
                    connectors.Add(con);
                }
                desc.Connectors = connectors.ToArray();
                foreach (XElement ch in d.Elements("Child"))
                {
                    desc.DefaultChildren.Add(new DefaultChild
                    {
                        Kind = (string)ch.Attribute("kind") ?? "device",
                        Name = (string)ch.Attribute("name"),
                        Device = ch.Attribute("type") == null ? null : ReadIdentification(ch)
                    });
                }
                _devices.Add(desc);
            }
        }

        private static DeviceIdentification ReadIdentification(XElement e)
        {
            return new DeviceIdentification((int)e.Attribute("type"), (string)e.Attribute("id"), (string)e.Attribute("version"));
        }

        public IDeviceDescription[] GetAllDevices() { return _devices.ToArray(); }

        public IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion)
        {
            return new DeviceIdentification(nType, stId, stVersion);
        }

        public IDeviceDescription GetDevice(IDeviceIdentification deviceIdentification)
        {
            return _devices.FirstOrDefault(d => d.DeviceIdentification.Type == deviceIdentification.Type
                && d.DeviceIdentification.Id == deviceIdentification.Id
                && d.DeviceIdentification.Version == deviceIdentification.Version);
        }

        public event DeviceRepositoryEventHandler DescriptionUninstalled;

        /// <summary>Removes the installed description of this device and tells the subscribers.</summary>
        public void Uninstall(IDeviceIdentification deviceIdentification)
        {
            IDeviceDescription description = GetDevice(deviceIdentification);
            if (description == null)
                return;
            _devices.Remove((DeviceDescription)description);
            DescriptionUninstalled?.Invoke(this, new DeviceRepositoryEventArgs(description.DeviceIdentification));
        }
    }
}
