/*
 * Provides the shared base for customizations of standard commands. Every
 * ICustomizedStandardCommand member forwards to the wrapped original command, so a subclass
 * overrides only the parts it changes, such as visibility or execution. The protected helpers read
 * the primary project's current selection in the structured view. They answer whether it holds
 * exactly one object, a network-configuration or device node, or an axis whose parent isn't also
 * selected, and whether the active view is a hardware or network configuration form. The class has
 * no fields, so each helper reads the selection afresh on every call and can be used from
 * visibility checks and execution alike.
 */
using _3S.CoDeSys.Core.Commands;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.Core;

using System;
using System.Drawing;

using DeviceConfigurationEditor.UI;
using DeviceConfigurationEditor.Controller;

namespace DeviceConfigurationEditor.Override
{
    public abstract class CustomizedStandardCommandBase : ICustomizedStandardCommand
    {
        #region ICustomizedStandardCommand members
        /// <summary>
        /// Guid.Empty by default; subclasses override it to name the standard command they wrap, as
        /// the add-device and scan customizations do.
        /// </summary>
        public virtual Guid OriginalCommandGuid
        {
            get
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// This and the other ICustomizedStandardCommand members below only pass through to the
        /// original command, so behaviour stays unchanged unless a subclass overrides them.
        /// </summary>
        public virtual void AddedToUI(ICommand originalCommand)
        {
            originalCommand.AddedToUI();
        }

        /// <summary>
        /// Gives an object only when exactly one node is selected. No project, an empty selection,
        /// several selected nodes or a node whose object can't be read all give null.
        /// </summary>
        protected IObject GetSelectedObject()
        {
            IProject currentProject = SystemInstances.Engine.Projects.PrimaryProject;
            if (currentProject == null)
            {
                return null;
            }

            ISVNode[] selectedNode = currentProject.SelectedSVNodes;
            if ((selectedNode == null) || selectedNode.Length != 1)
            {
                return null;
            }

            IMetaObject selected = selectedNode[0].GetObjectToRead();
            if (selected == null)
            {
                return null;
            }

            return selected.Object;
        }
        /// <summary>
        /// 判断选中的节点是否在PLC->NetWorkConfiguration下
        /// true : 在
        /// false: 不在
        /// </summary>
        /// <returns></returns>
        protected bool ConfigRefNodeSelected()
        {
            IProject currentProject = SystemInstances.Engine.Projects.PrimaryProject;
            if (currentProject == null)
            {
                return false;
            }

            ISVNode[] selectedNodes = currentProject.SelectedSVNodes;
            if (selectedNodes == null)
            {
                return false;
            }
            // True as soon as any one selected node passes any of the four tests below. An empty
            // selection leaves the loop and gives false.
            foreach (ISVNode selectedNode in selectedNodes)
            {
                // Tested on the node's declared type before its object is read, so network
                // configuration nodes never reach the object checks.
                if (typeof(INetworkConfig).IsAssignableFrom(selectedNode.ObjectType))
                {
                    return true;
                }
                IMetaObject selectedMo = selectedNode.GetObjectToRead();
                IConnector selectedConnector = selectedMo.Object as IConnector;

                if (selectedConnector != null &&
                    selectedConnector.IsExplicit &&
                    selectedConnector.ModuleType == 256)
                {
                    return true;
                }
                if (selectedMo.Name == "HIGH_SPEED_IO")
                {
                    return true;
                }
                if (typeof(IDeviceConfigurationObject).IsAssignableFrom(selectedMo.Object.GetType()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Null whenever the active view is anything other than a HardWareConfigForm.
        /// NetworkViewActived works the same way for NetWorkConfigForm.
        /// </summary>
        protected HardWareConfigForm HardwareViewActived()
        {
            return SystemInstances.Engine.Frame.ActiveView as HardWareConfigForm;
        }

        protected NetWorkConfigForm NetworkViewActived()
        {
            return SystemInstances.Engine.Frame.ActiveView as NetWorkConfigForm;
        }

        public virtual void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            originalCommand.ExecuteBatch(arguments);
        }

        public virtual string[] GetBatchCommand(ICommand originalCommand)
        {
            return originalCommand.BatchCommand;
        }

        public virtual Guid GetCategory(ICommand originalCommand)
        {
            return originalCommand.Category;
        }

        public virtual string GetDescription(ICommand originalCommand)
        {
            return originalCommand.Description;
        }

        public virtual bool GetEnabled(ICommand originalCommand)
        {
            return originalCommand.Enabled;
        }

        public virtual Icon GetLargeIcon(ICommand originalCommand)
        {
            return originalCommand.LargeIcon;
        }

        public virtual string GetName(ICommand originalCommand)
        {
            return originalCommand.Name;
        }

        public virtual Icon GetSmallIcon(ICommand originalCommand)
        {
            return originalCommand.SmallIcon;
        }

        public virtual string GetToolTipText(ICommand originalCommand)
        {
            return originalCommand.ToolTipText;
        }

        public virtual bool IsVisible(bool bContextMenu, ICommand originalCommand)
        {
            return originalCommand.IsVisible(bContextMenu);
        }

        public virtual void RemovedFromUI(ICommand originalCommand)
        {
            originalCommand.RemovedFromUI();
        }

        #endregion

        #region IStandardCommand Members
        /// <summary>
        /// Not virtual, and it ignores bInvokedByContextMenu, so the original command builds the
        /// same arguments whether it was invoked from a context menu or not.
        /// </summary>
        public string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
        {
            return originalCommand.CreateBatchArguments();
        }

        #endregion

        /// <summary>
        /// 当选中的Node在DeviceTree中仅选择了Axis的子节点时,显示菜单
        /// </summary>
        /// <returns></returns>
        protected bool IsAxisSelected()
        {
            IProject currentProject = SystemInstances.Engine.Projects.PrimaryProject;

            if (currentProject == null)
            {
                return false;
            }

            ISVNode[] selectedNodes = currentProject.SelectedSVNodes;

            if (selectedNodes == null)
            {
                return false;
            }
           
            foreach (ISVNode selectedNode in selectedNodes)
            {
                // Each node's object is read again through the object manager by its guid before
                // the device identification type is checked.
                IMetaObject selectedMo = selectedNode.GetObjectToRead();
                
                IMetaObject selectedNodesMo = SystemInstances.ObjectMgr.GetObjectToRead(currentProject.Handle, selectedMo.ObjectGuid);

                IDeviceObject pDeviceObject = selectedNodesMo.Object as IDeviceObject;
                if (pDeviceObject != null)
                {
                    // For one of the listed types, the node counts only when its parent isn't
                    // selected too. Selecting such an axis alone gives true, while selecting it
                    // together with its parent skips it and moves on to the next node.
                    if (pDeviceObject.DeviceIdentification.Type == 1024 ||
                        pDeviceObject.DeviceIdentification.Type == 1025 ||
                        pDeviceObject.DeviceIdentification.Type == 1152 ||
                        pDeviceObject.DeviceIdentification.Type == DeviceManageType.XJ402Axis ||
                        pDeviceObject.DeviceIdentification.Type == 40103 ||
                        pDeviceObject.DeviceIdentification.Type == 1155)
                    {
                        if (!IsAxisParentSel(selectedNodes, selectedMo.ParentObjectGuid))
                            return true;
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// Linear scan over the selection that compares each node's object guid with the given
        /// parent guid; an empty array gives false.
        /// </summary>
        private bool IsAxisParentSel(ISVNode[] selectedNodes, Guid axisParentGuid)
        {
            for (int i = 0; i < selectedNodes.Length; i++)
            {
                if (selectedNodes[i].GetObjectToRead().ObjectGuid == axisParentGuid)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 判断当前选中的是否是设备PLC->NetWorkConfiguration下的子设备or 硬件配置树总线设备（含总线）
        /// true  :  是设备
        /// false :  不是设备
        /// </summary>
        /// <returns></returns>
        protected bool IsDeviceObj()
        {
            IProject currentProject = SystemInstances.Engine.Projects.PrimaryProject;
            if (currentProject == null)
            {
                return false;
            }

            ISVNode[] selectedNodes = currentProject.SelectedSVNodes;
            if (selectedNodes == null)
            {
                return false;
            }
            foreach (ISVNode selectedNode in selectedNodes)
            {
                // Unlike ConfigRefNodeSelected, this tests the node type against
                // NetworkConfigAccess and has no name check.
                if (typeof(NetworkConfigAccess).IsAssignableFrom(selectedNode.ObjectType))
                {
                    return true;
                }
                IMetaObject selectedMo = selectedNode.GetObjectToRead();
                IConnector selectedConnector = selectedMo.Object as IConnector;
                
                if (selectedConnector != null &&
                    selectedConnector.IsExplicit &&
                    selectedConnector.ModuleType == 256)
                {
                        return true;
                }
                // The interface is looked up by name through reflection rather than by a type
                // test.
                if (selectedMo.Object.GetType().GetInterface("IDeviceObject") != null)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
