/*
 * Checks each configured Modbus serial port against the network configuration object whose Guid
 * ConfigurationNodeCreator._netWorkAccess holds. It reports an error for a port with no matching
 * comDevs entry. Unlike the sibling checks, ExecuteBatch skips the base CompileClass pass
 * entirely.
 */
using _3S.CoDeSys.Core.Messages;
using static _3S.CoDeSys.Core.SystemInstances;
using DeviceConfigurationEditor.HardworkConfigObject;
using DeviceConfigurationEditor.Util;
using System;
using SyviNia;
using _3S.CoDeSys.Core.Objects;

namespace DeviceConfigurationEditor.CompileConfig
{
    public class ModbusCompile : CompileClass
    {
        public override void ExecuteBatch()
        {

            NewExecuteBatch();


        }

        private void NewExecuteBatch()
        {
            int nHandle = _3S.CoDeSys.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;

            // With no recorded network object, or one that no longer exists in the primary
            // project, nothing is checked and no message is added.
            if (Event.ConfigurationNodeCreator._netWorkAccess.Equals(Guid.Empty) || !_3S.CoDeSys.Core.SystemInstances.ObjectMgr.ExistsObject(nHandle, Event.ConfigurationNodeCreator._netWorkAccess))
            {
                return;
            }

            NetworkConfigAccess netWorkAccess = _3S.CoDeSys.Core.SystemInstances.ObjectMgr.GetObjectToRead(nHandle, Event.ConfigurationNodeCreator._netWorkAccess).Object as NetworkConfigAccess;


            foreach (var port in ports)// 多主机
            {
                int comport = DeviceConfigurationEditor.Controller.Device.ParameterHelper.GetModBusComPort(port.ParentGuid);
                // A port passes when some comDevs entry has its parent Guid and a comPort one
                // below the number GetModBusComPort returns; for example, comPort 0 matches a
                // returned 1.
                if (netWorkAccess.comDevs.Find(b => b.guid.Equals(port.ParentGuid) && comport == b.comPort + 1) == null)
                {
                    // Appends the port's own value to the bus label, without the bracketed suffix.
                    string portName = GetPortName(BusInterfaceType) + port.value;
                    var result = new ConfigCompileMessage(new ConfiguationCompileInformation(DeviceName + Res.DeviceNotSupported + portName + "," + Res.PleaseDelete, Severity.Error, port.Guid));
                    AddCompileInfo(result);
                }
            }

        }

    }
}
