/*
 * Draws the hardware configuration panel, tests clicks against it and sets the toolbar state for
 * three frame kinds chosen by frameType: the CPU local bus (IT_NULL), CAN and EtherCAT, the latter
 * two read from the NetworkConfigAccess entry whose comType and comPort match this form. Layout is
 * kept in local coordinates and mapped to panel pixels by LocalToShow, which scales by Zoom and
 * adds the Zero offset; MousePointToLocal maps back the other way. Slaves are stacked below the
 * PLC rectangle at a fixed 130-unit pitch, and drawing, hit testing and the property output each
 * recompute that same formula. TempPoint holds the selected point in local coordinates; the
 * highlight, the output rows and the toolbar all read it. Only the first entry of comModes is used
 * for slaves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Views;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.DeviceEditor;
using SyviNia;
using DeviceConfigurationEditor.Controller;
using DeviceConfigurationEditor.Util;
using static _3S.CoDeSys.Core.SystemInstances;
using DeviceConfigurationEditor.HardworkConfigObject;
using System.Drawing.Imaging;
using _3S.CoDeSys.Core.Commands;

namespace DeviceConfigurationEditor.UI
{
    public partial class HardWareConfigForm : Form, IEditorView
    {
        #region 属性调用子窗口处理

        //联机状态属性更新处理
        private void ShowEtherCatInfo(bool isDeviceSelectedSync)
        {
            //如果点到了PLC主站区域
            if (IsSelectThis(PlcDevRect))
            {
                // Hit order: the PLC area is tested first, then each slave of the matching port,
                // top to bottom. For a remote-IO slave its module slots are tested after the slave
                // itself. The first hit writes its rows to _outputWnd and ends the method, and a
                // click on nothing writes nothing.
                IDeviceObject plc = GetPlcDevice();//获取PLC对象
                if (plc == null)
                    return;
                // The device tree selection follows only when the caller asks for it, while the
                // output row is written either way.
                if (isDeviceSelectedSync)
                {
                    CommonClass.DeviceSelectedSync(plc.MetaObject.ObjectGuid);//设备树选择同步
                }
                // The PLC row is keyed by its object guid and always shows slot "0".
                _outputWnd.AddRow(new string[] { "0", plc.DeviceInfo.Name, plc.DeviceInfo.Description }, plc.MetaObject.ObjectGuid);
                return;
            }

            //如果对象都不存在直接退出
            if (!SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _netWorkConfigAccess))
            {
                return;
            }

            // Slaves come from the project's network configuration object, which is read only here
            // and never changed.
            NetworkConfigAccess nac = SystemInstances.ObjectMgr.GetObjectToRead(_projecthandle, _netWorkConfigAccess).Object as NetworkConfigAccess;//获取网口配置对象
            if (nac == null || nac.comDevs == null)
                return;

            // Only the port matching this form's frame type and port number is shown, and a
            // disabled port shows no slave information at all.
            ComDevice com = nac.comDevs.Find((x) => x.comType == this.frameType && x.comPort == this.ComPort);//获取对应网口的对象
            if (com == null || !com.IsEnable())
                return;

            // Copying PlcDevRect keeps every slave at the PLC's X, so only Y and Size change per
            // slave.
            Rectangle rect = PlcDevRect;
            for (int i = 0; i < com.comModes[0].slaveDevices.Count; i++)
            {
                SlaveDevive slave = com.comModes[0].slaveDevices[i];//遍历所有从站设备
                // Slave i sits 30 units below the PLC and 130 units below the slave before it;
                // with PlcDevRect.Bottom = 100, slave 2 starts at Y = 100 + 30 + 260 = 390. This
                // must match the drawing code so clicks land on what is shown.
                rect.Y = PlcDevRect.Bottom + 30 + i * 130;//设置从站的坐标
                rect.Size = GetSlaveBmpSize(slave.salveDeviveName);//设置从站的尺寸

                if (IsSelectThis(rect))//判断是否是点到该从站的区域
                {
                    // One row per object, keyed by guid: the slave with slot "0", then its modules
                    // with their slot numbers.
                    Dictionary<Guid, string[]> keyValues = new Dictionary<Guid, string[]>();

                    //如果对象都不存在直接退出
                    if (!SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, slave.guid))
                        return;

                    keyValues.Add(slave.guid, new string[] { "0", SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, slave.guid).Name, slave.Description });

                    // Dictionary.Add throws on a repeated guid, so the module guids of a slave
                    // must differ from each other and from the slave's own guid. Modules whose
                    // project object no longer exists are left out.
                    slave.moduleConfig.FindAll((x) => SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, x.guid)).ForEach((x) => keyValues.Add(x.guid, new string[] { x.slotNum.ToString(), SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, x.guid).Name, x.Description }));
                    if (isDeviceSelectedSync)
                    {
                        CommonClass.DeviceSelectedSync(slave.guid);//设备树选择同步
                    }
                    _outputWnd.AddRow(keyValues, slave.guid);
                    return;
                }

                //如果是远程IO
                if (slave.isEtherCatModule)
                {
                    //获取从站模块的坐标
                    List<ModuleLocation> locations = GetModuleLocations(slave.guid, slave.salveDeviveName, i);
                    // Module slot rectangles for slave i come from GetModuleLocations, and the
                    // first one containing the selection is taken.
                    ModuleLocation ml= locations.Find((x) => IsSelectThis(x.rect));
                    if(ml!=null)
                    {
                        // A slot with no module configured in it yields no output, and the loop
                        // moves on to the next slave.
                        ModuleConfig module = slave.moduleConfig.Find((x) => x.slotNum == ml.slotNum);
                        if (module != null)
                        {
                            Dictionary<Guid, string[]> keyValues = new Dictionary<Guid, string[]>();

                            //如果对象都不存在直接退出
                            if (!SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, slave.guid))
                                return;

                            keyValues.Add(slave.guid, new string[] { "0", SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, slave.guid).Name, slave.Description });
                            
                            // Unlike the filtered list above, a single module whose project object
                            // is missing ends the method here with no row written.
                            foreach (var item in slave.moduleConfig)
                            {
                                //如果对象都不存在直接退出
                                if (!SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, item.guid))
                                    return;

                                keyValues.Add(item.guid, new string[] { item.slotNum.ToString(), SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, item.guid).Name, item.Description });
                            }

                            if (isDeviceSelectedSync)
                            {
                                CommonClass.DeviceSelectedSync(module.guid);//设备树选择同步
                            }
                            // The same slave-and-modules rows are shown, but the selected row is
                            // the clicked module instead of the slave.
                            _outputWnd.AddRow(keyValues, module.guid);
                            return;
                        }
                    }
                }
            }
        }

        bool IsSelectThis(Rectangle r)
        {
            // TempPoint and the rectangle are both mapped to panel pixels, so the test uses the
            // same rounded size, with its extra pixel of height, that was drawn.
            Point p = LocalToShow(TempPoint);
            if (LocalToShow(r).Contains(p))
            {
                return true;
            }
            return false;
        }
        #endregion

        #region 绘制所有从站设备（通用）
        void DrawSlotNum(Graphics g, Rectangle r, string str)
        {
            // The label is centred under the rectangle, slotNumFontSize local units below its
            // bottom edge, and is mapped to pixels with the rest of the layout.
            Point pos = new Point(r.X + r.Width / 2, r.Bottom + slotNumFontSize);
            using StringFormat f = new StringFormat();
            f.LineAlignment = StringAlignment.Center;
            f.Alignment = StringAlignment.Center;
            using Font font = new Font("微软雅黑", this.Zoom * slotNumFontSize);
            g.DrawString(str, font, Brushes.Red, LocalToShow(pos), f);
        }
        #region cpu框架绘制
        void DrawCPUFrame()
        {
            #region 获取数据
            using Graphics g = panel1.CreateGraphics();//获取图形处理对象
            // The panel is cleared before the local bus is read, so a missing local bus leaves a
            // blank panel.
            g.Clear(Color.White);//清空背景

            LoaclBusAccess local = this.GetLoaclBusAccessToRead();
            if (local == null) return;
            #endregion

            #region 绘制
            // Slot positions start from the Xloction and Yloction origin; each location carries
            // its rectangle, module type and slot number.
            List<ModuleLocation> lists = GetCpuModuleLocations(Xloction, Yloction);
            for (int j = 0; j < lists.Count; j++)
            {
                // A location whose module type has no configuration entry is skipped, so nothing
                // is drawn there, not even the insert hint.
                ModuleConfigType config = local.GetModuleConfigType(lists[j].moduleType);
                if (config != null)
                {
                    ModuleConfig module = config.moduleCfg.Find((x => x.slotNum == lists[j].slotNum));//获取对应的槽号模块(包括网口卡模块，基础扩展IO模块和智能功能模块)
                    if (module != null)//绘制已插入的模块
                    {
                        DrawSlotNum(g, lists[j].rect, module.slotNum.ToString());
                        // The BD slot is drawn as the PLC bitmap, which in turn overlays the BD
                        // module picture.
                        if (config.moduleType == ExtendLocationEnum.BD)
                        {
                            DrawPlcBitmap(lists[j].rect);
                        }
                        else
                        {
                            Bitmap bmp = GetBmp(module.type, module.id, ModuleType.IO_MODULE);
                            DrawBitmap(bmp, lists[j].rect);
                        }
                    }
                    else//绘制插入提示
                    {
                        // An empty slot shows the guide image for its module type, marking where a
                        // module can be inserted.
                        Bitmap bmp = GetGuidBmp(config.moduleType);
                        DrawBitmap(bmp, lists[j].rect);
                    }
                }
            }
            #endregion
        }
        #endregion

        #region can框架绘制
        void DrawCANFrame()
        {
            #region 绘制
            using Graphics g = panel1.CreateGraphics();//获取图形处理对象
            g.Clear(Color.White);//清空背景
            // The PLC is drawn first at PlcDevRect because the first connector line starts from
            // it.
            DrawPlcBitmap(PlcDevRect);
            #endregion

            #region 绘制从站
            //如果对象都不存在直接退出
            if (!SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _netWorkConfigAccess))
            {
                return;
            }
            //获取网口配置对象
            NetworkConfigAccess nac = SystemInstances.ObjectMgr.GetObjectToRead(_projecthandle, _netWorkConfigAccess).Object as NetworkConfigAccess;
            if (nac != null && nac.comDevs != null)
            {
                // Every port entry matching the frame type and port is drawn, and unlike the
                // EtherCAT view there is no IsEnable check.
                for (int i = 0; i < nac.comDevs.Count; i++)
                {
                    if (nac.comDevs[i].comType == this.frameType && nac.comDevs[i].comPort == this.ComPort)
                    {
                        // last starts as the PLC rectangle, so the first line joins the PLC to
                        // slave 0 and each later line joins a slave to the one below it.
                        Rectangle last = PlcDevRect;
                        for (int j = 0; j < nac.comDevs[i].comModes[0].slaveDevices.Count; j++)
                        {
                            #region 绘制从站图片及分支切换
                            SlaveDevive slave = nac.comDevs[i].comModes[0].slaveDevices[j];
                            Rectangle cur = new Rectangle(new Point(PlcDevRect.X, PlcDevRect.Bottom + 30 + j * 130), GetSlaveBmpSize(slave.salveDeviveName)); //计算新的f对象区域

                            Point[] points = GetPoints(last, cur);
                            using Pen pen = new Pen(Color.Blue, 3 * Zoom);
                            g.DrawLines(pen, points);
                            last = cur;
                            Bitmap bmp = GetSlaveBmp(slave.salveDeviveName);
                            DrawBitmap(bmp, cur);
                            #endregion
                        }
                    }
                }
            }
            #endregion
        }

        void DrawPlcBitmap(Rectangle rectTemp)
        {
            using Graphics g = panel1.CreateGraphics();//获取图形处理对象
            // A missing PLC bitmap ends the method before the highlight and BD overlay are drawn.
            Bitmap plcBmp = GetPLCBmp();
            if (plcBmp == null) return;
            g.DrawImage(plcBmp, this.LocalToShow(rectTemp));
            //如果选中则绘制辉光
            if (rectTemp.Contains(TempPoint))
            {
                g.DrawRectangle(backPen, LocalToShow(rectTemp));
            }

            //获取本地总线访问对象
            LoaclBusAccess local = this.GetLoaclBusAccessToRead();
            if (local == null) return;
            // Only the first module of the BD entry is drawn; any further entries in moduleCfg are
            // not shown here.
            ModuleConfigType config = local.GetModuleConfigType(ExtendLocationEnum.BD);//获取导轨为2的扩展模块
            if (config.moduleCfg.Count > 0)
            {
                Bitmap bdBmp = GetBmp(config.moduleCfg[0].type, config.moduleCfg[0].id, ModuleType.IO_MODULE);
                // The module picture sits 26 and 29 local units inside the PLC's top-left corner
                // at half its bitmap size; a 60×40 bitmap takes a 30×20 area.
                Rectangle rect = new Rectangle(rectTemp.X + 26, rectTemp.Y + 29, bdBmp.Width / 2, bdBmp.Height / 2);//要绘制的区域坐标
                using Bitmap bdCopy = new Bitmap(bdBmp);
                g.DrawImage(bdCopy, this.LocalToShow(rect));
            }
        }
        #endregion

        #region 绘制ethercat通讯
        void DrawEtherCat()
        {
            #region 绘制
            using Graphics g = panel1.CreateGraphics();//获取图形处理对象
            // Same start as the CAN view: clear, draw the PLC, then chain the slaves below it.
            g.Clear(Color.White);//清空背景
            DrawPlcBitmap(PlcDevRect);
            #endregion

            #region 绘制ethercat从站设备图片及切换
            //如果对象都不存在直接退出
            if (!SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _netWorkConfigAccess))
            {
                return;
            }
            //获取网口配置对象
            NetworkConfigAccess nac = SystemInstances.ObjectMgr.GetObjectToRead(_projecthandle, _netWorkConfigAccess).Object as NetworkConfigAccess;//获取网口配置对象
            if (nac == null || nac.comDevs == null)
                return;

            ComDevice com = nac.comDevs.Find((x) => x.comType == this.frameType && x.comPort == this.ComPort);//获取对应网口的对象
            // With no matching port, or a disabled one, only the PLC stays on the panel.
            if (com == null || !com.IsEnable())
                return;

            Rectangle last = PlcDevRect;
            for (int i = 0; i < com.comModes[0].slaveDevices.Count; i++)
            {
                SlaveDevive slave = com.comModes[0].slaveDevices[i];
                // Same stacked position as ShowEtherCatInfo and GetPointLocationInfo, so hits
                // match the pictures.
                Rectangle cur = new Rectangle(new Point(PlcDevRect.X, PlcDevRect.Bottom + 30 + i * 130), GetSlaveBmpSize(slave.salveDeviveName)); //计算新的f对象区域

                //绘制连接线
                Point[] points = GetPoints(last, cur);
                using Pen pen = new Pen(Color.Blue, 3 * Zoom);
                g.DrawLines(pen, points);
                last = cur;

                //绘制从站
                Bitmap eBmp = GetSlaveBmp(slave.salveDeviveName);
                DrawBitmap(eBmp, cur);
                //绘制所有的附属模块（如果有）
                if (slave.isEtherCatModule)
                {
                    //循环遍历第i个网口上的第i从站设备
                    int j = 1;
                    // Each slot location of a remote-IO slave shows its module's bitmap and slot
                    // number when occupied, and the EX guide image when empty.
                    GetModuleLocations(slave.guid, slave.salveDeviveName, i).ForEach((loction) =>
                    {
                        ModuleConfig module = slave.moduleConfig.Find((x => x.slotNum == loction.slotNum));
                        if (module != null)//绘制
                        {
                            Bitmap moduleBmp = GetBmp(module.type, module.id, ModuleType.ETHERCAT_MODULE);
                            DrawBitmap(moduleBmp, loction.rect);
                            DrawSlotNum(g, loction.rect, module.slotNum.ToString());
                        }
                        else  //插入
                        {
                            Bitmap bmp = GetGuidBmp(ExtendLocationEnum.EX);
                            DrawBitmap(bmp, loction.rect);
                        }
                        j++;
                    });
                }
            }
            #endregion
        }
        #endregion
        #endregion

        #region 判断坐标命中处理

        #region cpu
        //判断某坐标是否在cpu模块内
        CpuLocationInfo GetCpuLocationInfo(Point p)
        {
            // p must already be in local coordinates (see MousePointToLocal); the first slot
            // rectangle containing it wins, and a miss returns null.
            List<ModuleLocation> lists = GetCpuModuleLocations(Xloction, Yloction);
            foreach (var item in lists)
            {
                if (item.rect.Contains(p))
                {
                    return new CpuLocationInfo(item.moduleType, item.slotNum);
                }
            }
            return null;
        }
        #endregion

        #region EtherCat
        //判断点击的点是在哪类型的模块里
        LocationInfo GetPointLocationInfo(Point p, bool isGetEnableSlotNum = false)
        {
            //如果对象都不存在直接退出
            if (!SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _netWorkConfigAccess))
            {
                return null;
            }
            //获取网口配置对象
            NetworkConfigAccess nac = SystemInstances.ObjectMgr.GetObjectToRead(_projecthandle, _netWorkConfigAccess).Object as NetworkConfigAccess;
            if (nac == null || nac.comDevs == null)
                return null;

            // The PLC test comes after the network configuration is read, so if that object is
            // missing even a PLC click returns null. The PLC result carries Guid.Empty instead of
            // the PLC's guid.
            if (PlcDevRect.Contains(p))
            {
                return new LocationInfo(FrameLocationEnum.PLC, -1, -1, Guid.Empty);
            }

            ComDevice com = nac.comDevs.Find((x) => x.comType == this.frameType && x.comPort == this.ComPort);//获取对应网口的对象
            if (com == null || !com.IsEnable())
                return null;

            // j counts slaves on the port and becomes the order of the result, matching the index
            // used for layout.
            int j = 0;
            foreach (var item in com.comModes[0].slaveDevices)
            {
                Size slaveSize = GetSlaveBmpSize(item.salveDeviveName);//计算新的f对象区域
                Rectangle cur = new Rectangle(new Point(PlcDevRect.X, PlcDevRect.Bottom + 30 + j * 130), slaveSize);
                if (cur.Contains(p))
                {
                    return new LocationInfo(FrameLocationEnum.SLAVE, j, -1, item.guid);
                }
                if (item.isEtherCatModule)//如果是远程模块
                {
                    //循环遍历第i个网口上的从站设备的远程模块
                    List<ModuleLocation> locations = GetModuleLocations(item.guid, item.salveDeviveName, j);
                    //不需要获取开放槽，只需要知道是否点到绘制区
                    if (!isGetEnableSlotNum)
                    {
                        ModuleLocation mL = locations.Find((x) => x.rect.Contains(p));
                        if (mL != null)
                        {
                            return new LocationInfo(FrameLocationEnum.IO, j, mL.slotNum, item.guid);
                        }
                    }
                    else//需要获取可插入及已插入的开放槽
                    {
                        foreach (var mL in locations)
                        {
                            if (mL.rect.Contains(p))
                            {
                                //未插入的槽直接返回
                                ModuleConfig mC = item.moduleConfig.Find((x) => x.slotNum == mL.slotNum);
                                // In the insert-position case an empty slot returns its own
                                // number.
                                if (mC == null)
                                {
                                    return new LocationInfo(FrameLocationEnum.IO, j, mL.slotNum, item.guid);
                                }

                                //已插入的则取可插入模块的槽号
                                int slot = item.GetSlotNum();//插入模块的槽号
                                if (locations.Find((x) => x.slotNum == slot) != null)
                                {
                                    return new LocationInfo(FrameLocationEnum.IO, j, slot, item.guid);
                                }
                            }
                        }
                    }
                }
                j++;

            }
            return null;
        }
        #endregion

        #region CAN
        //判断点击的点是在哪类型的模块里

        LocationInfo GetCanLocationInfo(Point p)
        {
            //如果对象都不存在直接退出
            if (!SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _netWorkConfigAccess))
            {
                return null;
            }
            //获取网口配置对象
            NetworkConfigAccess nac = SystemInstances.ObjectMgr.GetObjectToRead(_projecthandle, _netWorkConfigAccess).Object as NetworkConfigAccess;
            if (nac == null || nac.comDevs == null)
                return null;

            // Unlike the EtherCAT test, the CAN PLC result carries the PLC's real object guid.
            if (PlcDevRect.Contains(p))
            {
                IDeviceObject plc = GetPlcDevice();
                return new LocationInfo(FrameLocationEnum.PLC, -1, -1, plc.MetaObject.ObjectGuid);
            }

            ComDevice com = nac.comDevs.Find((x) => x.comType == this.frameType && x.comPort == this.ComPort);//获取对应网口的对象
            if (com == null || !com.IsEnable())
                return null;

            int j = 0;
            // cur starts as the PLC rectangle so its X is kept; only Y and Size are updated per
            // slave.
            Rectangle cur = PlcDevRect;
            foreach (var item in com.comModes[0].slaveDevices)
            {
                // The hit area is the slave's bitmap size, as drawn.
                cur.Y = PlcDevRect.Bottom + 30 + j * 130;//计算新的f对象区域
                cur.Size = GetSlaveBmpSize(item.salveDeviveName);
                if (cur.Contains(p))
                {
                    return new LocationInfo(FrameLocationEnum.SLAVE, j, -1, item.guid);
                }
                j++;
            }
            return null;
        }
        #endregion

        //设置当前编辑的点
        void SetCurrentPoint(int index)
        {
            //如果对象都不存在直接退出
            if (!SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _netWorkConfigAccess))
            {
                return;
            }
            //获取网口配置对象
            NetworkConfigAccess nac = SystemInstances.ObjectMgr.GetObjectToRead(_projecthandle, _netWorkConfigAccess).Object as NetworkConfigAccess;
            if (nac == null || nac.comDevs == null)
                return;

            ComDevice com = nac.comDevs.Find((x) => x.comType == this.frameType && x.comPort == this.ComPort);//获取对应网口的对象
            if (com == null || !com.IsEnable())
                return;

            int j = 0;
            foreach (var item in com.comModes[0].slaveDevices)
            {
                // Only a remote-IO slave at the given index moves the selection; any other index
                // leaves TempPoint unchanged.
                if (item.isEtherCatModule && j == index)//如果是远程模块
                {
                    //循环遍历第i个网口上的从站设备的远程模块
                    List<ModuleLocation> locations = GetModuleLocations(item.guid, item.salveDeviveName, j);
                    foreach (var loc in locations)
                    {
                        // TempPoint becomes the top-left corner of the slot numbered
                        // GetLastSlotNum. Rectangle.Contains includes the top and left edges, so
                        // later selection tests treat that slot as selected.
                        if (loc.slotNum == item.GetLastSlotNum())
                        {
                            TempPoint = loc.rect.Location;
                            return;
                        }
                    }

                }
                j++;
            }

            return;
        }
        #endregion

        #region 小型工具函数
        /// <summary>
        /// Builds a six-point connector around the left side of the stack. For A = (0,0,100,50) and
        /// B.Bottom = 180 the local points are (90,50), (90,70), (-30,70), (-30,190), (10,190),
        /// (10,180): down from A, left, down past B, right and up into B's bottom. B's X is not
        /// used because slaves share the PLC's X.
        /// </summary>
        Point[] GetPoints(Rectangle rectA, Rectangle rectB)
        {
            List<Point> points = new List<Point>();
            points.Add(LocalToShow(new Point(rectA.Right - 10, rectA.Bottom)));
            points.Add(LocalToShow(new Point(rectA.Right - 10, rectA.Bottom + 20)));
            points.Add(LocalToShow(new Point(rectA.X - 30, rectA.Bottom + 20)));
            points.Add(LocalToShow(new Point(rectA.X - 30, rectB.Bottom + 10)));
            points.Add(LocalToShow(new Point(rectA.X + 10, rectB.Bottom + 10)));
            points.Add(LocalToShow(new Point(rectA.X + 10, rectB.Bottom)));
            return points.ToArray();
        }

        /// <summary>
        /// The toolbar updater is chosen by frameType, and any other frame type leaves the buttons
        /// as they are.
        /// </summary>
        public void DealToolEnable()
        {
            if (frameType == InterfaceType.IT_NULL)
            {
                UpdateCpuToolStrip();
            }
            if (frameType == InterfaceType.IT_CAN)
            {
                UpdateCanToolStrip();
            }

            if (frameType == InterfaceType.IT_ETHERCAT)
            {
                UpdateEthercatToolStrip();
            }
        }
        #region CPU工具栏更新
        void UpdateCpuToolStrip()
        {
            //获取本地总线访问对象
            LoaclBusAccess local = this.GetLoaclBusAccessToRead();
            // Without a local bus the method returns before touching any button, so they keep
            // their previous state.
            if (local == null) return;

            // Delete and copy start disabled and are enabled only if the scan below finds the
            // selection on an occupied slot.
            tsbDelete.Enabled = false;
            tsbCopy.Enabled = false;

           
            List<ModuleLocation> lists = GetCpuModuleLocations(Xloction, Yloction);
            bool isMax = false;
            for (int j = 0; j < lists.Count; j++)
            {
                ModuleConfigType config = local.GetModuleConfigType(lists[j].moduleType);
                if (config != null)
                {
                    ModuleConfig module = config.moduleCfg.Find((x => x.slotNum == lists[j].slotNum));//获取对应的槽号模块(包括网口卡模块，基础扩展IO模块和智能功能模块)
                    if (module != null)//已插入的模块
                    {
                        // The selection test uses local coordinates; online mode blocks all
                        // editing.
                        if (lists[j].rect.Contains(TempPoint) && !CommFunClass.IsOnlineMode())
                        {
                            tsbDelete.Enabled = true;
                            // When the slot's type has reached its maximum count, copy stays off
                            // and paste is disabled below too, since another copy could not be
                            // placed.
                            if (!config.IsMaxCount())
                            {
                                tsbCopy.Enabled = true;
                            }
                            else
                            {
                                isMax = true;
                            }
                        }
                    }
                }
            }

            tsbUpdate.Enabled = !CommFunClass.IsOnlineMode();
            // Paste needs something in copyModuleInfo, offline mode, and a selected type that is
            // not full.
            tsbPaste.Enabled = !(copyModuleInfo == null || CommFunClass.IsOnlineMode() || isMax);
            tsbEnlarge.Enabled = !(Zoom >= MaxZoom);
            tsbNarrow.Enabled = !(Zoom <= MinZoom);
            // Undo and redo for the CPU frame use their own CPURevokeDatas and CPURedoDatas
            // stacks, separate from the network frames.
            tsbRevoke.Enabled = !(CPURevokeDatas.Count == 0 || CommFunClass.IsOnlineMode());
            tsbRedo.Enabled = !(CPURedoDatas.Count == 0 || CommFunClass.IsOnlineMode());
        }
        #endregion

        #region Can处理工具栏
        void UpdateCanToolStrip()
        {
            // The CAN view supports no editing, undo or redo; only the zoom buttons follow the
            // current Zoom.
            tsbUpdate.Enabled = false;
            tsbCopy.Enabled = false;
            tsbPaste.Enabled = false;
            tsbDelete.Enabled = false;
            tsbEnlarge.Enabled = !(Zoom >= MaxZoom);
            tsbNarrow.Enabled = !(Zoom <= MinZoom);

            tsbRevoke.Enabled = false;
            tsbRedo.Enabled = false;
        }
        #endregion

        #region EtherCat处理工具栏
        void UpdateEthercatToolStrip()
        {
            //如果对象都不存在直接退出
            if (!SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _netWorkConfigAccess))
            {
                return;
            }
            //获取网口对象
            NetworkConfigAccess nac = SystemInstances.ObjectMgr.GetObjectToRead(_projecthandle, _netWorkConfigAccess).Object as NetworkConfigAccess;
            if (nac == null || nac.comDevs == null)
                return;

            ComDevice com = nac.comDevs.Find((x) => x.comType == this.frameType && x.comPort == this.ComPort);//获取对应网口的对象
            if (com == null || !com.IsEnable())
                return;

            // The early returns above leave every button in its previous state; from here on
            // delete and copy start disabled.
            tsbDelete.Enabled = false;//设置为不可用
            tsbCopy.Enabled = false;//设置为不可用

            bool isMax = false;
            for (int i = 0; i < com.comModes[0].slaveDevices.Count; i++)
            {
                SlaveDevive slave = com.comModes[0].slaveDevices[i];
                if (slave.isEtherCatModule)
                {
                    int j = 1;
                    GetModuleLocations(slave.guid, slave.salveDeviveName, i).ForEach((loction) =>
                    {
                        //判断对应的卡槽非空，且有模块插入
                        if (slave.moduleConfig.Find((x => x.slotNum == loction.slotNum)) != null)
                        {
                            if (loction.rect.Contains(TempPoint) && !CommFunClass.IsOnlineMode())
                            {
                                tsbDelete.Enabled = true;
                                // The maximum-count check is per slave here, not per module type
                                // as in the CPU frame.
                                if (!slave.IsMaxCount())
                                {
                                    tsbCopy.Enabled = true;
                                }
                                else
                                {
                                    isMax = true;
                                }
                            }
                        }
                        j++;
                    });
                }
            }

            tsbUpdate.Enabled = !CommFunClass.IsOnlineMode();
            tsbPaste.Enabled = !(copyModuleInfo == null || CommFunClass.IsOnlineMode() || isMax);
            tsbEnlarge.Enabled = !(Zoom >= MaxZoom);
            tsbNarrow.Enabled = !(Zoom <= MinZoom);
            // Undo and redo use the RevokeDatas and RedoDatas stacks rather than the CPU ones.
            tsbRevoke.Enabled = !(RevokeDatas.Count == 0 || CommFunClass.IsOnlineMode());
            tsbRedo.Enabled = !(RedoDatas.Count == 0 || CommFunClass.IsOnlineMode());
        }
        #endregion


        #region 坐标系判断
        //坐标系窗口面板区点转换为本窗口坐标点
        public Point MousePointToLocal(Point point)
        {
            // Inverse of LocalToShow: with Zero = (10,20) and Zoom = 2, panel point (50,60) gives
            // local (20,20).
            return new Point((int)Math.Round((double)((point.X - Zero.X) / this.Zoom), 0), (int)Math.Round((double)((point.Y - Zero.Y) / this.Zoom), 0));
        }

        public Point LocalToShow(Point point)
        {
            // Scales by Zoom, truncates to an integer, then adds the Zero offset: local (20,20) at
            // Zoom 2 with Zero (10,20) gives (50,60).
            return new Point((int)(point.X * this.Zoom) + Zero.X, (int)(point.Y * this.Zoom) + Zero.Y);
        }

        //本窗口坐标点转换为窗体面板区
        public Rectangle LocalToShow(Rectangle rect)
        {
            Rectangle r = new Rectangle(rect.Location, rect.Size);
            r.X = (int)(r.X * this.Zoom) + Zero.X;
            r.Y = (int)(r.Y * this.Zoom) + Zero.Y;
            // Position is truncated, but width and height are rounded, so a 15-unit height at Zoom
            // 2 becomes 30 pixels.
            r.Width = (int)Math.Round(rect.Width * this.Zoom, 0);
            // One extra pixel is added to every mapped height, and hit tests through IsSelectThis
            // include it.
            r.Height = (int)Math.Round(rect.Height * this.Zoom, 0) + 1;
            return r;
        }
        #endregion

        #region 双击事件处理

        void CpuDoubleClik()
        {
            // The cursor goes from screen to panel client to local coordinates before the slot
            // lookup; a miss, no local bus or no type entry ends the method quietly.
            CpuLocationInfo lInfo = GetCpuLocationInfo(MousePointToLocal(panel1.PointToClient(Control.MousePosition)));//获取当前光标对应的PLC简单信息
            if (lInfo == null) return;

            LoaclBusAccess local = this.GetLoaclBusAccessToRead();//获取本地总线访问对象
            if (local == null) return;

            ModuleConfigType config = local.GetModuleConfigType(lInfo.cpuEnum);//获取当前类型的框架对象
            if (config == null) return;

            ModuleConfig module = config.moduleCfg.Find((x => x.slotNum == lInfo.slot));//获取对应的槽号模块(包括网口卡模块，基础扩展IO模块和智能功能模块)

            // An empty slot opens the insert form non-modally at the cursor's screen position; an
            // occupied slot opens the module's editor.
            if (module == null)
            {
                InsertModuleForm insertForm = new InsertModuleForm(ModuleType.IO_MODULE, Res.InsertOntologyExtensionModule);
                insertForm.Location = Control.MousePosition;
                insertForm.Show();
            }
            else
            {
                CommonClass.OpenEditorView(module.guid);
            }

            // The panel is repainted and the toolbar recomputed after every double click,
            // whichever branch ran.
            panel1.Refresh();

            DealToolEnable();
        }

        void EtherCatDoubleClik()
        {
            // The lookup runs in plain hit-test mode, so the slot under the cursor comes back
            // whether or not it holds a module.
            LocationInfo lInfo = GetPointLocationInfo(MousePointToLocal(panel1.PointToClient(Control.MousePosition)));//获取当前光标对应的ETHERCAT信息

            if (lInfo == null) return;

            //获取网口对象
            NetworkConfigAccess nac = SystemInstances.ObjectMgr.GetObjectToRead(_projecthandle, _netWorkConfigAccess).Object as NetworkConfigAccess;
            if (nac == null || nac.comDevs == null)
                return;

            ComDevice com = nac.comDevs.Find((x) => x.comType == this.frameType && x.comPort == this.ComPort);//获取对应网口的对象
            if (com == null)
                return;


            //基于对象的位置处理
            int j = 0;
            // isProperty records whether any editor was opened; if none was, the click is taken as
            // an empty slot and the insert form is shown.
            bool isProperty = false;
            if (lInfo.frameEnum == FrameLocationEnum.PLC)
            {
                CommonClass.OpenEditorView(this.GetPlcDevice().MetaObject.ObjectGuid);
                isProperty = true;
            }

            foreach (var item in com.comModes[0].slaveDevices)
            {
                // SLAVE and IO results are matched by their order, which is the slave's index in
                // the first comMode, the same index used for layout.
                if (lInfo.frameEnum == FrameLocationEnum.SLAVE)
                {
                    if (j == lInfo.order)
                    {
                        CommonClass.OpenEditorView(item.guid);
                        isProperty = true;
                        break;
                    }
                }
                if (item.isEtherCatModule)//如果是远程模块
                {
                    if (j == lInfo.order)
                    {
                        // The module whose slot number equals the clicked slot is opened; with no
                        // such module, isProperty stays false.
                        foreach (var io in item.moduleConfig)
                        {
                            if (lInfo.frameEnum == FrameLocationEnum.IO)
                            {
                                if (io.slotNum == lInfo.slot)
                                {
                                    CommonClass.OpenEditorView(io.guid);
                                    isProperty = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                j++;
            }
            // This also covers a click on an empty remote-IO slot, whose slot number matched no
            // module above.
            if (!isProperty)
            {
                InsertModuleForm insertForm = new InsertModuleForm(ModuleType.ETHERCAT_MODULE, Res.InsertRemoteIOModule);
                insertForm.Location = Control.MousePosition;
                insertForm.Show();
            }
            panel1.Refresh();

            DealToolEnable();
        }
        #endregion
        #endregion
    }
}
