/*
 * Undo (Revoke) and redo (Redo) for this editor, working from stacks of whole-configuration
 * copies: an EtherCAT frame uses RevokeDatas and RedoDatas of ComDevice copies, and the CPU local
 * bus (frame type IT_NULL) uses CPURevokeDatas and CPURedoDatas of LoaclBusAccess copies. Each
 * step peeks the newest copy on one stack and pushes a copy of the live configuration onto the
 * opposite stack. It then edits the live project toward the peeked copy by one change: add one
 * missing module, delete one extra module, or copy slot numbers and reorder. Modules are paired by
 * name, with live names read through the object manager and copied ones through the names map. The
 * edited object is written back with SetObject in a finally block, and the panel, tool states and
 * scrollbars are refreshed afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using _3S.CoDeSys.Core.Commands;
using _3S.CoDeSys.Core.Engine;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Online;
using _3S.CoDeSys.Core.Views;
using DeviceConfigurationEditor.Controller;
using DeviceConfigurationEditor.HardworkConfigObject;
using _3S.CoDeSys.Core;
using System.Runtime.Remoting.Lifetime;

using SyviNia;

namespace DeviceConfigurationEditor.UI
{
    public partial class HardWareConfigForm : Form, IEditorView
    {
        /// <summary>
        /// Undoes one step. The EtherCAT and CPU branches are separate checks on frameType, and any
        /// other frame type only repaints. A return inside either branch leaves the whole method,
        /// so the repaint, DealToolEnable and ReFreshScroll at the end are skipped in those cases.
        /// </summary>
        public void Revoke()
        {
            // In online mode neither stack is touched and nothing is repainted.
            if (CommFunClass.IsOnlineMode()) return;
            if (frameType == InterfaceType.IT_ETHERCAT)
            {
                // An empty undo stack ends the call without a repaint.
                if (RevokeDatas.Count == 0)
                {
                    return;
                }
                // Peeked with Last(), not popped: the copy is removed at the end of the loop only
                // once a slave has actually been changed, so if no slave changes it stays on top
                // for the next call.
                ComDevice modifyComDevice = RevokeDatas.Last();
                if (modifyComDevice == null)
                {
                    return;
                }
                IMetaObject metaConnector = null;
                try
                {
                    // If the network configuration object is gone, the method returns before
                    // metaConnector is set, so finally has nothing to write back.
                    if (!SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _netWorkConfigAccess))
                    {
                        return;
                    }

                    // The object is opened for modification here and handed back with SetObject in
                    // finally; every exit after this point, including an exception swallowed by
                    // the empty catch, passes through that write-back.
                    metaConnector = SystemInstances.ObjectMgr.GetObjectToModify(_projecthandle, _netWorkConfigAccess);

                    NetworkConfigAccess networkConfigAccess = metaConnector.Object as NetworkConfigAccess;
                    if (networkConfigAccess == null || networkConfigAccess.comDevs == null) return;

                    // The live device is the one matching this form's frame type and ComPort; the
                    // undo copy is compared against it slave by slave.
                    ComDevice liveComDevice = networkConfigAccess.comDevs.Find(x => x.comType == frameType && x.comPort == ComPort);
                    if (liveComDevice == null) return;

                    // Only the first mode's slave list is walked, and only slaves flagged as
                    // EtherCAT modules are considered; each is paired with the copied slave of the
                    // same guid.
                    foreach (var slave in liveComDevice.comModes[0].slaveDevices)
                    {
                        if (slave.isEtherCatModule)
                        {
                            SlaveDevive slaveDevive = modifyComDevice.comModes[0].slaveDevices.Find(x => x.guid == slave.guid);
                            if (slaveDevive != null)
                            {
                                // The live device is copied onto the redo stack before it is
                                // edited, so redo can return to this state; that copy is removed
                                // again on both paths below that leave the slave unchanged.
                                RedoDatas.Add(CopyComDevice(liveComDevice));
                                // Only differences of -1, 0 and +1 are acted on; any larger
                                // difference falls to the last branch and this slave is skipped.
                                int tempC = slave.moduleConfig.Count - slaveDevive.moduleConfig.Count;// 模块个数差值
                                if (tempC == -1)      //主站的模块比当前模块少
                                {
                                    // Live names come from the project object stubs while copied
                                    // names come from the names map, so the two sides are paired
                                    // by name. Example: live A, C against copy A, B, C finds B at
                                    // index 1, so B is recreated at index 1.
                                    List<string> namesTemp = new List<string>();
                                    slave.moduleConfig.ForEach(x =>
                                    {
                                        namesTemp.Add(SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, x.guid).Name);
                                    });
                                    //遍历从站的模块，添加不存在的模块
                                    int tempIndex = slaveDevive.moduleConfig.FindIndex(x => !namesTemp.Contains(names[x.guid]));
                                    // FindIndex gives -1 when every copied module name is already
                                    // live; nothing is added, but the step is still consumed
                                    // below.
                                    if(tempIndex != -1)
                                    {
                                        // The new entry keeps the copied module's fields, but its
                                        // guid is replaced by the one CreateDeviceObject returns
                                        // for the object it creates under the slave, with the
                                        // recorded name and at the same index.
                                        ModuleConfig moduleConfig = slaveDevive.moduleConfig[tempIndex];
                                        //修改对象
                                        ModuleConfig tempmoduleConfig = new ModuleConfig(moduleConfig.slotNum, moduleConfig.moduleName, moduleConfig.guid, moduleConfig.type, moduleConfig.id, moduleConfig.version, moduleConfig.Description);
                                        tempmoduleConfig.guid = CommonClass.CreateDeviceObject(slave.guid, moduleConfig.type, moduleConfig.id, moduleConfig.version, names[moduleConfig.guid], tempIndex);
                                        // Inserting at the same index keeps the list in the same
                                        // order as the position given to the created object.
                                        slave.moduleConfig.Insert(tempIndex, tempmoduleConfig);
                                    }
                                }
                                else if (tempC == 1)  //主站的模块比当前模块多
                                {
                                    //遍历主站的模块，删除从站中多余的模块
                                    List<string> namesTemp = new List<string>();
                                    // For +1 the roles swap: copied names come from the names map
                                    // and the first live module whose project name is missing from
                                    // them is removed. Example: live A, B, C against copy A, C
                                    // removes B.
                                    slaveDevive.moduleConfig.ForEach(x =>
                                    {
                                        namesTemp.Add(names[x.guid]);
                                    });
                                    ModuleConfig mo = slave.moduleConfig.Find(x => !namesTemp.Contains(SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, x.guid).Name));
                                    if (mo != null)
                                    {
                                        // The project object is deleted before its entry leaves
                                        // the live list; if no module is missing by name, neither
                                        // happens and the step is still consumed.
                                        CommonClass.DelectObject(mo.guid);
                                        slave.moduleConfig.Remove(mo);
                                    }
                                    
                                }
                                else if (tempC == 0) //一样
                                {
                                    // Same count: slot numbers are copied from the copied module
                                    // of the same name, and IsChanged records whether any slot
                                    // differed.
                                    bool IsChanged = false;
                                   
                                    foreach (var moduleConfig in slave.moduleConfig)
                                    {
                                        string nameTem = SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, moduleConfig.guid).Name;
                                        // A live module with no namesake in the copy keeps its
                                        // slot.
                                        ModuleConfig modulecon = slaveDevive.moduleConfig.Find(x => names[x.guid] == nameTem);
                                        if (modulecon != null)
                                        {
                                            if (moduleConfig.slotNum != modulecon.slotNum)
                                            {
                                                moduleConfig.slotNum = modulecon.slotNum;
                                                IsChanged = true;
                                            }
                                        }
                                    }
                                    // If every slot already matches, this slave is not the one
                                    // that changed: its redo copy is dropped and the loop moves on
                                    // to the next slave.
                                    if (!IsChanged)
                                    {
                                        RedoDatas.RemoveAt(RedoDatas.Count - 1);
                                        continue;
                                    }
                                    // After slave.Sort(), each module object is moved in the
                                    // project to its index in the list, so the project order
                                    // follows the list.
                                    slave.Sort();
                                    slave.moduleConfig.ForEach(x => CommonClass.MoveObject(x.guid, slave.moduleConfig.IndexOf(x)));
                                }
                                else
                                {
                                    // A count difference other than -1, 0 or +1 drops the redo
                                    // copy pushed above and skips this slave.
                                    RedoDatas.RemoveAt(RedoDatas.Count - 1);
                                    continue;
                                }
                                // The undo copy leaves its stack only here, after one slave has
                                // been handled.
                                RevokeDatas.RemoveAt(RevokeDatas.Count - 1);
                                break; //只处理一个从站
                            }
                        }
                    }

                }
                catch (Exception exception)
                {
                }
                finally
                {
                    // Writes the network configuration back; because the catch is empty, any
                    // changes made before an exception are written back as well.
                    if (metaConnector != null) SystemInstances.ObjectMgr.SetObject(metaConnector, true);
                 
                }
            }
            // CPU local bus branch: the undo copy and the live object are LoaclBusAccess instances
            // with separate BD, ED and EX module groups.
            if (frameType == InterfaceType.IT_NULL)
            {

                // An empty CPU undo stack returns before the repaint.
                if (CPURevokeDatas.Count == 0) return;

                // Peeked; removed only once a group has been found to differ.
                LoaclBusAccess modifyLocalBus = CPURevokeDatas.Last();
                if (modifyLocalBus == null) return;

                IMetaObject metaConnector = null;
                try
                {
                    // A missing local bus object returns while metaConnector is still null, so
                    // finally only refreshes the tree and views.
                    if (!SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _LoaclBusAccess)) return;

                    metaConnector = SystemInstances.ObjectMgr.GetObjectToModify(_projecthandle, _LoaclBusAccess);

                    LoaclBusAccess loaclBusAccess = metaConnector.Object as LoaclBusAccess;
                    if (loaclBusAccess == null) return;


                    // IO stands for no difference found. The three checks run in order and a later
                    // hit overwrites an earlier one, so only one group is handled per step; for
                    // example, BD and EX both differing gives EX.
                    ExtendLocationEnum type = ExtendLocationEnum.IO;
                    if (Dealdata(modifyLocalBus.BDCfgs, loaclBusAccess.BDCfgs))
                        type = ExtendLocationEnum.BD;
                    if (Dealdata(modifyLocalBus.EDCfgs, loaclBusAccess.EDCfgs))
                        type = ExtendLocationEnum.ED;
                    if (Dealdata(modifyLocalBus.EXCfgs, loaclBusAccess.EXCfgs))
                        type = ExtendLocationEnum.EX;
                    // When no group differs, the undo copy stays on its stack and nothing is
                    // pushed to redo.
                    if (type != ExtendLocationEnum.IO)
                    {
                        CPURedoDatas.Add(CopyLoaclBusAccess(loaclBusAccess));
                        // tl is the live group and modifyTl the copied group of the same kind.
                        ModuleConfigType tl = loaclBusAccess.GetModuleConfigType(type);

                        ModuleConfigType modifyTl = modifyLocalBus.GetModuleConfigType(type);
                        // Unlike the EtherCAT branch, any other difference leaves the group
                        // untouched yet still pops the undo copy below.
                        int tempC = tl.moduleCfg.Count - modifyTl.moduleCfg.Count;// 模块个数差值
                        if (tempC == -1)      //主站的模块比当前模块少
                        {

                            // Same pairing as in the EtherCAT case: live names from stubs, copied
                            // names from the names map; the first copied module missing from the
                            // live group is recreated.
                            List<string> namesTemp = new List<string>();
                            tl.moduleCfg.ForEach(x =>
                            {
                                namesTemp.Add(SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, x.guid).Name);
                            });

                            // 遍历从站的配置， 添加主站的配置
                            int modifyindex = modifyTl.moduleCfg.FindIndex(x => !namesTemp.Contains(names[x.guid]));
                            if (modifyindex != -1)
                            {
                                ModuleConfig tempm = modifyTl.moduleCfg[modifyindex];
                                // A group can have no parent object (Guid.Empty); one is created
                                // for this group type before the module is placed under it.
                                if (tl.guid == Guid.Empty)
                                {
                                    tl.guid = CreatModuleParentGuid(type);
                                }
                                //复制一个ModuleConfig
                                ModuleConfig mo = new ModuleConfig(tempm.slotNum, tempm.moduleName, tempm.guid, tempm.type, tempm.id, tempm.version, tempm.Description);
                                //创建对象
                                mo.guid = CommonClass.CreateDeviceObject(tl.guid, tempm.type, tempm.id, tempm.version, names[tempm.guid], modifyindex);
                                // Inserted at the copy's index, which is the index passed to
                                // CreateDeviceObject; its guid is that of the new object.
                                tl.moduleCfg.Insert(modifyindex, mo);
                                // BD and ED groups also get AddCPUComDevice with the group and the
                                // live bus; EX groups do not.
                                if(tl.moduleType == ExtendLocationEnum.BD || tl.moduleType == ExtendLocationEnum.ED)
                                {
                                    AddCPUComDevice(tl, loaclBusAccess);
                                }
                            }

                        }
                        else if (tempC == 1)   //主站的模块比当前的模块多
                        {

                            // Removal mirrors the EtherCAT +1 case, using names map entries for
                            // the copy and stub names for the live modules.
                            List<string> namesTemp = new List<string>();
                            modifyTl.moduleCfg.ForEach(x =>
                            {
                                namesTemp.Add(names[x.guid]);
                            });
                            //遍历主站的模块，删除从站中多余的模块
                            ModuleConfig mo = tl.moduleCfg.Find(x => !namesTemp.Contains(SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, x.guid).Name));
                            if (mo != null)
                            {
                                CommonClass.DelectObject(mo.guid);
                                tl.moduleCfg.Remove(mo);
                                // When the copied group is empty, the group's parent object is
                                // deleted too and its guid reset to Guid.Empty, which is the state
                                // the add branch checks before calling CreatModuleParentGuid.
                                if (modifyTl.moduleCfg.Count == 0 && tl.guid != Guid.Empty)
                                {
                                    CommonClass.DelectObject(tl.guid);
                                    tl.guid = Guid.Empty;

                                    // For BD and ED this is paired with RemoveCPUComDevice, the
                                    // counterpart of AddCPUComDevice in the add branch.
                                    if(tl.moduleType == ExtendLocationEnum.BD || tl.moduleType == ExtendLocationEnum.ED)
                                    {
                                        RemoveCPUComDevice(tl);
                                    }

                                }
                            }


                        }
                        else if (tempC == 0) //一样
                        {
                            // Slot numbers are copied by name without a changed flag, so the sort
                            // and the MoveObject calls run even when every slot already matched.
                            foreach (var moduleConfig in tl.moduleCfg)
                            {
                                string nameTem = SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, moduleConfig.guid).Name;
                                ModuleConfig modulecon = modifyTl.moduleCfg.Find(x => names[x.guid] == nameTem);
                                if (modulecon != null)
                                {
                                    moduleConfig.slotNum = modulecon.slotNum;
                                }
                            }
                            // After tl.Sort(), each project object is moved to its index in the
                            // list.
                            tl.Sort();
                            tl.moduleCfg.ForEach(x => CommonClass.MoveObject(x.guid, tl.moduleCfg.IndexOf(x)));
                        }

                        // Popped whenever a differing group was found, whichever count branch ran.
                        CPURevokeDatas.RemoveAt(CPURevokeDatas.Count - 1);
                    }
                }
                catch (Exception e)
                { }
                finally
                {
                    // Runs on every exit from the try: the local bus is written back if it was
                    // opened, the device tree is rebuilt if one is attached, and open network
                    // configuration views are updated.
                    if (metaConnector != null) SystemInstances.ObjectMgr.SetObject(metaConnector, true);
                    if (_netWorkConfigDeviceTree != null) _netWorkConfigDeviceTree.InitTreeView();
                    foreach(IEditorView view in SystemInstances.Engine.Frame.GetEditorViews())
                    {
                        // The exact runtime type is compared, so a view whose type derives from
                        // NetWorkConfigForm is not updated.
                        if(typeof(NetWorkConfigForm) == view.GetType())
                        {
                            (view as NetWorkConfigForm).UpdateEnableView(true);
                        }

                    }

                }
            }
            // Reached when no branch returned early, including for frame types other than EtherCAT
            // and IT_NULL.
            panel1.Refresh();
            DealToolEnable();
            ReFreshScroll();
        }
        /// <summary>
        /// Returns true when two module groups differ in count, in the set of occupied slot
        /// numbers or in the module (by project name) at a slot. For example, slots {1,2} against
        /// {1,3} gives true, and two modules that traded slots give true. List order is not
        /// compared. Two empty groups give false.
        /// </summary>
        private bool Dealdata(ModuleConfigType type1, ModuleConfigType type2)
        {
            // A count difference alone is enough.
            if (type1.moduleCfg.Count != type2.moduleCfg.Count)
                return true;
            // Each type2 module needs a type1 module at the same slot with the same name; type1
            // names come from the names map and type2 names from project stubs, which fits callers
            // passing the stored copy first and the live group second.
            foreach (ModuleConfig cfg in type2.moduleCfg)
            {
                if (type1.moduleCfg.Find(x => x.slotNum == cfg.slotNum && names[x.guid] == SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, cfg.guid).Name) == null)
                {
                    return true;
                }
            }
            // Slot-only check the other way round: a type1 slot that is absent from type2 also
            // counts as a difference.
            foreach (ModuleConfig cfg in type1.moduleCfg)
            {
                if (type2.moduleCfg.Find(x => x.slotNum == cfg.slotNum) == null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Toolbar handler; same effect as calling Redo directly.
        /// </summary>
        private void tsbRedo_Click(object sender, EventArgs e)
        {
            Redo();
        }

        /// <summary>
        /// Mirrors Revoke with the stacks swapped: it peeks RedoDatas or CPURedoDatas, records the
        /// live state on the undo side, and pops the redo copy once a change is made. Matching by
        /// name, the count branches and the refresh steps are the same as in Revoke, including the
        /// early returns that skip the repaint.
        /// </summary>
        public void Redo()
        {
            if (CommFunClass.IsOnlineMode()) return;
            if (frameType == InterfaceType.IT_ETHERCAT)
            {
                if (RedoDatas.Count == 0)
                {
                    return;
                }
                // Peeked; popped only after a slave has been handled.
                ComDevice modifyComDevice = RedoDatas.Last();
                if (modifyComDevice == null)
                {
                    return;
                }
                IMetaObject metaConnector = null;
                try
                {
                    if (!SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _netWorkConfigAccess))
                    {
                        return;
                    }

                    // Opened for modification and written back in finally, as in Revoke.
                    metaConnector = SystemInstances.ObjectMgr.GetObjectToModify(_projecthandle, _netWorkConfigAccess);

                    NetworkConfigAccess networkConfigAccess = metaConnector.Object as NetworkConfigAccess;
                    if (networkConfigAccess == null || networkConfigAccess.comDevs == null) return;

                    ComDevice liveComDevice = networkConfigAccess.comDevs.Find(x => x.comType == frameType && x.comPort == ComPort);
                    if (liveComDevice == null) return;

                    foreach (var slave in liveComDevice.comModes[0].slaveDevices)
                    {
                        if (slave.isEtherCatModule)
                        {
                            SlaveDevive slaveDevive = modifyComDevice.comModes[0].slaveDevices.Find(x => x.guid == slave.guid);
                            if (slaveDevive != null)
                            {
                                // The live device goes onto the undo stack so this redo can itself
                                // be undone; it is removed again when the slave is skipped.
                                RevokeDatas.Add(CopyComDevice(liveComDevice));
                                int tempC = slave.moduleConfig.Count - slaveDevive.moduleConfig.Count;// 模块个数差值
                                // Same add, remove and reorder rules as in Revoke, now moving the
                                // live device toward the redo copy.
                                if (tempC == -1)      //主站的模块比当前模块少
                                {
                                    List<string> namesTemp = new List<string>();
                                    slave.moduleConfig.ForEach(x =>
                                    {
                                        namesTemp.Add(SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, x.guid).Name);
                                    });
                                    //遍历从站的模块，添加不存在的模块
                                    int tempIndex = slaveDevive.moduleConfig.FindIndex(x => !namesTemp.Contains(names[x.guid]));
                                    if (tempIndex != -1)
                                    {
                                        ModuleConfig moduleConfig = slaveDevive.moduleConfig[tempIndex];
                                        //修改对象
                                        ModuleConfig tempmoduleConfig = new ModuleConfig(moduleConfig.slotNum, moduleConfig.moduleName, moduleConfig.guid, moduleConfig.type, moduleConfig.id, moduleConfig.version, moduleConfig.Description);
                                        tempmoduleConfig.guid = CommonClass.CreateDeviceObject(slave.guid, moduleConfig.type, moduleConfig.id, moduleConfig.version, names[moduleConfig.guid], tempIndex);
                                        slave.moduleConfig.Insert(tempIndex, tempmoduleConfig);
                                    }
                                }
                                else if (tempC == 1)  //主站的模块比当前模块多
                                {
                                    //遍历主站的模块，删除从站中多余的模块
                                    List<string> namesTemp = new List<string>();
                                    slaveDevive.moduleConfig.ForEach(x =>
                                    {
                                        namesTemp.Add(names[x.guid]);
                                    });
                                    ModuleConfig mo = slave.moduleConfig.Find(x => !namesTemp.Contains(SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, x.guid).Name));
                                    if (mo != null)
                                    {
                                        CommonClass.DelectObject(mo.guid);
                                        slave.moduleConfig.Remove(mo);
                                    }

                                }
                                else if (tempC == 0) //一样
                                {
                                    bool IsChanged = false;
                                    foreach (var moduleConfig in slave.moduleConfig)
                                    {
                                        string nameTem = SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, moduleConfig.guid).Name;
                                        ModuleConfig modulecon = slaveDevive.moduleConfig.Find(x => names[x.guid] == nameTem);
                                        if (modulecon != null)
                                        {
                                            if (moduleConfig.slotNum != modulecon.slotNum)
                                            {
                                                moduleConfig.slotNum = modulecon.slotNum;
                                                IsChanged = true;
                                            }
                                        }
                                    }
                                    // Unchanged slot numbers mean this slave is skipped and its
                                    // undo copy dropped.
                                    if (!IsChanged)
                                    {
                                        RevokeDatas.RemoveAt(RevokeDatas.Count - 1);
                                        continue;
                                    }
                                    slave.Sort();
                                    slave.moduleConfig.ForEach(x => CommonClass.MoveObject(x.guid, slave.moduleConfig.IndexOf(x)));
                                }
                                else
                                {
                                    // Counts differing by more than one also drop the undo copy
                                    // and move to the next slave.
                                    RevokeDatas.RemoveAt(RevokeDatas.Count - 1);
                                    continue;
                                }
                                // The redo copy is popped only once a slave has been handled.
                                RedoDatas.RemoveAt(RedoDatas.Count - 1);
                                break; //只处理一个从站
                            }
                        }
                    }

                }
                catch (Exception exception)
                {
                }
                finally
                {
                    if (metaConnector != null) SystemInstances.ObjectMgr.SetObject(metaConnector, true);

                }
            }
            if (frameType == InterfaceType.IT_NULL)
            {

                // An empty CPU redo stack returns before the repaint.
                if (CPURedoDatas.Count == 0) return;

                LoaclBusAccess modifyLocalBus = CPURedoDatas.Last();
                if (modifyLocalBus == null) return;

                IMetaObject metaConnector = null;
                try
                {
                    if (!SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _LoaclBusAccess)) return;

                    metaConnector = SystemInstances.ObjectMgr.GetObjectToModify(_projecthandle, _LoaclBusAccess);

                    LoaclBusAccess loaclBusAccess = metaConnector.Object as LoaclBusAccess;
                    if (loaclBusAccess == null) return;


                    // Same order as in Revoke: EX over ED over BD when several groups differ.
                    ExtendLocationEnum type = ExtendLocationEnum.IO;
                    if (Dealdata(modifyLocalBus.BDCfgs, loaclBusAccess.BDCfgs))
                        type = ExtendLocationEnum.BD;
                    if (Dealdata(modifyLocalBus.EDCfgs, loaclBusAccess.EDCfgs))
                        type = ExtendLocationEnum.ED;
                    if (Dealdata(modifyLocalBus.EXCfgs, loaclBusAccess.EXCfgs))
                        type = ExtendLocationEnum.EX;
                    if (type != ExtendLocationEnum.IO)
                    {
                        // Instead of adding a CopyLoaclBusAccess result directly, as Revoke does
                        // for the redo stack, the live bus is handed to AddCPURevokeDatas with
                        // false before it is edited.
                        AddCPURevokeDatas(loaclBusAccess, false);
                        ModuleConfigType tl = loaclBusAccess.GetModuleConfigType(type);

                        ModuleConfigType modifyTl = modifyLocalBus.GetModuleConfigType(type);
                        int tempC = tl.moduleCfg.Count - modifyTl.moduleCfg.Count;// 模块个数差值
                        if (tempC == -1)      //主站的模块比当前模块少
                        {

                            List<string> namesTemp = new List<string>();
                            tl.moduleCfg.ForEach(x =>
                            {
                                namesTemp.Add(SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, x.guid).Name);
                            });

                            // 遍历从站的配置， 添加主站的配置
                            int modifyindex = modifyTl.moduleCfg.FindIndex(x => !namesTemp.Contains(names[x.guid]));
                            if (modifyindex != -1)
                            {
                                ModuleConfig tempm = modifyTl.moduleCfg[modifyindex];
                                // Parent object created on demand, as in Revoke.
                                if (tl.guid == Guid.Empty)
                                {
                                    tl.guid = CreatModuleParentGuid(type);
                                }
                                //复制一个ModuleConfig
                                ModuleConfig mo = new ModuleConfig(tempm.slotNum, tempm.moduleName, tempm.guid, tempm.type, tempm.id, tempm.version, tempm.Description);
                                //创建对象
                                mo.guid = CommonClass.CreateDeviceObject(tl.guid, tempm.type, tempm.id, tempm.version, names[tempm.guid], modifyindex);
                                tl.moduleCfg.Insert(modifyindex, mo);
                                if (tl.moduleType == ExtendLocationEnum.BD || tl.moduleType == ExtendLocationEnum.ED)
                                {
                                    // BD and ED groups get AddCPUComDevice after the insert, as in
                                    // Revoke.
                                    AddCPUComDevice(tl, loaclBusAccess);
                                }
                            }

                        }
                        else if (tempC == 1)   //主站的模块比当前的模块多
                        {

                            List<string> namesTemp = new List<string>();
                            modifyTl.moduleCfg.ForEach(x =>
                            {
                                namesTemp.Add(names[x.guid]);
                            });
                            //遍历主站的模块，删除从站中多余的模块
                            ModuleConfig mo = tl.moduleCfg.Find(x => !namesTemp.Contains(SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, x.guid).Name));
                            if (mo != null)
                            {
                                CommonClass.DelectObject(mo.guid);
                                tl.moduleCfg.Remove(mo);
                                // An emptied group loses its parent object, and for BD and ED its
                                // RemoveCPUComDevice counterpart runs, as in Revoke.
                                if (modifyTl.moduleCfg.Count == 0 && tl.guid != Guid.Empty)
                                {
                                    CommonClass.DelectObject(tl.guid);
                                    tl.guid = Guid.Empty;

                                    if (tl.moduleType == ExtendLocationEnum.BD || tl.moduleType == ExtendLocationEnum.ED)
                                    {
                                        RemoveCPUComDevice(tl);
                                    }
                                }
                            }


                        }
                        else if (tempC == 0) //一样
                        {
                            // Slots copied by name with no changed flag, so the reorder always
                            // runs in this case.
                            foreach (var moduleConfig in tl.moduleCfg)
                            {
                                string nameTem = SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, moduleConfig.guid).Name;
                                ModuleConfig modulecon = modifyTl.moduleCfg.Find(x => names[x.guid] == nameTem);
                                if (modulecon != null)
                                {
                                    moduleConfig.slotNum = modulecon.slotNum;
                                }
                            }
                            tl.Sort();
                            tl.moduleCfg.ForEach(x => CommonClass.MoveObject(x.guid, tl.moduleCfg.IndexOf(x)));
                        }

                        // Popped whenever a differing group was found, whichever count branch ran.
                        CPURedoDatas.RemoveAt(CPURedoDatas.Count - 1);
                    }
                }
                catch (Exception e)
                { }
                finally
                {
                    // Same write-back and view refresh as after an undo, on every exit from the
                    // try.
                    if (metaConnector != null) SystemInstances.ObjectMgr.SetObject(metaConnector, true);
                    if (_netWorkConfigDeviceTree != null) _netWorkConfigDeviceTree.InitTreeView();
                    foreach (IEditorView view in SystemInstances.Engine.Frame.GetEditorViews())
                    {
                        if (typeof(NetWorkConfigForm) == view.GetType())
                        {
                            (view as NetWorkConfigForm).UpdateEnableView(true);
                        }

                    }
                }
            }
            // Repaint and tool update after a redo, as after an undo.
            panel1.Refresh();
            DealToolEnable();
            ReFreshScroll();

        }
        /// <summary>
        /// Forwards the toolbar click to Enlarge without using the sender or the event arguments.
        /// </summary>
        private void tsbEnlarge_Click(object sender, EventArgs e)
        {
            Enlarge();
        }

        /// <summary>
        /// Forwards the toolbar click to Narrow without using the sender or the event arguments.
        /// </summary>
        private void tsbNarrow_Click(object sender, EventArgs e)
        {
            Narrow();
        }
    }
}
