/*
 * Shows a pop-up tree of the slave devices that can be added to one interface port of the active
 * PLC. SetForm sets the caption and calls InitTreeView. InitTreeView finds the PLC definition
 * matching the active device, picks the interface of the requested type, and adds one folder for
 * the requested port. It then fills that folder from the network-device catalog through the
 * recursive SetNode. Every added node carries an NWNodeTag. Clicking a device node passes its data
 * to each open NetWorkConfigForm through AddSlaveDev, and dragging a node starts a copy drag
 * carrying the TreeNode. The form closes after a click on a device node, after any drag, and
 * whenever it loses activation.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using SyviNia;
using SyviNia.PLCDeviceInfoFile;

using DeviceConfigurationEditor.Controller;
namespace DeviceConfigurationEditor.UI
{
    public partial class InsertDeviceForm : Form
    {
        public InsertDeviceForm()
        {
            InitializeComponent();
            // Hooking Deactivate here makes the window close as soon as focus moves elsewhere.
            this.Deactivate += new System.EventHandler(InsertDeviceForm_Deactivate);
        }
        /// <summary>
        /// 设置节点属性
        /// </summary>
        /// <param name="type"></param>
        /// <param name="comPort"></param>
        /// <param name="formName"></param>
        public void SetForm(InterfaceType type, int comPort, string formName)
        {
            // The caption is set first; the tree is then rebuilt from scratch by InitTreeView.
            this.Text = formName;
            InitTreeView(type, comPort);
        }
        /// <summary>
        /// 失去焦点关闭自己
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertDeviceForm_Deactivate(object sender, System.EventArgs e)
        {
            // Any exception raised by Close is discarded, so losing activation never surfaces an
            // error.
            try
            {
                this.Close();
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// 设置节点
        /// </summary>
        /// <param name="treeNode"></param>
        /// <param name="xJMgtDevices"></param>
        /// <param name="interfaceType"></param>
        /// <param name="portnum"></param>
        private void SetNode(TreeNode treeNode, List<IXJMgtDeviceInfo> xJMgtDevices, InterfaceType interfaceType, int portnum)
        {
            // Entries with IsParent become folder nodes, and the rest become device nodes carrying
            // identification, device info and the port number. Both kinds recurse into
            // xJMgtDeviceInfoList, so a device node can have children of its own.
            foreach (var xJMgtDevice in xJMgtDevices)
            {
                if (!xJMgtDevice.IsParent)
                {
                    var child = treeNode.Nodes.Add(xJMgtDevice.NodeName);
                    child.Tag = new NWNodeTag(interfaceType, true, xJMgtDevice.DeviceIdentification,
                        xJMgtDevice.DeviceInfo, portnum);

                    // The tooltip has two lines, name and vendor. It is visible because
                    // InitTreeView turns on ShowNodeToolTips.
                    string txt = "Name: " + xJMgtDevice.DeviceInfo.Name + "\n";
                    txt += "Vendor: " + xJMgtDevice.DeviceInfo.Vendor + "\n";
                    child.ToolTipText = txt;
                    child.ImageKey = "node";
                    child.SelectedImageKey = "node";

                    // A null or empty child list ends recursion for this branch.
                    if (xJMgtDevice.xJMgtDeviceInfoList != null && xJMgtDevice.xJMgtDeviceInfoList.Count > 0)
                    {
                        SetNode(child, xJMgtDevice.xJMgtDeviceInfoList, interfaceType, portnum);
                    }
                }
                else
                {
                    var child = treeNode.Nodes.Add(xJMgtDevice.NodeName);
                    child.ImageKey = "folder";
                    child.SelectedImageKey = "folder";
                    // Folder tags carry only the interface type and false, with no device
                    // identification or info.
                    child.Tag = new NWNodeTag(interfaceType, false);
                    if (xJMgtDevice.xJMgtDeviceInfoList != null && xJMgtDevice.xJMgtDeviceInfoList.Count > 0)
                    {
                        SetNode(child, xJMgtDevice.xJMgtDeviceInfoList, interfaceType, portnum);
                    }
                }
            }
        }
        /// <summary>
        /// 初始化节点
        /// </summary>
        /// <param name="type"></param>
        /// <param name="comPort"></param>
        public void InitTreeView(InterfaceType type, int comPort)
        {
            // The nodes are cleared and a new ImageList is built on every call. This defines the
            // "folder" and "node" keys that SetNode and the port folders rely on.
            this.treeView1.Nodes.Clear();
            this.treeView1.ShowNodeToolTips = true;
            this.treeView1.ImageList = new ImageList();
            this.treeView1.ImageList.Images.Add("folder", Properties.Resources.folder);
            this.treeView1.ImageList.Images.Add("node", Properties.Resources.netNodeimg);
            // With no primary project, the method returns with an empty, unexpanded tree.
            if (_3S.CoDeSys.Core.SystemInstances.Engine.Projects.PrimaryProject == null)
            {
                return;
            }
            PLCDeviceDescriptDefine deviceDefine = PLCDeviceDescriptDefine.InstancePLCData;
            // The catalog is keyed by interface type. It must contain the type chosen below,
            // because the Dictionary indexer throws KeyNotFoundException for a missing key.
            Dictionary<InterfaceType, List<IXJMgtDeviceInfo>> networkDevices = CommonClass.DeviceManager.GetNetWorkDevice();
            var dev = CommonClass.DeviceManager.ActivePLCCDevice();
            // With no active PLC device, nothing is added, but the empty tree is still expanded.
            if (dev != null)
            {
                foreach (var plcDevice in deviceDefine.PlcDevices)
                {
                    // A definition matches when DevType converted to int equals the identification
                    // Type and DevId equals Id. Every matching definition is processed, and each
                    // adds its own root node.
                    if (System.Convert.ToInt32(plcDevice.DevType) == dev.DeviceIdentification.Type && plcDevice.DevId == dev.DeviceIdentification.Id)
                    {
                        foreach (var inter in plcDevice.elecInterface.Interfaces)
                        {
                            // Only interfaces whose integer type equals the requested type are
                            // used; the switch then picks the root caption.
                            if (inter.interfaceType == (int)type)
                            {
                                switch (inter.interfaceType)
                                {
                                    // Serial uses the localized SerialPort caption; the other
                                    // interfaces use fixed captions.
                                    case (int)InterfaceType.IT_COM:
                                        var node = treeView1.Nodes.Add(DeviceConfigurationEditor.Util.Res.SerialPort);
                                        foreach (var port in inter.ports)
                                        {
                                            // Only the first port whose portNum equals comPort
                                            // gets a folder. The inner break ends the port loop.
                                            // For example, with comPort 2 and ports numbered 1 and
                                            // 2, only port 2's value appears, and its catalog
                                            // devices are tagged with port 2.
                                            if (comPort == port.portNum)
                                            {
                                                var portchild = node.Nodes.Add(port.value);
                                                portchild.Tag = new NWNodeTag(InterfaceType.IT_COM, false);
                                                portchild.ImageKey = "folder";
                                                portchild.SelectedImageKey = "folder";
                                                this.SetNode(portchild, networkDevices[InterfaceType.IT_COM], InterfaceType.IT_COM, port.portNum);
                                                break;
                                            }
                                        }
                                        break;
                                    case (int)InterfaceType.IT_ETHERCAT:
                                        var Ethercatnode = treeView1.Nodes.Add("ETHERCAT");
                                        foreach (var port in inter.ports)
                                        {
                                            if (comPort == port.portNum)
                                            {
                                                var portchild = Ethercatnode.Nodes.Add(port.value);
                                                portchild.Tag = new NWNodeTag(InterfaceType.IT_ETHERCAT, false);
                                                portchild.ImageKey = "folder";
                                                portchild.SelectedImageKey = "folder";
                                                this.SetNode(portchild, networkDevices[InterfaceType.IT_ETHERCAT], InterfaceType.IT_ETHERCAT, port.portNum);
                                                break;
                                            }
                                        }
                                        break;
                                    case (int)InterfaceType.IT_ETHERNET:
                                        var EthernetNode = treeView1.Nodes.Add("ETHERNET");
                                        foreach (var port in inter.ports)
                                        {
                                            if (comPort == port.portNum)
                                            {
                                                var portchild = EthernetNode.Nodes.Add(port.value);
                                                portchild.Tag = new NWNodeTag(InterfaceType.IT_ETHERNET, false);
                                                portchild.ImageKey = "folder";
                                                this.SetNode(portchild, networkDevices[InterfaceType.IT_ETHERNET], InterfaceType.IT_ETHERNET, port.portNum);
                                                break;
                                            }
                                        }
                                        break;
                                    case (int)InterfaceType.IT_ETHERNETIP:
                                        var ETHERNETIPNode = treeView1.Nodes.Add("ETHERNETIP");
                                        foreach (var port in inter.ports)
                                        {
                                            if (comPort == port.portNum)
                                            {
                                                var portchild = ETHERNETIPNode.Nodes.Add(port.value);
                                                portchild.Tag = new NWNodeTag(InterfaceType.IT_ETHERNETIP, false);
                                                portchild.ImageKey = "folder";
                                                this.SetNode(portchild, networkDevices[InterfaceType.IT_ETHERNETIP], InterfaceType.IT_ETHERNETIP, port.portNum);
                                                break;
                                            }
                                        }
                                        break;
                                    case (int)InterfaceType.IT_CAN:
                                        var canOpenNode = treeView1.Nodes.Add("CANOPEN");
                                        foreach (var port in inter.ports)
                                        {
                                            if (comPort == port.portNum)
                                            {
                                                var portchild = canOpenNode.Nodes.Add(port.value);
                                                portchild.Tag = new NWNodeTag(InterfaceType.IT_CAN, false);
                                                portchild.ImageKey = "folder";
                                                this.SetNode(portchild, networkDevices[InterfaceType.IT_CAN], InterfaceType.IT_CAN, port.portNum);
                                                break;
                                            }
                                        }

                                        break;
                                    // Other interface types add no nodes.
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
                // Sorting runs only when an active device exists, and orders the nodes at every
                // level by text.
                treeView1.Sort();
            }
            treeView1.ExpandAll();
        }
        /// <summary>
        /// 拖拽产生数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeView1_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // The dragged node is selected first. The drag itself starts only for the left button,
            // with the TreeNode as the data and Copy as the allowed effect.
            this.treeView1.SelectedNode = e.Item as TreeNode;
            if (e.Button == MouseButtons.Left)
            {
                this.DoDragDrop(e.Item, DragDropEffects.Copy);
            }
            // DoDragDrop returns only when the drag ends, so the form closes afterwards, whatever
            // button started the drag.
            this.Close();
        }
        private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Nodes without an NWNodeTag, or whose tag is not a device node, are ignored and the
            // form stays open.
            var tag = e.Node.Tag as NWNodeTag;
            if (tag == null || !tag.isDeviceNode)
            {
                return;
            }
            // The device is sent to every open editor view whose exact type is NetWorkConfigForm.
            // It passes the interface type, port, device type, id, version, the node text as name,
            // and the description.
            foreach (_3S.CoDeSys.Core.Views.IEditorView view in _3S.CoDeSys.Core.SystemInstances.Engine.Frame.GetEditorViews())
            {
                if (typeof(NetWorkConfigForm) == view.GetType())
                {
                    (view as NetWorkConfigForm).AddSlaveDev(tag.Type, tag.PortNum, tag.DeviceIdentification.Type, tag.DeviceIdentification.Id, tag.DeviceIdentification.Version, e.Node.Text, tag.DeviceInfo.Description);
                }
            }
            // The form closes after forwarding, even when no NetWorkConfigForm was open.
            this.Close();
        }
    }
}
