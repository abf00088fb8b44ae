/*
 * Hooks the object manager's ProjectLoaded event, waiting for SystemInstanceCreated when the
 * object manager is not yet available. Each project load then registers the ActiveDeviceTreeView
 * handler on the frame's ActiveViewChanged event.
 */
using System;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Objects;
using static _3S.CoDeSys.Core.SystemInstances;
using _3S.CoDeSys.Core.Views;


namespace DeviceConfigurationEditor
{
    /// <summary>
    /// 当前激活视图为配置界面
    /// </summary>
    [TypeGuid("{2E2331A5-9CFE-4B5A-A9C3-D6362E327C02}")]
    [SystemInterface("FenbeMex.XsStudio.DeviceConfigurationEditor.ConfigViewActived")]
    public partial class ConifgViewActived
    {

         public ConifgViewActived()
        {
            // If the object manager exists, the hook is made at once; otherwise it is put off
            // until a SystemInstanceCreated event finds it available.
            if (ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable<IObjectManager>())
            {
                AttachToObjManager();
            }
            else
            {
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated += new EventHandler(OnSystemInstanceCreated);
            }
        }

        void AttachToObjManager()
        {
            ObjectMgr.ProjectLoaded += new ProjectLoadedEventHandler(ProjLoad);
        }

        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnSystemInstanceCreated(object sender, EventArgs e)
        {
            // Checked on every system instance creation, and unsubscribed only once the object
            // manager is found, so ProjectLoaded is hooked a single time.
            if (ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable<IObjectManager>())
            {
                AttachToObjManager();
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated -= new EventHandler(OnSystemInstanceCreated);
            }
        }


        /// <summary>
        /// Each project load subscribes the active-view handler again after removing the earlier
        /// subscription, so it runs once per view change.
        /// </summary>
        public void ProjLoad(object sender, ProjectLoadedEventArgs e)
        {
            ((IFrame8)Engine.Frame).ActiveViewChanged -= new EventHandler(ActiveDeviceTreeView);
            ((IFrame8)Engine.Frame).ActiveViewChanged += new EventHandler(ActiveDeviceTreeView);
        
        }



    }
}
