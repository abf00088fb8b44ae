namespace DeviceConfigurationEditor
{
    /// <summary>
    /// 配置节点标识
    /// Marks the plug-in's configuration objects (network configuration, local bus, EtherCAT and
    /// CANopen frames) so that the commands can recognise their nodes in the navigator.
    /// </summary>
    public interface INetworkConfig
    {
    }
}
