// Stand-in for the host IDE's API (device descriptions and the device repository): not the IDE's code.
using System;
using System.Collections.Generic;

namespace _3S.CoDeSys.Core.Device
{
    public interface IDeviceIdentification
    {
        int Type { get; }
        string Id { get; }
        string Version { get; }
    }

    public interface IDeviceInfo
    {
        string Name { get; }
        string Vendor { get; }
        string Description { get; }
    }

    public interface ISubTypeCategory
    {
        string SubTypeCategory { get; }
    }

    public interface IDeviceInfo5 : IDeviceInfo
    {
        IList<ISubTypeCategory> SubTypeCagegories { get; }
    }

    public enum ConnectorRole
    {
        Parent,
        Child
    }

    /// <summary>A connector as a device description declares it.</summary>
    public interface IConnector7
    {
        ConnectorRole ConnectorRole { get; }
        string Interface { get; }
        string[] AdditionalInterfaces { get; }
    }

    public interface IDeviceDescription
    {
        IDeviceIdentification DeviceIdentification { get; }
        IDeviceInfo DeviceInfo { get; }
        IConnector7[] Connectors { get; }
    }

    public delegate void DeviceRepositoryEventHandler(object sender, DeviceRepositoryEventArgs e);

    public class DeviceRepositoryEventArgs : EventArgs
    {
        public DeviceRepositoryEventArgs(IDeviceIdentification deviceIdentification)
        {
            DeviceIdentification = deviceIdentification;
        }

        /// <summary>The device description concerned.</summary>
        public IDeviceIdentification DeviceIdentification { get; }
    }

    /// <summary>The host's device repository (a system instance): the installed device descriptions.</summary>
    public interface IDeviceRepository
    {
        IDeviceDescription[] GetAllDevices();
    }

    public interface IDeviceRepository2 : IDeviceRepository
    {
        IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion);
        /// <summary>The installed description of this device, null if none is installed.</summary>
        IDeviceDescription GetDevice(IDeviceIdentification deviceIdentification);
        /// <summary>Raised after a device description has been uninstalled.</summary>
        event DeviceRepositoryEventHandler DescriptionUninstalled;
    }
}
