/*
 * Customizes the standard add-device command named by the GUID it wraps. On a controller that
 * passes CommonClass.DeviceManager.ActivePlCIsPeltaRoDevice, adding is offered only when exactly
 * one object is selected and it meets one of four conditions. It must lie under a top-level device
 * of type EtherCATMaster or 40703, be an EtherNetIPMaster or type-120 device, or be a parent-role
 * connector of module type 1279. The same rule hides the command in the UI and rejects batch calls
 * with five or more arguments, which get an error message. Shorter batch calls go straight to the
 * original command.
 */
using DeviceConfigurationEditor.Controller;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Commands;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.NavigatorControl;
using System;
using System.Windows.Forms;
using _3S.CoDeSys.Core.Online;
using DeviceConfigurationEditor.Override;
using DeviceConfigurationEditor.UI;
using DeviceConfigurationEditor.Util;

namespace DeviceConfigurationEditor.OverrideCommand
{
    [TypeGuid("{581B7EA2-EC1D-44BC-8C25-DAEDB42AE6F9}")]
    public class CustomizedAddDeviceCommand : MyCommandCustomize
    {
        private readonly string ADD_DEVICE_COMMAND_GUID = "{b3ffc7be-394a-4e9c-8e85-2fe445849ef6}";

        public override Guid OriginalCommandGuid
        {
            get
            {
                return new Guid(ADD_DEVICE_COMMAND_GUID);
            }
        }

        private bool IsNonInteractiveCommand(string[] arguments)
        {
            // This is the only case ExecuteBatch tests against CanAddDevice. For example, a call
            // with four arguments skips the test and reaches the original command directly.
            return arguments.Length >= 5;
        }

        public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            if (IsNonInteractiveCommand(arguments) && !CanAddDevice())
            {
                SystemInstances.Engine.MessageService.Error(Res.UnsupportToInsertInDeviceTree);
                return;
            }

            // Exceptions from the wrapped command reach the caller unchanged.
            try
            {
                originalCommand.ExecuteBatch(arguments);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Passes the original enabled state through, the same as the base class.
        /// </summary>
        public override bool GetEnabled(ICommand originalCommand)
        {
            return originalCommand.Enabled;
        }

        /// <summary>
        /// Same single-selection rule as the base helper: null unless exactly one readable node is
        /// selected.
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
        /// The insert rules apply only when the active PLC passes ActivePlCIsPeltaRoDevice; on any
        /// other controller adding is always allowed.
        /// </summary>
        private bool CanAddDevice()
        {
            IObject selectedObj = GetSelectedObject();
            //控制器非XinJeDevice下增加设备接口无限制
            if (!CommonClass.DeviceManager.ActivePlCIsPeltaRoDevice())
                return true;

            // Needs exactly one selected object. With two nodes selected, GetSelectedObject gives
            // null and adding is refused even if each node would pass on its own.
            return selectedObj != null &&
                   (IsEthercatSlaveOrModuleSelected(selectedObj)
                    || IsEtherNetIPMasterOrLocalSlaveSelected(selectedObj)
                    || IsAxisPoolSelected(selectedObj)
                    || IsDpSlaveSelected(selectedObj)
                   );
        }

        private bool IsEtherNetIPMasterOrLocalSlaveSelected(IObject selectedObj)
        {
            // True for a device of type EtherNetIPMaster or 120; non-device objects give false.
            IDeviceObject devObj = selectedObj as IDeviceObject;
            return devObj != null && 
                (devObj.DeviceIdentification.Type == DeviceManageType.EtherNetIPMaster 
                || devObj.DeviceIdentification.Type == 120);
        }

        public override bool IsVisible(bool bContextMenu, ICommand originalCommand)
        {
            // Hides the command whenever CanAddDevice fails, on top of the original command's own
            // visibility rule.
            return originalCommand.IsVisible(bContextMenu) && CanAddDevice();
        }

        /// <summary>
        /// Walks up the parent chain and returns the ancestor that sits directly under the topmost
        /// object. For a chain Root, A, B, C starting at C, result becomes C, then B, then A, and
        /// the loop stops at Root, whose parent guid is empty, giving A. Starting at the topmost
        /// object itself runs no iterations and leaves result as Guid.Empty.
        /// </summary>
        private Guid GetChildObjectOfPLCFindFrom(IObject fromObj)
        {
            if (fromObj == null)
                return Guid.Empty;

            int projectHandle = fromObj.MetaObject.ProjectHandle;
            IMetaObjectStub mo = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, fromObj.MetaObject.ObjectGuid);
            Guid result = Guid.Empty;
            while (mo.ParentObjectGuid != Guid.Empty)
            {
                result = mo.ObjectGuid;
                mo = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, mo.ParentObjectGuid);
            }

            // The found guid must exist in the object manager; otherwise Guid.Empty is returned as
            // the not-found value.
            if (!SystemInstances.ObjectMgr.ExistsObject(projectHandle, result))
                return Guid.Empty;

            return result;
        }

        private bool IsEthercatSlaveOrModuleSelected(IObject selectedObj)
        {
            // True for any object under a top-level device of type EtherCATMaster, including that
            // master itself when it is not the topmost object.
            Guid plcChildObjGuid = GetChildObjectOfPLCFindFrom(selectedObj);
            if (plcChildObjGuid == Guid.Empty)
                return false;

            IDeviceObject plcChildDevice = SystemInstances.ObjectMgr.GetObjectToRead(selectedObj.MetaObject.ProjectHandle, plcChildObjGuid).Object as IDeviceObject;
            return plcChildDevice != null && plcChildDevice.DeviceIdentification.Type == DeviceManageType.EtherCATMaster;
        }

        private bool IsDpSlaveSelected(IObject selectedObj)
        {
            // Same ancestor test as the EtherCAT check, but for device type 40703.
            Guid plcChildObjGuid = GetChildObjectOfPLCFindFrom(selectedObj);
            if (plcChildObjGuid == Guid.Empty)
                return false;

            IDeviceObject plcChildDevice = SystemInstances.ObjectMgr.GetObjectToRead(selectedObj.MetaObject.ProjectHandle, plcChildObjGuid).Object as IDeviceObject;
            return plcChildDevice != null && plcChildDevice.DeviceIdentification.Type == 40703;
        }
        /// <summary>
        /// 当前选中节点是否是EtherCAT耦合器
        /// </summary>
        /// <returns></returns>
        private bool IsEtherCATJunctionSelected()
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
            // Only selected nodes whose object is an explicit connector are tested. The test reads
            // the parent node's device, whose Id must appear in CommonClass.EtherCatCouplerIds.
            foreach (ISVNode selectedNode in selectedNodes)
            {
                IMetaObject selectedMo = selectedNode.GetObjectToRead();
                IExplicitConnector selectedConnector = selectedMo.Object as IExplicitConnector;

                if (selectedConnector != null)
                {
                    IMetaObject ParentNodeMo = selectedNode.Parent.GetObjectToRead();
                    if (ParentNodeMo.Object is IDeviceObject)
                    {
                        IDeviceIdentification devDI = (ParentNodeMo.Object as IDeviceObject).DeviceIdentification;
                        if (Array.IndexOf(CommonClass.EtherCatCouplerIds, devDI.Id) >= 0)
                        {
                            return true;
                        }
                    }
                }  
            }
            return false;
        }
        /// <summary>
        /// 当前选中节点是否是EtherCAT从站
        /// </summary>
        /// <returns></returns>
        private bool IsEtherCATSlaveDevSelected()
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
                IMetaObject selectedMo = selectedNode.GetObjectToRead();
               
                // Each node's object is re-read by guid; the first device of type
                // EtherCATSlaveType gives true.
                IMetaObject selectedNodesMo = SystemInstances.ObjectMgr.GetObjectToRead(currentProject.Handle, selectedMo.ObjectGuid);

                IDeviceObject pDeviceObject = selectedNodesMo.Object as IDeviceObject;
                if (pDeviceObject != null && pDeviceObject.DeviceIdentification.Type == DeviceManageType.EtherCATSlaveType)
                {
                    return true;
                }
                
            }
            return false;
        }
        private bool IsCanOpenSlaveDevSelected()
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
                IMetaObject selectedMo = selectedNode.GetObjectToRead();

                IMetaObject selectedNodesMo = SystemInstances.ObjectMgr.GetObjectToRead(currentProject.Handle, selectedMo.ObjectGuid);

                IDeviceObject pDeviceObject = selectedNodesMo.Object as IDeviceObject;
                // Same scan as IsEtherCATSlaveDevSelected, matching device type 40102 instead.
                if (pDeviceObject != null && pDeviceObject.DeviceIdentification.Type == 40102)
                {
                    return true;
                }

            }
            return false;
        }
        
        private bool IsAxisPoolSelected(IObject selectedObj)
        {
            if (selectedObj is IExplicitConnector)
            {
                IExplicitConnector con = selectedObj as IExplicitConnector;
                // Only a connector in the Parent role that is explicit and has module type 1279
                // qualifies; any other object gives false.
                return con.ConnectorRole == ConnectorRole.Parent && con.IsExplicit && con.ModuleType == 1279;
            }
            return false;
        }
    }
}
