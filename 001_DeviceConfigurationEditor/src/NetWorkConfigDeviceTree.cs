/*
 * Builds the left-docked tree of devices that can be added to the network configuration editor.
 * InitTreeView finds the active PLC's entry in the PLC description data and adds one top-level
 * group per bus kind. Under each group it adds a folder for every port of the matching interface,
 * then fills each folder through the recursive SetNode from the device manager's per-interface
 * device lists. Every node carries an NWNodeTag holding its interface type and, for device nodes,
 * the port number, identification and info. Double-clicking a device node adds it to the open
 * NetWorkConfigForm, and dragging a node starts a copy drag; online mode blocks both.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using _3S.CoDeSys.Core.Components;
using static _3S.CoDeSys.Core.SystemInstances;
using _3S.CoDeSys.Core.Views;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Device;
using SyviNia;
using DeviceConfigurationEditor.Controller;
using DeviceConfigurationEditor.HardworkConfigObject;
using DeviceConfigurationEditor.Util;
using _3S.CoDeSys.DeviceObject;
using SyviNia.PLCDeviceInfoFile;

namespace DeviceConfigurationEditor
{
    /// <summary>
    /// Each Create call returns a new tree view; no open instance is looked up.
    /// </summary>
    [TypeGuid("{EABD4BEB-F9FB-4AD3-9BB2-4097AA8B93C0}")]
    public class DeviceTreeFacory : IViewFactory
    {
        public string Name
        {
            get { return "HardWareDeviceTree"; }
        }

        public string Description
        {
            get { return "HardWareDeviceTree for simple text objects"; }
        }

        public Icon SmallIcon
        {
            get { return Properties.Resources.networksmall; }
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public IView Create()
        {

            return new NetWorkConfigDeviceTree();
        }
    }
    [TypeGuid("{DC08105E-93E5-4194-B7CC-23F89310E8DA}")]
    public class NetWorkConfigDeviceTree : UserControl, IView
    {
        public NetWorkConfigForm NetWorkConfigForm;
        private const int EtherNetIPSlaveDeviceType = 101;        //以太网IP从站设备的type
        private const int EtherCatIPSlaveDeviceType = 65;         //Ethercat从站的type
        /// <summary>
        /// Never assigned here, so Dispose only reaches the base class.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TreeView treeView1;

        public NetWorkConfigDeviceTree()
        {
            InitializeComponent();
            // Needs treeView1 from InitializeComponent; if no project is open yet, the tree stays
            // empty until RefreshTreeView is called.
            InitTreeView();
        }

        public void CloseResource()
        {
            // Removes all nodes; the image list stays until the next InitTreeView replaces it.
            treeView1.Nodes.Clear();
        }

        /// <summary>
        /// Mirrors xJMgtDevices under treeNode, one level per recursion. Folder entries (IsParent)
        /// always get a node tagged as a non-device node, and their children are processed. Leaf
        /// entries get a node only when CommonClass.DeviceLibraryExist accepts their
        /// identification, and a rejected leaf is skipped together with any children it has.
        /// interfaceType and portnum are passed unchanged to every level.
        /// </summary>
        private void SetNode(TreeNode treeNode, List<IXJMgtDeviceInfo> xJMgtDevices, InterfaceType interfaceType,int portnum)
        {
            foreach (IXJMgtDeviceInfo xJMgtDevice in xJMgtDevices)
            {
                if (!xJMgtDevice.IsParent)
                {
                    if (CommonClass.DeviceLibraryExist(xJMgtDevice.DeviceIdentification))
                    {
                        TreeNode node = treeNode.Nodes.Add(xJMgtDevice.NodeName);
                        node.Tag = new NWNodeTag(interfaceType, true, xJMgtDevice.DeviceIdentification,
                             xJMgtDevice.DeviceInfo,portnum);
                        // The tooltip shows the device's name and vendor on two lines;
                        // InitTreeView turns on ShowNodeToolTips.
                        string title = "Name: " + ((NWNodeTag)node.Tag).DeviceInfo.Name + "\n";
       
                        title += "Vendor: " + ((NWNodeTag)node.Tag).DeviceInfo.Vendor + "\n";

                        node.ToolTipText = title;
                        node.ImageKey = "node";
                        node.SelectedImageKey = "node";
                        // A null or empty child list ends the recursion for this branch.
                        if (xJMgtDevice.xJMgtDeviceInfoList != null && xJMgtDevice.xJMgtDeviceInfoList.Count > 0)
                        {
                            SetNode(node, xJMgtDevice.xJMgtDeviceInfoList, interfaceType,portnum);
                        }
                    }
                }
                else
                {
                    TreeNode node = treeNode.Nodes.Add(xJMgtDevice.NodeName);
                    node.ImageKey = "folder";
                    node.SelectedImageKey = "folder";
                    node.Tag = new NWNodeTag(interfaceType, false);
                    if (xJMgtDevice.xJMgtDeviceInfoList != null && xJMgtDevice.xJMgtDeviceInfoList.Count > 0)
                    {
                        SetNode(node, xJMgtDevice.xJMgtDeviceInfoList, interfaceType,portnum);
                    }
                }
            }
        }

        public void InitTreeView()
        {
            // Clearing first makes each rebuild replace the tree instead of appending to it.
            treeView1.Nodes.Clear();
            treeView1.ShowNodeToolTips = true;
            // The previous image list is disposed before a new one takes its place, so each
            // rebuild leaves one live list.
            treeView1.ImageList?.Dispose();
            treeView1.ImageList = new ImageList();
            // The keys "folder" and "node" are the ImageKey values that group nodes and device
            // nodes use below.
            treeView1.ImageList.Images.Add("folder", Properties.Resources.folder);
            treeView1.ImageList.Images.Add("node", Properties.Resources.netNodeimg);
             // Without a primary project, nothing is added beyond the image list.
             if (Engine.Projects.PrimaryProject == null)
                return;
            SyviNia.PLCDeviceInfoFile.PLCDeviceDescriptDefine plcDevices = SyviNia.PLCDeviceInfoFile.PLCDeviceDescriptDefine.InstancePLCData;

            // The device manager is created as a component from a fixed GUID; it supplies the
            // device lists per interface type and the active PLC device.
            IXJDeviceManagerFactory factory = ComponentManager.Singleton.CreateInstance<IXJDeviceManagerFactory>(new Guid("C8B71337-BD78-47C6-B1B8-2B154182BFF9"));
            IXJDeviceManager deviceManager = factory.CreatDeviceManage();
   
    

            // Read below with the indexer for each interface type that has ports, so a key missing
            // from this dictionary raises KeyNotFoundException.
            Dictionary<InterfaceType, List<IXJMgtDeviceInfo>> xJMgtDevicesDictionary = deviceManager.GetNetWorkDevice();
            IDeviceObject plcDeviceObject = deviceManager.ActivePLCCDevice();
           
                IProject proj = Engine.Projects.PrimaryProject;
                LoaclBusAccess temLoaclBusAccess = null;
                // Keeps the last existing project object whose type is LoaclBusAccess or derived
                // from it; if none exists, temLoaclBusAccess stays null.
                foreach (Guid g in ObjectMgr.GetAllObjects(proj.Handle))
                {
                    IMetaObjectStub stub = ObjectMgr.GetMetaObjectStub(proj.Handle, g);
                    // 有需要才处理 否则说明是其他接口
                    if (typeof(LoaclBusAccess).IsAssignableFrom(stub.ObjectType) && ObjectMgr.ExistsObject(proj.Handle, g))
                    {
                        temLoaclBusAccess= ObjectMgr.GetObjectToRead(proj.Handle, g).Object as LoaclBusAccess;
                    }

                }
                // Read only in the serial-port branch, for its isDynamicNetWork flag.
                SyviNia.PLCDeviceInfoFile.PlcDevice thisDevice = CommonClass.DeviceManager.ThisPLCDeviceInfo();
                // Without an active PLC device, no top-level groups are created.
                if (plcDeviceObject != null)
                {
                    // All five groups are created whenever a PLC exists, even if no port ends up
                    // under some of them.
                    TreeNode serialPortNode = treeView1.Nodes.Add(Res.SerialPort);
                    TreeNode canNode = treeView1.Nodes.Add("CANOPEN");
                    TreeNode ethernetNode = treeView1.Nodes.Add("ETHERNET");
                    TreeNode etherCatNode = treeView1.Nodes.Add("ETHERCAT");
                    TreeNode etherNetIpNode = treeView1.Nodes.Add("ETHERNETIP");
                    foreach (SyviNia.PLCDeviceInfoFile.PlcDevice pLCDeviceInfo in plcDevices.PlcDevices)
                    {
                        // Picks the description entry whose DevType, converted with
                        // Convert.ToInt32, equals the PLC's identification type and whose DevId
                        // equals its id.
                        if ((Convert.ToInt32(pLCDeviceInfo.DevType) == plcDeviceObject.DeviceIdentification.Type) && pLCDeviceInfo.DevId == plcDeviceObject.DeviceIdentification.Id)
                        {
                            foreach (Interface pLCDeviceInterface in pLCDeviceInfo.elecInterface.Interfaces)
                            {
                                // Interface types that match no case fall to default and add
                                // nothing.
                                int interfaceType = Convert.ToInt32(pLCDeviceInterface.interfaceType);
                                switch (interfaceType)
                                {
                                    case (int)InterfaceType.IT_COM:         //串口
                                        foreach (Port pLCDevicePort in pLCDeviceInterface.ports)
                                        {
                                            // A port with dynamicSymbolEnum 0 is always listed.
                                            // Any other value is dropped when no LoaclBusAccess
                                            // object exists. Value 1 is also dropped when EDCfgs
                                            // has no module configs, value 2 when BDCfgs has none,
                                            // and values 3 and 4 when the PLC is marked
                                            // isDynamicNetWork.
                                            if (pLCDevicePort.dynamicSymbolEnum != 0)
                                            {
                                                if (temLoaclBusAccess == null)
                                                {
                                                    continue;
                                                }
                                                if (temLoaclBusAccess != null && temLoaclBusAccess.EDCfgs.moduleCfg.Count == 0 && pLCDevicePort.dynamicSymbolEnum == 1)
                                                {
                                                    continue;
                                                }
                                                if (temLoaclBusAccess != null && temLoaclBusAccess.BDCfgs.moduleCfg.Count == 0 && pLCDevicePort.dynamicSymbolEnum == 2)                  
                                                {
                                                    continue;
                                                }
                                                if (thisDevice.isDynamicNetWork&& (pLCDevicePort.dynamicSymbolEnum == 3 || pLCDevicePort.dynamicSymbolEnum == 4))
                                                {
                                                    continue;
                                                }
                                            }
                                                
                                                // Each remaining port becomes a folder under the
                                                // serial group, labelled with the port's value text.
                                                TreeNode node = serialPortNode.Nodes.Add(pLCDevicePort.value);
                                                node.Tag = new NWNodeTag(InterfaceType.IT_COM, false);
                                                node.ImageKey = "folder";
                                                node.SelectedImageKey = "folder";
                                                List<IXJMgtDeviceInfo> xJMgtDevices = xJMgtDevicesDictionary[InterfaceType.IT_COM];
                                                // The same serial device list goes under every
                                                // serial port folder; only portnum in the device
                                                // tags differs between them.
                                                SetNode(node, xJMgtDevices, InterfaceType.IT_COM,pLCDevicePort.portNum);
                                        }
                                        break;
                                    case (int)InterfaceType.IT_ETHERCAT:         //Ethercat
                                        foreach (Port pLCDevicePort in pLCDeviceInterface.ports)
                                        {
                                            // Unlike serial ports, EtherCAT ports are listed
                                            // without any filtering.
                                            TreeNode node = etherCatNode.Nodes.Add(pLCDevicePort.value);
                                            node.Tag = new NWNodeTag(InterfaceType.IT_ETHERCAT, false);
                                            node.ImageKey = "folder";
                                            node.SelectedImageKey = "folder";
                                            List<IXJMgtDeviceInfo> xJMgtDevices = xJMgtDevicesDictionary[InterfaceType.IT_ETHERCAT];
                                            SetNode(node, xJMgtDevices, InterfaceType.IT_ETHERCAT,pLCDevicePort.portNum);
                                        }
                                        break;
                                    case (int)InterfaceType.IT_ETHERNET:           //以太网
                                        foreach (Port pLCDevicePort in pLCDeviceInterface.ports)
                                        {
                                            TreeNode node = ethernetNode.Nodes.Add(pLCDevicePort.value);
                                            node.Tag = new NWNodeTag(InterfaceType.IT_ETHERNET, false);
                                            // The Ethernet, EtherNet/IP and CAN port folders set
                                            // ImageKey but not SelectedImageKey.
                                            node.ImageKey = "folder";
                                            List<IXJMgtDeviceInfo> xJMgtDevices = xJMgtDevicesDictionary[InterfaceType.IT_ETHERNET];
                                            SetNode(node, xJMgtDevices, InterfaceType.IT_ETHERNET,pLCDevicePort.portNum);
                                        }
                                        break;
                                    case (int)InterfaceType.IT_ETHERNETIP:           //以太网
                                        foreach (Port pLCDevicePort in pLCDeviceInterface.ports)
                                        {
                                            TreeNode node = etherNetIpNode.Nodes.Add(pLCDevicePort.value);
                                            node.Tag = new NWNodeTag(InterfaceType.IT_ETHERNETIP, false);
                                            node.ImageKey = "folder";
                                            List<IXJMgtDeviceInfo> xJMgtDevices = xJMgtDevicesDictionary[InterfaceType.IT_ETHERNETIP];
                                            SetNode(node, xJMgtDevices, InterfaceType.IT_ETHERNETIP,pLCDevicePort.portNum);
                                        }
                                        break;
                                    case (int)InterfaceType.IT_CAN://CAN
                                        foreach (Port pLCDevicePort in pLCDeviceInterface.ports)
                                        {
                                            TreeNode node = canNode.Nodes.Add(pLCDevicePort.value);
                                            node.Tag = new NWNodeTag(InterfaceType.IT_CAN, false);
                                            node.ImageKey = "folder";
                                            List<IXJMgtDeviceInfo> xJMgtDevices = xJMgtDevicesDictionary[InterfaceType.IT_CAN];
                                            SetNode(node, xJMgtDevices, InterfaceType.IT_CAN,pLCDevicePort.portNum);
                                        }
                                        break;

                                    default:

                                        break;

                                }
                            }

                        }
                    }

                    // Sorts every level by node text, so groups and ports do not keep the order
                    // they were added in.
                    treeView1.Sort();
                }
            
        }

        /// <summary>
        /// Rebuilds the whole tree from the current project, so expansion and selection are lost.
        /// </summary>
        public void RefreshTreeView()
        {
            InitTreeView();
        }

        private void treeView1_DoubleClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Builds the path of the device tree description XML in a data folder next to the running
        /// executable. The Chinese file is chosen when IsChineseLanguageName accepts the startup
        /// culture name, and the _en file otherwise. The startup culture is the installed UI
        /// culture when the component manager follows the OS, and its specific startup culture
        /// otherwise.
        /// </summary>
        private static string GetConfigDevTreeFileName()
        {
            ComponentManager manager = ComponentManager.Singleton;
            CultureInfo info = manager.SameStartupCultureAsOS
                                   ? CultureInfo.InstalledUICulture
                                   : manager.SpecificStartupCulture;
            String fileName = Process.GetCurrentProcess().MainModule.FileName;
            // Substring keeps everything up to and including the last backslash, so only the
            // folder of the executable remains.
            int start = fileName.LastIndexOf("\\");
            fileName = fileName.Substring(0, start + 1);

            if (IsChineseLanguageName(info.Name))
            {

                fileName = fileName + @"AM600 Data\DeviceTreeDescription.xml";
            }
            else
            {
                fileName = fileName + @"AM600 Data\DeviceTreeDescription_en.xml";
            }
           
            return fileName;
        }

        /// <summary>
        /// Case-insensitive exact match on four names; for example "zh-Hans" returns true, while
        /// "zh-TW" and "zh-Hant" return false.
        /// </summary>
        public static bool IsChineseLanguageName(string sLanguageName)
        {
            return(sLanguageName.Equals( "zh",StringComparison.OrdinalIgnoreCase) ||
                     sLanguageName.Equals("zh-HANS", StringComparison.OrdinalIgnoreCase) ||
                     sLanguageName.Equals("zh-CHS", StringComparison.OrdinalIgnoreCase) ||
                     sLanguageName.Equals("zh-CN", StringComparison.OrdinalIgnoreCase)
                    )
                ;
        }

        #region 实现IView接口
        public Control Control
        {
            get { return this; }
        }

        public string Caption
        {
            get { return Res.ListOfNetworkConnectedDevices; }
        }

        public string Description
        {
            get { return "Editor for simple text objects"; }
        }

        public DockingPosition DefaultDockingPosition
        {
            // Docks left by default and may move only to the left or right side.
            get { return DockingPosition.Left; }
        }
        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Left | DockingPosition.Right; }
        }

        public Icon SmallIcon
        {
            get { return Properties.Resources.SimpleTextIcon1; }
        }

        public Icon LargeIcon
        {
            get { return Properties.Resources.SimpleTextIcon1; }
        }

        public Control[] Panes
        {
            get { return null; }
        }

        /// <summary>
        /// Every standard command is reported as available, though ExecuteStandardCommand ignores
        /// them all.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return true;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }
        #endregion

        /// <summary>
        /// No drag starts in online mode. The dragged node is selected first, and a left-button
        /// drag starts a copy drag with the TreeNode itself as the data. Folder nodes are not
        /// excluded here.
        /// </summary>
        private void treeView1_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (CommFunClass.IsOnlineMode())
                return;
            TreeNode node = e.Item as TreeNode;
            treeView1.SelectedNode = node;
            if (e.Button == MouseButtons.Left)
                DoDragDrop(e.Item, DragDropEffects.Copy);
        }

        /// <summary>
        /// Ignores online mode, nodes without a tag and folder nodes. For a device node, the first
        /// open NetWorkConfigForm gets AddSlaveDev with the tag's interface type, port and
        /// identification, the node text as name and the info's description. Bitmap drawing is
        /// switched off around that call and back on after it.
        /// </summary>
        private void treeView1_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (CommFunClass.IsOnlineMode())
                return;
            NWNodeTag nodeTag = e.Node.Tag as NWNodeTag;
            if (nodeTag == null || !nodeTag.isDeviceNode)
                return;
            
            foreach (IEditorView view in Engine.Frame.GetEditorViews())
            {
                if (typeof(NetWorkConfigForm) == view.GetType())
                {
                    (view as NetWorkConfigForm).EnableDrawBitMap(false);
                    (view as NetWorkConfigForm).AddSlaveDev(nodeTag.Type,nodeTag.PortNum, nodeTag.DeviceIdentification.Type,
                                    nodeTag.DeviceIdentification.Id, nodeTag.DeviceIdentification.Version,e.Node.Text, nodeTag.DeviceInfo.Description);
                    (view as NetWorkConfigForm).EnableDrawBitMap(true);
                    // Only the first matching editor receives the device.
                    break;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Makes the tree fill the control and wires up its drag and double-click handlers.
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
            this.treeView1.Size = new System.Drawing.Size(302, 670);
            this.treeView1.TabIndex = 0;
            this.treeView1.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeView1_ItemDrag);
            this.treeView1.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseDoubleClick);
            this.treeView1.DoubleClick += new System.EventHandler(this.treeView1_DoubleClick);
            // 
            // NetWorkConfigDeviceTree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeView1);
            this.Name = "NetWorkConfigDeviceTree";
            this.Size = new System.Drawing.Size(302, 670);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Data attached to each tree node's Tag. Folder nodes come from the two-argument constructor,
    /// which leaves DeviceIdentification, DeviceInfo and PortNum at their defaults, so read those
    /// only when isDeviceNode is true. No constructor sets NodeName.
    /// </summary>
    public class NWNodeTag
    {
        /// <summary>
        /// 设备信息
        /// </summary>
        public IDeviceIdentification DeviceIdentification;
        public IDeviceInfo DeviceInfo;
        public int PortNum;                 //端口号
        public InterfaceType Type;             //IO模块的类型
        public bool isDeviceNode;               //指设备资源库中的设备节点
        public string NodeName;
        public NWNodeTag()
        {
        }

        public NWNodeTag(InterfaceType interfaceType, bool isDeviceNode)
        {
            this.Type = interfaceType;
            this.isDeviceNode = isDeviceNode;
        }

        public NWNodeTag(InterfaceType interfaceType, bool isDeviceNode, IDeviceIdentification deviceIdentification, IDeviceInfo deviceInfo,int portNum)
        {
            this.Type = interfaceType;
            DeviceIdentification = deviceIdentification;
            this.PortNum = portNum;
            this.isDeviceNode = isDeviceNode;
            DeviceInfo = deviceInfo;
        }
    }
}
