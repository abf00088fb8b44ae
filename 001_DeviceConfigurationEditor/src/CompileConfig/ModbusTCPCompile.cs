/*
 * Limits slave ports after the shared checks. Each port whose IsMaster is false, counted past the
 * number of ports the device's interface entry lists, gets its own error.
 */
using _3S.CoDeSys.Core.Messages;
using DeviceConfigurationEditor.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using SyviNia;
using SyviNia.PLCDeviceInfoFile;

namespace DeviceConfigurationEditor.CompileConfig
{
    public class ModbusTCPCompile : CompileClass
    {


        public override void ExecuteBatch()
        {
            base.ExecuteBatch();
            NewExecuteBatch();
        }

        private void NewExecuteBatch()
        {

            Interface[] deviceInterface = DeviceInfo();
            Interface arrModbusTCP = deviceInterface.FirstOrDefault(b => b.interfaceType == (int)BusInterfaceType);
            // Without an interface entry, the base pass has already reported every port.
            if (arrModbusTCP == null)
            {
                return;
            }
            // Example: with 1 device port and 3 slave ports, index runs from 1, so the second and
            // third slave ports are reported.
            if (ports.FindAll(b => { return b.IsMaster == false; }).Count > arrModbusTCP.ports.Length)
            {
                for (int index = arrModbusTCP.ports.Length; index < ports.FindAll(b => { return b.IsMaster == false; }).Count; index++)
                {
                    List<CommunicationPort> portsElect = ports.FindAll(b => { return b.IsMaster == false; });

                    // Finds the port's position in the full ports list by Guid and value; position
                    // 0 gives a name without a suffix.
                    int interfaceIndex = ports.FindIndex(delegate (CommunicationPort b)
                    { return b.Guid.Equals(portsElect[index].Guid) && b.value == portsElect[index].value; });
                    string portName = GetPortName(BusInterfaceType, interfaceIndex, ports);
                    string name = DeviceName + Res.DeviceNotSupported + portName + "," + Res.PleaseDelete;
                    Severity level = Severity.Error;
                    var port = portsElect[index];
                    var result = new ConfigCompileMessage(new ConfiguationCompileInformation(name, level, port.Guid));
                    AddCompileInfo(result);
                }
            }
        }
    }
}
