/*
 * Wraps the platform's paste command. It pastes into the active hardware or network configuration
 * editor when there is one, ignores the command for configuration reference nodes selected in the
 * navigator, and otherwise falls back to the original command. It also reports itself disabled in
 * online mode.
 */
using System;
using _3S.CoDeSys.Core.Commands;
using _3S.CoDeSys.Core.Components;
using DeviceConfigurationEditor.UI;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.NavigatorControl;

namespace DeviceConfigurationEditor.Override
{
    [TypeGuid("{B6A60201-D287-4984-98CF-E92418FBE55D}")]
    public class CustomizedPasteCommand : MyCommandCustomize
    {
        private readonly String PASTE_COMMAND_GUID = "{73a7678b-2707-44f6-963b-8a4b3c05a331}";

        public CustomizedPasteCommand() { }
        public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            if ((SystemInstances.Engine.Frame.ActiveView is INavigatorControl) && ConfigRefNodeSelected())
            {
                return;
            }

            // Both lookups run before either is used, and the hardware form takes precedence when
            // both are non-null.
            HardWareConfigForm hd = HardwareViewActived();
            NetWorkConfigForm nt = NetworkViewActived();
            if (hd != null)
            {
                hd.Paste();
                return;
            }
            if (nt != null)
            {
                nt.Paste();
                return;
            }
            originalCommand.ExecuteBatch(arguments);
        }

        public override bool GetEnabled(ICommand originalCommand)
        {
            // Disabled, whatever view is active, whenever ConfigRefNodeSelected() is true or
            // CommFunClass.IsOnlineMode() reports true. Only otherwise is the original command's
            // state consulted.
            if (ConfigRefNodeSelected() || DeviceConfigurationEditor.Controller.CommFunClass.IsOnlineMode()) { return false; }

            return originalCommand.Enabled;
        }

        public override bool IsVisible(bool bContextMenu, ICommand originalCommand)
        {
            if (bContextMenu && ConfigRefNodeSelected())
            {
                return false;
            }
            return bContextMenu;
        }

        public override Guid OriginalCommandGuid
        {
            get { return new Guid(PASTE_COMMAND_GUID); }
        }
    }
}
