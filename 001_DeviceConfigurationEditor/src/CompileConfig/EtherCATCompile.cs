/*
 * Runs only the inherited CompileClass checks. Listing ICompileInterfaceType again changes
 * nothing, because CompileClass already implements it.
 */
using _3S.CoDeSys.Core.Objects;
using static _3S.CoDeSys.Core.SystemInstances;
using SyviNia.PLCDeviceInfoFile;
using DeviceConfigurationEditor.Util;
using DeviceConfigurationEditor.Controller.Device;
using DeviceConfigurationEditor.Service;
using _3S.CoDeSys.Core.Messages;
using SyviNia;
using DeviceConfigurationEditor.HardworkConfigObject;
using DeviceConfigurationEditor.AccessObject;

namespace DeviceConfigurationEditor.CompileConfig
{
    public class EtherCATCompile : CompileClass, ICompileInterfaceType
    {
        public override void ExecuteBatch()
        {
            base.ExecuteBatch();
        }
    }
}
