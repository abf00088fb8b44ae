/*
 * Reads and writes single host parameters on device objects of the primary project, addressed by
 * object GUID, connector index and parameter id. The getters return the stored value as an int, or
 * -1 when the parameter is absent or an exception occurs. Port numbers are stored shifted by one
 * so that 0 means unused, and SetModBusComPort and SetParameter add 1 to the index they are given.
 * Each method that opens an object for modification hands it back through SetObject in a finally
 * block. Exceptions are shown as error messages instead of being rethrown.
 */
using System;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.DeviceObject;
using SyviNia;

namespace DeviceConfigurationEditor.Controller.Device
{
    class ParameterHelper
    {
        #region 静态方法
        /// <summary>
        /// 获取modbus主站内置串口
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public static int GetModBusComPort(Guid guid)
        {
            IProject proj = SystemInstances.Engine.Projects.PrimaryProject;
            IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToRead(proj.Handle, guid);
            try
            {
                // Reads parameter 9206 from connector 1. The raw stored value is returned, so a
                // port written by SetModBusComPort with index 0 reads back as 1.
                IParameter10 param = (_3S.CoDeSys.DeviceObject.IParameter10)(mo.Object as IDeviceObject).Connectors[1].HostParameterSet.GetParameter(9206);
                if (param != null)
                {
                    return Convert.ToInt32(param.Value.ToString());
                }
            }
            catch (System.Exception ex)
            {
                _3S.CoDeSys.Core.SystemInstances.Engine.MessageService.Error(ex.Message.ToString());
            }
           
            return -1;
        }
        /// <summary>
        /// 获取增加模块 端口
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="connectorid"></param>
        /// <param name="deviceBusType"></param>
        /// <returns>默认为-1 获取失败</returns>
        public static int GetParameter(Guid guid, int connectorid, DeviceBusType deviceBusType)
        {
            long id = 0;
            string typeName = "";
            // The bus type picks both the parameter id and the sub-element name to read. Other bus
            // types leave the initial id and name in place.
            if (deviceBusType == DeviceBusType.DBT_FREE_PROTOCOL)
            {
                id = ParameterIdManage.pCOMFreeProtocolPeltaRo;
                typeName = ParameterIdManage.sIdentifyNameCOMFreeProtocol;
            }
            else if (deviceBusType == DeviceBusType.DBT_FREECAN)
            {
                id = ParameterIdManage.pCanbusFreeProtocolPeltaRo;
                typeName = ParameterIdManage.sIdentifyNameCanbus;
            }
            else if (deviceBusType == DeviceBusType.DBT_MODBUS_SLAVE_PELTARO)
            {
                id = ParameterIdManage.pModbusSlavePeltaRo;
                typeName = ParameterIdManage.sIdentifyModbusSlave;
            }
            IProject proj = SystemInstances.Engine.Projects.PrimaryProject;
            // The object is opened for modification even though it is only read, and it is
            // returned through SetObject in the finally block whether or not the read succeeds.
            IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToModify(proj.Handle, guid);
            try
            {
                IParameter10 param = (_3S.CoDeSys.DeviceObject.IParameter10)(mo.Object as IDeviceObject).Connectors[connectorid].HostParameterSet.GetParameter(id);
                if (param != null)
                {
                    return Convert.ToInt32(param[typeName].Value);
                }
            }
            catch (System.Exception ex)
            {
                _3S.CoDeSys.Core.SystemInstances.Engine.MessageService.Error(ex.Message.ToString());
            }
            finally
            {
                // Skipped when no object was obtained, so SetObject is only called on an object
                // that was opened.
                if (mo != null)
                {
                    SystemInstances.ObjectMgr.SetObject(mo, true);
                }
            }
            
            return -1;
        }
        /// <summary>
        /// 设置modbus内置串口
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="portNum"></param>
        public static void SetModBusComPort(Guid guid, int portNum)
        {
            IProject proj = SystemInstances.Engine.Projects.PrimaryProject;
            IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToModify(proj.Handle, guid);
            try
            {
                // Connector 1, parameter 9206, the same location GetModBusComPort reads.
                IParameter10 param = (_3S.CoDeSys.DeviceObject.IParameter10)(mo.Object as IDeviceObject).Connectors[1].HostParameterSet.GetParameter(9206);
                if (param != null)
                {
                    portNum++;//0 为不使用 ，1,2 为内置串口1,2
                    param.Value = portNum.ToString();
                }
            }
            catch (System.Exception ex)
            {
                _3S.CoDeSys.Core.SystemInstances.Engine.MessageService.Error(ex.Message.ToString());
            }
            finally
            {
                if (mo != null)
                {
                    SystemInstances.ObjectMgr.SetObject(mo, true);
                }
            } 
        }

        /// <summary>
        /// 设置modbus内置以太网口
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="portNum"></param>
        public static void SetModBusETNPort(Guid guid, int portNum)
        {
            IProject proj = SystemInstances.Engine.Projects.PrimaryProject;
            IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToModify(proj.Handle, guid);
            try
            {
                // Written to connector 0, parameter 3001. Unlike the serial port, the number is
                // stored exactly as given, without adding 1.
                IParameter10 param = (_3S.CoDeSys.DeviceObject.IParameter10)(mo.Object as IDeviceObject).Connectors[0].HostParameterSet.GetParameter(3001);
                if (param != null)
                {
                    param.Value = portNum.ToString();
                }
            }
            catch (System.Exception ex)
            {
                _3S.CoDeSys.Core.SystemInstances.Engine.MessageService.Error(ex.Message.ToString());
            }
            finally
            {
                if (mo != null)
                {
                    SystemInstances.ObjectMgr.SetObject(mo, true);
                }
            } 
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="portNum"></param>
        /// <param name="uParameterID"></param>
        /// <param name="Paraname"></param>
        /// <param name="connectorId"></param>
        public static void SetParameter(Guid guid, int portNum, long uParameterID, string Paraname,int connectorid)
        {
            IProject proj = SystemInstances.Engine.Projects.PrimaryProject;
            IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToModify(proj.Handle, guid);
            try
            {
                // The value goes into the sub-element named Paraname of this parameter. Example:
                // portNum 2 is stored as "3".
                IParameter10 param = (_3S.CoDeSys.DeviceObject.IParameter10)(mo.Object as IDeviceObject).Connectors[connectorid].HostParameterSet.GetParameter(uParameterID);
                if (param != null)
                {
                    portNum++;//0 不使用 ， 其他编号加1
                    param[Paraname].Value = portNum.ToString();
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions, such as a missing connector index or a failed cast, are reported
                // through the message service and then swallowed, so the caller gets no return
                // signal.
                _3S.CoDeSys.Core.SystemInstances.Engine.MessageService.Error(ex.Message.ToString());
            }
            finally
            {
                if (mo != null)
                {
                    SystemInstances.ObjectMgr.SetObject(mo, true);
                }
            } 
        }
        #endregion
    }
}
