using System.Drawing;
using DeviceConfigurationEditor.Util;
using System;
using _3S.CoDeSys.Core.Commands;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Messages;

namespace DeviceConfigurationEditor.OverrideCommand
{
    /// <summary>
    /// 命令 配置&amp;资源编译信息
    /// <version>V1.0.0.0</version>
    /// </summary>
    [TypeGuid("{7AFB6D61-C7AC-44BC-8F87-60A8FB81223E}")]
    public class DeviceConfigInfoView : IStandardCommand
    {
        #region 实现ICommand接口

        /// <summary>
        /// 菜单条目显示的文本字段
        /// 
        /// </summary>
        public string Description
        {
           get
           {
               return Res.CONFIGURATION_DEV_INFO_VIEW_NAME;
           }
        }
         /// <summary>
        /// 菜单条目显示的文本字段
        /// </summary>
        public string Name
        {
           get
           {
               return Res.CONFIGURATION_DEV_INFO_VIEW_NAME;
           }
        }

        /// <summary>
        /// 命令始终可用
        /// </summary>
        public bool Enabled
        {
            get { return true; }
        }

        /// <summary>
        /// 创建批处理参数
        /// </summary>        
        /// <return>命令参数</return>
        public string[] CreateBatchArguments()
        {

            // The command takes no arguments, so the batch argument list is always empty.
            return new string[0];
        }

        /// <summary>
        /// 鼠标指向时显示的菜单帮助
        /// </summary>
        public string ToolTipText
        {
            get 
            {
                return this.Name; 
            }          
        }

        /// <summary>
        /// 菜单树或工具栏中的修饰
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            // Shown only in main menus and toolbars, never in a context menu.
            return !bContextMenu;
        }

        /// <summary>
        /// 大菜单图标
        /// </summary>
        public Icon LargeIcon
        {
            get 
            {
                // Both icon sizes use the same resource.
                return this.SmallIcon;
            }
        }

        /// <summary>
        /// 小菜单图标
        /// </summary>
        public Icon SmallIcon
        {
            get { return Properties.Resources.netNodeimg; }
        }

        /// <summary>
        /// onAdd初始化方法
        /// </summary>
        public void AddedToUI()
        { 
        }

        /// <summary>
        /// Nothing to release on removal, since AddedToUI acquires nothing.
        /// </summary>
        public void RemovedFromUI()
        {            
        }
                
        /// <summary>
        /// 类型 命令 (查看——>设备配置信息)
        /// </summary>
        private static readonly Guid GUID_DEVCONFIG_INFO_COMMANDS = new Guid("{7550cc92-8a35-4635-a6a8-7b1882215928}");
        /// <summary>
        /// Groups this entry with the other device configuration information commands under the
        /// View menu.
        /// </summary>
        public Guid Category
        {
            get { return GUID_DEVCONFIG_INFO_COMMANDS; }
        }                
        #endregion

        #region "方法"
        /// <summary>
        /// 批处理参数
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "View", "DeviceConfigInfoView" };

        /// <summary>
        /// 批处理命令
        /// </summary>
        public string[] BatchCommand
        {
            // Batch path "View DeviceConfigInfoView"; the same shared array is returned on every
            // call.
            get { return BATCH_COMMAND; }
        }

        /// <summary>
        /// 配置编译信息的消息类别（CompileConfig.Catgory）
        /// </summary>
        private static readonly Guid GUID_CONFIGCOMPILE_CATEGORY = new Guid("{2B538967-F477-4CF4-87FE-CB00009D3CF4}");

        /// <summary>
        /// 查看设备配置信息：打开消息视图的配置编译信息页
        /// Shows the host's message view on the plug-in's message category ("configure device
        /// information output"), which holds the results of the configuration compile checks.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            IMessageCategory category = ComponentManager.Singleton.CreateInstance<IMessageCategory>(GUID_CONFIGCOMPILE_CATEGORY);
            SystemInstances.Engine.Frame.OpenMessageView(category);
        }

        #endregion
    }
}
