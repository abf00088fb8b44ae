// Stand-in for the host IDE's API (device objects): not the IDE's code.
using System;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.Core.Objects;

namespace _3S.CoDeSys.DeviceObject
{
    /// <summary>A device in a project (the object of a device node).</summary>
    public interface IDeviceObject : IObject
    {
        IDeviceIdentification DeviceIdentification { get; }
        IDeviceInfo DeviceInfo { get; }
        bool Disable { get; set; }
        /// <summary>The device's connectors, by index.</summary>
        IConnector[] Connectors { get; }
        IStringTable2 StringTable { get; }
    }

    public interface IDeviceObject2 : IDeviceObject
    {
        /// <summary>The device's driver information (an IDriverInfo2).</summary>
        IDriverInfo DriverInfo { get; }
    }

    public interface IDeviceObject10 : IDeviceObject2
    {
        /// <summary>The identification of the device itself, also while a simulation device stands in for it.</summary>
        IDeviceIdentification DeviceIdentificationNoSimulation { get; }
    }

    public interface IDeviceObject16 : IDeviceObject10
    {
    }

    /// <summary>The property of a device's meta object that names the device.</summary>
    public interface IDeviceProperty : IObjectProperty
    {
        IDeviceIdentification DeviceIdentification { get; }
    }

    public interface IDriverInfo
    {
    }

    public interface IDriverInfo2 : IDriverInfo
    {
        /// <summary>The application that holds the device's I/O.</summary>
        Guid IoApplication { get; }
    }

    /// <summary>A connector of a device object: where it plugs into its parent or takes its children.</summary>
    public interface IConnector
    {
        bool IsExplicit { get; }
        int ModuleType { get; }
        IParameterSet HostParameterSet { get; }
    }

    /// <summary>A connector shown as a node of its own in the device tree.</summary>
    public interface IExplicitConnector : IConnector
    {
        ConnectorRole ConnectorRole { get; }
    }

    /// <summary>The parameters of a connector, by parameter id.</summary>
    public interface IParameterSet
    {
        bool Contains(long lParameterId);
        IParameter GetParameter(long lParameterId);
        void RemoveParameter(long lParameterId);
        IParameter AddParameter(long lParameterId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType);
    }

    public enum AccessRight
    {
    }

    public enum ChannelType
    {
    }

    /// <summary>A value of a parameter: a simple value or a structure of named sub-elements.</summary>
    public interface IDataElement
    {
        string Value { get; set; }
        string GetTypeString();
        /// <summary>The sub-element with this name.</summary>
        IDataElement this[string stIdentifier] { get; }
        IDataElementCollection SubElements { get; }
    }

    public interface IDataElementCollection
    {
        bool Contains(string stIdentifier);
        IDataElement this[string stIdentifier] { get; }
    }

    public interface IParameter : IDataElement
    {
    }

    public interface IParameter6 : IParameter
    {
        void SetDescription(IStringRef description);
    }

    public interface IParameter10 : IParameter6
    {
    }

    /// <summary>The localisable strings of a device.</summary>
    public interface IStringTable2
    {
        IStringRef CreateStringRef(string stNamespace, string stIdentifier, string stDefault);
    }

    public interface IStringRef
    {
    }
}
