/*
 * Two protocol kinds, each pinned to an explicit integer value.
 */
using _3S.CoDeSys.Core.Components;

namespace DeviceConfigurationEditor.Event
{
    /// <summary>
    /// 以太网类型
    /// </summary>
    internal enum EtherNetType
    {
        MOUBUSTCP=88,
        ETHERNETIP=100

    }
}
