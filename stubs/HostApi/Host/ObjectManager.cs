// Stand-in for the host IDE's object manager: projects and their objects in memory, structured
// views and the object manager's events; not the IDE's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using _3S.CoDeSys.ApplicationObject;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.UndoManager;

namespace _3S.CoDeSys.Host
{
    /// <summary>
    /// The undo history of a project: the object manager records each add, removal and modification;
    /// those made inside another one's events (the plug-ins' handlers) belong to its step. A step is
    /// undone last change first and redone in its order.
    /// </summary>
    public class UndoManager : IUndoManager
    {
        private readonly Stack<List<Action[]>> _undo = new Stack<List<Action[]>>(), _redo = new Stack<List<Action[]>>();

        /// <summary>How often Clear was called.</summary>
        public int ClearCount { get; private set; }

        public bool CanUndo { get { return _undo.Count > 0; } }
        public bool CanRedo { get { return _redo.Count > 0; } }
        internal bool Replaying { get; private set; }

        public void Clear()
        {
            ClearCount++;
            _undo.Clear();
            _redo.Clear();
        }

        /// <summary>-1 while the host's Undo command runs, 1 while its Redo command runs, else 0.</summary>
        private int _command;
        private bool _commandStepStarted;

        /// <summary>
        /// Runs the host's Undo (or Redo) command, or the customization in its place: what it changes
        /// is that command's step and goes onto the redo (or undo) history, which keeps the rest.
        /// </summary>
        internal void RunCommand(bool bUndo, Action command)
        {
            _command = bUndo ? -1 : 1;
            _commandStepStarted = false;
            try { command(); }
            finally { _command = 0; }
        }

        internal void Record(Action undo, Action redo, bool bNested)
        {
            if (Replaying)
                return;
            if (_command != 0)
            {
                Stack<List<Action[]>> history = _command < 0 ? _redo : _undo;
                if (!_commandStepStarted)
                    history.Push(new List<Action[]>());
                _commandStepStarted = true;
                // What Undo changed is taken back by Redo: last change first, with undo and redo swapped.
                if (_command < 0)
                    history.Peek().Insert(0, new[] { redo, undo });
                else
                    history.Peek().Add(new[] { undo, redo });
                return;
            }
            if (!bNested || _undo.Count == 0)
                _undo.Push(new List<Action[]>());
            _undo.Peek().Add(new[] { undo, redo });
            _redo.Clear();
        }

        public void Undo() { Replay(_undo, _redo, 0); }
        public void Redo() { Replay(_redo, _undo, 1); }

        private void Replay(Stack<List<Action[]>> from, Stack<List<Action[]>> to, int index)
        {
            if (from.Count == 0)
                return;
            List<Action[]> step = from.Pop();
            Replaying = true;
            try
            {
                foreach (Action[] change in index == 0 ? Enumerable.Reverse(step) : step)
                    change[index]();
            }
            finally { Replaying = false; }
            to.Push(step);
        }
    }

    /// <summary>An open project: its objects as a tree, in memory.</summary>
    public class Project : IProject
    {
        internal readonly Dictionary<Guid, ObjectNode> Nodes = new Dictionary<Guid, ObjectNode>();

        internal Project(int nHandle, string stId)
        {
            Handle = nHandle;
            Id = stId;
        }

        public int Handle { get; }
        public string Id { get; }
        public Guid ActiveApplication { get; set; }
        /// <summary>The nodes selected in the project's navigator; the navigator sets them.</summary>
        public ISVNode[] SelectedSVNodes { get; set; } = new ISVNode[0];
        public UndoManager UndoManager { get; } = new UndoManager();
        /// <summary>True once ForceUpgradeStorageProfile was called for the project.</summary>
        public bool StorageProfileUpgradeForced { get; internal set; }
        /// <summary>The objects at the root of the project, in their order.</summary>
        public List<Guid> RootObjects { get; } = new List<Guid>();

        /// <summary>The stored object with this Guid, null if there is none.</summary>
        public ObjectNode GetNode(Guid objectGuid)
        {
            ObjectNode node;
            return Nodes.TryGetValue(objectGuid, out node) ? node : null;
        }

        /// <summary>The children of the object, or the root objects for Guid.Empty.</summary>
        internal List<Guid> ChildrenOf(Guid parentObjectGuid)
        {
            return parentObjectGuid == Guid.Empty ? RootObjects : Nodes[parentObjectGuid].Children;
        }

        /// <summary>All objects, parents before their children, in child order.</summary>
        public IEnumerable<ObjectNode> AllNodes()
        {
            var stack = new Stack<Guid>(Enumerable.Reverse(RootObjects));
            while (stack.Count > 0)
            {
                ObjectNode node = Nodes[stack.Pop()];
                yield return node;
                for (int i = node.Children.Count - 1; i >= 0; i--)
                    stack.Push(node.Children[i]);
            }
        }
    }

    /// <summary>A node of a structured view: an object of the project.</summary>
    public class SVNode : ISVNode
    {
        internal SVNode(Project project, Guid objectGuid)
        {
            Project = project;
            ObjectGuid = objectGuid;
        }

        public Project Project { get; }
        public Guid ObjectGuid { get; }
        private ObjectNode Node { get { return Project.GetNode(ObjectGuid); } }
        public Type ObjectType { get { return Node.Object.GetType(); } }
        public bool IsFolder { get { return Node.Object is IFolderObject; } }
        public ISVNode Parent { get { return Node.ParentObjectGuid == Guid.Empty ? null : new SVNode(Project, Node.ParentObjectGuid); } }
        public ISVNode[] Children { get { return Node.Children.Select(g => (ISVNode)new SVNode(Project, g)).ToArray(); } }
        public IMetaObject GetObjectToRead() { return new MetaObject(Node, Node.Object, false); }
        public IMetaObjectStub GetMetaObjectStub() { return new MetaObjectStub(Node); }

        public override bool Equals(object obj)
        {
            SVNode other = obj as SVNode;
            return other != null && other.Project == Project && other.ObjectGuid == ObjectGuid;
        }

        public override int GetHashCode() { return ObjectGuid.GetHashCode(); }
    }

    /// <summary>A structured view of a project: every object of the project, as its tree.</summary>
    public class StructuredView : IStructuredView
    {
        /// <summary>The device view, the structured view the plug-in's device navigator shows.</summary>
        public static readonly Guid DeviceViewGuid = new Guid("D9B2B2CC-EA99-4C3B-AA42-1E5C49E65B84");

        internal StructuredView(Project project, Guid structuredViewGuid)
        {
            Project = project;
            StructuredViewGuid = structuredViewGuid;
        }

        public Project Project { get; }
        public Guid StructuredViewGuid { get; }
        public ISVNode[] RootNodes { get { return Project.RootObjects.Select(g => (ISVNode)new SVNode(Project, g)).ToArray(); } }

        public ISVNode GetNode(Guid objectGuid)
        {
            return Project.GetNode(objectGuid) == null ? null : new SVNode(Project, objectGuid);
        }
    }

    /// <summary>
    /// The host's object manager (a system instance). GetObjectToRead hands out the stored object;
    /// GetObjectToModify a copy of it, which SetObject stores.
    /// </summary>
    public class ObjectManager : IObjectManager12, ISVInterceptionProvider4
    {
        private readonly Projects _projects;
        private readonly LibraryLoader _libraryLoader;
        private int _nextHandle = 1;

        public ObjectManager(Projects projects, LibraryLoader libraryLoader)
        {
            _projects = projects;
            _libraryLoader = libraryLoader;
        }

        public event ProjectLoadedEventHandler ProjectLoaded;
        public event EventHandler<UnserializableDataErrorEventArgs> UnserializableDataError;
        public event EventHandler<UnknownDataWarningEventArgs> UnknownDataWarning;
        public event ObjectEventHandler ObjectAdded;
        /// <summary>MoveObject moved an object (the navigator shows the new order).</summary>
        public event ObjectEventHandler ObjectMoved;
        public event ObjectRemovedEventHandler ObjectRemoved;
        public event ProjectLoadFinishedEventHandler ProjectLoadFinished;
        public event ProjectClosingEventHandler ProjectClosing;
        public event EventHandler<LossOfDataWarningEventArgs> LossOfDataWarning;
        public event SVNodesPastingInterceptionHandler SVNodesPastingInterception;
        public event SVNodesRemovingInterceptionHandler SVNodesRemovingInterception;
        public event EventHandler<SVNodesCopyingEventArgs> SVNodesCopyingInterception;
        public event SVNodesDragDropInterceptionHandler SVNodesDragDropInterception;
        public event EventHandler<SVNodesDragOverEventArgs> SVNodesDragOverInterception;

        #region Projects
        /// <summary>
        /// Creates an empty project and makes it the primary project. No event is raised: a new
        /// project gets its content through AddObject (ObjectAdded).
        /// </summary>
        public Project CreateProject(string stName)
        {
            var project = new Project(_nextHandle++, stName);
            _projects.All.Add(project);
            _projects.PrimaryProject = project;
            return project;
        }

        /// <summary>Raises ProjectClosing and closes the project; the primary project is then the first one still open.</summary>
        public void CloseProject(int nProjectHandle)
        {
            Project project = GetProject(nProjectHandle);
            ProjectClosing?.Invoke(this, new ProjectClosingEventArgs(nProjectHandle));
            _projects.All.Remove(project);
            if (_projects.PrimaryProject == project)
                _projects.PrimaryProject = _projects.All.FirstOrDefault();
        }

        /// <summary>
        /// The events of a project load, in the host's order: ProjectLoaded, the library loader's
        /// AfterLoadingAllLibraries, then ProjectLoadFinished; AfterLoadingAllLibraries comes last
        /// when the library loader finishes after the project (LibrariesFinishLast).
        /// </summary>
        public void RaiseProjectLoadEvents(int nProjectHandle)
        {
            GetProject(nProjectHandle);
            ProjectLoaded?.Invoke(this, new ProjectLoadedEventArgs());
            if (!_libraryLoader.LibrariesFinishLast)
                _libraryLoader.RaiseAfterLoadingAllLibraries(nProjectHandle);
            ProjectLoadFinished?.Invoke(this, new ProjectLoadFinishedEventArgs(nProjectHandle));
            if (_libraryLoader.LibrariesFinishLast)
                _libraryLoader.RaiseAfterLoadingAllLibraries(nProjectHandle);
        }

        public void RaiseLossOfDataWarning(Type type, bool bUpgradeProfile)
        {
            LossOfDataWarning?.Invoke(this, new LossOfDataWarningEventArgs(type, bUpgradeProfile));
        }

        public void RaiseUnknownDataWarning(int nProjectHandle, Guid objectGuid)
        {
            UnknownDataWarning?.Invoke(this, new UnknownDataWarningEventArgs(nProjectHandle, objectGuid));
        }

        public void RaiseUnserializableDataError()
        {
            UnserializableDataError?.Invoke(this, new UnserializableDataErrorEventArgs());
        }

        public void ForceUpgradeStorageProfile(int nProjectHandle)
        {
            GetProject(nProjectHandle).StorageProfileUpgradeForced = true;
        }

        public IUndoManager GetUndoManager(int nProjectHandle)
        {
            return GetProject(nProjectHandle).UndoManager;
        }

        public IStructuredView GetStructuredView(int nProjectHandle, Guid structuredViewGuid)
        {
            return new StructuredView(GetProject(nProjectHandle), structuredViewGuid);
        }

        /// <summary>The open project with this handle; throws for an unknown handle.</summary>
        public Project GetProject(int nProjectHandle)
        {
            Project project = _projects.All.OfType<Project>().FirstOrDefault(p => p.Handle == nProjectHandle);
            if (project == null)
                throw new ArgumentException("No project with handle " + nProjectHandle + " is open.", nameof(nProjectHandle));
            return project;
        }
        #endregion

        #region Objects
        public Guid[] GetAllObjects(int nProjectHandle)
        {
            return GetProject(nProjectHandle).AllNodes().Select(n => n.ObjectGuid).ToArray();
        }

        public bool ExistsObject(int nProjectHandle, Guid objectGuid)
        {
            Project project = _projects.All.OfType<Project>().FirstOrDefault(p => p.Handle == nProjectHandle);
            return project != null && project.GetNode(objectGuid) != null;
        }

        public IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid objectGuid)
        {
            return new MetaObjectStub(GetNode(nProjectHandle, objectGuid));
        }

        public IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid)
        {
            ObjectNode node = GetNode(nProjectHandle, objectGuid);
            return new MetaObject(node, node.Object, false);
        }

        /// <summary>A meta object holding a copy of the stored object; SetObject stores the copy.</summary>
        public IMetaObject GetObjectToModify(int nProjectHandle, Guid objectGuid)
        {
            ObjectNode node = GetNode(nProjectHandle, objectGuid);
            IObject copy = Copy(node.Object);
            var metaObject = new MetaObject(node, copy, true);
            copy.MetaObject = metaObject;
            return metaObject;
        }

        /// <summary>Stores the object of the meta object as the object's content (bCommit and editor change nothing here).</summary>
        public void SetObject(IMetaObject metaObject, bool bCommit = true, object editor = null)
        {
            ObjectNode node = GetNode(metaObject.ProjectHandle, metaObject.ObjectGuid);
            IObject obj = metaObject.Object, old = node.Object;
            node.Object = obj;
            obj.MetaObject = new MetaObject(node, obj, false);
            RecordChange(node.Project, () => SetObject(new MetaObject(node, old, true)), () => SetObject(new MetaObject(node, obj, true)));
        }

        /// <summary>
        /// Adds the object under the parent (Guid.Empty: at the root) at the index (-1 or past the
        /// end: last). A device object also gets the default children its description names, and
        /// the first application added becomes the project's active application. ObjectAdded is
        /// raised for the object, then for each default child.
        /// </summary>
        public Guid AddObject(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName, int nIndex)
        {
            Project project = GetProject(nProjectHandle);
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            if (objectGuid == Guid.Empty)
                objectGuid = Guid.NewGuid();
            if (project.GetNode(objectGuid) != null)
                throw new ArgumentException("An object with Guid " + objectGuid + " already exists.", nameof(objectGuid));
            if (parentObjectGuid != Guid.Empty && project.GetNode(parentObjectGuid) == null)
                throw new ArgumentException("The parent object " + parentObjectGuid + " does not exist.", nameof(parentObjectGuid));
            var added = new List<ObjectNode>();
            Insert(project, parentObjectGuid, objectGuid, obj, stName, nIndex, added);
            CopiedObject again = null;
            RecordChange(project, () => { again = CopiedObject.Of(project, objectGuid, false); RemoveObject(nProjectHandle, objectGuid); }, () => again.AddAgain(nProjectHandle, parentObjectGuid));
            _changing++;
            try
            {
                foreach (ObjectNode node in added)
                    ObjectAdded?.Invoke(this, new ObjectEventArgs(nProjectHandle, node.ObjectGuid));
            }
            finally { _changing--; }
            return objectGuid;
        }

        /// <summary>Creates the device from its installed description and adds it; Guid.Empty if it is not installed.</summary>
        public Guid AddDevice(int nProjectHandle, Guid parentObjectGuid, IDeviceIdentification identification, string stName, int nIndex)
        {
            DeviceObject device = DeviceObjectFactory.CreateDevice(identification);
            if (device == null)
                return Guid.Empty;
            return AddObject(nProjectHandle, parentObjectGuid, Guid.NewGuid(), device, stName ?? device.DeviceInfo.Name, nIndex);
        }

        /// <summary>
        /// Returns the base name; objectGuid is the Guid of an object under the parent in the same
        /// namespace that already has that name (compared without case), Guid.Empty if it is free.
        /// </summary>
        public string GetUniqueName(int nProjectHandle, Guid parentObjectGuid, Guid objectNamespace, string stBaseName, out Guid objectGuid)
        {
            Project project = GetProject(nProjectHandle);
            ObjectNode clash = project.ChildrenOf(parentObjectGuid).Select(g => project.Nodes[g])
                .FirstOrDefault(n => n.Object.Namespace == objectNamespace && string.Equals(n.Name, stBaseName, StringComparison.OrdinalIgnoreCase));
            objectGuid = clash == null ? Guid.Empty : clash.ObjectGuid;
            return stBaseName;
        }

        /// <summary>Removes the object and its subtree; ObjectRemoved is raised per object, children before their parent.</summary>
        public void RemoveObject(int nProjectHandle, Guid objectGuid)
        {
            Project project = GetProject(nProjectHandle);
            ObjectNode removed = GetNode(nProjectHandle, objectGuid);
            CopiedObject again = CopiedObject.Of(project, objectGuid, false);
            RecordChange(project, () => again.AddAgain(nProjectHandle, removed.ParentObjectGuid), () => RemoveObject(nProjectHandle, objectGuid));
            _changing++;
            try { Remove(project, removed); }
            finally { _changing--; }
        }

        /// <summary>Changes made inside another change's events (_changing) belong to its undo step.</summary>
        private int _changing;

        private void RecordChange(Project project, Action undo, Action redo)
        {
            project.UndoManager.Record(undo, redo, _changing > 0);
        }

        /// <summary>Moves the object under the new parent (Guid.Empty: the root) so that it has the index there (-1: last).</summary>
        public void MoveObject(int nProjectHandle, Guid objectGuid, Guid newParentObjectGuid, int nIndex)
        {
            Project project = GetProject(nProjectHandle);
            ObjectNode node = GetNode(nProjectHandle, objectGuid);
            if (newParentObjectGuid != Guid.Empty && project.GetNode(newParentObjectGuid) == null)
                throw new ArgumentException("The parent object " + newParentObjectGuid + " does not exist.", nameof(newParentObjectGuid));
            for (Guid g = newParentObjectGuid; g != Guid.Empty; g = project.Nodes[g].ParentObjectGuid)
            {
                if (g == objectGuid)
                    throw new ArgumentException("An object cannot be moved below itself.", nameof(newParentObjectGuid));
            }
            project.ChildrenOf(node.ParentObjectGuid).Remove(objectGuid);
            List<Guid> siblings = project.ChildrenOf(newParentObjectGuid);
            siblings.Insert(nIndex < 0 || nIndex > siblings.Count ? siblings.Count : nIndex, objectGuid);
            node.ParentObjectGuid = newParentObjectGuid;
            ObjectMoved?.Invoke(this, new ObjectEventArgs(nProjectHandle, objectGuid));
        }

        private ObjectNode GetNode(int nProjectHandle, Guid objectGuid)
        {
            ObjectNode node = GetProject(nProjectHandle).GetNode(objectGuid);
            if (node == null)
                throw new ArgumentException("The object " + objectGuid + " does not exist in project " + nProjectHandle + ".", nameof(objectGuid));
            return node;
        }

        internal static void Insert(Project project, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName, int nIndex, List<ObjectNode> added)
        {
            var node = new ObjectNode(project, objectGuid, parentObjectGuid, stName, obj);
            project.Nodes.Add(objectGuid, node);
            List<Guid> siblings = project.ChildrenOf(parentObjectGuid);
            siblings.Insert(nIndex < 0 || nIndex > siblings.Count ? siblings.Count : nIndex, objectGuid);
            obj.MetaObject = new MetaObject(node, obj, false);
            added.Add(node);
            if (obj is IApplicationObject && project.ActiveApplication == Guid.Empty)
                project.ActiveApplication = objectGuid;
            DeviceObject device = obj as DeviceObject;
            if (device == null || device.DefaultChildrenCreated)
                return;
            device.DefaultChildrenCreated = true;
            foreach (DefaultChild child in device.Description.DefaultChildren)
            {
                IObject childObject = child.Kind == "application" ? new HostApplicationObject()
                    : child.Kind == "device" ? DeviceObjectFactory.CreateDevice(child.Device) : null;
                if (childObject == null)
                    continue;
                string name = child.Name ?? (childObject as DeviceObject)?.DeviceInfo.Name;
                Insert(project, objectGuid, Guid.NewGuid(), childObject, name, -1, added);
            }
        }

        private void Remove(Project project, ObjectNode node)
        {
            Guid[] children = node.Children.ToArray();
            foreach (Guid child in children)
                Remove(project, project.Nodes[child]);
            List<Guid> siblings = project.ChildrenOf(node.ParentObjectGuid);
            node.RemovedIndex = siblings.IndexOf(node.ObjectGuid);
            siblings.Remove(node.ObjectGuid);
            project.Nodes.Remove(node.ObjectGuid);
            node.Exists = false;
            // The removed object's meta object shows it as it was: with its children.
            node.Children.AddRange(children);
            if (project.ActiveApplication == node.ObjectGuid)
                project.ActiveApplication = Guid.Empty;
            project.SelectedSVNodes = project.SelectedSVNodes.Where(n => n.ObjectGuid != node.ObjectGuid).ToArray();
            ObjectRemoved?.Invoke(this, new ObjectRemovedEventArgs(new MetaObject(node, node.Object, false)));
        }

        /// <summary>The copy to modify: a stored object's Clone, the device's own copy, else the object itself.</summary>
        private static IObject Copy(IObject obj)
        {
            ICloneable cloneable = obj as ICloneable;
            return cloneable == null ? obj : (IObject)cloneable.Clone();
        }
        #endregion

        #region Interception of the user's edits in structured views
        /// <summary>Raises SVNodesPastingInterception; true when something is left to paste (IPastedObject items).</summary>
        public bool InterceptPasting(ArrayList objectsToPaste)
        {
            SVNodesPastingInterception?.Invoke(this, new SVNodesPastingEventArgs(objectsToPaste));
            return objectsToPaste.Count > 0;
        }

        public void InterceptRemoving()
        {
            SVNodesRemovingInterception?.Invoke(this, new SVNodesRemovingEventArgs());
        }

        /// <summary>Raises SVNodesCopyingInterception; true when something is left to copy.</summary>
        public bool InterceptCopying(IList<Guid> objectsToCopy)
        {
            SVNodesCopyingInterception?.Invoke(this, new SVNodesCopyingEventArgs(objectsToCopy));
            return objectsToCopy.Count > 0;
        }

        /// <summary>Raises SVNodesDragOverInterception; returns the effects the handlers leave.</summary>
        public DragDropEffects InterceptDragOver(int nProjectHandle, Guid destinationGuid, IDataObject dataObject, DragDropEffects effects)
        {
            var e = new SVNodesDragOverEventArgs(nProjectHandle, destinationGuid, dataObject, effects);
            SVNodesDragOverInterception?.Invoke(this, e);
            return e.Effects;
        }

        /// <summary>Raises SVNodesDragDropInterception; returns the effects the handlers leave (None: no drop).</summary>
        public DragDropEffects InterceptDragDrop(int nProjectHandle, Guid destinationGuid, IDataObject dataObject, DragDropEffects effects)
        {
            var e = new SVNodesDragDropEventArgs(nProjectHandle, destinationGuid, dataObject, effects);
            SVNodesDragDropInterception?.Invoke(this, e);
            return e.Effects;
        }
        #endregion
    }
}
