// Stand-in for the host IDE's API (object manager events): not the IDE's code.
using System;

namespace _3S.CoDeSys.Core.Objects
{
    public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);
    public delegate void ObjectRemovedEventHandler(object sender, ObjectRemovedEventArgs e);
    public delegate void ProjectLoadedEventHandler(object sender, ProjectLoadedEventArgs e);
    public delegate void ProjectLoadFinishedEventHandler(object sender, ProjectLoadFinishedEventArgs e);
    public delegate void ProjectClosingEventHandler(object sender, ProjectClosingEventArgs e);

    /// <summary>An object of a project was added (or otherwise changed).</summary>
    public class ObjectEventArgs : EventArgs
    {
        public ObjectEventArgs(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        public int ProjectHandle { get; }
        public Guid ObjectGuid { get; }
    }

    /// <summary>An object was removed; MetaObject is the object as it was before removal.</summary>
    public class ObjectRemovedEventArgs : EventArgs
    {
        public ObjectRemovedEventArgs(IMetaObject metaObject)
        {
            MetaObject = metaObject;
        }

        public IMetaObject MetaObject { get; }
    }

    public class ProjectLoadedEventArgs : EventArgs
    {
    }

    public class ProjectLoadFinishedEventArgs : EventArgs
    {
        public ProjectLoadFinishedEventArgs(int nProjectHandle)
        {
            ProjectHandle = nProjectHandle;
        }

        public int ProjectHandle { get; }
    }

    public class ProjectClosingEventArgs : EventArgs
    {
        public ProjectClosingEventArgs(int nProjectHandle)
        {
            ProjectHandle = nProjectHandle;
        }

        public int ProjectHandle { get; }
    }

    public class ProjectSavingEventArgs : EventArgs
    {
        public ProjectSavingEventArgs(int nProjectHandle)
        {
            ProjectHandle = nProjectHandle;
        }

        public int ProjectHandle { get; }
    }

    /// <summary>
    /// Loading or saving would lose data of objects of this type; UpgradeProfile tells whether the
    /// project is being upgraded to the current storage profile.
    /// </summary>
    public class LossOfDataWarningEventArgs : EventArgs
    {
        public LossOfDataWarningEventArgs(Type type, bool bUpgradeProfile)
        {
            Type = type;
            UpgradeProfile = bUpgradeProfile;
        }

        public Type Type { get; }
        public bool UpgradeProfile { get; }
    }

    /// <summary>An object of the project holds data of an unknown type.</summary>
    public class UnknownDataWarningEventArgs : EventArgs
    {
        public UnknownDataWarningEventArgs(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        public int ProjectHandle { get; }
        public Guid ObjectGuid { get; }
    }

    public class UnserializableDataErrorEventArgs : EventArgs
    {
    }
}
