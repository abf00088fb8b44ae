/*
 * Public constants hold the numeric device identification types that the editor compares against
 * IDeviceIdentification.Type, together with one string type code.
 */
using System;

namespace DeviceConfigurationEditor.Controller
{
    public class DeviceManageType
    {

        public const int EtherCATSlaveType = 0x41;
        public const int MODBUSType = 0x5c;
        public const int CANBusType = 0x9CAA;
        public const int FreeProtocolType = 0x9D07;
        public const int MODBUSSlaveType = 0x9CAB;

        //主设备主站应用
        public const int CANOpenMaster = 0x10;
        public const int RightExModuleMaster = 0x9CA6;
        public const int LeftExModuleMaster = 0x9DCD;
        public const int MiddleExModuleMaster = 0x9DCE;

        public const int ModbusTcpMaster = 0x58;
        public const int EtherNetIPMaster = 0x64;
        public const int EtherCATMaster = 0x40;
        /// <summary>
        /// Same value as MODBUSType, so a Type comparison cannot tell the two apart.
        /// </summary>
        public const int COMMasterOrCOMPort = 0x5C;
        public const int ModbusMaster = 0x5A;


        public const int XSMTCPSlaveType = 40103;
       

        public const int XJ402Axis = 0x403;


        /// <summary>
        /// Same value as XJ402Axis.
        /// </summary>
        public const int SML_Drive_ETC_GenericDSP402 = 0x403;


        public const int HighSpeedIoType = 0x9CA4;

        //EtherCAT模块类型
        public const int EtherCATModuleType = 0x44;

        /// <summary>
        /// 先科西门子S7-200型PLC类型
        /// </summary>
        public const String XSFDeviceType = "1707 0300";
    }
}
