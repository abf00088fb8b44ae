/*
 * Empty abstract layer over CustomizedStandardCommandBase that the add-device and scan
 * customizations derive from.
 */
using _3S.CoDeSys.Core.Commands;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.Core;

namespace DeviceConfigurationEditor.Override
{
    public abstract class MyCommandCustomize : CustomizedStandardCommandBase
    {
        
    }
}
