/*
 * A plain holder for one slave device entry; the constructor copies its seven arguments into
 * public fields, which callers can still read or overwrite afterwards.
 */
using SyviNia;
namespace DeviceConfigurationEditor
{
    public  class CopyData
    {
        /// <summary>
        /// Tells whether port is a serial port number or a network port index.
        /// </summary>
        public InterfaceType comType;
        public int port;//通讯串口号，或者网口序号
        public int type;//PLC下的798类型号
        public string id;//从设备类型号
        public string version;//从设备版本号
        public string slaveDeviceName;//从设备名字
        public string Description;//从设备描述

        public CopyData(InterfaceType comType, int port, int type, string id, string version, string slaveDeviceName, string description)
        {
            this.comType = comType;
            this.port = port;
            this.type = type;
            this.id = id;
            this.version = version;
            this.slaveDeviceName = slaveDeviceName;
            Description = description;
        }
        
    }
}
