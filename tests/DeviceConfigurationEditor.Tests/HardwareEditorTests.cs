/*
 * Drives the hardware configuration editor (CPU, EtherCAT and CAN frames) as a user would and
 * checks the results in the model and the project tree. User actions are simulated by invoking the
 * form's private event handlers through reflection, with mouse and drag arguments built from slot
 * rectangles. Those rectangles come from the form's own layout methods, called with its current
 * origin fields, so clicks still land correctly after zooming or scrolling. Each test starts from
 * a new project through OpenCpu or OpenEtherCat, and one HardWareConfigForm instance serves every
 * frame. Assertions read the slot lists of LocalBus.EXCfgs or CouplerSlave.moduleConfig and
 * compare them with the children of the matching holder in the project tree.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using _3S.CoDeSys.Core.Views;
using _3S.CoDeSys.Host;
using DeviceConfigurationEditor.AccessObject;
using DeviceConfigurationEditor.Controller;
using DeviceConfigurationEditor.HardworkConfigObject;
using DeviceConfigurationEditor.UI;
using SyviNia;
using Xunit;

namespace DeviceConfigurationEditor.Tests
{
    /// <summary>Issue 7: the hardware (local bus and frame) configuration editor.</summary>
    public class HardwareEditorTests : HostTest
    {
        /// <summary>
        /// Device identifier string that OpenEtherCat passes to AddSlaveDev, together with the name
        /// "coupler", when it creates the EtherCAT coupler; the tests use it verbatim.
        /// </summary>
        private const string Coupler = "100000_10F4093000010000";

        #region helpers
        /// <summary>
        /// Finds a method by name at any visibility and takes the first whose parameter count
        /// equals args.Length, so overloads with the same count are not told apart. Call(f,
        /// "tsbDelete_Click", null, null) passes an array of two nulls, which matches the
        /// two-parameter handler. The result is whatever the method returns, or null for a void
        /// handler.
        /// </summary>
        private static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(o, args);
        }

        /// <summary>
        /// Reads a field, not a property, by name and casts it to T. If the name is wrong, GetField
        /// returns null and GetValue throws, so a renamed control fails the test at this point
        /// rather than at an assertion.
        /// </summary>
        private static T Get<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Walks the tree depth-first and yields each parent before its children, so First(n =&gt;
        /// n.Text == ...) picks the earliest match in that pre-order and never stops at the top
        /// level only.
        /// </summary>
        private static IEnumerable<TreeNode> All(TreeNodeCollection nodes)
        {
            foreach (TreeNode n in nodes)
            {
                yield return n;
                foreach (TreeNode c in All(n.Nodes))
                    yield return c;
            }
        }

        /// <summary>
        /// The cast is valid because every frame object opens the same HardWareConfigForm; the
        /// first test asserts this with Assert.Same.
        /// </summary>
        private HardWareConfigForm Open<T>() { return (HardWareConfigForm)Frame.OpenEditorView(Project.Handle, Find<T>().ObjectGuid); }

        /// <summary>The CPU frame of a new project.</summary>
        private HardWareConfigForm OpenCpu()
        {
            NewProject();
            return Open<LoaclBusAccess>();
        }

        /// <summary>A new project whose EtherCAT port has a coupler (added in the network editor), opened on the EtherCAT frame.</summary>
        private HardWareConfigForm OpenEtherCat()
        {
            NewProject();
            // The coupler is added through the network editor, so afterwards it exists as the
            // first slave device of the first mode of the EtherCAT port, which is where
            // CouplerSlave looks for it.
            var network = (NetWorkConfigForm)Frame.OpenEditorView(Project.Handle, Find<NetworkConfigAccess>().ObjectGuid);
            network.AddSlaveDev(InterfaceType.IT_ETHERCAT, 1, 65, Coupler, "1.0.0.0", "LC3-AP-EC", "coupler");
            return Open<EtherCatAccess>();
        }

        private static TreeView Tree(object view) { return Get<TreeView>(view, "treeView1"); }

        /// <summary>
        /// Single throws if the module tree view is not open or is open more than once, so each
        /// helper that uses it also checks that exactly one is present.
        /// </summary>
        private HardWareConfigDeviceTree ModuleTree { get { return Frame.GetViews().OfType<HardWareConfigDeviceTree>().Single(); } }

        /// <summary>Double-click on a module of the module tree.</summary>
        private void DoubleClickTree(string module)
        {
            TreeNode node = All(Tree(ModuleTree).Nodes).First(n => n.Text == module);
            // A click count of 2 makes the handler treat this as a double-click. No real mouse is
            // involved, so the form's module-tree state is the only input.
            Call(ModuleTree, "treeView1_NodeMouseDoubleClick", Tree(ModuleTree), new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 2, 0, 0));
        }

        private static Panel Panel(HardWareConfigForm f) { return Get<Panel>(f, "panel1"); }

        /// <summary>
        /// Moves 2 pixels in from the top-left corner, so hit tests land inside the rectangle and
        /// not on its edge; for a rectangle at (100, 50) this gives (102, 52).
        /// </summary>
        private static Point Inside(Rectangle r) { return new Point(r.X + 2, r.Y + 2); }

        private static void Click(HardWareConfigForm f, Point p, int clicks = 1)
        {
            // Only MouseDown is raised. Passing clicks = 2 sends a double-click through the same
            // handler, which is how the tests open the insert pop-up and the module editor.
            Call(f, "panel1_MouseDown", Panel(f), new MouseEventArgs(MouseButtons.Left, clicks, p.X, p.Y, 0));
        }

        /// <summary>Presses the mouse in one rectangle and releases it in another.</summary>
        private static void Drag(HardWareConfigForm f, Rectangle from, Rectangle to)
        {
            Click(f, Inside(from));
            // No MouseMove events come between the press and the release, so the move or swap is
            // decided only from the MouseDown point and the MouseUp point.
            Call(f, "panel1_MouseUp", Panel(f), new MouseEventArgs(MouseButtons.Left, 1, Inside(to).X, Inside(to).Y, 0));
        }

        /// <summary>Drops a module of the module tree at a point of the panel.</summary>
        private void DropTreeModule(HardWareConfigForm f, string module, Point p)
        {
            TreeNode node = All(Tree(ModuleTree).Nodes).First(n => n.Text == module);
            // DragEventArgs carries screen coordinates, so the panel point is converted the same
            // way a real drop would report it.
            Point screen = Panel(f).PointToScreen(p);
            Call(f, "panel1_DragDrop_1", Panel(f), new DragEventArgs(new DataObject(node), 0, screen.X, screen.Y, DragDropEffects.Copy, DragDropEffects.Copy));
        }

        /// <summary>The rectangle of a CPU slot (ED -1, BD 0, expansion 1..8) as laid out now.</summary>
        private static Rectangle CpuSlot(HardWareConfigForm f, ExtendLocationEnum kind, int slot = 0)
        {
            // Passes the form's current Xloction and Yloction origin, so the returned rectangles
            // match the layout after any zoom or scroll.
            var slots = (List<ModuleLocation>)Call(f, "GetCpuModuleLocations", Get<int>(f, "Xloction"), Get<int>(f, "Yloction"));
            // The slot number is compared only for EX; ED and BD each have a single slot. Single
            // throws when no slot or more than one slot matches.
            return slots.Single(l => l.moduleType == kind && (kind != ExtendLocationEnum.EX || l.slotNum == slot)).rect;
        }

        private static Rectangle Ex(HardWareConfigForm f, int slot) { return CpuSlot(f, ExtendLocationEnum.EX, slot); }

        private LoaclBusAccess LocalBus { get { return (LoaclBusAccess)Find<LoaclBusAccess>().Object; } }

        private NetworkConfigAccess Network { get { return (NetworkConfigAccess)Find<NetworkConfigAccess>().Object; } }

        /// <summary>
        /// The only EtherCAT port, its first mode, and that mode's first slave device: the coupler
        /// that OpenEtherCat added.
        /// </summary>
        private SlaveDevive CouplerSlave { get { return Network.comDevs.Single(c => c.comType == InterfaceType.IT_ETHERCAT).comModes[0].slaveDevices[0]; } }

        /// <summary>The rectangle of a module slot of the coupler, as laid out now.</summary>
        private Rectangle EcSlot(HardWareConfigForm f, int slot)
        {
            // Asks the form for the coupler's slot layout using the coupler's guid and name; the
            // rectangles are taken as they are laid out at this moment.
            var slots = (List<ModuleLocation>)Call(f, "GetModuleLocations", CouplerSlave.guid, CouplerSlave.salveDeviveName, 0);
            return slots.Single(l => l.slotNum == slot).rect;
        }

        private static Point CouplerHeader(HardWareConfigForm f)
        {
            Rectangle plc = Get<Rectangle>(f, "PlcDevRect");
            // A point 2 pixels to the right of the PLC picture's left edge and 32 below its
            // bottom. The first test shows that this point hits the coupler on the EtherCAT frame
            // and the drive on the CAN frame.
            return new Point(plc.X + 2, plc.Bottom + 32);
        }

        /// <summary>"slot:project name" of the modules of a list, in list order.</summary>
        private string Slots(IEnumerable<ModuleConfig> modules) { return string.Join(",", modules.Select(m => m.slotNum + ":" + Project.GetNode(m.guid).Name)); }

        /// <summary>The names of the object's children in the project tree.</summary>
        private string Children(Guid parent) { return string.Join(",", Project.GetNode(parent).Children.Select(g => Project.GetNode(g).Name)); }

        private string PlcChildren { get { return Children(Root.ObjectGuid); } }
        #endregion

        [Fact]
        public void TheEditorOpensOnEachFrameAndThePortComboSwitchesThem()
        {
            HardWareConfigForm f = OpenEtherCat();
            var network = Frame.GetEditorViews().OfType<NetWorkConfigForm>().Single();
            // Adds a CAN drive, so the CAN frame has a device whose location can be checked once
            // the editor switches to that frame.
            network.AddSlaveDev(InterfaceType.IT_CAN, 1, 18, "1057 1801", "1.0.0.0", "DS5N-20CO", "drive");
            var combo = Get<ToolStripComboBox>(f, "tsbSelect");
            Assert.Equal(InterfaceType.IT_ETHERCAT, Get<InterfaceType>(f, "frameType"));
            string etherCatPort = Network.comDevs.Single(c => c.comType == InterfaceType.IT_ETHERCAT).comName;
            Assert.Equal(etherCatPort, combo.SelectedItem);
            // GetPointLocationInfo returns a LocationInfo whose guid names the device that was hit
            // and whose frameEnum names the kind of area, here the header and an IO slot.
            var hit = (LocationInfo)Call(f, "GetPointLocationInfo", CouplerHeader(f), false);
            Assert.Equal(CouplerSlave.guid, hit.guid);
            Assert.Equal(FrameLocationEnum.IO, ((LocationInfo)Call(f, "GetPointLocationInfo", Inside(EcSlot(f, 16)), false)).frameEnum);
            f.UpdateHardWareConfigForm();

            // Opening a different frame returns the same form instance and only changes its
            // frameType.
            Assert.Same(f, Open<CanOpenAccess>());
            Assert.Equal(InterfaceType.IT_CAN, Get<InterfaceType>(f, "frameType"));
            var drive = Network.comDevs.Single(c => c.comType == InterfaceType.IT_CAN).comModes[0].slaveDevices.Single();
            Assert.Equal(drive.guid, ((LocationInfo)Call(f, "GetCanLocationInfo", CouplerHeader(f))).guid);
            // The drive's picture is narrower than the PLC's: beside it nothing is hit.
            Rectangle plc = Get<Rectangle>(f, "PlcDevRect");
            Assert.Null(Call(f, "GetCanLocationInfo", new Point(plc.Right - 5, plc.Bottom + 32)));
            f.UpdateHardWareConfigForm();

            Assert.Same(f, Open<LoaclBusAccess>());
            Assert.Equal(InterfaceType.IT_NULL, Get<InterfaceType>(f, "frameType"));
            // The CPU frame is the last entry of the port combo, after the communication ports.
            Assert.Equal(combo.Items[combo.Items.Count - 1], combo.SelectedItem);
            // ED on the left, BD in the middle, the expansion slots on the right.
            Assert.True(CpuSlot(f, ExtendLocationEnum.ED).X < CpuSlot(f, ExtendLocationEnum.BD).X);
            Assert.True(CpuSlot(f, ExtendLocationEnum.BD).X < Ex(f, 1).X && Ex(f, 1).X < Ex(f, 8).X);
            f.UpdateHardWareConfigForm();
            Assert.Contains(Frame.GetViews(), v => v is HardWareConfigDeviceTree);
            Assert.Contains(Frame.GetViews(), v => v is HardWareConfigOutPutForm);

            // Selecting a port in the combo switches the frame just as opening that frame's object
            // does.
            combo.SelectedItem = etherCatPort;
            Assert.Equal(InterfaceType.IT_ETHERCAT, Get<InterfaceType>(f, "frameType"));
            Assert.Equal(1, Get<int>(f, "ComPort"));
        }

        [Fact]
        public void TheModuleTreeListsTheModulesOfTheFrame()
        {
            HardWareConfigForm f = OpenEtherCat();
            // Only tags whose isDeviceNode is set count, so group and version nodes are left out;
            // each entry reads "name:slot kind".
            Func<string> modules = () => string.Join(",", All(Tree(ModuleTree).Nodes).Select(n => n.Tag).OfType<HWNodeTag>()
                .Where(t => t.isDeviceNode).Select(t => t.NodeName + ":" + t.moduleType));
            Assert.Equal("PTR-EC16X:EX,PTR-EC16YT:EX", modules());
            Open<LoaclBusAccess>();
            Assert.Equal("PTR-2RS-BD:BD,PTR-COM-ED:ED,PTR-E16X:EX,PTR-E16YT:EX,PTR-E4AD:EX", modules());
            // Constructing a tag with these arguments must report IsVersionNode.
            Assert.True(new HWNodeTag(IoModuleType.None, true, "1", 1, "1.0.0.0", ExtendLocationEnum.EX, "n", "d", true).IsVersionNode);
        }

        [Fact]
        public void AModuleIsAddedFromTheTreeByDragAndFromTheInsertPopUp()
        {
            HardWareConfigForm f = OpenCpu();
            // A double-click puts the module in the first free expansion slot, slot 1 here, and
            // creates the Right_Expansion_Module holder under the PLC.
            DoubleClickTree("PTR-E16X");
            Assert.Equal("Application,Network Configuration,Right_Expansion_Module", PlcChildren);
            Assert.Equal("Right_Expansion_Module", Project.GetNode(LocalBus.EXCfgs.guid).Name);
            Assert.False(CommonClass.AddingDeviceObject);

            // Dropping the module on slot 4 places it there and leaves slots 2 and 3 empty.
            DropTreeModule(f, "PTR-E16YT", Inside(Ex(f, 4)));
            Point cursor = Panel(f).PointToScreen(Inside(Ex(f, 2)));
            // The pop-up opens at the cursor position, so the cursor is set first; the assertion
            // on popup.Location depends on this.
            Cursor.Position = cursor;
            Click(f, Inside(Ex(f, 2)), 2);
            InsertModuleForm popup = Application.OpenForms.OfType<InsertModuleForm>().Single();
            Assert.Equal(cursor, popup.Location);
            TreeNode leaf = All(Tree(popup).Nodes).First(n => n.Text == "PTR-E4AD");
            // A single click on a leaf of the pop-up inserts that module into the double-clicked
            // slot 2 and closes the pop-up.
            Call(popup, "treeView1_NodeMouseClick", Tree(popup), new TreeNodeMouseClickEventArgs(leaf, MouseButtons.Left, 1, 0, 0));

            // The list stays sorted by slot number even though slot 4 was filled before slot 2,
            // and the project children follow the same order.
            Assert.Equal("1:PTR-E16X,2:PTR-E4AD,4:PTR-E16YT", Slots(LocalBus.EXCfgs.moduleCfg));
            Assert.Equal("PTR-E16X,PTR-E4AD,PTR-E16YT", Children(LocalBus.EXCfgs.guid));
            Assert.Equal("Application,Network Configuration,Right_Expansion_Module", PlcChildren);
            // The add-in-progress flag is cleared again after each add, whatever path was used for
            // it.
            Assert.False(CommonClass.AddingDeviceObject);
            Assert.Empty(Application.OpenForms.OfType<InsertModuleForm>());
            // The closed pop-up no longer listens to the device repository.
            Assert.DoesNotContain(popup, Get<Delegate>(CommonClass.DeviceRepos, "DescriptionUninstalled").GetInvocationList().Select(d => d.Target));
        }

        [Fact]
        public void BdAndEdBoardsAddAndRemoveTheirSerialPorts()
        {
            HardWareConfigForm f = OpenCpu();
            // Each board gets its own holder under the PLC, in the order the boards were added: BD
            // in the middle, ED on the left.
            DoubleClickTree("PTR-2RS-BD");
            DoubleClickTree("PTR-COM-ED");
            Assert.Equal("Application,Network Configuration,Middle_Expansion_Module,Left_Expansion_Module", PlcChildren);
            Func<string> serialPorts = () => string.Join(",", Network.comDevs.Where(c => c.comType == InterfaceType.IT_COM).Select(c => c.comPort));
            // The two boards together add serial ports, giving ports 1 to 4.
            Assert.Equal("1,2,3,4", serialPorts());

            Click(f, Inside(CpuSlot(f, ExtendLocationEnum.ED)));
            Call(f, "tsbDelete_Click", null, null);
            // Deleting the ED board removes port 3 alone and keeps 1, 2 and 4 as they were.
            Assert.Equal("1,2,4", serialPorts());
            Assert.Equal("Application,Network Configuration,Middle_Expansion_Module", PlcChildren);
        }

        [Fact]
        public void DraggingAModuleMovesItOrSwapsItInTheListAndTheProjectTree()
        {
            HardWareConfigForm f = OpenCpu();
            DoubleClickTree("PTR-E16X");
            DoubleClickTree("PTR-E16YT");
            // Dragging onto an empty slot moves the module: E16X goes from slot 1 to slot 5 and
            // E16YT stays in slot 2, so the project children reorder to match.
            Drag(f, Ex(f, 1), Ex(f, 5));
            Assert.Equal("2:PTR-E16YT,5:PTR-E16X", Slots(LocalBus.EXCfgs.moduleCfg));
            Assert.Equal("PTR-E16YT,PTR-E16X", Children(LocalBus.EXCfgs.guid));

            // Dragging onto an occupied slot swaps the two modules: E16YT in slot 2 and E16X in
            // slot 5 trade places.
            Drag(f, Ex(f, 2), Ex(f, 5));
            Assert.Equal("2:PTR-E16X,5:PTR-E16YT", Slots(LocalBus.EXCfgs.moduleCfg));
            Assert.Equal("PTR-E16X,PTR-E16YT", Children(LocalBus.EXCfgs.guid));
        }

        [Fact]
        public void DeletingTheLastModuleOfAGroupRemovesItsHolder()
        {
            HardWareConfigForm f = OpenCpu();
            DoubleClickTree("PTR-E16X");
            DoubleClickTree("PTR-E16YT");
            Click(f, Inside(Ex(f, 1)));
            // The toolbar delete removes the module selected by the preceding click.
            Call(f, "tsbDelete_Click", null, null);
            Assert.Equal("2:PTR-E16YT", Slots(LocalBus.EXCfgs.moduleCfg));
            Assert.Equal("PTR-E16YT", Children(LocalBus.EXCfgs.guid));

            Click(f, Inside(Ex(f, 2)));
            // The Delete key in KeyUp does the same as the toolbar button.
            Call(f, "HardWareConfigForm_KeyUp", f, new KeyEventArgs(Keys.Delete));
            Assert.Empty(LocalBus.EXCfgs.moduleCfg);
            // Once the last module is removed, the holder object is deleted from the project and
            // its guid is reset to Guid.Empty.
            Assert.Equal(Guid.Empty, LocalBus.EXCfgs.guid);
            Assert.Equal("Application,Network Configuration", PlcChildren);
        }

        [Fact]
        public void AModuleIsCopiedAndPastedIntoTheSelectedSlot()
        {
            HardWareConfigForm f = OpenEtherCat();
            // Selecting the coupler header first makes the next double-click in the module tree
            // add to the coupler.
            Click(f, CouplerHeader(f));
            DoubleClickTree("PTR-EC16YT");
            Click(f, Inside(EcSlot(f, 1)));
            Call(f, "tsbCopy_Click", null, null);
            Click(f, Inside(EcSlot(f, 3)));
            Call(f, "tsbPaste_Click", null, null);
            // The pasted copy goes into the selected slot 3 under a new name with an _1 suffix, so
            // project names stay unique.
            Assert.Equal("1:PTR-EC16YT,3:PTR-EC16YT_1", Slots(CouplerSlave.moduleConfig));
            Assert.Equal("PTR-EC16YT,PTR-EC16YT_1", Children(CouplerSlave.guid));
        }

        [Fact]
        public void UndoAndRedoReplayAddsAndSwaps()
        {
            HardWareConfigForm f = OpenCpu();
            DoubleClickTree("PTR-E16X");
            DoubleClickTree("PTR-E16YT");
            // History here: add E16X, add E16YT, then swap slots 1 and 2.
            Drag(f, Ex(f, 1), Ex(f, 2));
            Assert.Equal("1:PTR-E16YT,2:PTR-E16X", Slots(LocalBus.EXCfgs.moduleCfg));

            // The toolbar undo and the public Revoke share one stack: the first call undoes the
            // swap and the second undoes the add of E16YT.
            Call(f, "tsbRevoke_Click", null, null);
            Assert.Equal("1:PTR-E16X,2:PTR-E16YT", Slots(LocalBus.EXCfgs.moduleCfg));
            Assert.Equal("PTR-E16X,PTR-E16YT", Children(LocalBus.EXCfgs.guid));
            f.Revoke();
            Assert.Equal("1:PTR-E16X", Slots(LocalBus.EXCfgs.moduleCfg));
            Assert.Equal("PTR-E16X", Children(LocalBus.EXCfgs.guid));

            Call(f, "tsbRedo_Click", null, null);
            // Two redos replay the add and then the swap. After that the redo stack is empty, so
            // the redo button is disabled.
            f.Redo();
            Assert.Equal("1:PTR-E16YT,2:PTR-E16X", Slots(LocalBus.EXCfgs.moduleCfg));
            Assert.Equal("PTR-E16YT,PTR-E16X", Children(LocalBus.EXCfgs.guid));
            Assert.False(Get<ToolStripButton>(f, "tsbRedo").Enabled);
        }

        [Fact]
        public void SelectionFollowsMouseKeysGridAndProjectTreeAndDoubleClickOpensTheEditor()
        {
            NavigatorControl navigator = Navigator;
            Frame.AddView(navigator);
            HardWareConfigForm f = OpenCpu();
            DoubleClickTree("PTR-E16X");
            DoubleClickTree("PTR-E16YT");
            // The two modules are read back from the list after both adds, so first is in slot 1
            // and second is in slot 2.
            ModuleConfig first = LocalBus.EXCfgs.moduleCfg[0], second = LocalBus.EXCfgs.moduleCfg[1];
            var grid = Get<DataGridView>(Frame.GetViews().OfType<HardWareConfigOutPutForm>().Single(), "DeviceInfodgv");
            Func<string> selectedRow = () => (string)grid.SelectedRows[0].Cells[1].Value;
            // TempPoint holds the selected point in layout coordinates, so a slot counts as
            // selected when its current rectangle contains that point.
            Func<Rectangle, bool> isSelected = r => r.Contains(Get<Point>(f, "TempPoint"));

            Click(f, Inside(Ex(f, 1)));
            // The grid lists every module of the frame, here two rows, and marks the row of the
            // clicked module.
            Assert.Equal(2, grid.Rows.Count);
            Assert.Equal("PTR-E16X", selectedRow());
            Assert.Equal(first.guid, navigator.SelectedSVNodes.Single().ObjectGuid);

            // The Right arrow key moves the selection to the next slot.
            Call(f, "HardWareConfigForm_KeyUp", f, new KeyEventArgs(Keys.Right));
            Assert.True(isSelected(Ex(f, 2)));
            Assert.Equal("PTR-E16YT", selectedRow());

            // Clicking row 0 of the grid selects the matching module back on the panel.
            Call(Frame.GetViews().OfType<HardWareConfigOutPutForm>().Single(), "DeviceInfodgv_CellClick", grid, new DataGridViewCellEventArgs(0, 0));
            Assert.True(isSelected(Ex(f, 1)));

            navigator.SelectedSVNodes = new[] { Objects.GetStructuredView(Project.Handle, StructuredView.DeviceViewGuid).GetNode(second.guid) };
            Frame.ActiveView = navigator;
            // The navigator's selection handler is static and non-public, so it is looked up and
            // invoked by name; the navigator must be the active view for it to act.
            typeof(CommonClass).Assembly.GetType("DeviceConfigurationEditor.Controller.ConfigTool")
                .GetMethod("DeviceNavigatorSelectChanged").Invoke(null, new object[] { navigator, EventArgs.Empty });
            Assert.True(isSelected(Ex(f, 2)));

            Cursor.Position = Panel(f).PointToScreen(Inside(Ex(f, 1)));
            // A double-click on a module opens that module's own editor, which becomes the active
            // view.
            Click(f, Inside(Ex(f, 1)), 2);
            Assert.Equal(first.guid, ((IEditorView)Frame.ActiveView).Editor.ObjectGuid);
        }

        /// <summary>Edit > Delete on an object selected in the project tree while the editor is the active view.</summary>
        private void DeleteInTheTree(HardWareConfigForm f, Guid objectGuid)
        {
            Frame.AddView(Navigator);
            Navigator.SelectedSVNodes = new[] { Objects.GetStructuredView(Project.Handle, StructuredView.DeviceViewGuid).GetNode(objectGuid) };
            // The editor must be the active view so the command runs while the project-tree
            // selection is set.
            Frame.ActiveView = f;
            ((CommandManager)_3S.CoDeSys.Core.SystemInstances.Engine.CommandManager).ExecuteCommand(new Guid("{c5aaecf0-f55a-4864-871e-4584d1ccc9af}"), new string[0]);
        }

        [Fact]
        public void ClicksAfterAModuleOrThePlcIsDeletedInTheTree()
        {
            HardWareConfigForm f = OpenEtherCat();
            var grid = Get<DataGridView>(Frame.GetViews().OfType<HardWareConfigOutPutForm>().Single(), "DeviceInfodgv");
            Open<LoaclBusAccess>();
            DoubleClickTree("PTR-E16X");
            DoubleClickTree("PTR-E16YT");
            // The module is deleted from the project tree and not from the editor; the editor then
            // has to cope with the missing object.
            DeleteInTheTree(f, LocalBus.EXCfgs.moduleCfg[0].guid);
            Assert.Equal("PTR-E16YT", Children(LocalBus.EXCfgs.guid));
            Click(f, Inside(Ex(f, 2)));
            // After the tree deletion, a click shows only the remaining module in the grid.
            Assert.Equal("PTR-E16YT", string.Join(",", grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value)));

            Open<EtherCatAccess>();
            Click(f, CouplerHeader(f));
            DoubleClickTree("PTR-EC16X");
            DeleteInTheTree(f, CouplerSlave.moduleConfig[0].guid);
            Assert.Equal("", Children(CouplerSlave.guid));
            Click(f, CouplerHeader(f));
            // With its last module gone, a click on the coupler header shows the coupler itself.
            Assert.Equal(Project.GetNode(CouplerSlave.guid).Name, string.Join(",", grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value)));

            // The PLC rectangle is read before the deletion, because the layout can change after
            // the PLC is gone.
            Rectangle plc = Get<Rectangle>(f, "PlcDevRect");
            DeleteInTheTree(f, Root.ObjectGuid);
            // No assertion follows: the test passes as long as a click where the PLC used to be
            // does not throw.
            Click(f, Inside(plc));
        }

        [Fact]
        public void AClickOnThePlcOfTheCanFrameAfterThePlcIsDeleted()
        {
            NewProject();
            var network = (NetWorkConfigForm)Frame.OpenEditorView(Project.Handle, Find<NetworkConfigAccess>().ObjectGuid);
            network.AddSlaveDev(InterfaceType.IT_CAN, 1, 18, "1057 1801", "1.0.0.0", "DS5N-20CO", "drive");
            HardWareConfigForm f = Open<CanOpenAccess>();
            Rectangle plc = Get<Rectangle>(f, "PlcDevRect");
            DeleteInTheTree(f, Root.ObjectGuid);
            // The same check as above for the CAN frame: the click must not throw once the PLC is
            // gone.
            Click(f, Inside(plc));
        }

        [Fact]
        public void ZoomScrollAndUpdateRenumbering()
        {
            // In the shown window, where the panel's scroll bars are laid out; at this size the CPU
            // frame's height fits at 200 %.
            var window = new MainForm { Size = new Size(1600, 1000) };
            window.Show();
            try { ZoomScrollAndUpdateRenumberingInTheWindow(); }
            finally { window.Close(); }
        }

        private void ZoomScrollAndUpdateRenumberingInTheWindow()
        {
            HardWareConfigForm f = OpenCpu();
            DropTreeModule(f, "PTR-E16X", Inside(Ex(f, 3)));
            DropTreeModule(f, "PTR-E16YT", Inside(Ex(f, 6)));

            Call(f, "tsbEnlarge_Click", null, null);
            // One step up from 100 % gives 110.
            Assert.Equal("110", Get<ToolStripComboBox>(f, "toolStripComboBox1").Text);
            // LocalToShow turns a layout rectangle into panel coordinates at the current zoom. The
            // selected point is kept in layout units, so the layout rectangle of slot 6 contains
            // it.
            Rectangle shown = f.LocalToShow(Ex(f, 6));
            Click(f, new Point(shown.X + 3, shown.Y + 3));
            Assert.True(Ex(f, 6).Contains(Get<Point>(f, "TempPoint")));
            for (int i = 0; i < 10; i++)
                Call(f, "tsbNarrow_Click", null, null);
            // Ten steps down stop at 50 %, where the narrow button is disabled.
            Assert.Equal(0.5f, Get<float>(f, "Zoom"));
            Assert.False(Get<ToolStripButton>(f, "tsbNarrow").Enabled);

            int x = CpuSlot(f, ExtendLocationEnum.ED).X;
            Panel(f).HorizontalScroll.Value = 100;
            Call(f, "panel1_Scroll", Panel(f), new ScrollEventArgs(ScrollEventType.ThumbPosition, 0, 100, ScrollOrientation.HorizontalScroll));
            // At 50 % the 100 scrolled pixels are 200 layout units.
            Assert.Equal(x - 200, CpuSlot(f, ExtendLocationEnum.ED).X);

            // Update renumbers the expansion modules without gaps, so slots 3 and 6 become 1 and
            // 2.
            Call(f, "tsbUpdate_Click", null, null);
            Assert.Equal("1:PTR-E16X,2:PTR-E16YT", Slots(LocalBus.EXCfgs.moduleCfg));

            // The CAN frame at 200 %, scrolled to the bottom (Mono reports it as horizontal): the end
            // of the layout meets the panel's bottom and nothing moves sideways.
            var network = (NetWorkConfigForm)Frame.OpenEditorView(Project.Handle, Find<NetworkConfigAccess>().ObjectGuid);
            network.AddSlaveDev(InterfaceType.IT_CAN, 1, 18, "1057 1801", "1.0.0.0", "DS5N-20CO", "drive");
            Open<CanOpenAccess>();
            Get<ToolStripComboBox>(f, "toolStripComboBox1").SelectedItem = "200";
            // The scroll range from the top to the bottom of the layout. At 200 %, scrolling by it
            // moves the layout up by far/2 layout units; for far = 400 that is 200.
            int far = Panel(f).AutoScrollMinSize.Height - Panel(f).ClientSize.Height;
            Panel(f).VerticalScroll.Value = far;
            Call(f, "panel1_Scroll", Panel(f), new ScrollEventArgs(ScrollEventType.ThumbPosition, 0, far, ScrollOrientation.HorizontalScroll));
            // firstpoint is the PLC position before any scrolling. Both offsets are divided by the
            // 200 % zoom to turn panel pixels into layout units.
            Assert.Equal(Get<Point>(f, "firstpoint") + new Size(Panel(f).AutoScrollPosition.X / 2, -far / 2), Get<Rectangle>(f, "PlcDevRect").Location);

            // Back on the CPU frame, whose height fits: a horizontal scroll leaves its Y alone
            // although Mono keeps the hidden vertical bar's old value.
            Get<ToolStripComboBox>(f, "tsbSelect").SelectedItem = "CPU Frame";
            int y = CpuSlot(f, ExtendLocationEnum.ED).Y;
            Panel(f).HorizontalScroll.Value = 20;
            Call(f, "panel1_Scroll", Panel(f), new ScrollEventArgs(ScrollEventType.ThumbPosition, 0, 20, ScrollOrientation.HorizontalScroll));
            Assert.Equal(y, CpuSlot(f, ExtendLocationEnum.ED).Y);
        }

        [Fact]
        public void EditingIsDisabledWhileOnline()
        {
            HardWareConfigForm f = OpenCpu();
            DoubleClickTree("PTR-E16X");
            Click(f, Inside(Ex(f, 1)));
            Call(f, "tsbCopy_Click", null, null);
            var online = (OnlineManager)_3S.CoDeSys.Core.SystemInstances.OnlineMgr;
            // While the application is online, every editing button is disabled and edits are
            // ignored. The try/finally makes sure the session is logged out even when an assertion
            // fails.
            online.Login(Project.ActiveApplication);
            try
            {
                foreach (string button in new[] { "tsbDelete", "tsbCopy", "tsbPaste", "tsbRevoke", "tsbUpdate" })
                    Assert.False(Get<ToolStripButton>(f, button).Enabled, button);
                DoubleClickTree("PTR-E16YT");
                Call(f, "tsbDelete_Click", null, null);
                // Neither the double-click nor the delete changed the list while online.
                Assert.Equal("1:PTR-E16X", Slots(LocalBus.EXCfgs.moduleCfg));
            }
            finally
            {
                online.Logout(Project.ActiveApplication);
            }
            // After logout, editing is enabled again.
            Assert.True(Get<ToolStripButton>(f, "tsbDelete").Enabled);
        }

        [Fact]
        public void EditMenuUndoThenRedoReachTheActiveEditor()
        {
            HardWareConfigForm f = OpenCpu();
            DoubleClickTree("PTR-E16X");
            var commands = (CommandManager)_3S.CoDeSys.Core.SystemInstances.Engine.CommandManager;
            // Edit menu commands act on the active view, so the editor is activated first.
            Frame.ActiveView = f;
            commands.ExecuteCommand(CommandTests.Undo, new string[0]);
            // Undoing the only add also removes the holder it created from the PLC's children.
            Assert.Equal("Application,Network Configuration", PlcChildren);
            Assert.True(commands.GetEnabled(CommandTests.Redo));
            commands.ExecuteCommand(CommandTests.Redo, new string[0]);
            Assert.Equal("PTR-E16X", Children(LocalBus.EXCfgs.guid));
        }

        [Fact]
        public void ExpansionSlotsFillUpToTheCpuCount()
        {
            HardWareConfigForm f = OpenCpu();
            // Nine adds into eight expansion slots: the ninth finds no free slot and adds nothing.
            for (int i = 0; i < 9; i++)
                DoubleClickTree("PTR-E16X");
            Assert.Equal(Enumerable.Range(1, 8), LocalBus.EXCfgs.moduleCfg.Select(m => m.slotNum));
            Call(f, "tsbRevoke_Click", null, null);
            // A single undo leaves 7 modules, so the rejected ninth add left no entry to undo.
            Assert.Equal(7, LocalBus.EXCfgs.moduleCfg.Count);
        }

        [Fact]
        public void CouplerModulesAddedAtTheHeaderKeepSlotOrder()
        {
            HardWareConfigForm f = OpenEtherCat();
            Click(f, CouplerHeader(f));
            DoubleClickTree("PTR-EC16X");
            Click(f, CouplerHeader(f));
            DoubleClickTree("PTR-EC16YT");
            Assert.Equal("PTR-EC16X,PTR-EC16YT", Children(CouplerSlave.guid));
            // Dragging slot 1 to the empty slot 5 frees slot 1.
            Drag(f, EcSlot(f, 1), EcSlot(f, 5));
            Click(f, CouplerHeader(f));
            DoubleClickTree("PTR-EC16X");
            // The new module fills the freed slot 1 and gets an _1 suffix because its name is
            // taken; project children follow slot order.
            Assert.Equal("1:PTR-EC16X_1,2:PTR-EC16YT,5:PTR-EC16X", Slots(CouplerSlave.moduleConfig));
            Assert.Equal("PTR-EC16X_1,PTR-EC16YT,PTR-EC16X", Children(CouplerSlave.guid));
        }

        [Fact]
        public void AddingToAFullCouplerLeavesTheUndoStackAlone()
        {
            HardWareConfigForm f = OpenEtherCat();
            Click(f, CouplerHeader(f));
            for (int i = 0; i < 16; i++)
                DoubleClickTree("PTR-EC16X");
            Click(f, CouplerHeader(f));
            // The coupler already holds 16 modules, so this add is rejected.
            DoubleClickTree("PTR-EC16X");
            Assert.Equal(16, CouplerSlave.moduleConfig.Count);
            // One undo removes the sixteenth add, which shows that the rejected add pushed nothing
            // onto the undo stack.
            f.Revoke();
            Assert.Equal(15, CouplerSlave.moduleConfig.Count);
        }

        [Fact]
        public void UndoAndRedoOfACouplerSwapMoveTheObjectsBack()
        {
            HardWareConfigForm f = OpenEtherCat();
            Click(f, CouplerHeader(f));
            DoubleClickTree("PTR-EC16X");
            DoubleClickTree("PTR-EC16YT");
            Drag(f, EcSlot(f, 1), EcSlot(f, 2));
            Assert.Equal("1:PTR-EC16YT,2:PTR-EC16X", Slots(CouplerSlave.moduleConfig));
            Assert.Equal("PTR-EC16YT,PTR-EC16X", Children(CouplerSlave.guid));
            // Undoing a coupler swap restores both the slot numbers and the order of the project
            // objects, and redo reapplies both.
            f.Revoke();
            Assert.Equal("1:PTR-EC16X,2:PTR-EC16YT", Slots(CouplerSlave.moduleConfig));
            Assert.Equal("PTR-EC16X,PTR-EC16YT", Children(CouplerSlave.guid));
            f.Redo();
            Assert.Equal("1:PTR-EC16YT,2:PTR-EC16X", Slots(CouplerSlave.moduleConfig));
            Assert.Equal("PTR-EC16YT,PTR-EC16X", Children(CouplerSlave.guid));
        }
    }
}
