// Stand-in for the host IDE: device objects built from the device repository's descriptions, the
// host's device object factory and its application object; not the IDE's code.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.CoDeSys.ApplicationObject;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.DeviceObject;

namespace _3S.CoDeSys.Host
{
    /// <summary>The device property of a device's meta object.</summary>
    public class DeviceProperty : IDeviceProperty
    {
        public DeviceProperty(IDeviceIdentification deviceIdentification)
        {
            DeviceIdentification = deviceIdentification;
        }

        public IDeviceIdentification DeviceIdentification { get; }
    }

    /// <summary>Driver information of a device: its I/O application is the first application below it.</summary>
    public class DriverInfo : IDriverInfo2
    {
        private readonly DeviceObject _device;

        internal DriverInfo(DeviceObject device)
        {
            _device = device;
        }

        public Guid IoApplication
        {
            get
            {
                MetaObject metaObject = _device.MetaObject as MetaObject;
                if (metaObject == null || !metaObject.Node.Exists)
                    return Guid.Empty;
                Project project = metaObject.Node.Project;
                ObjectNode application = project.AllNodes()
                    .FirstOrDefault(n => n.Object is IApplicationObject && IsBelow(project, n, metaObject.ObjectGuid));
                return application == null ? Guid.Empty : application.ObjectGuid;
            }
        }

        private static bool IsBelow(Project project, ObjectNode node, Guid ancestorGuid)
        {
            for (Guid g = node.ParentObjectGuid; g != Guid.Empty; g = project.Nodes[g].ParentObjectGuid)
            {
                if (g == ancestorGuid)
                    return true;
            }
            return false;
        }
    }

    /// <summary>A reference to a localisable string; Default is its text.</summary>
    public class StringRef : IStringRef
    {
        public StringRef(string stNamespace, string stIdentifier, string stDefault)
        {
            Namespace = stNamespace;
            Identifier = stIdentifier;
            Default = stDefault;
        }

        public string Namespace { get; }
        public string Identifier { get; }
        public string Default { get; }

        public override string ToString() { return Default; }
    }

    public class StringTable : IStringTable2
    {
        public IStringRef CreateStringRef(string stNamespace, string stIdentifier, string stDefault)
        {
            return new StringRef(stNamespace, stIdentifier, stDefault);
        }
    }

    /// <summary>A connector of a device object, with its host parameters as the description gives them.</summary>
    public class Connector : IConnector, ICloneable
    {
        private Connector()
        {
        }

        public Connector(ConnectorDescription description)
        {
            ConnectorId = description.ConnectorId;
            ConnectorRole = description.ConnectorRole;
            Interface = description.Interface;
            HostParameterSet = new ParameterSet(description.Parameters.Select(p => new Parameter(p)));
        }

        public int ConnectorId { get; private set; }
        public ConnectorRole ConnectorRole { get; private set; }
        public string Interface { get; private set; }
        /// <summary>The descriptions name no explicit connectors.</summary>
        public bool IsExplicit { get { return false; } }
        /// <summary>The descriptions give no module type.</summary>
        public int ModuleType { get { return 0; } }
        public IParameterSet HostParameterSet { get; private set; }

        public object Clone()
        {
            return new Connector
            {
                ConnectorId = ConnectorId,
                ConnectorRole = ConnectorRole,
                Interface = Interface,
                HostParameterSet = (IParameterSet)((ParameterSet)HostParameterSet).Clone()
            };
        }
    }

    /// <summary>A device in a project, made from its installed description.</summary>
    public class DeviceObject : IDeviceObject16, ICloneable
    {
        /// <summary>The namespace of device object names.</summary>
        public static readonly Guid DeviceNamespace = new Guid("{6A1B2E57-0C3D-4F58-9E21-7B4D8C3A5F10}");

        private DeviceObject()
        {
        }

        public DeviceObject(DeviceDescription description)
        {
            Description = description;
            DeviceIdentification = description.DeviceIdentification;
            DeviceInfo = description.DeviceInfo;
            Connectors = description.Connectors.Select(c => (IConnector)new Connector((ConnectorDescription)c)).ToArray();
        }

        /// <summary>The installed description the device was made from.</summary>
        public DeviceDescription Description { get; internal set; }
        /// <summary>True once the host has added the default children the description names.</summary>
        public bool DefaultChildrenCreated { get; internal set; }

        public IMetaObject MetaObject { get; set; }
        public IEmbeddedObject[] EmbeddedObjects { get { return new IEmbeddedObject[0]; } }
        public bool AcceptsChildObject(Type childObjectType) { return true; }
        public bool AcceptsParentObject(IObject parentObject) { return parentObject == null || parentObject is IDeviceObject; }
        public int CheckRelationships(IObject parentObject, IObject[] childObjects) { return 0; }
        public bool CanRename { get { return true; } }
        public bool CheckName(string stName) { return !string.IsNullOrWhiteSpace(stName); }
        public void HandleRenamed() { }
        public string GetPositionText(long nPosition) { return ""; }
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord) { return ""; }
        public Guid Namespace { get { return DeviceNamespace; } }
        public IUniqueIdGenerator UniqueIdGenerator { get { return null; } }

        public IDeviceIdentification DeviceIdentification { get; internal set; }
        /// <summary>Simulation is not modelled: the device's own identification.</summary>
        public IDeviceIdentification DeviceIdentificationNoSimulation { get { return DeviceIdentification; } }
        public IDeviceInfo DeviceInfo { get; internal set; }
        public bool Disable { get; set; }
        /// <summary>The connectors in description order: the index is the position in the description.</summary>
        public IConnector[] Connectors { get; private set; }
        public IStringTable2 StringTable { get; } = new StringTable();
        public IDriverInfo DriverInfo { get { return new DriverInfo(this); } }

        /// <summary>The device's own copy: connectors and parameters are copied, the meta object is not.</summary>
        public object Clone()
        {
            return new DeviceObject
            {
                Description = Description,
                DefaultChildrenCreated = DefaultChildrenCreated,
                DeviceIdentification = DeviceIdentification,
                DeviceInfo = DeviceInfo,
                Disable = Disable,
                Connectors = Connectors.Select(c => (IConnector)((Connector)c).Clone()).ToArray()
            };
        }
    }

    /// <summary>
    /// The host's device object factory: Create(new[] { type, id, version }) makes the device
    /// object from the installed description, null when none is installed.
    /// </summary>
    [TypeGuid("{84d12aa5-3225-473b-9df6-18af40889bdf}")]
    public class DeviceObjectFactory : IObjectFactory
    {
        /// <summary>A device object from the installed description, null when none is installed.</summary>
        public static DeviceObject CreateDevice(IDeviceIdentification identification)
        {
            IDeviceRepository2 repository = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository2>();
            DeviceDescription description = identification == null || repository == null ? null : repository.GetDevice(identification) as DeviceDescription;
            return description == null ? null : new DeviceObject(description);
        }

        public bool AcceptsParentObject(IObject parentObject) { return parentObject == null || parentObject is IDeviceObject; }

        public IObject Create(string[] stBatchArguments)
        {
            if (stBatchArguments == null || stBatchArguments.Length < 3)
                return null;
            return CreateDevice(new DeviceIdentification(int.Parse(stBatchArguments[0]), stBatchArguments[1], stBatchArguments[2]));
        }

        /// <summary>No device is chosen: nothing is created.</summary>
        public IObject Create() { return null; }
        public string Name { get { return "Device"; } }
        public string Description { get { return "A device from the device repository"; } }
        public Icon SmallIcon { get { return null; } }
        public Icon LargeIcon { get { return null; } }
        public Type ObjectType { get { return typeof(DeviceObject); } }
        public Type[] EmbeddedObjectTypes { get { return new Type[0]; } }
        public Guid Namespace { get { return DeviceObject.DeviceNamespace; } }
        public string ObjectBaseName { get { return "Device"; } }
        public void ObjectCreated(int nProjectHandle, Guid objectGuid) { }
        public Control WizardPage { get { return null; } }
        public Control ObjectNameControl { get { return null; } }
    }

    /// <summary>An application of the project (the host creates one under a PLC); it has no content here.</summary>
    public class HostApplicationObject : IApplicationObject, ICloneable
    {
        /// <summary>The namespace of application names.</summary>
        public static readonly Guid ApplicationNamespace = new Guid("{2F7C0D91-5B6E-4A83-B1D4-90E3C6A7F258}");

        public IMetaObject MetaObject { get; set; }
        public IEmbeddedObject[] EmbeddedObjects { get { return new IEmbeddedObject[0]; } }
        public bool AcceptsChildObject(Type childObjectType) { return true; }
        public bool AcceptsParentObject(IObject parentObject) { return parentObject is IDeviceObject; }
        public int CheckRelationships(IObject parentObject, IObject[] childObjects) { return 0; }
        public bool CanRename { get { return true; } }
        public bool CheckName(string stName) { return !string.IsNullOrWhiteSpace(stName); }
        public void HandleRenamed() { }
        public string GetPositionText(long nPosition) { return ""; }
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord) { return ""; }
        public Guid Namespace { get { return ApplicationNamespace; } }
        public IUniqueIdGenerator UniqueIdGenerator { get { return null; } }

        public object Clone()
        {
            return new HostApplicationObject();
        }
    }
}
