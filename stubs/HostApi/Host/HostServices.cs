// Stand-in for the host IDE: creates the host's own services in memory; not the IDE's code.
using _3S.CoDeSys.Core.Components;

namespace _3S.CoDeSys.Host
{
    public static class HostServices
    {
        /// <summary>The host's own services, created before any plug-in instance.</summary>
        public static void Create(InstanceFactory factory)
        {
            factory.AddSystemInstance(new HostEngine());
            factory.AddSystemInstance(new DeviceRepository());
        }
    }
}
