namespace DeviceConfigurationEditor.Controller.Device
{
    /// <summary>
    /// modbus主站串口参数
    /// </summary>
    public class ModbusMasterParams
    {
        /// <summary>
        /// Defaults for a Modbus master serial port: 19200 baud, 8 data bits, 1 stop bit.
        /// </summary>
        public uint baudrate = 19200;
        public ushort usDataBits = 8;//数据位 默认8
        public ushort usStopBits = 1;//停止位 默认1
        /// <summary>
        /// Time values are stored as ushort, so they must stay within 0..65535.
        /// </summary>
        public ushort usResponseTimeOut = 1000;//响应超时 默认1000
        public ushort usTimeBetweenFrames =10;//帧间隔 默认10
        public ushort usComPort = 1;//串口编号
    }
}
