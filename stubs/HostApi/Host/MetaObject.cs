// Stand-in for the host IDE: the objects of an in-memory project, their meta objects and stubs; not the IDE's code.
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.DeviceObject;

namespace _3S.CoDeSys.Host
{
    /// <summary>An object stored in a project: its place in the tree and the stored object.</summary>
    public class ObjectNode
    {
        internal ObjectNode(Project project, Guid objectGuid, Guid parentObjectGuid, string name, IObject obj)
        {
            Project = project;
            ObjectGuid = objectGuid;
            ParentObjectGuid = parentObjectGuid;
            Name = name;
            Object = obj;
        }

        public Project Project { get; }
        public Guid ObjectGuid { get; }
        public Guid ParentObjectGuid { get; internal set; }
        public string Name { get; internal set; }
        public IObject Object { get; internal set; }
        /// <summary>The children in their order.</summary>
        public List<Guid> Children { get; } = new List<Guid>();
        /// <summary>False once the object has been removed from its project.</summary>
        public bool Exists { get; internal set; } = true;
        /// <summary>The position the object had among its parent's children when it was removed.</summary>
        internal int RemovedIndex = -1;

        public int Index
        {
            get { return Exists ? Project.ChildrenOf(ParentObjectGuid).IndexOf(ObjectGuid) : RemovedIndex; }
        }

        /// <summary>The meta object properties: the device property for a device object.</summary>
        public IObjectProperty[] Properties
        {
            get
            {
                IDeviceObject device = Object as IDeviceObject;
                return device == null ? new IObjectProperty[0] : new IObjectProperty[] { new DeviceProperty(device.DeviceIdentification) };
            }
        }
    }

    /// <summary>What the object manager knows of an object; reads the object's current place in the project.</summary>
    public class MetaObjectStub : IMetaObjectStub
    {
        internal MetaObjectStub(ObjectNode node)
        {
            Node = node;
        }

        public ObjectNode Node { get; }
        public int ProjectHandle { get { return Node.Project.Handle; } }
        public Guid ObjectGuid { get { return Node.ObjectGuid; } }
        public Guid ParentObjectGuid { get { return Node.ParentObjectGuid; } }
        public Guid[] SubObjectGuids { get { return Node.Children.ToArray(); } }
        public string Name { get { return Node.Name; } }
        public Type ObjectType { get { return Node.Object.GetType(); } }
        public IObjectProperty[] Properties { get { return Node.Properties; } }
    }

    /// <summary>
    /// An object with its place in the project. For reading, Object is the stored object; for
    /// modification, it is a copy that SetObject stores.
    /// </summary>
    public class MetaObject : IMetaObject
    {
        internal MetaObject(ObjectNode node, IObject obj, bool bToModify)
        {
            Node = node;
            Object = obj;
            IsToModify = bToModify;
        }

        public ObjectNode Node { get; }
        public int ProjectHandle { get { return Node.Project.Handle; } }
        public Guid ObjectGuid { get { return Node.ObjectGuid; } }
        public Guid ParentObjectGuid { get { return Node.ParentObjectGuid; } }
        public Guid[] SubObjectGuids { get { return Node.Children.ToArray(); } }
        public string Name { get { return Node.Name; } }
        public int Index { get { return Node.Index; } }
        public bool IsToModify { get; }
        public IObject Object { get; }
    }
}
