using System;
using System.Linq;
using _3S.CoDeSys.Core.Views;
using static _3S.CoDeSys.Core.SystemInstances;
using DeviceConfigurationEditor.UI;
using DeviceConfigurationEditor.Controller;

namespace DeviceConfigurationEditor
{
    public partial class ConifgViewActived
    {
        /// <summary>
        /// 配置界面激活时恢复其设备树和输出窗口
        /// When a configuration editor becomes the active view, its companion views (device trees
        /// and output window) are opened and bound again if one of them was closed while the
        /// editor was inactive. When they are all open nothing is done, so the module list and the
        /// focus stay as they are. The editors then follow the selection in the device navigator.
        /// </summary>
        private void ActiveDeviceTreeView(object sender, EventArgs e)
        {
            IView activeView = Engine.Frame.ActiveView;
            IView[] views = Engine.Frame.GetViews();
            if (activeView is NetWorkConfigForm || activeView is HardWareConfigForm)
            {
                ConfigTool.RemoveNavigatorNodeSelectChangeEvent();
                ConfigTool.AddNavigatorNodeSelectChangeEvent();
            }
            if (activeView is NetWorkConfigForm)
            {
                if (!views.Any(v => v is NetWorkConfigDeviceTree) || !views.Any(v => v is HardWareConfigOutPutForm))
                {
                    (activeView as NetWorkConfigForm).CreateOutputWndAndTree();
                }
            }
            else if (activeView is HardWareConfigForm)
            {
                if (!views.Any(v => v is HardWareConfigDeviceTree) || !views.Any(v => v is NetWorkConfigDeviceTree)
                    || !views.Any(v => v is HardWareConfigOutPutForm))
                {
                    (activeView as HardWareConfigForm).CreateOutputWndAndTree();
                }
            }
        }
    }
}
