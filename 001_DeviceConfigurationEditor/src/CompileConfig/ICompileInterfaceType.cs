/*
 * The two inputs every compile check reads: BusInterfaceType selects the device interface entry,
 * and ports lists the configured ports to validate. Both must be set before ExecuteBatch runs.
 */
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Messages;
using static _3S.CoDeSys.Core.SystemInstances;
using _3S.CoDeSys.DeviceObject;
using DeviceConfigurationEditor.Controller;
using DeviceConfigurationEditor.HardworkConfigObject;
using DeviceConfigurationEditor.Util;
using System.Collections.Generic;
using System.Windows.Forms;
using SyviNia;
using _3S.CoDeSys.Core.Objects;
using DeviceConfigurationEditor.AccessObject;

namespace DeviceConfigurationEditor.CompileConfig
{
    public interface ICompileInterfaceType
    {
        InterfaceType BusInterfaceType { get; set; }
        List<CommunicationPort> ports { get; set; }
    }
}
