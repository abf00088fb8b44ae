/*
 * Small static helpers read or write single device parameter values and show errors through the
 * engine. GetDeviceObjectValue reads a named sub-element of a data element, and
 * SetDeviceObjectValue writes a parameter on a device object that is already loaded.
 * GetParameterIntValue loads a device from the primary project by GUID and converts one parameter
 * value to an int.
 */
using System;
using System.Linq;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.DeviceObject;

namespace DeviceConfigurationEditor.Controller
{
    class CommonProc
    {
        public static String GetDeviceObjectValue(IDataElement childData, String sIdentifier)
        {
            // The result is null when childData is null, when the identifier is absent or when the
            // sub-element is null.
            if (childData != null&&childData.SubElements.Contains(sIdentifier))
            {
               IDataElement mDataElement = childData.SubElements[sIdentifier];
                if (mDataElement != null)
                {
                   return mDataElement.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// 设置设备参数值
        /// </summary>
        public static bool SetDeviceObjectValue(IDeviceObject deviceObj, int nConnectorId, int nParameterId,  String sValue)
        {
            // nConnectorId is used as an index into Connectors, not matched against a connector
            // id.
            IConnector connector = deviceObj.Connectors[nConnectorId];
            if (connector != null)
            {
                IParameter param = connector.HostParameterSet.GetParameter(nParameterId);
                if (param != null)
                {
                    param.Value = sValue;
                    return(true);
                 }

            }
            return false;
        }

        public static int GetParameterIntValue(Guid objectGuid, int nConnectorId, int nParameterId)
        {
            if (objectGuid == System.Guid.Empty)
            {
                return -1;
            }

            // The object is looked up in the primary project only.
            int handle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            IDeviceObject mDeviceObject = SystemInstances.ObjectMgr.GetObjectToRead(handle, objectGuid).Object as IDeviceObject;
            IConnector connector = mDeviceObject.Connectors[nConnectorId];
            if (connector != null)
            {
                IParameter param = connector.HostParameterSet.GetParameter(nParameterId);
                if (param != null)
                {
                    // Convert.ToInt32 parses the string value, so "12" gives 12. A stored -1
                    // cannot be told apart from the not-found result.
                    return System.Convert.ToInt32(param.Value);
                }

            }
            return -1;
        }

        public static void ShowException(String sException, Exception e)
        {
            // Shows sException as an error message through the engine's message service.
            SystemInstances.Engine.MessageService.Error(sException);
        }

    }
}
