/*
 * Defines the shared vocabulary for describing a PLC and its attached hardware: enums for
 * interface port kinds, expansion communication port kinds, IO module kinds and bus protocol
 * kinds, each tagged with a fixed type GUID. IXJMgtDeviceInfo describes one device node and links
 * into a tree through its ParentNode reference and its child list. IXJDeviceManager exposes the
 * network devices grouped by interface type and answers queries about the active PLC and its
 * device description. It is obtained through IXJDeviceManagerFactory.
 */
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.DeviceObject;
using System.Collections.Generic;


namespace SyviNia
{
    /// <summary>
    /// 接口类型
    /// </summary>
    [TypeGuid("{AF95105E-1455-4B51-BC46-2DC154A261CA}")]
    public enum InterfaceType
    {
        /// <summary>
        /// Members take implicit sequential values starting at 0, so IT_NULL is also the value of
        /// an unset field. FileHelper maps IT_ETHERNETIP together with IT_ETHERNET to one picture.
        /// </summary>
        IT_NULL,//空类型
        IT_COM,//Com接口
        IT_CAN,//Can
        IT_ETHERNET,//以太网
        IT_ETHERCAT,//EtherCAT
        IT_ETHERNETIP,
    }

    /// <summary>
    /// 扩展通讯口类型
    /// </summary>
    [TypeGuid("{65A997BC-A5DC-42DF-8655-1E4159EC6B71}")]
    public enum ExpandCommTypeEnum
    {
        EC_NULL,//空类型
        EC_ED,  //485口
        EC_BD,  //BD版
        EC_EX,  //扩展模块
    }

    /// <summary>
    /// IO模块类型
    /// </summary>
    [TypeGuid("{FC529DEA-6065-43BB-8C6D-B509DDF905AC}")]
    public enum IOModuleType
    {
        IOMT_DIGITAL,
        IOMT_ANALOG,
        IOMT_TEMPERATURE,
        IOMT_OTHER,
    }

    /// <summary>
    /// 总线总类型
    /// </summary>
    [TypeGuid("{025727B7-A5D9-4127-9874-7A77A68BE696}")]
    public enum DeviceBusType
    {
        /// <summary>
        /// Values are implicit and sequential, so inserting a member shifts every later one;
        /// appended at the end, DBT_MODBUS_SLAVE_PELTARO is 15.
        /// </summary>
        DBT_NULL,                   // 空类型
        DBT_MODBUS_MASTER,          // Modbus Master
        DBT_MODBUS_SLAVE,           // Modbus Slave
        DBT_CANOPEN,                // CANOPEN,
        DBT_ETHERCAT_MASTER,        // ETHERCAT Master
        DBT_MODBUS_TCP_MASTER,      // Modbus TCP Master
        DBT_MODBUS_TCP_SLAVE_PELTARO, // 厂家协议
        DBT_MODBUS_TCP_SLAVE_SYS,   // 3S的协议
        DBT_FREE_PROTOCOL,          // 自由口通讯
        DBT_ETHERNETIP_MASTER,      // 以太网IP
        DBT_ETHERNETIP_SLAVE,       // 以太网IP
        DBT_CANLINK,                // CanLink
        DBT_MELSEC,                 // 三菱Q 无协议通讯
        DBT_FREESERIAL,             // Free  Serial
        DBT_FREECAN,                // Free  Can
        DBT_MODBUS_SLAVE_PELTARO,     // 厂家协议
    }

    public interface IXJMgtDeviceInfo
    {
        bool IsParent { get; set; }
        string NodeName { get; set; }
        string SubTypeCategory { get; set; }
        IXJMgtDeviceInfo ParentNode { get; set; }
        IDeviceIdentification DeviceIdentification { get; set; }
        IDeviceInfo5 DeviceInfo { get; set; }
        int PortNum { get; set; }
        List<IXJMgtDeviceInfo> xJMgtDeviceInfoList { get; set; }
    }

    public interface IXJDeviceManager
    {
        /// <summary>
        /// Each key lists the devices found behind that interface type.
        /// </summary>
        Dictionary<InterfaceType, List<IXJMgtDeviceInfo>> GetNetWorkDevice();
        IXJMgtDeviceInfo HWDeviceInfo(InterfaceType deviceType);  //获取PLC的硬件接口
        bool IsPeltaroPLCDevice(IDeviceIdentification identification);
        bool ActivePlCIsPeltaRoDevice();
        IDeviceObject ActivePLCCDevice();
        SyviNia.PLCDeviceInfoFile.PlcDevice ThisPLCDeviceInfo();
        int GetEtherCatAxisNum();
    }

    public interface IXJDeviceManagerFactory
    {
        IXJDeviceManager CreatDeviceManage();
    }
}
