/*
 * Wraps the platform's cut command. Cutting is blocked while the navigator is the active view and
 * ConfigRefNodeSelected() reports true; otherwise the original command runs unchanged.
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
    [TypeGuid("{365EACCE-CC86-4235-AF11-F764425BAA69}")]
    public class CustomizedCutCommand : MyCommandCustomize
    {
        private readonly String CUT_COMMAND_GUID = "{586fb001-60ca-4dd1-a2f9-f9319ee13c95}";

        public CustomizedCutCommand() { }

        public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            if ((SystemInstances.Engine.Frame.ActiveView is INavigatorControl) && ConfigRefNodeSelected())
            {
                return;
            }
            originalCommand.ExecuteBatch(arguments);
        }

        /// <summary>
        /// The enabled state is taken unchanged from the wrapped command.
        /// </summary>
        public override bool GetEnabled(ICommand originalCommand)
        {
            return originalCommand.Enabled;
        }

        /// <summary>
        /// Shown only in context menus, and hidden there when ConfigRefNodeSelected() is true.
        /// Unlike ExecuteBatch, this check ignores which view is active.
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
            get { return new Guid(CUT_COMMAND_GUID); }
        }
    }
}
