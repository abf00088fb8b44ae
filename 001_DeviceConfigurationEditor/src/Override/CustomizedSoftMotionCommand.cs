/*
 * Wraps the platform command identified by SoftMotion_Guid so that its context-menu entry
 * disappears once the EtherCAT axis count reaches the PLC's limit. Execution and the enabled state
 * pass through unchanged.
 */
using System;
using _3S.CoDeSys.Core.Commands;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.DeviceObject;
using DeviceConfigurationEditor.Controller;
using DeviceConfigurationEditor.UI;
using _3S.CoDeSys.Core;
using SyviNia.PLCDeviceInfoFile;

namespace DeviceConfigurationEditor.Override
{
    [TypeGuid("{BAB1A4C6-8200-4582-BBCC-63F085DDF756}")]
    public class CustomizedSoftMotionCommand : MyCommandCustomize
    {
        private readonly String SoftMotion_Guid = "{A9B7850C-B309-4931-838A-BB8C928A2528}";

        public CustomizedSoftMotionCommand() { }

        public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            originalCommand.ExecuteBatch(arguments);
        }

        public override bool GetEnabled(ICommand originalCommand)
        {
            return originalCommand.Enabled;
        }

        /// <summary>
        /// Without PLC device info, the original visibility is used as is. Otherwise, with a
        /// MaxEtherCatAxis of 8, a count of 8 hides the entry and a count of 7 shows it. Outside a
        /// context menu it is hidden whenever the info exists, because bContextMenu is false.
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
            get { return new Guid(SoftMotion_Guid); }
        }
    }
}
