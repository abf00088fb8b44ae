/*
 * Provides a dockable view listing the I/O modules available for the active PLC, read from its
 * hardware description and grouped into category folders. Init builds either the plain IO list or
 * the EtherCAT list, which adds a version folder per configuration. A module appears only if its
 * device description exists in the library. Double-clicking a module adds it to every open
 * HardWareConfigForm editor, and dragging it starts a copy drag. When a device description is
 * uninstalled, the matching node is removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using _3S.CoDeSys.Core.Views;
using SyviNia;
using _3S.CoDeSys.DeviceObject;
using SyviNia.PLCDeviceTreeFile;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.Core;
using DeviceConfigurationEditor.Controller;
using _3S.CoDeSys.Core.Components;
using DeviceConfigurationEditor.UI;
using _3S.CoDeSys.Core.Objects;
using DeviceConfigurationEditor.Util;
using DeviceConfigurationEditor.Properties;

namespace DeviceConfigurationEditor.UI
{
    public class HardWareConfigDeviceTree : UserControl, IView
    {
        #region 查询模型库中没用的设备，删除
        private void DeviceRepos_DescriptionUninstalled(object sender, DeviceRepositoryEventArgs e)
        {
            // The search starts from the top-level nodes and walks the whole tree.
            DelTreeViewNode(treeView1.Nodes, e.DeviceIdentification);
        }

        /// <summary>
        /// Only device nodes whose type, id and version all equal the identification are removed;
        /// folder and version nodes are only searched through.
        /// </summary>
        public void DelTreeViewNode(TreeNodeCollection node, IDeviceIdentification deviceIdentification)
        {
            for (int i = 0; i < node.Count; i++)
            {
                HWNodeTag tag = node[i].Tag as HWNodeTag;
                if (tag != null)
                {
                    if (tag.isDeviceNode)
                    {
                        if (tag.Type == deviceIdentification.Type && tag.Id == deviceIdentification.Id && tag.Version == deviceIdentification.Version)
                        {
                            // Removing returns from this collection only, so at most one node per
                            // collection is removed, and the caller keeps scanning its remaining
                            // siblings and their branches.
                            node.Remove(node[i]);
                            return;
                        }
                    }
                }
                // Recurses into every child collection, including those of device nodes.
                DelTreeViewNode(node[i].Nodes, deviceIdentification);
            }
        }
        #endregion
        /// <summary>
        /// 模块列表编辑
        /// </summary>
        public HardWareConfigForm _hwForm = null;
        public void CloseResource()
        {
            treeView1.Nodes.Clear();
        }
        /// <summary>
        /// The index of each caption is the category number: folder i gets IoModuleType i, and
        /// holds description modules whose type is i + 1, so index 0 (BD) matches type 1 and index
        /// 1 (ED) matches type 2.
        /// </summary>
        string[] nodelst;

        /// <summary>
        /// Builds the tree control and the folder captions; an uninstalled description drops out
        /// of the list while it is shown.
        /// </summary>
        public HardWareConfigDeviceTree()
        {
            InitializeComponent();
            nodelst = new string[] { Res.BDmodule, Res.EDmodule, Res.DigitalInputModule, Res.DigitalOutputModule, Res.DigitalIOModule,
                Res.AnalogInputModule, Res.AnalogOutputModule, Res.AnalogIOModule, Res.TemperatureModule, Res.WeighingModule, Res.SpecialModule };
            // The handler stays attached to the shared repository event for the life of the view.
            CommonClass.DeviceRepos.DescriptionUninstalled += new DeviceRepositoryEventHandler(DeviceRepos_DescriptionUninstalled);
        }
        private void InitIoModel()
        {
            // Without an active PLC or a hardware description for its name, it returns before
            // clearing, so the previous tree remains.
            IXJDeviceManagerFactory xilinDeviceManage = ComponentManager.Singleton.CreateInstance<IXJDeviceManagerFactory>(new Guid("C8B71337-BD78-47C6-B1B8-2B154182BFF9"));
            var active = xilinDeviceManage.CreatDeviceManage().ActivePLCCDevice();
            if (active == null)
                return;
            var hardwareDev = DeviceTreeDescriptDefine.InstancePLCData[active.DeviceInfo.Name];

            if (hardwareDev == null)
                return;

            treeView1.Nodes.Clear();
            this.treeView1.ShowNodeToolTips = true;
            // The ImageList is recreated on every rebuild and the previous one disposed. The keys
            // "folder" and "node" must match the ImageKey values set below.
            this.treeView1.ImageList?.Dispose();
            this.treeView1.ImageList = new ImageList();
            this.treeView1.ImageList.Images.Add("folder", Resources.folder);
            this.treeView1.ImageList.Images.Add("node", Resources.netNodeimg);

            TreeNode root = treeView1.Nodes.Add(Res.IOModule);
            root.Tag = new HWNodeTag(IoModuleType.None, false);
            root.ImageKey = "folder";
            root.SelectedImageKey = "folder";

            // Each IO_MODULE configuration of the CPU adds its own set of category folders under
            // the same root.
            foreach (var cpuconfig in hardwareDev.cpu.CpuIoModule.Where(b => b.name == ModuleType.IO_MODULE.ToString()).ToList())
            {
                for (int i = 0; i < nodelst.Length; i++)
                {
                    // The BD folder at index 0 is left out when the CPU reports no BD modules;
                    // every other category folder is added even if it ends up empty.
                    if (i == 0 && hardwareDev.cpu.BDModuleCount == 0)
                        continue;

                    TreeNode categoryNode = root.Nodes.Add(nodelst[i]);
                    categoryNode.Tag = new HWNodeTag((IoModuleType)i, false);
                    categoryNode.ImageKey = "folder";
                    categoryNode.SelectedImageKey = "folder";

                    foreach (var modules in cpuconfig.DeviceModules)
                    {
                        // Example: for i = 1 (ED folder), description modules with type 2 are
                        // placed here, tagged with type 2 and location ED.
                        if (modules.type == i + 1)
                        {
                            if (modules.Modules != null)
                            {
                                foreach (var module in modules.Modules)
                                {
                                    TreeNode moduleNode = new TreeNode(module.moduleName);
                                    moduleNode.ImageKey = "node";
                                    moduleNode.SelectedImageKey = "node";
                                    ExtendLocationEnum location = ExtendLocationEnum.EX;
                                    if (i + 1 == 1)
                                        location = ExtendLocationEnum.BD;

                                    if (i + 1 == 2)
                                        location = ExtendLocationEnum.ED;


                                    // Modules whose device type, id and version are not in the
                                    // library get no node.
                                    if (CommonClass.DeviceLibraryExist(module.DevType, module.DevId, module.Version))
                                    {
                                        // Double-click and drag use the id, type, version,
                                        // location, name and description stored in this tag.
                                        moduleNode.Tag = new HWNodeTag((IoModuleType)i + 1, true, module.DevId, module.DevType,
                                           module.Version, location, module.moduleName, module.description);
                                        moduleNode.ToolTipText = module.description.ToString();
                                        categoryNode.Nodes.Add(moduleNode);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the EtherCAT list, with the same early returns and image setup as the IO list.
        /// </summary>
        private void InitEtherCatModel()
        {
            IXJDeviceManagerFactory xilinDeviceManage = ComponentManager.Singleton.CreateInstance<IXJDeviceManagerFactory>(new Guid("C8B71337-BD78-47C6-B1B8-2B154182BFF9"));
            var active = xilinDeviceManage.CreatDeviceManage().ActivePLCCDevice();

            if (active == null)
                return;

            var hardwareDev = DeviceTreeDescriptDefine.InstancePLCData[active.DeviceInfo.Name];

            if (hardwareDev == null)
                return;

            treeView1.Nodes.Clear();
            this.treeView1.ShowNodeToolTips = true;
            this.treeView1.ImageList?.Dispose();
            this.treeView1.ImageList = new ImageList();
            this.treeView1.ImageList.Images.Add("folder", Resources.folder);
            this.treeView1.ImageList.Images.Add("node", Resources.netNodeimg);

            TreeNode root = treeView1.Nodes.Add(Res.IOModule);
            root.Tag = new HWNodeTag(IoModuleType.None, false);
            root.ImageKey = "folder";
            root.SelectedImageKey = "folder";

            foreach (var cpuconfig in hardwareDev.cpu.CpuIoModule.Where(b => b.name == ModuleType.ETHERCAT_MODULE.ToString()).ToList())
            {
                // Each EtherCAT configuration gets a folder named by its version and flagged as a
                // version node, which Init later collapses.
                TreeNode versionNode = root.Nodes.Add(cpuconfig.Version);
                versionNode.Tag = new HWNodeTag(IoModuleType.None, false, true);
                versionNode.ImageKey = "folder";
                versionNode.SelectedImageKey = "folder";

                // Starts at index 2, so the BD and ED folders never appear here, and every module
                // is given location EX.
                for (int i = 2; i < nodelst.Length; i++)
                {
                    TreeNode categoryNode = versionNode.Nodes.Add(nodelst[i]);
                    categoryNode.Tag = new HWNodeTag((IoModuleType)i, false);
                    categoryNode.ImageKey = "folder";
                    categoryNode.SelectedImageKey = "folder";
                    foreach (var modules in cpuconfig.DeviceModules)
                    {
                        if (modules.type == i + 1)
                        {
                            if (modules.Modules != null)
                            {
                                foreach (var module in modules.Modules)
                                {
                                    TreeNode moduleNode = new TreeNode(module.moduleName);
                                    moduleNode.ImageKey = "node";
                                    moduleNode.SelectedImageKey = "node";
                                    if (CommonClass.DeviceLibraryExist(module.DevType, module.DevId, module.Version))
                                    {
                                        ExtendLocationEnum location = ExtendLocationEnum.EX;
                                        moduleNode.Tag = new HWNodeTag((IoModuleType)i + 1, true, module.DevId, module.DevType
                                            , module.Version, location, module.moduleName, module.description);
                                        moduleNode.ToolTipText = module.description.ToString();
                                        categoryNode.Nodes.Add(moduleNode);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expands the whole tree, then for EtherCAT collapses each version folder, leaving the
        /// root and the version folders showing; any other module type leaves the tree as it is.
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
                foreach (TreeNode rootNode in treeView1.Nodes)
                {
                    CollapseVersionNodes(rootNode);
                }
            }
        }

        /// <summary>
        /// Walks the tree from the given node and reads each node's HWNodeTag, which every node
        /// built by the Init methods has.
        /// </summary>
        private void CollapseVersionNodes(TreeNode tnCurNode)
        {
            HWNodeTag tag = tnCurNode.Tag as HWNodeTag;
            if (tnCurNode != null)
            {
                if (tag.IsVersionNode)
                {
                    tnCurNode.Collapse();
                }
                foreach (TreeNode childNode in tnCurNode.Nodes)
                {
                    CollapseVersionNodes(childNode);
                }
            }
        }

        /// <summary>
        /// The view hosts itself as its control, docked on the right only.
        /// </summary>
        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }

        public string Caption
        {
            get { return Util.Res.ListOfInputAndOutputModule; }
        }

        public void RefleshListView(ModuleType type)
        {
            Init(type);
        }
        public string Description
        {
            get { return "Editor for simple text objects"; }
        }

        public DockingPosition DefaultDockingPosition
        {
            get { return _3S.CoDeSys.Core.Views.DockingPosition.Right; }
        }

        public DockingPosition PossibleDockingPositions
        {
            get { return _3S.CoDeSys.Core.Views.DockingPosition.Right; }
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return Properties.Resources.hardworksmall; }
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public Control[] Panes
        {
            get { return null; }
        }

        /// <summary>
        /// Every standard command is reported as executable, and ExecuteStandardCommand ignores it.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return true;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            return;
        }
        //模块双击下发
        private void treeView1_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Nothing is added while online; only device nodes respond.
            if (CommFunClass.IsOnlineMode())
                return;

            HWNodeTag tag = e.Node.Tag as HWNodeTag;

            if (tag == null || !tag.isDeviceNode)
                return;

            foreach (var form in SystemInstances.Engine.Frame.GetEditorViews())
            {
                // The exact type is compared, and AddModule is called on every open
                // HardWareConfigForm, so two open editors each receive the module.
                if (typeof(HardWareConfigForm) == form.GetType())
                {
                    (form as HardWareConfigForm).AddModule(tag.moduleType, tag.Type, tag.Id, tag.Version, tag.NodeName, tag.descritp);
                }
            }
        }

        //模块拖拽下发
        private void treeView1_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Dragging is ignored while online; the node is selected first, and only the left
            // button starts a Copy drag whose data is the TreeNode itself.
            if (CommFunClass.IsOnlineMode())
                return;

            this.treeView1.SelectedNode = e.Item as TreeNode;
            if (e.Button == MouseButtons.Left)
            {
                this.DoDragDrop(e.Item, DragDropEffects.Copy);
            }
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Built in InitializeComponent with dropping allowed and docked to fill the view.
        /// </summary>
        private System.Windows.Forms.TreeView treeView1;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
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
            this.treeView1.Size = new System.Drawing.Size(389, 583);
            this.treeView1.TabIndex = 0;
            this.treeView1.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeView1_ItemDrag);
            this.treeView1.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseDoubleClick);
            // 
            // HardWareConfigDeviceTree
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeView1);
            this.Name = "HardWareConfigDeviceTree";
            this.Size = new System.Drawing.Size(389, 583);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
