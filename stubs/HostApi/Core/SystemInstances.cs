// Stand-in for the host IDE's API (static accessors of the host's services): not the IDE's code.
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.LanguageModel;
using _3S.CoDeSys.Core.Messages;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Online;

namespace _3S.CoDeSys.Core
{
    /// <summary>
    /// Each property looks up the host's service of its type through the component manager's
    /// instance factory on every read.
    /// </summary>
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

        public static IOnlineManager OnlineMgr
        {
            get { return ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IOnlineManager>(); }
        }

        public static ILanguageModelManager LanguageModelMgr
        {
            get { return ComponentManager.Singleton.InstanceFactory.GetSystemInstance<ILanguageModelManager>(); }
        }

        public static IMessageStorage MessageStorage
        {
            get { return ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IMessageStorage>(); }
        }
    }
}
