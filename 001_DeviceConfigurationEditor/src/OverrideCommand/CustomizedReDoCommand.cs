/*
 * Redo for the device configuration editor: when allowed, it replays the last change in the active
 * hardware configuration view, else in the active network configuration view, else falls back to
 * the host's own redo. CommonClass.RedoUndoOpr is raised for the whole replay so other code can
 * tell the change comes from redo or undo. Redo is disabled while online or while a configuration
 * reference node is selected.
 */
using System;
using DeviceConfigurationEditor.Util;
using DeviceConfigurationEditor.Controller;
using DeviceConfigurationEditor.Override;
using _3S.CoDeSys;
using _3S.CoDeSys.Core.Commands;
using _3S.CoDeSys.Core.Components;

namespace DeviceConfigurationEditor.OverrideCommand
{
    /// <summary>
    /// 命令 Redo
    /// <version>V1.0.0.0</version>
    /// </summary>
    [TypeGuid("{F706BF97-558B-4009-8806-F180B0F9F47D}")]
    public class CustomizedReDoCommand : MyCommandCustomize
    {
        #region override

        public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            // On the PeltaRo device with a configuration reference node selected, redo is
            // swallowed and nothing runs.
            if (CommonClass.DeviceManager.ActivePlCIsPeltaRoDevice() && ConfigRefNodeSelected())
            {
                return ;
            }
            else
            {
                // Raised before the form or host redo runs and lowered afterwards, so it is true
                // only during the replay.
                CommonClass.RedoUndoOpr = true;
                UI.HardWareConfigForm hardwareForm = HardwareViewActived();
                NetWorkConfigForm netWorkForm = NetworkViewActived();
                // The hardware view takes precedence: if both lookups return a form, only the
                // hardware form redoes.
                if (hardwareForm != null)
                {
                    hardwareForm.Redo();
                }
                else  if(netWorkForm != null)
                {
                    netWorkForm.Redo();
                }
                else
                {
                    // Neither editor view is active, so the built-in redo runs with the same
                    // arguments.
                    originalCommand.ExecuteBatch(arguments);
                }
                CommonClass.RedoUndoOpr = false;
            }
        }

        public override bool GetEnabled(ICommand originalCommand)
        {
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
        #endregion

        #region 重写方法

        public override Guid OriginalCommandGuid
        {
            get { return new Guid(REDO_COMMAND_GUID); }
        }

        private readonly string REDO_COMMAND_GUID = "{871b29a1-9e9f-47f9-a5ce-d56c40976743}";
        #endregion
    }
}
