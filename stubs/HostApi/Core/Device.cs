// Stand-in for the host IDE's API (device descriptions and the device repository): not the IDE's code.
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

    public interface IConnector
    {
        ConnectorRole ConnectorRole { get; }
        string Interface { get; }
    }

    public interface IConnector7 : IConnector
    {
        string[] AdditionalInterfaces { get; }
    }

    public interface IDeviceDescription
    {
        IDeviceIdentification DeviceIdentification { get; }
        IDeviceInfo DeviceInfo { get; }
        IConnector[] Connectors { get; }
    }

    public interface IDeviceRepository
    {
        IDeviceDescription[] GetAllDevices();
    }

    public interface IDeviceRepository2 : IDeviceRepository
    {
    }
}
