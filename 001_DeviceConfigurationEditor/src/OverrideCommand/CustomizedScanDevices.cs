/*
 * Customizes the EtherCAT scan command named by its GUID so that a scan which changes the device
 * tree is followed by axis handling. When the single selected object is an EtherCAT master, the
 * subtree under it is captured as an EtherCatTreeNode tree, the original scan runs, and the
 * subtree is captured again. If the two trees differ, every EtherCATSlaveType device in the new
 * tree is passed to CommonClass.Add402Axis under an abortable progress bar. Any other selection
 * simply runs the original command. The command is disabled while an application is logged in or
 * in run or stop state.
 */
using DeviceConfigurationEditor.Controller;
using DeviceConfigurationEditor.Override;
using DeviceConfigurationEditor.UI;
using DeviceConfigurationEditor.Util;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Commands;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Online;
using _3S.CoDeSys.DeviceObject;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DeviceConfigurationEditor.OverrideCommand
{
    [TypeGuid("{4508D8E5-2C35-46FD-A1AF-F3D2710EF0F4}")]
    public class CustomizedScanDevices : MyCommandCustomize
    {
        private static readonly Guid ETHERCATSCAN_CMD_GUID = new Guid("{73b2ca6f-8b4e-45cb-9533-eaa108aaf7f7}");

        public override Guid OriginalCommandGuid
        {
            get
            {
                return ETHERCATSCAN_CMD_GUID;
            }
        }

        /// <summary>
        /// Stub of the first selected node, set by GetEtherCatMasterMo before each capture.
        /// GetTreeNode builds a tree from it only if it is an EtherCAT master.
        /// </summary>
        private IMetaObjectStub _ethercatMasterMo;
        /// <summary>
        /// Each list holds at most one root node. The two lists hold the master's tree before and
        /// after the original scan, and they are cleared and refilled on each capture.
        /// </summary>
        private List<EtherCatTreeNode> _devTreeNodeBefore = new List<EtherCatTreeNode>();
        private List<EtherCatTreeNode> _devTreeNodeAfter = new List<EtherCatTreeNode>();

        /// <summary>
        /// Progress callback shared by InitProgressBar, AddNodeAxis and UnInitProgressBar; it is
        /// null whenever no progress is shown.
        /// </summary>
        IProgressCallback2 callBack;

        public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            // GetSelectedObject gives null unless exactly one node is selected, so a
            // multi-selection always falls through to the original command.
            IDeviceObject selectedDevObj = GetSelectedObject() as IDeviceObject;
            if (IsEtherCatMaster(selectedDevObj))
            {
                ScanEtherCATDevices(arguments, originalCommand);
                return;
            }
            base.ExecuteBatch(arguments, originalCommand);
        }

        private bool IsEtherCatMaster(IDeviceObject selectedDevObj)
        {
            return selectedDevObj != null && selectedDevObj.DeviceIdentification.Type == DeviceManageType.EtherCATMaster;
        }

        private bool IsEtherCatMaster(IMetaObjectStub mo)
        {
            IDeviceIdentification identification = DeviceObjectProc.GetDeviceIdentification(mo);
            return identification != null && identification.Type == DeviceManageType.EtherCATMaster;
        }

        private void ScanEtherCATDevices(string[] arguments, ICommand originalCommand)
        {
            GetEtherCatDevList(_devTreeNodeBefore);
           
            originalCommand.ExecuteBatch(arguments);

            GetEtherCatDevList(_devTreeNodeAfter);

            // Axes are handled only when the trees differ; a scan that leaves the subtree as it
            // was adds nothing.
            if (CheckDevTreeIsChanged())
            {
                //从站发生变化，添加axis对象
                InitProgressBar("Adding Axis",_devTreeNodeAfter[0].AllSubChildrenNum);
                AddNodeAxis(_devTreeNodeAfter[0],callBack);
                UnInitProgressBar();
            }
            
        }

        private void InitProgressBar(string stHeader,int count)
        {
            // With no children the bar is not started and callBack stays null, so AddNodeAxis runs
            // without progress or abort checks.
            if (count <= 0)
                return;
            callBack = SystemInstances.Engine.StartLengthyOperation() as IProgressCallback2;
            if (callBack != null)
            {
                callBack.Abortable = true;
                callBack.NextTask(stHeader, count, String.Empty);
                return;
            }
        }

        private void UnInitProgressBar()
        {
            if (callBack != null)
            {
                callBack.Finish();
                callBack = null;
            }
        }

        /// <summary>
        /// Depth-first walk of the captured tree. Each child is looked up by guid, and only devices
        /// of type EtherCATSlaveType go to CommonClass.Add402Axis, each with one progress tick. An
        /// abort request is checked before every child; returning ends only the current level, and
        /// the levels above check again at their next child.
        /// </summary>
        private void AddNodeAxis(EtherCatTreeNode node,IProgressCallback2 cb)
        {
            int handle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            //对轴对象进行增加
            foreach (EtherCatTreeNode childnode in node.ChildNodeList)
            {
                if (cb != null && cb.Aborting)
                    return;
                IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(handle, childnode.NodeGuid);
                if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
                {
                    IDeviceObject curDevObj = SystemInstances.ObjectMgr.GetObjectToRead(handle, childnode.NodeGuid).Object as IDeviceObject;
                    if (curDevObj.DeviceIdentification.Type == DeviceManageType.EtherCATSlaveType)
                    {
                        CommonClass.Add402Axis(curDevObj.DeviceIdentification.Id, curDevObj);

                        if (cb != null)
                            cb.TaskProgress(string.Format("{0}", curDevObj.MetaObject.Name));
                    }
                }
                AddNodeAxis(childnode,cb);
            }
        }

        public override bool GetEnabled(ICommand originalCommand)
        {
            // Ignores the original command's enabled state: the scan is enabled exactly when
            // ApplicationIsRunning is false.
            return !ApplicationIsRunning();
        }

        private bool ApplicationIsRunning()
        {
            IOnlineApplication[] apps = (SystemInstances.OnlineMgr as IOnlineManager3).GetLoggedInApplications(false);
            if (apps != null && apps.Length > 0)
            {
                // Only the first logged-in application is inspected.
                IOnlineApplication app = apps[0];
                if (app.IsLoggedIn || app.ApplicationState == ApplicationState.run || app.ApplicationState == ApplicationState.stop)
                {
                    return true;
                }
            }
            return false;
        }

        private void GetEtherCatDevList(List<EtherCatTreeNode> treeNode)
        {
            if (!IsProjectExist())
                return;

            if (treeNode != null)
            {
                // Clearing first keeps a capture from mixing with nodes from the previous scan.
                treeNode.Clear();
                //通过选中节点查找
                GetEtherCatMasterMo();
                //获取Master节点
                GetSelectedObject();
                GetTreeNode(_ethercatMasterMo, treeNode);
            }
        }

        private bool CheckDevTreeIsChanged()
        {
            // An empty capture, for example when the first selected node isn't an EtherCAT master,
            // counts as unchanged.
            if (_devTreeNodeBefore.Count <= 0 || _devTreeNodeAfter.Count <= 0)
                return false;
            EtherCatTreeNode nodeBefore = _devTreeNodeBefore[0];
            EtherCatTreeNode nodeAfter = _devTreeNodeAfter[0];
            if (IsNodeSame(nodeBefore, nodeAfter))
                return false;

            return true;
        }

        /// <summary>
        /// Compares guid, depth and child count, then recurses pairwise over the children in order.
        /// Equal AllSubChildrenNum values mean equal ChildNodeList lengths, since both grow only in
        /// AddChildren, so indexing the second list with the first list's index stays in range.
        /// </summary>
        private bool IsNodeSame(EtherCatTreeNode Node, EtherCatTreeNode toCompareNode)
        {
            //首先检查节点信息是否相同
            if (Node.NodeGuid != toCompareNode.NodeGuid ||
                    Node.NodeDeep != toCompareNode.NodeDeep ||
                    Node.AllSubChildrenNum != toCompareNode.AllSubChildrenNum)
                return false;
            //再检查所有子节点
            for (int i = 0; i < Node.ChildNodeList.Count; i++)
            {
                EtherCatTreeNode childNode = Node.ChildNodeList[i];
                EtherCatTreeNode toCompareChildNode = toCompareNode.ChildNodeList[i];

                if (!IsNodeSame(childNode, toCompareChildNode))
                    return false;
            }
            return true;
        }
        private void GetEtherCatMasterMo()
        {
            // Uses the first selected node.
            ISVNode selNode = SystemInstances.Engine.Projects.PrimaryProject.SelectedSVNodes[0];
            selNode.GetObjectToRead();

            _ethercatMasterMo = selNode.GetMetaObjectStub();
        }

        private bool IsProjectExist()
        {
            return SystemInstances.Engine.Projects.PrimaryProject != null;
        }

        private void GetTreeNode(IMetaObjectStub ethercatmaster, List<EtherCatTreeNode> treeNode)
        {
            if (IsEtherCatMaster(ethercatmaster))
            {
                // Depth numbering: the root gets 1, curDeep++ passes 2, and GetMatchDevice raises
                // it to 3 before adding the master's direct children, whose own children then get
                // 4.
                int curDeep = 0;
                ++curDeep;
                //类似创建Root根节点
                EtherCatTreeNode devNode = new EtherCatTreeNode(ethercatmaster.ObjectGuid, curDeep++);
                //将根节点加入列表
                treeNode.Add(devNode);
                GetMatchDevice(ethercatmaster, devNode, curDeep);
            }
        }

        private void GetMatchDevice(IMetaObjectStub mos, EtherCatTreeNode parentNode, int deep)
        {
            int Handle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            deep++;
            // Every sub-object is added, not only devices, so connectors and other objects also
            // count toward AllSubChildrenNum and the before-and-after comparison.
            foreach (Guid Childguid in mos.SubObjectGuids)
            {
                EtherCatTreeNode curNode = new EtherCatTreeNode(Childguid, parentNode, deep);
                parentNode.AddChildren(curNode);  //对父节点添加子节点
                //对子节点递归
                IMetaObjectStub childmos = SystemInstances.ObjectMgr.GetMetaObjectStub(Handle, Childguid);
                GetMatchDevice(childmos, curNode, deep);
            }
        }
    }

    /// <summary>
    /// Node in a snapshot of the object tree under an EtherCAT master; snapshots are compared
    /// between captures and walked to add axes.
    /// </summary>
    public class EtherCatTreeNode
    {
        public EtherCatTreeNode ParentNode { get; set; }
        public int NodeDeep { get; set; }
        public Guid NodeGuid { get; set; }
        public List<EtherCatTreeNode> ChildNodeList { get; set; }
        public bool IsHaveChild { get; set; }
        /// <summary>
        /// Counts the children added directly through AddChildren, not all descendants.
        /// </summary>
        public int AllSubChildrenNum { get; set; }

        /// <summary>
        /// Root constructor; ParentNode stays null.
        /// </summary>
        public EtherCatTreeNode(Guid nodeGuid, int deep)
        {
            ChildNodeList = new List<EtherCatTreeNode>();
            IsHaveChild = false;
            NodeGuid = nodeGuid;
            NodeDeep = deep;
        }
        public EtherCatTreeNode(Guid nodeGuid, EtherCatTreeNode parentNode, int deep)
        {
            ChildNodeList = new List<EtherCatTreeNode>();
            IsHaveChild = false;
            NodeGuid = nodeGuid;
            ParentNode = parentNode;
            NodeDeep = deep;
        }
        public void AddChildren(EtherCatTreeNode childNode)
        {
            // A null child is ignored and changes no counter.
            if (childNode != null)
            {
                ChildNodeList.Add(childNode);
                AllSubChildrenNum++;
                IsHaveChild = true;
            }
        }
    }
}
