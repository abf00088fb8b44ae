namespace DeviceConfigurationEditor.Controller
{
    /// <summary>
    /// Parameter ids and sub-element identifiers for protocol devices. pModbusSlavePeltaRo and
    /// pCanbusFreeProtocolPeltaRo share the value 10000.
    /// </summary>
    public class ParameterIdManage
    {
        ///<summary>
        ///通用Modbus从站
        ///</summary>
        public const long pModbusSlavePeltaRo = 10000;

        /// <summary>
        /// COM自有协议
        /// </summary>
        public const long pCOMFreeProtocolPeltaRo = 412000;

        public const long pCanbusFreeProtocolPeltaRo = 10000;

        /// <summary>
        /// 自有协议设置接收数据的缓冲区参数
        /// </summary>
        public const int pCOMFreem_paraid_send_data = 1002;

        /// <summary>
        /// Receive-buffer counterpart of the send-data parameter id 1002.
        /// </summary>
        public const int pCOMFreem_paraid_rec_data = 2002;

        public const string sIdentifyNameCanbus = "PortID";

        public const string sIdentifyNameCOMFreeProtocol = "SlaveID";

        public const string sIdentifyModbusSlave = "iPort";
    }
}
