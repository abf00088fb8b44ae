// Stand-in for the host IDE's API (static accessors of the host's services): not the IDE's code.
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Objects;

namespace _3S.CoDeSys.Core
{
    public static class SystemInstances
    {
        public static _3S.CoDeSys.Core.Engine.IEngine Engine
        {
            get { return ComponentManager.Singleton.InstanceFactory.GetSystemInstance<_3S.CoDeSys.Core.Engine.IEngine>(); }
        }

        public static IObjectManager ObjectMgr
        {
            get { return ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IObjectManager>(); }
        }
    }

    public interface IProject
    {
        int Handle { get; }
    }

    public interface IProjects
    {
        IProject PrimaryProject { get; }
    }

    public interface IMessageService
    {
        void Error(string message);
    }
}

namespace _3S.CoDeSys.Core.Engine
{
    public interface IEngine
    {
        IProjects Projects { get; }
        IMessageService MessageService { get; }
    }
}
