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

namespace _3S.CoDeSys.Host
{
    public class Frame : IFrame8
    {
        private readonly List<IView> _views = new List<IView>();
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

        public IView OpenView(Guid factoryGuid, object parameter)
        {
            IView view = ComponentManager.Singleton.CreateInstance<IViewFactory>(factoryGuid).Create();
            if (view == null)
                return null;
            AddView(view);
            return view;
        }

        /// <summary>
        /// Opens the object's editor through the first editor factory of the plug-ins that accepts the
        /// object's type; a factory may hand back a view that is already open.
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
            return null;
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
