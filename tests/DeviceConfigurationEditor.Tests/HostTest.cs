using System;
using System.Linq;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.Host;

namespace DeviceConfigurationEditor.Tests
{
    /// <summary>
    /// Starts the host stand-in the way the start program does (HostSetup) and gives each test a new
    /// project with a PLC; the project is closed after the test.
    /// </summary>
    public abstract class HostTest : IDisposable
    {
        public static readonly IDeviceIdentification MakersPlc = new DeviceIdentification(4096, "1057 0001", "3.5.17.0_1.0.0_P1_20240301");
        public static readonly IDeviceIdentification OtherPlc = new DeviceIdentification(4096, "2A3 0001", "3.5.17.0");

        protected Project Project;

        protected HostTest()
        {
            HostSetup.Start();
        }

        protected static ObjectManager Objects { get { return (ObjectManager)SystemInstances.ObjectMgr; } }

        protected Project NewProject(IDeviceIdentification plc = null)
        {
            Project = HostSetup.NewProject("Test", plc ?? MakersPlc);
            return Project;
        }

        protected ObjectNode Root { get { return Project.GetNode(Project.RootObjects[0]); } }

        /// <summary>The first object of the project whose stored object is a T.</summary>
        protected ObjectNode Find<T>() { return Project.AllNodes().FirstOrDefault(n => n.Object is T); }

        protected Guid AddDevice(Guid parent, int type, string id, string version)
        {
            var identification = new DeviceIdentification(type, id, version);
            string name = ComponentManagerRepository.GetDevice(identification).DeviceInfo.Name;
            return Objects.AddDevice(Project.Handle, parent, identification, name, -1);
        }

        private static IDeviceRepository2 ComponentManagerRepository
        {
            get { return _3S.CoDeSys.Core.Components.ComponentManager.Singleton.GetSystemInstance<IDeviceRepository2>(); }
        }

        protected static Frame Frame { get { return (Frame)SystemInstances.Engine.Frame; } }

        private static NavigatorControl _navigator;

        /// <summary>The host's project tree, as the main window has it (one for all tests).</summary>
        protected static NavigatorControl Navigator
        {
            get { return _navigator ?? (_navigator = new NavigatorControl()); }
        }

        /// <summary>Closes the views the test opened and the test's project.</summary>
        public virtual void Dispose()
        {
            foreach (var view in Frame.GetViews().Where(v => v != _navigator))
                Frame.CloseView(view);
            if (Project != null)
                Objects.CloseProject(Project.Handle);
        }
    }
}
