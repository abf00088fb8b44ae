// Stand-in for the host IDE: its standard command Update device; not the IDE's code.
using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Commands;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Device;

namespace _3S.CoDeSys.Host
{
    /// <summary>
    /// Update device. Batch arguments: project handle, type, id, version, object Guid. The device
    /// gets the new identification (and the installed description of it, if there is one) in place:
    /// its children and parameters stay as they are. In the project tree's context menu, with one
    /// device selected, the user picks the new device in the device dialog.
    /// </summary>
    [TypeGuid("{361c88a2-559e-4893-9fc5-c2fc635dcbc4}")]
    public class UpdateDeviceStandardCommand : IStandardCommand
    {
        public Guid Category { get { return StandardCommands.ObjectCategory; } }
        public string Name { get { return "Update Device..."; } }
        public string Description { get { return "Replaces the device by another version of it"; } }
        public string ToolTipText { get { return Name; } }
        public Icon SmallIcon { get { return null; } }
        public Icon LargeIcon { get { return null; } }
        public bool Enabled { get { return true; } }
        public string[] BatchCommand { get { return new[] { "device", "update" }; } }
        public bool IsVisible(bool bContextMenu) { return SelectedDevice() != Guid.Empty; }
        public void AddedToUI() { }
        public void RemovedFromUI() { }

        /// <summary>The batch arguments for the selected device and the one the user picks; null when the user cancels.</summary>
        public string[] CreateBatchArguments()
        {
            Guid device = SelectedDevice();
            if (device == Guid.Empty)
                return null;
            using (var dialog = new DeviceDialog("Update Device", false))
            {
                if (dialog.ShowDialog() != DialogResult.OK || dialog.Device == null)
                    return null;
                IDeviceIdentification id = dialog.Device;
                return new[] { ProjectTree.Project.Handle.ToString(), id.Type.ToString(), id.Id, id.Version, device.ToString() };
            }
        }

        /// <summary>The single selected object if it is a device, else Guid.Empty.</summary>
        private static Guid SelectedDevice()
        {
            Project project = ProjectTree.Project;
            Guid selected = project == null ? Guid.Empty : ProjectTree.SelectedParent(project);
            return project?.GetNode(selected)?.Object is DeviceObject ? selected : Guid.Empty;
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null || arguments.Length < 5)
                throw new ArgumentException("Update device takes project handle, type, id, version and object Guid.", nameof(arguments));
            var identification = new DeviceIdentification(int.Parse(arguments[1]), arguments[2], arguments[3]);
            var objectManager = (ObjectManager)SystemInstances.ObjectMgr;
            var device = objectManager.GetProject(int.Parse(arguments[0])).GetNode(new Guid(arguments[4]))?.Object as DeviceObject;
            if (device == null)
                throw new ArgumentException("The object " + arguments[4] + " is no device of project " + arguments[0] + ".", nameof(arguments));
            var description = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository2>().GetDevice(identification) as DeviceDescription;
            device.DeviceIdentification = identification;
            if (description != null)
            {
                device.Description = description;
                device.DeviceInfo = description.DeviceInfo;
            }
        }
    }
}
