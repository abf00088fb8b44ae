// Stand-in for the host IDE: its generic device editor, which the frame opens for a device object that no
// plug-in's editor factory accepts; it shows the device and its connectors' host parameters. Not the IDE's code.
using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Views;
using _3S.CoDeSys.DeviceObject;

namespace _3S.CoDeSys.Host
{
    /// <summary>
    /// Shows one project object as a list: SetObject stores the project handle and object Guid and
    /// calls Reload, which reads the object through the object manager and, for a device, lists
    /// each connector's host parameters by connector index, id, name and value. Save, Select and
    /// Mark do nothing, and a missing object or one that is not a device leaves the list empty.
    /// </summary>
    public class DeviceEditorView : UserControl, IEditorView, IEditor
    {
        private readonly Label _device = new Label { Dock = DockStyle.Top, Height = 40 };
        private readonly ListView _parameters = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };

        public DeviceEditorView()
        {
            _parameters.Columns.Add("Connector", 70);
            _parameters.Columns.Add("Id", 70);
            _parameters.Columns.Add("Parameter", 200);
            _parameters.Columns.Add("Value", 200);
            Controls.Add(_parameters);
            Controls.Add(_device);
        }

        #region IView
        public IEditor Editor { get { return this; } }
        public Control Control { get { return this; } }
        public Control[] Panes { get { return null; } }
        public string Caption { get; private set; } = "Device";
        public string Description { get { return "The device's parameters"; } }
        public Icon SmallIcon { get { return null; } }
        public Icon LargeIcon { get { return null; } }
        public DockingPosition DefaultDockingPosition { get { return DockingPosition.Document; } }
        public DockingPosition PossibleDockingPositions { get { return DockingPosition.Document; } }
        public bool CanExecuteStandardCommand(Guid commandGuid) { return false; }
        public void ExecuteStandardCommand(Guid commandGuid) { }
        #endregion

        #region IEditor
        public int ProjectHandle { get; private set; }
        public Guid ObjectGuid { get; private set; }

        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            Reload();
        }

        /// <summary>Shows the device as it is stored now.</summary>
        public void Reload()
        {
            _parameters.Items.Clear();
            IMetaObject metaObject = GetObjectToRead();
            IDeviceObject device = metaObject == null ? null : metaObject.Object as IDeviceObject;
            if (device == null)
                return;
            Caption = metaObject.Name;
            _device.Text = metaObject.Name + "\n" + device.DeviceInfo.Name + "  (" + device.DeviceIdentification.Type + ", "
                + device.DeviceIdentification.Id + ", " + device.DeviceIdentification.Version + ")";
            for (int i = 0; i < device.Connectors.Length; i++)
            {
                ParameterSet parameters = device.Connectors[i].HostParameterSet as ParameterSet;
                if (parameters == null)
                    continue;
                foreach (Parameter parameter in parameters.Parameters)
                    _parameters.Items.Add(new ListViewItem(new[] { i.ToString(), parameter.Id.ToString(), parameter.Name, parameter.Value }));
            }
        }

        public void Save(bool bCommit) { }

        public IMetaObject GetObjectToRead()
        {
            return SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, ObjectGuid) ? SystemInstances.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid) : null;
        }

        public IMetaObject GetObjectToModify()
        {
            return SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, ObjectGuid) ? SystemInstances.ObjectMgr.GetObjectToModify(ProjectHandle, ObjectGuid) : null;
        }

        public void GetSelection(out long nPosition, out int nLength) { nPosition = 0; nLength = 0; }
        public void Select(long nPosition, int nLength) { }
        public void Mark(long nPosition, int nLength, object tag) { }
        public void UnmarkAll(object tag) { }
        public int ComparePositions(long nPosition1, long nPosition2) { return nPosition1.CompareTo(nPosition2); }
        #endregion
    }
}
