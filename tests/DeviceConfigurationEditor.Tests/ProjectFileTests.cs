/*
 * Exercises saving and opening project files. SaveConfiguredProject builds a project with a
 * coupler added in the network editor and an expansion module added in the tree, then writes it to
 * XML. Reopen loads that XML, optionally edits it as an XDocument, saves it under a new name,
 * closes the current project and its editor views, and opens the edited copy as the new Project.
 * The tests then check how opening keeps, rebuilds or upgrades the configuration, and each test
 * instance works in its own temporary directory, created in the constructor and deleted on
 * disposal.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.Host;
using DeviceConfigurationEditor.AccessObject;
using DeviceConfigurationEditor.HardworkConfigObject;
using DeviceConfigurationEditor.UI;
using SyviNia;
using Xunit;

namespace DeviceConfigurationEditor.Tests
{
    /// <summary>Issue 11: project files (save, open) and the plug-in's load-time jobs.</summary>
    public class ProjectFileTests : HostTest
    {
        /// <summary>
        /// A fresh GUID in N format (32 hex digits, no hyphens) gives each test instance its own
        /// folder, so the saved and edited XML files of one test never collide with those of
        /// another.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "ProjectFileTests", Guid.NewGuid().ToString("N"));

        public ProjectFileTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public override void Dispose()
        {
            // Base disposal runs before the recursive delete; Directory.Delete with true removes
            // the folder and every XML file written into it.
            base.Dispose();
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Looks the field up by name on the runtime type of o, public or not, and casts its value
        /// to T; a wrong name gives a null FieldInfo, so the call throws.
        /// </summary>
        private static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// A new project configured in the network editor (an EtherCAT coupler: master, slave and
        /// EtherCAT frame) and in the project tree (an expansion module on the right of the CPU),
        /// saved as configured.xml.
        /// </summary>
        private string SaveConfiguredProject()
        {
            NewProject();
            // The coupler is added through the opened network editor form rather than the tree, so
            // the saved file holds what that editor produces.
            var network = (NetWorkConfigForm)Frame.OpenEditorView(Project.Handle, Find<NetworkConfigAccess>().ObjectGuid);
            network.AddSlaveDev(InterfaceType.IT_ETHERCAT, 1, 65, "100000_10F4093000010000", "1.0.0.0", "LC3-AP-EC", "coupler");
            // Switches the active view back to the project tree before the tree additions.
            Frame.ActiveView = Navigator;
            // The holder goes under the root and the module under the holder; that module is the
            // one later found in the local bus configuration.
            Guid holder = AddDevice(Root.ObjectGuid, 40102, "1057 0102", "1.0.0.0");
            AddDevice(holder, 40203, "1003", "1.0.0.0");
            string path = Path.Combine(_dir, "configured.xml");
            ProjectFile.Save(Project.Handle, path);
            return path;
        }

        /// <summary>Closes the project and its views, then opens the file, edited, under the name.</summary>
        private void Reopen(string path, string name, Action<XDocument> edit = null)
        {
            // The saved file is never changed: edits go to an in-memory copy written as name +
            // .xml in the same folder, so one saved project can be reopened in several edited
            // forms within a test.
            XDocument doc = XDocument.Load(path);
            edit?.Invoke(doc);
            string edited = Path.Combine(_dir, name + ".xml");
            doc.Save(edited);
            // Every view but the navigator is closed before the project itself, so no editor of
            // the old project stays open when the new one is opened.
            foreach (var view in Frame.GetViews().Where(v => v != Navigator))
                Frame.CloseView(view);
            Objects.CloseProject(Project.Handle);
            // Project is replaced by the opened one, so later calls in the test work on the
            // reopened project.
            Project = ProjectFile.Open(edited);
        }

        private static XElement ObjectNamed(XDocument doc, string name)
        {
            // Single throws if no top-level Object element, or more than one, carries the name, so
            // an edit never silently touches the wrong object.
            return doc.Root.Elements("Object").Single(e => (string)e.Attribute("name") == name);
        }

        private ComDevice EtherCatPort()
        {
            // The network configuration must hold exactly one EtherCAT interface; the cast reads
            // the live configuration object behind the found node.
            return ((NetworkConfigAccess)Find<NetworkConfigAccess>().Object).comDevs.Single(c => c.comType == InterfaceType.IT_ETHERCAT);
        }

        [Fact]
        public void SavedProjectOpensWithItsConfigurationAndTheEditorsShowIt()
        {
            string path = SaveConfiguredProject();
            Reopen(path, "reopened");

            string again = Path.Combine(_dir, "again.xml");
            ProjectFile.Save(Project.Handle, again);
            // A resave of the reopened project must match the first save character for character,
            // so opening neither loses nor adds stored data.
            Assert.Equal(File.ReadAllText(path), File.ReadAllText(again));
            var network = (NetWorkConfigForm)Frame.OpenEditorView(Project.Handle, Find<NetworkConfigAccess>().ObjectGuid);
            ObjectNode slave = Project.AllNodes().Single(n => n.Name == "LC3-AP-EC");
            // The network editor's UpdateOutputForm takes the slave's GUID and fills the output
            // window's DeviceInfodgv grid; cell 1 of row 0 must then hold the device name.
            network.UpdateOutputForm(slave.ObjectGuid);
            Assert.Equal("LC3-AP-EC", Field<DataGridView>(Field<HardWareConfigOutPutForm>(network, "_outputWnd"), "DeviceInfodgv").Rows[0].Cells[1].Value);
            var cpuFrame = (HardWareConfigForm)Frame.OpenEditorView(Project.Handle, Find<LoaclBusAccess>().ObjectGuid);
            ObjectNode module = Project.AllNodes().Single(n => n.Name == "PTR-E16X");
            // The hardware editor's UpdateOutputForm takes no argument, so the module is first
            // selected in the device structured view before the form is updated.
            Project.SelectedSVNodes = new[] { Objects.GetStructuredView(Project.Handle, StructuredView.DeviceViewGuid).GetNode(module.ObjectGuid) };
            cpuFrame.UpdateOutputForm();
            Assert.Equal("PTR-E16X", Field<DataGridView>(Field<HardWareConfigOutPutForm>(cpuFrame, "_outputWnd"), "DeviceInfodgv").Rows[0].Cells[1].Value);
        }

        [Fact]
        public void OpeningAProjectWithoutNetworkConfigurationRunsTheFirstTimeInitialisation()
        {
            string path = SaveConfiguredProject();
            Reopen(path, "noconfig", doc =>
            {
                string network = (string)ObjectNamed(doc, "Network Configuration").Attribute("guid");
                // Removes the network configuration object and its direct children, matched by the
                // parent attribute; deeper descendants stay in the file.
                doc.Root.Elements("Object").Where(e => (string)e.Attribute("guid") == network || (string)e.Attribute("parent") == network).Remove();
            });

            // Opening must rebuild the whole configuration: network node under the root, CPU frame
            // and EtherCAT frame under it, the master mode checked with the coupler as its only
            // slave, the port linked to the new frame, and the expansion module back in the local
            // bus configuration.
            ObjectNode networkNode = Find<NetworkConfigAccess>();
            Assert.Equal(Root.ObjectGuid, networkNode.ParentObjectGuid);
            Assert.Equal(networkNode.ObjectGuid, Find<LoaclBusAccess>().ParentObjectGuid);
            ObjectNode etherCatFrame = Find<EtherCatAccess>();
            Assert.Equal(networkNode.ObjectGuid, etherCatFrame.ParentObjectGuid);
            CommunicateMode master = EtherCatPort().comModes.Single(m => m.isMaster);
            Assert.True(master.isChecked);
            Assert.Equal(new[] { "LC3-AP-EC" }, master.slaveDevices.Select(s => s.salveDeviveName));
            Assert.Equal(etherCatFrame.ObjectGuid, EtherCatPort().frameGuid);
            Assert.Equal(new[] { "PTR-E16X" }, ((LoaclBusAccess)Find<LoaclBusAccess>().Object).EXCfgs.moduleCfg.Select(m => m.moduleName));
        }

        [Fact]
        public void OpeningAFirstVersionProjectReassociatesThePlcAndUpgradesTheData()
        {
            string path = SaveConfiguredProject();
            // Captured before the edit, so the check compares against the version the PLC file
            // lists.
            string listedVersion = MakersPlc.Version;
            // The first version kept a version the PLC file does not list, and no frame links.
            Reopen(path, "firstversion", doc =>
            {
                // The PLC's Device element gets a version of the same basic version that is not
                // listed, and every frameNodeGuid entry is removed, dropping the port-to-frame
                // links.
                ObjectNamed(doc, "PTR-2416T").Element("Device").SetAttributeValue("version", "3.5.17.0_1.0.0_P1");
                doc.Descendants("Entry").Where(e => (string)e.Attribute("key") == "frameNodeGuid").Remove();
            });

            Assert.Equal(listedVersion, ((IDeviceObject)Root.Object).DeviceIdentification.Version);
            Assert.Equal(Find<EtherCatAccess>().ObjectGuid, EtherCatPort().frameGuid);
            // The undo history must have been cleared at least once while the opened data was
            // upgraded.
            Assert.True(Project.UndoManager.ClearCount > 0);

            // A version of another basic version has no listed counterpart: the PLC stays as stored.
            Reopen(path, "otherbasic", doc => ObjectNamed(doc, "PTR-2416T").Element("Device").SetAttributeValue("version", "3.5.16.0_1.0.0_P1"));
            Assert.Equal("3.5.16.0_1.0.0_P1", ((IDeviceObject)Root.Object).DeviceIdentification.Version);
        }

        [Fact]
        public void TheLoadJobsRunWhenTheLibrariesFinishLoadingAfterTheProject()
        {
            string path = SaveConfiguredProject();
            // The as-cast gives null if the system instance is not this LibraryLoader, and the
            // next line would then throw.
            var libraries = ComponentManager.Singleton.GetSystemInstance<_3S.CoDeSys.LibManObject.ILibraryLoader>() as LibraryLoader;
            // Makes the libraries finish loading after the project, so the load jobs must still
            // run when they do; finally restores the default so other tests are unaffected.
            libraries.LibrariesFinishLast = true;
            try
            {
                Reopen(path, "noconfiglate", doc =>
                {
                    string network = (string)ObjectNamed(doc, "Network Configuration").Attribute("guid");
                    doc.Root.Elements("Object").Where(e => (string)e.Attribute("guid") == network || (string)e.Attribute("parent") == network).Remove();
                });
                Assert.NotNull(Find<NetworkConfigAccess>());
                Assert.Equal(Find<EtherCatAccess>().ObjectGuid, EtherCatPort().frameGuid);

                // Only the frame links are removed here; the stored PLC version stays as saved.
                Reopen(path, "firstversionlate", doc => doc.Descendants("Entry").Where(e => (string)e.Attribute("key") == "frameNodeGuid").Remove());
                Assert.Equal(Find<EtherCatAccess>().ObjectGuid, EtherCatPort().frameGuid);
            }
            finally { libraries.LibrariesFinishLast = false; }
        }

        private static CommunicateMode FreeProtocol(NetworkConfigAccess network, int port)
        {
            // Both levels use Single: exactly one serial port with that number, and exactly one
            // free-protocol mode on it, or InvalidOperationException is thrown.
            return network.comDevs.Single(c => c.comType == InterfaceType.IT_COM && c.comPort == port).comModes.Single(m => m.bustype == DeviceBusType.DBT_FREE_PROTOCOL);
        }

        [Fact]
        public void OpeningAProjectWithTheOldFreeProtocolOnOnePortKeepsTheFreeProtocolOfTheOthers()
        {
            NewProject();
            var form = (NetWorkConfigForm)Frame.OpenEditorView(Project.Handle, Find<NetworkConfigAccess>().ObjectGuid);
            // Ports numbered 1 and 2 each get the free protocol checked through the editor's check
            // box.
            foreach (ComDevice com in ((NetworkConfigAccess)Find<NetworkConfigAccess>().Object).comDevs.Where(c => c.comType == InterfaceType.IT_COM && c.comPort <= 2).ToList())
                NetworkEditorTests.ModeBox(form, com.comName, "Free protocol").Checked = true;
            // The first port keeps the free protocol of the first version (device type 40411).
            var meta = Objects.GetObjectToModify(Project.Handle, Find<NetworkConfigAccess>().ObjectGuid);
            FreeProtocol((NetworkConfigAccess)meta.Object, 1).info.DevType = "40411";
            Objects.SetObject(meta, true);
            string path = Path.Combine(_dir, "freeprotocol.xml");
            ProjectFile.Save(Project.Handle, path);
            Reopen(path, "oldfreeprotocol");

            var network = (NetworkConfigAccess)Find<NetworkConfigAccess>().Object;
            // After opening, port 1's old free protocol is unchecked, while port 2 stays checked
            // and has a non-empty GUID.
            Assert.False(FreeProtocol(network, 1).isChecked);
            Assert.True(FreeProtocol(network, 2).isChecked);
            Assert.NotEqual(Guid.Empty, FreeProtocol(network, 2).guid);
        }

        [Fact]
        public void OpeningAProjectWithAnObjectOfUnknownTypeShowsTheError()
        {
            string path = SaveConfiguredProject();
            var shown = ((MessageService)_3S.CoDeSys.Core.SystemInstances.Engine.MessageService).Shown;
            // Messages are counted before the reopen, so only those shown while opening are
            // searched.
            int before = shown.Count;
            // The EtherCAT frame's type GUID is read from the TypeGuidAttribute on its class; the
            // edit then gives that one object a freshly generated type GUID.
            Guid etherCatType = ((TypeGuidAttribute)Attribute.GetCustomAttribute(typeof(EtherCatAccess), typeof(TypeGuidAttribute))).Guid;
            Reopen(path, "unknown", doc => doc.Root.Elements("Object").Single(e => (Guid?)e.Attribute("type") == etherCatType).SetAttributeValue("type", Guid.NewGuid()));

            // The message names the project by the edited file's base name and the object by its
            // tree name, and the unknown object is not loaded.
            Assert.Contains("UnKnowObject(Project Name:unknown,Object Name:EtherCAT Frame)", shown.Skip(before));
            Assert.Null(Find<EtherCatAccess>());
        }

        [Fact]
        public void ClosingAnEditorViewReleasesItsResources()
        {
            NewProject();
            var cpuFrame = (HardWareConfigForm)Frame.OpenEditorView(Project.Handle, Find<LoaclBusAccess>().ObjectGuid);
            // The module list is taken before closing, so the same instance can be inspected after
            // disposal.
            var moduleTree = Field<HardWareConfigDeviceTree>(cpuFrame, "_devTreeWnd");
            Assert.NotEmpty(Field<TreeView>(moduleTree, "treeView1").Nodes);

            Frame.CloseView(cpuFrame);
            // The host disposes a closed view with its tab.
            cpuFrame.Dispose();
            // Disposing the form must empty the module list's tree.
            Assert.Empty(Field<TreeView>(moduleTree, "treeView1").Nodes);
            Assert.True(cpuFrame.IsDisposed);
        }
    }
}
