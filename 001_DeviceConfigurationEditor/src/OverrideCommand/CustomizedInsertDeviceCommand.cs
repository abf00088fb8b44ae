using DeviceConfigurationEditor.Controller;
using DeviceConfigurationEditor.Override;
using DeviceConfigurationEditor.Util;
using System;
using _3S.CoDeSys;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Commands;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.Core.Online;
using _3S.CoDeSys.NavigatorControl;

namespace DeviceConfigurationEditor.OverrideCommand
{
    /// <summary>
    /// 命令 插入设备
    /// <version>V1.0.0.0</version>
    /// </summary>
    [TypeGuid("{3041E3CB-C3DB-437C-AA5C-7FE3D27A087E}")]
    public class CustomizedInsertDeviceCommand : MyCommandCustomize
    {
        #region override

        /// <summary>
        /// Runs the built-in insert unless the navigator tree is the active view and the active PLC
        /// is the PeltaRo device; in that case the insert does nothing.
        /// </summary>
        public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            if (!(_3S.CoDeSys.Core.SystemInstances.Engine.Frame.ActiveView is INavigatorControl) || !CommonClass.DeviceManager.ActivePlCIsPeltaRoDevice())
                {
                    originalCommand.ExecuteBatch(arguments);
                }
        }
        /// <summary>
        /// 可执行属性方法
        /// </summary>
        public override bool GetEnabled(ICommand originalCommand)
        {
            // Blocked while online even when the built-in command is enabled.
            return !CommFunClass.IsOnlineMode() && originalCommand.Enabled;
        }
        /// <summary>
        /// 可见属性方法
        /// </summary>
        public override bool IsVisible(bool bContextMenu, ICommand originalCommand)
        {
            //选中网络配置参考节点（快捷菜单）、轴节点或设备对象节点时不显示
            if ((bContextMenu && (_3S.CoDeSys.Core.SystemInstances.Engine.Frame.ActiveView is INavigatorControl) && ConfigRefNodeSelected()) || IsAxisSelected() || IsDeviceObj())
            {
                // Hidden for a configuration reference node in the navigator context menu, and for
                // axis or device object nodes from any menu.
                return false;
            }
            else
            {
                return originalCommand.IsVisible(bContextMenu);
            }
        }
        #endregion

        #region 重写方法
        /// <summary>
        /// 重写插入设备
        /// </summary>
        public override Guid OriginalCommandGuid
        {
            // Must match the built-in Insert Device command, otherwise this override attaches to
            // nothing.
            get { return new Guid(INSERT_DEVICE_COMMAND_GUID); }
        }

        private readonly string INSERT_DEVICE_COMMAND_GUID = "{99c26731-71f6-42cd-8184-434991a5bbc2}";

        #endregion
    }
}
