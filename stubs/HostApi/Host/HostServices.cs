// Stand-in for the host IDE: creates the host's own services in memory; not the IDE's code.
using _3S.CoDeSys.Core.Components;

namespace _3S.CoDeSys.Host
{
    public static class HostServices
    {
        /// <summary>The host's own services, created before any plug-in instance.</summary>
        public static void Create(InstanceFactory factory)
        {
            var engine = new HostEngine { Frame = new Frame(), CommandManager = new CommandManager() };
            var libraryLoader = new LibraryLoader();
            var messageStorage = new MessageStorage();
            messageStorage.RegisterCategory(new HostCompileMessageCategory());
            factory.AddSystemInstance(engine);
            factory.AddSystemInstance(new DeviceRepository());
            factory.AddSystemInstance(new ObjectManager((Projects)engine.Projects, libraryLoader));
            factory.AddSystemInstance(libraryLoader);
            factory.AddSystemInstance(messageStorage);
            factory.AddSystemInstance(new OnlineManager());
            factory.AddSystemInstance(new LanguageModelManager());
        }
    }
}
