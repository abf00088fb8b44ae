using _3S.CoDeSys.Core.Components;


namespace DeviceConfigurationEditor.UI
{
    /// <summary>
    /// 中间件的局部扩展属性
    /// </summary>
    [TypeGuid("{7CEC7CBF-EAAB-4371-952F-19170086A866}")]
    public enum ExtendLocationEnum
    {
        /// <summary>
        /// 连接方式
        /// </summary>
        EX = 0,
        /// <summary>
        /// 左
        /// </summary>
        BD = 1,
        /// <summary>
        /// 右
        /// </summary>
        ED = 2,
        /// <summary>
        /// IO通讯
        /// </summary>
        IO = 3,
    }
}
