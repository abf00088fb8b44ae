// Stand-in for the host IDE's API (views and frame): not the IDE's code.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using _3S.CoDeSys.Core.Objects;

namespace _3S.CoDeSys.Core.Views
{
    /// <summary>Where the frame may dock a view; the values combine.</summary>
    [Flags]
    public enum DockingPosition
    {
        Floating = 1,
        Left = 2,
        Right = 4,
        Bottom = 8,
        Document = 16
    }

    public interface IView
    {
        Control Control { get; }
        Control[] Panes { get; }
        string Caption { get; }
        string Description { get; }
        Icon SmallIcon { get; }
        Icon LargeIcon { get; }
        DockingPosition DefaultDockingPosition { get; }
        DockingPosition PossibleDockingPositions { get; }
        bool CanExecuteStandardCommand(Guid commandGuid);
        void ExecuteStandardCommand(Guid commandGuid);
    }

    public interface IEditorView : IView
    {
        IEditor Editor { get; }
    }

    public interface IViewFactory
    {
        string Name { get; }
        string Description { get; }
        Icon SmallIcon { get; }
        Icon LargeIcon { get; }
        IView Create();
    }

    public interface IModelessEditorViewFactory
    {
        string Name { get; }
        string Description { get; }
        Icon SmallIcon { get; }
        Icon LargeIcon { get; }
        IEditorView Create();
        bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes);
    }

    public interface IFrame
    {
        IView ActiveView { get; set; }
        IView[] GetViews();
        IEditorView[] GetEditorViews();
        /// <summary>Opens a view made by the view factory with this TypeGuid.</summary>
        IView OpenView(Guid factoryGuid, object parameter);
        void CloseView(IView view);
        IMessageService MessageService { get; }
        /// <summary>Opens (or activates) the editor the host registers for this object, as a double click in the navigator does.</summary>
        IEditorView OpenEditorView(int nProjectHandle, Guid objectGuid);
        /// <summary>Shows the message view on this message category.</summary>
        void OpenMessageView(_3S.CoDeSys.Core.Messages.IMessageCategory category);
    }

    public interface IFrame4 : IFrame
    {
        event ViewCancelEventHandler ViewClosing;
    }

    public interface IFrame8 : IFrame4
    {
        event EventHandler ActiveViewChanged;
    }

    public delegate void ViewCancelEventHandler(object sender, ViewCancelEventArgs e);

    public class ViewCancelEventArgs : CancelEventArgs
    {
        public ViewCancelEventArgs(IView view)
        {
            View = view;
        }

        public IView View { get; }
    }
}
