namespace DeviceConfigurationEditor.Net
{
    /// <summary>
    /// Device identification type codes (DeviceIdentification.Type) that the configuration node
    /// creator binds to communication modes and local-bus holders. The comment gives the device.
    /// Values mirror Controller/DeviceManageType.cs where it has them.
    /// </summary>
    public enum DeviceIdentificationType
    {
        EtherCatMaster = 0x40,                  // 64     EtherCAT master (DeviceManageType.EtherCATMaster)
        ModbusMaster = 0x5A,                    // 90     Modbus serial master (DeviceManageType.ModbusMaster)
        EtherNetIPScanner = 0x64,               // 100    EtherNet/IP scanner (DeviceManageType.EtherNetIPMaster)
        ModbusTcpMaster = 0x58,                 // 88     Modbus TCP master (DeviceManageType.ModbusTcpMaster)
        CanOpenMaster = 0x10,                   // 16     CANopen manager (DeviceManageType.CANOpenMaster)
        PeltaRo_ModbusTcpSlave = 40103,         //        Modbus TCP slave, manufacturer (DeviceManageType.XSMTCPSlaveType)
        ModbusTcpSlaveDevice = 115,             //        Modbus TCP slave device, system
        ModbusSlaveDevice = 94,                 //        Modbus serial slave device, system
        EtherNetIPAdapter = 120,                //        EtherNet/IP adapter
        FreeProtocol = 0x9D07,                  // 40199  COM free protocol (DeviceManageType.FreeProtocolType)
        PeltaRo_ModbusSlave = 0x9CAB,           // 40107  Modbus serial slave, manufacturer (DeviceManageType.MODBUSSlaveType)
        EthernetAdapter = 110,                  //        Ethernet adapter, parent of the Modbus TCP master and EtherNet/IP scanner
        PeltaRo_EX = 0x9CA6,                    // 40102  right expansion holder (DeviceManageType.RightExModuleMaster)
        PeltaRo_ED = 0x9DCD,                    // 40397  left expansion holder (DeviceManageType.LeftExModuleMaster)
        PeltaRo_BD = 0x9DCE,                    // 40398  middle expansion holder (DeviceManageType.MiddleExModuleMaster)
    }
}
