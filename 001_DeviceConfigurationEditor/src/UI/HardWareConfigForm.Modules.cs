/*
 * Adds modules to the local-bus CPU frame or an EtherCAT coupler, either from the toolbox, from
 * paste or while a project loads, and keeps zoom, scroll size, the frame selector and the info
 * output in step with the result. The local-bus add paths share one sequence: open the
 * LoaclBusAccess object for modification, choose a slot, record undo data, add a ModuleConfig,
 * sort, create the device object at the sorted position, then write the object back and refresh
 * the device tree, network forms and node sync in a finally block. Painting dispatches on
 * frameType to a draw method, and the draw helpers report whether the selected point TempPoint
 * lies inside what they drew. Shared form state includes TempPoint, Zoom, Zero, frameType, ComPort
 * and copyModuleInfo.
 */
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Views;
using _3S.CoDeSys.DeviceObject;
using DeviceConfigurationEditor.Controller;
using DeviceConfigurationEditor.Event;
using DeviceConfigurationEditor.HardworkConfigObject;
using DeviceConfigurationEditor.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SyviNia;
using static _3S.CoDeSys.Core.SystemInstances;

namespace DeviceConfigurationEditor.UI
{
    public partial class HardWareConfigForm : Form, IEditorView
    {
        #region 增加扩展模块和IO模块
        /// <summary>
        /// Places the module at the slot under TempPoint when that slot belongs to the same module
        /// type and is free; otherwise it uses the slot GetSlotNum returns, where -2 means none is
        /// free. Online mode, a missing bus object, a type at its maximum count and any exception
        /// all end the call without a visible message.
        /// </summary>
        private void AddCpuIO(ExtendLocationEnum moduleType, int type, string id, string version, string name, String descrip)
        {
            if (CommFunClass.IsOnlineMode())
            {
                return;
            }

            IMetaObject metaObject = null;
            // Stays -2 unless a device object was created; the finally block uses it to move
            // TempPoint onto the new module.
            int index = -2;
            try
            {
                if (!ObjectMgr.ExistsObject(this._projecthandle, this._LoaclBusAccess))
                {
                    return;
                }

                // Once metaObject is set, the finally block always calls SetObject, even after the
                // early returns below or an exception, so any changes made before that point are
                // still written back.
                metaObject = ObjectMgr.GetObjectToModify(_projecthandle, this._LoaclBusAccess);
                LoaclBusAccess localBus = metaObject.Object as LoaclBusAccess;
                if (localBus == null)
                {
                    return;
                }
                ModuleConfigType moduleConfigType = localBus.GetModuleConfigType(moduleType);
                if (moduleConfigType == null || moduleConfigType.IsMaxCount()) { return; }
                // The parent device object for a module type is created only when its first module
                // is added.
                if (moduleConfigType.guid == Guid.Empty)
                {
                    moduleConfigType.guid = CreatModuleParentGuid(moduleType);
                }
                int slotNum = -2;
                CpuLocationInfo cpuInfo = GetCpuLocationInfo(TempPoint);
                // Example: if the user selected EX slot 3 and slot 3 holds no EX module, the new
                // module goes into slot 3; a selection in another module type or on an occupied
                // slot falls back to GetSlotNum.
                if (cpuInfo != null && moduleType == cpuInfo.cpuEnum && !moduleConfigType.isExistSlotNum(cpuInfo.slot))
                {
                    slotNum = cpuInfo.slot;
                }
                else
                {
                    slotNum = moduleConfigType.GetSlotNum();
                }
                if (slotNum == -2)
                {
                    return;
                }
                // Recorded before the list changes; if device creation fails below, the last
                // CPURevokeDatas entry is removed again so the failed add leaves no undo step.
                AddCPURevokeDatas(localBus, true);
                ModuleConfig moduleconfig = new ModuleConfig(slotNum, name, Guid.Empty, type, id, version, descrip);
                moduleConfigType.moduleCfg.Add(moduleconfig);
                moduleConfigType.Sort();
                // After Sort the new entry's list position is looked up by slot number, taking the
                // last match if several share it, and that position is passed to
                // CreateDeviceObject so the device object's place under the parent follows the
                // list order.
                var lastIndex = moduleConfigType.moduleCfg.FindLastIndex(x => x.slotNum == slotNum);
                moduleconfig.guid = CommonClass.CreateDeviceObject(moduleConfigType.guid, type, id, version, name, lastIndex, 0);//下层设备
                // An empty guid means the device object was not created, so the list entry is
                // removed again.
                if (moduleconfig.guid == Guid.Empty)
                {
                    moduleConfigType.moduleCfg.Remove(moduleconfig);
                    CPURevokeDatas.RemoveAt(CPURevokeDatas.Count - 1);

                    return;
                }
                index = moduleconfig.slotNum;

                AddCPUComDevice(moduleConfigType, localBus);

                return;
            }
            catch (Exception)
            {
                // Exceptions are swallowed here; the finally block still writes the object back
                // and refreshes the views.
                return;
            }
            finally
            {
                if (metaObject != null)
                {
                    ObjectMgr.SetObject(metaObject, true, null);
                }
                // Selecting the new module's rectangle makes later copy and info actions act on
                // it.
                if (index != -2)
                {
                    var module = this.GetCpuModuleLocations(Xloction, Yloction).Find(x => x.slotNum == index && x.moduleType == moduleType);
                    this.TempPoint = module.rect.Location;
                }

                // These refreshes run whether or not a module was added.
                if (_netWorkConfigDeviceTree != null)
                {
                    _netWorkConfigDeviceTree.InitTreeView();
                }
                foreach (IEditorView item in SystemInstances.Engine.Frame.GetEditorViews())
                {
                    // Exact type comparison, so only forms whose runtime type is NetWorkConfigForm
                    // itself are updated.
                    if (typeof(NetWorkConfigForm) == item.GetType())
                    {

                        ((NetWorkConfigForm)(item)).UpdateEnableView(true);
                    }
                }

                ComponentManager.Singleton.InstanceFactory.GetSystemInstance<ConfigurationNodeCreator>()
                    .RefleshSyncToDataObjectNet();
            }
        }

        /// <summary>
        /// 增加模块(从工具箱添加)
        /// </summary>
        public void AddModule(ExtendLocationEnum moduleType, int type, string id, string version, string name, String descrip)
        {
            if (CommFunClass.IsOnlineMode())
            {
                return;
            }
            // The EtherCAT frame adds to its coupler and the CPU frame (IT_NULL) adds to the local
            // bus; in the CAN frame nothing is added, but the output, panel, tools and scroll size
            // are still refreshed.
            if (frameType == InterfaceType.IT_ETHERCAT)
            {
                AddEtherCatIO(type, id, version, name, descrip);
            }
            else if (frameType == InterfaceType.IT_NULL)
            {
                AddCpuIO(moduleType, type, id, version, name, descrip);
            }

            UpdateOutputForm(true);
            this.panel1.Refresh();
            DealToolEnable();
            ReFreshScroll();
        }

        /// <summary>
        /// Sets the panel's scroll area from the content extent: multiple is the larger of 10 and
        /// int(10 * Zoom), and each dimension is the larger of (extent / 10) * multiple and a fixed
        /// floor times multiple. Example: Zoom 1.5 gives multiple 15; a right edge of 2300 gives
        /// 230 * 15 = 3450, above 150 * 15 = 2250, so sizeX is 3450. Below Zoom 1.0 multiple stays
        /// 10, so the scroll area does not shrink under its unzoomed size.
        /// </summary>
        private void ReFreshScroll()
        {
            if (frameType == InterfaceType.IT_NULL)
            {
                // Locations are laid out from a fixed origin of (150, 10) here and used only to
                // measure width.
                var locations = GetCpuModuleLocations(150, 10);
                if (locations.Count == 0)
                {
                    return;
                }
                // The width is taken from the right edge of the last location in the list.
                var maxX = locations.Last() == null ? 0 : locations.Last().rect.Right;
                int multiple_X = (int)(10 * Zoom) >= 10 ? (int)(10 * Zoom) : 10;
                sizeX = ((maxX / 10) * multiple_X) > (150 * multiple_X) ? ((maxX / 10) * multiple_X) : (150 * multiple_X);
                // The CPU frame's scroll height is fixed and does not depend on Zoom.
                sizeY = 500;
            }

            if (frameType == InterfaceType.IT_ETHERCAT)
            {
                int maxX = 0;
                int maxY = 0;
                if (!ObjectMgr.ExistsObject(this._projecthandle, this._netWorkConfigAccess))
                {
                    return;
                }
                NetworkConfigAccess netWorkConfigAccess = ObjectMgr.GetObjectToRead(_projecthandle, this._netWorkConfigAccess).Object as NetworkConfigAccess;
                if (netWorkConfigAccess == null || netWorkConfigAccess.comDevs == null)
                {
                    return;
                }
                ComDevice comDevice = netWorkConfigAccess.comDevs.Find(x => x.comType == frameType && x.comPort == ComPort);
                if (comDevice == null)
                {
                    return;
                }
                // The width follows the first slave in the first comm mode that is flagged as an
                // EtherCAT module; with no such coupler, maxX stays 0 and the 150-unit floor
                // applies.
                var coupler = comDevice.comModes[0].slaveDevices.Find(x => x.isEtherCatModule);
                if (coupler != null)
                {
                    var locations = GetModuleLocations(coupler.guid, coupler.salveDeviveName, 0);
                    maxX = locations.Last() == null ? 0 : locations.Last().rect.Right;
                }

                // Each slave row is 130 units tall below a 140-unit header. Example: 3 slaves give
                // 140 + 390 = 530; at multiple 10 that is 530, below the 1000 floor, so sizeY is
                // 1000.
                maxY = 140 + comDevice.comModes[0].slaveDevices.Count * 130;
                int multiple = (int)(10 * Zoom) >= 10 ? (int)(10 * Zoom) : 10;
                sizeY = ((maxY / 10) * multiple) > (100 * multiple) ? ((maxY / 10) * multiple) : (100 * multiple);
                sizeX = ((maxX / 10) * multiple) > (150 * multiple) ? ((maxX / 10) * multiple) : (150 * multiple);
            }

            // In the CAN frame only the height depends on the slaves; with no matching ComDevice,
            // maxY stays 0 and the 100-unit floor applies, while the width is always 150 *
            // multiple.
            if (frameType == InterfaceType.IT_CAN)
            {
                int maxY = 0;
                if (!ObjectMgr.ExistsObject(this._projecthandle, this._netWorkConfigAccess))
                {
                    return;
                }
                NetworkConfigAccess netWorkConfigAccess = ObjectMgr.GetObjectToRead(_projecthandle, this._netWorkConfigAccess).Object as NetworkConfigAccess;
                if (netWorkConfigAccess == null || netWorkConfigAccess.comDevs == null)
                {
                    return;
                }
                ComDevice comDevice = netWorkConfigAccess.comDevs.Find(x => x.comType == frameType && x.comPort == ComPort);
                if (comDevice != null)
                {
                    maxY = 140 + comDevice.comModes[0].slaveDevices.Count * 130;
                }
                int multiple = (int)(10 * Zoom) >= 10 ? (int)(10 * Zoom) : 10;
                sizeY = (maxY / 10) * multiple > (100 * multiple) ? (maxY / 10) * multiple : (100 * multiple);
                sizeX = 150 * multiple;
            }
            // The 50 added to the height leaves a margin below the lowest content.
            this.panel1.AutoScrollMinSize = new Size(sizeX, sizeY + 50);

        }

        /// <summary>
        /// 增加模块（工程加载时）
        /// </summary>
        public void AddModule(int slotNum, ExtendLocationEnum moduleType, int type, string id, string version, string name, String descrip)
        {
            if (CommFunClass.IsOnlineMode())
            {
                return;
            }
            IMetaObject metaObject = null;
            if (!ObjectMgr.ExistsObject(this._projecthandle, this._LoaclBusAccess))
            {
                return;
            }

            metaObject = ObjectMgr.GetObjectToModify(_projecthandle, this._LoaclBusAccess);
            LoaclBusAccess localBus = metaObject.Object as LoaclBusAccess;
            if (localBus == null)
            {
                return;
            }
            int index = -2;
            // exEnum also marks success: it keeps the IO default until a module is created, and
            // the finally block repositions TempPoint only when it differs from IO.
            ExtendLocationEnum exEnum = ExtendLocationEnum.IO;
            try
            {
                ModuleConfigType moduleConfigType = localBus.GetModuleConfigType(moduleType);
                if (moduleConfigType == null || moduleConfigType.IsMaxCount()) { return; }
                if (moduleConfigType.guid == Guid.Empty)
                {
                    moduleConfigType.guid = CreatModuleParentGuid(moduleType);
                }

                // As in AddCpuIO, the undo record is taken first and removed again if device
                // creation fails.
                AddCPURevokeDatas(localBus, true);
                ModuleConfig moduleconfig = new ModuleConfig(slotNum, name, Guid.Empty, type, id, version, descrip);

                moduleConfigType.moduleCfg.Add(moduleconfig);
                moduleConfigType.Sort();
                var lastIndex = moduleConfigType.moduleCfg.FindLastIndex(x => x.slotNum == slotNum);
                moduleconfig.guid = CommonClass.CreateDeviceObject(moduleConfigType.guid, type, id, version, name, lastIndex, 0);//下层设备
                if (moduleconfig.guid == Guid.Empty)
                {
                    moduleConfigType.moduleCfg.Remove(moduleconfig);
                    CPURevokeDatas.RemoveAt(CPURevokeDatas.Count - 1);

                    return;
                }
                index = moduleconfig.slotNum;
                exEnum = moduleConfigType.moduleType;
                AddCPUComDevice(moduleConfigType, localBus);


            }
            catch (Exception)
            {

            }
            finally
            {
                if (metaObject != null)
                {
                    // Unlike the toolbox path, this finally block is reached only after the early
                    // returns above it have been passed, because the object is opened before the
                    // try block.
                    ObjectMgr.SetObject(metaObject, true, null);
                }
                if (exEnum != ExtendLocationEnum.IO)
                {
                    var module = this.GetCpuModuleLocations(Xloction, Yloction).Find(y => y.slotNum == index && y.moduleType == exEnum);
                    this.TempPoint = module.rect.Location;
                }

                if (_netWorkConfigDeviceTree != null)
                {
                    _netWorkConfigDeviceTree.InitTreeView();
                }
                foreach (IEditorView item in SystemInstances.Engine.Frame.GetEditorViews())
                {
                    if (typeof(NetWorkConfigForm) == item.GetType())
                    {

                        ((NetWorkConfigForm)(item)).UpdateEnableView(true);
                    }
                }
                ComponentManager.Singleton.InstanceFactory.GetSystemInstance<ConfigurationNodeCreator>()
                    .RefleshSyncToDataObjectNet();
            }
            // Reached only when the try block completes; the returns inside try still run the
            // finally block but skip this refresh.
            this.panel1.Refresh();
            DealToolEnable();
            ReFreshScroll();
        }
        #endregion

        /// <summary>
        /// Builds the frame selector: one EtherCAT or CANopen entry for each ComDevice of that type
        /// whose order is nonzero, so the same text can appear more than once, followed by the CPU
        /// entry in every case. It then selects the entry that matches frameType. FindString
        /// matches by prefix and returns the first hit, or -1.
        /// </summary>
        public void InitTsbSelectCombox()
        {
            List<string> lists = new List<string>();

            if (!ObjectMgr.ExistsObject(this._projecthandle, this._netWorkConfigAccess))
            {
                return;
            }
            NetworkConfigAccess netWorkConfigAccess = ObjectMgr.GetObjectToRead(_projecthandle, this._netWorkConfigAccess).Object as NetworkConfigAccess;
            if (netWorkConfigAccess != null && netWorkConfigAccess.comDevs != null)
            {
                if (netWorkConfigAccess != null)
                {
                    netWorkConfigAccess.comDevs.ForEach(x =>
                    {
                        if (x.order != 0 && x.comType == InterfaceType.IT_ETHERCAT)
                        {
                            lists.Add(Res.EtherCatFrame);
                        }
                        if (x.order != 0 && x.comType == InterfaceType.IT_CAN)
                        {
                            lists.Add(Res.CANOpenFrame);
                        }
                    });
                }
            }

            // The CPU entry is added even when the network object is missing or unreadable, except
            // when the object does not exist at all, in which case the method returns before
            // changing the selector.
            lists.Add(Res.CPUFrame);

            this.tsbSelect.Items.Clear();
            lists.ForEach(x => this.tsbSelect.Items.Add(x));
            if (tsbSelect.Items.Count != 0)
            {
                if (frameType == InterfaceType.IT_CAN && this.tsbSelect.FindString(Res.CANOpenFrame) != -1)
                {
                    this.tsbSelect.SelectedIndex = this.tsbSelect.FindString(Res.CANOpenFrame);
                }
                if (frameType == InterfaceType.IT_NULL && this.tsbSelect.FindString(Res.CPUFrame) != -1)
                {
                    this.tsbSelect.SelectedIndex = this.tsbSelect.FindString(Res.CPUFrame);
                }
                if (frameType == InterfaceType.IT_ETHERCAT && this.tsbSelect.FindString(Res.EtherCatFrame) != -1)
                {
                    this.tsbSelect.SelectedIndex = this.tsbSelect.FindString(Res.EtherCatFrame);
                }
            }
        }

        /// <summary>
        /// The image is looked up by the PLC device's name; with no PLC device the result is null.
        /// </summary>
        Bitmap GetPLCBmp()
        {
            var plcDevice = CommonClass.DeviceManager.ThisPLCDeviceInfo();
            if (plcDevice == null) return null;
            return _fileHelper.TryGetImage(plcDevice.name);
        }

        private void InitPlcDev()
        {
            Bitmap plcbmp = GetPLCBmp();
            if (plcbmp != null)
            {
                // The PLC is drawn at half its bitmap size, or as 100 by 100 when no image is
                // found, anchored at firstpoint.
                this.PlcDevRect.Size = new Size(plcbmp.Width / 2, plcbmp.Height / 2);
            }
            else
            {
                this.PlcDevRect.Size = new Size(100, 100);
            }
            this.PlcDevRect.X = firstpoint.X;
            this.PlcDevRect.Y = firstpoint.Y;
        }
        /// <summary>
        /// 放大
        /// </summary>
        void Enlarge()
        {
            // Both offsets evaluate to 0, so the Offset call below leaves Zero where it is and
            // zooming does not move the origin.
            int OffsetX = (int)((0 - this.Zero.X) - ((0 - this.Zero.X) * 1f));
            int OffsetY = (int)((0 - this.Zero.Y) - ((0 - this.Zero.Y) * 1f));
            // Zoom steps by 0.1 and is rounded to one decimal so repeated float additions do not
            // drift, then clamped to MaxZoom; the combo box shows Zoom as a percentage.
            Zoom = (float)Math.Round(Zoom + 0.1f, 1, MidpointRounding.AwayFromZero);
            if (Zoom > MaxZoom)
            {
                Zoom = MaxZoom;
            }
            Zero.Offset(OffsetX, OffsetY);
            this.toolStripComboBox1.Text = (Math.Round(Zoom, 2, MidpointRounding.AwayFromZero) * 100).ToString();
            this.panel1.Refresh();
            DealToolEnable();
            ReFreshScroll();
        }
        /// <summary>
        /// 缩小
        /// </summary>
        void Narrow()
        {
            int OffsetX = (int)((0 - this.Zero.X) - ((0 - this.Zero.X) * 1f));
            int OffsetY = (int)((0 - this.Zero.Y) - ((0 - this.Zero.Y) * 1f));
            // Same step downward, clamped to MinZoom, followed by the same redraw and scroll-size
            // refresh as Enlarge.
            Zoom = (float)Math.Round(Zoom - 0.1f, 1, MidpointRounding.AwayFromZero);
            if (Zoom < MinZoom)
            {
                Zoom = MinZoom;
            }
            Zero.Offset(OffsetX, OffsetY);
            this.toolStripComboBox1.Text = (Math.Round(Zoom, 2, MidpointRounding.AwayFromZero) * 100).ToString();
            this.panel1.Refresh();
            DealToolEnable();
            ReFreshScroll();
        }

        /// <summary>
        /// 复制
        /// </summary>
        public void Copy()
        {
            if (CommFunClass.IsOnlineMode())
            {
                return;
            }
            if (frameType == InterfaceType.IT_NULL)
            {
                var location = GetCpuLocationInfo(TempPoint);
                if (location == null) { return; }
                LoaclBusAccess loaclBusAccess = GetLoaclBusAccessToRead();
                if (loaclBusAccess == null)
                {
                    return;
                }
                var moduleType = loaclBusAccess.GetModuleConfigType(location.cpuEnum);
                if (moduleType == null)
                {
                    return;
                }
                foreach (var item in moduleType.moduleCfg)
                {
                    if (item.slotNum == location.slot)
                    {
                        // The copied slot number is stored, but Paste does not pass it on, so the
                        // pasted module gets a slot chosen by AddModule.
                        this.copyModuleInfo = new CopyModuleInfo(location.cpuEnum, item.type, item.id, item.version, item.moduleName, item.slotNum, item.Description);
                    }
                }
            }
            if (frameType == InterfaceType.IT_ETHERCAT)
            {
                var location = GetPointLocationInfo(TempPoint, false);
                if (location == null || location.frameEnum != FrameLocationEnum.IO)
                {
                    return;
                }
                if (!ObjectMgr.ExistsObject(this._projecthandle, this._netWorkConfigAccess))
                {
                    return;
                }
                NetworkConfigAccess netWorkConfigAccess = ObjectMgr.GetObjectToRead(this._projecthandle, this._netWorkConfigAccess).Object as NetworkConfigAccess;
                if (netWorkConfigAccess == null || netWorkConfigAccess.comDevs == null)
                {
                    return;
                }
                ComDevice comDevice = netWorkConfigAccess.comDevs.Find(x => x.comType == frameType && x.comPort == ComPort);
                if (comDevice == null || !comDevice.IsEnable()) { return; }
                int index = 0;
                foreach (var item in comDevice.comModes[0].slaveDevices)
                {
                    if (item.isEtherCatModule && index == location.order)
                    {
                        foreach (var j in item.moduleConfig)
                        {
                            if (j.slotNum == location.slot)
                            {
                                // The first module with the matching slot inside the selected
                                // coupler is taken.
                                this.copyModuleInfo = new CopyModuleInfo(ExtendLocationEnum.IO, j.type, j.id, j.version, j.moduleName, j.Description);
                                break;
                            }
                        }
                    }
                    // index counts every slave device, not only EtherCAT modules, so
                    // location.order is a position in the full slave list. The break leaves only
                    // the inner module loop.
                    index++;
                }

            }
            this.panel1.Refresh();
            DealToolEnable();
        }

        /// <summary>
        /// 粘贴
        /// </summary>
        public void Paste()
        {
            if (this.copyModuleInfo == null)
            {
                return;
            }
            AddModule(this.copyModuleInfo.moduleType, this.copyModuleInfo.type, this.copyModuleInfo.id, this.copyModuleInfo.version, this.copyModuleInfo.name, this.copyModuleInfo.descritp);

        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // WS_EX_COMPOSITED makes Windows paint the form and its children bottom to top
                // with double buffering, which reduces flicker from the repeated panel redraws.
                cp.ExStyle |= 0x02000000;   // Turn on WS_EX_COMPOSITED 
                return cp;
            }
        }
        /// <summary>
        /// Returns null when no PLC device guid is known; it reads from the primary project rather
        /// than from _projecthandle.
        /// </summary>
        IDeviceObject GetPlcDevice()
        {
            if (CommonClass.GetPLCDeviceOGuid() == Guid.Empty)
            {
                return null;
            }
            return ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle,
                                                             CommonClass.GetPLCDeviceOGuid()).Object as IDeviceObject;
        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {
            // The event's Graphics is not used; the draw methods create their own Graphics on
            // panel1.
            UpdateHardWareConfigForm();

        }
        public void UpdateHardWareConfigForm()
        {
            // No drawing is done once CloseForm is set.
            if (CloseForm)
            {
                return;
            }
            if (frameType == InterfaceType.IT_NULL)
            {
                DrawCPUFrame();
            }
            else if (frameType == InterfaceType.IT_CAN)
            {
                DrawCANFrame();
            }
            else if (frameType == InterfaceType.IT_ETHERCAT)
            {
                DrawEtherCat();
            }

        }

        /// <summary>
        /// The rectangle and TempPoint are both converted to display coordinates, so the hit test
        /// follows zoom. When the point lies inside, the image gets an outline and the method
        /// returns true, which lets the caller tell which item is selected.
        /// </summary>
        private bool DrawBitmap(Bitmap bmp, Rectangle r)
        {
            Point p = LocalToShow(TempPoint);
            using Graphics g = panel1.CreateGraphics();
            g.DrawImage(bmp, LocalToShow(r));
            if (LocalToShow(r).Contains(p))
            {
                g.DrawRectangle(backPen, LocalToShow(r));
                return true;
            }
            return false;

        }
        /// <summary>
        /// Same hit test and outline as DrawBitmap, for items drawn as a plain steel-blue box
        /// instead of an image.
        /// </summary>
        private bool DrawRect(Rectangle r)
        {
            Point p = LocalToShow(TempPoint);
            using Graphics g = panel1.CreateGraphics();
            g.FillRectangle(Brushes.SteelBlue, LocalToShow(r));
            if (LocalToShow(r).Contains(p))
            {
                g.DrawRectangle(backPen, LocalToShow(r));
                return true;
            }
            return false;
        }
        /// <summary>
        /// EX modules are labeled with their slot number and other types with the enum name; BD
        /// modules also get a 20 by 20 green square at their center. The font is 10 points at Zoom
        /// 1.0 and scales linearly with Zoom.
        /// </summary>
        void DrawString(ModuleLocation m)
        {
            using var g = panel1.CreateGraphics();
            using var stringFormat = new StringFormat();
            stringFormat.LineAlignment = StringAlignment.Center; //垂直居中
            stringFormat.Alignment = StringAlignment.Center;//水平居中
            string slotNumStr = m.moduleType == ExtendLocationEnum.EX ? m.slotNum.ToString() : m.moduleType.ToString();
            Point p = new Point { X = m.rect.X + m.rect.Width / 2, Y = m.rect.Y + m.rect.Height / 2 };
            if (m.moduleType == ExtendLocationEnum.BD)
            {
                var r = new Rectangle(p.X - 10, p.Y - 10, 20, 20);
                g.FillRectangle(Brushes.LightGreen, LocalToShow(r));
            }
            using var font = new Font("微软雅黑", Zoom * 10);
            g.DrawString(slotNumStr, font, Brushes.White, LocalToShow(p), stringFormat);

        }




        /// <summary>
        /// Finds the module whose rectangle, laid out from Xloction and Yloction, contains
        /// TempPoint. When its ModuleConfig exists, the method can push that selection to the
        /// device tree and then fills the output window with the local-bus modules, marking the
        /// selected one.
        /// </summary>
        void ShowCpuInfo(bool isDeviceSelectedSync)
        {
            LoaclBusAccess loaclBusAccess = GetLoaclBusAccessToRead();
            if (loaclBusAccess == null)
            {
                return;
            }
            var locations = GetCpuModuleLocations(Xloction, Yloction);
            var cpuModule = locations.Find(x => x.rect.Contains(TempPoint));
            if (cpuModule == null) { return; }
            var moduleType = loaclBusAccess.GetModuleConfigType(cpuModule.moduleType);
            if (moduleType == null) { return; }
            var imodule = moduleType.moduleCfg.Find(x => x.slotNum == cpuModule.slotNum);
            if (imodule != null)
            {

                // The output lists every ED, BD and EX module whose project object exists, in that
                // order, with the selected guid passed alongside. Dictionary.Add throws if a guid
                // repeats.
                Dictionary<Guid, string[]> keyValues = new Dictionary<Guid, string[]>();
                if (isDeviceSelectedSync)
                {
                    CommonClass.DeviceSelectedSync(imodule.guid);
                }
                loaclBusAccess.GetModuleConfigType(ExtendLocationEnum.ED).moduleCfg.FindAll(x => ObjectMgr.ExistsObject(ProjectHandle, x.guid)).ForEach(x =>
                {
                    keyValues.Add(x.guid, new string[] { x.slotNum.ToString(),
                       ObjectMgr.GetMetaObjectStub(ProjectHandle, x.guid).Name, x.Description });
                });
                loaclBusAccess.GetModuleConfigType(ExtendLocationEnum.BD).moduleCfg.FindAll(x => ObjectMgr.ExistsObject(ProjectHandle, x.guid)).ForEach(x =>
                {
                    keyValues.Add(x.guid, new string[] { x.slotNum.ToString(),
                       ObjectMgr.GetMetaObjectStub(ProjectHandle, x.guid).Name, x.Description });
                });
                loaclBusAccess.GetModuleConfigType(ExtendLocationEnum.EX).moduleCfg.FindAll(x => ObjectMgr.ExistsObject(ProjectHandle, x.guid)).ForEach(x =>
                {
                    keyValues.Add(x.guid, new string[] { x.slotNum.ToString(),
                       ObjectMgr.GetMetaObjectStub(ProjectHandle, x.guid).Name, x.Description });
                });
                this._outputWnd.AddRow(keyValues, imodule.guid);
            }
        }

        /// <summary>
        /// A hit on the PLC rectangle is handled first and ends the call. Otherwise each slave row
        /// is rebuilt with the same geometry used for drawing and tested against TempPoint: X is
        /// PlcDevRect.X, Y is PlcDevRect.Bottom + 30 + j * 130, and the size is half the slave
        /// bitmap. Example: with Bottom 200, the third slave (j = 2) starts at Y = 490.
        /// </summary>
        void ShowCanInfo(bool isDeviceSelectedSync)
        {

            if (PlcDevRect.Contains(TempPoint))
            {
                var device = GetPlcDevice();
                if (device == null)
                {
                    return;
                }
                if (isDeviceSelectedSync)
                {
                    CommonClass.DeviceSelectedSync(device.MetaObject.ObjectGuid);
                }
                // Slot column is "0" for the PLC and for every CAN slave.
                this._outputWnd.AddRow(new[] { "0", device.DeviceInfo.Name, device.DeviceInfo.Description },
                    device.MetaObject.ObjectGuid);

                return;
            }
            if (!ObjectMgr.ExistsObject(this._projecthandle, this._netWorkConfigAccess))
            {
                return;
            }
            NetworkConfigAccess netWorkConfigAccess = ObjectMgr.GetObjectToRead(_projecthandle, this._netWorkConfigAccess).Object as NetworkConfigAccess;
            if (netWorkConfigAccess != null && netWorkConfigAccess.comDevs != null)
            {
                for (int i = 0; i < netWorkConfigAccess.comDevs.Count; i++)
                {
                    if (netWorkConfigAccess.comDevs[i].comType == frameType && netWorkConfigAccess.comDevs[i].comPort == ComPort)
                    {

                        for (int j = 0; j < netWorkConfigAccess.comDevs[i].comModes[0].slaveDevices.Count; j++)
                        {
                            var module = netWorkConfigAccess.comDevs[i].comModes[0].slaveDevices[j];
                            var r = new Rectangle(new Point(PlcDevRect.X, PlcDevRect.Bottom + 30 + j * 130), GetSlaveBmpSize(module.salveDeviveName));
                            if (r.Contains(TempPoint))
                            {
                                if (isDeviceSelectedSync)
                                {
                                    CommonClass.DeviceSelectedSync(module.guid);
                                }
                                // Every slave row that contains the point is added; the loop does
                                // not stop at the first hit.
                                this._outputWnd.AddRow(new[] { "0", module.salveDeviveName, module.Description }, module.guid);
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// 获取dp从站BMP图片的大小
        /// </summary>
        private Size GetSlaveBmpSize(string name)
        {
            // Slaves use half their bitmap size, matching the PLC scaling in InitPlcDev.
            Bitmap bmp = GetSlaveBmp(name);
            return new Size(bmp.Width / 2, bmp.Height / 2);
        }
        /// <summary>
        ///  获取Slave的图片
        /// </summary>
        private Bitmap GetSlaveBmp(string name)
        {
            // Slave images are looked up per frame type as well as by name.
            return _fileHelper.TryGetImage(frameType, name);
        }

        /// <summary>
        /// Maps BD, ED and EX to their guide image names and loads that image from the file helper.
        /// </summary>
        private Bitmap GetGuidBmp(ExtendLocationEnum e)
        {
            string name = "";
            if (e == ExtendLocationEnum.BD)
            {
                name = "BDGuide";
            }
            else if (e == ExtendLocationEnum.ED)
            {
                name = "EDGuide";
            }
            else if (e == ExtendLocationEnum.EX)
            {
                name = "EXGuide";
            }
            return _fileHelper.TryGetImage(name);
        }


    }
}
