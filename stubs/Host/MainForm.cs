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
        private bool _showing;

        public MainForm()
        {
            Text = "Device configuration (host stand-in)";
            Size = new Size(1300, 850);

            var menu = new MenuStrip();
            var file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add("&New project...", null, (sender, e) => NewProject());
            file.DropDownItems.Add(new ToolStripSeparator());
            file.DropDownItems.Add("E&xit", null, (sender, e) => Close());
            menu.Items.Add(file);
            var build = new ToolStripMenuItem("&Build");
            build.DropDownItems.Add("&Build", null, (sender, e) => HostCommands.Build());
            menu.Items.Add(build);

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

            _frame.ViewOpened += (sender, e) => ShowView(e.View);
            _frame.ViewClosed += (sender, e) => RemoveView(e.View);
            _frame.ActiveViewChanged += (sender, e) => SelectTab(_frame.ActiveView);
            _frame.MessageViewRequested += (sender, e) => SelectCategory(e.Category);
            _messageStorage.MessagesChanged += (sender, e) => FillMessages();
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
            using (var dialog = new NewProjectDialog())
            {
                if (dialog.ShowDialog(this) != DialogResult.OK || dialog.Device == null)
                    return;
                plc = dialog.Device;
            }
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project != null)
            {
                foreach (IView view in _frame.GetViews().Where(v => v != _navigator))
                    _frame.CloseView(view);
                ((ObjectManager)SystemInstances.ObjectMgr).CloseProject(project.Handle);
            }
            HostSetup.NewProject("Untitled", plc);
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
            page.Enter += (sender, e) => _frame.ActiveView = view;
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
            ((TabControl)page.Parent).TabPages.Remove(page);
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

    /// <summary>File ▸ New project: the user picks the project's PLC from the device repository.</summary>
    public class NewProjectDialog : Form
    {
        private readonly CheckBox _plcsOnly = new CheckBox { Text = "PLCs only (type 4096)", Checked = true, Dock = DockStyle.Top };
        private readonly ListView _list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };

        public NewProjectDialog()
        {
            Text = "New project";
            Size = new Size(750, 400);
            StartPosition = FormStartPosition.CenterParent;
            _list.Columns.Add("Name", 180);
            _list.Columns.Add("Vendor", 140);
            _list.Columns.Add("Type", 50);
            _list.Columns.Add("Id", 160);
            _list.Columns.Add("Version", 180);
            _list.DoubleClick += (sender, e) => { DialogResult = DialogResult.OK; };
            _plcsOnly.CheckedChanged += (sender, e) => FillDevices();

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.Add(_list);
            Controls.Add(_plcsOnly);
            Controls.Add(buttons);
            FillDevices();
        }

        /// <summary>The chosen device, null if none is selected.</summary>
        public IDeviceIdentification Device
        {
            get { return _list.SelectedItems.Count == 0 ? null : (IDeviceIdentification)_list.SelectedItems[0].Tag; }
        }

        private void FillDevices()
        {
            _list.Items.Clear();
            foreach (IDeviceDescription device in ComponentManager.Singleton.GetSystemInstance<IDeviceRepository2>().GetAllDevices())
            {
                IDeviceIdentification id = device.DeviceIdentification;
                if (_plcsOnly.Checked && id.Type != 4096)
                    continue;
                var item = new ListViewItem(new[] { device.DeviceInfo.Name, device.DeviceInfo.Vendor, id.Type.ToString(), id.Id, id.Version });
                item.Tag = id;
                _list.Items.Add(item);
            }
            if (_list.Items.Count > 0)
                _list.Items[0].Selected = true;
        }
    }
}
