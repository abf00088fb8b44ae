/*
 * Wraps the platform's copy command. Copying goes to the active hardware or network configuration
 * editor when one is found. It is suppressed for configuration reference nodes chosen in the
 * navigator, and in every other case the original command runs. The entry appears only in context
 * menus.
 */
using System;
using _3S.CoDeSys.Core.Commands;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Objects;
using DeviceConfigurationEditor.UI;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.NavigatorControl;

namespace DeviceConfigurationEditor.Override
{
    [TypeGuid("{08C957DE-3348-44BE-B596-448A268DB539}")]
    public class CustomizedCopyCommand : MyCommandCustomize
    {
        private readonly String COPY_COMMAND_GUID = "{e76b8e0b-9247-41e7-93d5-80fe36af9449}";

        public CustomizedCopyCommand() { }

        /// <summary>
        /// The navigator check runs first. The hardware form is then tried before the network form,
        /// so if both lookups return a form, only the hardware one copies.
        /// </summary>
        public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            if ((SystemInstances.Engine.Frame.ActiveView is INavigatorControl) && ConfigRefNodeSelected())
            {
                return;
            }

            HardWareConfigForm hd = HardwareViewActived();
            NetWorkConfigForm nt = NetworkViewActived();
            if (hd != null)
            {
                hd.Copy();
                return;
            }
            if (nt != null)
            {
                nt.Copy();
                return;
            }
            originalCommand.ExecuteBatch(arguments);
        }

        public override bool GetEnabled(ICommand originalCommand)
        {
            return originalCommand.Enabled;
        }

        /// <summary>
        /// Returns bContextMenu, so the command is hidden in any non-context menu, and in context
        /// menus while ConfigRefNodeSelected() is true.
        /// </summary>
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
            get { return new Guid(COPY_COMMAND_GUID); }
        }

    }
}
