/*
 * Keeps the toolbars of open network and hardware configuration editor views in step with the
 * online state. The constructor hooks into the object manager, either at once or later from
 * SystemInstanceCreated once it becomes available. It then subscribes to the online manager's
 * login and logout events, and both events run the same refresh over the open editor views.
 */
using DeviceConfigurationEditor;
using DeviceConfigurationEditor.UI;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Online;
using _3S.CoDeSys.Core.Views;
using static _3S.CoDeSys.Core.SystemInstances;
using System;
using System.Windows.Forms;

namespace DeviceConfigurationEditor.Event
{
    [TypeGuid("{7663B7C7-C1B9-42B2-94C9-C2DE24DA220D}")]
    [SystemInterface("FenbeMex.XsStudio.DeviceConfigurationEditor.DeviceLoginEvent")]
    class DeviceLoginEvent
    {

        #region 构造函数
        public DeviceLoginEvent()
        {
            
            // If the object manager exists already, the subscription happens now; otherwise it
            // waits for instance creation.
            if (ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable<IObjectManager>())
            {
                AttachToObjManager();
            }
            else
            {
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated += OnSystemInstanceCreated;
            }
        }

        #endregion
        #region 事件订阅

        private void OnSystemInstanceCreated(object sender, EventArgs e)
        {
            // This handler fires for every created system instance, so it checks each time and
            // unsubscribes after the first successful attach.
            if (ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable<IObjectManager>())
            {
                AttachToObjManager();
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated -= OnSystemInstanceCreated;
            }
        }

        private void AttachToObjManager()
        {
            OnlineMgr.AfterApplicationLogin += LoginStateNetWorkDisEnable;
            OnlineMgr.AfterApplicationLogout += LoginStateNetWorkEnable;
        }

        #endregion
        #region 事件处理函数

        private void LoginStateNetWorkDisEnable(Object sender, OnlineEventArgs e )
        {
            UpdateToolStrip();
        }

        private void LoginStateNetWorkEnable(object sender, OnlineEventArgs e)
        {
            UpdateToolStrip();
        }

        /// <summary>
        /// 不同登陆状态禁用相应的按钮
        /// </summary>
        private void UpdateToolStrip()
        {
            //UI界面按钮状态刷新禁用
            foreach (IEditorView view in Engine.Frame.GetEditorViews())
            {
                // The exact type is compared, so subclasses of NetWorkConfigForm are skipped.
                if (typeof(NetWorkConfigForm) != view.GetType())
                {
                    continue;
                }
                NetWorkConfigForm form = view as NetWorkConfigForm;
                // Network forms refresh both their toolbar and their log state, while hardware
                // forms below refresh only their toolbar.
                form.DealToolEnable();
                form.SetLogEnableForm();
            }

            foreach (IEditorView view in Engine.Frame.GetEditorViews())
            {
                if (typeof(HardWareConfigForm) != view.GetType())
                {
                    continue;
                }
               (view as HardWareConfigForm).DealToolEnable();
            }

        }

       
      #endregion
    }
}
