// Stand-in for the host IDE's API (object model): not the IDE's code.
using System;
using System.Collections.Generic;

namespace _3S.CoDeSys.Core.Objects
{
    public interface IObject
    {
    }

    public interface IObjectProperty
    {
    }

    public interface IMetaObject
    {
        Guid ObjectGuid { get; }
        Guid ParentObjectGuid { get; }
        IObject Object { get; }
    }

    public interface IMetaObjectStub
    {
        int ProjectHandle { get; }
        Guid ObjectGuid { get; }
        Type ObjectType { get; }
        Guid[] SubObjectGuids { get; }
        IObjectProperty[] Properties { get; }
    }

    public interface IObjectManager
    {
        Guid[] GetAllObjects(int projectHandle);
        bool ExistsObject(int projectHandle, Guid objectGuid);
        IMetaObject GetObjectToRead(int projectHandle, Guid objectGuid);
        IMetaObjectStub GetMetaObjectStub(int projectHandle, Guid objectGuid);
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property)]
    public class StorageVersionAttribute : Attribute
    {
        public StorageVersionAttribute(string version) { Version = version; }
        public string Version { get; }
    }

    /// <summary>Base of the host's archivable objects.</summary>
    public class GenericObject2
    {
    }
}
