using _3S.CoDeSys.Core.Objects;

namespace DeviceConfigurationEditor
{
    /// <summary>
    /// 设备配置对象
    /// A configuration object of the plug-in stored in the project (network configuration, local
    /// bus); the EtherCAT and CANopen frame objects accept only such a parent.
    /// </summary>
    public interface IDeviceConfigurationObject : IObject
    {
    }
}
