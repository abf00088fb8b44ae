// Stand-in for the host IDE: loads the plug-in the way the IDE does and creates its system instances;
// the start program and the tests both start the host through this class. Not the IDE's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.Core.Objects;

namespace _3S.CoDeSys.Host
{
    public static class HostSetup
    {
        /// <summary>The plug-in assemblies the host loads from the program's folder.</summary>
        public static readonly string[] PlugInFiles = { "SyviNia.dll", "DeviceConfigurationEditor.dll" };

        public static List<Assembly> PlugIns { get; } = new List<Assembly>();

        /// <summary>The plug-ins' system instances, in the order they were created.</summary>
        public static List<object> SystemInstances { get; } = new List<object>();

        /// <summary>
        /// Creates the host's own services, loads the plug-ins, creates their [SystemInterface] classes
        /// and then calls OnAllSystemInstancesAvailable on those that ask for it. Runs once.
        /// </summary>
        public static void Start()
        {
            if (PlugIns.Count > 0)
                return;
            InstanceFactory factory = ComponentManager.Singleton.InstanceFactory;
            foreach (string file in PlugInFiles)
                PlugIns.Add(Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file)));
            foreach (Type type in PlugIns.SelectMany(a => a.GetTypes()))
            {
                if (type.IsAbstract || !type.IsDefined(typeof(SystemInterfaceAttribute), false))
                    continue;
                object instance = Activator.CreateInstance(type, true);
                SystemInstances.Add(instance);
                factory.AddSystemInstance(instance);
            }
            foreach (ISystemInstanceRequiresInitialization instance in SystemInstances.OfType<ISystemInstanceRequiresInitialization>())
                instance.OnAllSystemInstancesAvailable();
        }

        /// <summary>
        /// File ▸ New project: an empty project is opened (its load events are raised) and the chosen
        /// PLC is added at its root, as the project wizard does.
        /// </summary>
        public static Project NewProject(string name, IDeviceIdentification plc)
        {
            var objectManager = (ObjectManager)_3S.CoDeSys.Core.SystemInstances.ObjectMgr;
            var repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository2>();
            Project project = objectManager.CreateProject(name);
            objectManager.RaiseProjectLoadEvents(project.Handle);
            objectManager.AddDevice(project.Handle, Guid.Empty, plc, repository.GetDevice(plc).DeviceInfo.Name, -1);
            objectManager.GetUndoManager(project.Handle).Clear();
            return project;
        }

        /// <summary>The open project's views (not the project tree) and then the project are closed.</summary>
        public static void CloseProject()
        {
            IProject project = _3S.CoDeSys.Core.SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null)
                return;
            var frame = (Frame)_3S.CoDeSys.Core.SystemInstances.Engine.Frame;
            foreach (var view in frame.GetViews().Where(v => !(v is NavigatorControl)))
                frame.CloseView(view);
            ((ObjectManager)_3S.CoDeSys.Core.SystemInstances.ObjectMgr).CloseProject(project.Handle);
        }
    }

    /// <summary>The host's commands that the main window and batch runs call.</summary>
    public static class HostCommands
    {
        /// <summary>
        /// Build ▸ Build: the host's build messages are cleared and the active application of the
        /// primary project is compiled (BeforeCompile, then AfterCompile). Nothing without one.
        /// </summary>
        public static void Build()
        {
            IProject project = _3S.CoDeSys.Core.SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null || project.ActiveApplication == Guid.Empty)
                return;
            _3S.CoDeSys.Core.SystemInstances.MessageStorage.ClearMessages(new HostCompileMessageCategory());
            ((LanguageModelManager)_3S.CoDeSys.Core.SystemInstances.LanguageModelMgr).Compile(project.ActiveApplication);
        }
    }
}
