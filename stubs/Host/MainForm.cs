// Stand-in for the host IDE: the main window of the start program (project tree, views, messages);
// not the IDE's code.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.Core.Messages;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Views;

namespace _3S.CoDeSys.Host
{
    /// <summary>
    /// The project tree on the left; document views (editors) in tabs in the middle, the other views
    /// in tabs on the right; the messages of all categories below.
    /// </summary>
    public class MainForm : Form
    {
        private readonly Frame _frame = (Frame)SystemInstances.Engine.Frame;
        private readonly MessageStorage _messageStorage = (MessageStorage)SystemInstances.MessageStorage;
        private readonly NavigatorControl _navigator = new NavigatorControl { Dock = DockStyle.Fill };
        private readonly TabControl _documents = new TabControl { Dock = DockStyle.Fill };
        private readonly TabControl _tools = new TabControl { Dock = DockStyle.Fill };
        private readonly ListView _messageList = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };
        private readonly SplitContainer _main = new SplitContainer { Dock = DockStyle.Fill };
        private readonly SplitContainer _work = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
        private readonly SplitContainer _views = new SplitContainer { Dock = DockStyle.Fill };
        /// <summary>True while the host adds, selects or removes a tab: the tabs' own events then make no view active.</summary>
        private bool _showing;

        public MainForm()
        {
            Text = "Device configuration (host stand-in)";
            Size = new Size(1300, 850);

            var menu = new MenuStrip();
            var file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add("&New project...", null, (sender, e) => NewProject());
            file.DropDownItems.Add("&Open project...", null, (sender, e) => OpenProject());
            file.DropDownItems.Add("&Save project", null, (sender, e) => SaveProject(false));
            file.DropDownItems.Add("Save project &as...", null, (sender, e) => SaveProject(true));
            file.DropDownItems.Add(new ToolStripSeparator());
            file.DropDownItems.Add("E&xit", null, (sender, e) => Close());
            menu.Items.Add(file);
            var build = new ToolStripMenuItem("&Build");
            build.DropDownItems.Add("&Build", null, (sender, e) => HostCommands.Build());
            menu.Items.Add(build);
            menu.Items.Insert(1, CommandMenu("&Edit", StandardCommands.EditCategory));
            menu.Items.Insert(2, CommandMenu("&Project", StandardCommands.ObjectCategory));
            menu.Items.Insert(2, CommandMenu("&View", StandardCommands.ViewCategory));
            var online = new ToolStripMenuItem("&Online");
            var login = online.DropDownItems.Add("&Login", null, (sender, e) => Login(true));
            var logout = online.DropDownItems.Add("Log&out", null, (sender, e) => Login(false));
            online.DropDownOpening += (sender, e) => logout.Enabled = !(login.Enabled = ((OnlineManager)SystemInstances.OnlineMgr).GetLoggedInApplications(false).Length == 0);
            menu.Items.Add(online);

            _views.Panel1.Controls.Add(_documents);
            _views.Panel2.Controls.Add(_tools);
            _work.Panel1.Controls.Add(_views);
            _work.Panel2.Controls.Add(_messageList);
            _main.Panel1.Controls.Add(_navigator);
            _main.Panel2.Controls.Add(_work);
            Controls.Add(_main);
            Controls.Add(menu);
            MainMenuStrip = menu;

            var tabMenu = new ContextMenuStrip();
            tabMenu.Items.Add("Close", null, (sender, e) => CloseSelectedView((TabControl)tabMenu.SourceControl));
            // The menu is the tab headers' own: a right click inside a view is left to the view.
            tabMenu.Opening += (sender, e) => e.Cancel = !OverTabHeader((TabControl)tabMenu.SourceControl);
            Application.AddMessageFilter(new ViewMouseFilter(this));
            foreach (TabControl tabs in new[] { _documents, _tools })
            {
                tabs.ContextMenuStrip = tabMenu;
                tabs.MouseDown += OnTabMouseDown;
                tabs.Selected += OnTabSelected;
            }

            _messageList.Columns.Add("Category", 120);
            _messageList.Columns.Add("Severity", 70);
            _messageList.Columns.Add("Text", 700);
            _messageList.Columns.Add("Object", 200);
            _messageList.DoubleClick += OnMessageDoubleClick;

            EventHandler<ViewEventArgs> viewOpened = (sender, e) => ShowView(e.View), viewClosed = (sender, e) => RemoveView(e.View);
            EventHandler activeViewChanged = (sender, e) => SelectTab(_frame.ActiveView), messagesChanged = (sender, e) => FillMessages();
            EventHandler<MessageViewEventArgs> messageViewRequested = (sender, e) => SelectCategory(e.Category);
            _frame.ViewOpened += viewOpened;
            _frame.ViewClosed += viewClosed;
            _frame.ActiveViewChanged += activeViewChanged;
            _frame.MessageViewRequested += messageViewRequested;
            _messageStorage.MessagesChanged += messagesChanged;
            // A closed window no longer follows the host's views and messages.
            FormClosed += (sender, e) =>
            {
                _frame.ViewOpened -= viewOpened;
                _frame.ViewClosed -= viewClosed;
                _frame.ActiveViewChanged -= activeViewChanged;
                _frame.MessageViewRequested -= messageViewRequested;
                _messageStorage.MessagesChanged -= messagesChanged;
            };
            FillMessages();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _main.SplitterDistance = 260;
            _work.SplitterDistance = _work.Height - 200;
            _views.SplitterDistance = _views.Width * 2 / 3;
        }

        /// <summary>File ▸ New project: the chosen PLC goes into a new project; the open project and its views are closed first.</summary>
        private void NewProject()
        {
            IDeviceIdentification plc;
            using (var dialog = new DeviceDialog("New project", true))
            {
                if (dialog.ShowDialog(this) != DialogResult.OK || dialog.Device == null)
                    return;
                plc = dialog.Device;
            }
            HostSetup.CloseProject();
            HostSetup.NewProject("Untitled", plc);
            _projectPath = null;
        }

        /// <summary>The file of the open project; null until it is saved or when it was not opened from one.</summary>
        private string _projectPath;
        private const string ProjectFilter = "Project files (*.xml)|*.xml|All files (*.*)|*.*";

        /// <summary>File ▸ Open project: the open project and its views are closed, then the chosen file is opened.</summary>
        private void OpenProject()
        {
            string path;
            using (var dialog = new OpenFileDialog { Filter = ProjectFilter })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                path = dialog.FileName;
            }
            HostSetup.CloseProject();
            ProjectFile.Open(path);
            _projectPath = path;
        }

        /// <summary>File ▸ Save project (to its file; asks for one if it has none) and Save project as.</summary>
        private void SaveProject(bool bAs)
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null)
                return;
            if (bAs || _projectPath == null)
            {
                using (var dialog = new SaveFileDialog { Filter = ProjectFilter })
                {
                    if (dialog.ShowDialog(this) != DialogResult.OK)
                        return;
                    _projectPath = dialog.FileName;
                }
            }
            // Through the command manager, so that a plug-in's customization of File Save runs it.
            ((CommandManager)SystemInstances.Engine.CommandManager).ExecuteCommand(new Guid("{0e1415d3-e28c-46ec-93b1-10a1d470f9df}"), new[] { _projectPath });
        }

        /// <summary>A menu of the command manager's commands of the category, filled each time it opens.</summary>
        private static ToolStripMenuItem CommandMenu(string text, Guid category)
        {
            var commands = (CommandManager)SystemInstances.Engine.CommandManager;
            var item = new ToolStripMenuItem(text);
            commands.FillMenu(item.DropDownItems, false, category);
            item.DropDownOpening += (sender, e) => commands.FillMenu(item.DropDownItems, false, category);
            return item;
        }

        /// <summary>Online ▸ Login / Logout of the primary project's active application; the simulated controller accepts every login.</summary>
        private static void Login(bool bLogin)
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null || project.ActiveApplication == Guid.Empty)
                return;
            var onlineManager = (OnlineManager)SystemInstances.OnlineMgr;
            if (bLogin)
                onlineManager.Login(project.ActiveApplication);
            else
                onlineManager.Logout(project.ActiveApplication);
        }

        #region Views
        /// <summary>Shows the view in a tab: editors and document views in the middle, the others on the right.</summary>
        private void ShowView(IView view)
        {
            Control control = view.Control;
            Form form = control as Form;
            if (form != null)
            {
                form.TopLevel = false;
                form.FormBorderStyle = FormBorderStyle.None;
            }
            control.Dock = DockStyle.Fill;
            var page = new TabPage(view.Caption) { Tag = view };
            page.Controls.Add(control);
            control.Show();
            page.Enter += (sender, e) => { if (!_showing) _frame.ActiveView = view; };
            TabControl tabs = view is IEditorView || (view.DefaultDockingPosition & DockingPosition.Document) != 0 ? _documents : _tools;
            _showing = true;
            tabs.TabPages.Add(page);
            tabs.SelectedTab = page;
            _showing = false;
        }

        /// <summary>The closed view's tab goes; the host disposes the view with its tab.</summary>
        private void RemoveView(IView view)
        {
            TabPage page = PageOf(view);
            if (page == null)
                return;
            _showing = true;
            ((TabControl)page.Parent).TabPages.Remove(page);
            _showing = false;
            page.Dispose();
        }

        private void SelectTab(IView view)
        {
            TabPage page = PageOf(view);
            if (page == null)
                return;
            _showing = true;
            ((TabControl)page.Parent).SelectedTab = page;
            _showing = false;
        }

        private TabPage PageOf(IView view)
        {
            return _documents.TabPages.Cast<TabPage>().Concat(_tools.TabPages.Cast<TabPage>()).FirstOrDefault(p => p.Tag == view);
        }

        /// <summary>The user picked a tab: its view becomes the active view.</summary>
        private void OnTabSelected(object sender, TabControlEventArgs e)
        {
            if (!_showing && e.TabPage != null)
                _frame.ActiveView = (IView)e.TabPage.Tag;
        }

        /// <summary>A right click selects the tab under the mouse, for its context menu.</summary>
        private void OnTabMouseDown(object sender, MouseEventArgs e)
        {
            var tabs = (TabControl)sender;
            if (e.Button != MouseButtons.Right)
                return;
            for (int i = 0; i < tabs.TabCount; i++)
            {
                if (tabs.GetTabRect(i).Contains(e.Location))
                    tabs.SelectedIndex = i;
            }
        }

        private static bool OverTabHeader(TabControl tabs)
        {
            Point point = tabs.PointToClient(MousePosition);
            return Enumerable.Range(0, tabs.TabCount).Any(i => tabs.GetTabRect(i).Contains(point));
        }

        /// <summary>
        /// As the IDE's docking windows do: a mouse press inside a view makes it the active view and gives it
        /// the keyboard when the keyboard is elsewhere; arrow keys stay with a view form that has the keyboard
        /// (the main window's containers would move the keyboard with them); the wheel goes to the control
        /// under the mouse (Mono hands it to the control with the keyboard).
        /// </summary>
        private sealed class ViewMouseFilter : IMessageFilter
        {
            private const int WM_KEYDOWN = 0x0100, WM_LBUTTONDOWN = 0x0201, WM_RBUTTONDOWN = 0x0204, WM_MOUSEWHEEL = 0x020A;
            private readonly MainForm _owner;

            public ViewMouseFilter(MainForm owner) { _owner = owner; }

            public bool PreFilterMessage(ref Message m)
            {
                Keys key = (Keys)(int)m.WParam;
                if (m.Msg == WM_KEYDOWN && (key == Keys.Left || key == Keys.Right || key == Keys.Up || key == Keys.Down))
                {
                    Form form = Control.FromHandle(m.HWnd) as Form;
                    if (form == null || !_owner._frame.GetViews().Any(v => v.Control == form))
                        return false;
                    Send(form, m);
                    return true;
                }
                if (m.Msg == WM_MOUSEWHEEL)
                {
                    Control under = _owner;
                    for (Control child = under; child != null; child = under.GetChildAtPoint(under.PointToClient(MousePosition), GetChildAtPointSkip.Invisible))
                        under = child;
                    if (under == _owner || under.Handle == m.HWnd)
                        return false;
                    Send(under, Message.Create(under.Handle, m.Msg, m.WParam, m.LParam));
                    return true;
                }
                if (m.Msg != WM_LBUTTONDOWN && m.Msg != WM_RBUTTONDOWN)
                    return false;
                for (Control control = Control.FromChildHandle(m.HWnd); control != null; control = control.Parent)
                {
                    IView view = (control as TabPage)?.Tag as IView;
                    if (view == null)
                        continue;
                    _owner._frame.ActiveView = view;
                    if (!view.Control.ContainsFocus)
                        view.Control.Focus();
                    break;
                }
                return false;
            }

            /// <summary>The control handles the message itself, without the key preprocessing of its containers.</summary>
            private static void Send(Control control, Message m)
            {
                typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(control, new object[] { m });
            }
        }

        private void CloseSelectedView(TabControl tabs)
        {
            if (tabs != null && tabs.SelectedTab != null)
                _frame.CloseView((IView)tabs.SelectedTab.Tag);
        }
        #endregion

        #region Messages
        /// <summary>Lists the messages of all categories, category by category.</summary>
        private void FillMessages()
        {
            _messageList.BeginUpdate();
            _messageList.Items.Clear();
            foreach (IMessageCategory category in _messageStorage.Categories)
            {
                foreach (IMessage message in _messageStorage.GetMessages(category))
                {
                    var item = new ListViewItem(new[] { category.Text, message.Severity.ToString(), message.Text, ObjectName(message) });
                    item.Tag = message;
                    item.Name = category.GetType().FullName;
                    _messageList.Items.Add(item);
                }
            }
            _messageList.EndUpdate();
        }

        private static string ObjectName(IMessage message)
        {
            if (!SystemInstances.ObjectMgr.ExistsObject(ProjectHandleOf(message), message.ObjectGuid))
                return "";
            return SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandleOf(message), message.ObjectGuid).Name;
        }

        /// <summary>The project of the message's object; a message with handle -1 names no project and means the primary one.</summary>
        private static int ProjectHandleOf(IMessage message)
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            return message.ProjectHandle == -1 && project != null ? project.Handle : message.ProjectHandle;
        }

        /// <summary>The message view was asked for on a category: its messages are selected.</summary>
        private void SelectCategory(IMessageCategory category)
        {
            _messageList.SelectedItems.Clear();
            foreach (ListViewItem item in _messageList.Items)
                item.Selected = item.Name == category.GetType().FullName;
            if (_messageList.SelectedItems.Count > 0)
                _messageList.SelectedItems[0].EnsureVisible();
        }

        /// <summary>A double click on a message selects its object in the project tree.</summary>
        private void OnMessageDoubleClick(object sender, EventArgs e)
        {
            if (_messageList.SelectedItems.Count == 0)
                return;
            var message = (IMessage)_messageList.SelectedItems[0].Tag;
            if (!SystemInstances.ObjectMgr.ExistsObject(ProjectHandleOf(message), message.ObjectGuid))
                return;
            IStructuredView view = SystemInstances.ObjectMgr.GetStructuredView(ProjectHandleOf(message), _navigator.StructuredViewGuid);
            _navigator.SelectedSVNodes = new[] { view.GetNode(message.ObjectGuid) };
        }
        #endregion
    }
}
