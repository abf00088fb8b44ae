using _3S.CoDeSys.Core.Components;

namespace DeviceConfigurationEditor
{
    /// <summary>
    /// 通讯类型
    /// </summary>
   [TypeGuid("{450FE02C-DEBB-4405-84A6-EAB5289A03C1}")]
    public enum CommunicationMode
    {
        /// <summary>
        /// Values 0 to 4 are fixed, so keep them unchanged if the mode is ever stored.
        /// </summary>
        CM_MASTER = 0,//主机
        CM_SALVE = 1, //从机
        CM_STANDARDMASTER = 2,//标准主机
        CM_STANDARDSALVE = 3,//标准从机
        CM_NULL = 4,//null
    }
}
