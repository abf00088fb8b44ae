/*
 * Wraps the platform's delete command. Execution is skipped for configuration reference nodes
 * selected in the navigator, and the entry is hidden while CommonClass.AddingDeviceObject is set.
 */
using System;
using _3S.CoDeSys.Core.Commands;
using _3S.CoDeSys.Core.Components;
using DeviceConfigurationEditor.UI;
using _3S.CoDeSys.Core;
using DeviceConfigurationEditor.Controller;
using _3S.CoDeSys.NavigatorControl;

namespace DeviceConfigurationEditor.Override
{
    [TypeGuid("{3C194F6D-6817-46CB-98FC-08B24B70F78E}")]
    public class CustomizedDeleteCommand : MyCommandCustomize
    {
        private readonly String DELETE_COMMAND_GUID = "{c5aaecf0-f55a-4864-871e-4584d1ccc9af}";

        public CustomizedDeleteCommand() { }

        /// <summary>
        /// Both conditions are needed to skip: with another view active, delete runs even when
        /// ConfigRefNodeSelected() is true.
        /// </summary>
        public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            if ((SystemInstances.Engine.Frame.ActiveView is INavigatorControl) && ConfigRefNodeSelected())
            {
                return;
            }

            originalCommand.ExecuteBatch(arguments);
        }

        public override bool GetEnabled(ICommand originalCommand)
        {
            return originalCommand.Enabled;
        }

        /// <summary>
        /// The AddingDeviceObject flag hides the command in every menu, context or not. Otherwise
        /// the command is visible only in context menus, and only while ConfigRefNodeSelected() is
        /// false.
        /// </summary>
        public override bool IsVisible(bool bContextMenu, ICommand originalCommand)
        {
            if ((bContextMenu && ConfigRefNodeSelected()) || CommonClass.AddingDeviceObject)
            {
                return false;
            }
            return bContextMenu;
        }

        public override Guid OriginalCommandGuid
        {
            get { return new Guid(DELETE_COMMAND_GUID); }
        }
    }
}
