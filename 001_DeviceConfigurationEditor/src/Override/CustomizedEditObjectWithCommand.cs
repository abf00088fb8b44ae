/*
 * Wraps the platform's edit-object-with command so that it does nothing for configuration
 * reference nodes chosen in the navigator and appears only in context menus. The enabled state and
 * every other execution pass straight to the original command.
 */
using System;
using _3S.CoDeSys.Core.Commands;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Views;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.DeviceObject;
using DeviceConfigurationEditor.Controller;
using DeviceConfigurationEditor.UI;
using _3S.CoDeSys.NavigatorControl;

namespace DeviceConfigurationEditor.Override
{
    [TypeGuid("{4637D7D9-FF7D-414F-A39C-6ABFEB2D97EE}")]
    public class CustomizedEditObjectWithCommand : MyCommandCustomize
    {
        private readonly String EditObjectWith_COMMAND_GUID = "{27d7527d-cfe3-485a-83b4-fa64b7b7a29e}";

        public CustomizedEditObjectWithCommand() { }

        public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            // The reference-node check applies only when the navigator is the active view; from
            // any other view the original command always runs.
            if (SystemInstances.Engine.Frame.ActiveView is INavigatorControl)
            {
                if (ConfigRefNodeSelected()) return;
            }
            originalCommand.ExecuteBatch(arguments);
        }

        public override bool GetEnabled(ICommand originalCommand)
        {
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

        /// <summary>
        /// Identifies which platform command this customization wraps.
        /// </summary>
        public override Guid OriginalCommandGuid
        {
            get { return new Guid(EditObjectWith_COMMAND_GUID); }
        }
    }
}
