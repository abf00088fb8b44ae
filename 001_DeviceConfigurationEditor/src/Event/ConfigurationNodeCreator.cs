/*
 * Keeps the two configuration objects in the project tree in step with the primary project's
 * device objects: the NetworkConfigAccess node under the PLC device, and the LoaclBusAccess node
 * under that. It does this by handling object-manager, library-loader and frame events. Full setup
 * happens only after both the project and its libraries have finished loading, in either order:
 * PLC devices are replaced, missing configuration nodes are created, and the Start* sync methods
 * rebuild the data from scratch. Device add and remove events in the navigator run the lighter
 * Reflesh* sync instead. Each edit opens a configuration object with GetObjectToModify, changes it
 * and returns it with SetObject in a finally block, then redraws any open HardWareConfigForm or
 * NetWorkConfigForm. Copy, paste and drag interceptions refuse the device types that
 * CanCopyAndDraDropDevivce rejects.
 */
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.Core.Engine;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Views;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.LibManObject;
using _3S.CoDeSys.NavigatorControl;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Imaging;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using _3S.CoDeSys.ProjectCompare;
using _3S.CoDeSys.Utilities;
using DeviceConfigurationEditor.Controller;
using DeviceConfigurationEditor.Util;
using DeviceConfigurationEditor.UI;
using DeviceConfigurationEditor.HardworkConfigObject;
using _3S.CoDeSys.DeviceEditor;
using SyviNia;
using DeviceConfigurationEditor.Net;
using DeviceConfigurationEditor.CompileConfig;
using DeviceConfigurationEditor.AccessObject;
using DeviceConfigurationEditor.Service;

namespace DeviceConfigurationEditor.Event
{
    /// <summary> 
    /// 控制器，主要事件管理
    /// </summary>
    [TypeGuid("{611CF004-9CD5-4F65-92B1-AB7BC9123D6E}")]
    [SystemInterface("FenbeMex.XsStudio.DeviceConfigurationEditor.ConfigurationNodeCreator")]

    internal partial class ConfigurationNodeCreator : ISystemInstanceRequiresInitialization
    {

        /// <summary>
        /// Static guid of the NetworkConfigAccess node, set by CreateConfigurationNode when it
        /// finds or adds that node. The sync and delete methods use it when it is not Guid.Empty
        /// and otherwise fall back to the tree scan in GetNetWorkAccessGuid. Being static, one
        /// value is shared by every instance of the class.
        /// </summary>
        public static Guid _netWorkAccess;


        /// <summary>
        /// Static guid of the LoaclBusAccess node, which CreateConfigurationNode looks for only
        /// among the children of the network node. The local sync methods prefer it over a
        /// GetLoadBusAccessGuid scan whenever it is not Guid.Empty.
        /// </summary>
        public static Guid _loadbusAccess;


        /// <summary>
        /// Guids of the dragged objects and all their descendants, collected by OnObjectDragDrop
        /// when the first dragged object is a device. DelectEnableLine skips the ED and BD
        /// extension cleanup and the network view refresh for removed objects listed here.
        /// OnDeviceRemoved takes each guid out once its removal has been handled, and the next
        /// device drop clears the whole list.
        /// </summary>
        private List<Guid> childAndParentNode = new List<Guid>();

        private bool _bHardwareConifgNodeExist;

        /// <summary>
        /// Set by CreateConfigurationNode once a network configuration node has been found or added
        /// under a PLC device, and reset at the start of each of its calls.
        /// </summary>
        private bool _bNetworkConifgNodeExist;

        /// <summary>
        /// Set by CreateConfigurationNode when a local-bus node exists or has just been created;
        /// together with the network flag it ends the device loop early.
        /// </summary>
        private bool _bLocalBusConfigNodeExist;

        /// <summary>
        /// Reset and then recomputed by StartSyncToConfigrationDataObjectNet, so that at most one
        /// EtherCatAccess frame node is added per sync call.
        /// </summary>
        private bool _bEtherCatNodeExist;

        /// <summary>
        /// Like the EtherCAT flag, but set only when a CanOpenAccess node is actually added, so
        /// every CANopen master in the loop retries until one is added.
        /// </summary>
        private bool _bCanopenConfigNodeExist;

        /// <summary>
        /// Set by OnAfterLoadAllLibraries for the primary project and cleared by OnProjectClosing.
        /// The gated load work in OnProjectLoadFinished needs both this flag and
        /// _projectIsLoadFinished to be true.
        /// </summary>
        private bool _librarytIsLoadFinished;
        /// <summary>
        /// Set at the end of every OnProjectLoadFinished run that gets that far, including a first
        /// pass where the libraries were still loading.
        /// </summary>
        private bool isLoadFinished;
        private bool isCopy;

        /// <summary>
        /// Makes sure the three ViewClosing handlers are attached to the frame only once per
        /// instance, even though a ProjectLoaded event arrives for every project opened.
        /// </summary>
        private bool _bConfigurationEventCreated;
        /// <summary>
        /// Set to true when a drop starts, and set back to false whenever OnObjectDragOver or
        /// OnObjectDragDrop refuses the operation.
        /// </summary>
        private bool DragOver;

        /// <summary>
        /// Command id that OnProjectLoadFinished passes to ICommandManager2.ExecuteCommand,
        /// together with a five-element parameter array, for each matching PLC device.
        /// </summary>
        readonly private static Guid GUID_REPLACEDEVICECOMMAND = new Guid("{361c88a2-559e-4893-9fc5-c2fc635dcbc4}");
        const string OldVersion = "XS Stduio1.0.0";
        /// <summary>
        /// Device type number that the code handles as the free CAN device. Sync maps it to
        /// DBT_FREECAN on IT_CAN as a slave, removal clears its bus data, and
        /// CanCopyAndDraDropDevivce refuses to copy or move it.
        /// </summary>
        const int CANBUSFREETYPE = 40106;
        public ConfigurationNodeCreator()
        {
        }

        /// <summary>
        /// 注册项目保存前提示相关事件
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            // Attaches only when the object manager is already available; without it no handler in
            // this class is subscribed by this call.
            if (ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable<_3S.CoDeSys.Core.Objects.IObjectManager>())
            {
                // The object-manager handlers go first. The library-loader hook follows, and its
                // failure is swallowed, so it cannot undo the first step.
                AttachToObjectManager();
                AttachToLibraryLoader();
            }
        }

        //系统实例创建完成
        private void OnSystemInstanceCreated(object sender, EventArgs e)
        {
            // Same attach steps as OnAllSystemInstancesAvailable, for the case where the object
            // manager only appears later through SystemInstanceCreated.
            if (ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable<_3S.CoDeSys.Core.Objects.IObjectManager>())
            {
                AttachToObjectManager();
                AttachToLibraryLoader();
                // Unsubscribes itself after attaching. Otherwise each later system instance
                // creation would subscribe every object-manager handler again, and each event
                // would then run its handler several times.
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated -= OnSystemInstanceCreated;

            }
        }

        private void AttachToObjectManager()
        {
            // Casts straight to IObjectManager11. The casts to IObjectManager9 and IObjectManager7
            // below rely on the same manager object implementing those interfaces as well.
            _3S.CoDeSys.Core.Objects.IObjectManager11 objectManager = (_3S.CoDeSys.Core.Objects.IObjectManager11)SystemInstances.ObjectMgr;
            //移除
            objectManager.ObjectRemoved += new ObjectRemovedEventHandler(OnDeviceRemoved);
            //添加
            objectManager.ObjectAdded += new _3S.CoDeSys.Core.Objects.ObjectEventHandler(OnObjectAdded);
            //打开工程前
            objectManager.ProjectLoaded += new ProjectLoadedEventHandler(OnProjectLoaded);
            //工程加载完成后
            objectManager.ProjectLoadFinished += new _3S.CoDeSys.Core.Objects.ProjectLoadFinishedEventHandler(OnProjectLoadFinished);
            //关闭项目前
            objectManager.ProjectClosing += new ProjectClosingEventHandler(OnProjectClosing);
            //升级工程
            objectManager.LossOfDataWarning += new EventHandler<LossOfDataWarningEventArgs>(UpgradeProjHandler);
            //读取兼容文件过程中遇到未知对象
            _3S.CoDeSys.Core.Objects.IObjectManager9 objectManager9 = (_3S.CoDeSys.Core.Objects.IObjectManager9)SystemInstances.ObjectMgr;
            // Reports objects that cannot be read from a compatible file through
            // UnknownObjectPrompt, as an error message naming the project and the object.
            objectManager9.UnknownDataWarning += new EventHandler<UnknownDataWarningEventArgs>(UnknownObjectPrompt);
            _3S.CoDeSys.Core.Objects.IObjectManager7 objectManager7 = (_3S.CoDeSys.Core.Objects.IObjectManager7)SystemInstances.ObjectMgr;
            // Subscribed with a handler that takes no action, so unserializable data goes on to
            // whatever the object manager does by default.
            objectManager7.UnserializableDataError += new EventHandler<UnserializableDataErrorEventArgs>(OnUnserializableDataError);
            //移动
            if (typeof(ISVInterceptionProvider4).IsAssignableFrom(objectManager.GetType()))
            {
                ((ISVInterceptionProvider4)objectManager).SVNodesDragOverInterception += new EventHandler<SVNodesDragOverEventArgs>(OnObjectDragOver);
                ((ISVInterceptionProvider3)objectManager).SVNodesDragDropInterception += new SVNodesDragDropInterceptionHandler(OnObjectDragDrop);
                ((ISVInterceptionProvider2)objectManager).SVNodesCopyingInterception += new EventHandler<SVNodesCopyingEventArgs>(OnObjectCopying);
                ((ISVInterceptionProvider)objectManager).SVNodesPastingInterception += new SVNodesPastingInterceptionHandler(OnObjectPasting);
                ((ISVInterceptionProvider)objectManager).SVNodesRemovingInterception += new SVNodesRemovingInterceptionHandler(OnObjectRemoving);


            }

        }

        private void OnUnserializableDataError(object sender, UnserializableDataErrorEventArgs e)
        {

        }
        private void AttachToLibraryLoader()
        {
            // Any exception while getting the loader is swallowed. A loader that is not
            // ILibraryLoader5 gives null from the as-cast and is skipped. In both cases
            // _librarytIsLoadFinished stays false, so the gated load work in OnProjectLoadFinished
            // does not run.
            try
            {
                ILibraryLoader5 loader = ComponentManager.Singleton.GetSystemInstance<ILibraryLoader>() as ILibraryLoader5;
                if (loader != null)
                {
                    loader.AfterLoadingAllLibraries += new LoadLibrariesEventHandler(OnAfterLoadAllLibraries);
                }
            }
            catch (Exception)
            {
                //ignore. LibraryLoader is not installed     
            }
        }

        private void OnAfterLoadAllLibraries(object sender, LoadLibrariesEventArgs e)
        {
            // Library-load events for any project other than the primary one are ignored.
            if (SystemInstances.Engine.Projects.PrimaryProject != null && SystemInstances.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
            {
                // When the project finished loading first, its load work runs now.
                bool bProjectWaiting = !_librarytIsLoadFinished && _projectIsLoadFinished;
                // Set before the replay so that the replayed OnProjectLoadFinished sees both flags
                // true and runs its gated blocks. Example: the project finishes first (project
                // true, libraries false), so OnProjectLoadFinished skips the gated blocks; then
                // this event finds bProjectWaiting true and replays. If the libraries finish
                // first, bProjectWaiting is false and the project event later does all the work on
                // its own.
                _librarytIsLoadFinished = true;
                if (bProjectWaiting)
                {
                    // Builds fresh load-finished arguments from the library event's project
                    // handle. On a replay the ungated ChangeDeviceIdentification pass and the undo
                    // clear run a second time.
                    OnProjectLoadFinished(sender, new ProjectLoadFinishedEventArgs(e.ProjectHandle));
                }
            }
        }

        private bool _projectIsLoadFinished;
        /// <summary>
        /// Runs in three blocks for the primary project. First, gated: a replace command for each
        /// matching PLC device. Second, ungated: ChangeDeviceIdentification for every device.
        /// Third, gated: node creation, sync and compatibility updates. Finally it sets
        /// isLoadFinished and clears the undo queue. The empty catch ends the method quietly on any
        /// exception, skipping the later steps, the undo clear included.
        /// </summary>
        private void OnProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
        {
            try
            {
                if (SystemInstances.Engine.Projects.PrimaryProject != null && SystemInstances.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
                {
                    // Recorded even when the libraries are still loading, so that
                    // OnAfterLoadAllLibraries can see the project is waiting and replay this
                    // method.
                    _projectIsLoadFinished = true;
                    if (_librarytIsLoadFinished && _projectIsLoadFinished)
                    {

                        // Walks every object of the project. ExistsObject is checked first, and
                        // only device objects are read.
                        foreach (Guid sub in SystemInstances.ObjectMgr.GetAllObjects(e.ProjectHandle))
                        {
                            if (SystemInstances.ObjectMgr.ExistsObject(e.ProjectHandle, sub))
                            {
                                IMetaObject subMetaObject = SystemInstances.ObjectMgr.GetObjectToRead(e.ProjectHandle, sub);//获取子子节点
                                IMetaObjectStub subStub = SystemInstances.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, sub);//获取子子节点Stub            
                                if (typeof(IDeviceObject).IsAssignableFrom(subStub.ObjectType))
                                {
                                    IDeviceObject subDeviceObject = subMetaObject.Object as IDeviceObject;
                                    XSDeviceIdentification xsSubId;
                                    // The replacement runs only for devices that
                                    // DeviceManager.IsPeltaroPLCDevice accepts and for which
                                    // TryGetActualIDeviceIdentification gives an identification.
                                    // Other devices, and non-device objects, are left as they are.
                                    if (CommonClass.DeviceManager.IsPeltaroPLCDevice(subDeviceObject.DeviceIdentification) && TryGetActualIDeviceIdentification(subDeviceObject.DeviceIdentification, out xsSubId))
                                    {
                                        // The command parameters are positional: project handle,
                                        // device type, id, version and object guid, all as
                                        // strings. Their order must match what the replace command
                                        // reads.
                                        string[] parameters = new string[]
                                        {
                                             e.ProjectHandle.ToString(),
                                             xsSubId.Type.ToString(),
                                             xsSubId.Id,
                                             xsSubId.Version,
                                             sub.ToString()
                                        };
                                        // Called for each matching device before its replace
                                        // command runs.
                                        CommonClass.DeviceSelectedSync(sub);
                                        //这里主要是由于1.1版本新增了对版本的判断，而老文件里并没有保存该关联关系，因此需要执行替换
                                        CommonClass.CompliantV1 = true;
                                        // Without ICommandManager2 nothing is replaced, but
                                        // CompliantV1 is still switched on and back off around the
                                        // skipped call.
                                        if (SystemInstances.Engine.CommandManager is ICommandManager2)
                                        {
                                            ((ICommandManager2)SystemInstances.Engine.CommandManager).ExecuteCommand(GUID_REPLACEDEVICECOMMAND,
                                                  parameters);//GUID 由于不同版本的替换命令ID会发生变化，所以找到该值即可，可以通过上面方式进行注增
                                        }

                                        CommonClass.CompliantV1 = false;
                                    }

                                }
                            }
                        }
                    }
                }
                // This block has no load-flag check, so it runs on every call, including a first
                // pass made before the libraries finish and again on the replay.
                if (SystemInstances.Engine.Projects.PrimaryProject != null && SystemInstances.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
                {
                    foreach (Guid ProjectConfigSubRootObjectGuid in SystemInstances.ObjectMgr.GetAllObjects(e.ProjectHandle))
                    {
                        if (SystemInstances.ObjectMgr.ExistsObject(e.ProjectHandle, ProjectConfigSubRootObjectGuid))//存在
                        {
                            IMetaObjectStub projectConfigSubRootObjectstub = SystemInstances.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, ProjectConfigSubRootObjectGuid);//获取子子节点
                            if (typeof(IDeviceObject).IsAssignableFrom(projectConfigSubRootObjectstub.ObjectType))
                            {
                                IDeviceObject deviceObject = (SystemInstances.ObjectMgr.GetObjectToRead(e.ProjectHandle, ProjectConfigSubRootObjectGuid)).Object as IDeviceObject;

                           
                                // Passes each device's current type, id and version along with its
                                // object guid.
                                CommonClass.ChangeDeviceIdentification(e.ProjectHandle, deviceObject.DeviceIdentification.Type, deviceObject.DeviceIdentification.Id, deviceObject.DeviceIdentification.Version, projectConfigSubRootObjectstub.ObjectGuid);
                            }
                        }
                    }
                }
                // Same primary-project and flag gate as the first block. Setting
                // _projectIsLoadFinished again here has no further effect.
                if (SystemInstances.Engine.Projects.PrimaryProject != null && SystemInstances.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
                {
                    _projectIsLoadFinished = true;
                    if (_librarytIsLoadFinished && _projectIsLoadFinished)
                    {
                        // A PLC matched by ActivePlCIsPeltaRoDevice with no NetworkConfigAccess
                        // node yet in the project gets the full setup: nodes, a complete sync and
                        // a compile check. Otherwise only CreateConfigurationNode runs, which
                        // still adds missing nodes for matching PLC devices and refreshes the
                        // cached guids.
                        if (CommonClass.DeviceManager.ActivePlCIsPeltaRoDevice() && GetNetWorkAccessGuid() == Guid.Empty)
                        {
                            // Navigator selection handling is detached while nodes are added and
                            // synced, and re-attached once the compile check has run.
                            ConfigTool.RemoveNavigatorNodeSelectChangeEvent();
                            //进来的处理流程
                            CreateConfigurationNode();//创建节点树的初始化节点
                            // Must follow CreateConfigurationNode, because both sync methods look
                            // up the network and local-bus nodes it creates.
                            InitAndSynDevToConfig();
                            //正在打开项目，需要读取
                            CheckAndComplieManange checkAndComplieManangeObj = new CheckAndComplieManange();
                            checkAndComplieManangeObj.ComplieCheck();
                            ConfigTool.AddNavigatorNodeSelectChangeEvent();
                        }
                        else
                        {
                            CreateConfigurationNode();
                        }
                        // Runs in both branches once the nodes exist. It works on the network and
                        // local-bus objects found by tree scan.
                        CompatibleSaveDataV1_1_0();
                    }
                }
                // Set even on a first pass where the gated blocks were skipped because the
                // libraries had not finished.
                isLoadFinished = true;
                IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
                // Clears undo and redo for the primary project, so that the edits made to
                // configuration objects during loading cannot be undone by the user.
                SystemInstances.ObjectMgr.GetUndoManager(primaryProject.Handle).Clear();//清除撤销恢复队列

            }
            catch (Exception)
            {
            }
        }


        private void OnProjectLoaded(object sender, ProjectLoadedEventArgs e)//打开工程前
        {

            // Only attaches the view-closing handlers. All device and configuration work waits for
            // OnProjectLoadFinished.
            AddConfigurationEvent(sender, e);

        }


        private void AddConfigurationEvent(object sender, ProjectLoadedEventArgs e)
        {
            // Without a primary project nothing is attached and the flag stays false, so the next
            // ProjectLoaded event tries again.
            if (SystemInstances.Engine.Projects.PrimaryProject == null) return;
            // The three handlers run for every closing view, in the order subscribed: save,
            // release, then the dispose flag.
            if (!_bConfigurationEventCreated)
            {
                ((IFrame4)SystemInstances.Engine.Frame).ViewClosing += new ViewCancelEventHandler(SaveConfigurationProjOnCloseView);
                ((IFrame4)SystemInstances.Engine.Frame).ViewClosing += new ViewCancelEventHandler(ReleaseResource);
                ((IFrame4)SystemInstances.Engine.Frame).ViewClosing += new ViewCancelEventHandler(ConfigFormResController);
                _bConfigurationEventCreated = true;
            }


        }

        private void SaveConfigurationProjOnCloseView(object sender, ViewCancelEventArgs e)
        {

        }
        /// <summary>
        /// 窗口关闭时释放资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReleaseResource(object sender, ViewCancelEventArgs e)
        {

            // Exact type comparison, so only a view whose runtime type is HardWareConfigForm
            // itself gets CloseResource; the same holds for NetWorkConfigForm below.
            if (typeof(HardWareConfigForm) == e.View.GetType())
            {
                (e.View as HardWareConfigForm).CloseResource();
            }
            if (typeof(NetWorkConfigForm) == e.View.GetType())
            {
                (e.View as NetWorkConfigForm).CloseResource();
            }
        }
        /// <summary>
        /// 窗体关闭后不再响应配置器相关的时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfigFormResController(object sender, ViewCancelEventArgs e)
        {
            // Runs after ReleaseResource for the same closing view and sets the form's
            // _bNeedDispose flag; any other view is left untouched.
            if (e.View.GetType().IsAssignableFrom(typeof(NetWorkConfigForm)))
            {
                (e.View as NetWorkConfigForm)._bNeedDispose = true;
            }
            else if (e.View.GetType().IsAssignableFrom(typeof(HardWareConfigForm)))
            {
                (e.View as HardWareConfigForm)._bNeedDispose = true;
            }
        }

        /// <summary>
        /// 删除设备后，同步更改相关的配置信息
        /// </summary>
        /// <param name="sender">事件响应者</param>
        /// <param name="e">Evoke对象VIew</param>
        private void OnDeviceRemoved(object sender, ObjectRemovedEventArgs e)
        {
            // Removing a folder refills the navigator when it is the active view. The method then
            // returns at the device check below, because a folder is not a device.
            if (typeof(IFolderObject).IsAssignableFrom(e.MetaObject.Object.GetType()))
            {
                if (typeof(INavigatorControl).IsAssignableFrom(SystemInstances.Engine.Frame.ActiveView.GetType()))
                    (SystemInstances.Engine.Frame.ActiveView as INavigatorControl).Refill();
            }

            if (!typeof(IDeviceObject).IsAssignableFrom(e.MetaObject.Object.GetType()))
                return;
            // Configuration data is updated only when the navigator is the active view, that is,
            // for removals made from the project tree.
            if (SystemInstances.Engine.Frame.ActiveView is INavigatorControl)
            {
                //删除网络与总线中使能的对应模块
                DelectEnableLine(e.MetaObject);
                // Runs after DelectEnableLine, so the incremental rebuild starts from network data
                // that no longer holds the removed device's bus entries.
                DeviceConfigToData();
                // Each guid collected at drop time skips the extension cleanup only once; after
                // that it is taken out of the list.
                if (childAndParentNode.Contains(e.MetaObject.ObjectGuid))
                {
                    childAndParentNode.Remove(e.MetaObject.ObjectGuid);
                }
            }
        }

        /// <summary>
        /// 添加设备后，同步更改相关的配置信息
        /// </summary>
        /// <param name="sender">事件响应者</param>
        /// <param name="e">Evoke对象VIew</param>
        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            IProject dpProj = SystemInstances.Engine.Projects.PrimaryProject;
            // The stub gives the object type without reading the object, so non-device additions
            // return before any full read.
            IMetaObjectStub stubNode = SystemInstances.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (!typeof(IDeviceObject).IsAssignableFrom(stubNode.ObjectType))
            {
                return;
            }
            IDeviceObject selectedDevice = (SystemInstances.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid)).Object as IDeviceObject;
            // Runs for every added device, whichever view is active; only the configuration sync
            // below depends on the navigator.
            CommonClass.ChangeDeviceIdentification(e.ProjectHandle, selectedDevice.DeviceIdentification.Type, selectedDevice.DeviceIdentification.Id, selectedDevice.DeviceIdentification.Version, stubNode.ObjectGuid);
            // As with removal, configuration data is rebuilt only for additions made from the
            // navigator.
            if (SystemInstances.Engine.Frame.ActiveView is INavigatorControl)
            {
                DeviceConfigToData();
            }
            // Called on every device addition while a primary project is open, so adding a PLC
            // device gives it its network and local-bus nodes. When both nodes are already there,
            // the call only refreshes the cached guids.
            if (dpProj != null)//创建节点
            {
                CreateConfigurationNode();
            }
        }

        /// <summary>
        /// 关闭项目前，重置加载状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnProjectClosing(object sender, ProjectClosingEventArgs e)
        {
            // Clears both load flags for the primary project, so the next open waits for both the
            // project and the library events again.
            if (SystemInstances.Engine.Projects.PrimaryProject != null && SystemInstances.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
            {
                _projectIsLoadFinished = false;
                _librarytIsLoadFinished = false;
            }
        }


        /// <summary>
        /// 初始化网络与总线结构的数据
        /// reset如果为true表示数据需要清除，如果为false之清除设备相关结构
        /// </summary>
        public void InitNetWorkDataResouce(bool isClear)
        {
            // The network object is opened for modification and InitResource is called with the
            // project handle, the scanned local-bus guid and isClear. It is then handed back with
            // SetObject. With no network node, GetObjectToModify returns null and nothing is
            // changed; exceptions are swallowed.
            IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
            IMetaObject metaObject = null;
            try
            {
                // Uses the GetNetWorkAccessGuid tree scan, not the cached static guid, so it finds
                // the node even before CreateConfigurationNode has cached it.
                metaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, GetNetWorkAccessGuid());
                if (metaObject == null) return;
                ((NetworkConfigAccess)metaObject.Object).InitResource(primaryProject.Handle, GetLoadBusAccessGuid(), isClear);
            }
            catch (Exception e)
            {
                //ignore                
            }
            finally
            {
                // The object is handed back even if InitResource threw, so any partial change is
                // stored as well.
                if (metaObject != null)
                    SystemInstances.ObjectMgr.SetObject(metaObject, true, null);
                
            }
        }

        /// <summary>
        /// 初始化硬件结构的配置数据
        /// </summary>
        public void InitHardWorkDataResource()
        {

            // Same open, change and hand-back cycle as InitNetWorkDataResouce, for
            // LoaclBusAccess.InitResource, which takes no arguments.
            IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
            IMetaObject metaObject = null;

            try
            {
                metaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, GetLoadBusAccessGuid());
                if (metaObject == null) return;
                (metaObject.Object as LoaclBusAccess).InitResource();
            }
            catch (Exception e)
            {
                //ignore                
            }
            finally
            {
                // Only an object that was actually opened is handed back; a null lookup returns
                // before this with nothing to commit.
                if (metaObject != null)
                    SystemInstances.ObjectMgr.SetObject(metaObject, true, null);
            }


        }
        /// <summary>
        /// 项目初始化加载时，将工程树的设备信息映射到配置工具的相关配置结构
        /// 包含： 
        ///         1.思路，采用强制同步的方式，将层级树中相关的结构与配置工具中的结构强制对应
        ///            （1）一种是正向的，就是同步相应的设备模块
        ///            （2）一种是反向的，就是存在配置数据而没有设备的数据同步更新，这样不会出现配置正确的情况下，工程无法生机的缺陷
        ///            （3）终极武器，在强制同步的方法中默认的设备都在，规避工程错误
        /// </summary>
        public void InitAndSynDevToConfig()
        {
            //硬件配置同层级树的数据同步
            StartSyncToConfigrationDataObjectLocal();
            //网络配置同层级树的数据同步
            StartSyncToConfigrationDataObjectNet();
            //配置工具界面相关的更新
            IEnumerable<IEditorView> opendForms = SystemInstances.Engine.Frame.GetEditorViews();
            // Refreshes open configuration editors after the data changes above. Exact type checks
            // route hardware forms to UpdateHardWareConfigForm and DealToolEnable, and network
            // forms to UpdateEnableView, DrawNetWorkConfigForm and DealToolEnable.
            foreach (IEditorView editInstance in opendForms)
            {
                if (typeof(HardWareConfigForm) == editInstance.GetType())
                {
                    HardWareConfigForm hardWareConfig = editInstance as HardWareConfigForm;
                    hardWareConfig.UpdateHardWareConfigForm();
                    hardWareConfig.DealToolEnable();

                }
                else if (typeof(NetWorkConfigForm) == editInstance.GetType())
                {
                    (editInstance as NetWorkConfigForm).UpdateEnableView(true);
                    NetWorkConfigForm configObj = editInstance as NetWorkConfigForm;
                    configObj.DrawNetWorkConfigForm();
                    (editInstance as NetWorkConfigForm).DealToolEnable();
                }
            }
        }


        /// <summary>
        /// 工程树同配置数据的初始同步
        /// </summary>
        public void StartSyncToConfigrationDataObjectLocal()
        {
            // Resets the local-bus data through InitHardWorkDataResource, which commits on its
            // own. It then opens the local-bus object once, at the first EX, ED or BD device, and
            // calls RefleshNode for each such device with its location, child guids and own guid.
            // The single SetObject in finally commits everything. Example: an EX device then a BD
            // device means one open, RefleshNode(EX) then RefleshNode(BD), and one commit.
            IProject dpProj = SystemInstances.Engine.Projects.PrimaryProject;
            LoaclBusAccess loaclBusAccessInstance = null;
            IMetaObject metaObject = null;
            // Must run before the loop below opens the same local-bus object for modification, so
            // the reset has been committed first.
            InitHardWorkDataResource();
            try
            {
                foreach (Guid g in SystemInstances.ObjectMgr.GetAllObjects(dpProj.Handle))
                {
                    if (SystemInstances.ObjectMgr.ExistsObject(dpProj.Handle, g))//存在
                    {
                        IMetaObjectStub stubNode = SystemInstances.ObjectMgr.GetMetaObjectStub(dpProj.Handle, g);//获取子子节点
                        if (typeof(IDeviceObject).IsAssignableFrom(stubNode.ObjectType))
                        {
                            IDeviceObject deviceObject = (SystemInstances.ObjectMgr.GetObjectToRead(dpProj.Handle, g)).Object as IDeviceObject; ;//不同方式获取的对象不同
                            // The three location types form an else-if chain, so each device feeds
                            // RefleshNode at most once.
                            if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_EX)
                            {
                                // Opened lazily. With no EX, ED or BD device the object is never
                                // opened, and finally commits nothing.
                                if (metaObject == null)
                                {
                                    // The cached static guid is preferred; the tree scan in
                                    // GetLoadBusAccessGuid is the fallback when
                                    // CreateConfigurationNode has not cached one.
                                    if (_loadbusAccess != Guid.Empty)
                                    {
                                        metaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _loadbusAccess);
                                        loaclBusAccessInstance = metaObject.Object as LoaclBusAccess;
                                    }
                                    else
                                    {
                                        metaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetLoadBusAccessGuid());
                                        loaclBusAccessInstance = metaObject.Object as LoaclBusAccess;
                                    }
                                }
                                // A null instance ends the whole sync at once; the following
                                // devices are not processed.
                                if (loaclBusAccessInstance == null) return;
                                loaclBusAccessInstance.RefleshNode(ExtendLocationEnum.EX, stubNode.SubObjectGuids, stubNode.ObjectGuid);
                            }
                            else if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_ED)
                            {
                                if (metaObject == null)
                                {
                                    if (_loadbusAccess != Guid.Empty)
                                    {
                                        metaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _loadbusAccess);
                                        loaclBusAccessInstance = metaObject.Object as LoaclBusAccess;
                                    }
                                    else
                                    {
                                        metaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetLoadBusAccessGuid());
                                        loaclBusAccessInstance = metaObject.Object as LoaclBusAccess;
                                    }
                                }
                                if (loaclBusAccessInstance == null) return;
                                loaclBusAccessInstance.RefleshNode(ExtendLocationEnum.ED, stubNode.SubObjectGuids, stubNode.ObjectGuid);
                            }
                            else if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_BD)
                            {
                                if (metaObject == null)
                                {
                                    if (_loadbusAccess != Guid.Empty)
                                    {
                                        metaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _loadbusAccess);
                                        loaclBusAccessInstance = metaObject.Object as LoaclBusAccess;
                                    }
                                    else
                                    {
                                        metaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetLoadBusAccessGuid());
                                        loaclBusAccessInstance = metaObject.Object as LoaclBusAccess;
                                    }
                                }
                                if (loaclBusAccessInstance == null) return;
                                loaclBusAccessInstance.RefleshNode(ExtendLocationEnum.BD, stubNode.SubObjectGuids, stubNode.ObjectGuid);



                            }


                        }
                    }
                }
                // The return still passes through finally, which commits the opened object.
                return;
            }
            catch (Exception e)
            {
                //ignore
                return;
            }
            finally
            {
                // The commit depends on a local-bus instance having been obtained, not merely on
                // metaObject being set.
                if (loaclBusAccessInstance != null)
                    SystemInstances.ObjectMgr.SetObject(metaObject, true, null);
            }
        }
        public void StartSyncToConfigrationDataObjectNet()
        {
            // Full rebuild of network data. It clears all node data, recomputes sizes, adds any
            // missing EtherCAT and CANopen frame nodes, and feeds InitDataRefresh for each bus
            // device. It then links checked master ports to the frame nodes and commits once in
            // finally. Devices are visited in GetAllObjects order, which decides the COM order
            // numbers.
            IProject dpProj = SystemInstances.Engine.Projects.PrimaryProject;
            NetworkConfigAccess networkWorkAccessInstance = null;
            IMetaObject networkMetaObject = null;          
            // Both flags are cleared before IsExistECTAndCAN, which can only set them to true;
            // they therefore end up reflecting exactly the frame nodes present now.
            _bEtherCatNodeExist = false;
            _bCanopenConfigNodeExist = false;
            // Two separate open and commit cycles: first clearing everything, then recomputing the
            // bit and byte data. Both finish before this method opens the network object itself.
            InitNetWorkDataResouce(true);//清除所有的节点数据
            InitNetWorkDataResouce(false);//算出节点对应的bit和字节数

            IsExistECTAndCAN(ref _bEtherCatNodeExist, ref _bCanopenConfigNodeExist);
            // Starts at 1 and goes up only when a master's InitDataRefresh returns true. Slave
            // types receive the current value but never advance it. Example: an EtherCAT master
            // succeeds with 1, a Modbus master succeeds with 2, and a later Modbus slave gets 3
            // while the counter stays at 3.
            int com_order = 1;//com口的顺序
            try
            {
                Guid egMetaGuid = Guid.Empty;
                Guid cnMetaGuid = Guid.Empty;
                // Guids of frame nodes that already exist. They stay Guid.Empty when none exist,
                // and the AddObject calls below overwrite them.
                IsExistECTAndCANGuid(ref egMetaGuid, ref cnMetaGuid);
                foreach (Guid g in SystemInstances.ObjectMgr.GetAllObjects(dpProj.Handle))
                {
                    if (SystemInstances.ObjectMgr.ExistsObject(dpProj.Handle, g))//存在
                    {
                        IMetaObjectStub stubNode = SystemInstances.ObjectMgr.GetMetaObjectStub(dpProj.Handle, g);//获取子子节点
                        if (typeof(IDeviceObject).IsAssignableFrom(stubNode.ObjectType))
                        {
                            IDeviceObject deviceObj = (SystemInstances.ObjectMgr.GetObjectToRead(dpProj.Handle, g)).Object as IDeviceObject; ;//获取设备的基本信息                    
                            // The device types are tested by separate if statements, each opening
                            // the shared network object on first use through the same
                            // cached-guid-or-scan choice.
                            if (deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.EtherCatMaster)
                            {
                                if (networkMetaObject == null)
                                {
                                    if (_netWorkAccess != Guid.Empty)
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _netWorkAccess);
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                    else
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetNetWorkAccessGuid());
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                }
                                // The EtherCAT frame node is added only when the network data
                                // holds at least one IT_ETHERCAT port. The flag is set either way,
                                // so later EtherCAT masters in this call do not try again.
                                if (!_bEtherCatNodeExist)
                                {

                                    EtherCatAccess etherCatConfAccess = new EtherCatAccess();
                                    List<ComDevice> ecComDevs = networkWorkAccessInstance.comDevs.FindAll((ComDevice b) => { return b.comType == InterfaceType.IT_ETHERCAT; });//获取值为ECT的COM列表
                                    if (ecComDevs != null && ecComDevs.Count > 0)
                                    {
                                        // Added as a child of the network node and named
                                        // Res.EtherCatFrame. The returned guid is written below
                                        // into frameGuid of checked master EtherCAT ports.
                                        egMetaGuid = SystemInstances.ObjectMgr.AddObject(dpProj.Handle, networkMetaObject.ObjectGuid, System.Guid.NewGuid(), etherCatConfAccess, Res.EtherCatFrame, -1);//将配置对象添加到关系树上面
                                    }
                                    _bEtherCatNodeExist = true;
                                }


                                // Master call: the third argument is true and the current
                                // com_order is passed. A true result means this master took that
                                // order number.
                                if (networkWorkAccessInstance.InitDataRefresh(SyviNia.DeviceBusType.DBT_ETHERCAT_MASTER, InterfaceType.IT_ETHERCAT, true, stubNode.SubObjectGuids, stubNode.ObjectGuid, com_order))
                                {
                                    com_order++;
                                }
                            }
                            // Serial Modbus master on IT_COM; handled like the EtherCAT master,
                            // minus the frame node.
                            if (deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.ModbusMaster)
                            {
                                if (networkMetaObject == null)
                                {
                                    if (_netWorkAccess != Guid.Empty)
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _netWorkAccess);
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                    else
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetNetWorkAccessGuid());
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                }
                                if (networkWorkAccessInstance.InitDataRefresh(SyviNia.DeviceBusType.DBT_MODBUS_MASTER, InterfaceType.IT_COM
                                    , true, stubNode.SubObjectGuids, stubNode.ObjectGuid, com_order))
                                {
                                    com_order++;
                                }
                            }
                            if (deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.EtherNetIPScanner)
                            {
                                if (networkMetaObject == null)
                                {
                                    if (_netWorkAccess != Guid.Empty)
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _netWorkAccess);
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                    else
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetNetWorkAccessGuid());
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                }
                                if (networkWorkAccessInstance.InitDataRefresh(SyviNia.DeviceBusType.DBT_ETHERNETIP_MASTER, InterfaceType.IT_ETHERNETIP
                                , true, stubNode.SubObjectGuids, stubNode.ObjectGuid, com_order))
                                {
                                    com_order++;
                                }
                            }
                            if (deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.ModbusTcpMaster)
                            {
                                if (networkMetaObject == null)
                                {
                                    if (_netWorkAccess != Guid.Empty)
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _netWorkAccess);
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                    else
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetNetWorkAccessGuid());
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                }
                                if (networkWorkAccessInstance.InitDataRefresh(SyviNia.DeviceBusType.DBT_MODBUS_TCP_MASTER, InterfaceType.IT_ETHERNET
                                   , true, stubNode.SubObjectGuids, stubNode.ObjectGuid, com_order))
                                {
                                    com_order++;
                                }
                            }
                            if (deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.CanOpenMaster)
                            {
                                if (networkMetaObject == null)
                                {
                                    if (_netWorkAccess != Guid.Empty)
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _netWorkAccess);
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                    else
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetNetWorkAccessGuid());
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                }

                                // Unlike EtherCAT, the flag is set only inside the port check, so
                                // every CANopen master retries adding the node until a CAN port is
                                // present.
                                if (!_bCanopenConfigNodeExist)
                                {
                                    CanOpenAccess canOpenAccess = new CanOpenAccess();

                                    List<ComDevice> ecComDevs = networkWorkAccessInstance.comDevs.FindAll((ComDevice b) => { return b.comType == InterfaceType.IT_CAN; });//获取值为CANOPEN的COM列表
                                    if (ecComDevs != null && ecComDevs.Count > 0)
                                    {
                                        // Added under the network node and named Res.CANOpenFrame.
                                        // The guid is used below for checked master CAN ports.
                                        cnMetaGuid = SystemInstances.ObjectMgr.AddObject(dpProj.Handle, networkMetaObject.ObjectGuid, System.Guid.NewGuid(), canOpenAccess, Res.CANOpenFrame, -1);//将配置对象添加到关系树上面
                                        _bCanopenConfigNodeExist = true;
                                    }
                                }
                                if (networkWorkAccessInstance.InitDataRefresh(SyviNia.DeviceBusType.DBT_CANOPEN, InterfaceType.IT_CAN
                           , true, stubNode.SubObjectGuids, stubNode.ObjectGuid, com_order))
                                {
                                    com_order++;
                                }
                            }
                            if (deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_ModbusTcpSlave)
                            {
                                if (networkMetaObject == null)
                                {
                                    if (_netWorkAccess != Guid.Empty)
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _netWorkAccess);
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                    else
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetNetWorkAccessGuid());
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                }
                                // Slave call: the third argument is false and the result is
                                // ignored, so com_order does not move.
                                networkWorkAccessInstance.InitDataRefresh(SyviNia.DeviceBusType.DBT_MODBUS_TCP_SLAVE_PELTARO,
                                    InterfaceType.IT_ETHERNET, false, stubNode.SubObjectGuids, stubNode.ObjectGuid, com_order);
                            }
                            if (deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.ModbusTcpSlaveDevice)
                            {
                                if (networkMetaObject == null)
                                {
                                    if (_netWorkAccess != Guid.Empty)
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _netWorkAccess);
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                    else
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetNetWorkAccessGuid());
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                }
                                networkWorkAccessInstance.InitDataRefresh(SyviNia.DeviceBusType.DBT_MODBUS_TCP_SLAVE_SYS, InterfaceType.IT_ETHERNET, false, stubNode.SubObjectGuids, stubNode.ObjectGuid, com_order);
                            }
                            if (deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.ModbusSlaveDevice)
                            {
                                if (networkMetaObject == null)
                                {
                                    if (_netWorkAccess != Guid.Empty)
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _netWorkAccess);
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                    else
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetNetWorkAccessGuid());
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                }
                                networkWorkAccessInstance.InitDataRefresh(SyviNia.DeviceBusType.DBT_MODBUS_SLAVE, InterfaceType.IT_COM, false, stubNode.SubObjectGuids, stubNode.ObjectGuid, com_order);
                            }
                            if (deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.EtherNetIPAdapter)
                            {
                                if (networkMetaObject == null)
                                {
                                    if (_netWorkAccess != Guid.Empty)
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _netWorkAccess);
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                    else
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetNetWorkAccessGuid());
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                }
                                networkWorkAccessInstance.InitDataRefresh(SyviNia.DeviceBusType.DBT_ETHERNETIP_SLAVE, InterfaceType.IT_ETHERNETIP
                               , false, stubNode.SubObjectGuids, stubNode.ObjectGuid, com_order);
                            }
                            // The free CAN type is a slave on IT_CAN mapped to DBT_FREECAN,
                            // compared against the plain constant rather than an enum member.
                            if (deviceObj.DeviceIdentification.Type == CANBUSFREETYPE)
                            {
                                if (networkMetaObject == null)
                                {
                                    if (_netWorkAccess != Guid.Empty)
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _netWorkAccess);
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                    else
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetNetWorkAccessGuid());
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                }
                                networkWorkAccessInstance.InitDataRefresh(SyviNia.DeviceBusType.DBT_FREECAN, InterfaceType.IT_CAN, false, stubNode.SubObjectGuids, stubNode.ObjectGuid, com_order);
                            }
                            if (deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.FreeProtocol)
                            {
                                if (networkMetaObject == null)
                                {
                                    if (_netWorkAccess != Guid.Empty)
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _netWorkAccess);
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                    else
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetNetWorkAccessGuid());
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                }
                                networkWorkAccessInstance.InitDataRefresh(SyviNia.DeviceBusType.DBT_FREE_PROTOCOL, InterfaceType.IT_COM, false, stubNode.SubObjectGuids, stubNode.ObjectGuid, com_order);
                            }
                            if (deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_ModbusSlave)
                            {
                                if (networkMetaObject == null)
                                {
                                    if (_netWorkAccess != Guid.Empty)
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _netWorkAccess);
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                    else
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetNetWorkAccessGuid());
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                }
                                networkWorkAccessInstance.InitDataRefresh(SyviNia.DeviceBusType.DBT_MODBUS_SLAVE_PELTARO, InterfaceType.IT_COM, false, stubNode.SubObjectGuids, stubNode.ObjectGuid, com_order);
                            }
                        }
                    }
                }

                // Only COM ports that have a checked master mode are linked to a frame node: the
                // existing one, or the one added during this call.
                if (networkWorkAccessInstance != null)
                {
                    foreach (ComDevice comDev in networkWorkAccessInstance.comDevs.FindAll((ComDevice b) => { return b.comType == InterfaceType.IT_ETHERCAT && b.comModes.Any((CommunicateMode _com) => { return _com.isChecked && _com.isMaster; }); }))
                    {
                        // When no EtherCAT frame node exists or was added, egMetaGuid is still
                        // Guid.Empty and these ports get Guid.Empty.
                        comDev.frameGuid = egMetaGuid;
                    }
                    foreach (ComDevice comDev in networkWorkAccessInstance.comDevs.FindAll((ComDevice b) => { return b.comType == InterfaceType.IT_CAN && b.comModes.Any((CommunicateMode _com) => { return _com.isChecked && _com.isMaster; }); }))
                    {
                        // Same linking for checked master CAN ports with cnMetaGuid, which is
                        // Guid.Empty when there is no CANopen node.
                        comDev.frameGuid = cnMetaGuid;
                    }
                }
                return;
            }
            catch (Exception e)
            {
                //ignore
                return;
            }
            finally
            {
                // Committed only when some bus device opened the network object during the loop.
                if (networkWorkAccessInstance != null)
                    SystemInstances.ObjectMgr.SetObject(networkMetaObject, true, null);
            }
        }

        /// <summary>
        /// 工程树的构架发生修改时，同步到配置的数据构架
        /// 1、同步层级树的模块到配置对象
        /// </summary>
        public void DeviceConfigToData()
        {
            //硬件配置同层级树的数据同步
            RefleshSyncToDataObjectLoacl();
            //网络配置同层级树的数据同步
            RefleshSyncToDataObjectNet();
        }





        /// <summary>
        /// Incremental local-bus sync, run after navigator adds and removes. It resets and rebuilds
        /// through RefleshNode like StartSyncToConfigrationDataObjectLocal. Its finally also
        /// refreshes every open HardWareConfigForm, whether the sync finished, returned early or
        /// threw.
        /// </summary>
        public void RefleshSyncToDataObjectLoacl()
        {
            IProject dpProj = SystemInstances.Engine.Projects.PrimaryProject;
            LoaclBusAccess loaclBusAccessInstance = null;
            IMetaObject metaObject = null;
            InitHardWorkDataResource();
            try
            {
                foreach (Guid g in SystemInstances.ObjectMgr.GetAllObjects(dpProj.Handle))
                {
                    if (SystemInstances.ObjectMgr.ExistsObject(dpProj.Handle, g))//存在
                    {
                        IMetaObjectStub stubNode = SystemInstances.ObjectMgr.GetMetaObjectStub(dpProj.Handle, g);//获取子子节点
                        if (typeof(IDeviceObject).IsAssignableFrom(stubNode.ObjectType))
                        {
                            IDeviceObject deviceObject = (SystemInstances.ObjectMgr.GetObjectToRead(dpProj.Handle, g)).Object as IDeviceObject; ;//不同方式获取的对象不同
                            if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_EX)
                            {
                                if (metaObject == null)
                                {
                                    if (_loadbusAccess != Guid.Empty)
                                    {
                                        metaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _loadbusAccess);
                                        loaclBusAccessInstance = metaObject.Object as LoaclBusAccess;
                                    }
                                    else
                                    {
                                        metaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetLoadBusAccessGuid());
                                        loaclBusAccessInstance = metaObject.Object as LoaclBusAccess;
                                    }
                                }
                                // Returning here still runs finally, so the open hardware forms
                                // are redrawn even when no local-bus instance was found.
                                if (loaclBusAccessInstance == null) return;
                                loaclBusAccessInstance.RefleshNode(ExtendLocationEnum.EX, stubNode.SubObjectGuids, stubNode.ObjectGuid);
                            }
                            else if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_ED)
                            {
                                if (metaObject == null)
                                {
                                    if (_loadbusAccess != Guid.Empty)
                                    {
                                        metaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _loadbusAccess);
                                        loaclBusAccessInstance = metaObject.Object as LoaclBusAccess;
                                    }
                                    else
                                    {
                                        metaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetLoadBusAccessGuid());
                                        loaclBusAccessInstance = metaObject.Object as LoaclBusAccess;
                                    }
                                }
                                if (loaclBusAccessInstance == null) return;
                                loaclBusAccessInstance.RefleshNode(ExtendLocationEnum.ED, stubNode.SubObjectGuids, stubNode.ObjectGuid);
                            }
                            else if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_BD)
                            {
                                if (metaObject == null)
                                {
                                    if (_loadbusAccess != Guid.Empty)
                                    {
                                        metaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _loadbusAccess);
                                        loaclBusAccessInstance = metaObject.Object as LoaclBusAccess;
                                    }
                                    else
                                    {
                                        metaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetLoadBusAccessGuid());
                                        loaclBusAccessInstance = metaObject.Object as LoaclBusAccess;
                                    }
                                }
                                if (loaclBusAccessInstance == null) return;
                                loaclBusAccessInstance.RefleshNode(ExtendLocationEnum.BD, stubNode.SubObjectGuids, stubNode.ObjectGuid);
                            }
                        }
                    }
                }
                return;
            }
            catch (Exception e)
            {
                //ignore
                return;
            }
            finally
            {
                // The commit comes before the form refresh in the same finally block, so the forms
                // read committed data.
                if (loaclBusAccessInstance != null)
                    SystemInstances.ObjectMgr.SetObject(metaObject, true, null);

                // For each open hardware form: redraw, tool state, clearing of its data and CPU
                // data, then output-form update, in that order.
                foreach (IEditorView editInstance in SystemInstances.Engine.Frame.GetEditorViews())
                {
                    if (typeof(HardWareConfigForm) == editInstance.GetType())
                    {
                        HardWareConfigForm hardWareConfig = editInstance as HardWareConfigForm;
                        hardWareConfig.UpdateHardWareConfigForm();
                        hardWareConfig.DealToolEnable();
                        hardWareConfig.ClearDatas();
                        hardWareConfig.CPUClearDatas();
                        
                        hardWareConfig.UpdateOutputForm();
                    }
                }
            }
        }



        /// <summary>
        /// Incremental network sync. Unlike the Start version it does not clear the data, add frame
        /// nodes or number COM ports. It recomputes sizes, calls CommonRefresh for each bus device,
        /// relinks frame guids, commits once, and then redraws every open NetWorkConfigForm.
        /// </summary>
        public void RefleshSyncToDataObjectNet()
        {
            IProject dpProj = SystemInstances.Engine.Projects.PrimaryProject;
            NetworkConfigAccess networkWorkAccessInstance = null;
            IMetaObject networkMetaObject = null;

            Guid egMetaGuid = Guid.Empty;
            Guid cnMetaGuid = Guid.Empty;
            // Frame node guids are looked up before the network object is opened. The Guid.Empty
            // defaults are kept when no EtherCatAccess or CanOpenAccess node exists.
            IsExistECTAndCANGuid(ref egMetaGuid, ref cnMetaGuid);
            // Recalculation only, with no full clear, so existing network data is kept and then
            // refreshed device by device.
            InitNetWorkDataResouce(false);//算出节点对应的bit和字节数
            try
            {

                foreach (Guid g in SystemInstances.ObjectMgr.GetAllObjects(dpProj.Handle))
                {
                    if (SystemInstances.ObjectMgr.ExistsObject(dpProj.Handle, g))//存在
                    {
                        IMetaObjectStub stubNode = SystemInstances.ObjectMgr.GetMetaObjectStub(dpProj.Handle, g);//获取子子节点
                        if (typeof(IDeviceObject).IsAssignableFrom(stubNode.ObjectType))
                        {
                            IDeviceObject deviceObj = (SystemInstances.ObjectMgr.GetObjectToRead(dpProj.Handle, g)).Object as IDeviceObject; ;//获取设备的基本信息                    
                            if (deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.EtherCatMaster)
                            {
                                if (networkMetaObject == null)
                                {
                                    if (_netWorkAccess != Guid.Empty)
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _netWorkAccess);
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                    else
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetNetWorkAccessGuid());
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                }
                                // Master refresh: the third argument is true. No order number is
                                // passed, so COM ordering stays as the full sync set it.
                                networkWorkAccessInstance.CommonRefresh(SyviNia.DeviceBusType.DBT_ETHERCAT_MASTER, InterfaceType.IT_ETHERCAT
                                    , true, stubNode.SubObjectGuids, stubNode.ObjectGuid);
                            }
                            if (deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.ModbusMaster)
                            {
                                if (networkMetaObject == null)
                                {
                                    if (_netWorkAccess != Guid.Empty)
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _netWorkAccess);
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                    else
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetNetWorkAccessGuid());
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                }
                                networkWorkAccessInstance.CommonRefresh(SyviNia.DeviceBusType.DBT_MODBUS_MASTER, InterfaceType.IT_COM
                                    , true, stubNode.SubObjectGuids, stubNode.ObjectGuid);
                            }
                            if (deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.EtherNetIPScanner)
                            {
                                if (networkMetaObject == null)
                                {
                                    if (_netWorkAccess != Guid.Empty)
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _netWorkAccess);
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                    else
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetNetWorkAccessGuid());
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                }
                                networkWorkAccessInstance.CommonRefresh(SyviNia.DeviceBusType.DBT_ETHERNETIP_MASTER, InterfaceType.IT_ETHERNETIP
                                , true, stubNode.SubObjectGuids, stubNode.ObjectGuid);
                            }

                            if (deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.ModbusTcpMaster)
                            {
                                if (networkMetaObject == null)
                                {
                                    if (_netWorkAccess != Guid.Empty)
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _netWorkAccess);
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                    else
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetNetWorkAccessGuid());
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                }
                                networkWorkAccessInstance.CommonRefresh(SyviNia.DeviceBusType.DBT_MODBUS_TCP_MASTER, InterfaceType.IT_ETHERNET
                                   , true, stubNode.SubObjectGuids, stubNode.ObjectGuid);
                            }
                            if (deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.CanOpenMaster)
                            {
                                if (networkMetaObject == null)
                                {
                                    if (_netWorkAccess != Guid.Empty)
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _netWorkAccess);
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                    else
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetNetWorkAccessGuid());
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                }

                                networkWorkAccessInstance.CommonRefresh(SyviNia.DeviceBusType.DBT_CANOPEN, InterfaceType.IT_CAN
                                    , true, stubNode.SubObjectGuids, stubNode.ObjectGuid);

                            }
                            if (deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_ModbusTcpSlave)
                            {
                                if (networkMetaObject == null)
                                {
                                    if (_netWorkAccess != Guid.Empty)
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _netWorkAccess);
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                    else
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetNetWorkAccessGuid());
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                }
                                // Slave refresh: the third argument is false.
                                networkWorkAccessInstance.CommonRefresh(SyviNia.DeviceBusType.DBT_MODBUS_TCP_SLAVE_PELTARO,
                                    InterfaceType.IT_ETHERNET, false, stubNode.SubObjectGuids, stubNode.ObjectGuid);
                            }
                            if (deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.ModbusTcpSlaveDevice)
                            {
                                if (networkMetaObject == null)
                                {
                                    if (_netWorkAccess != Guid.Empty)
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _netWorkAccess);
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                    else
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetNetWorkAccessGuid());
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                }
                                networkWorkAccessInstance.CommonRefresh(SyviNia.DeviceBusType.DBT_MODBUS_TCP_SLAVE_SYS, InterfaceType.IT_ETHERNET, false, stubNode.SubObjectGuids, stubNode.ObjectGuid);

                            }
                            if (deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.ModbusSlaveDevice)
                            {
                                if (networkMetaObject == null)
                                {
                                    if (_netWorkAccess != Guid.Empty)
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _netWorkAccess);
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                    else
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetNetWorkAccessGuid());
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                }
                                networkWorkAccessInstance.CommonRefresh(SyviNia.DeviceBusType.DBT_MODBUS_SLAVE, InterfaceType.IT_COM, false, stubNode.SubObjectGuids, stubNode.ObjectGuid);
                            }
                            if (deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.EtherNetIPAdapter)
                            {
                                if (networkMetaObject == null)
                                {
                                    if (_netWorkAccess != Guid.Empty)
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _netWorkAccess);
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                    else
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetNetWorkAccessGuid());
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                }
                                networkWorkAccessInstance.CommonRefresh(SyviNia.DeviceBusType.DBT_ETHERNETIP_SLAVE, InterfaceType.IT_ETHERNETIP
                                , false, stubNode.SubObjectGuids, stubNode.ObjectGuid);
                            }

                            if (deviceObj.DeviceIdentification.Type == CANBUSFREETYPE)
                            {
                                if (networkMetaObject == null)
                                {
                                    if (_netWorkAccess != Guid.Empty)
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _netWorkAccess);
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                    else
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetNetWorkAccessGuid());
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                }
                                networkWorkAccessInstance.CommonRefresh(SyviNia.DeviceBusType.DBT_FREECAN, InterfaceType.IT_CAN, false, stubNode.SubObjectGuids, stubNode.ObjectGuid);
                            }
                            if (deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.FreeProtocol)
                            {
                                if (networkMetaObject == null)
                                {
                                    if (_netWorkAccess != Guid.Empty)
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _netWorkAccess);
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                    else
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetNetWorkAccessGuid());
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                }
                                networkWorkAccessInstance.CommonRefresh(SyviNia.DeviceBusType.DBT_FREE_PROTOCOL, InterfaceType.IT_COM, false, stubNode.SubObjectGuids, stubNode.ObjectGuid);
                            }
                            if (deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_ModbusSlave)
                            {
                                if (networkMetaObject == null)
                                {
                                    if (_netWorkAccess != Guid.Empty)
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, _netWorkAccess);
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                    else
                                    {
                                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(dpProj.Handle, GetNetWorkAccessGuid());
                                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                                    }
                                }
                                networkWorkAccessInstance.CommonRefresh(SyviNia.DeviceBusType.DBT_MODBUS_SLAVE_PELTARO, InterfaceType.IT_COM, false, stubNode.SubObjectGuids, stubNode.ObjectGuid);
                            }
                        }
                    }
                }

                if (networkWorkAccessInstance != null)
                {
                    foreach (ComDevice comDev in networkWorkAccessInstance.comDevs.FindAll((ComDevice b) => { return b.comType == InterfaceType.IT_ETHERCAT && b.comModes.Any((CommunicateMode _com) => { return _com.isChecked && _com.isMaster; }); }))
                    {
                        comDev.frameGuid = egMetaGuid;
                    }
                    foreach (ComDevice comDev in networkWorkAccessInstance.comDevs.FindAll((ComDevice b) => { return b.comType == InterfaceType.IT_CAN && b.comModes.Any((CommunicateMode _com) => { return _com.isChecked && _com.isMaster; }); }))
                    {
                        comDev.frameGuid = cnMetaGuid;
                    }
                }
                return;
            }
            catch (Exception e)
            {
                //ignore
                return;
            }
            finally
            {
                // Committed before the views redraw, so NetWorkConfigForm reads the updated data.
                if (networkWorkAccessInstance != null)
                    SystemInstances.ObjectMgr.SetObject(networkMetaObject, true, null);

                // Every open network form has its revoke and redo data cleared, because that
                // history refers to the data as it was before this rebuild; the form is then
                // redrawn.
                foreach (IEditorView editInstance in SystemInstances.Engine.Frame.GetEditorViews())
                {
                    if (typeof(NetWorkConfigForm) == editInstance.GetType())
                    {
                        NetWorkConfigForm configObj = editInstance as NetWorkConfigForm;
                        configObj.ClearRevokeAndRedoDatas();
                        configObj.UpdateEnableView(true);
                        configObj.DealToolEnable();
                        configObj.DrawNetWorkConfigForm();
                    }
                }
            }
        }


        //是否存在
        private void IsExistECTAndCAN(ref bool bEtherCatNodeExist, ref bool bCanopenConfigNodeExist)
        {
            // Scans every object without an ExistsObject check. It only ever sets the flags to
            // true, so callers clear them first.
            IProject dpProj = SystemInstances.Engine.Projects.PrimaryProject;
            //根据从可以树根节点开始遍历
            foreach (Guid g in SystemInstances.ObjectMgr.GetAllObjects(dpProj.Handle))
            {
                IMetaObjectStub stubNode = SystemInstances.ObjectMgr.GetMetaObjectStub(dpProj.Handle, g);//获取子子节点              
                // CanOpenAccess is tested before EtherCatAccess, and an object matching the first
                // is not tested against the second.
                if (typeof(CanOpenAccess).IsAssignableFrom(stubNode.ObjectType))//CAN
                {
                    bCanopenConfigNodeExist = true;
                }
                else if (typeof(EtherCatAccess).IsAssignableFrom(stubNode.ObjectType))//EtherCat结构配置
                {
                    bEtherCatNodeExist = true;
                }
            }
        }
        private void IsExistECTAndCANGuid(ref Guid etherCatNodeGuid, ref Guid canopenNodeGuid)
        {
            // With several matching nodes, the last one in GetAllObjects order wins. When there is
            // none, the caller's guid is left unchanged.
            IProject dpProj = SystemInstances.Engine.Projects.PrimaryProject;
            //根据从可以树根节点开始遍历
            foreach (Guid g in SystemInstances.ObjectMgr.GetAllObjects(dpProj.Handle))
            {
                IMetaObjectStub stubNode = SystemInstances.ObjectMgr.GetMetaObjectStub(dpProj.Handle, g);//获取子子节点              
                if (typeof(CanOpenAccess).IsAssignableFrom(stubNode.ObjectType))//CAN
                {
                    canopenNodeGuid = g;
                }
                else if (typeof(EtherCatAccess).IsAssignableFrom(stubNode.ObjectType))//EtherCat结构配置
                {
                    etherCatNodeGuid = g;
                }
            }
        }


        /// <summary>
        /// 只要选择某一相关的节点生效时需要进行处理
        /// </summary>
        /// <param name="removedMetaObject"></param>
        private void DelectEnableLine(IMetaObject removedMetaObject)
        {
            // Handles one removed device. By its type it calls DelectRefreshBusData with the bus
            // type, interface, master flag and removed guid, or special cleanups for
            // EthernetAdapter and ED or BD extension modules. It commits the network object and
            // redraws one network view for extension removals. The parent is read outside the try,
            // so it must still be readable.
            IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
            NetworkConfigAccess networkWorkAccessInstance = null;
            IMetaObject networkMetaObject = null;
            // Assumes the removed object is a device; OnDeviceRemoved returns early for anything
            // else.
            IDeviceObject deviceObject = removedMetaObject.Object as IDeviceObject;
            //被删除的节点直接返回
            if (removedMetaObject.ParentObjectGuid == Guid.Empty)
            {
                return;
            }
            IMetaObject parentMetaObject = SystemInstances.ObjectMgr.GetObjectToRead(primaryProject.Handle, removedMetaObject.ParentObjectGuid);
            IDeviceObject parentobject = parentMetaObject.Object as IDeviceObject;
            try
            {
                // The first branch opens the network object without the null check used in the
                // others, because nothing has opened it yet at this point.
                if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.EtherCatMaster)
                {
                    if (_netWorkAccess != Guid.Empty)
                    {
                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, _netWorkAccess);
                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                    }
                    else
                    {
                        networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, GetNetWorkAccessGuid());
                        networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                    }
                    networkWorkAccessInstance.DelectRefreshBusData(DeviceBusType.DBT_ETHERCAT_MASTER, InterfaceType.IT_ETHERCAT, true, removedMetaObject.ObjectGuid);
                }
                else if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.ModbusMaster || deviceObject.DeviceIdentification.Type == DeviceManageType.COMMasterOrCOMPort)
                {
                    if (networkMetaObject == null)
                    {
                        if (_netWorkAccess != Guid.Empty)
                        {
                            networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, _netWorkAccess);
                            networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                        }
                        else
                        {
                            networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, GetNetWorkAccessGuid());
                            networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                        }
                    }
                    networkWorkAccessInstance.DelectRefreshBusData(DeviceBusType.DBT_MODBUS_MASTER, InterfaceType.IT_COM, true, removedMetaObject.ObjectGuid);
                }
                else if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.EtherNetIPScanner || deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.EthernetAdapter)
                {
                    if (networkMetaObject == null)
                    {
                        if (_netWorkAccess != Guid.Empty)
                        {
                            networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, _netWorkAccess);
                            networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                        }
                        else
                        {
                            networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, GetNetWorkAccessGuid());
                            networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                        }
                    }
                    // An EthernetAdapter removal calls SpecMTcpAndEip with its guid instead of
                    // clearing scanner bus data.
                    if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.EthernetAdapter)
                    {
                        networkWorkAccessInstance.SpecMTcpAndEip(removedMetaObject.ObjectGuid);
                    }
                    else
                    {
                        networkWorkAccessInstance.DelectRefreshBusData(DeviceBusType.DBT_ETHERNETIP_MASTER, InterfaceType.IT_ETHERNETIP, true, removedMetaObject.ObjectGuid);
                    }

                }
                else if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.ModbusTcpMaster || deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.EthernetAdapter)
                {
                    if (networkMetaObject == null)
                    {
                        if (_netWorkAccess != Guid.Empty)
                        {
                            networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, _netWorkAccess);
                            networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                        }
                        else
                        {
                            networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, GetNetWorkAccessGuid());
                            networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                        }
                    }
                    if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.EthernetAdapter)
                    {
                        networkWorkAccessInstance.SpecMTcpAndEip(removedMetaObject.ObjectGuid);
                    }
                    else
                    {
                        networkWorkAccessInstance.DelectRefreshBusData(DeviceBusType.DBT_MODBUS_TCP_MASTER, InterfaceType.IT_ETHERNET, true, removedMetaObject.ObjectGuid);
                    }


                }
                else if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.CanOpenMaster || deviceObject.DeviceIdentification.Type == 15)
                {
                    if (networkMetaObject == null)
                    {
                        if (_netWorkAccess != Guid.Empty)
                        {
                            networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, _netWorkAccess);
                            networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                        }
                        else
                        {
                            networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, GetNetWorkAccessGuid());
                            networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                        }
                    }
                    networkWorkAccessInstance.DelectRefreshBusData(DeviceBusType.DBT_CANOPEN, InterfaceType.IT_CAN, true, removedMetaObject.ObjectGuid);
                }
                else if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.ModbusSlaveDevice)
                {
                    if (networkMetaObject == null)
                    {
                        if (_netWorkAccess != Guid.Empty)
                        {
                            networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, _netWorkAccess);
                            networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                        }
                        else
                        {
                            networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, GetNetWorkAccessGuid());
                            networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                        }
                    }
                    // Slave cleanups pass false as the master flag; the master branches above pass
                    // true.
                    networkWorkAccessInstance.DelectRefreshBusData(DeviceBusType.DBT_MODBUS_SLAVE, InterfaceType.IT_COM, false, removedMetaObject.ObjectGuid);

                }
                else if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_ModbusTcpSlave)
                {
                    if (networkMetaObject == null)
                    {
                        if (_netWorkAccess != Guid.Empty)
                        {
                            networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, _netWorkAccess);
                            networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                        }
                        else
                        {
                            networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, GetNetWorkAccessGuid());
                            networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                        }
                    }
                    networkWorkAccessInstance.DelectRefreshBusData(DeviceBusType.DBT_MODBUS_TCP_SLAVE_PELTARO, InterfaceType.IT_ETHERNET, false, removedMetaObject.ObjectGuid);
                }
                else if (deviceObject.DeviceIdentification.Type == CANBUSFREETYPE)
                {
                    if (networkMetaObject == null)
                    {
                        if (_netWorkAccess != Guid.Empty)
                        {
                            networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, _netWorkAccess);
                            networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                        }
                        else
                        {
                            networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, GetNetWorkAccessGuid());
                            networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                        }
                    }
                    networkWorkAccessInstance.DelectRefreshBusData(DeviceBusType.DBT_FREECAN, InterfaceType.IT_CAN, false, removedMetaObject.ObjectGuid);
                }
                else if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.FreeProtocol)
                {
                    if (networkMetaObject == null)
                    {
                        if (_netWorkAccess != Guid.Empty)
                        {
                            networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, _netWorkAccess);
                            networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                        }
                        else
                        {
                            networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, GetNetWorkAccessGuid());
                            networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                        }
                    }
                    networkWorkAccessInstance.DelectRefreshBusData(DeviceBusType.DBT_FREE_PROTOCOL, InterfaceType.IT_COM, false, removedMetaObject.ObjectGuid);
                }
                else if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_ModbusSlave)
                {
                    if (networkMetaObject == null)
                    {
                        if (_netWorkAccess != Guid.Empty)
                        {
                            networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, _netWorkAccess);
                            networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                        }
                        else
                        {
                            networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, GetNetWorkAccessGuid());
                            networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                        }
                    }
                    networkWorkAccessInstance.DelectRefreshBusData(DeviceBusType.DBT_MODBUS_SLAVE_PELTARO, InterfaceType.IT_COM, false, removedMetaObject.ObjectGuid);
                }
                else if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.ModbusTcpSlaveDevice)
                {
                    if (networkMetaObject == null)
                    {
                        if (_netWorkAccess != Guid.Empty)
                        {
                            networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, _netWorkAccess);
                            networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                        }
                        else
                        {
                            networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, GetNetWorkAccessGuid());
                            networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                        }
                    }
                    networkWorkAccessInstance.DelectRefreshBusData(DeviceBusType.DBT_MODBUS_TCP_SLAVE_SYS, InterfaceType.IT_ETHERNET, false, removedMetaObject.ObjectGuid);
                }
                else if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.EtherNetIPAdapter)
                {
                    if (networkMetaObject == null)
                    {
                        if (_netWorkAccess != Guid.Empty)
                        {
                            networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, _netWorkAccess);
                            networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                        }
                        else
                        {
                            networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, GetNetWorkAccessGuid());
                            networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                        }
                    }
                    networkWorkAccessInstance.DelectRefreshBusData(DeviceBusType.DBT_ETHERNETIP_SLAVE, InterfaceType.IT_ETHERNETIP, false, removedMetaObject.ObjectGuid);
                }
                else if ((deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_ED || (parentobject != null && parentobject.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_ED)) && !childAndParentNode.Contains(removedMetaObject.ObjectGuid))
                {
                    //被删除的节点是线程扩展或者是父节点是线程扩展模块时的处理函数
                    //工程的单次加载不响应这个逻辑
                    if (networkMetaObject == null)
                    {
                        if (_netWorkAccess != Guid.Empty)
                        {
                            networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, _netWorkAccess);
                            networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                        }
                        else
                        {
                            networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, GetNetWorkAccessGuid());
                            networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                        }
                    }
                    DelectExModule(ExtendLocationEnum.ED, networkWorkAccessInstance, parentMetaObject);
                }
                else if ((deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_BD || (parentobject != null && parentobject.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_BD)) && !childAndParentNode.Contains(removedMetaObject.ObjectGuid))
                {
                    if (networkMetaObject == null)
                    {
                        if (_netWorkAccess != Guid.Empty)
                        {
                            networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, _netWorkAccess);
                            networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                        }
                        else
                        {
                            networkMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, GetNetWorkAccessGuid());
                            networkWorkAccessInstance = networkMetaObject.Object as NetworkConfigAccess;
                        }
                    }
                    // Same cleanup for BD modules, or devices under one, through the port marked
                    // dynamicBdIO.
                    DelectExModule(ExtendLocationEnum.BD, networkWorkAccessInstance, parentMetaObject);
                }

            }
            catch (Exception e)
            {
                //ignore
            }
            finally
            {
                // Commits whenever any branch opened the network object, even if the cleanup threw
                // halfway.
                if (networkMetaObject != null)
                    SystemInstances.ObjectMgr.SetObject(networkMetaObject, true, null);
            }
            // 线程扩展模块和子模块的节点删除时的层级视图刷新
            if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_ED || (parentobject != null && parentobject.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_ED) ||
                deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_BD || (parentobject != null && parentobject.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_BD))
            {
                // Objects taken out as part of a dragged subtree do not trigger this redraw
                // either.
                if (!childAndParentNode.Contains(removedMetaObject.ObjectGuid))
                {
                    foreach (IEditorView editInstance in SystemInstances.Engine.Frame.GetEditorViews())
                    {
                        if (typeof(NetWorkConfigForm) == editInstance.GetType())
                        {
                            (editInstance as NetWorkConfigForm).UpdateEnableView(true);
                            NetWorkConfigForm configObj = editInstance as NetWorkConfigForm;
                            configObj.DrawNetWorkConfigForm();
                            configObj.DealToolEnable();
                            configObj.InitTreeView();
                            // The method returns after the first NetWorkConfigForm found, so only
                            // that view is redrawn and its tree reinitialised.
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 删除附属模块
        /// </summary>
        /// <param name="extendLocationEnum"></param>
        /// <param name="networkConfigAccess"></param>
        /// <param name="parentMetaObject"></param>
        private void DelectExModule(ExtendLocationEnum extendLocationEnum, NetworkConfigAccess networkConfigAccess, IMetaObject parentMetaObject)
        {
            // Finds, in the active PLC's device info, the first IT_COM interface and the port
            // whose dynamicSymbolEnum marks the given location, BD or ED. It then removes the
            // IT_COM ComDevice with that port number. Example: an ED removal finds the dynamicEwIO
            // port, say portNum 3, and the ComDevice with comPort 3 has its guids cleared and is
            // dropped from comDevs.
            IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
            Object selectedObject = parentMetaObject.Object;
            SyviNia.PLCDeviceInfoFile.PlcDevice thisPLC = CommonClass.DeviceManager.ThisPLCDeviceInfo();
            // No device info, no COM interface, no matching port or no matching ComDevice each end
            // the method with no change. EX has no port lookup here, so it always stops at the
            // port check.
            if (thisPLC == null)
            {
                return;
            }
            SyviNia.PLCDeviceInfoFile.Interface plcInterface = thisPLC.elecInterface.Interfaces.FirstOrDefault((SyviNia.PLCDeviceInfoFile.Interface b) => { return b.interfaceType == (int)SyviNia.InterfaceType.IT_COM; });
            if (plcInterface == null)
            {
                return;
            }
            SyviNia.PLCDeviceInfoFile.Port port = null;
            if (extendLocationEnum == ExtendLocationEnum.BD)
            {
                port = plcInterface.ports.ToList().Find((SyviNia.PLCDeviceInfoFile.Port x) => { return x.dynamicSymbolEnum == (int)PortDynamicType.dynamicBdIO; });//符号2表示主动模块
            }
            if (extendLocationEnum == ExtendLocationEnum.ED)
            {
                port = plcInterface.ports.ToList().Find((SyviNia.PLCDeviceInfoFile.Port x) => { return x.dynamicSymbolEnum == (int)PortDynamicType.dynamicEwIO; });//符号1表示线程扩展模块
            }
            if (port == null)
            {
                return;
            }
            ComDevice targetModule = networkConfigAccess.comDevs.Find((ComDevice x) => { return x.comType == InterfaceType.IT_COM && x.comPort==port.portNum; });
            if (targetModule == null)
            {
                return;
            }
            // The guids held by the entry are cleared before the entry itself is taken out of the
            // list.
            targetModule.DeleteAllGuid();
            networkConfigAccess.comDevs.Remove(targetModule);


        }
        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void OnObjectDragOver(object sender, SVNodesDragOverEventArgs e)
        {
            // Returns null when the payload is missing or in an unexpected format; the drag is
            // then refused outright.
            INavigatorDragData dragData = GetNavigatorDragData(e.DataObject);


            // The destination stub is read before the payload check and is used for each dragged
            // object below.
            IMetaObjectStub destinationStub = SystemInstances.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.DestinationGuid);
            if (dragData == null)
            {
                e.Effects = DragDropEffects.None;
                DragOver = false;
                return;
            }
            foreach (Guid guid in dragData.ObjectGuids)
            {
                IMetaObject draggedMetaObject = SystemInstances.ObjectMgr.GetObjectToRead(e.ProjectHandle, guid);
                // The check depends on the destination being a device, but it tests each dragged
                // object. One disallowed dragged device blocks the whole drop; dragged objects that
                // are no devices are not checked.
                if (typeof(IDeviceObject).IsAssignableFrom(destinationStub.ObjectType))
                {

                    IDeviceObject draggedDevice = draggedMetaObject.Object as IDeviceObject;
                    if (draggedDevice != null && !CanCopyAndDraDropDevivce(draggedDevice))
                    {
                        e.Effects = DragDropEffects.None;
                        DragOver = false;
                        return;
                    }
                }
            }
        }


        /// <summary>
        /// 拖拽的时候，对拖拽的设备的树状关系进行整理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnObjectDragDrop(object sender, SVNodesDragDropEventArgs e)
        {
            // Marks a drop as in progress; each refusal path below sets the flag back to false.
            DragOver = true;
            INavigatorDragData dragData = GetNavigatorDragData(e.DataObject);
            IMetaObjectStub pasetStubNode = SystemInstances.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.DestinationGuid);
            // Only the first dragged object decides whether the subtree is recorded, but every
            // dragged guid and its descendants go into the list.
            IMetaObjectStub dragStubNode = dragData == null ? null : SystemInstances.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, dragData.ObjectGuids[0]);
            if (dragStubNode != null && typeof(IDeviceObject).IsAssignableFrom(dragStubNode.ObjectType))
            {
                // The list is rebuilt before any refusal check, so it stays filled even when the
                // drop below is refused.
                childAndParentNode.Clear();
                getAllDragDropDevice(e.ProjectHandle, dragData.ObjectGuids, ref childAndParentNode);
            }
            // Exact, case-sensitive name comparison; a drop onto that node is always refused.
            if (pasetStubNode.Name.Equals("SoftMotion General Axis Pool"))
            {
                e.Effects = DragDropEffects.None;
                DragOver = false;
                return;
            }
            if (typeof(IDeviceObject).IsAssignableFrom(pasetStubNode.ObjectType))
            {
                // A device destination needs drag data whose first object still exists in the
                // project.
                if (dragData == null || !SystemInstances.ObjectMgr.ExistsObject(e.ProjectHandle, dragData.ObjectGuids[0]))
                {
                    e.Effects = DragDropEffects.None;
                    DragOver = false;
                    return;
                }
                else
                {
                    IMetaObjectStub stubNode = SystemInstances.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, dragData.ObjectGuids[0]);//确定拖拽的设备


                }

                IMetaObject pasteMetaObjet = SystemInstances.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.DestinationGuid);

                IDeviceObject pasteDevobject = pasteMetaObjet.Object as IDeviceObject;

                // Here the destination device is tested, not the dragged ones: dropping onto a
                // rejected bus or communication device is refused.
                if (!CanCopyAndDraDropDevivce(pasteDevobject))
                {
                    e.Effects = DragDropEffects.None;
                    DragOver = false;
                    return;
                }
            }


        }

        /// <summary>
        /// 获取需要拖拽的节点树的父子关系
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="ParentNode"></param>
        /// <param name="childAndParentNode"></param>
        private void getAllDragDropDevice(int handle, Guid[] ParentNode, ref List<Guid> childAndParentNode)
        {
            // Depth-first, parent before children. Example: dragging A, whose children are B and
            // C, with D under B, gives A, B, D, C. A guid reached twice would be added twice.
            for (int i = 0; i < ParentNode.Length; i++)
            {
                childAndParentNode.Add(ParentNode[i]);
                getAllDragDropDevice(handle, SystemInstances.ObjectMgr.GetMetaObjectStub(handle, ParentNode[i]).SubObjectGuids, ref childAndParentNode);
            }
        }

        //拖拽的时候
        public bool CanCopyAndDraDropDevivce(IDeviceObject deviceObject)
        {
            // Refuses copying, pasting or moving bus masters and slaves, COM and Ethernet
            // adapters, the free CAN and free protocol types, HighSpeedIoType, and the literal
            // types 1027 and 15. Anything else returns true, including EX, ED and BD modules,
            // which the copy and paste handlers refuse on their own.
            if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.EtherCatMaster)
            {
                return false;
            }
            if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.ModbusMaster || deviceObject.DeviceIdentification.Type == DeviceManageType.COMMasterOrCOMPort || deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.ModbusSlaveDevice)
            {
                return false;
            }


            if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.EtherNetIPScanner || deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.EthernetAdapter)
            {
                return false;
            }
            if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.ModbusTcpMaster || deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.EthernetAdapter)
            {
                return false;
            }
            if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.CanOpenMaster || deviceObject.DeviceIdentification.Type == 15)
            {
                return false;
            }
            if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.ModbusSlaveDevice)
            {
                return false;
            }

            if (deviceObject.DeviceIdentification.Type == CANBUSFREETYPE)
            {
                return false;
            }
            if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_ModbusTcpSlave)
            {
                return false;
            }
            if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.ModbusTcpSlaveDevice)
            {
                return false;
            }
            if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.EtherNetIPAdapter)
            {
                return false;
            }
            if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.FreeProtocol)
            {
                return false;
            }
            if (deviceObject.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_ModbusSlave)
            {
                return false;
            }
            if (deviceObject.DeviceIdentification.Type == 1027)
            {
                return false;
            }
            if (deviceObject.DeviceIdentification.Type == DeviceManageType.HighSpeedIoType)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// 拖拽需要处理的事件
        /// </summary>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        private INavigatorDragData GetNavigatorDragData(IDataObject dataObject)
        {
            if (dataObject == null)
            {
                return null;
            }
            // Reads the navigator's own data format as a byte array. Any other content in the data
            // object gives null.
            byte[] dragBytes = dataObject.GetData("NavigatorDragData") as byte[];
            if (dragBytes == null)
            {
                return null;
            }
            INavigatorDragData result;
            using (ChunkedMemoryStream chunkedMemoryStream = new ChunkedMemoryStream(dragBytes))
            {
                // The archive reader is created from its class guid and reads the bytes back. The
                // result is null when the loaded object is not INavigatorDragData.
                IArchiveReader archiveReader = ComponentManager.Singleton.CreateInstance<IArchiveReader>(new Guid("{FC219EFA-AD09-425e-9F61-DD7D291245D0}"));
                archiveReader.Initialize(chunkedMemoryStream);
                result = (archiveReader.Load() as INavigatorDragData);
            }
            return result;
        }




        /// <summary>
        /// 此接口用于在树中的节点被复制时发生。
        /// 只要复制子节点点，一切就已经绑定好了所有的模块节点，所以不存在问题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnObjectCopying(object sender, SVNodesCopyingEventArgs e)
        {
            // Only the first object to copy is checked. If it is a device with a parent that is
            // refused, or an EX, ED or BD module, the whole list is cleared and nothing is copied.
            // Example: copying an EX module together with a folder copies neither; a selection
            // starting with a folder is copied even if it includes refused devices.
            IList<Guid> objectsToCopy = e.ObjectsToCopy;
            IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
            bool isPeltaroConfigExist = false;
            if (objectsToCopy.Count > 0)
            {
                Guid guid = objectsToCopy[0];
                IMetaObjectStub stubNode = SystemInstances.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, guid);
                if (typeof(IDeviceObject).IsAssignableFrom(stubNode.ObjectType))
                {
                    // A device at the top of the tree, with no parent, is copied without any
                    // checks.
                    if (stubNode.ParentObjectGuid == Guid.Empty)
                    {
                        return;
                    }
                    IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(primaryProject.Handle, guid);
                    IDeviceObject deviceObj = metaObject.Object as IDeviceObject;
                    if (!CanCopyAndDraDropDevivce(metaObject.Object as IDeviceObject))
                    {
                        // Clearing the list is how the copy is vetoed; the event has no separate
                        // cancel flag here.
                        e.ObjectsToCopy.Clear();
                        return;
                    }
                    if (deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_EX || deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_ED || deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_BD)
                    {
                        isPeltaroConfigExist = true;

                    }
                }

            }
            if (isPeltaroConfigExist)
            {
                e.ObjectsToCopy.Clear();
            }
        }

        /// <summary>
        /// 此接口让你能否决粘贴节点的功能。允许执行任意的用户定义的动作 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnObjectPasting(object sender, SVNodesPastingEventArgs e)
        {
            // Same veto rule as copying, applied to the first pasted object's ObjectGuid. Clearing
            // ObjectsToPaste refuses the whole paste.
            ArrayList objectsToPaste = e.ObjectsToPaste;
            if (objectsToPaste.Count != 0)//过滤粘贴到项目树根节点的情况
            {
                List<Guid> pasteNodeGuidList = new List<Guid>();
                foreach (IPastedObject pastedObjectTemp in objectsToPaste)
                {
                    pasteNodeGuidList.Add(pastedObjectTemp.ObjectGuid);
                }
                IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
                bool isPeltaroConfigExist = false;
                if (pasteNodeGuidList.Count > 0)
                {
                    Guid guid = pasteNodeGuidList[0];
                    // If the first pasted guid is not an object of the primary project, the paste
                    // goes ahead without any checks.
                    if (!SystemInstances.ObjectMgr.ExistsObject(primaryProject.Handle, guid))
                        return;
                    IMetaObjectStub pasteNodeStub = SystemInstances.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, guid);
                    if (typeof(IDeviceObject).IsAssignableFrom(pasteNodeStub.ObjectType))
                    {
                        // Top-level devices are pasted unchecked, as with copying.
                        if (pasteNodeStub.ParentObjectGuid == Guid.Empty)
                        {
                            return;
                        }
                        IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(primaryProject.Handle, guid);
                        IDeviceObject deviceObj = metaObject.Object as IDeviceObject;
                        if (!CanCopyAndDraDropDevivce(metaObject.Object as IDeviceObject))
                        {
                            e.ObjectsToPaste.Clear();
                            return;
                        }
                        if (deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_EX || deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_ED || deviceObj.DeviceIdentification.Type == (int)DeviceIdentificationType.PeltaRo_BD)
                        {
                            isPeltaroConfigExist = true;

                        }
                    }
                }
                if (isPeltaroConfigExist)
                {
                    e.ObjectsToPaste.Clear();
                }
            }
        }
        /// <summary>
        /// 此接口用于在节点移除之前发生，提供了截获节点移除动作的机会。 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnObjectRemoving(object sender, SVNodesRemovingEventArgs e)
        {
        }

        private Guid GetNetWorkAccessGuid()
        {
            // Returns the first NetworkConfigAccess object in GetAllObjects order, or Guid.Empty
            // when there is none. OnProjectLoadFinished relies on the Empty result to tell that
            // the node does not exist yet.
            IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
            //根据从可以树根节点开始遍历
            foreach (Guid g in SystemInstances.ObjectMgr.GetAllObjects(primaryProject.Handle))
            {
                IMetaObjectStub stubNode = SystemInstances.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, g);//获取子子节点              
                if (typeof(NetworkConfigAccess).IsAssignableFrom(stubNode.ObjectType))
                {
                    return g;
                }


            }
            return Guid.Empty;
        }

        private Guid GetLoadBusAccessGuid()
        {
            // Same scan for LoaclBusAccess. Guid.Empty means no local-bus node exists.
            IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
            //根据从可以树根节点开始遍历
            foreach (Guid g in SystemInstances.ObjectMgr.GetAllObjects(primaryProject.Handle))
            {
                IMetaObjectStub stubNode = SystemInstances.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, g);//获取子子节点              
                if (typeof(LoaclBusAccess).IsAssignableFrom(stubNode.ObjectType))
                {
                    return g;
                }
            }
            return Guid.Empty;
        }
        /// <summary>
        /// 创建配置的初始节点(只初始化主机型号的)
        /// </summary>
        public void CreateConfigurationNode()
        {
            // For PLC devices accepted by the device manager, finds or adds the
            // NetworkConfigAccess child and a LoaclBusAccess under it, and caches both guids in
            // the static fields. The local-bus node is added only when ThisPLCDeviceInfo reports
            // ARMCPU. The loop stops after the first PLC that ends up with both nodes.
            IXJDeviceManager iDeviceManager = ComponentManager.Singleton.CreateInstance<IXJDeviceManagerFactory>(new Guid("C8B71337-BD78-47C6-B1B8-2B154182BFF9")).CreatDeviceManage();
            // All five flags are reset once per call, not per device.
            _bHardwareConifgNodeExist = false;
            _bNetworkConifgNodeExist = false;
            _bLocalBusConfigNodeExist = false;
            _bEtherCatNodeExist = false;
            _bCanopenConfigNodeExist = false;
            IProject dpProj = SystemInstances.Engine.Projects.PrimaryProject;
            Guid NetWorkConfigGuid = Guid.Empty;
            if (dpProj == null)
            {
                return;
            }
            foreach (Guid g in SystemInstances.ObjectMgr.GetAllObjects(dpProj.Handle))
            {
                IMetaObjectStub stubNode = SystemInstances.ObjectMgr.GetMetaObjectStub(dpProj.Handle, g);//获取子子节点

                if (typeof(IDeviceObject).IsAssignableFrom(stubNode.ObjectType))//直接进行判断的方式对于复制出来的工程不能起到同样的效果了
                {
                    // The identification comes from the stub through DeviceObjectProc, and null
                    // identifications are skipped.
                    IDeviceIdentification deviceIdentification = DeviceObjectProc.GetDeviceIdentification(stubNode);
                    if (deviceIdentification != null && iDeviceManager.IsPeltaroPLCDevice(deviceIdentification))
                    {
                        foreach (Guid sub in stubNode.SubObjectGuids)
                        {
                            if (SystemInstances.ObjectMgr.GetMetaObjectStub(dpProj.Handle, sub).ObjectType.IsAssignableFrom(typeof(NetworkConfigAccess)))
                            {
                                // When several children match, the last one becomes the cached
                                // network guid. The local-bus search only looks among that node's
                                // children and stops at the first match.
                                NetWorkConfigGuid = sub;
                                _bNetworkConifgNodeExist = true;
                                _netWorkAccess = sub;
                                IMetaObject netWorkConfigAccessObj = SystemInstances.ObjectMgr.GetObjectToRead(dpProj.Handle, sub);
                                foreach (Guid netsub in netWorkConfigAccessObj.SubObjectGuids)
                                {
                                    if (SystemInstances.ObjectMgr.GetMetaObjectStub(dpProj.Handle, netsub).ObjectType.IsAssignableFrom(typeof(LoaclBusAccess)))
                                    {
                                        _bLocalBusConfigNodeExist = true;
                                        _loadbusAccess = netsub;
                                        break;
                                    }
                                }

                            }
                        }

                        //创建网络结构配置对象
                        if (!_bNetworkConifgNodeExist)
                        {
                            NetworkConfigAccess networkConfAccess = new NetworkConfigAccess();
                            // Added as a child of the PLC device and named "Network
                            // Configuration". The returned guid is both cached and used as the
                            // parent of the local-bus node below.
                            NetWorkConfigGuid = SystemInstances.ObjectMgr.AddObject(dpProj.Handle, stubNode.ObjectGuid, System.Guid.NewGuid(), networkConfAccess, "Network Configuration", -1);//将配置对象添加到关系树上面
                            _netWorkAccess = NetWorkConfigGuid;
                            _bNetworkConifgNodeExist = true;
                        }

                        SyviNia.PLCDeviceInfoFile.PlcDevice deviceDev = iDeviceManager.ThisPLCDeviceInfo();
                        //是否创建本地总线配置
                        if (!_bLocalBusConfigNodeExist && deviceDev != null && deviceDev.ARMCPU == true)//判断是否有本机总线
                        {
                            LoaclBusAccess loaclBusAccess = new LoaclBusAccess();
                            // Placed under the network node, found or new, and named Res.CPUFrame.
                            Guid loadBusConfigGuid = SystemInstances.ObjectMgr.AddObject(dpProj.Handle, NetWorkConfigGuid, System.Guid.NewGuid(), loaclBusAccess, Res.CPUFrame, -1);//将配置对象添加到关系树上面
                            _bLocalBusConfigNodeExist = true;
                            _loadbusAccess = loadBusConfigGuid;
                        }
                        // With both nodes in place the method returns; otherwise the scan goes on
                        // through the remaining objects.
                        if (_bNetworkConifgNodeExist && _bLocalBusConfigNodeExist)
                        {
                            return;
                        }
                    }
                }
            }

        }


        /// <summary>
        /// 升级合并工程时的弹窗
        /// </summary>
        ///     <param name="sender"></param>
        /// <param name="e"></param>
        private void UpgradeProjHandler(object sender, LossOfDataWarningEventArgs e)
        {
            if (!e.UpgradeProfile)
            {
                e.Type.FullName.Equals("PeltaroDeviceConfigurationEditor.ConfigurationNodeCreator");
            }
        }

        /// <summary>
        /// 读取兼容文件过程中遇到未知对象，弹出提示框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UnknownObjectPrompt(object sender, UnknownDataWarningEventArgs e)
        {
            // Only unknown objects in the primary project are reported.
            if (SystemInstances.Engine.Projects.PrimaryProject == null)
            {
                return;
            }
            if (e.ProjectHandle != SystemInstances.Engine.Projects.PrimaryProject.Handle)
            {
                return;
            }
            IMetaObjectStub stubNode = SystemInstances.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            // Example: project Id "P1" and object name "Obj" give "UnKnowObject(Project
            // Name:P1,Object Name:Obj)". An empty Id leaves out the project part, and a missing
            // stub or name leaves only "UnKnowObject".
            string unknOwInfo = "UnKnowObject";
            if (stubNode != null && stubNode.Name != null)
            {
                unknOwInfo += "(";
                IProject projectOwner = SystemInstances.Engine.Projects.GetProjectByHandle(e.ProjectHandle);
                if (projectOwner != null && !string.IsNullOrEmpty(projectOwner.Id))
                {
                    unknOwInfo += string.Format("Project Name:{0},", projectOwner.Id);
                }
                unknOwInfo += "Object Name:" + stubNode.Name + ")";
            }
            // Shown as an error through the engine's message service, once per unknown object.
            SystemInstances.Engine.MessageService.Error(unknOwInfo);

        }
        /// <summary>
        /// 保存工程前，先进行还原
        /// </summary>
        /// <param name="e"></param>
        /// <param name="sender"></param>
        private void ConfigurationProjSaveFirst(object sender, ProjectSavingEventArgs e)
        {
            // Acts only for the primary project being saved. When
            // CommFunClass.CloseProjCompareView returns false, the storage profile is not
            // upgraded.
            IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
            if (primaryProject == null || primaryProject.Handle != e.ProjectHandle)
            {
                return;
            }
            if (!CommFunClass.CloseProjCompareView())
            {
                return;
            }
            (SystemInstances.ObjectMgr as IObjectManager12).ForceUpgradeStorageProfile(primaryProject.Handle);
        }

        /// <summary>
        /// 兼容V1.1.0版本的变化，
        /// 使用了Parent字段记录节点关系要比SV记录的关系更可靠，所以修改一下通讯管理器网络关系
        /// 新增保存对象：已选择模块，可以等打开保存
        /// </summary>
        private void CompatibleSaveDataV1_1_0()
        {
            // Load-time compatibility pass. It refreshes the CPU data of the local-bus node, links
            // checked master EtherCAT and CAN ports to their frame nodes, and updates COM master
            // and slave relationships. It then clears outdated free-protocol modes, and commits
            // both objects separately in finally.
            IMetaObject metaObject = null;
            IMetaObject localObj = null;
            IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
            try
            {                
                Guid egMetaGuid = Guid.Empty;
                Guid cnMetaGuid = Guid.Empty;
                List<int> freeCOMPortIndexs = new List<int>();
                IsExistECTAndCANGuid(ref egMetaGuid, ref cnMetaGuid);
                // The network node is found by tree scan. A null result returns before any change,
                // and the finally block then commits nothing.
                metaObject = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, GetNetWorkAccessGuid());
                if (metaObject == null) return;                
                NetworkConfigAccess networkConfigAccess = metaObject.Object as NetworkConfigAccess;
                Guid loclGuild = GetLoadBusAccessGuid();
                if (loclGuild != Guid.Empty)
                {
                    // Opened separately from the network object and committed on its own in
                    // finally, so a failure later in the network steps still stores the CPU
                    // update.
                    localObj = SystemInstances.ObjectMgr.GetObjectToModify(primaryProject.Handle, loclGuild);               
                    if (localObj != null)
                    {
                        (localObj.Object as LoaclBusAccess).UpdateCPU();
                    }
                }
                if (networkConfigAccess != null)
                {
                    foreach (ComDevice comDev in networkConfigAccess.comDevs.FindAll((ComDevice b) => { return b.comType == InterfaceType.IT_ETHERCAT && b.comModes.Any((CommunicateMode _com) => { return _com.isChecked && _com.isMaster; }); }))
                    {
                        comDev.frameGuid = egMetaGuid;
                    }
                    foreach (ComDevice comDev in networkConfigAccess.comDevs.FindAll((ComDevice b) => { return b.comType == InterfaceType.IT_CAN && b.comModes.Any((CommunicateMode _com) => { return _com.isChecked && _com.isMaster; }); }))
                    {
                        comDev.frameGuid = cnMetaGuid;
                    }
                    //是否修改Free模式；
                    bool needUpgrade = NeedUpgradeFreeCOM(networkConfigAccess, ref freeCOMPortIndexs);
                    networkConfigAccess.UpDataRelationship();//升级COM口主从站处理的关系
                    if (needUpgrade)//处理升级版本后关于COM口自由口的老工程协议替换的问题
                    {
                        // Only the ports found by NeedUpgradeFreeCOM are touched; with none found,
                        // no mode is changed.
                        UpgradeFreeProtocolV1_1_0(networkConfigAccess, freeCOMPortIndexs);
                    }

                    
                }

                return;
            }
            catch (Exception e)
            {
                //ignore
                return;
            }
            finally
            {
                // Both objects are handed back even when a step threw, so partial updates are
                // stored.
                if (metaObject != null)
                    SystemInstances.ObjectMgr.SetObject(metaObject, true, null);
                if (localObj != null)
                {
                    SystemInstances.ObjectMgr.SetObject(localObj, true, null);
                }               
               
            }
        }

        /// <summary>
        /// 是否需要升级Freecom口的协议，如果需要记录升级的COM口
        /// </summary>
        /// <param name="networkConfigAccess"></param>
        /// <returns></returns>
        private bool NeedUpgradeFreeCOM(NetworkConfigAccess networkConfigAccess, ref List<int> upgradeList)
        {
            // Compares each checked free-protocol mode's info.DevType, as text, with this
            // constant. A port number is added once for every matching mode, so a port can appear
            // twice. Example: COM ports 1 and 2, where only port 2 has such a checked mode, give
            // the list [2] and true.
            int FreeComProtType = 40411;
            bool needUpgrade = false;
            // A null network object returns false and leaves the caller's list empty.
            if (networkConfigAccess == null)
            {
                return false;
            }
            foreach (ComDevice comDev in networkConfigAccess.comDevs.FindAll((ComDevice b) => { return b.comType == InterfaceType.IT_COM; }))
            {
                foreach (CommunicateMode mode in comDev.comModes)
                {
                    if (mode.bustype == SyviNia.DeviceBusType.DBT_FREE_PROTOCOL && mode.isChecked && mode.info.DevType == FreeComProtType.ToString())
                    {
                        needUpgrade = true;
                        upgradeList.Add(comDev.comPort);
                    }
                }
            }
            return needUpgrade;
        }

        /// <summary>
        /// 兼容老的接口所做的适应性转换
        /// </summary>
        /// <param name="networkConfigAccess"></param>
        /// <param name="upgradeList"></param>
        private void UpgradeFreeProtocolV1_1_0(NetworkConfigAccess networkConfigAccess, List<int> upgradeList)
        {
            // Works only on IT_COM devices whose comPort is in the list. A port listed twice is
            // still visited once, because the filter runs over comDevs.
            foreach (ComDevice comDev in networkConfigAccess.comDevs.FindAll((ComDevice dev) => { return dev.comType == InterfaceType.IT_COM && upgradeList.Contains(dev.comPort); }))
            {
                // Only the first peltaro_ad mode of each listed XD port is looked at. If it is
                // checked, it is unchecked and its GUID cleared.
                CommunicateMode com = comDev.comModes.Find((CommunicateMode mode) => { return mode.bustype == DeviceBusType.DBT_FREE_PROTOCOL; });
                if (com != null && com.isChecked)
                {
                    com.isChecked = false;
                    // The mode's guid is cleared together with the check mark, so nothing stays
                    // tied to the old free-protocol selection.
                    com.guid = Guid.Empty;//清除，只清除freecom的子模块
                }
            }
        }

    }




}
