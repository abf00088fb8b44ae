/*
 * Adds a limit on slave ports after the shared master-port checks. It counts the ports whose
 * IsMaster is false and reports an error for each one beyond the number of ports that the device's
 * interface entry lists.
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
    public class EtherNetIPCompile : CompileClass
    {
        public override void ExecuteBatch()
        {
            base.ExecuteBatch();
            NewExecuteBatch();
        }


        private void NewExecuteBatch()
        {

            Interface[] deviceInterface = DeviceInfo();
            Interface arrEtherNetIP = deviceInterface.FirstOrDefault(b => b.interfaceType == (int)BusInterfaceType);
            // A missing interface entry was already reported port by port in the base pass.
            if (arrEtherNetIP == null)
            {
                return;
            }
            // Example: with 2 device ports and 3 slave ports, index starts at 2, so only the third
            // slave port is reported.
            if (ports.FindAll(b => { return b.IsMaster == false; }).Count > arrEtherNetIP.ports.Length)
            {
                for (int index = arrEtherNetIP.ports.Length; index < ports.FindAll(b => { return b.IsMaster == false; }).Count; index++)
                {
                    List<CommunicationPort> portsElect = ports.FindAll(b => { return b.IsMaster == false; });

                    // The port's position in the full list, matched by Guid and value, selects its
                    // bracketed suffix.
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
