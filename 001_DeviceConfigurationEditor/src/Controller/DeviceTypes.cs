namespace DeviceConfigurationEditor.Controller
{
    /// <summary>
    /// Device identification types that NetworkConfigAccess recognises among slave nodes.
    /// </summary>
    public enum DeviceTypes
    {
        ModbusRtu = DeviceManageType.MODBUSType,            // 0x5C = 92
        ModbusTCP = DeviceManageType.ModbusTcpMaster,       // 0x58 = 88
        MDL = DeviceManageType.EtherCATModuleType,          // 0x44 = 68
    }
}
