/*
 * Implements the editing commands of the hardware configuration editor: moving the selection to
 * the next module, plain wheel scrolling and Ctrl+wheel zoom, refreshing configurations, deleting
 * modules, and taking snapshots for undo. The layout is chosen by frameType: IT_ETHERCAT works on
 * the ComDevice of the NetworkConfigAccess object that matches the current ComPort, while IT_NULL
 * works on the CPU module groups of the LoaclBusAccess object. The selection is the shared
 * TempPoint, a drawing-space point that is matched against rectangles from the layout helpers, and
 * most commands end by refreshing panel1 and the tool-button state. Edits take a project object
 * with GetObjectToModify and hand it back with SetObject in finally blocks; before a deletion, a
 * deep copy goes onto a bounded revoke list and the matching redo list is cleared.
 */
using _3S.CoDeSys.Core.Engine;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Online;
using static _3S.CoDeSys.Core.SystemInstances;
using _3S.CoDeSys.Core.Views;
using DeviceConfigurationEditor.Controller;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SyviNia;

namespace DeviceConfigurationEditor.UI
{
    public partial class HardWareConfigForm : Form, IEditorView
    {
        /// <summary>
        /// Moves TempPoint to the next module to the right. The early returns leave the selection
        /// as it is and skip the refresh at the end; any path that reaches the end redraws the
        /// panel and updates the output window and the tool buttons.
        /// </summary>
        private void MoveRight()
        {
            #region 以太网模块
            if (frameType == InterfaceType.IT_ETHERCAT)
            {
                if (!ObjectMgr.ExistsObject(_projecthandle, _netWorkConfigAccess))
                {
                    return;
                }

                NetworkConfigAccess network = ObjectMgr.GetObjectToRead(_projecthandle, _netWorkConfigAccess).Object as NetworkConfigAccess;
                if (network == null || network.comDevs == null)
                {
                    return;
                }
                #region PLC浏览器
                // When the PLC itself is selected, nothing moves and nothing is redrawn.
                if (PlcDevRect.Contains(TempPoint))
                {
                    return;
                }
                #endregion
                ComDevice com = network.comDevs.Find((x => x.comType == frameType && x.comPort == ComPort));
                if (com == null)
                {
                    return;
                }

                // Only the first communication mode is read. A slave's index i sets its row, so
                // the rows here must follow the same spacing the drawing code uses.
                for (int i = 0; i < com.comModes[0].slaveDevices.Count; i++)
                {
                    SlaveDevive slave = com.comModes[0].slaveDevices[i];
                    Size slaveSize = GetSlaveBmpSize(slave.salveDeviveName);
                    // Rows start 30 below the PLC and are 130 apart, so slave 0 sits at
                    // PlcDevRect.Bottom + 30 and slave 2 at Bottom + 290.
                    Rectangle slaveRect = new Rectangle(new Point(PlcDevRect.X, PlcDevRect.Bottom + 30 + i * 130), slaveSize);
                    var moduleLocations = GetModuleLocations(slave.guid, slave.salveDeviveName, i);
                    #region 从站浏览器
                    // A selected slave header moves the selection to moduleConfig[0], which is the
                    // first module in list order and not necessarily the lowest slot. A slave with
                    // no modules or that is not an EtherCAT module keeps the selection and
                    // returns.
                    if (slaveRect.Contains(TempPoint))
                    {
                        if (!slave.isEtherCatModule || slave.moduleConfig.Count == 0)
                        {
                            return;
                        }
                        TempPoint = moduleLocations.Find(x => x.slotNum == slave.moduleConfig[0].slotNum).rect.Location;
                        break;
                    }
                    #endregion
                    if (!slave.isEtherCatModule)
                    {
                        continue;
                    }
                    // For every other slave, this finds the module rectangle that holds the
                    // selection; slaves whose rectangles do not contain it are passed over.
                    ModuleLocation location = moduleLocations.Find(x => x.rect.Contains(TempPoint));
                    if (location == null)//不包含在模块内
                    {
                        continue;
                    }
                    int index = slave.moduleConfig.FindIndex(x => x.slotNum == location.slotNum);
                    if (index == -1)
                    {
                        continue;
                    }
                    // When the selected module is the slave's last list entry, there is no next
                    // module, so the loop goes on to the following slaves.
                    if (index + 1 >= slave.moduleConfig.Count)
                    {
                        continue;
                    }

                    // "Next" means the next entry in moduleConfig, not the next slot number, so
                    // moving right depends on the list order (ModuleSort renumbers slots, but it
                    // does not reorder the list).
                    TempPoint = moduleLocations.Find(x => x.slotNum == slave.moduleConfig[index + 1].slotNum).rect.Location;
                    break;
                }
            }
            #endregion
            #region 本地扩展
            // In local-bus layout, the cells are laid out from the origin Xloction/Yloction, and
            // each cell carries a module type and a slot.
            if (frameType == InterfaceType.IT_NULL)
            {
                var localBus = GetLoaclBusAccessToRead();
                if (localBus == null)
                {
                    return;
                }
                List<ModuleLocation> locations = GetCpuModuleLocations(Xloction, Yloction);
                var current = locations.Find(x => x.rect.Contains(TempPoint));
                if (current == null)
                {
                    return;
                }
                // The module type of the selected cell picks the CPU group whose moduleCfg is
                // searched; if no group matches, nothing moves.
                var cpu = localBus.GetModuleConfigType(current.moduleType);
                if (cpu == null)
                {
                    return;
                }
                // Only an occupied slot can be moved from. The scan then starts at the first cell
                // after it that contains TempPoint.
                var curIndex = cpu.moduleCfg.FindIndex(x => x.slotNum == current.slotNum);
                if (curIndex != -1)
                {
                    var curllIndex = locations.FindIndex(x => x.rect.Contains(TempPoint));
                    // Empty cells are skipped: if cell 3 is selected, cell 4 is empty and cell 5
                    // is occupied, the selection lands on cell 5. From the last occupied cell it
                    // stays where it is.
                    for (int index = curllIndex + 1; index < locations.Count; index++)
                    {
                        var configType =  localBus.GetModuleConfigType(locations[index].moduleType);
                        if (configType == null)
                        {
                            continue;
                        }
                        var slot = configType.moduleCfg.Find(x => x.slotNum == locations[index].slotNum);
                        if (slot == null)
                        {
                            continue;
                        }
                        TempPoint = locations[index].rect.Location;
                        break;
                    }
                }

            }
            #endregion
            UpdateOutputForm(true);
            panel1.Refresh();
            DealToolEnable();
        }

        /// <summary>
        /// Without Ctrl, the wheel scrolls and the drawing origin is re-anchored. With Ctrl, the
        /// view zooms and the scroll bars are then moved to fit the new scale.
        /// </summary>
        private void panel1_MouseWheel(object sender, MouseEventArgs e)
        {
            if (frameType==InterfaceType.IT_NULL)
            {
                if ((Control.ModifierKeys & Keys.Control) != Keys.Control)
                {

                    // Plain scrolling keeps the selection's offset from the drawing origin and
                    // re-anchors the origin to the new scroll position, unzoomed. AutoScrollPosition
                    // reads negative when scrolled, so with TempPoint.X 150 and Xloction 10, scrolling
                    // to -40 at zoom 1 gives Xloction -30 and TempPoint.X 110.
                    int movex = TempPoint.X - Xloction;
                    int movey = TempPoint.Y - Yloction;
                    Yloction = 10 + (int)(panel1.AutoScrollPosition.Y / Zoom);
                    Xloction = 10 + (int)(panel1.AutoScrollPosition.X / Zoom);
                    TempPoint = new Point(movex + Xloction, movey + Yloction);
                }
                else
                {
                    // A positive Delta (the wheel turned away from the user) enlarges. The scroll
                    // position is then set to the origin's offset from 10 times Zoom, the inverse
                    // of the plain-scroll mapping: Xloction -30 at Zoom 2 sets X to 80. The setter
                    // takes positive offsets even though AutoScrollPosition reads back negative.
                    if (e.Delta > 0)
                    {
                        Enlarge();
                    }
                    else
                    {
                        Narrow();
                    }
                    //重新定位滚动条
                    panel1.AutoScrollPosition = new Point((int)((10 - Xloction) * Zoom), (int)((10 - Yloction) * Zoom));
                }
            }
            // EtherCAT and CAN layouts anchor on PlcDevRect instead; firstpoint is its unscrolled
            // position.
            if ( frameType== InterfaceType.IT_ETHERCAT||frameType==InterfaceType.IT_CAN)
            {
                if ((Control.ModifierKeys & Keys.Control) != Keys.Control)
                {
                    // As in the local-bus case, the selection keeps its offset from the anchor
                    // while the anchor follows the scroll position divided by Zoom.
                    int movex = TempPoint.X - PlcDevRect.X;
                    int movey = TempPoint.Y - PlcDevRect.Y;
                    PlcDevRect.Y = firstpoint.Y + (int)(panel1.AutoScrollPosition.Y / Zoom);
                    PlcDevRect.X = firstpoint.X + (int)(panel1.AutoScrollPosition.X / Zoom);
                    TempPoint = new Point(movex + PlcDevRect.X, movey + PlcDevRect.Y);

                }

                else
                {
                    // After zooming, the scroll bars are placed at (firstpoint - PlcDevRect) *
                    // Zoom, so a PLC that has moved 40 units from firstpoint at Zoom 1.5 scrolls
                    // to 60.
                    if (e.Delta > 0)
                    {
                        Enlarge();
                    }
                    else
                    {
                        Narrow();
                    }
                    //重新定位滚动条
                    panel1.AutoScrollPosition = new Point((int)((firstpoint.X - PlcDevRect.X) * Zoom), (int)((firstpoint.Y - PlcDevRect.Y) * Zoom));
                }

            }

        }

      

        /// <summary>
        /// The toolbar Copy and Paste buttons simply call the shared Copy and Paste commands.
        /// </summary>
        private void tsbCopy_Click(object sender, EventArgs e)
        {
            Copy();
        }

        private void tsbPaste_Click(object sender, EventArgs e)
        {
            Paste();
        }

        /// <summary>
        /// Refreshes both stored configurations, but only offline. Each object has its own try
        /// block, so a failure in the network object does not stop the local-bus refresh.
        /// Exceptions are swallowed, and the finally block still hands back any object it took for
        /// modification.
        /// </summary>
        private void tsbUpdate_Click(object sender, EventArgs e)
        {
            if (CommFunClass.IsOnlineMode())
            {
                return;
            }
            IMetaObject networkMeta = null;
            try
            {
                if (ObjectMgr.ExistsObject(_projecthandle, _netWorkConfigAccess))
                {
                    networkMeta = ObjectMgr.GetObjectToModify(_projecthandle, _netWorkConfigAccess);
                    NetworkConfigAccess network = networkMeta.Object as NetworkConfigAccess;
                    if (network != null && network.comDevs != null)
                    {
                        network.UpdateNetworkConfigAccess();
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (networkMeta != null)
                {
                    // SetObject runs whenever GetObjectToModify has returned, including after an
                    // exception in UpdateNetworkConfigAccess.
                    ObjectMgr.SetObject(networkMeta, true);
                }
            }
            IMetaObject metaobject = null;
            try
            {
                if (ObjectMgr.ExistsObject(_projecthandle, _LoaclBusAccess))
                {
                    metaobject = ObjectMgr.GetObjectToModify(_projecthandle, _LoaclBusAccess);
                    DeviceConfigurationEditor.HardworkConfigObject.LoaclBusAccess local = metaobject.Object as DeviceConfigurationEditor.HardworkConfigObject.LoaclBusAccess;
                    if (local != null)
                    {
                        local.UpdateCPU();
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (metaobject != null)
                {
                    ObjectMgr.SetObject(metaobject, true);
                }
            }

            // The device tree lists IO modules for CAN and local-bus layouts and EtherCAT modules
            // for EtherCAT; for any other frame type it is not reinitialised.
            if (frameType == InterfaceType.IT_CAN)
            {
                _devTreeWnd.Init(ModuleType.IO_MODULE);
            }
            else if (frameType == InterfaceType.IT_NULL)
            {
                _devTreeWnd.Init(ModuleType.IO_MODULE);
            }
            else if (frameType == InterfaceType.IT_ETHERCAT)
            {
                _devTreeWnd.Init(ModuleType.ETHERCAT_MODULE);
            }
            panel1.Refresh();
            DealToolEnable();
        }


        /// <summary>
        /// 对cpu的模块槽位进行排序
        /// </summary>
        /// <param name="moduleConfig"></param>
        private void ModuleSort(List<DeviceConfigurationEditor.HardworkConfigObject.ModuleConfig> moduleConfig)
        {
            // Renumbers the slots to 1..n while keeping their relative order: slots {3, 7, 5}
            // become 3→1, 5→2 and 7→3. With distinct positive slots, a new number never exceeds
            // the old one, so a renamed entry cannot be found again by a later search.
            List<int> nums = new List<int>();
            moduleConfig.ForEach(x => nums.Add(x.slotNum));
            nums.Sort();
            for (int index = 0; index < nums.Count; index++)
            {
                var temp = moduleConfig.Find(x => x.slotNum == nums[index]);
                if (temp != null)
                {
                    temp.slotNum = index + 1;
                }

            }

        }




        /// <summary>
        /// Deletes the selected module, offline only, from either the EtherCAT layout or the
        /// local-bus layout. Both branches take a revoke snapshot before removing anything.
        /// </summary>
        private void Delete()
        {
            if (CommFunClass.IsOnlineMode())
            {
                return;
            }
            #region 以太网模块
            if (frameType == InterfaceType.IT_ETHERCAT)
            {

                // The PLC cannot be deleted. Both a missing location and the PLC return before any
                // object is taken for modification.
                LocationInfo point = GetPointLocationInfo(TempPoint, false);
                if (point == null || point.frameEnum == FrameLocationEnum.PLC)
                {
                    return;
                }
                IMetaObject networkMeta = null;
                if (!ObjectMgr.ExistsObject(_projecthandle, _netWorkConfigAccess))
                {
                    return;
                }

                networkMeta = ObjectMgr.GetObjectToModify(_projecthandle, _netWorkConfigAccess);
                NetworkConfigAccess network = networkMeta.Object as NetworkConfigAccess;
                // Once the object has been taken for modification, each early exit returns it with
                // SetObject.
                if (network == null || network.comDevs == null)
                {
                    ObjectMgr.SetObject(networkMeta, true);
                    return;
                }
                ComDevice com = network.comDevs.Find((x => x.comType == frameType && x.comPort == ComPort));
                if (com == null || !com.IsEnable())
                {
                    ObjectMgr.SetObject(networkMeta, true);
                    return;
                }
                try
                {
                    int index = 0;
                    foreach (SlaveDevive slaveDevive in com.comModes[0].slaveDevices)
                    {
                        // The slave is matched by its position against point.order. Only
                        // EtherCAT-module slaves can hold a deletable module, and it is found by
                        // slot number.
                        if (point.frameEnum == FrameLocationEnum.IO && (index == point.order && slaveDevive.isEtherCatModule))
                        {
                            DeviceConfigurationEditor.HardworkConfigObject.ModuleConfig config = slaveDevive.moduleConfig.Find(x => x.slotNum == point.slot);
                            if (config != null)
                            {
                                // The snapshot is pushed before the removal, so revoking restores
                                // the module. The module's project object is deleted first, and
                                // then its configuration entry.
                                AddRevokeDatas(com, true);
                                CommonClass.DelectObject(config.guid);
                                slaveDevive.moduleConfig.Remove(config);
                            }

                        }
                        index += 1;
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (networkMeta != null)
                    {
                        ObjectMgr.SetObject(networkMeta, true);
                    }
                }
                // Reselects within the same slave by its order after the object has been handed
                // back.
                SetCurrentPoint(point.order);

            }

      
            #endregion
            #region 本地扩展
            if (frameType == InterfaceType.IT_NULL)
            {

                // For the local bus, the location gives the CPU group and the slot to remove.
                CpuLocationInfo point = GetCpuLocationInfo(TempPoint);
                if (point == null)
                {
                    return;
                }

                IMetaObject metaobject = null;
                if (!ObjectMgr.ExistsObject(_projecthandle, _LoaclBusAccess))
                {
                    return;
                }

               metaobject = ObjectMgr.GetObjectToModify(_projecthandle, _LoaclBusAccess);
                DeviceConfigurationEditor.HardworkConfigObject.LoaclBusAccess access = metaobject.Object as DeviceConfigurationEditor.HardworkConfigObject.LoaclBusAccess;
                if (access == null)
                {
                    return;
                }

                try
                {
                    var cpu = access.GetModuleConfigType(point.cpuEnum);
                    if (cpu == null)
                    {
                        return;
                    }
                    var mod = cpu.moduleCfg.Find(x => x.slotNum == point.slot);
                    if (mod == null)
                    {
                        return;
                    }

                
                    // A separate CPU snapshot list is used, and it clears the CPU redo history.
                    AddCPURevokeDatas(access, true);
                    CommonClass.DelectObject(mod.guid);
                    cpu.moduleCfg.Remove(mod);
                    // When a group loses its last module, the group's own project object is
                    // deleted too, and its guid is reset to Guid.Empty.
                    if (cpu.moduleCfg.Count == 0)
                    {
                        CommonClass.DelectObject(cpu.guid);
                        cpu.guid = Guid.Empty;
                    }
                    RemoveCPUComDevice(cpu);

                }
                catch (Exception)
                {
                }
                finally
                {
                     

                    if (metaobject != null)
                    {
                        ObjectMgr.SetObject(metaobject, true);

                    }

                    // The cleanup runs in finally, so it also follows the early returns inside the
                    // try. It scans the cells from the end and selects the last one that is still
                    // occupied.
                    var locations = GetCpuModuleLocations(Xloction, Yloction);
                    for (int index = locations.Count - 1; index >= 0; index--)
                    {
                       if(access.GetModuleConfigType(locations[index].moduleType).moduleCfg.Find(x => x.slotNum == locations[index].slotNum)!=null)
                        {
                            TempPoint = locations[index].rect.Location;
                            break;
                        }
                    }
                    // Dependent views are refreshed: the network device tree and every open
                    // NetWorkConfigForm.
                    if (_netWorkConfigDeviceTree != null)
                    {
                        _netWorkConfigDeviceTree.InitTreeView();
                    }
                    

                    foreach (IEditorView view in Engine.Frame.GetEditorViews())
                    {
                        if (typeof(NetWorkConfigForm) == view.GetType())
                        {
                            (view as NetWorkConfigForm).UpdateEnableView(true);
                        }
                    }

                }




            }
            #endregion
            // After a deletion the layout may have shrunk, so the scroll extents are refreshed
            // along with the redraw.
            UpdateOutputForm(true);
            panel1.Refresh();
            DealToolEnable();
            ReFreshScroll();
        }


        private void tsbDelete_Click(object sender, EventArgs e)
        {
            // Delete repeats this online check itself, so callers that bypass the button are
            // covered.
            if (CommFunClass.IsOnlineMode())
            {
                return;
            }
            Delete();
        }


        /// <summary>
        /// Builds a deep copy of the first communication mode, with new slave and module objects
        /// that keep the same guids, so that later edits to the live configuration leave the
        /// snapshot unchanged. For each module whose project object exists, its current name is
        /// recorded in names; the first recorded name for a guid is kept.
        /// </summary>
        private ComDevice CopyComDevice(ComDevice com)
        {
            CommunicateMode mode = new CommunicateMode();
            mode.slaveDevices = new List<SlaveDevive>();
            foreach (SlaveDevive slave in com.comModes[0].slaveDevices)
            {
                List<DeviceConfigurationEditor.HardworkConfigObject.ModuleConfig> modules = new List<DeviceConfigurationEditor.HardworkConfigObject.ModuleConfig>();
                foreach (DeviceConfigurationEditor.HardworkConfigObject.ModuleConfig module in slave.moduleConfig)
                {

                    var mod = new DeviceConfigurationEditor.HardworkConfigObject.ModuleConfig(module.slotNum, module.moduleName, module.guid, module.type, module.id, module.version, module.Description);
                    modules.Add(mod);
                    if (ObjectMgr.ExistsObject(ProjectHandle, mod.guid) && !names.ContainsKey(mod.guid))
                    {
                        names.Add(mod.guid, ObjectMgr.GetMetaObjectStub(ProjectHandle, mod.guid).Name);
                    }
                }
                mode.slaveDevices.Add(new SlaveDevive(slave.salveDeviveName, slave.type, slave.id, slave.version, slave.guid, slave.Description, slave.isSelect, slave.isEtherCatModule, modules));
            }
            List<CommunicateMode> modes = new List<CommunicateMode>();
            modes.Add(mode);
            // order is not a constructor parameter, so it is copied separately.
            return new ComDevice(com.comType, com.comName, modes, com.comPort) { order = com.order };
        }

        /// <summary>
        /// Copies the BD, ED and EX module lists of the source into a new LoaclBusAccess. They are
        /// copied the same way CopyComDevice copies modules, and the names of existing module
        /// objects are recorded in names. Every other field is left as the constructor sets it.
        /// </summary>
        private DeviceConfigurationEditor.HardworkConfigObject.LoaclBusAccess CopyLoaclBusAccess(DeviceConfigurationEditor.HardworkConfigObject.LoaclBusAccess source)
        {
           var loacl = new DeviceConfigurationEditor.HardworkConfigObject.LoaclBusAccess();
           
                List<DeviceConfigurationEditor.HardworkConfigObject.ModuleConfig> bdModules = new List<DeviceConfigurationEditor.HardworkConfigObject.ModuleConfig>();
                foreach (DeviceConfigurationEditor.HardworkConfigObject.ModuleConfig module in source.BDCfgs.moduleCfg)
                {

                    var mod = new DeviceConfigurationEditor.HardworkConfigObject.ModuleConfig(module.slotNum, module.moduleName, module.guid, module.type, module.id, module.version, module.Description);
                    bdModules.Add(mod);
                    if (ObjectMgr.ExistsObject(ProjectHandle, mod.guid) && !names.ContainsKey(mod.guid))
                    {
                        names.Add(mod.guid, ObjectMgr.GetMetaObjectStub(ProjectHandle, mod.guid).Name);
                    }
                }
                loacl.BDCfgs.moduleCfg = bdModules;

            List<DeviceConfigurationEditor.HardworkConfigObject.ModuleConfig> edModules = new List<DeviceConfigurationEditor.HardworkConfigObject.ModuleConfig>();
            foreach (DeviceConfigurationEditor.HardworkConfigObject.ModuleConfig module in source.EDCfgs.moduleCfg)
            {

                var mod = new DeviceConfigurationEditor.HardworkConfigObject.ModuleConfig(module.slotNum, module.moduleName, module.guid, module.type, module.id, module.version, module.Description);
                edModules.Add(mod);
                if (ObjectMgr.ExistsObject(ProjectHandle, mod.guid) && !names.ContainsKey(mod.guid))
                {
                    names.Add(mod.guid, ObjectMgr.GetMetaObjectStub(ProjectHandle, mod.guid).Name);
                }
            }
            loacl.EDCfgs.moduleCfg = edModules;

            List<DeviceConfigurationEditor.HardworkConfigObject.ModuleConfig> exModules = new List<DeviceConfigurationEditor.HardworkConfigObject.ModuleConfig>();
            foreach (DeviceConfigurationEditor.HardworkConfigObject.ModuleConfig module in source.EXCfgs.moduleCfg)
            {

                var mod = new DeviceConfigurationEditor.HardworkConfigObject.ModuleConfig(module.slotNum, module.moduleName, module.guid, module.type, module.id, module.version, module.Description);
                exModules.Add(mod);
                if (ObjectMgr.ExistsObject(ProjectHandle, mod.guid) && !names.ContainsKey(mod.guid))
                {
                    names.Add(mod.guid, ObjectMgr.GetMetaObjectStub(ProjectHandle, mod.guid).Name);
                }
            }
            loacl.EXCfgs.moduleCfg = exModules;
            return loacl;
        }



        /// <summary>
        /// Pushes an undo snapshot of the EtherCAT device. A new edit clears the redo history, and
        /// the list is capped at 20: with 20 entries, the oldest is dropped before the add, so the
        /// count stays at 20.
        /// </summary>
        private void AddRevokeDatas(ComDevice com, bool isClearRedoDatas)
        {
            if (com == null)
            {
                return;
            }
            if (isClearRedoDatas)
            {
                RedoDatas.Clear();
            }
            if (RevokeDatas.Count >= 20)
            {
                RevokeDatas.RemoveAt(0);
            }
            RevokeDatas.Add(CopyComDevice(com));

        }
        /// <summary>
        /// Does the same for the local bus, using separate CPU revoke and redo lists, so the two
        /// layouts keep independent histories.
        /// </summary>
        private void AddCPURevokeDatas(DeviceConfigurationEditor.HardworkConfigObject.LoaclBusAccess loacl, bool isClearRedoDatas)
        {
            if (loacl == null)
            {
                return;
            }
            if (isClearRedoDatas)
            {
                CPURedoDatas.Clear();
            }
            if (CPURevokeDatas.Count >= 20)
            {
                CPURevokeDatas.RemoveAt(0);
            }
            CPURevokeDatas.Add(CopyLoaclBusAccess(loacl));

        }



        /// <summary>
        /// The toolbar Revoke button calls the shared Revoke command.
        /// </summary>
        private void tsbRevoke_Click(object sender, EventArgs e)
        {
            Revoke();
        }

        
    }
}
