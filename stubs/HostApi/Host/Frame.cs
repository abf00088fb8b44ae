// Stand-in for the host IDE's frame: keeps the open views, opens views by their factory's TypeGuid and
// object editors through the editor factory that accepts the object's type. The start program shows
// the views; this class only keeps them. Not the IDE's code.
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Messages;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Views;
using _3S.CoDeSys.DeviceObject;

namespace _3S.CoDeSys.Host
{
    public class Frame : IFrame8
    {
        private readonly List<IView> _views = new List<IView>();
        private readonly Dictionary<IView, Guid> _factoryOfView = new Dictionary<IView, Guid>();
        private IView _activeView;

        public event ViewCancelEventHandler ViewClosing;
        public event EventHandler ActiveViewChanged;
        /// <summary>A view was added to the frame (the main window shows it).</summary>
        public event EventHandler<ViewEventArgs> ViewOpened;
        /// <summary>A view was closed (the main window removes it).</summary>
        public event EventHandler<ViewEventArgs> ViewClosed;
        /// <summary>The message view was asked for, on a category.</summary>
        public event EventHandler<MessageViewEventArgs> MessageViewRequested;

        public IView ActiveView
        {
            get { return _activeView; }
            set
            {
                if (_activeView == value)
                    return;
                _activeView = value;
                ActiveViewChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public IMessageService MessageService
        {
            get { return SystemInstances.Engine.MessageService; }
        }

        public IView[] GetViews() { return _views.ToArray(); }

        public IEditorView[] GetEditorViews() { return _views.OfType<IEditorView>().ToArray(); }

        /// <summary>Adds a view that the host itself made, such as its navigator.</summary>
        public void AddView(IView view)
        {
            if (_views.Contains(view))
                return;
            _views.Add(view);
            ViewOpened?.Invoke(this, new ViewEventArgs(view));
        }

        /// <summary>Opens the view of the factory with that TypeGuid; a view of that factory that is still open is handed back instead.</summary>
        public IView OpenView(Guid factoryGuid, object parameter)
        {
            IView open = _views.FirstOrDefault(v => _factoryOfView.ContainsKey(v) && _factoryOfView[v] == factoryGuid);
            if (open != null)
                return open;
            IView view = ComponentManager.Singleton.CreateInstance<IViewFactory>(factoryGuid).Create();
            if (view == null)
                return null;
            _factoryOfView[view] = factoryGuid;
            AddView(view);
            return view;
        }

        /// <summary>
        /// Opens the object's editor through the first editor factory of the plug-ins that accepts the
        /// object's type; a factory may hand back a view that is already open. A device object that no
        /// factory accepts opens in the host's generic device editor.
        /// </summary>
        public IEditorView OpenEditorView(int nProjectHandle, Guid objectGuid)
        {
            IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            foreach (Type type in HostSetup.PlugIns.SelectMany(a => a.GetTypes()))
            {
                if (type.IsAbstract || !typeof(IModelessEditorViewFactory).IsAssignableFrom(type))
                    continue;
                var factory = (IModelessEditorViewFactory)Activator.CreateInstance(type, true);
                if (!factory.AcceptsObjectType(stub.ObjectType, new Type[0]))
                    continue;
                IEditorView view = factory.Create();
                if (view == null)
                    return null;
                bool isNew = !_views.Contains(view);
                if (isNew)
                    _views.Add(view);
                view.Editor.SetObject(nProjectHandle, objectGuid);
                if (isNew)
                    ViewOpened?.Invoke(this, new ViewEventArgs(view));
                ActiveView = view;
                return view;
            }
            // No plug-in edits the object: a device object gets the host's generic device editor, one per object.
            if (!typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                return null;
            DeviceEditorView deviceEditor = _views.OfType<DeviceEditorView>().FirstOrDefault(v => v.ProjectHandle == nProjectHandle && v.ObjectGuid == objectGuid) ?? new DeviceEditorView();
            deviceEditor.SetObject(nProjectHandle, objectGuid);
            AddView(deviceEditor);
            ActiveView = deviceEditor;
            return deviceEditor;
        }

        public void CloseView(IView view)
        {
            if (!_views.Contains(view))
                return;
            var args = new ViewCancelEventArgs(view);
            ViewClosing?.Invoke(this, args);
            if (args.Cancel)
                return;
            _views.Remove(view);
            _factoryOfView.Remove(view);
            if (_activeView == view)
                ActiveView = _views.LastOrDefault();
            ViewClosed?.Invoke(this, new ViewEventArgs(view));
        }

        public void OpenMessageView(IMessageCategory category)
        {
            MessageViewRequested?.Invoke(this, new MessageViewEventArgs(category));
        }
    }

    public class ViewEventArgs : EventArgs
    {
        public ViewEventArgs(IView view) { View = view; }
        public IView View { get; }
    }

    public class MessageViewEventArgs : EventArgs
    {
        public MessageViewEventArgs(IMessageCategory category) { Category = category; }
        public IMessageCategory Category { get; }
    }
}
