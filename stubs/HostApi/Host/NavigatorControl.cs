// Stand-in for the host IDE: its project tree (the device view), drawn through the plug-ins'
// navigator extensions; not the IDE's code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Views;
using _3S.CoDeSys.NavigatorControl;

namespace _3S.CoDeSys.Host
{
    /// <summary>
    /// The device view of the primary project as a tree. The plug-ins' filters decide which nodes
    /// are shown, their rendering callbacks the node texts and colours. It refills itself when
    /// objects are added, removed or moved and when a project is loaded or closed. Its context menu holds
    /// the command manager's commands; a node dragged onto another moves below it.
    /// </summary>
    public class NavigatorControl : UserControl, INavigatorControl7
    {
        private readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        private readonly Dictionary<Guid, TreeNode> _nodes = new Dictionary<Guid, TreeNode>();
        private readonly HashSet<Guid> _collapsed = new HashSet<Guid>();
        private readonly List<NavigatorControlFilterCallback> _filters = new List<NavigatorControlFilterCallback>();
        private readonly List<NavigatorRenderingCallback> _renderers = new List<NavigatorRenderingCallback>();
        private IProject _project;
        private bool _filling;

        public event EventHandler SelectionChanged;

        /// <summary>Creates the control and registers it with the frame as a view.</summary>
        public NavigatorControl()
        {
            Controls.Add(_tree);
            // The tree's handle is made at once: Mono raises AfterSelect for a selection made before
            // the handle exists only when the handle is made, long after the selection.
            IntPtr handle = _tree.Handle;
            foreach (Type type in HostSetup.PlugIns.SelectMany(a => a.GetTypes()))
            {
                if (type.IsAbstract || !typeof(INavigatorControlExtension).IsAssignableFrom(type))
                    continue;
                var extension = (INavigatorControlExtension)Activator.CreateInstance(type, true);
                NavigatorControlFilterCallback filter = extension.GetAdditionalFilterCallback(this);
                if (filter != null)
                    _filters.Add(filter);
                NavigatorRenderingCallback renderer = extension.GetAdditionalRenderingCallback(this);
                if (renderer != null)
                    _renderers.Add(renderer);
            }
            var objectManager = (ObjectManager)SystemInstances.ObjectMgr;
            objectManager.ObjectAdded += (sender, e) => Refill();
            objectManager.ObjectMoved += (sender, e) => Refill();
            objectManager.ObjectRemoved += (sender, e) => Refill();
            objectManager.ProjectLoadFinished += (sender, e) => Refill();
            objectManager.ProjectClosing += OnProjectClosing;
            _tree.AfterSelect += OnAfterSelect;
            _tree.AfterCollapse += (sender, e) => { if (!_filling) _collapsed.Add((Guid)e.Node.Tag); };
            _tree.AfterExpand += (sender, e) => { if (!_filling) _collapsed.Remove((Guid)e.Node.Tag); };
            _tree.NodeMouseDoubleClick += OnNodeMouseDoubleClick;
            // The right button selects the node under the mouse when it goes down, before the context
            // menu opens; the context menu holds the commands visible there.
            _tree.MouseDown += (sender, e) => { if (e.Button == MouseButtons.Right && _tree.GetNodeAt(e.Location) != null) _tree.SelectedNode = _tree.GetNodeAt(e.Location); };
            var commandManager = (CommandManager)SystemInstances.Engine.CommandManager;
            var contextMenu = new ContextMenuStrip();
            contextMenu.Opening += (sender, e) =>
            {
                commandManager.FillMenu(contextMenu.Items, true, StandardCommands.EditCategory, StandardCommands.ObjectCategory);
                e.Cancel = contextMenu.Items.Count == 0;
            };
            _tree.ContextMenuStrip = contextMenu;
            _tree.AllowDrop = true;
            // A drag starts once the mouse moved a little with the left button down on a node (the
            // tree's own ItemDrag comes only once under Mono).
            Point dragStart = Point.Empty;
            _tree.MouseDown += (sender, e) => dragStart = e.Button == MouseButtons.Left && _tree.GetNodeAt(e.Location) != null ? e.Location : Point.Empty;
            _tree.MouseMove += (sender, e) =>
            {
                if (dragStart.IsEmpty || e.Button != MouseButtons.Left || (Math.Abs(e.X - dragStart.X) < SystemInformation.DragSize.Width && Math.Abs(e.Y - dragStart.Y) < SystemInformation.DragSize.Height))
                    return;
                TreeNode dragged = _tree.GetNodeAt(dragStart);
                dragStart = Point.Empty;
                _tree.DoDragDrop(CreateDragData(new[] { (Guid)dragged.Tag }), DragDropEffects.Move);
            };
            _tree.DragOver += (sender, e) => e.Effect = NodeAt(e) == null ? DragDropEffects.None : DragEffect(e.Data, (Guid)NodeAt(e).Tag);
            _tree.DragDrop += (sender, e) => { if (NodeAt(e) != null) Drop(e.Data, (Guid)NodeAt(e).Tag); };
            // The navigator is the active view once the user works in it (focus or a click while it has the focus).
            _tree.Enter += (sender, e) => SystemInstances.Engine.Frame.ActiveView = this;
            _tree.MouseDown += (sender, e) => SystemInstances.Engine.Frame.ActiveView = this;
            ((Frame)SystemInstances.Engine.Frame).AddView(this);
            Refill();
        }

        #region IView
        public Control Control { get { return this; } }
        public Control[] Panes { get { return null; } }
        public string Caption { get { return "Devices"; } }
        public string Description { get { return "The project's device tree"; } }
        public Icon SmallIcon { get { return null; } }
        public Icon LargeIcon { get { return null; } }
        public DockingPosition DefaultDockingPosition { get { return DockingPosition.Left; } }
        public DockingPosition PossibleDockingPositions { get { return DockingPosition.Left | DockingPosition.Right; } }
        public bool CanExecuteStandardCommand(Guid commandGuid) { return false; }
        public void ExecuteStandardCommand(Guid commandGuid) { }
        #endregion

        public Guid StructuredViewGuid { get { return StructuredView.DeviceViewGuid; } }

        /// <summary>The selected node (the tree selects one at a time); setting it selects the node and sets the project's selection.</summary>
        public ISVNode[] SelectedSVNodes
        {
            get
            {
                TreeNode node = _tree.SelectedNode;
                return node == null || _project == null ? new ISVNode[0] : new ISVNode[] { SVNodeOf(node) };
            }
            set
            {
                ISVNode[] nodes = value ?? new ISVNode[0];
                TreeNode treeNode = null;
                if (nodes.Length > 0)
                    _nodes.TryGetValue(nodes[0].ObjectGuid, out treeNode);
                _filling = true;
                _tree.SelectedNode = treeNode;
                _filling = false;
                Project project = _project as Project;
                if (project != null)
                    project.SelectedSVNodes = nodes;
            }
        }

        /// <summary>Rebuilds the tree from the primary project, keeping collapsed nodes and the selection.</summary>
        public void Refill()
        {
            Fill(SystemInstances.Engine.Projects.PrimaryProject);
        }

        public void Collapse(Guid objectGuid)
        {
            TreeNode node;
            if (_nodes.TryGetValue(objectGuid, out node))
                node.Collapse();
        }

        private void Fill(IProject project)
        {
            Guid selected = _tree.SelectedNode == null ? Guid.Empty : (Guid)_tree.SelectedNode.Tag;
            _filling = true;
            _tree.BeginUpdate();
            _tree.Nodes.Clear();
            _nodes.Clear();
            _project = project;
            if (project != null)
            {
                IStructuredView view = SystemInstances.ObjectMgr.GetStructuredView(project.Handle, StructuredViewGuid);
                foreach (Guid objectGuid in ((Project)project).RootObjects)
                    AddNode(_tree.Nodes, view.GetNode(objectGuid));
                foreach (TreeNode node in _nodes.Values)
                {
                    if (!_collapsed.Contains((Guid)node.Tag))
                        node.Expand();
                }
                TreeNode selectedNode;
                if (_nodes.TryGetValue(selected, out selectedNode))
                    _tree.SelectedNode = selectedNode;
            }
            _tree.EndUpdate();
            _filling = false;
        }

        private void AddNode(TreeNodeCollection parent, ISVNode svNode)
        {
            IMetaObjectStub stub = svNode.GetMetaObjectStub();
            foreach (NavigatorControlFilterCallback filter in _filters)
            {
                if (!filter(this, stub, svNode))
                    return;
            }
            string text = stub.Name;
            Color foreColor = _tree.ForeColor;
            Color backColor = _tree.BackColor;
            FontStyle fontStyle = FontStyle.Regular;
            Icon[] decoratingIcons = null;
            foreach (NavigatorRenderingCallback renderer in _renderers)
                renderer(this, stub, svNode, ref text, ref foreColor, ref backColor, ref fontStyle, ref decoratingIcons);
            TreeNode node = parent.Add(text);
            node.Tag = svNode.ObjectGuid;
            node.ForeColor = foreColor;
            node.BackColor = backColor;
            if (fontStyle != FontStyle.Regular)
                node.NodeFont = new Font(_tree.Font, fontStyle);
            _nodes[svNode.ObjectGuid] = node;
            foreach (ISVNode child in svNode.Children)
                AddNode(node.Nodes, child);
        }

        private ISVNode SVNodeOf(TreeNode node)
        {
            return SystemInstances.ObjectMgr.GetStructuredView(_project.Handle, StructuredViewGuid).GetNode((Guid)node.Tag);
        }

        #region Drag and drop
        /// <summary>What a drag of these objects carries: their NavigatorDragData in the "NavigatorDragData" format.</summary>
        public IDataObject CreateDragData(Guid[] objectGuids)
        {
            var data = new DataObject();
            data.SetData("NavigatorDragData", ArchiveWriter.Save(new NavigatorDragData(_project.Handle, objectGuids)));
            return data;
        }

        /// <summary>
        /// The effect of dropping the data on the object: a move of the dragged objects of this
        /// project, not onto themselves or below; then as the drag-over interception leaves it.
        /// </summary>
        public DragDropEffects DragEffect(IDataObject data, Guid destinationGuid)
        {
            NavigatorDragData dragData = DragDataOf(data);
            if (dragData == null || _project == null || dragData.ProjectHandle != _project.Handle)
                return DragDropEffects.None;
            Project project = (Project)_project;
            if (dragData.ObjectGuids.Any(g => g == destinationGuid || project.GetNode(g) == null || ProjectTree.Ancestors(project, destinationGuid).Contains(g)))
                return DragDropEffects.None;
            return ((ObjectManager)SystemInstances.ObjectMgr).InterceptDragOver(_project.Handle, destinationGuid, data, DragDropEffects.Move);
        }

        /// <summary>Drops the data on the object: the dragged objects move below it, unless the drop interception refuses (None). True when they moved.</summary>
        public bool Drop(IDataObject data, Guid destinationGuid)
        {
            if (DragEffect(data, destinationGuid) == DragDropEffects.None)
                return false;
            if (((ObjectManager)SystemInstances.ObjectMgr).InterceptDragDrop(_project.Handle, destinationGuid, data, DragDropEffects.Move) == DragDropEffects.None)
                return false;
            foreach (Guid objectGuid in DragDataOf(data).ObjectGuids)
                ProjectTree.Move(_project.Handle, objectGuid, destinationGuid);
            return true;
        }

        private static NavigatorDragData DragDataOf(IDataObject data)
        {
            byte[] bytes = data == null ? null : data.GetData("NavigatorDragData") as byte[];
            if (bytes == null)
                return null;
            var reader = new ArchiveReader();
            reader.Initialize(new System.IO.MemoryStream(bytes));
            return reader.Load() as NavigatorDragData;
        }

        private TreeNode NodeAt(DragEventArgs e)
        {
            return _tree.GetNodeAt(_tree.PointToClient(new Point(e.X, e.Y)));
        }
        #endregion

        /// <summary>The user selected a node: the project's selection follows and SelectionChanged is raised.</summary>
        private void OnAfterSelect(object sender, TreeViewEventArgs e)
        {
            if (_filling)
                return;
            Project project = _project as Project;
            if (project != null)
                project.SelectedSVNodes = SelectedSVNodes;
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>A double click opens the object's editor.</summary>
        private void OnNodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (_project != null)
                ((Frame)SystemInstances.Engine.Frame).OpenEditorView(_project.Handle, (Guid)e.Node.Tag);
        }

        /// <summary>The closing project leaves the tree; the tree shows the project that stays primary.</summary>
        private void OnProjectClosing(object sender, ProjectClosingEventArgs e)
        {
            if (_project == null || _project.Handle != e.ProjectHandle)
                return;
            IProject next = ((Projects)SystemInstances.Engine.Projects).All.FirstOrDefault(p => p.Handle != e.ProjectHandle);
            Fill(SystemInstances.Engine.Projects.PrimaryProject == _project ? next : SystemInstances.Engine.Projects.PrimaryProject);
        }
    }
}
