/*
 * Keeps the network and hardware configuration editors in step with the selection in the device
 * tree. AddNavigatorNodeSelectChangeEvent attaches DeviceNavigatorSelectChanged to the navigator
 * whose structured-view GUID matches a fixed value, and RemoveNavigatorNodeSelectChangeEvent
 * detaches it, so the two are meant to be called in pairs. When one device node is selected, the
 * handler checks out the network configuration object and tells it which device to select, using
 * the bus and interface pair that the device's type maps to. It then hands that object back and
 * refreshes the first open NetWorkConfigForm and HardWareConfigForm for the device. Two private
 * helpers find the first object in the primary project that has the network configuration type or
 * the local bus type.
 */
using System;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Views;
using _3S.CoDeSys.NavigatorControl;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.DeviceEditor;
using System.Windows.Forms;
using DeviceConfigurationEditor.UI;
using _3S.CoDeSys.Core.Device;
using DeviceConfigurationEditor.Event;
using SyviNia;

namespace DeviceConfigurationEditor.Controller
{
    class ConfigTool
    {

        public static void AddNavigatorNodeSelectChangeEvent()
        {
           foreach(IView view in SystemInstances.Engine.Frame.GetViews())
           {
                if (view is INavigatorControl)
                {
                    INavigatorControl mNavigatorControl = view as INavigatorControl;
                    // Guid.ToString gives lowercase hex, so the value is uppercased to match the
                    // uppercase literal. Only the first matching navigator is hooked, and then the
                    // method returns.
                    if (mNavigatorControl.StructuredViewGuid.ToString().ToUpper().Equals("D9B2B2CC-EA99-4C3B-AA42-1E5C49E65B84"))
                    {
                        mNavigatorControl.SelectionChanged += DeviceNavigatorSelectChanged;
                        return;
                    }
                }
            }
        }

        public static void RemoveNavigatorNodeSelectChangeEvent()
        {
            foreach (IView view in SystemInstances.Engine.Frame.GetViews())
            {
                if (view is INavigatorControl)
                {
                    INavigatorControl mNavigatorControl = view as INavigatorControl;
                    if (mNavigatorControl.StructuredViewGuid.ToString().ToUpper().Equals("D9B2B2CC-EA99-4C3B-AA42-1E5C49E65B84"))
                    {
                        // Removal uses the same static method, so the delegate matches the one
                        // that was added. If it was never added, nothing changes.
                        mNavigatorControl.SelectionChanged -= DeviceNavigatorSelectChanged;
                        return;
                    }
                }
            }
        }

        public static void DeviceNavigatorSelectChanged(object sender, EventArgs e)
        {
            INavigatorControl mNavigatorControl = sender as INavigatorControl;
            ISVNode[] svNodes = mNavigatorControl.SelectedSVNodes;
            // Only a selection of exactly one node is handled. An empty, null or multiple
            // selection does nothing.
            if (svNodes == null || svNodes.Length != 1 || svNodes.Length == 0)
            {
                return;
            }
            IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;

            if (SystemInstances.ObjectMgr.ExistsObject(primaryProject.Handle, svNodes[0].ObjectGuid))
            {
                // Selection changes that arrive while another view is active are ignored.
                if (SystemInstances.Engine.Frame.ActiveView is INavigatorControl)
                {
                    if (typeof(IDeviceObject).IsAssignableFrom(svNodes[0].ObjectType))
                    {
                        // The node is read twice: once as the device object for its identification
                        // type, and once as the meta object whose ObjectGuid is passed on.
                        IDeviceObject mDeviceObject = svNodes[0].GetObjectToRead().Object as IDeviceObject;
                        IMetaObject odDeviceObjectNode = svNodes[0].GetObjectToRead();
                        IMetaObject networkConfigObject = null;
                        try
                        {
                            Guid mNetConfigaGuid = Guid.Empty;
                            // The network configuration is found only through the fixed GUID
                            // ConfigurationNodeCreator._netWorkAccess. If that object does not
                            // exist, the handler returns and neither editor is refreshed.
                            if (SystemInstances.ObjectMgr.ExistsObject(primaryProject.Handle, ConfigurationNodeCreator._netWorkAccess))
                            {
                                mNetConfigaGuid = ConfigurationNodeCreator._netWorkAccess;
                            }
                            if (mNetConfigaGuid == Guid.Empty)
                            {
                                return;
                            }
                            networkConfigObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, mNetConfigaGuid);
                            NetworkConfigAccess networkConfigAccess = networkConfigObject.Object as NetworkConfigAccess;
                            // Each type check is a separate if, but the values differ, so at most
                            // one SelectDeviceNode call runs. Other types select nothing, and any
                            // exception here is swallowed, yet the forms below are still
                            // refreshed.
                            if (mDeviceObject.DeviceIdentification.Type == DeviceManageType.EtherCATSlaveType)
                            {
                                networkConfigAccess.SelectDeviceNode(DeviceBusType.DBT_ETHERCAT_MASTER, InterfaceType.IT_ETHERCAT, odDeviceObjectNode.ObjectGuid);

                            }
                            //点击左右扩展模块
                            if (mDeviceObject.DeviceIdentification.Type == 91)
                            {
                                networkConfigAccess.SelectDeviceNode(DeviceBusType.DBT_MODBUS_MASTER, InterfaceType.IT_COM, odDeviceObjectNode.ObjectGuid);
                            }
                            if (mDeviceObject.DeviceIdentification.Type == 101)
                            {
                                networkConfigAccess.SelectDeviceNode(DeviceBusType.DBT_ETHERNETIP_MASTER, InterfaceType.IT_ETHERNETIP, odDeviceObjectNode.ObjectGuid);

                            }
                            if (mDeviceObject.DeviceIdentification.Type == 89)
                            {
                                networkConfigAccess.SelectDeviceNode(DeviceBusType.DBT_MODBUS_TCP_MASTER, InterfaceType.IT_ETHERNET, odDeviceObjectNode.ObjectGuid);
                            }
                            if (mDeviceObject.DeviceIdentification.Type == 18)
                            {
                                networkConfigAccess.SelectDeviceNode(DeviceBusType.DBT_CANOPEN, InterfaceType.IT_CAN, odDeviceObjectNode.ObjectGuid);
                            }
                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            // Hands the checked-out network configuration back on every path,
                            // including the early return and swallowed exceptions, before the
                            // forms are redrawn.
                            if (networkConfigObject != null)
                            {
                                SystemInstances.ObjectMgr.SetObject(networkConfigObject, true);
                            }
                        }
       
                        foreach (IEditorView view in SystemInstances.Engine.Frame.GetEditorViews())
                        {
                         
                            // The exact type is compared, so a subclass of NetWorkConfigForm would
                            // not match. Only the first match is refreshed.
                            if (typeof(NetWorkConfigForm) == view.GetType())
                            {
                                NetWorkConfigForm mNetWorkConfigForm = view as NetWorkConfigForm;

                                mNetWorkConfigForm.DrawNetWorkConfigForm();
                                mNetWorkConfigForm.UpdateOutputForm(odDeviceObjectNode.ObjectGuid);
                                mNetWorkConfigForm.DealToolEnable();
                                break;
                            }

                        }
                        foreach (IEditorView view in SystemInstances.Engine.Frame.GetEditorViews())
                        {
                            if (typeof(HardWareConfigForm) == view.GetType())
                            {


                                HardWareConfigForm mHardWareConfigForm = view as HardWareConfigForm;
                                // The selected node's GUID is passed in before the update calls.
                                // The return that follows ends the handler after the first
                                // matching form.
                                mHardWareConfigForm.SetCurrentPoint(odDeviceObjectNode.ObjectGuid);
                                mHardWareConfigForm.UpdateHardWareConfigForm();
                                mHardWareConfigForm.UpdateOutputForm();
                                mHardWareConfigForm.DealToolEnable();
                                return;
                            }
                                
                         }
                    }
                }
            }
        }

        private static Guid NetworkConfigGuid()
        {
            IProject mProject = SystemInstances.Engine.Projects.PrimaryProject;
            // Linear scan over every object in the primary project. It returns the first one whose
            // stub type is a NetworkConfigAccess, or Guid.Empty if there is none.
            foreach (Guid deviceGuid in SystemInstances.ObjectMgr.GetAllObjects(mProject.Handle))
            {
                IMetaObjectStub tempMOS = SystemInstances.ObjectMgr.GetMetaObjectStub(mProject.Handle, deviceGuid);
                if (typeof(NetworkConfigAccess).IsAssignableFrom(tempMOS.ObjectType))
                {
                    return deviceGuid;
                }
            }
            return System.Guid.Empty;
        }

        private static Guid LoaclBusAccessGuid()
        {
            IProject mProject = SystemInstances.Engine.Projects.PrimaryProject;
            // Same scan as NetworkConfigGuid, but it matches the LoaclBusAccess type.
            foreach (Guid deviceGuid in SystemInstances.ObjectMgr.GetAllObjects(mProject.Handle))
            {
                IMetaObjectStub tempMOS = SystemInstances.ObjectMgr.GetMetaObjectStub(mProject.Handle, deviceGuid);
                if (typeof(HardworkConfigObject.LoaclBusAccess).IsAssignableFrom(tempMOS.ObjectType))
                {
                    return deviceGuid;
                }
            }
            return System.Guid.Empty;
        }

      
    }
}
