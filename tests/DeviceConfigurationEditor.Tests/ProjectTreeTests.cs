/*
 * Drives the project tree through the host: nodes are selected by setting the TreeView's
 * SelectedNode, and commands run by GUID through the command manager. Private fields and event
 * handlers of the editor forms are reached by reflection, to click them or read their state. Each
 * test builds a project, adds devices, and checks that the network configuration's communication
 * modes, the local bus configuration and the open editors follow adds, removals, drags, copies,
 * pastes and selection. Other tests check that login and logout switch the editors' tools, and
 * that an activated editor gets its closed companion views back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Host;
using DeviceConfigurationEditor.HardworkConfigObject;
using DeviceConfigurationEditor.UI;
using SyviNia;
using Xunit;

namespace DeviceConfigurationEditor.Tests
{
    /// <summary>Issue 8: the project tree's adds, removals, drags, copies and selection, and the online state.</summary>
    public class ProjectTreeTests : HostTest
    {
        /// <summary>
        /// Command GUIDs for the command manager; ExecuteCommand receives its arguments as strings,
        /// while Invoke is passed a bool.
        /// </summary>
        private static readonly Guid AddDeviceCommand = new Guid("{b3ffc7be-394a-4e9c-8e85-2fe445849ef6}");
        private static readonly Guid CopyCommand = new Guid("{e76b8e0b-9247-41e7-93d5-80fe36af9449}");
        private static readonly Guid PasteCommand = new Guid("{73a7678b-2707-44f6-963b-8a4b3c05a331}");
        private static readonly Guid DeleteCommand = new Guid("{c5aaecf0-f55a-4864-871e-4584d1ccc9af}");
        /// <summary>
        /// Public and non-public instance members, so Get and Call reach private fields and
        /// handlers.
        /// </summary>
        private const BindingFlags All = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

        private static CommandManager Commands { get { return (CommandManager)SystemInstances.Engine.CommandManager; } }
        private static TreeView Tree { get { return Navigator.Controls.OfType<TreeView>().Single(); } }
        private static T Get<T>(object o, string name) { return (T)o.GetType().GetField(name, All).GetValue(o); }
        private static object Call(object o, string name, params object[] args)
        {
            // Picks the first instance method with that name and argument count; overloads with
            // the same count are not told apart, and First throws if none matches.
            return o.GetType().GetMethods(All).First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(o, args);
        }

        /// <summary>
        /// The project tree is one of the frame's views and has its window, as in the shown main
        /// window (a tree without one raises no selection events).
        /// </summary>
        public ProjectTreeTests()
        {
            Frame.AddView(Navigator);
            // Reading Handle creates the window if there is none yet.
            Assert.NotEqual(IntPtr.Zero, Tree.Handle);
        }

        /// <summary>
        /// Found anew on each access, so assertions see the configuration as it is after each
        /// change.
        /// </summary>
        private NetworkConfigAccess Network { get { return (NetworkConfigAccess)Find<NetworkConfigAccess>().Object; } }

        private NetWorkConfigForm OpenNetworkEditor()
        {
            return (NetWorkConfigForm)Frame.OpenEditorView(Project.Handle, Find<NetworkConfigAccess>().ObjectGuid);
        }

        /// <summary>The user clicks the node in the project tree (the navigator becomes the active view).</summary>
        private void Select(Guid objectGuid)
        {
            Frame.ActiveView = Navigator;
            // Each tree node's Tag holds its object GUID; Single throws if the node is missing or
            // shown twice.
            Tree.SelectedNode = Nodes(Tree.Nodes).Single(n => (Guid)n.Tag == objectGuid);
        }

        /// <summary>
        /// Depth-first, pre-order walk: each node is yielded before its children.
        /// </summary>
        private static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
                foreach (TreeNode n in new[] { node }.Concat(Nodes(node.Nodes)))
                    yield return n;
        }

        private static CommunicateMode Mode(NetworkConfigAccess network, DeviceBusType busType)
        {
            // First master mode of that bus type over all ports; First throws if there is none.
            return network.comDevs.SelectMany(c => c.comModes).First(m => m.bustype == busType && m.isMaster);
        }

        /// <summary>A module from the hardware editor's module list, as a double click there adds it.</summary>
        private void AddModuleInHardwareEditor(string moduleName)
        {
            // The module list is the first HardWareConfigDeviceTree among the frame views, so the
            // hardware editor must be open; its handler gets a left double click on the first node
            // with that text.
            var list = Frame.GetViews().OfType<HardWareConfigDeviceTree>().First();
            var tree = Get<TreeView>(list, "treeView1");
            TreeNode node = Nodes(tree.Nodes).First(n => n.Text == moduleName);
            Call(list, "treeView1_NodeMouseDoubleClick", tree, new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 2, 0, 0));
        }

        private static CheckBox Box(NetWorkConfigForm form, string mode)
        {
            // Searches every nested control of selectUserCtrl1 inside panel1 for the check box
            // labelled with the mode.
            return Nodes(Get<Panel>(form, "panel1").Controls["selectUserCtrl1"]).OfType<CheckBox>().First(c => c.Text == mode);
        }

        private static void ClickPlc(NetWorkConfigForm form)
        {
            // The click lands 10 pixels right of and below the PLC rectangle's top-left corner,
            // which is inside it when it is larger than 10 by 10; the handler gets a null sender.
            var plc = Get<Rectangle>(form, "PlcDevRect");
            Call(form, "panel1_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, plc.X + 10, plc.Y + 10, 0));
        }

        [Fact]
        public void AddingDevicesInTheTreeUpdatesTheConfigurationAndTheOpenEditor()
        {
            NewProject();
            var form = OpenNetworkEditor();
            ClickPlc(form);
            Frame.ActiveView = Navigator;
            Guid scanner = AddDevice(Root.ObjectGuid, 100, "0000 0001", "3.5.17.0");
            // The added scanner's GUID becomes the EtherNet/IP master mode's guid, and the open
            // editor's check box turns on.
            Assert.Equal(scanner, Mode(Network, DeviceBusType.DBT_ETHERNETIP_MASTER).guid);
            Assert.True(Box(form, "EtherNet/IP master").Checked);

            Select(scanner);
            // The project handle, type, id and version go to the command as strings, with an empty
            // last argument; the device is added under the selected scanner.
            Commands.ExecuteCommand(AddDeviceCommand, new[] { Project.Handle.ToString(), "101", "1057 1011", "1.0.0.0", "" });
            // Single: the scanner must have exactly one child after the command.
            Guid slave = Project.GetNode(scanner).Children.Single();
            Assert.Contains(slave, Mode(Network, DeviceBusType.DBT_ETHERNETIP_MASTER).slaveDevices.Select(s => s.guid));

            // An expansion module pasted under its holder joins the local bus.
            Guid holder = AddDevice(Root.ObjectGuid, 40102, "1057 0102", "1.0.0.0");
            Guid module = AddDevice(holder, 40203, "1003", "1.0.0.0");
            Select(module);
            // Copy and paste act on the selected node, so each Invoke follows a Select.
            Commands.Invoke(CopyCommand, true);
            Select(holder);
            Commands.Invoke(PasteCommand, true);
            // Two modules: the one added and its pasted copy.
            Assert.Equal(2, ((LoaclBusAccess)Find<LoaclBusAccess>().Object).EXCfgs.moduleCfg.Count);
        }

        [Fact]
        public void ADeviceAddedToAnotherOpenProjectIsAdded()
        {
            NewProject();
            Project other = Objects.CreateProject("Other");
            ((Projects)SystemInstances.Engine.Projects).PrimaryProject = Project;
            try
            {
                Guid plc = Objects.AddDevice(other.Handle, Guid.Empty, OtherPlc, "OV-PLC-100", -1);
                Assert.NotNull(other.GetNode(plc));
            }
            finally { Objects.CloseProject(other.Handle); }
        }

        [Fact]
        public void RemovingDevicesInTheTreeUpdatesTheConfiguration()
        {
            NewProject();
            OpenNetworkEditor();
            Frame.OpenEditorView(Project.Handle, Find<LoaclBusAccess>().ObjectGuid);
            // Port count taken before the ED module is added; adding it must add exactly one port.
            int ports = Network.comDevs.Count;
            AddModuleInHardwareEditor("PTR-COM-ED");
            Assert.Equal(ports + 1, Network.comDevs.Count);
            Frame.ActiveView = Navigator;
            Guid scanner = AddDevice(Root.ObjectGuid, 100, "0000 0001", "3.5.17.0");
            Guid slave = AddDevice(scanner, 101, "1057 1011", "1.0.0.0");

            Select(slave);
            Commands.Invoke(DeleteCommand, true);
            // Deleting the slave empties the master mode's slave list.
            Assert.Empty(Mode(Network, DeviceBusType.DBT_ETHERNETIP_MASTER).slaveDevices);
            // Removing the ED module removes the serial port it brought.
            Select(Project.AllNodes().Single(n => n.Name == "PTR-COM-ED").ObjectGuid);
            Commands.Invoke(DeleteCommand, true);
            Assert.Equal(ports, Network.comDevs.Count);
            // The ED module list of the local bus ends empty.
            Assert.Empty(((LoaclBusAccess)Find<LoaclBusAccess>().Object).EDCfgs.moduleCfg);
        }

        [Fact]
        public void DragsOfBusDevicesAndDropsOnBusDevicesOrTheAxisPoolAreRefused()
        {
            NewProject();
            Frame.ActiveView = Navigator;
            Guid master = AddDevice(Root.ObjectGuid, 64, "0000 0001", "3.5.17.0");
            Guid couplerA = AddDevice(master, 65, "100000_10F4093000010000", "1.0.0.0");
            Guid couplerB = AddDevice(master, 65, "100000_10F4093000010000", "1.0.0.0");
            Guid module = AddDevice(couplerA, 68, "1006", "1.0.0.0");
            Guid pool = Objects.AddDevice(Project.Handle, Root.ObjectGuid, new DeviceIdentification(65, "2A3_0000101000010000", "1.2.0.0"), "SoftMotion General Axis Pool", -1);

            // A bus master cannot be dragged, even onto the root.
            Assert.Equal(DragDropEffects.None, Navigator.DragEffect(Navigator.CreateDragData(new[] { master }), Root.ObjectGuid));
            IDataObject drag = Navigator.CreateDragData(new[] { module });
            // DragEffect allows a move over the axis pool, but Drop refuses it; a drop on the
            // master is refused too, while the other coupler accepts it and becomes the module's
            // parent.
            Assert.Equal(DragDropEffects.Move, Navigator.DragEffect(drag, pool));
            Assert.False(Navigator.Drop(drag, pool));
            Assert.False(Navigator.Drop(drag, master));
            Assert.True(Navigator.Drop(drag, couplerB));
            Assert.Equal(couplerB, Project.GetNode(module).ParentObjectGuid);
            // A drop of data that is no navigator drag data is refused.
            Assert.Equal(DragDropEffects.None, Objects.InterceptDragDrop(Project.Handle, couplerA, new DataObject(DataFormats.Text, "text"), DragDropEffects.Move));
            // A node that is no device may be dragged over devices.
            Assert.Equal(DragDropEffects.Move, Navigator.DragEffect(Navigator.CreateDragData(new[] { Project.ActiveApplication }), couplerA));
        }

        [Fact]
        public void CopiesAndPastesOfBusDevicesAndExpansionHoldersAreRefused()
        {
            NewProject();
            Frame.ActiveView = Navigator;
            Guid scanner = AddDevice(Root.ObjectGuid, 100, "0000 0001", "3.5.17.0");
            Guid holder = AddDevice(Root.ObjectGuid, 40102, "1057 0102", "1.0.0.0");
            Guid module = AddDevice(holder, 40203, "1003", "1.0.0.0");
            Select(module);
            Commands.Invoke(CopyCommand, true);
            // After each refused copy the clipboard still holds only the module copied first.
            foreach (Guid refused in new[] { scanner, holder })
            {
                Select(refused);
                Commands.Invoke(CopyCommand, true);
                Assert.Equal(new[] { module }, ProjectTree.Clipboard.Select(c => c.ObjectGuid));
            }
            var pasted = new System.Collections.ArrayList { new PastedObject(scanner) };
            // InterceptPasting returns false for a paste list holding the scanner.
            Assert.False(Objects.InterceptPasting(pasted));
        }

        [Fact]
        public void SelectionFollowsBetweenTheTreeAndTheEditors()
        {
            NewProject();
            var network = OpenNetworkEditor();
            var hardware = (HardWareConfigForm)Frame.OpenEditorView(Project.Handle, Find<LoaclBusAccess>().ObjectGuid);
            Frame.ActiveView = Navigator;
            Guid master = AddDevice(Root.ObjectGuid, 64, "0000 0001", "3.5.17.0");
            Guid slave = AddDevice(master, 65, "100000_10F4094000010000", "1.0.0.0");
            Guid holder = AddDevice(Root.ObjectGuid, 40102, "1057 0102", "1.0.0.0");
            Guid module = AddDevice(holder, 40203, "1003", "1.0.0.0");

            Select(slave);
            // Selecting the slave in the tree marks it selected in the EtherCAT master's slave
            // list.
            Assert.True(Mode(Network, DeviceBusType.DBT_ETHERCAT_MASTER).slaveDevices.Single().isSelect);
            Select(module);
            // The expected point is the EX slot whose number matches the single expansion module's
            // slotNum, computed from the form's current Xloction and Yloction; TempPoint must sit
            // at that slot's top-left corner.
            var slot = ((List<ModuleLocation>)Call(hardware, "GetCpuModuleLocations", Get<int>(hardware, "Xloction"), Get<int>(hardware, "Yloction")))
                .Single(l => l.moduleType == ExtendLocationEnum.EX && l.slotNum == ((LoaclBusAccess)Find<LoaclBusAccess>().Object).EXCfgs.moduleCfg.Single().slotNum);
            Assert.Equal(slot.rect.Location, Get<Point>(hardware, "TempPoint"));

            ClickPlc(network);
            // A click on the PLC in the network editor selects the root node in the navigator.
            Assert.Equal(Root.ObjectGuid, Navigator.SelectedSVNodes.Single().ObjectGuid);
        }

        [Fact]
        public void AnActivatedEditorGetsItsClosedCompanionViewsBack()
        {
            NewProject();
            // The project is closed and a new one made, to check the handler is not registered
            // again.
            HostSetup.CloseProject();
            NewProject();
            // After a second project its handler still runs once per view change.
            var handlers = ((EventHandler)typeof(Frame).GetField("ActiveViewChanged", All).GetValue(Frame)).GetInvocationList();
            Assert.Single(handlers, h => h.Method.Name == "ActiveDeviceTreeView");
            var form = OpenNetworkEditor();
            // The companion device tree is closed, then the editor is activated again from the
            // navigator, which must bring back exactly one such view.
            Frame.CloseView(Frame.GetViews().OfType<NetWorkConfigDeviceTree>().Single());
            Frame.ActiveView = Navigator;
            Frame.ActiveView = form;
            Assert.Single(Frame.GetViews().OfType<NetWorkConfigDeviceTree>());
        }

        [Fact]
        public void LoginDisablesTheEditorsToolsAndLogoutEnablesThem()
        {
            NewProject();
            var form = OpenNetworkEditor();
            ClickPlc(form);
            var online = (OnlineManager)SystemInstances.OnlineMgr;
            // Login on the active application disables the update button and the mode check boxes'
            // container; logout enables both again.
            online.Login(Project.ActiveApplication);
            Assert.False(Get<ToolStripButton>(form, "tsbUpdate").Enabled);
            Assert.False(Box(form, "EtherNet/IP master").Parent.Enabled);
            online.Logout(Project.ActiveApplication);
            Assert.True(Get<ToolStripButton>(form, "tsbUpdate").Enabled);
            Assert.True(Box(form, "EtherNet/IP master").Parent.Enabled);
        }

        private static IEnumerable<Control> Nodes(Control control)
        {
            // Pre-order walk over all nested child controls, each before its children; the
            // starting control itself is not yielded.
            foreach (Control c in control.Controls)
                foreach (Control k in new[] { c }.Concat(Nodes(c)))
                    yield return k;
        }
    }
}
