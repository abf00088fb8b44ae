// Stand-in for the host IDE: its standard commands on the project tree (Add and Insert Device, Cut, Copy,
// Paste, Delete, Edit object with, Undo, Redo, Scan for devices, the add-axis commands) and File Save,
// the clipboard they share and the moves of a drag in the tree; not the IDE's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Commands;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.Core.Objects;

namespace _3S.CoDeSys.Host
{
    public static class StandardCommands
    {
        /// <summary>The Edit menu's commands.</summary>
        public static readonly Guid EditCategory = new Guid("{5C0E2A71-3B94-4D6F-8E15-A2F7C9D04B38}");
        /// <summary>The object commands (the Project menu).</summary>
        public static readonly Guid ObjectCategory = new Guid("{02ABB186-7154-49dd-9B61-6357AC0D60EE}");

        /// <summary>The File menu's commands.</summary>
        public static readonly Guid FileCategory = new Guid("{8D3B6A20-51C4-4E0F-9B72-3F0A6C1E5D94}");
        /// <summary>The View menu's commands.</summary>
        public static readonly Guid ViewCategory = new Guid("{7550cc92-8a35-4635-a6a8-7b1882215928}");

        /// <summary>The host's standard commands, in menu order.</summary>
        public static ICommand[] Create()
        {
            return new ICommand[] { new UndoCommand(), new RedoCommand(), new CutCommand(), new CopyCommand(), new PasteCommand(), new DeleteCommand(),
                new AddDeviceCommand(), new InsertDeviceCommand(), new EditObjectWithCommand(), new ScanDevicesCommand(), new AddSoftMotionAxisCommand(), new AddSoftMotionLightAxisCommand(),
                new FileSaveCommand() };
        }
    }

    /// <summary>An object with its subtree as it was when it was copied (or taken for a move).</summary>
    public class CopiedObject
    {
        public Guid ObjectGuid { get; private set; }
        public string Name { get; private set; }
        public IObject Object { get; private set; }
        public List<CopiedObject> Children { get; } = new List<CopiedObject>();

        /// <summary>The object and its subtree: copies of the objects (bCopy), else the stored objects themselves. An object that cannot be copied is left out with its subtree.</summary>
        public static CopiedObject Of(Project project, Guid objectGuid, bool bCopy)
        {
            ObjectNode node = project.GetNode(objectGuid);
            IObject obj = bCopy ? CopyOf(node.Object) : node.Object;
            if (obj == null)
                return null;
            var copied = new CopiedObject { ObjectGuid = objectGuid, Name = node.Name, Object = obj };
            copied.Children.AddRange(node.Children.Select(g => Of(project, g, bCopy)).Where(c => c != null));
            return copied;
        }

        /// <summary>Adds a new copy of the object and its subtree under the parent; the Guid of the new object.</summary>
        public Guid AddCopy(int nProjectHandle, Guid parentObjectGuid)
        {
            IObject obj = CopyOf(Object);
            if (obj == null)
                return Guid.Empty;
            Guid objectGuid = SystemInstances.ObjectMgr.AddObject(nProjectHandle, parentObjectGuid, Guid.NewGuid(), obj, ProjectTree.UniqueName(nProjectHandle, parentObjectGuid, obj.Namespace, Name), -1);
            foreach (CopiedObject child in Children)
                child.AddCopy(nProjectHandle, objectGuid);
            return objectGuid;
        }

        /// <summary>Adds the objects themselves again, with their Guids, under the parent (the end of a move).</summary>
        public void AddAgain(int nProjectHandle, Guid parentObjectGuid)
        {
            SystemInstances.ObjectMgr.AddObject(nProjectHandle, parentObjectGuid, ObjectGuid, Object, Name, -1);
            foreach (CopiedObject child in Children)
                child.AddAgain(nProjectHandle, ObjectGuid);
        }

        private static IObject CopyOf(IObject obj)
        {
            ICloneable cloneable = obj as ICloneable;
            return cloneable == null ? null : (IObject)cloneable.Clone();
        }
    }

    public class PastedObject : IPastedObject
    {
        public PastedObject(Guid objectGuid) { ObjectGuid = objectGuid; }
        public Guid ObjectGuid { get; }
    }

    /// <summary>What the user works on in the project tree: the primary project and its selection.</summary>
    public static class ProjectTree
    {
        /// <summary>What Copy or Cut put on the clipboard last.</summary>
        public static List<CopiedObject> Clipboard { get; } = new List<CopiedObject>();

        public static Project Project { get { return SystemInstances.Engine.Projects.PrimaryProject as Project; } }

        public static ObjectManager ObjectManager { get { return (ObjectManager)SystemInstances.ObjectMgr; } }

        /// <summary>The selected objects without those below another selected one.</summary>
        public static List<Guid> SelectedTopObjects()
        {
            Project project = Project;
            if (project == null)
                return new List<Guid>();
            var selected = new HashSet<Guid>(project.SelectedSVNodes.Select(n => n.ObjectGuid).Where(g => project.GetNode(g) != null));
            return selected.Where(g => !Ancestors(project, g).Any(selected.Contains)).ToList();
        }

        /// <summary>The single selected object, Guid.Empty (the root) when nothing is selected.</summary>
        public static Guid SelectedParent(Project project)
        {
            return project.SelectedSVNodes.Length == 1 ? project.SelectedSVNodes[0].ObjectGuid : Guid.Empty;
        }

        public static IEnumerable<Guid> Ancestors(Project project, Guid objectGuid)
        {
            for (Guid g = project.GetNode(objectGuid).ParentObjectGuid; g != Guid.Empty; g = project.GetNode(g).ParentObjectGuid)
                yield return g;
        }

        /// <summary>The base name, or with _1, _2 … appended, that no object of the namespace under the parent has (as the plug-ins name what they add).</summary>
        public static string UniqueName(int nProjectHandle, Guid parentObjectGuid, Guid objectNamespace, string stBaseName)
        {
            Guid clash;
            string name = ObjectManager.GetUniqueName(nProjectHandle, parentObjectGuid, objectNamespace, stBaseName, out clash);
            for (int i = 1; clash != Guid.Empty; i++)
                name = ObjectManager.GetUniqueName(nProjectHandle, parentObjectGuid, objectNamespace, stBaseName + "_" + i, out clash);
            return name;
        }

        /// <summary>
        /// A move in the tree: the object and its subtree are removed (ObjectRemoved, children
        /// first) and added again with the same Guids under the new parent (ObjectAdded, parents
        /// first).
        /// </summary>
        public static void Move(int nProjectHandle, Guid objectGuid, Guid newParentObjectGuid)
        {
            CopiedObject moved = CopiedObject.Of(ObjectManager.GetProject(nProjectHandle), objectGuid, false);
            ObjectManager.RemoveObject(nProjectHandle, objectGuid);
            moved.AddAgain(nProjectHandle, newParentObjectGuid);
        }
    }

    /// <summary>A command on the project tree's selection; it takes no batch arguments unless it says so.</summary>
    public abstract class ProjectTreeCommand : IStandardCommand
    {
        public virtual Guid Category { get { return StandardCommands.EditCategory; } }
        public abstract string Name { get; }
        public string Description { get { return Name; } }
        public string ToolTipText { get { return Name; } }
        public Icon SmallIcon { get { return null; } }
        public Icon LargeIcon { get { return null; } }
        public abstract bool Enabled { get; }
        public abstract string[] BatchCommand { get; }
        public bool IsVisible(bool bContextMenu) { return true; }
        public abstract void ExecuteBatch(string[] arguments);
        public void AddedToUI() { }
        public void RemovedFromUI() { }
        public virtual string[] CreateBatchArguments() { return new string[0]; }

        protected static bool HasSelection { get { return ProjectTree.SelectedTopObjects().Count > 0; } }
    }

    /// <summary>Copy: the selected objects go to the clipboard, unless the copying interception leaves none.</summary>
    [TypeGuid("{e76b8e0b-9247-41e7-93d5-80fe36af9449}")]
    public class CopyCommand : ProjectTreeCommand
    {
        public override string Name { get { return "Copy"; } }
        public override bool Enabled { get { return HasSelection; } }
        public override string[] BatchCommand { get { return new[] { "edit", "copy" }; } }

        public override void ExecuteBatch(string[] arguments)
        {
            List<Guid> objects = ProjectTree.SelectedTopObjects();
            if (objects.Count == 0 || !ProjectTree.ObjectManager.InterceptCopying(objects))
                return;
            ProjectTree.Clipboard.Clear();
            ProjectTree.Clipboard.AddRange(objects.Select(g => CopiedObject.Of(ProjectTree.Project, g, true)).Where(c => c != null));
        }
    }

    /// <summary>Cut: copied as by Copy, then removed (after the removing interception).</summary>
    [TypeGuid("{586fb001-60ca-4dd1-a2f9-f9319ee13c95}")]
    public class CutCommand : ProjectTreeCommand
    {
        public override string Name { get { return "Cut"; } }
        public override bool Enabled { get { return HasSelection; } }
        public override string[] BatchCommand { get { return new[] { "edit", "cut" }; } }

        public override void ExecuteBatch(string[] arguments)
        {
            List<Guid> objects = ProjectTree.SelectedTopObjects();
            if (objects.Count == 0 || !ProjectTree.ObjectManager.InterceptCopying(objects))
                return;
            Project project = ProjectTree.Project;
            ProjectTree.Clipboard.Clear();
            ProjectTree.Clipboard.AddRange(objects.Select(g => CopiedObject.Of(project, g, true)).Where(c => c != null));
            ProjectTree.ObjectManager.InterceptRemoving();
            foreach (Guid objectGuid in objects)
                ProjectTree.ObjectManager.RemoveObject(project.Handle, objectGuid);
        }
    }

    /// <summary>Paste: new copies of the clipboard's objects under the selected object, those the pasting interception leaves, under names that their siblings don't have.</summary>
    [TypeGuid("{73a7678b-2707-44f6-963b-8a4b3c05a331}")]
    public class PasteCommand : ProjectTreeCommand
    {
        public override string Name { get { return "Paste"; } }
        public override bool Enabled { get { return ProjectTree.Project != null && ProjectTree.Clipboard.Count > 0 && ProjectTree.Project.SelectedSVNodes.Length <= 1; } }
        public override string[] BatchCommand { get { return new[] { "edit", "paste" }; } }

        public override void ExecuteBatch(string[] arguments)
        {
            Project project = ProjectTree.Project;
            if (project == null)
                return;
            var pasted = new ArrayList(ProjectTree.Clipboard.Select(c => new PastedObject(c.ObjectGuid)).ToList());
            if (!ProjectTree.ObjectManager.InterceptPasting(pasted))
                return;
            Guid parent = ProjectTree.SelectedParent(project);
            foreach (CopiedObject copied in ProjectTree.Clipboard.ToList())
            {
                if (pasted.Cast<IPastedObject>().Any(p => p.ObjectGuid == copied.ObjectGuid))
                    copied.AddCopy(project.Handle, parent);
            }
        }
    }

    /// <summary>Delete: the selected objects are removed, after the removing interception.</summary>
    [TypeGuid("{c5aaecf0-f55a-4864-871e-4584d1ccc9af}")]
    public class DeleteCommand : ProjectTreeCommand
    {
        public override string Name { get { return "Delete"; } }
        public override bool Enabled { get { return HasSelection; } }
        public override string[] BatchCommand { get { return new[] { "edit", "delete" }; } }

        public override void ExecuteBatch(string[] arguments)
        {
            List<Guid> objects = ProjectTree.SelectedTopObjects();
            if (objects.Count == 0)
                return;
            ProjectTree.ObjectManager.InterceptRemoving();
            foreach (Guid objectGuid in objects)
                ProjectTree.ObjectManager.RemoveObject(ProjectTree.Project.Handle, objectGuid);
        }
    }

    /// <summary>
    /// Add Device: a device from the repository under the selected object (at the root when
    /// nothing is selected). With no arguments the user picks it in a dialog; the batch form takes
    /// project handle, type, id, version and name (empty: the description's name).
    /// </summary>
    [TypeGuid("{b3ffc7be-394a-4e9c-8e85-2fe445849ef6}")]
    public class AddDeviceCommand : ProjectTreeCommand
    {
        public override Guid Category { get { return StandardCommands.ObjectCategory; } }
        public override string Name { get { return "Add Device..."; } }
        public override bool Enabled { get { return ProjectTree.Project != null && ProjectTree.Project.SelectedSVNodes.Length <= 1; } }
        public override string[] BatchCommand { get { return new[] { "device", "add" }; } }

        public override void ExecuteBatch(string[] arguments)
        {
            Project project;
            string name;
            IDeviceIdentification identification = Choose(arguments, out project, out name);
            if (identification == null)
                return;
            Add(project, ProjectTree.SelectedParent(project), identification, name, -1);
        }

        /// <summary>Adds the device; an error message when it is not installed.</summary>
        public static void Add(Project project, Guid parent, IDeviceIdentification identification, string name, int nIndex)
        {
            if (ProjectTree.ObjectManager.AddDevice(project.Handle, parent, identification, name, nIndex) == Guid.Empty)
                SystemInstances.Engine.MessageService.Error("The device " + identification.Type + " " + identification.Id + " " + identification.Version + " is not installed.");
        }

        /// <summary>The device of the batch arguments (handle, type, id, version, name) or the one the user picks; null: none.</summary>
        public static IDeviceIdentification Choose(string[] arguments, out Project project, out string name)
        {
            name = null;
            if (arguments.Length >= 5)
            {
                project = ProjectTree.ObjectManager.GetProject(int.Parse(arguments[0]));
                if (arguments[4] != "")
                    name = arguments[4];
                return new DeviceIdentification(int.Parse(arguments[1]), arguments[2], arguments[3]);
            }
            project = ProjectTree.Project;
            using (var dialog = new DeviceDialog("Add Device", false))
                return project == null || dialog.ShowDialog() != DialogResult.OK ? null : dialog.Device;
        }
    }

    /// <summary>Insert Device: a device put before the selected object, under its parent; arguments as Add Device.</summary>
    [TypeGuid("{99c26731-71f6-42cd-8184-434991a5bbc2}")]
    public class InsertDeviceCommand : ProjectTreeCommand
    {
        public override Guid Category { get { return StandardCommands.ObjectCategory; } }
        public override string Name { get { return "Insert Device..."; } }
        public override bool Enabled { get { return ProjectTree.Project != null && ProjectTree.Project.SelectedSVNodes.Length == 1; } }
        public override string[] BatchCommand { get { return new[] { "device", "insert" }; } }

        public override void ExecuteBatch(string[] arguments)
        {
            Project project;
            string name;
            IDeviceIdentification identification = AddDeviceCommand.Choose(arguments, out project, out name);
            if (identification == null || project.SelectedSVNodes.Length != 1)
                return;
            ObjectNode selected = project.GetNode(project.SelectedSVNodes[0].ObjectGuid);
            AddDeviceCommand.Add(project, selected.ParentObjectGuid, identification, name, selected.Index);
        }
    }

    /// <summary>Edit Object With: opens the editor of the selected object (batch: project handle, object Guid).</summary>
    [TypeGuid("{27d7527d-cfe3-485a-83b4-fa64b7b7a29e}")]
    public class EditObjectWithCommand : ProjectTreeCommand
    {
        public override Guid Category { get { return StandardCommands.ObjectCategory; } }
        public override string Name { get { return "Edit Object With..."; } }
        public override bool Enabled { get { return ProjectTree.Project != null && ProjectTree.Project.SelectedSVNodes.Length == 1; } }
        public override string[] BatchCommand { get { return new[] { "object", "edit" }; } }

        public override void ExecuteBatch(string[] arguments)
        {
            Project project = ProjectTree.Project;
            if (arguments.Length >= 2)
                SystemInstances.Engine.Frame.OpenEditorView(int.Parse(arguments[0]), new Guid(arguments[1]));
            else if (project != null && project.SelectedSVNodes.Length == 1)
                SystemInstances.Engine.Frame.OpenEditorView(project.Handle, project.SelectedSVNodes[0].ObjectGuid);
        }
    }

    /// <summary>Undo: the last recorded change of the primary project is taken back.</summary>
    [TypeGuid("{9eccaf22-3293-4165-943e-88c2c40b4a58}")]
    public class UndoCommand : ProjectTreeCommand
    {
        public override string Name { get { return "Undo"; } }
        public override bool Enabled { get { return ProjectTree.Project != null && ProjectTree.Project.UndoManager.CanUndo; } }
        public override string[] BatchCommand { get { return new[] { "edit", "undo" }; } }
        public override void ExecuteBatch(string[] arguments) { ProjectTree.Project?.UndoManager.Undo(); }
    }

    /// <summary>Redo: the last undone change is made again.</summary>
    [TypeGuid("{871b29a1-9e9f-47f9-a5ce-d56c40976743}")]
    public class RedoCommand : ProjectTreeCommand
    {
        public override string Name { get { return "Redo"; } }
        public override bool Enabled { get { return ProjectTree.Project != null && ProjectTree.Project.UndoManager.CanRedo; } }
        public override string[] BatchCommand { get { return new[] { "edit", "redo" }; } }
        public override void ExecuteBatch(string[] arguments) { ProjectTree.Project?.UndoManager.Redo(); }
    }

    /// <summary>File Save: the primary project is written to the file given (batch: path), else to the file it was saved to last.</summary>
    [TypeGuid("{0e1415d3-e28c-46ec-93b1-10a1d470f9df}")]
    public class FileSaveCommand : ProjectTreeCommand
    {
        /// <summary>The file the project was saved to last.</summary>
        public static string ProjectPath { get; set; }

        public override Guid Category { get { return StandardCommands.FileCategory; } }
        public override string Name { get { return "Save project"; } }
        public override bool Enabled { get { return ProjectTree.Project != null; } }
        public override string[] BatchCommand { get { return new[] { "file", "save" }; } }

        public override void ExecuteBatch(string[] arguments)
        {
            if (arguments.Length > 0)
                ProjectPath = arguments[0];
            if (ProjectTree.Project == null || ProjectPath == null)
                throw new ArgumentException("File save takes the path of the project file.", nameof(arguments));
            ProjectFile.Save(ProjectTree.Project.Handle, ProjectPath);
        }
    }

    /// <summary>
    /// Scan For Devices on the selected EtherCAT master: the slaves on the simulated bus
    /// (SimulatedEtherCatBus.xml in the program's folder) that the master does not hold yet are
    /// added under it, in bus order, each under a name that none of its siblings has.
    /// </summary>
    [TypeGuid("{73b2ca6f-8b4e-45cb-9533-eaa108aaf7f7}")]
    public class ScanDevicesCommand : ProjectTreeCommand
    {
        public override Guid Category { get { return StandardCommands.ObjectCategory; } }
        public override string Name { get { return "Scan For Devices..."; } }
        public override bool Enabled { get { return SelectedMaster() != null; } }
        public override string[] BatchCommand { get { return new[] { "device", "scan" }; } }

        public override void ExecuteBatch(string[] arguments)
        {
            ObjectNode master = SelectedMaster();
            if (master == null)
                return;
            List<IDeviceIdentification> present = master.Children.Select(g => (master.Project.GetNode(g).Object as DeviceObject)?.DeviceIdentification).Where(i => i != null).ToList();
            var bus = System.Xml.Linq.XDocument.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SimulatedEtherCatBus.xml"));
            foreach (System.Xml.Linq.XElement slave in bus.Root.Elements("Slave"))
            {
                var identification = new DeviceIdentification((int)slave.Attribute("type"), (string)slave.Attribute("id"), (string)slave.Attribute("version"));
                IDeviceIdentification found = present.FirstOrDefault(i => i.Type == identification.Type && i.Id == identification.Id);
                if (found != null)
                    present.Remove(found);
                else
                {
                    IDeviceDescription description = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository2>().GetDevice(identification);
                    string name = description == null ? null : ProjectTree.UniqueName(master.Project.Handle, master.ObjectGuid, DeviceObject.DeviceNamespace, description.DeviceInfo.Name);
                    AddDeviceCommand.Add(master.Project, master.ObjectGuid, identification, name, -1);
                }
            }
        }

        private static ObjectNode SelectedMaster()
        {
            Project project = ProjectTree.Project;
            ObjectNode node = project == null || project.SelectedSVNodes.Length != 1 ? null : project.GetNode(project.SelectedSVNodes[0].ObjectGuid);
            DeviceObject device = node?.Object as DeviceObject;
            return device != null && device.DeviceIdentification.Type == 64 ? node : null;
        }
    }

    /// <summary>Add SoftMotion axis: a DS402 axis (type 1027) under the selected drive or axis pool.</summary>
    [TypeGuid("{A9B7850C-B309-4931-838A-BB8C928A2528}")]
    public class AddSoftMotionAxisCommand : ProjectTreeCommand
    {
        public override Guid Category { get { return StandardCommands.ObjectCategory; } }
        public override string Name { get { return "Add SoftMotion Axis"; } }
        public override bool Enabled { get { return ProjectTree.Project != null && ProjectTree.Project.SelectedSVNodes.Length == 1; } }
        public override string[] BatchCommand { get { return new[] { "softmotion", "addaxis" }; } }

        public override void ExecuteBatch(string[] arguments)
        {
            Project project = ProjectTree.Project;
            if (project != null && project.SelectedSVNodes.Length == 1)
                AddDeviceCommand.Add(project, project.SelectedSVNodes[0].ObjectGuid, new DeviceIdentification(1027, "0000 0001", "3.5.17.0"), null, -1);
        }
    }

    /// <summary>Add SoftMotion Light axis: the same for the light variant.</summary>
    [TypeGuid("{6BACCA9E-B0E1-4D69-934E-6AB2767471FA}")]
    public class AddSoftMotionLightAxisCommand : AddSoftMotionAxisCommand
    {
        public override string Name { get { return "Add SoftMotion Light Axis"; } }
        public override string[] BatchCommand { get { return new[] { "softmotionlight", "addaxis" }; } }
    }

    /// <summary>
    /// The user picks a device of the device repository (Add Device, and File ▸ New project with the
    /// list narrowed to the PLCs).
    /// </summary>
    public class DeviceDialog : Form
    {
        private readonly CheckBox _plcsOnly = new CheckBox { Text = "PLCs only (type 4096)", Checked = true, Dock = DockStyle.Top };
        private readonly ListView _list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };
        private readonly bool _offerPlcFilter;

        public DeviceDialog(string caption, bool offerPlcFilter)
        {
            Text = caption;
            _offerPlcFilter = offerPlcFilter;
            Size = new Size(750, 450);
            StartPosition = FormStartPosition.CenterParent;
            _list.Columns.Add("Name", 180);
            _list.Columns.Add("Vendor", 140);
            _list.Columns.Add("Type", 50);
            _list.Columns.Add("Id", 160);
            _list.Columns.Add("Version", 180);
            _list.DoubleClick += (sender, e) => { DialogResult = DialogResult.OK; };
            _plcsOnly.CheckedChanged += (sender, e) => FillDevices();
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.Add(_list);
            if (offerPlcFilter)
                Controls.Add(_plcsOnly);
            Controls.Add(buttons);
            FillDevices();
        }

        /// <summary>The chosen device, null if none is selected.</summary>
        public IDeviceIdentification Device
        {
            get { return _list.SelectedItems.Count == 0 ? null : (IDeviceIdentification)_list.SelectedItems[0].Tag; }
        }

        /// <summary>Lists the devices; with the PLC filter offered, the first one is preselected.</summary>
        private void FillDevices()
        {
            _list.Items.Clear();
            foreach (IDeviceDescription device in ComponentManager.Singleton.GetSystemInstance<IDeviceRepository2>().GetAllDevices())
            {
                IDeviceIdentification id = device.DeviceIdentification;
                if (_offerPlcFilter && _plcsOnly.Checked && id.Type != 4096)
                    continue;
                _list.Items.Add(new ListViewItem(new[] { device.DeviceInfo.Name, device.DeviceInfo.Vendor, id.Type.ToString(), id.Id, id.Version }) { Tag = id });
            }
            if (_offerPlcFilter && _list.Items.Count > 0)
                _list.Items[0].Selected = true;
        }
    }
}
