namespace DeviceConfigurationEditor.Net
{
    /// <summary>
    /// Device identification type codes (DeviceIdentification.Type) that the configuration node
    /// creator binds to communication modes and local-bus holders. The names are historical; the
    /// comment gives the device. Values mirror Controller/DeviceManageType.cs where it has them.
    /// </summary>
    public enum DeviceIdentificationType
    {
        GatewayType_New = 0x40,         // 64     EtherCAT master (DeviceManageType.EtherCATMaster)
        Ethernet = 0x5A,                // 90     Modbus serial master (DeviceManageType.ModbusMaster)
        NetCNType = 0x64,               // 100    EtherNet/IP scanner (DeviceManageType.EtherNetIPMaster)
        PeltaRo_PROUDP = 0x58,          // 88     Modbus TCP master (DeviceManageType.ModbusTcpMaster)
        PeltaRo_CANOPEN = 0x10,         // 16     CANopen manager (DeviceManageType.CANOpenMaster)
        PeltaRo_Can = 40103,            //        Modbus TCP slave, manufacturer (DeviceManageType.XSMTCPSlaveType)
        PeltaRo_S_ADV = 115,            //        Modbus TCP slave device, system
        PeltaRo_remotemaster = 94,      //        Modbus serial slave device, system
        PeltaRo_remote = 120,           //        EtherNet/IP adapter
        PeltaRo_GateWayMcGs = 0x9D07,   // 40199  COM free protocol (DeviceManageType.FreeProtocolType)
        PeltaRo_K483 = 0x9CAB,          // 40107  Modbus serial slave, manufacturer (DeviceManageType.MODBUSSlaveType)
        PeltaRo_MODBUSTCP = 110,        //        Ethernet adapter, parent of the Modbus TCP master and EtherNet/IP scanner
        EthCatMaterIdType = 0x9CA6,     // 40102  right expansion holder (DeviceManageType.RightExModuleMaster)
        PeltaRo_ED = 0x9DCD,            // 40397  left expansion holder (DeviceManageType.LeftExModuleMaster)
        PeltaRo_BD = 0x9DCE,            // 40398  middle expansion holder (DeviceManageType.MiddleExModuleMaster)
    }
}
