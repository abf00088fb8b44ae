/*
 * Tests the plug-in's handling of standard commands and its own commands through the host's
 * CommandManager. Each test sets up a project and selects nodes with Select, which makes the
 * navigator the active view. It then checks IsVisible in its context-menu and main-menu forms,
 * GetEnabled, Invoke, or ExecuteCommand with batch arguments. Results are asserted on the project
 * tree, the frame's views, the clipboard or the texts the message service showed. Commands are
 * addressed by the TypeGuid each registers, and expected texts come from the plug-in's resources
 * through Res.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.Host;
using DeviceConfigurationEditor.AccessObject;
using DeviceConfigurationEditor.Controller;
using DeviceConfigurationEditor.HardworkConfigObject;
using DeviceConfigurationEditor.UI;
using Xunit;

namespace DeviceConfigurationEditor.Tests
{
    /// <summary>Issue 10: the plug-in's customizations of the standard commands and its own commands, through the host's command manager.</summary>
    public class CommandTests : HostTest
    {
        /// <summary>
        /// These are the TypeGuids under which the commands are registered with the command
        /// manager. Update matches the TypeGuid on UpdateDeviceStandardCommand.
        /// </summary>
        private static readonly Guid Cut = new Guid("{586fb001-60ca-4dd1-a2f9-f9319ee13c95}");
        private static readonly Guid Copy = new Guid("{e76b8e0b-9247-41e7-93d5-80fe36af9449}");
        private static readonly Guid Paste = new Guid("{73a7678b-2707-44f6-963b-8a4b3c05a331}");
        private static readonly Guid Delete = new Guid("{c5aaecf0-f55a-4864-871e-4584d1ccc9af}");
        private static readonly Guid EditObjectWith = new Guid("{27d7527d-cfe3-485a-83b4-fa64b7b7a29e}");
        private static readonly Guid AddAxis = new Guid("{A9B7850C-B309-4931-838A-BB8C928A2528}");
        private static readonly Guid AddAxisLight = new Guid("{6BACCA9E-B0E1-4D69-934E-6AB2767471FA}");
        private static readonly Guid AddDeviceCmd = new Guid("{b3ffc7be-394a-4e9c-8e85-2fe445849ef6}");
        private static readonly Guid InsertDevice = new Guid("{99c26731-71f6-42cd-8184-434991a5bbc2}");
        /// <summary>
        /// Undo and Redo are internal, so other test classes in this assembly can use them too.
        /// </summary>
        internal static readonly Guid Undo = new Guid("{9eccaf22-3293-4165-943e-88c2c40b4a58}");
        internal static readonly Guid Redo = new Guid("{871b29a1-9e9f-47f9-a5ce-d56c40976743}");
        private static readonly Guid Save = new Guid("{0e1415d3-e28c-46ec-93b1-10a1d470f9df}");
        private static readonly Guid Scan = new Guid("{73b2ca6f-8b4e-45cb-9533-eaa108aaf7f7}");
        private static readonly Guid Update = new Guid("{361c88a2-559e-4893-9fc5-c2fc635dcbc4}");
        private static readonly Guid Collapse = new Guid("{6A353D9E-D726-46A4-B0AA-6A85D65A420A}");
        private static readonly Guid ConfigInfoView = new Guid("{7AFB6D61-C7AC-44BC-8F87-60A8FB81223E}");
        /// <summary>
        /// Id of the installed drive description that several tests add under an EtherCAT master.
        /// </summary>
        private const string Drive = "100000_10F4094000010000";

        /// <summary>
        /// These cast to the host's concrete classes to reach members such as Shown, Login and
        /// Logout.
        /// </summary>
        private static CommandManager Commands { get { return (CommandManager)SystemInstances.Engine.CommandManager; } }
        private static MessageService Messages { get { return (MessageService)SystemInstances.Engine.MessageService; } }
        private static OnlineManager Online { get { return (OnlineManager)SystemInstances.OnlineMgr; } }

        private static string Res(string name)
        {
            // Reads the named property of the plug-in's Res type as a static property, public or
            // not. If the type or the property is missing, the chain ends in a
            // NullReferenceException.
            return (string)typeof(CommonClass).Assembly.GetType("DeviceConfigurationEditor.Util.Res").GetProperty(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null);
        }

        /// <summary>The user selects the object in the project tree (the navigator is the active view).</summary>
        private void Select(Guid objectGuid)
        {
            // The navigator is added and made active before the selection is set, because several
            // command checks here depend on which view is active.
            Frame.AddView(Navigator);
            Frame.ActiveView = Navigator;
            // The node is taken from the device structured view, so only objects in that view can
            // be selected.
            Project.SelectedSVNodes = new ISVNode[] { Objects.GetStructuredView(Project.Handle, StructuredView.DeviceViewGuid).GetNode(objectGuid) };
        }

        private string[] Update5(int type, string id, string version, Guid device)
        {
            // Builds the five batch arguments in the order that
            // UpdateDeviceStandardCommand.ExecuteBatch reads them.
            return new[] { Project.Handle.ToString(), type.ToString(), id, version, device.ToString() };
        }

        private IDeviceObject Device(Guid objectGuid) { return (IDeviceObject)Project.GetNode(objectGuid).Object; }

        /// <summary>
        /// Clears the plug-in's static adding flag and logs out, so a test that fails midway does
        /// not leave the next test with Delete hidden or Paste disabled.
        /// </summary>
        public override void Dispose()
        {
            CommonClass.AddingDeviceObject = false;
            if (Project != null)
                Online.Logout(Project.ActiveApplication);
            base.Dispose();
        }

        [Fact]
        public void EditCommandsAreContextMenuOnlyBlockedOnConfigurationNodesAndActInTheEditors()
        {
            NewProject();
            Guid master = AddDevice(Root.ObjectGuid, 64, "0000 0001", "3.5.17.0");
            // On the network configuration node, every edit command is hidden from the context
            // menu.
            Select(Find<NetworkConfigAccess>().ObjectGuid);
            foreach (Guid command in new[] { Cut, Copy, Paste, Delete, EditObjectWith })
                Assert.False(Commands.IsVisible(command, true));
            Select(master);
            // On a device, each edit command shows in the context menu but not in the main menu.
            foreach (Guid command in new[] { Cut, Copy, Paste, Delete, EditObjectWith })
                Assert.True(Commands.IsVisible(command, true) && !Commands.IsVisible(command, false));
            Commands.Invoke(EditObjectWith, true);
            Assert.Contains(Frame.GetViews(), v => v is DeviceEditorView);

            // While the plug-in is adding a device, Delete is hidden even on a device.
            CommonClass.AddingDeviceObject = true;
            Assert.False(Commands.IsVisible(Delete, true));
            CommonClass.AddingDeviceObject = false;
            Guid holder = AddDevice(Root.ObjectGuid, 40102, "1057 0102", "1.0.0.0");
            Select(AddDevice(holder, 40203, "1003", "1.0.0.0"));
            Commands.Invoke(Copy, true);
            // Paste is enabled after Copy but disabled while the application is logged in.
            Assert.True(Commands.GetEnabled(Paste));
            Online.Login(Project.ActiveApplication);
            Assert.False(Commands.GetEnabled(Paste));
            Online.Logout(Project.ActiveApplication);
            // With the network editor active, Copy is the editor's and the tree's clipboard stays.
            ProjectTree.Clipboard.Clear();
            Frame.OpenEditorView(Project.Handle, Find<NetworkConfigAccess>().ObjectGuid);
            // This is the batch form with no arguments, run while the network editor is the active
            // view.
            Commands.ExecuteCommand(Copy, new string[0]);
            Assert.Empty(ProjectTree.Clipboard);
        }

        [Fact]
        public void AddAxisCommandsHideAtTheEtherCatAxisLimit()
        {
            NewProject();
            Guid master = AddDevice(Root.ObjectGuid, 64, "0000 0001", "3.5.17.0");
            Guid drive = AddDevice(master, 65, Drive, "1.0.0.0");
            Select(drive);
            Assert.True(Commands.IsVisible(AddAxis, true) && Commands.IsVisible(AddAxisLight, true));
            // Eight invocations give the drive eight axis children. At that count, both add-axis
            // commands hide.
            for (int i = 0; i < 8; i++)
                Commands.Invoke(AddAxis, true);
            Assert.Equal(8, Project.GetNode(drive).Children.Count);
            Assert.False(Commands.IsVisible(AddAxis, true) || Commands.IsVisible(AddAxisLight, true));
        }

        [Fact]
        public void AddDeviceOnTheMakersPlcOnlyWhereAllowedAndTheBatchFormRefuses()
        {
            NewProject();
            Guid master = AddDevice(Root.ObjectGuid, 64, "0000 0001", "3.5.17.0");
            Select(master);
            Assert.True(Commands.IsVisible(AddDeviceCmd, true));
            Select(Root.ObjectGuid);
            // On the root PLC the command is hidden. Running its batch form anyway adds nothing
            // and shows the UnsupportToInsertInDeviceTree text.
            Assert.False(Commands.IsVisible(AddDeviceCmd, true));
            int children = Root.Children.Count;
            Commands.ExecuteCommand(AddDeviceCmd, new[] { Project.Handle.ToString(), "64", "0000 0001", "3.5.17.0", "" });
            Assert.Equal(children, Root.Children.Count);
            Assert.Equal(Res("UnsupportToInsertInDeviceTree"), Messages.Shown.Last());
        }

        [Fact]
        public void InsertDeviceHiddenOnDevicesDisabledOnlineAndInertInTheNavigatorOnTheMakersPlc()
        {
            NewProject();
            Guid master = AddDevice(Root.ObjectGuid, 64, "0000 0001", "3.5.17.0");
            Select(master);
            // Hidden on a device, but visible and enabled on the application until the application
            // is logged in.
            Assert.False(Commands.IsVisible(InsertDevice, true));
            Select(Project.ActiveApplication);
            Assert.True(Commands.IsVisible(InsertDevice, true) && Commands.GetEnabled(InsertDevice));
            Online.Login(Project.ActiveApplication);
            Assert.False(Commands.GetEnabled(InsertDevice));
            Online.Logout(Project.ActiveApplication);
            int children = Root.Children.Count;
            // Executed in batch form on the maker's PLC, it adds nothing.
            Commands.ExecuteCommand(InsertDevice, new[] { Project.Handle.ToString(), "64", "0000 0001", "3.5.17.0", "" });
            Assert.Equal(children, Root.Children.Count);
            // Another maker's PLC: the device is inserted before the selection.
            Objects.CloseProject(Project.Handle);
            NewProject(OtherPlc);
            Select(Project.ActiveApplication);
            Commands.ExecuteCommand(InsertDevice, new[] { Project.Handle.ToString(), "64", "0000 0001", "3.5.17.0", "" });
            // On another maker's PLC the application's index grows by one, so the new device took
            // index 0, before the selection.
            Assert.Equal(0, Project.GetNode(Project.ActiveApplication).Index - 1);
        }

        [Fact]
        public void UndoAndRedoGoToTheActiveEditorOtherwiseToTheHost()
        {
            NewProject();
            Frame.OpenEditorView(Project.Handle, Find<NetworkConfigAccess>().ObjectGuid);
            Select(Root.ObjectGuid);
            Guid master = AddDevice(Root.ObjectGuid, 64, "0000 0001", "3.5.17.0");
            Frame.OpenEditorView(Project.Handle, Find<LoaclBusAccess>().ObjectGuid);
            // Opening the local-bus object makes HardWareConfigForm the active view. Undo then
            // goes to that editor and leaves the master in place.
            Assert.IsType<HardWareConfigForm>(Frame.ActiveView);
            Commands.ExecuteCommand(Undo, new string[0]);
            Assert.NotNull(Project.GetNode(master));
            Frame.ActiveView = Navigator;
            // With the navigator active, Undo goes to the host and removes the master, and Redo
            // brings it back with the same Guid.
            Commands.ExecuteCommand(Undo, new string[0]);
            Assert.Null(Project.GetNode(master));
            Commands.ExecuteCommand(Redo, new string[0]);
            Assert.NotNull(Project.GetNode(master));
            // After the redo, the EtherCAT master mode in the network configuration again holds
            // the master's Guid, so the plug-in's network data follows the host's redo.
            Assert.Equal(master, ((NetworkConfigAccess)Find<NetworkConfigAccess>().Object).comDevs.SelectMany(c => c.comModes).First(m => m.bustype == SyviNia.DeviceBusType.DBT_ETHERCAT_MASTER && m.isMaster).guid);
        }

        /// <summary>The host's File Save, noting the plug-in's save flag while it runs.</summary>
        private class SaveProbe : _3S.CoDeSys.Host.FileSaveCommand
        {
            public bool SavedInSaveMode;
            public override void ExecuteBatch(string[] arguments)
            {
                // Read before calling the base, that is, while the plug-in's save handling is
                // under way.
                SavedInSaveMode = CommonClass.IsBuildAndSaveMode;
                base.ExecuteBatch(arguments);
            }
        }

        [Fact]
        public void SaveSetsTheBuildAndSaveModeAroundTheHostsSave()
        {
            NewProject();
            string path = Path.Combine(Path.GetTempPath(), "CommandTests-save.xml");
            var probe = new SaveProbe();
            // The probe takes the place of the registered File Save. A fresh FileSaveCommand is
            // added in finally, so later tests use a save without the probe.
            Commands.AddCommand(probe);
            try
            {
                Commands.ExecuteCommand(Save, new[] { path });
            }
            finally { Commands.AddCommand(new _3S.CoDeSys.Host.FileSaveCommand()); }
            // The flag must be set during the save and cleared afterwards, and the file must have
            // been written.
            Assert.True(probe.SavedInSaveMode && !CommonClass.IsBuildAndSaveMode && File.Exists(path));
        }

        [Fact]
        public void ScanGivesEveryNewDriveOneDs402AxisAndScannedOrPastedDevicesUniqueNames()
        {
            NewProject();
            Guid master = AddDevice(Root.ObjectGuid, 64, "0000 0001", "3.5.17.0");
            Select(master);
            Commands.Invoke(Scan, true);
            Commands.Invoke(Scan, true);
            Guid[] slaves = Project.GetNode(master).Children.ToArray();
            // Two scans leave three slaves whose names are distinct even ignoring case. The first
            // two get one child of type 1027 each, and the third gets none.
            Assert.Equal(3, slaves.Select(s => Project.GetNode(s).Name).Distinct(StringComparer.OrdinalIgnoreCase).Count());
            Assert.All(slaves.Take(2), s => Assert.Equal(1027, Device(Project.GetNode(s).Children.Single()).DeviceIdentification.Type));
            Assert.Empty(Project.GetNode(slaves[2]).Children);
            Select(slaves[0]);
            Commands.Invoke(Copy, true);
            Select(master);
            Commands.Invoke(Paste, true);
            // Pasting a copy of the first slave under the master adds a fourth slave whose name
            // differs from the other three.
            Assert.Equal(4, Project.GetNode(master).Children.Select(s => Project.GetNode(s).Name).Distinct(StringComparer.OrdinalIgnoreCase).Count());
        }

        [Fact]
        public void UpdateDeviceRefusesAnotherMakerOrTypeAndChecksThePlcSwitch()
        {
            NewProject();
            Guid master = AddDevice(Root.ObjectGuid, 64, "0000 0001", "3.5.17.0");
            Guid drive = AddDevice(master, 65, Drive, "1.0.0.0");
            Select(drive);
            // Another maker's id is refused with that resource text, and a different type (18)
            // with the type text. In both cases the drive keeps its id.
            Commands.ExecuteCommand(Update, Update5(65, "2A3_0000101000010000", "1.2.0.0", drive));
            Assert.StartsWith(Res("TheDeviceManufacturerIsDifferentAndCannotUpdateTheDevice"), Messages.Shown.Last());
            Commands.ExecuteCommand(Update, Update5(18, "1057 1801", "1.0.0.0", drive));
            Assert.StartsWith(Res("TheDeviceTypeIsDifferentAndCannotBeUpdated"), Messages.Shown.Last());
            Assert.Equal(Drive, Device(drive).DeviceIdentification.Id);

            // The SoftMotion master upgrade sets the sync offset and frames at task start.
            Select(master);
            // Updating the master to id 0000 1002 keeps the object and writes values to two
            // parameters of the connector at index 1, which are compared as strings.
            Commands.ExecuteCommand(Update, Update5(64, "0000 1002", "3.5.17.0", master));
            IDeviceObject upgraded = Device(master);
            Assert.Equal("0000 1002", upgraded.DeviceIdentification.Id);
            Assert.Equal("30", upgraded.Connectors[1].HostParameterSet.GetParameter(0x30025600).Value);
            Assert.Equal("TRUE", upgraded.Connectors[1].HostParameterSet.GetParameter(0x30025400).Value);

            // The PLC, twice: the second update finds the frame nodes in place and keeps the EtherCAT master port linked.
            for (int i = 0; i < 2; i++)
            {
                Select(Root.ObjectGuid);
                Commands.ExecuteCommand(Update, Update5(MakersPlc.Type, MakersPlc.Id, MakersPlc.Version, Root.ObjectGuid));
            }
            var ports = ((NetworkConfigAccess)Find<NetworkConfigAccess>().Object).comDevs;
            // Single throws on zero or several matches, so after two PLC updates exactly one port
            // has a checked master mode, and it points at the EtherCatAccess object.
            Assert.Equal(Find<EtherCatAccess>().ObjectGuid, ports.Single(c => c.comType == SyviNia.InterfaceType.IT_ETHERCAT && c.comModes.Any(m => m.isChecked && m.isMaster)).frameGuid);

            // The PLC: the configuration tree is rebuilt after the update; more right modules than the PLC takes refuse it.
            Objects.RemoveObject(Project.Handle, Find<NetworkConfigAccess>().ObjectGuid);
            // The network configuration was removed first, so the update has to rebuild it.
            Commands.ExecuteCommand(Update, Update5(MakersPlc.Type, MakersPlc.Id, MakersPlc.Version, Root.ObjectGuid));
            Assert.NotNull(Find<NetworkConfigAccess>());
            Guid holder = AddDevice(Root.ObjectGuid, 40102, "1057 0102", "1.0.0.0");
            for (int i = 0; i < 9; i++)
                AddDevice(holder, 40203, "1003", "1.0.0.0");
            // The message count is taken before the update, so only the texts the update showed
            // are searched. Nine right modules are one over the limit of eight.
            int shown = Messages.Shown.Count;
            Select(Root.ObjectGuid);
            Commands.ExecuteCommand(Update, Update5(MakersPlc.Type, MakersPlc.Id, MakersPlc.Version, Root.ObjectGuid));
            Assert.Contains(Messages.Shown.Skip(shown), m => m.StartsWith(Res("TheMaximumSupportedNumberOfRightExtensionsIs")));
        }

        [Fact]
        public void UpdateDeviceShowsAFailedUpdateAndAMissingPlc()
        {
            NewProject();
            // The host's update fails (the object is no device): the failure is shown and the tree is not rebuilt.
            Objects.RemoveObject(Project.Handle, Find<NetworkConfigAccess>().ObjectGuid);
            Select(Root.ObjectGuid);
            // The Guid given is the application, which is not a device, so the host's ExecuteBatch
            // throws. The text shown contains that Guid, and the network configuration removed
            // beforehand stays missing.
            Commands.ExecuteCommand(Update, Update5(MakersPlc.Type, MakersPlc.Id, MakersPlc.Version, Project.ActiveApplication));
            Assert.Contains(Project.ActiveApplication.ToString(), Messages.Shown.Last());
            Assert.Null(Find<NetworkConfigAccess>());
            // No PLC in the project: the device cannot be found.
            Objects.RemoveObject(Project.Handle, Root.ObjectGuid);
            Project.SelectedSVNodes = new ISVNode[0];
            // With the root removed and nothing selected, an unknown Guid gives the
            // TheDeviceCannotBeFound text.
            Commands.ExecuteCommand(Update, Update5(64, "0000 0001", "3.5.17.0", Guid.NewGuid()));
            Assert.StartsWith(Res("TheDeviceCannotBeFound"), Messages.Shown.Last());
        }

        [Fact]
        public void CollapseApplicationCollapsesTheApplicationAndItsSubtree()
        {
            NewProject();
            // Two nested HostApplicationObjects give the application a subtree two levels deep.
            Guid sub = Objects.AddObject(Project.Handle, Project.ActiveApplication, Guid.NewGuid(), new HostApplicationObject(), "Sub", -1);
            Objects.AddObject(Project.Handle, sub, Guid.NewGuid(), new HostApplicationObject(), "SubSub", -1);
            Select(Project.ActiveApplication);
            TreeView tree = Navigator.Controls.OfType<TreeView>().Single();
            // Reading Handle creates the tree view's native window, so expanding and collapsing
            // act on real nodes.
            Assert.NotEqual(IntPtr.Zero, tree.Handle);
            tree.ExpandAll();
            Assert.True(Commands.IsVisible(Collapse, true) && !Commands.IsVisible(Collapse, false));
            Commands.Invoke(Collapse, true);
            TreeNode application = Nodes(tree.Nodes).Single(n => (Guid)n.Tag == Project.ActiveApplication);
            // The application and every node under it that has children must end up collapsed.
            // Node Tags hold object Guids.
            Assert.True(Nodes(application.Nodes).Concat(new[] { application }).Where(n => n.Nodes.Count > 0).All(n => !n.IsExpanded));
        }

        [Fact]
        public void DeviceConfigurationInfoViewIsInTheViewMenuAndOpensTheMessageView()
        {
            NewProject();
            // The command is listed in the view category and is visible in the main menu.
            Assert.Contains(ConfigInfoView, Commands.GetCommands(StandardCommands.ViewCategory));
            Assert.True(Commands.IsVisible(ConfigInfoView, false));
            string shown = null;
            EventHandler<MessageViewEventArgs> handler = (sender, e) => shown = e.Category.Text;
            Frame.MessageViewRequested += handler;
            Commands.Invoke(ConfigInfoView, false);
            // The handler is removed right after Invoke so it does not outlive the test. The
            // category text it caught must equal the ConfigureDeviceInformationOutput resource.
            Frame.MessageViewRequested -= handler;
            Assert.Equal(Res("ConfigureDeviceInformationOutput"), shown);
        }

        private static System.Collections.Generic.IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
        {
            // Yields every node depth-first, each parent before its children. The recursion goes
            // as deep as the tree.
            foreach (TreeNode node in nodes)
                foreach (TreeNode n in new[] { node }.Concat(Nodes(node.Nodes)))
                    yield return n;
        }
    }
}
