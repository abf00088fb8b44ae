/*
 * Tests of the network configuration editor that act as the user by calling the form's private
 * handlers by name through reflection, with hand-built event arguments. They then check three
 * places: the editor's NetworkConfigAccess data (ports in comDevs, their comModes and slave
 * lists), the project's object tree, and the two companion views the editor opens, the device
 * library and the output grid. Each test starts with OpenEditor on a new project from HostTest,
 * whose Dispose closes the views and the project afterwards. Screen points are taken from the
 * editor's own rectangles, so clicks land where the form draws.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using _3S.CoDeSys.Core.Views;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.Host;
using DeviceConfigurationEditor.AccessObject;
using DeviceConfigurationEditor.Controller;
using SyviNia;
using Xunit;

namespace DeviceConfigurationEditor.Tests
{
    /// <summary>Issue 6: the network configuration editor, its device library and its output grid.</summary>
    public class NetworkEditorTests : HostTest
    {
        /// <summary>
        /// Handlers, controls and layout fields of the forms are private, so every reflective
        /// lookup here includes non-public and static members.
        /// </summary>
        private const BindingFlags AnyMember = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>
        /// Looks the field up on the runtime type and casts the boxed value, which also unboxes
        /// value fields such as Rectangle or float. A wrong name makes GetField return null and the
        /// call throw, and a private field declared in a base class is not found this way.
        /// </summary>
        private static T Field<T>(object o, string name) { return (T)o.GetType().GetField(name, AnyMember).GetValue(o); }

        /// <summary>Calls a handler or method of the object that the user's action calls.</summary>
        private static object Call(object o, string name, params object[] args) { return o.GetType().GetMethod(name, AnyMember).Invoke(o, args); }

        /// <summary>A new project with the maker's PLC, and "Network Configuration" opened as the user's double-click does.</summary>
        private NetWorkConfigForm OpenEditor()
        {
            // The default PLC is MakersPlc, whose ports are the ones the tests below expect.
            NewProject();
            // The editor is opened on the project's first NetworkConfigAccess object. The cast
            // assumes the frame returns the form itself as the view.
            return (NetWorkConfigForm)Frame.OpenEditorView(Project.Handle, Find<NetworkConfigAccess>().ObjectGuid);
        }

        /// <summary>
        /// Reads the same object the editor was opened on, so the asserts see the port and slave
        /// data the form draws from.
        /// </summary>
        private static NetworkConfigAccess Config(NetWorkConfigForm form) { return (NetworkConfigAccess)form.GetObjectToRead().Object; }

        /// <summary>
        /// Single doubles as an assertion: it throws unless exactly one port entry has that type
        /// and port number.
        /// </summary>
        private static ComDevice Port(NetWorkConfigForm form, InterfaceType type, int port) { return Config(form).comDevs.Single(c => c.comType == type && c.comPort == port); }

        /// <summary>
        /// Only the first mode's slave list is read. The array is a snapshot taken at call time, so
        /// tests call Slaves again to see later additions or removals.
        /// </summary>
        private static SlaveDevive[] Slaves(NetWorkConfigForm form, InterfaceType type, int port) { return Port(form, type, port).comModes[0].slaveDevices.ToArray(); }

        /// <summary>
        /// Single throws unless exactly one library view is open in the frame.
        /// </summary>
        private static NetWorkConfigDeviceTree Library { get { return Frame.GetViews().OfType<NetWorkConfigDeviceTree>().Single(); } }

        /// <summary>
        /// Single throws unless exactly one output grid is open.
        /// </summary>
        private static HardWareConfigOutPutForm OutputGrid { get { return Frame.GetViews().OfType<HardWareConfigOutPutForm>().Single(); } }

        /// <summary>
        /// Depth-first, pre-order search that returns the first node matching the text, the port
        /// number and a device tag. Category nodes with the same text are skipped because their tag
        /// is not a device node. It returns null when nothing matches.
        /// </summary>
        private static TreeNode DeviceNode(TreeNodeCollection nodes, string text, int port)
        {
            foreach (TreeNode node in nodes)
            {
                var tag = node.Tag as NWNodeTag;
                if (node.Text == text && tag != null && tag.isDeviceNode && tag.PortNum == port)
                    return node;
                TreeNode found = DeviceNode(node.Nodes, text, port);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>Double-clicks the device of that port in the library.</summary>
        private static void AddFromLibrary(string device, int port)
        {
            // The library's tree control is found by its field name, and the node is searched
            // across all its categories.
            TreeNode node = DeviceNode(Field<TreeView>(Library, "treeView1").Nodes, device, port);
            // Passes Clicks = 2 with a null sender, which is how the handler receives a user
            // double-click here.
            Call(Library, "treeView1_NodeMouseDoubleClick", null, new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 2, 0, 0));
        }

        private static void MouseDown(NetWorkConfigForm form, Point point, int clicks = 1)
        {
            // One click goes to the mouse-down handler and any other count to the double-click
            // handler. A real double-click selects first, which is why the tests call this once
            // and then again with 2.
            Call(form, clicks == 1 ? "panel1_MouseDown" : "panel1_MouseDoubleClick", null, new MouseEventArgs(MouseButtons.Left, clicks, point.X, point.Y, 0));
        }

        /// <summary>
        /// Offsets 10,10 into the PLC picture. That picture is 100 by 120 at the default zoom, so
        /// the point stays inside it.
        /// </summary>
        private static Point PlcPoint(NetWorkConfigForm form) { return Field<Rectangle>(form, "PlcDevRect").Location + new Size(10, 10); }

        /// <summary>A point inside the slave's picture, where the editor draws it.</summary>
        private static Point SlavePoint(NetWorkConfigForm form, ComDevice port, SlaveDevive slave)
        {
            // Slave rectangles are computed relative to the PLC rectangle, so the current PLC
            // position is read first.
            Rectangle plc = Field<Rectangle>(form, "PlcDevRect");
            // The overload is chosen by its exact parameter list, including a ref int, so a change
            // to that signature makes the lookup return null.
            MethodInfo getRectangle = typeof(NetWorkConfigForm).GetMethod("GetRectangle", AnyMember, null,
                new[] { typeof(Rectangle), typeof(ComDevice), typeof(SlaveDevive), typeof(int).MakeByRefType() }, null);
            // plc.Right is the ref argument's starting value. Any value the method writes back
            // stays in the argument array and is ignored.
            var rect = (Rectangle)getRectangle.Invoke(form, new object[] { plc, port, slave, plc.Right });
            // Offsets 5,5 into the slave's rectangle so the click hits the picture itself rather
            // than its edge.
            return rect.Location + new Size(5, 5);
        }

        /// <summary>
        /// Keys are delivered through the form's key-up handler.
        /// </summary>
        private static void Key(NetWorkConfigForm form, Keys key) { Call(form, "NetWorkConfigForm_KeyUp", null, new KeyEventArgs(key)); }

        /// <summary>A click on the tool-strip button with this click handler.</summary>
        private static void Tool(NetWorkConfigForm form, string handler) { Call(form, handler, null, EventArgs.Empty); }

        /// <summary>The check box of the mode panel, which a click on the PLC opens.</summary>
        internal static CheckBox ModeBox(NetWorkConfigForm form, string port, string mode)
        {
            // The mode panel is a child control of panel1 named "selectUserCtrl1". It exists only
            // after a click on the PLC.
            Control panel = Field<Panel>(form, "panel1").Controls["selectUserCtrl1"];
            if (panel == null)
            {
                // Opens the panel the way the user does. Later calls find it already open and
                // reuse it.
                MouseDown(form, PlcPoint(form));
                panel = Field<Panel>(form, "panel1").Controls["selectUserCtrl1"];
            }
            // The result is null when no box has that text, so a test that sets Checked on it
            // would throw.
            return FindBox(panel, port, mode);
        }

        /// <summary>
        /// Depth-first search over all nested controls for a check box whose text is the mode name.
        /// </summary>
        private static CheckBox FindBox(Control parent, string port, string mode)
        {
            foreach (Control control in parent.Controls)
            {
                var box = control as CheckBox;
                // A null port matches a box under any parent. The tests use this for the
                // multifunction port's "EtherCAT" and "EtherNet" choices, which have no port
                // group.
                if (box != null && box.Text == mode && (port == null || box.Parent.Text == port))
                    return box;
                // Boxes sit inside group controls, so the search recurses into each child control.
                CheckBox found = FindBox(control, port, mode);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Returns the first direct child with that device type, or null. A child that is not a
        /// device gives a null type through ?., which never equals the number.
        /// </summary>
        private ObjectNode Child(Guid parent, int deviceType)
        {
            return Project.GetNode(parent).Children.Select(g => Project.GetNode(g)).FirstOrDefault(n => (n.Object as IDeviceObject)?.DeviceIdentification.Type == deviceType);
        }

        /// <summary>
        /// The PLC is taken to be the project's first root object.
        /// </summary>
        private Guid PlcGuid { get { return Root.ObjectGuid; } }

        /// <summary>
        /// Reads the station number the editor assigns to the device through CommonClass.
        /// </summary>
        private int StationOf(Guid device) { return CommonClass.GetMouBusStationId((IDeviceObject)Project.GetNode(device).Object); }

        [Fact]
        public void OpeningTheEditorDrawsThePlcItsPortsAndTheirDevices()
        {
            // Opening the editor also opens the library and the output grid, one of each.
            NetWorkConfigForm form = OpenEditor();
            Assert.Single(Frame.GetViews().OfType<NetWorkConfigDeviceTree>());
            Assert.Single(Frame.GetViews().OfType<HardWareConfigOutPutForm>());
            // The PLC's 200 x 240 picture at half size.
            Assert.Equal(new Rectangle(150, 50, 100, 120), Field<Rectangle>(form, "PlcDevRect"));
            // Its ports without the ED/BD serial ports, and the multifunction port as Ethernet only.
            Assert.Equal(new[] { "IT_COM1", "IT_COM2", "IT_CAN1", "IT_ETHERNET1", "IT_ETHERNET2", "IT_ETHERCAT1", "IT_ETHERNETIP1" },
                Config(form).comDevs.Select(c => c.comType.ToString() + c.comPort));

            // The first device added on COM1 gives that port the first row.
            AddFromLibrary("PTR-RTU-IO16", 1);
            ComDevice com1 = Port(form, InterfaceType.IT_COM, 1);
            Assert.Equal(1, com1.order);
            // Redraws after the addition, before the tooltip is looked up at the slave's point.
            form.DrawNetWorkConfigForm();
            Call(form, "UpdateToolTips", SlavePoint(form, com1, com1.comModes[0].slaveDevices[0]));
            // The tooltip holds the name, two "\n\r" breaks, then "station :1", as the first slave
            // on the port.
            Assert.Equal("PTR-RTU-IO16\n\r\n\rstation :1", Field<ToolTip>(form, "toolTip1").GetToolTip(Field<Panel>(form, "panel1")));

            // Opening the same object again returns the open form and does not open a second
            // library.
            Assert.Same(form, Frame.OpenEditorView(Project.Handle, Find<NetworkConfigAccess>().ObjectGuid));
            Assert.Single(Frame.GetViews().OfType<NetWorkConfigDeviceTree>());
        }

        [Fact]
        public void LibraryListsTheInstalledSlavesOfEachPortOfThePlc()
        {
            OpenEditor();
            TreeNodeCollection roots = Field<TreeView>(Library, "treeView1").Nodes;
            // The root nodes are the port categories, in this order, so roots[4] is the serial
            // category.
            Assert.Equal(new[] { "CANOPEN", "ETHERCAT", "ETHERNET", "ETHERNETIP", "Serial port" }, roots.Cast<TreeNode>().Select(n => n.Text));
            // COM1 and COM2; COM3 and COM4 need ED/BD modules on the local bus.
            Assert.Equal(2, roots[4].Nodes.Count);
            // The device node for port 2 is under the serial category, and its tag carries the
            // interface type and the device id.
            TreeNode device = DeviceNode(roots, "PTR-RTU-IO16", 2);
            var tag = (NWNodeTag)device.Tag;
            Assert.Equal(InterfaceType.IT_COM, tag.Type);
            Assert.Equal("1057 9101", tag.DeviceIdentification.Id);
            Assert.NotNull(DeviceNode(roots, "LC3-AP-EC", 1));
            Assert.NotNull(DeviceNode(roots, "PTR-EIP-IO16", 1));
        }

        [Fact]
        public void DragDoubleClickAndTheInsertPopUpAddTheDeviceUnderItsMaster()
        {
            NetWorkConfigForm form = OpenEditor();
            TreeNodeCollection library = Field<TreeView>(Library, "treeView1").Nodes;

            // The dragged data is the library's TreeNode itself, dropped at 300,300 on the panel.
            var drag = new DataObject(DeviceNode(library, "PTR-RTU-IO16", 1));
            Call(form, "panel1_DragDrop", null, new DragEventArgs(drag, 0, 300, 300, DragDropEffects.Copy, DragDropEffects.Copy));
            // The master is found by device type 90 under the PLC's child of type 92, and the
            // slave is that master's only child.
            ObjectNode master = Child(Child(PlcGuid, 92).ObjectGuid, 90);
            ObjectNode slave = Project.GetNode(master.Children.Single());
            Assert.Equal("PTR-RTU-IO16", slave.Name);
            Assert.Equal(1, StationOf(slave.ObjectGuid));
            // The editor's slave entry refers to the same project object through its guid.
            Assert.Equal(slave.ObjectGuid, Slaves(form, InterfaceType.IT_COM, 1).Single().guid);

            AddFromLibrary("PTR-TCP-IO16", 1);
            // A TCP device lands under a type 88 child of the PLC's type 110 child.
            Assert.Equal("PTR-TCP-IO16", Project.GetNode(Child(Child(PlcGuid, 110).ObjectGuid, 88).Children.Single()).Name);

            var menu = new ContextMenuStrip();
            // The click handler receives an item with this text, and the text selects what the
            // pop-up offers.
            ToolStripItem insert = menu.Items.Add("Insert EtherCAT口 Device");
            // The menu is shown over the panel at 300,300 before the item click is raised.
            menu.Show(Field<Panel>(form, "panel1"), new Point(300, 300));
            Call(form, "ContextMenuStrip1_ItemClicked", menu, new ToolStripItemClickedEventArgs(insert));
            menu.Close();
            // The insert pop-up is the form's only owned form.
            Form popup = form.OwnedForms.Single();
            TreeNode device = DeviceNode(Field<TreeView>(popup, "treeView1").Nodes, "LC3-AP-EC", 1);
            // In the pop-up a single click on a device adds it.
            Call(popup, "treeView1_NodeMouseClick", null, new TreeNodeMouseClickEventArgs(device, MouseButtons.Left, 1, 0, 0));
            Assert.Equal("LC3-AP-EC", Project.GetNode(Child(PlcGuid, 64).Children.Single()).Name);
            Assert.NotNull(Find<EtherCatAccess>());
            // After COM1 and ETH1 took rows 1 and 2, the EtherCAT port gets row 3.
            Assert.Equal(3, Port(form, InterfaceType.IT_ETHERCAT, 1).order);
        }

        [Fact]
        public void ModePanelCreatesAndRemovesTheModesDevicesAndSwitchesTheMultifunctionPort()
        {
            NetWorkConfigForm form = OpenEditor();
            string eip = Port(form, InterfaceType.IT_ETHERNETIP, 1).comName;
            // Checking the master mode creates a type 100 device under the EtherNet/IP port
            // object.
            ModeBox(form, eip, "EtherNet/IP master").Checked = true;
            Guid eipPort = Port(form, InterfaceType.IT_ETHERNETIP, 1).guid;
            Assert.NotNull(Child(eipPort, 100));
            ModeBox(form, eip, "EtherNet/IP master").Checked = false;
            // Unchecking the mode removes the port's object itself, not only the master.
            Assert.False(Objects.ExistsObject(Project.Handle, eipPort));

            ModeBox(form, Port(form, InterfaceType.IT_COM, 2).comName, "MODBUS slave (PELTARO)").Checked = true;
            // A slave protocol on COM2 is created directly under the PLC as type 40107.
            Assert.NotNull(Child(PlcGuid, 40107));

            ModeBox(form, Port(form, InterfaceType.IT_ETHERNET, 2).comName, "Modbus TCP master").Checked = true;
            Guid eth2 = Port(form, InterfaceType.IT_ETHERNET, 2).guid;
            // Switching the multifunction port to EtherCAT deletes the ETH2 port object created by
            // the Modbus TCP master.
            ModeBox(form, null, "EtherCAT").Checked = true;
            Assert.False(Objects.ExistsObject(Project.Handle, eth2));
            // The ETH2 entry is replaced by EtherCAT port 2, which is flagged as the multifunction
            // port.
            Assert.True(Port(form, InterfaceType.IT_ETHERCAT, 2).isMultiNetWorkPort);
            Assert.DoesNotContain(Config(form).comDevs, c => c.comType == InterfaceType.IT_ETHERNET && c.comPort == 2);
        }

        [Fact]
        public void SwitchingTheMultifunctionPortBackKeepsTheSharedEtherCatFrame()
        {
            NetWorkConfigForm form = OpenEditor();
            AddFromLibrary("LC3-AP-EC", 1);
            // The frame guid is read before the switch so it can be compared after each step.
            Guid frame = Port(form, InterfaceType.IT_ETHERCAT, 1).frameGuid;
            ModeBox(form, null, "EtherCAT").Checked = true;
            ModeBox(form, Port(form, InterfaceType.IT_ETHERCAT, 2).comName, "EtherCAT master").Checked = true;
            // The second EtherCAT master uses the frame already created for port 1.
            Assert.Equal(frame, Port(form, InterfaceType.IT_ETHERCAT, 2).frameGuid);
            ModeBox(form, null, "EtherNet").Checked = true;
            // Switching back to EtherNet leaves the shared frame in the project and keeps it on
            // port 1.
            Assert.True(Objects.ExistsObject(Project.Handle, frame));
            Assert.Equal(frame, Port(form, InterfaceType.IT_ETHERCAT, 1).frameGuid);
        }

        [Fact]
        public void SelectionFollowsMouseKeysOutputGridAndProjectTree()
        {
            NetWorkConfigForm form = OpenEditor();
            NavigatorControl navigator = Navigator;
            // The navigator must be a view of the frame for selection changes to reach the project
            // tree.
            Frame.AddView(navigator);
            AddFromLibrary("PTR-RTU-IO16", 1);
            AddFromLibrary("OV-RTU-Meter", 1);
            AddFromLibrary("PTR-TCP-IO16", 1);
            ComDevice com1 = Port(form, InterfaceType.IT_COM, 1);
            SlaveDevive[] rtu = Slaves(form, InterfaceType.IT_COM, 1);
            SlaveDevive tcp = Slaves(form, InterfaceType.IT_ETHERNET, 1).Single();
            DataGridView grid = Field<DataGridView>(OutputGrid, "DeviceInfodgv");

            MouseDown(form, SlavePoint(form, com1, rtu[0]));
            Assert.True(rtu[0].isSelect);
            // The grid's first row, column 1, shows the selected device's name.
            Assert.Equal("PTR-RTU-IO16", grid.Rows[0].Cells[1].Value);
            Assert.Equal(rtu[0].guid, navigator.SelectedSVNodes.Single().ObjectGuid);
            Key(form, Keys.Right);
            // Right moves the selection to the next slave on the same port.
            Assert.Equal(new[] { false, true }, rtu.Select(s => s.isSelect));
            Key(form, Keys.Down);
            // Down moves to the next port row, here ETH1 with its only slave.
            Assert.True(tcp.isSelect);
            Assert.Equal(tcp.guid, navigator.SelectedSVNodes.Single().ObjectGuid);
            // Moving the selection does not open another library view.
            Assert.Single(Frame.GetViews().OfType<NetWorkConfigDeviceTree>());

            MouseDown(form, PlcPoint(form));
            // A click on the PLC clears every slave selection, and the navigator then selects the
            // PLC.
            Assert.False(Config(form).IsHaveSelected());
            Assert.Equal(PlcGuid, navigator.SelectedSVNodes.Single().ObjectGuid);
            MouseDown(form, SlavePoint(form, com1, rtu[1]));
            // A click on the grid's first row keeps the slave it describes selected.
            Call(OutputGrid, "DeviceInfodgv_CellClick", grid, new DataGridViewCellEventArgs(1, 0));
            Assert.True(rtu[1].isSelect);

            // The project tree: the navigator is the active view and the user selects a device node.
            Frame.ActiveView = navigator;
            // The navigator's selection is set to the device view's node of the first slave.
            navigator.SelectedSVNodes = new[] { Objects.GetStructuredView(Project.Handle, StructuredView.DeviceViewGuid).GetNode(rtu[0].guid) };
            // ConfigTool is found by its full name in the editor's assembly, and its static
            // handler is called with the navigator as sender, which needs the navigator to be the
            // active view.
            typeof(CommonClass).Assembly.GetType("DeviceConfigurationEditor.Controller.ConfigTool").GetMethod("DeviceNavigatorSelectChanged").Invoke(null, new object[] { navigator, EventArgs.Empty });
            Assert.Equal(new[] { true, false }, rtu.Select(s => s.isSelect));
            Assert.Equal("PTR-RTU-IO16", grid.Rows[0].Cells[1].Value);

            // The output grid selects an earlier slave while a later one is selected.
            MouseDown(form, SlavePoint(form, com1, rtu[1]));
            // Selecting the earlier slave by guid also clears the later one.
            form.SetSelect(rtu[0].guid);
            Assert.Equal(new[] { true, false }, rtu.Select(s => s.isSelect));
        }

        [Fact]
        public void DeleteRemovesTheSelectedDeviceAndSelectsTheLastOneLeft()
        {
            NetWorkConfigForm form = OpenEditor();
            AddFromLibrary("PTR-RTU-IO16", 1);
            AddFromLibrary("OV-RTU-Meter", 1);
            SlaveDevive[] rtu = Slaves(form, InterfaceType.IT_COM, 1);
            MouseDown(form, SlavePoint(form, Port(form, InterfaceType.IT_COM, 1), rtu[0]));
            // Delete removes the selected device from the project as well as from the port's list.
            Key(form, Keys.Delete);
            Assert.False(Objects.ExistsObject(Project.Handle, rtu[0].guid));
            Assert.Equal(new[] { rtu[1] }, Slaves(form, InterfaceType.IT_COM, 1));
            // The one slave left on the port becomes selected, so the next delete needs no click.
            Assert.True(rtu[1].isSelect);
            // The tool-strip delete acts on that selection and empties the port.
            Tool(form, "tsbDelete_Click");
            Assert.False(Objects.ExistsObject(Project.Handle, rtu[1].guid));
            Assert.Empty(Slaves(form, InterfaceType.IT_COM, 1));
        }

        [Fact]
        public void CopyAndPasteAddAnotherDeviceOfThatKindOnItsPort()
        {
            NetWorkConfigForm form = OpenEditor();
            AddFromLibrary("PTR-TCP-IO16", 1);
            SlaveDevive original = Slaves(form, InterfaceType.IT_ETHERNET, 1).Single();
            MouseDown(form, SlavePoint(form, Port(form, InterfaceType.IT_ETHERNET, 1), original));
            // Paste stays disabled until something has been copied.
            Assert.False(Field<ToolStripButton>(form, "tsbPaste").Enabled);
            Tool(form, "tsbCopy_Click");
            Assert.True(Field<ToolStripButton>(form, "tsbPaste").Enabled);
            Tool(form, "tsbPaste_Click");
            SlaveDevive copy = Slaves(form, InterfaceType.IT_ETHERNET, 1).Last();
            Assert.NotEqual(original.guid, copy.guid);
            // The copy gets the name with the suffix "_1" and the next station, 2.
            Assert.Equal("PTR-TCP-IO16_1", Project.GetNode(copy.guid).Name);
            Assert.Equal(2, StationOf(copy.guid));
        }

        [Fact]
        public void UndoAndRedoRevertAdditionsAndDeletions()
        {
            NetWorkConfigForm form = OpenEditor();
            AddFromLibrary("PTR-RTU-IO16", 1);
            AddFromLibrary("OV-RTU-Meter", 1);
            Guid meter = Slaves(form, InterfaceType.IT_COM, 1)[1].guid;
            // Undo of the second addition removes the meter.
            Tool(form, "tsbRevoke_Click_1");
            Assert.False(Objects.ExistsObject(Project.Handle, meter));
            Tool(form, "tsbRedo_Click_1");
            // Redo restores it after the first device, keeping the order of the names.
            Assert.Equal(new[] { "PTR-RTU-IO16", "OV-RTU-Meter" }, Slaves(form, InterfaceType.IT_COM, 1).Select(s => Project.GetNode(s.guid).Name));

            SlaveDevive first = Slaves(form, InterfaceType.IT_COM, 1)[0];
            MouseDown(form, SlavePoint(form, Port(form, InterfaceType.IT_COM, 1), first));
            Key(form, Keys.Delete);
            // Undoing a delete restores the device.
            Tool(form, "tsbRevoke_Click_1");
            SlaveDevive restored = Slaves(form, InterfaceType.IT_COM, 1)[0];
            Assert.Equal("PTR-RTU-IO16", Project.GetNode(restored.guid).Name);
            // The restored device is back at index 0 among its parent's children, where it was
            // before.
            Assert.Equal(0, Project.GetNode(restored.guid).Index);
            // Redo deletes the restored device again, leaving one slave.
            Tool(form, "tsbRedo_Click_1");
            Assert.False(Objects.ExistsObject(Project.Handle, restored.guid));
            Assert.Single(Slaves(form, InterfaceType.IT_COM, 1));
        }

        [Fact]
        public void DoubleClickOpensTheDevicesEditorOrItsFramesEditor()
        {
            NetWorkConfigForm form = OpenEditor();
            AddFromLibrary("PTR-RTU-IO16", 1);
            AddFromLibrary("LC3-AP-EC", 1);
            SlaveDevive rtu = Slaves(form, InterfaceType.IT_COM, 1).Single();
            Point point = SlavePoint(form, Port(form, InterfaceType.IT_COM, 1), rtu);
            MouseDown(form, point);
            // The first call selects the slave and the second opens its editor, which becomes the
            // active view.
            MouseDown(form, point, 2);
            Assert.Equal(rtu.guid, ((IEditorView)Frame.ActiveView).Editor.ObjectGuid);

            ComDevice ethercat = Port(form, InterfaceType.IT_ETHERCAT, 1);
            point = SlavePoint(form, ethercat, ethercat.comModes[0].slaveDevices.Single());
            MouseDown(form, point);
            MouseDown(form, point, 2);
            // For an EtherCAT slave the double-click opens the editor of the port's frame instead
            // of the slave's.
            Assert.Equal(ethercat.frameGuid, ((IEditorView)Frame.ActiveView).Editor.ObjectGuid);
        }

        [Fact]
        public void ZoomStepsWithinItsLimitsAndScrollingMovesTheDrawing()
        {
            NetWorkConfigForm form = OpenEditor();
            ToolStripComboBox combo = Field<ToolStripComboBox>(form, "toolStripComboBox1");
            // One enlarge step from 100 % gives 1.1, and the combo box shows "110".
            Tool(form, "tsbEnlarge_Click");
            Assert.Equal(1.1f, Field<float>(form, "Zoom"));
            Assert.Equal("110", combo.Text);
            combo.SelectedItem = "200";
            Assert.Equal(2f, Field<float>(form, "Zoom"));
            // At 200 % the enlarge button is disabled, and another enlarge leaves the zoom at 2.
            Assert.False(Field<ToolStripButton>(form, "tsbEnlarge").Enabled);
            Tool(form, "tsbEnlarge_Click");
            Assert.Equal(2f, Field<float>(form, "Zoom"));
            combo.SelectedItem = "50";
            // At 50 % a narrow step leaves the zoom at 0.5 and disables the narrow button.
            Tool(form, "tsbNarrow_Click");
            Assert.Equal(0.5f, Field<float>(form, "Zoom"));
            Assert.False(Field<ToolStripButton>(form, "tsbNarrow").Enabled);

            // Scrolled down by 100 pixels at 50 %: the drawing moves up by 200 layout units. Mono
            // reports the vertical scroll as horizontal.
            Panel panel = Field<Panel>(form, "panel1");
            panel.VerticalScroll.Value = 100;
            Call(form, "panel1_Scroll", panel, new ScrollEventArgs(ScrollEventType.ThumbPosition, 100));
            // PLC top 50 minus 200 units gives -150, while x stays at 150.
            Assert.Equal(new Point(150, -150), Field<Rectangle>(form, "PlcDevRect").Location);
        }

        [Fact]
        public void UpdateRenumbersThePortRows()
        {
            NetWorkConfigForm form = OpenEditor();
            AddFromLibrary("PTR-RTU-IO16", 1);
            AddFromLibrary("PTR-TCP-IO16", 1);
            AddFromLibrary("LC3-AP-EC", 1);
            // Unchecking the master on ETH1 sets that port's row to 0 and leaves a gap: COM1 1,
            // EtherCAT 3.
            ModeBox(form, Port(form, InterfaceType.IT_ETHERNET, 1).comName, "Modbus TCP master").Checked = false;
            Assert.Equal(new[] { 1, 0, 3 }, new[] { InterfaceType.IT_COM, InterfaceType.IT_ETHERNET, InterfaceType.IT_ETHERCAT }.Select(t => Port(form, t, 1).order));
            // Update renumbers the remaining rows without gaps, so EtherCAT moves from 3 to 2.
            Tool(form, "tsbUpdate_Click");
            Assert.Equal(new[] { 1, 0, 2 }, new[] { InterfaceType.IT_COM, InterfaceType.IT_ETHERNET, InterfaceType.IT_ETHERCAT }.Select(t => Port(form, t, 1).order));
        }

        [Fact]
        public void OnlineDisablesTheEditingTools()
        {
            NetWorkConfigForm form = OpenEditor();
            AddFromLibrary("PTR-RTU-IO16", 1);
            MouseDown(form, SlavePoint(form, Port(form, InterfaceType.IT_COM, 1), Slaves(form, InterfaceType.IT_COM, 1)[0]));
            // The copy is made before login, so paste would be enabled if the form stayed offline.
            Tool(form, "tsbCopy_Click");
            CheckBox mode = ModeBox(form, Port(form, InterfaceType.IT_COM, 2).comName, "MODBUS master");
            var online = (OnlineManager)_3S.CoDeSys.Core.SystemInstances.OnlineMgr;
            // Login makes the active application online, which the editor's tools react to.
            online.Login(Project.ActiveApplication);
            try
            {
                // None of update, paste or undo may be enabled while online.
                Assert.DoesNotContain(new[] { "tsbUpdate", "tsbPaste", "tsbRevoke" }, b => Field<ToolStripButton>(form, b).Enabled);
                // Zoom stays available online.
                Assert.True(Field<ToolStripButton>(form, "tsbEnlarge").Enabled);
                // The mode panel's group is disabled while online.
                Assert.False(mode.Parent.Enabled);
                AddFromLibrary("PTR-RTU-IO16", 1);
                // Additions from the library and pastes are ignored while online, so the port
                // still has one slave.
                form.Paste();
                Assert.Single(Slaves(form, InterfaceType.IT_COM, 1));
            }
            finally
            {
                // Logout runs even when an assert fails, so the host is not left logged in for
                // later tests.
                online.Logout(Project.ActiveApplication);
            }
            // After logout the editing tools and the mode panel are enabled again.
            Assert.True(Field<ToolStripButton>(form, "tsbPaste").Enabled);
            Assert.True(mode.Parent.Enabled);
        }

        [Fact]
        public void ClosingTheEditorReleasesItsCompanionViews()
        {
            NetWorkConfigForm form = OpenEditor();
            AddFromLibrary("PTR-RTU-IO16", 1);
            MouseDown(form, PlcPoint(form));
            // With the PLC selected, the grid shows one row.
            Assert.Equal(1, Field<DataGridView>(OutputGrid, "DeviceInfodgv").Rows.Count);
            // The flag is cleared first, so the later assert shows that closing the view sets it.
            form._bNeedDispose = false;
            Frame.CloseView(form);
            Assert.Empty(Frame.GetEditorViews());
            Assert.True(form._bNeedDispose);
            // Closing the editor empties the library tree and the output grid.
            Assert.Equal(0, Field<TreeView>(Library, "treeView1").Nodes.Count);
            Assert.Equal(0, Field<DataGridView>(OutputGrid, "DeviceInfodgv").Rows.Count);
        }

        [Fact]
        public void ReplacingTheCanopenMasterByTheCanBusTakesItsDevicesAndRow()
        {
            NetWorkConfigForm form = OpenEditor();
            // A CANopen slave is added first, so the CAN port has a master, a row and a device.
            AddFromLibrary("DS5N-20CO", 1);
            ComDevice can = Port(form, InterfaceType.IT_CAN, 1);
            Guid canbus = can.guid;
            // Choosing CAN bus deletes the CANopen port object and the CANopen master data.
            ModeBox(form, can.comName, "CAN bus").Checked = true;
            Assert.False(Objects.ExistsObject(Project.Handle, canbus));
            Assert.Null(Find<CanOpenAccess>());
            // The CAN bus is created under the PLC as type 40106.
            Assert.NotNull(Child(PlcGuid, 40106));
            // The port entry captured before the switch now has row 0 and no slaves.
            Assert.Equal(0, can.order);
            Assert.Empty(can.comModes[0].slaveDevices);
            // The replacement cannot be undone from the editor.
            Assert.False(Field<ToolStripButton>(form, "tsbRevoke").Enabled);
        }

        [Fact]
        public void AddingADeviceThatCannotBeCreatedEndsTheAddition()
        {
            NetWorkConfigForm form = OpenEditor();
            // The id has no installed device, so creating it fails.
            form.AddSlaveDev(InterfaceType.IT_COM, 1, 94, "1057 9999", "1.0.0.0", "Uninstalled", "");
            Assert.Empty(Slaves(form, InterfaceType.IT_COM, 1));
            // A failed creation still resets CommonClass.AddingDeviceObject, so later additions
            // are not blocked.
            Assert.False(CommonClass.AddingDeviceObject);
        }

        [Fact]
        public void DevicesAddedInTheProjectTreeKeepTheRowNumbersUnique()
        {
            NetWorkConfigForm form = OpenEditor();
            AddFromLibrary("PTR-TCP-IO16", 1);
            // These masters, with ETH1 from the first addition, give six numbered ports.
            ModeBox(form, Port(form, InterfaceType.IT_COM, 1).comName, "MODBUS master").Checked = true;
            ModeBox(form, Port(form, InterfaceType.IT_COM, 2).comName, "MODBUS master").Checked = true;
            ModeBox(form, Port(form, InterfaceType.IT_CAN, 1).comName, "CANopen master").Checked = true;
            ModeBox(form, Port(form, InterfaceType.IT_ETHERNET, 2).comName, "Modbus TCP master").Checked = true;
            ModeBox(form, Port(form, InterfaceType.IT_ETHERCAT, 1).comName, "EtherCAT master").Checked = true;
            Frame.AddView(Navigator);
            // AddDevice goes through the object manager while the navigator is active, as an
            // addition in the project tree.
            Frame.ActiveView = Navigator;
            // A slave protocol on the port of a numbered master leaves the master's row.
            AddDevice(PlcGuid, 40103, "1057 0103", "1.0.0.0");
            // ETH1 keeps row 1 after the type 40103 addition under the PLC.
            Assert.Equal(1, Port(form, InterfaceType.IT_ETHERNET, 1).order);
            // The seventh master port gets the seventh row.
            AddDevice(AddDevice(PlcGuid, 110, "0000 0001", "3.5.17.0"), 100, "0000 0001", "3.5.17.0");
            // Sorting every port's row and comparing with 1..7 shows that each of the seven ports
            // has its own row.
            Assert.Equal(Enumerable.Range(1, 7), Config(form).comDevs.Select(c => c.order).OrderBy(o => o));
        }

        [Fact]
        public void RebindingAMasterSkipsAPortThatAnotherModeOwns()
        {
            NetWorkConfigForm form = OpenEditor();
            AddFromLibrary("PTR-TCP-IO16", 1);
            ComDevice eth2 = Port(form, InterfaceType.IT_ETHERNET, 2);
            // The mode is found by its bus type rather than its shown name.
            ModeBox(form, eth2.comName, eth2.comModes.Single(m => m.bustype == DeviceBusType.DBT_MODBUS_TCP_SLAVE_SYS).comModeName).Checked = true;
            // A second Modbus TCP master finds no free port: ETH1's master is bound and ETH2 is owned.
            Guid master = Child(Port(form, InterfaceType.IT_ETHERNET, 1).guid, 88).ObjectGuid;
            // GetObjectToModify gives the object that InitDataRefresh is run on.
            var net = (NetworkConfigAccess)Objects.GetObjectToModify(Project.Handle, Find<NetworkConfigAccess>().ObjectGuid).Object;
            // Asks for a port for a Modbus TCP master with the ETH1 slave. False means no free
            // port was found.
            Assert.False(net.InitDataRefresh(DeviceBusType.DBT_MODBUS_TCP_MASTER, InterfaceType.IT_ETHERNET, true, new[] { Slaves(form, InterfaceType.IT_ETHERNET, 1).Single().guid }, master, 3));
            // ETH2's master mode receives no slaves.
            Assert.Empty(net.comDevs.Single(c => c.comType == InterfaceType.IT_ETHERNET && c.comPort == 2).comModes.First(m => m.isMaster).slaveDevices);
        }

        [Fact]
        public void ReplacingACanopenMasterWithoutFrameByTheCanBusAndBackCreatesTheMasterAgain()
        {
            NetWorkConfigForm form = OpenEditor();
            Frame.AddView(Navigator);
            Frame.ActiveView = Navigator;
            // A CAN port object of type 15 with a type 16 child, added through the project tree,
            // has no frame.
            AddDevice(AddDevice(PlcGuid, 15, "0000 0001", "3.5.17.0"), 16, "0000 0001", "3.5.17.0");
            Frame.ActiveView = form;
            string can = Port(form, InterfaceType.IT_CAN, 1).comName;
            // The port's frame guid is empty, the case this test covers.
            Assert.Equal(Guid.Empty, Port(form, InterfaceType.IT_CAN, 1).frameGuid);
            ModeBox(form, can, "CAN bus").Checked = true;
            // Switching from CAN bus back to CANopen master checks the mode again.
            ModeBox(form, can, "CANopen master").Checked = true;
            ComDevice port = Port(form, InterfaceType.IT_CAN, 1);
            Assert.True(port.comModes.Single(m => m.bustype == DeviceBusType.DBT_CANOPEN).isChecked);
            // The master is created again under the port object as type 16.
            Assert.NotNull(Child(port.guid, 16));
        }

        [Fact]
        public void UncheckingTheMultifunctionVariantInUseKeepsItsDevices()
        {
            NetWorkConfigForm form = OpenEditor();
            // A TCP device on port 2 puts the multifunction port's EtherNet variant in use.
            AddFromLibrary("PTR-TCP-IO16", 2);
            Guid device = Slaves(form, InterfaceType.IT_ETHERNET, 2).Single().guid;
            CheckBox ethernet = ModeBox(form, null, "EtherNet");
            Assert.True(ethernet.Checked);
            // Unchecking the variant in use is refused: the device remains and the box is checked
            // again.
            ethernet.Checked = false;
            Assert.True(Objects.ExistsObject(Project.Handle, device));
            Assert.True(ModeBox(form, null, "EtherNet").Checked);
        }
    }
}
