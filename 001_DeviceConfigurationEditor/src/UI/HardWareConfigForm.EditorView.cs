/*
 * Implements the hardware configuration document editor on a WinForms form: mouse handlers on
 * panel1 open, insert or move modules, and the IEditorView and IEditor members plug the form into
 * the host frame. The selected bus type (frameType with ComPort, set from the tsbSelect combo)
 * decides how a click point maps to a module. For the local bus (IT_NULL), hits come from
 * GetCpuLocationInfo; for EtherCAT and CAN, they come from GetPointLocationInfo and
 * GetCanLocationInfo. A drag runs from TempPoint to the mouse-up point. The move edits the network
 * or local bus object through GetObjectToModify and always commits it with SetObject. The editor's
 * own object is cached in _metaObject: the Get methods fill the cache, while Save and Reload clear
 * it.
 */
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Views;
using DeviceConfigurationEditor.Controller;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using _3S.CoDeSys.Core.Commands;
using DeviceConfigurationEditor.HardworkConfigObject;
using SyviNia;
namespace DeviceConfigurationEditor.UI
{
    public partial class HardWareConfigForm : System.Windows.Forms.Form, _3S.CoDeSys.Core.Views.IEditorView
    {
        /// <summary>
        /// Maps the screen mouse position to panel client coordinates and then to local drawing
        /// coordinates, and handles it by frameType. Any early return also skips the Refresh and
        /// DealToolEnable calls at the end.
        /// </summary>
        private void panel1_DoubleClick(object sender, System.EventArgs e)
        {
            // On the local bus, a hit on an occupied slot opens that module's editor. A hit on an
            // empty slot offers an IO module insert dialog at the click position.
            if (frameType == InterfaceType.IT_NULL)
            {
                CpuLocationInfo info = GetCpuLocationInfo(MousePointToLocal(panel1.PointToClient(Control.MousePosition)));
                if (info == null)
                {
                    return;
                }
                LoaclBusAccess loaclBusAccess = GetLoaclBusAccessToRead();
                if(loaclBusAccess == null)
                {
                    return;
                }
                ModuleConfigType moduleConfigType = loaclBusAccess.GetModuleConfigType(info.cpuEnum);
                if (moduleConfigType == null)
                {
                    return;
                }
                // Find returns the first module whose slotNum equals the clicked slot, or null
                // when the slot is empty.
                ModuleConfig moduleConfig = moduleConfigType.moduleCfg.Find(x => x.slotNum == info.slot);
                if (moduleConfig == null)
                {
                    // Shown modeless with Show, so this handler does not dispose it, unlike the
                    // modal EtherCAT dialog below.
                    InsertModuleForm f = new InsertModuleForm(ModuleType.IO_MODULE, Util.Res.InsertRemoteIOModule);
                    f.Location = panel1.PointToClient(Control.MousePosition);
                    f.Show();
                }
                else
                {
                    CommonClass.OpenEditorView(moduleConfig.guid);
                }
            }
            if (frameType == InterfaceType.IT_ETHERCAT)
            {
                LocationInfo info = GetPointLocationInfo(MousePointToLocal(panel1.PointToClient(Control.MousePosition)), false);
                if(info == null)
                {
                    return;
                }
                // Checking ExistsObject first makes a missing network configuration object end the
                // handler quietly instead of failing in GetObjectToRead.
                if(!SystemInstances.ObjectMgr.ExistsObject(_projecthandle,_netWorkConfigAccess))
                {
                    return;
                }
                NetworkConfigAccess netaccess = SystemInstances.ObjectMgr.GetObjectToRead(_projecthandle, _netWorkConfigAccess).Object as NetworkConfigAccess;
                if (netaccess == null || netaccess.comDevs == null)
                {
                    return;
                }
                // Only the com device whose interface type and port both match the current combo
                // selection is used.
                ComDevice comDevice = netaccess.comDevs.Find(x=>x.comType == frameType&&x.comPort == ComPort);
                if (comDevice == null)
                {
                    return;
                }
                // count is the position of each slave in the first com mode's list and is compared
                // with info.order; for example, order 2 matches the third slave.
                int count = 0;
                bool isFind = false;
                // A PLC hit opens the PLC device editor. The loop below still runs, but isFind
                // already blocks the insert dialog.
                if (info.frameEnum == FrameLocationEnum.PLC)
                {
                    CommonClass.OpenEditorView(GetPlcDevice().MetaObject.ObjectGuid);
                    isFind = true;
                }
                foreach (SlaveDevive slaveDevice in comDevice.comModes[0].slaveDevices)
                {
                    if (info.frameEnum == FrameLocationEnum.SLAVE && count == info.order)
                    {
                        CommonClass.OpenEditorView(slaveDevice.guid);
                        isFind = true;
                        break;
                    }
                    // For an EtherCAT module slave at the clicked position, an IO hit on a
                    // configured slot opens that module. The break only leaves the inner loop, so
                    // counting goes on.
                    if(slaveDevice.isEtherCatModule&&count == info.order)
                    { 
                        foreach (ModuleConfig modulccfg in slaveDevice.moduleConfig)
                        {
                            if(info.frameEnum == FrameLocationEnum.IO&&modulccfg.slotNum == info.slot)
                            {
                                CommonClass.OpenEditorView(modulccfg.guid);
                                isFind = true;
                                break;
                            }
                        }
                    }
                    count++;
                }
                // Reached when nothing was opened, e.g. an IO hit on an empty slot. The insert
                // dialog is modal, so it can be disposed right after it closes.
                if(!isFind)
                {
                    InsertModuleForm insertForm = new InsertModuleForm(ModuleType.ETHERCAT_MODULE, Util.Res.InsertOntologyExtensionModule);
                    insertForm.Location = panel1.PointToClient(Control.MousePosition);
                    insertForm.ShowDialog();
                    insertForm.Dispose();
                }
            }
            if (frameType == InterfaceType.IT_CAN)
            {
                // The CAN location info already carries the guid of the device to open.
                LocationInfo info = GetCanLocationInfo(MousePointToLocal(panel1.PointToClient(Control.MousePosition)));
                if (info != null)
                {
                    CommonClass.OpenEditorView(info.guid);
                }
            }
            panel1.Refresh();
            DealToolEnable();
        }

        /// <summary>
        /// 输出框和树窗口取
        /// </summary>
        public void CreateOutputWndAndTree()
        {
            // The three views are opened by fixed GUIDs before the loops below search the frame's
            // views, so the searches can find them.
            _3S.CoDeSys.Core.SystemInstances.Engine.Frame.OpenView(new Guid("{2C735727-4D92-4EFE-AAB6-7454E259C892}"), null);//打开输出框
            _3S.CoDeSys.Core.SystemInstances.Engine.Frame.OpenView(new Guid("{15190445-E07B-49ED-B709-677C25AF5F92}"), null);//打开网络结构树
            _3S.CoDeSys.Core.SystemInstances.Engine.Frame.OpenView(new Guid("{EABD4BEB-F9FB-4AD3-9BB2-4097AA8B93C0}"), null);//打开硬件树
            // Each search matches the exact runtime type, so a subclass would not match. If no
            // view matches, the field keeps its old value.
            foreach (_3S.CoDeSys.Core.Views.IView v in _3S.CoDeSys.Core.SystemInstances.Engine.Frame.GetViews())
            {
                if (typeof(HardWareConfigDeviceTree) == v.GetType())
                {
                    _devTreeWnd = v as HardWareConfigDeviceTree;
                    // The tree gets a back reference to this form and starts with the IO module
                    // list.
                    _devTreeWnd._hwForm = this;
                    _devTreeWnd.Init(ModuleType.IO_MODULE);
                    break;
                }
            }
            foreach (_3S.CoDeSys.Core.Views.IView v in _3S.CoDeSys.Core.SystemInstances.Engine.Frame.GetViews())
            {
                if (typeof(HardWareConfigOutPutForm) == v.GetType())
                {
                    _outputWnd = v as HardWareConfigOutPutForm;
                    break;
                }
            }
            foreach (_3S.CoDeSys.Core.Views.IView v in _3S.CoDeSys.Core.SystemInstances.Engine.Frame.GetViews())
            {
                if (typeof(NetWorkConfigDeviceTree) == v.GetType())
                {
                    _netWorkConfigDeviceTree = v as NetWorkConfigDeviceTree;
                    break;
                }
            }
        }

        #region IEditorView 成员

        /// <summary>
        /// The form itself serves as the IEditor, the IEditorView and the hosted control.
        /// </summary>
        public IEditor Editor
        {
            get { return this; }
        }

        public Control Control
        {
            get { return this; }
        }

        public string Caption
        {
            get { return Util.Res.HardwareConfiguration; }
        }

        public string Description
        {
            get { return Util.Res.HardwareConfiguration; }
        }

        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.Document; }
        }

        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Document; }
        }

        /// <summary>
        /// Set only by SetObject. The meta object helpers and SetSelect read it.
        /// </summary>
        public int ProjectHandle { get; private set; }

        public System.Guid ObjectGuid { get; private set; }

        public System.Drawing.Icon SmallIcon
        {
            get { return DeviceConfigurationEditor.Properties.Resources.hardworksmall; }
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return DeviceConfigurationEditor.Properties.Resources.hardworksmall; }
        }

        /// <summary>
        /// The view supplies no extra panes.
        /// </summary>
        public Control[] Panes
        {
            get { return null; }
        }

        #endregion

        #region IEditor 成员

        public void GetSelection(out long nPosition, out int nLength)
        {
            // Reports -1 for both values, since this editor has no text selection.
            nPosition = -1;
            nLength = -1;
        }
        /// <summary>
        /// 时间延迟Demo
        /// </summary>
        ///  <param name="iInterval">毫秒</param>
        private void  timeDelay(int iInterval)
        {
            // Spins on the calling thread without sleeping until the wall clock passes the
            // deadline. With a zero or negative interval, it exits after one check.
            DateTime  dtNow= DateTime.Now;
            do
            {
            }while(dtNow.AddMilliseconds(iInterval) > DateTime.Now);
        }
        public void Select(long nPosition, int nLength)
        {
           
        }

        public void Mark(long nPosition, int nLength, object tag)
        {
          
        }

        public void UnmarkAll(object tag)
        {
           
        }

        /// <summary>
        /// Returns 1 for any pair of positions.
        /// </summary>
        public int ComparePositions(long nPosition1, long nPosition2)
        {
            return 1;
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Reports every standard command as executable, while ExecuteStandardCommand does
            // nothing with it.
            return true;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
           
        }


        /// <summary>
        /// Set the object in this editor
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            // The same handle is kept twice: ProjectHandle for this editor's object, and
            // _projecthandle for the network and local bus lookups.
            ProjectHandle =nProjectHandle;
            _projecthandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        public void Reload()
        {
            // Dropping the cache makes the next GetObjectToRead fetch the object again from the
            // object manager.
            _metaObject = null;
            UpdateTextBox();
        }

        private void UpdateTextBox()
        {

            // Loads the editor object through GetObjectToRead, which also caches it in
            // _metaObject.
            IObject oObject = GetObjectToRead().Object;
        }



        public void Save(bool bCommit)
        {
            // Writes back only a modifiable copy, passing this form as the editor. The cache is
            // cleared afterwards, so a later read fetches fresh data. A read-only cached copy
            // stays cached.
            if (_metaObject != null && _metaObject.IsToModify)
            {
                SystemInstances.ObjectMgr.SetObject(_metaObject, bCommit, Editor);
                _metaObject = null;
            }
        }



        public IMetaObject GetObjectToRead()
        {
            // Lazy cache. It can also return a modifiable copy if GetObjectToModify filled the
            // cache earlier.
            if (_metaObject == null)
            {
                _metaObject = SystemInstances.ObjectMgr.GetObjectToRead(this.ProjectHandle, this.ObjectGuid);
                return _metaObject;
            }
            return _metaObject;
        }

        public IMetaObject GetObjectToModify()
        {
            try
            {
                // A read-only cached copy is replaced by a modifiable one. Any exception makes
                // this return null and leaves the cache as it was.
                if (_metaObject == null)
                {
                    _metaObject = SystemInstances.ObjectMgr.GetObjectToModify(this.ProjectHandle, this.ObjectGuid);
                    return _metaObject;
                }
                else
                {
                    if (!_metaObject.IsToModify)
                    {
                        _metaObject = SystemInstances.ObjectMgr.GetObjectToModify(this.ProjectHandle, this.ObjectGuid);
                        return _metaObject;
                    }
                    return _metaObject;
                }
            }
            catch
            {
                return null;
            }

        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            // This local variable hides the _metaObject field. A null result means the object
            // could not be opened for modification, so the cache is cleared through Reload.
            IMetaObject _metaObject = GetObjectToModify();
            if (_metaObject == null)
            {
                this.Reload();
                return;
            }
            IObject oObject = _metaObject.Object;
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// LoadAccessGuid runs before ReFreshScroll on form load.
        /// </summary>
        private void HardWareConfigForm_Load(object sender, EventArgs e)
        {
            LoadAccessGuid();
            ReFreshScroll();
        }

        private void panel1_EnabledChanged(object sender, EventArgs e)
        {
            // Disabling detaches panel1_Paint from panel1 through reflection, so the panel stops
            // drawing. Enabling reattaches the handler to the sender, repaints it and updates the
            // toolbar state. Removing a handler that is not attached has no effect.
            if (sender is Panel)
            {
                Panel pl = sender as Panel;
                if (!pl.Enabled)
                {
                    Type type = panel1.GetType();
                    System.Reflection.EventInfo eventInfo = type.GetEvent("Paint");
                    eventInfo.RemoveEventHandler(panel1, new System.Windows.Forms.PaintEventHandler(this.panel1_Paint));
                }
                else
                {
                    pl.Paint += new PaintEventHandler(this.panel1_Paint);
                    pl.Refresh();
                    DealToolEnable();
                }
            }

        }

        private void panel1_MouseUp(object sender, MouseEventArgs e)
        {
            // Drags are ignored in online mode, and also while IsDoUpEvent is false, which the
            // combo handlers set after a selection change.
            if (CommFunClass.IsOnlineMode())
            {
                return;
            }
            if (!IsDoUpEvent)
            {
                return;
            }
            if (frameType == InterfaceType.IT_ETHERCAT)
            {
                // In EtherCAT mode, only IO slots can be dragged. Both points must be non-PLC,
                // non-slave hits on the same slave (same order); otherwise nothing changes.
                LocationInfo infoDown = GetPointLocationInfo(TempPoint, false);
                LocationInfo infoUp = GetPointLocationInfo(MousePointToLocal(e.Location), false);
                if (infoDown != null)
                {
                    if (infoDown.frameEnum == FrameLocationEnum.PLC || infoDown.frameEnum == FrameLocationEnum.SLAVE)
                    {
                        return;
                    }
                    if (infoUp == null)
                    {
                        return;
                    }
                    if (infoUp.frameEnum == FrameLocationEnum.PLC || infoUp.frameEnum == FrameLocationEnum.SLAVE)
                    {
                        return;
                    }
                    if (infoDown.order != infoUp.order)
                    {
                        return;
                    }
                    IMetaObject networkMeta = null;
                    // deviceName stays empty unless a module was actually moved. The finally block
                    // uses it to decide whether to update the selection point.
                    string deviceName = "";
                    Guid SlaveDeviceGuid = Guid.Empty;
                    try
                    {
                        if (!SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _netWorkConfigAccess))
                        {
                            return;
                        }
                        // Once this succeeds, every later path, including the returns inside try,
                        // passes through finally, which commits the network object.
                        networkMeta = SystemInstances.ObjectMgr.GetObjectToModify(_projecthandle, _netWorkConfigAccess);
                        NetworkConfigAccess netaccess = networkMeta.Object as NetworkConfigAccess;
                        if (netaccess == null || netaccess.comDevs == null)
                        {
                            return;
                        }
                        ComDevice comDevice = netaccess.comDevs.Find(x => x.comType == frameType && x.comPort == ComPort);
                        // A disabled com device is left untouched.
                        if (comDevice == null || comDevice.IsEnable() == false)
                        {
                            return;
                        }
                        int count = 0;
                        // Slaves are located by position exactly as in the double-click handler.
                        foreach (var item in comDevice.comModes[0].slaveDevices)
                        {
                            if (item.isEtherCatModule && infoDown.order == count)
                            {
                                ModuleConfig cfg = item.moduleConfig.Find(x => x.slotNum == infoDown.slot);
                                if (cfg == null)
                                {
                                    return;
                                }
                                ModuleConfig moduleTemp = item.moduleConfig.Find(x => x.slotNum == infoUp.slot);
                                // Dropping onto the same slot does nothing. In that case the
                                // target lookup above has no effect.
                                if (infoDown.slot == infoUp.slot)
                                {
                                    return;
                                }
                                // The revoke data is recorded before any slot number changes, so
                                // it captures the state before the move.
                                AddRevokeDatas(comDevice, true);
                                // Empty target: the module takes the new slot, Sort reorders the
                                // list, and the project object moves to the module's new list
                                // index. Example: slots 1 and 3, drag 1 to 4 → list [3,4], index
                                // 1.
                                if (moduleTemp == null)
                                {
                                    cfg.slotNum = infoUp.slot;
                                    item.Sort();
                                    int index = item.moduleConfig.FindIndex(x => x.slotNum == cfg.slotNum);
                                    CommonClass.MoveObject(cfg.guid, index);
                                }
                                else
                                {
                                    // Occupied target: the two modules swap slot numbers. Their
                                    // tree indexes are both read before either move, so each
                                    // object goes to the other's original position.
                                    cfg.slotNum = infoUp.slot;
                                    moduleTemp.slotNum = infoDown.slot;
                                    item.Sort();
                                    var project = SystemInstances.Engine.Projects.PrimaryProject;
                                    IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, cfg.guid);
                                    IMetaObject metaObjectTemp = SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, moduleTemp.guid);
                                    int indexA = metaObject.Index;
                                    int indexB = metaObjectTemp.Index;
                                    CommonClass.MoveObject(cfg.guid, indexB);
                                    CommonClass.MoveObject(moduleTemp.guid, indexA);
                                }
                                deviceName = item.salveDeviveName;
                                SlaveDeviceGuid = item.guid;
                                break;
                            }
                            count++;
                        }

                    }
                    catch (Exception ex1)
                    {

                    }
                    finally
                    {
                        if (networkMeta != null)
                        {
                            SystemInstances.ObjectMgr.SetObject(networkMeta, true, null);
                        }
                        // After the commit, the selection point follows the moved module to its
                        // new slot on the same slave.
                        if (deviceName != "")
                        {
                            SetEtherCatCurrentPoint(SlaveDeviceGuid, deviceName, infoDown.order, infoUp.slot);
                        }
                    }
                }
            }
            if (frameType == InterfaceType.IT_NULL)
            {
                CpuLocationInfo infoDown = GetCpuLocationInfo(TempPoint);
                CpuLocationInfo infoUp = GetCpuLocationInfo(MousePointToLocal(e.Location));
                // On the local bus, only modules in the EX location can be dragged, and only to
                // another EX slot.
                if (infoDown != null && infoDown.cpuEnum == ExtendLocationEnum.EX)
                {
                    if (infoUp == null || infoUp.cpuEnum != ExtendLocationEnum.EX)
                    {
                        return;
                    }
                    if (infoDown.slot == infoUp.slot)
                    {
                        return;
                    }
                    // -2 marks "no move made". It is replaced by the new slot only after the swap
                    // or move finishes.
                    int currentSolt = -2;
                    IMetaObject localBusMeta = null;
                    try
                    {
                        if (!SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _LoaclBusAccess))
                        {
                            return;
                        }
                        // As in the EtherCAT branch, after this call finally always commits the
                        // local bus object, even on the early returns.
                        localBusMeta = SystemInstances.ObjectMgr.GetObjectToModify(_projecthandle, _LoaclBusAccess);
                        LoaclBusAccess LoaclBusAccess = localBusMeta.Object as LoaclBusAccess;
                        if (LoaclBusAccess == null)
                        {
                            return;
                        }
                        ModuleConfigType moduleConfigType = LoaclBusAccess.GetModuleConfigType(infoDown.cpuEnum);
                        if (moduleConfigType == null)
                        {
                            return;
                        }
                        ModuleConfig cfg = moduleConfigType.moduleCfg.Find(x => x.slotNum == infoDown.slot);
                        if (cfg == null)
                        {
                            return;
                        }
                        ModuleConfig moduleTemp = moduleConfigType.moduleCfg.Find(x => x.slotNum == infoUp.slot);
                        // Revoke data is recorded before any slot numbers change.
                        AddCPURevokeDatas(LoaclBusAccess, true);
                        if (moduleTemp == null)
                        {
                            // Same empty-slot move and occupied-slot swap as in the EtherCAT
                            // branch, applied to this module type's list.
                            cfg.slotNum = infoUp.slot;
                            moduleConfigType.Sort();
                            int index = moduleConfigType.moduleCfg.FindIndex(x => x.slotNum == cfg.slotNum);
                            CommonClass.MoveObject(cfg.guid, index);
                        }
                        else
                        {
                            cfg.slotNum = infoUp.slot;
                            moduleTemp.slotNum = infoDown.slot;
                            moduleConfigType.Sort();
                            var project = SystemInstances.Engine.Projects.PrimaryProject;
                            IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, cfg.guid);
                            IMetaObject metaObjectTemp = SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, moduleTemp.guid);
                            int indexA = metaObject.Index;
                            int indexB = metaObjectTemp.Index;
                            CommonClass.MoveObject(cfg.guid, indexB);
                            CommonClass.MoveObject(moduleTemp.guid, indexA);
                        }
                        currentSolt = cfg.slotNum;
                    }
                    catch (Exception ex1)
                    {

                    }
                    finally
                    {
                        if (localBusMeta != null)
                        {
                            SystemInstances.ObjectMgr.SetObject(localBusMeta, true, null);
                        }
                        if (currentSolt != -2)
                        {
                            // TempPoint is moved to the module's new slot point, so it now marks
                            // the moved module.
                            TempPoint = GetCPUCurrentPoint(infoDown.cpuEnum, currentSolt);
                        }
                    }
                }
            }
            // Runs on every path that did not return early: the output view, panel and toolbar are
            // refreshed for the current bus type.
            UpdateOutputForm(true);
            panel1.Refresh();
            DealToolEnable();
        }

        private void toolStripComboBox1_DropDownClosed(object sender, EventArgs e)
        {
            toolStrip1.Focus();
        }

        private void tsbSelect_DropDownClosed(object sender, EventArgs e)
        {
            toolStrip1.Focus();
        }

        /// <summary>
        /// 选择硬字节网的端口
        /// </summary>
        ///  <param name="sender"></param>
        /// <param name="e"></param>
        private void tsbSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo data is matched by its display text. If nothing matches, frameType and
            // ComPort keep their previous values.
            ComboBoxData temp = comboBoxDatas.Find(x => x.ComboBoxName == tsbSelect.SelectedItem.ToString());
            if (temp != null)
            {
                frameType = temp.type;
                ComPort = temp.port;
            }
            if (_devTreeWnd != null)
            {
                // CAN and the local bus load the IO module list into the tree; EtherCAT loads the
                // EtherCAT module list. The refresh steps below run only when the tree view was
                // found.
                if(frameType == InterfaceType.IT_CAN)
                {
                    _devTreeWnd.Init(ModuleType.IO_MODULE);
                }
                else if(frameType == InterfaceType.IT_NULL)
                {
                    _devTreeWnd.Init(ModuleType.IO_MODULE);
                }
                else if(frameType == InterfaceType.IT_ETHERCAT)
                {
                    _devTreeWnd.Init(ModuleType.ETHERCAT_MODULE);
                }

                panel1.Refresh();
                ReFreshScroll();
                DealToolEnable();
                // Clearing IsDoUpEvent stops the next mouse-up from being treated as the end of a
                // drag.
                IsDoUpEvent = false;
                panel1.Focus();
            }
        }

        /// <summary>
        /// 缩放比例
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripComboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The float divisor keeps fractions: 150 gives 1.5 and 75 gives 0.75. Non-numeric
                // text throws and returns with Zoom unchanged.
                int percent = Convert.ToInt32(toolStripComboBox1.SelectedItem);
                Zoom = percent / 100f;
            }
            catch
            {
                return;
            }
            panel1.Refresh();
            DealToolEnable();
            ReFreshScroll();
            IsDoUpEvent = false;
            panel1.Focus();

        }

        #endregion

        /// <summary>
        /// 定位并选中模块
        /// </summary>
        /// <param name="guid">要选择的模块的GUID（这个GUID在下拉树中的GUID）</param>

        public void SetSelect(Guid guid)
        {
            // A guid that is not in this editor's project is ignored. Otherwise the panel point is
            // set first, then the selection is synchronised across the views.
            if (!SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, guid))
            {
                return;
            }
            SetCurrentPoint(guid);
            CommonClass.DeviceSelectedSync(guid);
        }
        /// <summary>
        /// 更新输出窗口
        /// </summary>
        public void UpdateOutputForm()
        {
            ISVNode[] nodes = SystemInstances.Engine.Projects.PrimaryProject.SelectedSVNodes;
            // Works only with exactly one selected node, and only when that node matches a local
            // bus module according to GetEqualModeuleGuid.
            if (nodes == null || nodes.Length != 1)
            {
                return;
            }
            Guid currentSelect = nodes[0].GetObjectToRead().ObjectGuid;
            LoaclBusAccess LoaclBusAccess = GetLoaclBusAccessToRead();
            if (LoaclBusAccess == null)
            {
                return;
            }
            if (LoaclBusAccess.GetEqualModeuleGuid(currentSelect) == null)
            {
                return;
            }
            // Rows are keyed by module guid and built from the ED, BD and EX lists, in that order.
            // Each row holds slot, object name and description. Modules whose objects no longer
            // exist are skipped. A guid appearing twice would make Dictionary.Add throw.
            Dictionary<Guid, string[]> ExtendRows = new Dictionary<Guid, string[]>();
            foreach (ModuleConfig v in LoaclBusAccess.GetModuleConfigType(ExtendLocationEnum.ED).moduleCfg)
            {
                if (SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, v.guid))
                {
                    ExtendRows.Add(v.guid, new string[] { v.slotNum.ToString(), SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, v.guid).Name, v.Description });
                }
            }
            foreach (ModuleConfig v in LoaclBusAccess.GetModuleConfigType(ExtendLocationEnum.BD).moduleCfg)
            {
                if (SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, v.guid))
                {
                    ExtendRows.Add(v.guid, new string[] { v.slotNum.ToString(), SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, v.guid).Name, v.Description });
                }
            }
            foreach (ModuleConfig v in LoaclBusAccess.GetModuleConfigType(ExtendLocationEnum.EX).moduleCfg)
            {
                if (SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, v.guid))
                {
                    ExtendRows.Add(v.guid, new string[] { v.slotNum.ToString(), SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, v.guid).Name, v.Description });
                }
            }
            _outputWnd.AddRow(ExtendRows, currentSelect);
        }
        /// <summary>
        /// Selects the info display for the current bus type. Any other frameType shows nothing.
        /// </summary>
        public void UpdateOutputForm(bool isDeviceSelectedSync)
        {
            if (frameType == InterfaceType.IT_NULL)
            {
                ShowCpuInfo(isDeviceSelectedSync);
            }
            if (frameType == InterfaceType.IT_CAN)
            {
                ShowCanInfo(isDeviceSelectedSync);
            }
            if (frameType == InterfaceType.IT_ETHERCAT)
            {
                ShowEtherCatInfo(isDeviceSelectedSync);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // When _bNeedDispose is false, this returns before base.Dispose, so neither the
            // components nor the form itself are disposed.
            if (!_bNeedDispose)
                return;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
