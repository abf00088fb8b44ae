/*
 * Undo for the device configuration editor, mirroring redo: it reverts the last change in the
 * active hardware configuration view, else in the network configuration view, else runs the host's
 * undo, with CommonClass.RedoUndoOpr held true meanwhile. Undo is disabled while online or while a
 * configuration reference node is selected.
 */
using System;
using DeviceConfigurationEditor.Util;
using DeviceConfigurationEditor.Controller;
using DeviceConfigurationEditor.Override;
using _3S.CoDeSys;
using _3S.CoDeSys.Core.Commands;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.NavigatorControl;

namespace DeviceConfigurationEditor.OverrideCommand
{
    /// <summary>
    /// 命令 Undo
    /// <version>V1.0.0.0</version>
    /// </summary>
    [TypeGuid("{557F33C3-5B76-4994-AAD2-70327C7C0D0C}")]
    public class CustomizedUnDoCommand : MyCommandCustomize
    {
        #region override

        public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            // Skipped only when the navigator tree is the active view and a configuration
            // reference node is selected; from any other view the undo runs even with such a node
            // selected.
            if (!(_3S.CoDeSys.Core.SystemInstances.Engine.Frame.ActiveView is INavigatorControl) || !ConfigRefNodeSelected())
            {
                CommonClass.RedoUndoOpr = true;
                UI.HardWareConfigForm hardwareForm= HardwareViewActived();
                NetWorkConfigForm netWorkForm = NetworkViewActived();
                if (hardwareForm != null)
                {                                         
                    // Revoke is the forms' undo step; the hardware form is checked first, so it
                    // takes precedence over the network form.
                    hardwareForm.Revoke();
                }
                else if (netWorkForm != null)
                {
                    netWorkForm.Revoke();
                }
                else
                {
                    originalCommand.ExecuteBatch(arguments);
                }
                CommonClass.RedoUndoOpr = false;
            }
        }

        public override bool GetEnabled(ICommand originalCommand)
        {
            // Either condition disables undo, whatever the host command itself reports.
            if (ConfigRefNodeSelected() || CommFunClass.IsOnlineMode())
            {
                return false;
            }
            else
            {
                return originalCommand.Enabled;
            }
        }

        public override bool IsVisible(bool bContextMenu, ICommand originalCommand)
        {
            return originalCommand.IsVisible(bContextMenu);
        }

        public override Guid OriginalCommandGuid
        {
            get { return new Guid(UNDO_COMMAND_GUID); }
        }

        private readonly string UNDO_COMMAND_GUID = "{9eccaf22-3293-4165-943e-88c2c40b4a58}";
        #endregion


    }
}
