// Stand-in for the host IDE's API (object model): not the IDE's code.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using _3S.CoDeSys.Core.UndoManager;

namespace _3S.CoDeSys.Core.Objects
{
    /// <summary>An object stored in a project (the content of a meta object).</summary>
    public interface IObject
    {
        IMetaObject MetaObject { get; set; }
        IEmbeddedObject[] EmbeddedObjects { get; }
        bool AcceptsChildObject(Type childObjectType);
        bool AcceptsParentObject(IObject parentObject);
        int CheckRelationships(IObject parentObject, IObject[] childObjects);
        bool CanRename { get; }
        bool CheckName(string stName);
        void HandleRenamed();
        string GetPositionText(long nPosition);
        string GetContentString(ref long nPosition, ref int nLength, bool bWord);
        Guid Namespace { get; }
        IUniqueIdGenerator UniqueIdGenerator { get; }
    }

    /// <summary>An object embedded in another object.</summary>
    public interface IEmbeddedObject
    {
    }

    /// <summary>Hands out ids unique within an object.</summary>
    public interface IUniqueIdGenerator
    {
    }

    /// <summary>A folder of the project tree.</summary>
    public interface IFolderObject : IObject
    {
    }

    /// <summary>A property attached to a meta object (e.g. the device property of a device object).</summary>
    public interface IObjectProperty
    {
    }

    /// <summary>An object of a project together with its place in the project.</summary>
    public interface IMetaObject
    {
        int ProjectHandle { get; }
        Guid ObjectGuid { get; }
        Guid ParentObjectGuid { get; }
        Guid[] SubObjectGuids { get; }
        string Name { get; }
        /// <summary>Position among the parent's children.</summary>
        int Index { get; }
        /// <summary>True when this meta object was got for modification.</summary>
        bool IsToModify { get; }
        IObject Object { get; }
    }

    /// <summary>What the object manager knows of an object without loading it.</summary>
    public interface IMetaObjectStub
    {
        int ProjectHandle { get; }
        Guid ObjectGuid { get; }
        Guid ParentObjectGuid { get; }
        Guid[] SubObjectGuids { get; }
        string Name { get; }
        Type ObjectType { get; }
        IObjectProperty[] Properties { get; }
    }

    public interface IObjectManager
    {
        Guid[] GetAllObjects(int nProjectHandle);
        bool ExistsObject(int nProjectHandle, Guid objectGuid);
        IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid objectGuid);
        IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid);
        IMetaObject GetObjectToModify(int nProjectHandle, Guid objectGuid);
        /// <summary>Writes back a meta object got with GetObjectToModify.</summary>
        void SetObject(IMetaObject metaObject, bool bCommit = true, object editor = null);
        /// <summary>Adds the object under the parent (Guid.Empty: at the root) at the index (-1: last); returns its Guid.</summary>
        Guid AddObject(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName, int nIndex);
        /// <summary>
        /// Returns a name built from the base name; objectGuid is the Guid of an object under the parent
        /// that already has that name, Guid.Empty if the name is free.
        /// </summary>
        string GetUniqueName(int nProjectHandle, Guid parentObjectGuid, Guid objectNamespace, string stBaseName, out Guid objectGuid);
        IStructuredView GetStructuredView(int nProjectHandle, Guid structuredViewGuid);
        /// <summary>Removes the object and all objects below it from the project.</summary>
        void RemoveObject(int nProjectHandle, Guid objectGuid);
        /// <summary>Moves the object under the parent to the index among the parent's children.</summary>
        void MoveObject(int nProjectHandle, Guid objectGuid, Guid newParentObjectGuid, int nIndex);
        IUndoManager GetUndoManager(int nProjectHandle);
        event ProjectLoadedEventHandler ProjectLoaded;
    }

    public interface IObjectManager7 : IObjectManager
    {
        event EventHandler<UnserializableDataErrorEventArgs> UnserializableDataError;
    }

    public interface IObjectManager9 : IObjectManager7
    {
        event EventHandler<UnknownDataWarningEventArgs> UnknownDataWarning;
    }

    public interface IObjectManager11 : IObjectManager9
    {
        event ObjectEventHandler ObjectAdded;
        event ObjectRemovedEventHandler ObjectRemoved;
        event ProjectLoadFinishedEventHandler ProjectLoadFinished;
        event ProjectClosingEventHandler ProjectClosing;
        event EventHandler<LossOfDataWarningEventArgs> LossOfDataWarning;
    }

    public interface IObjectManager12 : IObjectManager11
    {
        /// <summary>Makes the project be saved in the current storage format.</summary>
        void ForceUpgradeStorageProfile(int nProjectHandle);
    }

    /// <summary>Offers a kind of object for the user to add, and creates it.</summary>
    public interface IObjectFactory
    {
        bool AcceptsParentObject(IObject parentObject);
        IObject Create(string[] stBatchArguments);
        IObject Create();
        string Name { get; }
        string Description { get; }
        Icon SmallIcon { get; }
        Icon LargeIcon { get; }
        Type ObjectType { get; }
        Type[] EmbeddedObjectTypes { get; }
        Guid Namespace { get; }
        string ObjectBaseName { get; }
        void ObjectCreated(int nProjectHandle, Guid objectGuid);
        Control WizardPage { get; }
        Control ObjectNameControl { get; }
    }

    /// <summary>Reads an object back from the host's archive format.</summary>
    public interface IArchiveReader
    {
        void Initialize(Stream stream);
        object Load();
    }
}

namespace _3S.CoDeSys.Core.UndoManager
{
    /// <summary>The undo and redo history of a project.</summary>
    public interface IUndoManager
    {
        void Clear();
    }
}
