/*
 * Handles mouse, keyboard, drag-and-drop and scroll input on the hardware configuration drawing in
 * panel1, turning screen positions into drawing positions and acting on the slot or device found
 * there. Most handlers share TempPoint, the selected position in drawing coordinates:
 * panel1_MouseDown sets it from each click, the Move methods, SetCurrentPoint and drops shift it,
 * and the context menu and click handlers read it back. frameType chooses the data. IT_NULL works
 * on the CPU's local bus modules read through GetLoaclBusAccessToRead. IT_ETHERCAT and IT_CAN work
 * on the slave list of the network ComDevice whose type matches frameType and whose port matches
 * ComPort. Drops and context-menu edits are refused in online mode, and most handlers end by
 * refreshing panel1 and calling DealToolEnable so the tool buttons follow the new state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Views;
using SyviNia;
using _3S.CoDeSys.Core;
using DeviceConfigurationEditor.HardworkConfigObject;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys;
using DeviceConfigurationEditor.Controller;
using DeviceConfigurationEditor.Properties;

namespace DeviceConfigurationEditor.UI
{
    /// <summary>
    /// 硬件配置图
    /// </summary>
    public partial class HardWareConfigForm : Form, IEditorView,_3S.CoDeSys.Core.Objects.IEditor
    {
        /// <summary>
        /// Opens the editor for the CAN item under the mouse. The cursor is taken from screen to
        /// panel1 client coordinates, then into drawing coordinates, before the hit test. A PLC hit
        /// opens the PLC device's editor. A SLAVE hit opens the slave whose position in
        /// comModes[0].slaveDevices equals info.order, so order 2 opens the third slave. Only the
        /// first communication mode is searched.
        /// </summary>
        private void CanDoubleClik()
        {
            //找到点击点对应的插槽位置
            LocationInfo info = GetCanLocationInfo(MousePointToLocal(panel1.PointToClient(System.Windows.Forms.Control.MousePosition)));
            if (info != null)
            {
                NetworkConfigAccess nca;
                nca = SystemInstances.ObjectMgr.GetObjectToRead(_projecthandle, _netWorkConfigAccess).Object as NetworkConfigAccess;

              
                // Without a network configuration or device list there is nothing to open, so this
                // leaves without the refresh at the end.
                if (nca == null || nca.comDevs == null)
                {
                    return;
                }
                //找到CAN界面
                ComDevice temDev = nca.comDevs.Find(delegate(ComDevice x)
                { return x.comType == frameType && x.comPort == ComPort; });
                if (temDev == null)
                {
                    return;
                }

                //点击的为plc设备
                if (info.frameEnum == FrameLocationEnum.PLC)
                {
                    DeviceConfigurationEditor.Controller.CommonClass.OpenEditorView(GetPlcDevice().MetaObject.ObjectGuid);
                }

                // i counts slaves in list order and is compared with info.order, so a slave's list
                // position is its drawn order.
                int i = 0;
                foreach (SlaveDevive sd in temDev.comModes[0].slaveDevices)
                {
                    if (info.frameEnum == FrameLocationEnum.SLAVE && i == info.order)
                    {//找到点击的从站
                        DeviceConfigurationEditor.Controller.CommonClass.OpenEditorView(sd.guid);
                        break;
                    }
                    i++;
                }
            }
          
                // Also reached when the click hit nothing, so the drawing and tools are refreshed
                // in every case except the early returns above.
                panel1.Refresh();
                DealToolEnable();

        }

        /// <summary>
        /// Looks up the CPU-view slot at TempPoint and the local bus configuration for that slot's
        /// module kind. It returns early when no slot, bus data or module kind is found, and also
        /// when the slot already holds a module. Only a click on an empty slot reaches the refresh
        /// at the end.
        /// </summary>
        private void CpuClik(MouseEventArgs e)
        {
            CpuLocationInfo infoCpu = GetCpuLocationInfo(TempPoint);

            if (infoCpu == null)
            {
                return;
            }
            LoaclBusAccess lba = GetLoaclBusAccessToRead();
            if (lba == null)
            {
                return;
            }

            ModuleConfigType mType = lba.GetModuleConfigType(infoCpu.cpuEnum);
            if (mType == null)
            {
                return;
            }

            ModuleConfig temMConfig = mType.moduleCfg.Find(delegate(ModuleConfig x)
            { return x.slotNum == infoCpu.slot; });
            if (temMConfig != null)
            {
                TreeNode n = new TreeNode();
                n.Tag = new HWNodeTag(true, temMConfig.id, temMConfig.type, temMConfig.version, ExtendLocationEnum.IO, temMConfig.moduleName, temMConfig.Description);
                return;
            }
          
            panel1.Refresh();
            DealToolEnable();
        }

        /// <summary>
        /// Picks the action by comparing the clicked item's text with the captions, so these must
        /// be the same strings InitContextMenuStrip adds. Delete, undo and redo reuse the toolbar
        /// click handlers with null arguments.
        /// </summary>
        private void ContextMenuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Text == DeleteName)
            {
                tsbDelete_Click(null, null);
                return;
            }

            if (e.ClickedItem.Text == CopyName)
            {
                Copy();
                return;
            }

            if (e.ClickedItem.Text == PasteName)
            {
                Paste();
                return;
            }

            if (e.ClickedItem.Text == RevokeName)
            {
                tsbRevoke_Click(null, null);
                return;
            }

            if (e.ClickedItem.Text == RedoName)
            {
                tsbRedo_Click(null, null);
                return;
            }
        }

        /// <summary>
        /// Builds a new menu at the click point and shows it with every item disabled, then enables
        /// items from the current state. Undo and redo are enabled when their stacks hold entries.
        /// Delete and copy are enabled when the clicked slot holds a module. Paste is enabled when
        /// copied module info exists. Items are addressed by index in the order they are added, so
        /// reordering the Add calls also means changing the index uses below.
        /// </summary>
        private void InitContextMenuStrip(Point point)
        {
            MousePointToLocal(point);

            ContextMenuStrip rmenu = new ContextMenuStrip();
            rmenu.Items.Add(DeleteName, Resources.删_除);
            rmenu.Items.Add(CopyName);
            rmenu.Items.Add(PasteName);
            rmenu.Items.Add(RevokeName);
            rmenu.Items.Add(RedoName);
      
            rmenu.Show(panel1, point);
            rmenu.ItemClicked += ContextMenuStrip1_ItemClicked;
            // A new menu is made on each right click, so each is disposed once it has closed.
            rmenu.Closed += delegate { BeginInvoke(new MethodInvoker(rmenu.Dispose)); };
            // Indexes: 0 delete, 1 copy, 2 paste, 3 undo, 4 redo.
            rmenu.Items[0].Enabled = false;
            rmenu.Items[1].Enabled = false;
            rmenu.Items[2].Enabled = false;
            rmenu.Items[3].Enabled = false;
            rmenu.Items[4].Enabled = false;

            // CAN views and online mode leave all five items disabled.
            if (frameType == InterfaceType.IT_CAN ||  DeviceConfigurationEditor.Controller.CommFunClass.IsOnlineMode())
            {
                return;
            }
            // The network view uses RevokeDatas and RedoDatas, while the CPU view below has its
            // own CPURevokeDatas and CPURedoDatas stacks.
            if (frameType == InterfaceType.IT_ETHERCAT)
            {
                if (RevokeDatas.Count > 0)
                {
                    rmenu.Items[3].Enabled = true;
                }
                if (RedoDatas.Count > 0)
                {
                    rmenu.Items[4].Enabled = true;
                }

                // TempPoint was set from this click in panel1_MouseDown, so the lookup uses the
                // clicked position.
                LocationInfo info = GetPointLocationInfo(TempPoint, false);

                if (info == null)
                {
                    return;
                }
                
                NetworkConfigAccess nca;

                if (!SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _netWorkConfigAccess))
                    return;

                nca = SystemInstances.ObjectMgr.GetObjectToRead(_projecthandle, _netWorkConfigAccess).Object as NetworkConfigAccess;
                if (nca == null)
                {
                    return;
                }

                ComDevice temDev = nca.comDevs.Find(delegate(ComDevice x)
                { return x.comType == frameType && x.comPort == ComPort; });

                if (temDev == null || !temDev.IsEnable())
                {
                    return;
                }

                // Rejects an order outside the slave list. With 3 slaves, order 3 fails because 3
                // - 1 < 3, and so does a negative order.
                if (temDev.comModes[0].slaveDevices.Count - 1 < info.order || info.order < 0)
                {
                    return;
                }

                // Delete and copy apply only when the clicked slot of that slave has a module
                // configuration.
                if (temDev.comModes[0].slaveDevices[info.order].moduleConfig.Find(delegate(ModuleConfig x)
                { return x.slotNum == info.slot; }) != null)
                {
                    rmenu.Items[0].Enabled = true;
                    rmenu.Items[1].Enabled = true;
                }

                if (copyModuleInfo != null)
                {
                    rmenu.Items[2].Enabled = true;
                    return;
                }
            }

            // Entered only for the CPU view, since an EtherCAT frameType never equals IT_NULL.
            if (frameType == InterfaceType.IT_NULL)
            {
                if (CPURevokeDatas.Count > 0)
                {
                    rmenu.Items[3].Enabled = true;
                }
                if (CPURedoDatas.Count > 0)
                {
                    rmenu.Items[4].Enabled = true;
                }

                CpuLocationInfo info = GetCpuLocationInfo(TempPoint);

                if (info == null)
                {
                    return;
                }

                LoaclBusAccess lba = GetLoaclBusAccessToRead();
                if (lba == null)
                {
                    return;
                }

                // The module kind of the clicked slot chooses which local bus configuration list
                // is searched for the slot number.
                ModuleConfigType mType = lba.GetModuleConfigType(info.cpuEnum);
                if (mType == null)
                {
                    return;
                }

                if (mType.moduleCfg.Find(delegate(ModuleConfig x)
                { return x.slotNum == info.slot; }) != null)
                {
                    rmenu.Items[0].Enabled = true;
                    rmenu.Items[1].Enabled = true;
                }

                if (copyModuleInfo != null)
                {
                    rmenu.Items[2].Enabled = true;
                    return;
                }
            }
        }
    
        /// <summary>
        /// 该函数用于处理单击产生的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void panel1_MouseDown(object sender, MouseEventArgs e)
        {
            //激活属性节点，以便在picturebox单击时显示配置选项
            _3S.CoDeSys.Core.SystemInstances.Engine.Frame.OpenView(new Guid("{2C735727-4D92-4EFE-AAB6-7454E259C892}"), null);

            // The click is converted and stored as the selection first, because the context menu
            // and double-click handlers read TempPoint rather than the event position.
            TempPoint = MousePointToLocal(e.Location);
            panel1.Refresh();
            if (e.Button == MouseButtons.Right)
            {
                InitContextMenuStrip(e.Location);
            }

            // Only a left double click acts, and it is routed to the handler of the current view.
            if (e.Clicks == 2)
            {
                if (e.Button != MouseButtons.Left)
                {
                    return;
                }
                if (frameType == InterfaceType.IT_ETHERCAT)
                {
                    EtherCatDoubleClik();
                }

                if (frameType == InterfaceType.IT_NULL)
                {
                    CpuDoubleClik();
                }

                if (frameType == InterfaceType.IT_CAN)
                {
                    CanDoubleClik();
                }
                
            }

            // A right single click also gets here after its menu has been opened.
            if (e.Clicks == 1)
            {
                IsDoUpEvent = true;
                UpdateOutputForm(true);
            }

            DealToolEnable();
        }


        //获取当前CPU模块所在位置
        private Point GetCPUCurrentPoint(ExtendLocationEnum extendLocationEnum, int slotNum)
        {
            // Searches the CPU layout at the current scroll origin (Xloction, Yloction) for the
            // slot of the given module kind and number. When none is found the current selection
            // is returned, so callers always get a point.
            ModuleLocation ml = GetCpuModuleLocations(Xloction, Yloction).Find(delegate(ModuleLocation x)
            { return x.moduleType == extendLocationEnum && x.slotNum == slotNum; });

            if (ml == null)
            {
                return TempPoint;
            }
            else
            {
                return ml.rect.Location;
            }
        }

        //获取当前EtherCat模块所在位置
        public void SetEtherCatCurrentPoint(Guid Device,string slaveName,int order, int slotNum)
        {
            // Moves the selection to the drawn rectangle of slot slotNum in the module row of the
            // given slave. order is the slave's list position, which places its row. When the slot
            // is not laid out, the selection is kept.
            ModuleLocation ml = GetModuleLocations(Device, slaveName, order ).Find(delegate(ModuleLocation x)
            { return x.slotNum == slotNum; });

            if (ml != null)
            {
                TempPoint = ml.rect.Location;
            }
        }

        //设置当前位置
        public void SetCurrentPoint(Guid g)
        {
            // Moves the selection to the drawn item whose guid is g. In the CPU view the guid is
            // searched for among the local bus modules. In network views the PLC device is checked
            // first, then each slave by its own guid, then each slave's modules. Exceptions from
            // either lookup are ignored and the drawing is still refreshed.
            if (frameType == InterfaceType.IT_NULL)
            {
                try
                {
                    LoaclBusAccess lba = GetLoaclBusAccessToRead();
                    if (lba == null)
                    {
                        return;
                    }

                    // The guid is looked up in BD, then ED, then EX configurations.
                    ModuleConfig mConfig = lba.BDCfgs.moduleCfg.Find(delegate(ModuleConfig x)
                    { return x.guid == g; });
                    if (mConfig != null)
                    {
                        ModuleLocation ml = GetCpuModuleLocations(Xloction, Yloction).Find(delegate(ModuleLocation x)
                        { return x.moduleType == ExtendLocationEnum.BD && x.slotNum == mConfig.slotNum; });

                        // When the layout has no location for that slot, ml is null, and the
                        // exception is caught below, leaving the selection as it was.
                        TempPoint = ml.rect.Location;
                    }
                    else
                    {
                        mConfig = lba.EDCfgs.moduleCfg.Find(delegate(ModuleConfig x)
                        { return x.guid == g; });
                        if (mConfig != null)
                        {
                            ModuleLocation ml = GetCpuModuleLocations(Xloction, Yloction).Find(delegate(ModuleLocation x)
                            { return x.moduleType == ExtendLocationEnum.ED && x.slotNum == mConfig.slotNum; });

                            TempPoint = ml.rect.Location;
                        }
                        else
                        {
                            mConfig = lba.EXCfgs.moduleCfg.Find(delegate(ModuleConfig x)
                            { return x.guid == g; });
                            if (mConfig != null)
                            {
                                ModuleLocation ml = GetCpuModuleLocations(Xloction, Yloction).Find(delegate(ModuleLocation x)
                                { return x.moduleType == ExtendLocationEnum.EX && x.slotNum == mConfig.slotNum; });

                                TempPoint = ml.rect.Location;
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            if (frameType == InterfaceType.IT_ETHERCAT || frameType == InterfaceType.IT_CAN)
            {
                try
                {
                    if (!SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _netWorkConfigAccess))
                        return;
                    
                    NetworkConfigAccess nca = SystemInstances.ObjectMgr.GetObjectToRead(_projecthandle, _netWorkConfigAccess).Object as NetworkConfigAccess;
                    if (nca == null)
                    {
                        return;
                    }
                    // A PLC match does not stop the search, so the slave loop still runs after it.
                    if (GetPlcDevice().MetaObject.ObjectGuid == g)
                    {
                        TempPoint = PlcDevRect.Location;
                    }
                    ComDevice temDev = nca.comDevs.Find(delegate(ComDevice x)
                    { return x.comType == frameType && x.comPort == ComPort; });
                    if (temDev == null)
                    {
                        return;
                    }
                    int i = 0;
                    foreach (SlaveDevive sd in temDev.comModes[0].slaveDevices)
                    {
                        if (sd.guid == g)
                        {
                            // Slave rows start 30 px below the PLC image and are 130 px apart: the
                            // third slave (i = 2) is at PlcDevRect.Bottom + 290.
                            TempPoint = new Point(PlcDevRect.X, PlcDevRect.Bottom + 30 + i * 130);
                            break;
                        }

                        ModuleConfig mConfig = sd.moduleConfig.Find(delegate(ModuleConfig x)
                        { return x.guid == g; });
                        if (mConfig != null)
                        {
                            
                            SetEtherCatCurrentPoint(sd.guid, sd.salveDeviveName, i, mConfig.slotNum);
                            break;
                        }

                        i++;
                    }
                }
                catch
                {
                }
            }

            panel1.Refresh();
            DealToolEnable();

        }

        /// <summary>
        /// Adds the dragged tree node's module to the empty EtherCAT slot under the drop point.
        /// Only slaves flagged isEtherCatModule have their slots tested, and an occupied slot is
        /// left untouched. The undo entry is recorded before the module list changes. If
        /// CreateDeviceObject returns Guid.Empty, the new configuration and that undo entry are
        /// removed again, so the list and the undo stack match what exists.
        /// </summary>
        private void EtherCatDragDrop(DragEventArgs e)
        {
            if (DeviceConfigurationEditor.Controller.CommFunClass.IsOnlineMode())
            {
                return;
            }
    
            HWNodeTag temTag = ((TreeNode)e.Data.GetData(typeof(TreeNode))).Tag as HWNodeTag;
            if (temTag == null || !temTag.isDeviceNode)
            {
                return;
            }

            IMetaObject mo = null;
            try
            {
                if (!SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _netWorkConfigAccess))
                    return;

                mo = SystemInstances.ObjectMgr.GetObjectToModify(_projecthandle, _netWorkConfigAccess);
                NetworkConfigAccess  nca =  mo.Object as NetworkConfigAccess;
                if (nca == null || nca.comDevs == null)
                {
                    return;
                }

                // A drop on the PLC image is ignored.
                if (PlcDevRect.Contains(MousePointToLocal(panel1.PointToClient(new Point(e.X, e.Y)))))
                {
                    return;
                }

                ComDevice temDev = nca.comDevs.Find(delegate(ComDevice x)
                { return x.comType == frameType && x.comPort == ComPort; });
                if (temDev == null || !temDev.IsEnable())
                {
                    return;
                }
                int i = 0;
                foreach (SlaveDevive sd in temDev.comModes[0].slaveDevices)
                {
                    if (sd.isEtherCatModule)
                    {
                        List<ModuleLocation> lml = GetModuleLocations(sd.guid, sd.salveDeviveName, i);
                        ModuleLocation ml = lml.Find(delegate(ModuleLocation x)
                        { return x.rect.Contains(MousePointToLocal(panel1.PointToClient(new Point(e.X, e.Y)))); });

                        if (ml != null)
                        {
                            if (sd.moduleConfig.Find(delegate(ModuleConfig x)
                            { return x.slotNum == ml.slotNum; }) == null)
                            {
                                // Taken before the list changes, so that an undo restores the
                                // state without the new module.
                                AddRevokeDatas(temDev, true);
                                ModuleConfig moduleConfig = new ModuleConfig(ml.slotNum, temTag.NodeName, Guid.Empty,temTag.Type,temTag.Id,temTag.Version, temTag.descritp);
                                sd.moduleConfig.Add(moduleConfig);
                                // Sort can reorder the list, so the new module's index is looked
                                // up again by slot number afterwards and passed to
                                // CreateDeviceObject as its position.
                                sd.Sort();
                                int temOrder = sd.moduleConfig.FindLastIndex(delegate(ModuleConfig x)
                                { return x.slotNum == ml.slotNum; });

                                moduleConfig.guid = DeviceConfigurationEditor.Controller.CommonClass.CreateDeviceObject(sd.guid, temTag.Type, temTag.Id, temTag.Version, temTag.NodeName, temOrder, 0);
                                if (moduleConfig.guid == Guid.Empty)
                                {
                                    sd.moduleConfig.Remove(moduleConfig);
                                    RevokeDatas.RemoveAt(RevokeDatas.Count - 1);
                                    return;
                                }
                                TempPoint = ml.rect.Location;
                            }
                        }
                    }

                    i++;
                }

            }
            catch (Exception)
            {
            }
            finally
            {
                // The network configuration taken for modification is handed back through
                // SetObject on every path once it was obtained, including early returns and
                // exceptions.
                if (mo != null)
                    SystemInstances.ObjectMgr.SetObject(mo,true,null);
            }

            // The early returns inside the try block skip these calls; they run only after the
            // block finished or threw.
            ShowEtherCatInfo(true);
            panel1.Refresh();
            DealToolEnable();
        }

        /// <summary>
        /// Adds the dragged module to the CPU-view slot under the drop point, but only when that
        /// slot's module kind equals the node's and the slot is empty. AddModule is called only
        /// when such a slot was found, and the CPU info is then shown again.
        /// </summary>
        private void CpuDragDrop(DragEventArgs e)
        {
            if (DeviceConfigurationEditor.Controller.CommFunClass.IsOnlineMode())
            {
                return;
            }

            TreeNode temTn = (TreeNode)e.Data.GetData(typeof(TreeNode));
            HWNodeTag nodeTag = temTn.Tag as HWNodeTag;

            if (nodeTag == null || !nodeTag.isDeviceNode)
            {
                return;
            }

            // -2 means no slot. It stays -2 when the drop missed every slot, hit a slot of another
            // kind, or hit an occupied slot.
            int index = -2;

            // Each return inside this delegate only skips the current location. If several
            // locations matched, the last one's slot number is kept.
            GetCpuModuleLocations(Xloction, Yloction).ForEach(delegate(ModuleLocation x)
            {
                if (x.rect.Contains(MousePointToLocal(panel1.PointToClient(new Point(e.X, e.Y)))) && x.moduleType == nodeTag.moduleType)
                {
                    LoaclBusAccess lba = GetLoaclBusAccessToRead();
                    if (lba == null)
                    {
                        return;
                    }

                    if (lba != null)
                    {
                        ModuleConfigType temMC = lba.GetModuleConfigType(x.moduleType);

                        if (temMC != null)
                        {
                            if (temMC.moduleCfg.Find(delegate(ModuleConfig y)
                            { return y.slotNum == x.slotNum; }) != null)
                            {
                                return;
                            }
                            index = x.slotNum;   
                        }
                    }
                }
            });
            if (index == -2)
            {
                return;
            }

            AddModule(index, nodeTag.moduleType, nodeTag.Type, nodeTag.Id, nodeTag.Version, nodeTag.NodeName, nodeTag.descritp);
            
            ShowCpuInfo(true);

        }

        /// <summary>
        /// Drops are routed to the view's handler. CAN views take no drops.
        /// </summary>
        private void panel1_DragDrop_1(object sender, DragEventArgs e)
        {
            if (DeviceConfigurationEditor.Controller.CommFunClass.IsOnlineMode())
            {
                return;
            }

            if (frameType == InterfaceType.IT_NULL)
            {
                CpuDragDrop(e);
            }

            if (frameType == InterfaceType.IT_ETHERCAT)
            {
                EtherCatDragDrop(e);
            }
        }

        /// <summary>
        /// Accepts only drags whose allowed effect is exactly Copy. A drag allowing Copy | Move
        /// fails this test and Effect is not set here.
        /// </summary>
        private void panel1_DragOver(object sender, DragEventArgs e)
        {
            if (e.AllowedEffect == DragDropEffects.Copy)
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        private void panel1_Scroll(object sender, ScrollEventArgs e)
        {
            // Both axes are read, each scrolled by its pixels unzoomed: Mono reports a panel's
            // vertical scrolling as horizontal. The position comes from AutoScrollPosition, which
            // is reset when a bar hides; Mono keeps a hidden bar's old Value.
            int horizontal = (int)(-panel1.AutoScrollPosition.X / Zoom);
            int vertical = (int)(-panel1.AutoScrollPosition.Y / Zoom);
            if (frameType == InterfaceType.IT_NULL)
            {
                int oldX = Xloction, oldY = Yloction;
                // At scroll 0 the drawing origin sits 20 px in (10 px down); a horizontal value of
                // 100 at zoom 1 gives Xloction = -80. The same deltas are added to TempPoint so
                // the selection stays on the item it marked.
                Xloction = 20 - horizontal;
                Yloction = 10 - vertical;
                TempPoint.X += Xloction - oldX;
                TempPoint.Y += Yloction - oldY;
            }

            if (frameType == InterfaceType.IT_ETHERCAT || frameType == InterfaceType.IT_CAN)
            {
                // The PLC image is anchored at firstpoint minus the scroll. With firstpoint.X 50
                // and a horizontal scroll of 30, X becomes 20, and TempPoint moves by the same
                // -30.
                Point old = PlcDevRect.Location;
                PlcDevRect.X = firstpoint.X - horizontal;
                PlcDevRect.Y = firstpoint.Y - vertical;
                TempPoint.X += PlcDevRect.X - old.X;
                TempPoint.Y += PlcDevRect.Y - old.Y;
            }
        }

        /// <summary>
        /// Each key is tested on its own. Up and Down act only in network views, Left in the
        /// EtherCAT and CPU views.
        /// </summary>
        private void HardWareConfigForm_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                Delete();
            }

            if (e.KeyCode == Keys.Down)
            {
                MoveDown();
            }

            if (e.KeyCode == Keys.Up)
            {
                MoveUp();
            }

            if (e.KeyCode == Keys.Left)
            {
                MoveLeft();
            }

            if (e.KeyCode == Keys.Right)
            {
                MoveRight();
            }
        }
        

    

        /// <summary>
        /// Moves the selection to the previous slave row in the EtherCAT and CAN views. The
        /// selected slave is found either by its image rectangle or, for slaves flagged
        /// isEtherCatModule, by any of its module slots. Either way the selection goes to the image
        /// of the row above. Nothing moves when the first row or the PLC is selected. When no row
        /// matches, the selection is kept but the view still refreshes. In the CPU view nothing
        /// happens and nothing refreshes.
        /// </summary>
        private void MoveUp()
        {
            if (frameType == InterfaceType.IT_ETHERCAT || frameType == InterfaceType.IT_CAN)
            {
                if (!SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _netWorkConfigAccess))
                    return;

                NetworkConfigAccess nca = SystemInstances.ObjectMgr.GetObjectToRead(_projecthandle, _netWorkConfigAccess).Object as NetworkConfigAccess;
                if (nca == null || nca.comDevs == null)
                {
                    return;
                }

                if (PlcDevRect.Contains(TempPoint))
                {
                    return;
                }

                ComDevice temDev = nca.comDevs.Find(delegate(ComDevice x)
                { return x.comType == frameType && x.comPort == ComPort; });

                if (temDev == null)
                {
                    return;
                }

                for (int i = 0; i < temDev.comModes[0].slaveDevices.Count; i++)
                {
                    SlaveDevive slave = temDev.comModes[0].slaveDevices[i];
                    Size size = GetSlaveBmpSize(slave.salveDeviveName);
                    // Row rectangle: X from the PLC, Y = Bottom + 30 + i * 130, size of the
                    // slave's image. With a PLC bottom at 100, row 1 starts at y 260.
                    Rectangle temRect = new Rectangle(new Point(PlcDevRect.X, PlcDevRect.Bottom + 30 + i * 130), size);
                    if (temRect.Contains(TempPoint))
                    {
                        // The first row has no row above, so the method returns without
                        // refreshing.
                        if (i == 0)
                        {
                            return;
                        }

                        TempPoint = new Point(PlcDevRect.X, PlcDevRect.Bottom + 30 + (i - 1) * 130);
                        break;
                    }

                    if (slave.isEtherCatModule)
                    {
                        ModuleLocation ml = GetModuleLocations(slave.guid, slave.salveDeviveName, i).Find(delegate(ModuleLocation x)
                        { return x.rect.Contains(TempPoint); });
                        if (ml != null)
                        {
                            if (i == 0)
                            {
                                return;
                            }
                            TempPoint = new Point(PlcDevRect.X, PlcDevRect.Bottom + 30 + (i - 1) * 130);
                            break;
                        }

                    }

                    
                }

                UpdateOutputForm(true);
                panel1.Refresh();
                DealToolEnable();
            }
        }

        /// <summary>
        /// Mirror of MoveUp: it moves the selection to the next slave row and returns without
        /// change from the last row or the PLC.
        /// </summary>
        private void MoveDown()
        {
            if (frameType == InterfaceType.IT_ETHERCAT || frameType == InterfaceType.IT_CAN)
            {
                if (!SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _netWorkConfigAccess))
                    return;

                NetworkConfigAccess nca = SystemInstances.ObjectMgr.GetObjectToRead(_projecthandle, _netWorkConfigAccess).Object as NetworkConfigAccess;
                if (nca == null || nca.comDevs == null)
                {
                    return;
                }

                if (PlcDevRect.Contains(TempPoint))
                {
                    return;
                }

                ComDevice temDev = nca.comDevs.Find(delegate(ComDevice x)
                { return x.comType == frameType && x.comPort == ComPort; });

                if (temDev == null)
                {
                    return;
                }

                for (int i = 0; i < temDev.comModes[0].slaveDevices.Count; i++)
                {
                    SlaveDevive slave = temDev.comModes[0].slaveDevices[i];
                    Size size = GetSlaveBmpSize(slave.salveDeviveName);
                    Rectangle temRect = new Rectangle(new Point(PlcDevRect.X, PlcDevRect.Bottom + 30 + i * 130), size);
                    if (temRect.Contains(TempPoint))
                    {
                        // The last row has no row below, so the method returns without refreshing.
                        if (i == temDev.comModes[0].slaveDevices.Count - 1)
                        {
                            return;
                        }

                        TempPoint = new Point(PlcDevRect.X, PlcDevRect.Bottom + 30 + (i + 1) * 130);
                        break;
                    }

                    if (slave.isEtherCatModule)
                    {
                        ModuleLocation ml = GetModuleLocations(slave.guid, slave.salveDeviveName, i).Find(delegate(ModuleLocation x)
                        { return x.rect.Contains(TempPoint); });
                        if (ml != null)
                        {
                            if (i == temDev.comModes[0].slaveDevices.Count - 1)
                            {
                                return;
                            }
                            TempPoint = new Point(PlcDevRect.X, PlcDevRect.Bottom + 30 + (i + 1) * 130);
                            break;
                        }

                    }


                }

                UpdateOutputForm(true);
                panel1.Refresh();
                DealToolEnable();
            }
        }
        /// <summary>
        /// EtherCAT view: from a selected module slot, moves to the previous entry in the slave's
        /// moduleConfig, or to the slave's image when the module is first in the list. CPU view:
        /// walks back through the laid-out locations to the nearest one holding a configured
        /// module. Both views share the refresh at the end.
        /// </summary>
        private void MoveLeft()
        {
            if (frameType == InterfaceType.IT_ETHERCAT)
            {
                if (!SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _netWorkConfigAccess))
                    return;

                NetworkConfigAccess nca = SystemInstances.ObjectMgr.GetObjectToRead(_projecthandle, _netWorkConfigAccess).Object as NetworkConfigAccess;
                if (nca == null || nca.comDevs == null)
                {
                    return;
                }

                if (PlcDevRect.Contains(TempPoint))
                {
                    return;
                }

                ComDevice temDev = nca.comDevs.Find(delegate(ComDevice x)
                { return x.comType == frameType && x.comPort == ComPort; });

                if (temDev == null)
                {
                    return;
                }

                for (int i = 0; i < temDev.comModes[0].slaveDevices.Count; i++)
                {
                    SlaveDevive slave = temDev.comModes[0].slaveDevices[i];
                    Size size = GetSlaveBmpSize(slave.salveDeviveName);
                    Rectangle temRect = new Rectangle(new Point(PlcDevRect.X, PlcDevRect.Bottom + 30 + i * 130), size);
                    // A slave whose image is selected has nothing to its left, so only module
                    // slots are checked.
                    if (!temRect.Contains(TempPoint))
                    {
                        if (slave.isEtherCatModule)
                        {
                            List<ModuleLocation> lml =  GetModuleLocations(slave.guid, slave.salveDeviveName, i);

                            ModuleLocation ml = lml.Find(delegate(ModuleLocation x)
                            { return x.rect.Contains(TempPoint); });

                            if (ml != null)
                            {
                                int temIndex = slave.moduleConfig.FindIndex(delegate(ModuleConfig x)
                                { return x.slotNum == ml.slotNum; });

                                if (temIndex != -1)
                                {
                                    if (temIndex == 0)
                                    {
                                        TempPoint = new Point(PlcDevRect.X, PlcDevRect.Bottom + 30 + i * 130);
                                        break;
                                    }
                                    else
                                    {
                                        // The neighbour is the previous configured module,
                                        // whatever gap lies between slot numbers. With modules in
                                        // slots 1, 4 and 6 and slot 6 selected, the selection
                                        // moves to slot 4.
                                        TempPoint = lml.Find(delegate(ModuleLocation x)
                                        { return x.slotNum == slave.moduleConfig[temIndex - 1].slotNum; }).rect.Location;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The move applies only when the selected slot itself holds a module. Empty slots in
            // between are skipped.
            if (frameType == InterfaceType.IT_NULL)
            {
                LoaclBusAccess lba = GetLoaclBusAccessToRead();
                if (lba == null)
                {
                    return;
                }

                List<ModuleLocation> lml = GetCpuModuleLocations(Xloction, Yloction);

                ModuleLocation ml = lml.Find(delegate(ModuleLocation x)
                { return x.rect.Contains(TempPoint); });
                if (ml == null)
                {
                    return;
                }

                ModuleConfigType temMType = lba.GetModuleConfigType(ml.moduleType);

                if (temMType == null)
                {
                    return;
                }

                if (temMType.moduleCfg.FindIndex(delegate(ModuleConfig x)
                { return x.slotNum == ml.slotNum; }) != -1)
                {
                    // Starts one before the selected location. If the selection is at layout index
                    // 5 and only index 2 is occupied, indexes 4 and 3 are checked, then 2 is
                    // chosen. When none is occupied, the selection stays.
                    int index = lml.FindIndex(delegate(ModuleLocation x)
                    { return x.rect.Contains(TempPoint); }) - 1;
                    
                    while (index >= 0)
                    {
                        ModuleConfigType temMType1 = lba.GetModuleConfigType(lml[index].moduleType);

                        if (temMType1 != null)
                        {
                            if (temMType1.moduleCfg.Find(delegate(ModuleConfig x)
                            { return x.slotNum == lml[index].slotNum; }) != null)
                            {
                                TempPoint = lml[index].rect.Location;
                                break;
                            }
                        }

                        index--;
                    }                    
                }
            }

            // Also reached in the CAN view, where nothing moved, so the output form and drawing
            // are refreshed there as well.
            UpdateOutputForm(true);
            panel1.Refresh();
            DealToolEnable();
        }
    }
}
