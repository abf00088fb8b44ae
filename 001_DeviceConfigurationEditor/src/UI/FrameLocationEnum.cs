/*
 * Declares two enums. FrameLocationEnum places a device as PLC, slave or IO, and IoModuleType
 * numbers IO module categories, with None as the zero default.
 */
using _3S.CoDeSys.Core.Components;

namespace DeviceConfigurationEditor.UI
{
    /// <summary>
    /// slave的设备类型
    /// </summary>
    public enum FrameLocationEnum
    {
        PLC = 0,
        SLAVE=1,
        IO=2
    }

    /// <summary>
    /// IO模块类型
    /// </summary>
    public enum IoModuleType
    {
        //单元模块
        None = 0,
        bd_module = 1,
        ed_module = 2,
        digital_input_modules = 3,
        digital_output_modules = 4,
        digital_io_modules = 5,
        analog_input_modules = 6,
        analog_output_modules = 7,
        analog_io_modules = 8,
        temperature_module = 9,
        weigh_modules = 10,
        special_modules = 11,


    }
}
