/*
 * Popup picker listing the modules that can be added to the active PLC's hardware configuration.
 * The two-argument constructor fills the category captions and builds a tree from the PLC's device
 * tree data: either I/O module categories, or EtherCAT modules grouped by version. Only modules
 * whose device description is installed are kept. Clicking a module passes its tag values to each
 * open HardWareConfigForm and closes the popup; dragging a node starts a copy drag, and losing
 * focus also closes the form. While open, the form removes nodes for uninstalled device
 * descriptions, and it unsubscribes in Dispose.
 */
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.Core.Views;
using _3S.CoDeSys.DeviceObject;
using DeviceConfigurationEditor.Controller;
using DeviceConfigurationEditor.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SyviNia;
using SyviNia.PLCDeviceTreeFile;

namespace DeviceConfigurationEditor.UI
{
    public class InsertModuleForm : Form
    {
        /// <summary>
        /// Category captions, where position i holds the folder for device-data type i + 1, so
        /// positions 0 and 1 are the BD and ED folders. Only the two-argument constructor sets this
        /// array and Init reads it, so that constructor must run first.
        /// </summary>
        private string[] nodelst;
        private System.ComponentModel.IContainer components = null;
        private TreeView treeView1;

        /// <summary>
        /// Subscribes to the shared device repository. Dispose removes the handler; without that,
        /// the repository's delegate would keep referring to the form after it closes.
        /// </summary>
        public InsertModuleForm()
        {
            InitializeComponent();
            CommonClass.DeviceRepos.DescriptionUninstalled += new DeviceRepositoryEventHandler(DeviceRepos_DescriptionUninstalled);
        }

        /// <summary>
        /// Popup for one kind of module, with the folder captions indexed like IoModuleType - 1 and
        /// the given title.
        /// </summary>
        public InsertModuleForm(ModuleType moduleType, string caption) : this()
        {
            // The order of these eleven captions fixes the folder-to-type mapping used by both
            // tree builders, so inserting an entry shifts every later mapping.
            nodelst = new string[] { Res.BDmodule, Res.EDmodule, Res.DigitalInputModule, Res.DigitalOutputModule, Res.DigitalIOModule,
                Res.AnalogInputModule, Res.AnalogOutputModule, Res.AnalogIOModule, Res.TemperatureModule, Res.WeighingModule, Res.SpecialModule };
            this.Text = caption;
            Init(moduleType);
        }

        void DeviceRepos_DescriptionUninstalled(object sender, DeviceRepositoryEventArgs e)
        {
            DelTreeViewNode(this.treeView1.Nodes, e.DeviceIdentification);
        }

        /// <summary>
        /// Depth-first search for device nodes whose Type, Id and Version all match the uninstalled
        /// description. Within one collection, the first match is removed and the scan of that
        /// collection stops. Children of non-matching nodes are searched recursively, so a
        /// description listed under several folders loses one node in each folder.
        /// </summary>
        public void DelTreeViewNode(TreeNodeCollection node, IDeviceIdentification deviceIdentification)
        {
            for (int i = 0; i < node.Count; i++)
            {
                HWNodeTag tag = node[i].Tag as HWNodeTag;
                if (tag != null && tag.isDeviceNode && tag.Type == deviceIdentification.Type
                    && tag.Id == deviceIdentification.Id && tag.Version == deviceIdentification.Version)
                {
                    node.Remove(node[i]);
                    return;
                }
                else
                {
                    DelTreeViewNode(node[i].Nodes, deviceIdentification);
                }
            }
        }
        /// <summary>
        /// Builds the I/O tree from the active PLC's HardwareDev entry. It returns early, leaving
        /// existing nodes in place, when there is no active PLC or the lookup by device name yields
        /// null.
        /// </summary>
        private void InitIoModel()
        {
            IDeviceObject plc = ComponentManager.Singleton.CreateInstance<IXJDeviceManagerFactory>(new Guid("C8B71337-BD78-47C6-B1B8-2B154182BFF9")).CreatDeviceManage().ActivePLCCDevice();
            if (plc == null)
            {
                return;
            }
            HardwareDev dev = DeviceTreeDescriptDefine.InstancePLCData[plc.DeviceInfo.Name];
            if (dev == null)
            {
                return;
            }
            treeView1.Nodes.Clear();
            treeView1.ShowNodeToolTips = true;
            // The image list is rebuilt on every call and the previous one disposed; the keys
            // "folder" and "node" must match the ImageKey values set below.
            treeView1.ImageList?.Dispose();
            treeView1.ImageList = new ImageList();
            treeView1.ImageList.Images.Add("folder", Properties.Resources.folder);
            treeView1.ImageList.Images.Add("node", Properties.Resources.netNodeimg);
            TreeNode root = treeView1.Nodes.Add(Res.IOModule);
            root.Tag = new HWNodeTag(IoModuleType.None, false, false);
            root.ImageKey = "folder";
            root.SelectedImageKey = "folder";
            // Only device-data entries named after ModuleType.IO_MODULE are used, and each one
            // adds its own full set of category folders under the root.
            List<IOModule> model = dev.cpu.CpuIoModule.Where(b => b.name == ModuleType.IO_MODULE.ToString()).ToList();
            foreach (var item in model)
            {
                for (int i = 0; i < nodelst.Length; i++)
                {
                    // The BD folder (index 0) is left out when the CPU reports no BD modules.
                    if (i == 0 && dev.cpu.BDModuleCount == 0)
                        continue;
                    TreeNode ioTreeNode = root.Nodes.Add(nodelst[i]);
                    // Folder tags are not device nodes, so clicks on folders are ignored and
                    // uninstall removal passes over them.
                    ioTreeNode.Tag = new HWNodeTag((IoModuleType)i, false, false);
                    ioTreeNode.ImageKey = "folder";
                    ioTreeNode.SelectedImageKey = "folder";
                    foreach (var subModelType in item.DeviceModules)
                    {
                        // Device data numbers types from 1, hence i + 1. Caption 0 collects type 1
                        // modules with location BD, caption 1 collects type 2 with location ED,
                        // and every later caption uses EX.
                        if (subModelType.type == (i + 1) && subModelType.Modules != null)
                        {
                            foreach (var mod in subModelType.Modules)
                            {
                                TreeNode moduleNode = new TreeNode(mod.moduleName);
                                moduleNode.ImageKey = "node";
                                moduleNode.SelectedImageKey = "node";
                                ExtendLocationEnum location = ExtendLocationEnum.EX;
                                if (i + 1 == 1)
                                {
                                    location = ExtendLocationEnum.BD;
                                }
                                if (i + 1 == 2)
                                {
                                    location = ExtendLocationEnum.ED;
                                }
                                //过滤删除不能配置的模块
                                if (DeviceConfigurationEditor.Controller.CommonClass.DeviceLibraryExist(mod.DevType, mod.DevId, mod.Version))
                                {
                                    // The tag carries what AddModule and DelTreeViewNode need:
                                    // type, id, version, name, description and location.
                                    moduleNode.Tag = new HWNodeTag((IoModuleType)(i + 1), true, mod.DevId, mod.DevType, mod.Version, location, mod.moduleName, mod.description, false);
                                    moduleNode.ToolTipText = mod.description.ToString();
                                    ioTreeNode.Nodes.Add(moduleNode);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Builds the EtherCAT tree like InitIoModel, but adds a version node for each matching
        /// device-data entry and starts at caption index 2. The BD and ED folders therefore never
        /// appear, and every module gets location EX.
        /// </summary>
        private void InitEtherCatModel()
        {
            IDeviceObject plc = ComponentManager.Singleton.CreateInstance<IXJDeviceManagerFactory>(new Guid("C8B71337-BD78-47C6-B1B8-2B154182BFF9")).CreatDeviceManage().ActivePLCCDevice();
            if (plc == null)
            {
                return;
            }
            HardwareDev dev = DeviceTreeDescriptDefine.InstancePLCData[plc.DeviceInfo.Name];
            if (dev == null)
            {
                return;
            }
            treeView1.Nodes.Clear();
            treeView1.ShowNodeToolTips = true;
            treeView1.ImageList?.Dispose();
            treeView1.ImageList = new ImageList();
            treeView1.ImageList.Images.Add("folder", Properties.Resources.folder);
            treeView1.ImageList.Images.Add("node", Properties.Resources.netNodeimg);
            TreeNode root = treeView1.Nodes.Add(Res.IOModule);
            root.Tag = new HWNodeTag(IoModuleType.None, false, false);
            root.ImageKey = "folder";
            root.SelectedImageKey = "folder";
            List<IOModule> model = dev.cpu.CpuIoModule.Where(b => b.name == ModuleType.ETHERCAT_MODULE.ToString()).ToList();
            foreach (var item in model)
            {
                TreeNode versionNode = root.Nodes.Add(item.Version);
                // The third argument marks this as a version node; Init collapses exactly these
                // nodes after expanding the tree.
                versionNode.Tag = new HWNodeTag(IoModuleType.None, false, true);
                versionNode.ImageKey = "folder";
                versionNode.SelectedImageKey = "folder";
                for (int i = 2; i < nodelst.Length; i++)
                {
                    TreeNode ioTreeNode = versionNode.Nodes.Add(nodelst[i]);
                    ioTreeNode.Tag = new HWNodeTag((IoModuleType)i, false, false);
                    ioTreeNode.ImageKey = "folder";
                    ioTreeNode.SelectedImageKey = "folder";
                    foreach (var subModelType in item.DeviceModules)
                    {
                        if (subModelType.type == (i + 1) && subModelType.Modules != null)
                        {
                            foreach (var mod in subModelType.Modules)
                            {
                                TreeNode moduleNode = new TreeNode(mod.moduleName);
                                moduleNode.ImageKey = "node";
                                moduleNode.SelectedImageKey = "node";
                                //过滤删除不能配置的模块
                                if (DeviceConfigurationEditor.Controller.CommonClass.DeviceLibraryExist(mod.DevType, mod.DevId, mod.Version))
                                {
                                    ExtendLocationEnum location = ExtendLocationEnum.EX;
                                    moduleNode.Tag = new HWNodeTag((IoModuleType)(i + 1), true, mod.DevId, mod.DevType, mod.Version, location, mod.moduleName, mod.description, false);
                                    moduleNode.ToolTipText = mod.description.ToString();
                                    ioTreeNode.Nodes.Add(moduleNode);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Only IO_MODULE and ETHERCAT_MODULE build anything, so any other type leaves the tree
        /// empty. For EtherCAT, expanding everything and then collapsing each version node leaves
        /// the root open with the versions closed.
        /// </summary>
        public void Init(ModuleType moduleType)
        {
            if (moduleType == ModuleType.IO_MODULE)
            {
                InitIoModel();
                treeView1.ExpandAll();
            }
            else if (moduleType == ModuleType.ETHERCAT_MODULE)
            {
                InitEtherCatModel();
                treeView1.ExpandAll();
                foreach (TreeNode item in treeView1.Nodes)
                {
                    CollapseVersionNodes(item);
                }
            }
        }
        /// <summary>
        /// 展开所有子节点
        /// </summary>
        /// <param name="tnCurNode">当前节点</param>
        private void CollapseVersionNodes(TreeNode tnCurNode)
        {
            HWNodeTag tag = tnCurNode.Tag as HWNodeTag;
            if (tnCurNode != null)
            {
                if (tag.IsVersionNode)
                {
                    tnCurNode.Collapse();
                }
                foreach (TreeNode tnChildNode in tnCurNode.Nodes)
                {
                    CollapseVersionNodes(tnChildNode);
                }
            }
        }
        /// <summary>
        /// DoDragDrop blocks until the drop finishes or is cancelled, so the form closes
        /// afterwards. A drag with any other button closes the form without dragging.
        /// </summary>
        private void treeView1_ItemDrag(object sender, ItemDragEventArgs e)
        {
            this.treeView1.SelectedNode = e.Item as TreeNode;
            if (e.Button == MouseButtons.Left)
            {
                DoDragDrop(e.Item, DragDropEffects.Copy);
            }
            this.Close();
        }

        /// <summary>
        /// Root, folder and version nodes are ignored. For a module node, every open editor view
        /// whose exact type is HardWareConfigForm receives AddModule with the tag's values;
        /// subclasses do not pass the typeof comparison. The popup then closes.
        /// </summary>
        private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            HWNodeTag tag = e.Node.Tag as HWNodeTag;
            if (tag == null || !tag.isDeviceNode)
            {
                return;
            }
            foreach (var item in SystemInstances.Engine.Frame.GetEditorViews())
            {
                if (typeof(HardWareConfigForm) == item.GetType())
                {
                    (item as HardWareConfigForm).AddModule(tag.moduleType, tag.Type, tag.Id, tag.Version, tag.NodeName, tag.descritp);
                }
            }

            this.Close();
        }

        /// <summary>
        /// Closing on deactivation makes the form behave like a popup that vanishes when focus
        /// moves elsewhere. Any exception from Close is discarded.
        /// </summary>
        private void InsertModuleForm_Deactivate(object sender, EventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Unsubscribing with a new delegate works because delegates compare by target and method.
        /// The image list built by the Init methods is disposed here as well.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                CommonClass.DeviceRepos.DescriptionUninstalled -= new DeviceRepositoryEventHandler(DeviceRepos_DescriptionUninstalled);
                treeView1.ImageList?.Dispose();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// StartPosition is Manual, so the form opens wherever the caller places it. ItemDrag and
        /// NodeMouseClick are the only tree events handled.
        /// </summary>
        private void InitializeComponent()
        {
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.AllowDrop = true;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(263, 420);
            this.treeView1.TabIndex = 0;
            this.treeView1.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeView1_ItemDrag);
            this.treeView1.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseClick);
            // 
            // InsertModuleForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(263, 420);
            this.Controls.Add(this.treeView1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InsertModuleForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "TempForm";
            this.Deactivate += new System.EventHandler(this.InsertModuleForm_Deactivate);
            this.ResumeLayout(false);
        }
    }
}
