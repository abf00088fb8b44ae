using _3S.CoDeSys.Core.Components;

namespace DeviceConfigurationEditor.UI
{
    /// <summary>
    /// 模块类型
    /// </summary>
    public enum ModuleType
    { 
        /// <summary>
        /// IO_MODULE is 0 and ETHERCAT_MODULE is 1.
        /// </summary>
        IO_MODULE,

        /// <summary>
        /// ethercat_module
        /// </summary>
        ETHERCAT_MODULE,

        /// <summary>
        /// BU module entries of the device-tree catalog; CommFunClass.ChangeDescription compares
        /// this value with a module's dev_type.
        /// </summary>
        BU
    }
}
