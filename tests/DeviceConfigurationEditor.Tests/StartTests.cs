/*
 * Checks start-up: a new project for the makers' PLC gets its network configuration and CPU frame
 * nodes, while another PLC's project gets none. The device manager made by the factory reads the
 * open project's PLC and counts the enabled EtherCAT axes. One test shows a real main window to
 * check that closing a project leaves only navigator views and that a reopened editor gets its
 * companion views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.Host;
using DeviceConfigurationEditor.HardworkConfigObject;
using DeviceConfigurationEditor.UI;
using SyviNia;
using Xunit;

namespace DeviceConfigurationEditor.Tests
{
    /// <summary>Issue 5: the host loads the plug-in and a new project gets its configuration nodes.</summary>
    public class StartTests : HostTest
    {
        /// <summary>
        /// Makes a fresh device manager through the factory on each call.
        /// </summary>
        private static IXJDeviceManager Manager() { return new XJDeviceManagerFactory().CreatDeviceManage(); }

        [Fact]
        public void NewProjectOfTheMakersPlcGetsTheConfigurationNodes()
        {
            NewProject();
            var network = Find<NetworkConfigAccess>();
            Assert.NotNull(network);
            Assert.Equal(Root.ObjectGuid, network.ParentObjectGuid);
            var cpuFrame = Find<LoaclBusAccess>();
            Assert.NotNull(cpuFrame);
            Assert.Equal(network.ObjectGuid, cpuFrame.ParentObjectGuid);

            // The project tree draws them with the texts of the plug-in's navigator extension.
            var tree = Navigator.Controls.OfType<TreeView>().Single();
            // Each node's Tag holds its object GUID; ToDictionary throws if two nodes share one.
            var texts = tree.Nodes.Cast<TreeNode>().SelectMany(Flatten).ToDictionary(n => (Guid)n.Tag, n => n.Text);
            Assert.Equal("Network Configuration", texts[network.ObjectGuid]);
            Assert.Equal("CPU Frame", texts[cpuFrame.ObjectGuid]);
        }

        private static IEnumerable<TreeNode> Flatten(TreeNode node)
        {
            // Pre-order: the node itself, then each child's subtree.
            return new[] { node }.Concat(node.Nodes.Cast<TreeNode>().SelectMany(Flatten));
        }

        [Fact]
        public void ANewProjectInTheWindowClosesTheOldViewsAndItsEditorsGetTheirCompanionViews()
        {
            var window = new MainForm();
            window.Show();
            try
            {
                NewProject();
                Frame.OpenEditorView(Project.Handle, Find<NetworkConfigAccess>().ObjectGuid);
                Frame.OpenEditorView(Project.Handle, Find<LoaclBusAccess>().ObjectGuid);
                HostSetup.CloseProject();
                // After the close every remaining view must be a navigator.
                Assert.All(Frame.GetViews(), v => Assert.IsType<NavigatorControl>(v));
                NewProject();
                Frame.OpenEditorView(Project.Handle, Find<NetworkConfigAccess>().ObjectGuid);
                Assert.Contains(Frame.GetViews(), v => v is NetWorkConfigDeviceTree);
                Assert.Contains(Frame.GetViews(), v => v is HardWareConfigOutPutForm);
            }
            finally { window.Close(); }
        }

        [Fact]
        public void NewProjectOfAnotherPlcGetsNoConfigurationNodes()
        {
            NewProject(OtherPlc);
            Assert.Null(Find<NetworkConfigAccess>());
            Assert.Null(Find<LoaclBusAccess>());
            // For another PLC the manager reports no match and null device info.
            Assert.False(Manager().ActivePlCIsPeltaRoDevice());
            Assert.Null(Manager().ThisPLCDeviceInfo());
        }

        [Fact]
        public void DeviceManagerReadsTheOpenProject()
        {
            NewProject();
            var manager = Manager();
            Assert.Equal("PTR-2416T", manager.ActivePLCCDevice().DeviceInfo.Name);
            Assert.True(manager.ActivePlCIsPeltaRoDevice());
            Assert.Equal("PTR-2416T", manager.ThisPLCDeviceInfo().name);

            var master = AddDevice(Root.ObjectGuid, 64, "0000 0001", "3.5.17.0");
            var drive = AddDevice(master, 65, "100000_10F4094000010000", "1.0.0.0");
            // Axes are the drive's children of device type 1027; one is added if there are none,
            // then one more, so at least two exist.
            var axes = Project.GetNode(drive).Children.Where(g => (Project.GetNode(g).Object as IDeviceObject)?.DeviceIdentification.Type == 1027).ToList();
            if (axes.Count == 0)
                axes.Add(AddDevice(drive, 1027, "0000 0001", "3.5.17.0"));
            axes.Add(AddDevice(drive, 1027, "0000 0001", "3.5.17.0"));
            Assert.Equal(axes.Count, manager.GetEtherCatAxisNum());

            // Disabling the first axis through a modify-and-set cycle must lower the count by one.
            var axis = Objects.GetObjectToModify(Project.Handle, axes[0]);
            ((IDeviceObject)axis.Object).Disable = true;
            Objects.SetObject(axis, true);
            Assert.Equal(axes.Count - 1, manager.GetEtherCatAxisNum());
        }
    }
}
