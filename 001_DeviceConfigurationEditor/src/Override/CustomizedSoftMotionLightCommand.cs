/*
 * Applies the same EtherCAT axis limit to the platform command identified by SoftMotionLight_GUID.
 * Its context-menu entry is hidden once the axis count reaches the PLC's maximum, while
 * ExecuteBatch and GetEnabled simply delegate.
 */
using System;
using DeviceConfigurationEditor.UI;
using _3S.CoDeSys.Core.Commands;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core;
using SyviNia.PLCDeviceInfoFile;
using DeviceConfigurationEditor.Controller;

namespace DeviceConfigurationEditor.Override
{
    [TypeGuid("{E50A8C10-CD6D-46E7-B50F-8DBE13D7BB82}")]
    public class CustomizedSoftMotionLightCommand : MyCommandCustomize
    {
        private readonly String SoftMotionLight_GUID = "{6BACCA9E-B0E1-4D69-934E-6AB2767471FA}";

        public CustomizedSoftMotionLightCommand() { }

        public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            originalCommand.ExecuteBatch(arguments);
        }

        public override bool GetEnabled(ICommand originalCommand)
        {
            return originalCommand.Enabled;
        }

        /// <summary>
        /// When ThisPLCDeviceInfo() returns null, the original command alone decides visibility.
        /// Otherwise the entry shows only if the original is visible, the request is for a context
        /// menu and GetEtherCatAxisNum() is below MaxEtherCatAxis. For example, with a limit of 4,
        /// three axes show it and four hide it.
        /// </summary>
        public override bool IsVisible(bool bContextMenu, ICommand originalCommand)
        {
            PlcDevice xjdevice = DeviceConfigurationEditor.Controller.CommonClass.DeviceManager.ThisPLCDeviceInfo();
            if (xjdevice == null)
                return originalCommand.IsVisible(bContextMenu);
            if (originalCommand.IsVisible(bContextMenu))
            {
                if (bContextMenu && CommonClass.DeviceManager.GetEtherCatAxisNum() >= xjdevice.MaxEtherCatAxis)
                {
                    return false;
                }
                return bContextMenu;
            }

            return false;
        }

        public override Guid OriginalCommandGuid
        {
            get { return new Guid(SoftMotionLight_GUID); }
        }
    }
}
