/*
 * Implements a hardware configuration editor view: it finds the project's network configuration
 * and local bus objects, lists the EtherCAT, CAN and CPU frames in a toolbar selector, computes
 * the rectangles where the modules of the selected frame are drawn, and edits the network
 * configuration when modules are added or when BD and ED expansion modules need a COM device. The
 * constructor stores the project handle and both object Guids before any other method reads them.
 * SetFrameType sets frameType and ComPort, and GetEtherCATRectangle and AddEtherCatIO use that
 * pair to pick the ComDevice they work on. Each edit gets the object with GetObjectToModify and
 * writes it back with SetObject in a finally block. RevokeDatas holds a snapshot taken before each
 * EtherCAT change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Views;
using SyviNia;
using SyviNia.PLCDeviceInfoFile;
using _3S.CoDeSys.DeviceObject;
using SyviNia.PLCDeviceTreeFile;
using _3S.CoDeSys.ApplicationObject;
using System.ComponentModel;
using SyviNia.Tool;
using DeviceConfigurationEditor.HardworkConfigObject;
using DeviceConfigurationEditor.Controller;
using DeviceConfigurationEditor.Util;
using DeviceConfigurationEditor.Service;


namespace DeviceConfigurationEditor.UI
{
    public partial class HardWareConfigForm : Form, IEditorView
    {
        #region 字段
        /// <summary>
        /// Interface kind of the frame shown in the editor. Together with ComPort it selects one
        /// ComDevice from comDevs. IT_NULL stands for the CPU frame.
        /// </summary>
        private InterfaceType frameType;

        /// <summary>
        /// Guids of the first network configuration object and the first local bus object that
        /// LoadAccessGuid finds. If no such object exists, the field keeps its default value.
        /// </summary>
        private Guid _netWorkConfigAccess;
        private Guid _LoaclBusAccess;

        /// <summary>
        /// Handle of the primary project, captured in LoadAccessGuid and passed to every ObjectMgr
        /// call in this class.
        /// </summary>
        private int _projecthandle;
        FileHelper _fileHelper = FileHelper.Instance;

        NetWorkConfigDeviceTree _netWorkConfigDeviceTree;
        HardWareConfigDeviceTree _devTreeWnd;
        HardWareConfigOutPutForm _outputWnd;
        public bool _bNeedDispose;

        #region 复制,回退,重做
        /// <summary>
        /// Copied module held for paste. SetFrameType discards it whenever the frame changes.
        /// </summary>
        CopyModuleInfo copyModuleInfo;
        /// <summary>
        /// Context menu labels. The copy, paste, revoke and redo labels carry their keyboard
        /// shortcut text after three spaces.
        /// </summary>
        private string DeleteName { get { return Res.Delete; } }        //删除
        private string CopyName { get { return Res.Copy + "   Ctrl + C"; } }        //复制
        private string PasteName { get { return Res.Paste + "   Ctrl + V"; } }        //粘贴
        private string RevokeName { get { return Res.Revoke + "   Ctrl + Z"; } }       //回退
        private string RedoName { get { return Res.Redo + "   Ctrl + Y"; } }           //重做

        //总线适配器信息界面回退与重做
        List<ComDevice> RevokeDatas = new List<ComDevice>();
        /// <summary>
        /// Undo and redo stacks of ComDevice snapshots for the bus adapter view. AddEtherCatIO
        /// pushes a snapshot before it changes anything and pops it again if device creation fails.
        /// </summary>
        List<ComDevice> RedoDatas = new List<ComDevice>();
        /// <summary>
        /// Undo and redo stacks for the CPU local bus view. CPUClearDatas clears them, and
        /// ClearDatas does not.
        /// </summary>
        List<LoaclBusAccess> CPURevokeDatas = new List<LoaclBusAccess>();
        List<LoaclBusAccess> CPURedoDatas = new List<LoaclBusAccess>();
        #endregion

        #region 画笔                                                               
        /// <summary>
        /// Red pen, 3 px wide, used to outline module frames.
        /// </summary>
        Pen backPen = new Pen(new SolidBrush(Color.Red), 3f);             //画模块框Pen
        #endregion

        #region 字体
        int slotNumFontSize = 8;             //槽号字体大小
        #endregion

        /// <summary>
        /// Area of the PLC host image. EtherCAT slave rows start from its X and Bottom, and a BD
        /// module takes its size.
        /// </summary>
        Rectangle PlcDevRect;               //PLC主机图片范围
        /// <summary>
        /// Selected port of the current frame. It is -1 until SetFrameType picks one, and 0 for the
        /// CPU frame.
        /// </summary>
        int ComPort = -1;             //hmi通道

        List<ModuleLocation> EthercatmoduleLocations = new List<ModuleLocation>();
        #region 大小
        int sizeX, sizeY;
        #endregion

        #region 坐标
        Point Zero;
        /// <summary>
        /// Current zoom factor. MinZoom and MaxZoom give its range, 0.5 to 2.
        /// </summary>
        float Zoom = 1f;
        float MinZoom = 0.5f;
        float MaxZoom = 2f;
        int Xloction = 20;     //X间距
        int Yloction = 10;     //Y间距
        /// <summary>
        /// Gap in pixels between neighbouring module rectangles. GetXlocation adds it after the
        /// right edge of the previous module.
        /// </summary>
        int slotSpace = 2;   //槽间距
        /// <summary>
        /// Size of an empty slot, which has no bitmap to measure.
        /// </summary>
        Size defaultSize = new Size(50, 50);   //默认图片大小
        Point firstpoint = new Point(150, 10);   //IO模块起始位置
        /// <summary>
        /// Set to true by CloseResource when the view is closed.
        /// </summary>
        bool CloseForm;
        #endregion 

        bool IsDoUpEvent;

        #region 拖拽
        /// <summary>
        /// Point that AddEtherCatIO tests to find the drop target. After a successful add it is
        /// moved to the location of the new module.
        /// </summary>
        Point TempPoint;
        #endregion


        /// <summary>
        /// Runs parallel to tsbSelect.Items. Each entry holds the display name, interface type and
        /// port of one selector item, and it is looked up by type and port.
        /// </summary>
        List<ComboBoxData> comboBoxDatas = new List<ComboBoxData>();

        Dictionary<Guid, string> names = new Dictionary<Guid, string>();

        #region 撤销回滚
        /// <summary>
        /// Object currently being edited.
        /// </summary>
        IMetaObject _metaObject;//当前编辑的对象 
        HardWareConfigForm _he;

        #endregion

        #region 控件
        private IContainer components;
        #endregion

        #endregion

        #region 构造函数

        /// <summary>
        /// The project handle and object Guids are loaded before the output and device tree windows
        /// are created. The zoom box starts at Zoom 1, which rounds to 1 and shows as "100".
        /// </summary>
        public HardWareConfigForm()
        {
            InitializeComponent();

            InitPlcDev();
            LoadAccessGuid();

            CreateOutputWndAndTree();

            CloseForm = false;
            toolStripComboBox1.Text = (Math.Round(Zoom, 2,MidpointRounding.AwayFromZero) * 100).ToString();
        }

        /// <summary>
        /// 切换其它界面时 关闭此界面时用  (用来清空数据)
        /// </summary>
        public void CloseResource()
        {
            // The flag is set before the child windows are released. Each window is checked for
            // null because it may never have been created.
            CloseForm = true;
            if (_devTreeWnd != null)
            {
                _devTreeWnd.CloseResource();
            }
            if (_outputWnd != null)
            {
                _outputWnd.CloseResource();
            }
        }
        /// <summary>
        /// 加载节点GUID
        /// </summary>
        private void LoadAccessGuid()
        {
           // Only the primary project is searched. Its handle is kept for all later ObjectMgr
           // calls.
           IProject proj = _3S.CoDeSys.Core.SystemInstances.Engine.Projects.PrimaryProject;
           int projectHanle = proj.Handle;
           _projecthandle = proj.Handle;

           // Two passes over all project objects. Each pass stops at the first object whose type
           // is assignable to the wanted type, so later matches are ignored.
           Guid[] objGuids = _3S.CoDeSys.Core.SystemInstances.ObjectMgr.GetAllObjects(projectHanle);
            foreach (Guid loopGuid in objGuids)
            {
                IMetaObjectStub loopMetaObjectStub = _3S.CoDeSys.Core.SystemInstances.ObjectMgr.GetMetaObjectStub(projectHanle, loopGuid);
                if (typeof(NetworkConfigAccess).IsAssignableFrom(loopMetaObjectStub.ObjectType))
                {
                    _netWorkConfigAccess = loopGuid;
                    break;
                }
            }

            // Second pass, for the local bus object.
            foreach (Guid loopGuid in objGuids)
            {
                IMetaObjectStub loopMetaObjectStub = _3S.CoDeSys.Core.SystemInstances.ObjectMgr.GetMetaObjectStub(projectHanle, loopGuid);
                if (typeof(LoaclBusAccess).IsAssignableFrom(loopMetaObjectStub.ObjectType))
                {
                    _LoaclBusAccess = loopGuid;
                    break;
                }
            }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 清空所有回退重做数据
        /// </summary>
        public  void ClearDatas()
        {
                // Clears only the bus adapter stacks. The CPU stacks are left as they are.
                RevokeDatas.Clear();
                RedoDatas.Clear();
        }

        /// <summary>
        /// 清空当前CPU模块
        /// </summary>
        public void CPUClearDatas()
        {
            CPURevokeDatas.Clear();
            CPURedoDatas.Clear();
        }
        /// <summary>
        /// 根据主机类型更新下拉选择框数据
        /// </summary>
        public void UpdateComboBoxDatas()
        {
            // Brings the selector up to date without rebuilding it, unlike SetFrameType. It
            // returns with no change when the network configuration object is missing.
            if (_3S.CoDeSys.Core.SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _netWorkConfigAccess) == false)
            {
                return;
            }

            NetworkConfigAccess networkConfigAccess = _3S.CoDeSys.Core.SystemInstances.ObjectMgr.GetObjectToRead(
                _projecthandle, _netWorkConfigAccess).Object as NetworkConfigAccess;

            if (networkConfigAccess != null)
            {

                if (networkConfigAccess.comDevs != null)
                {
                    foreach(ComDevice com in networkConfigAccess.comDevs)
                    {
                        if (com.comType == InterfaceType.IT_ETHERCAT || com.comType == InterfaceType.IT_CAN)
                        {
                            // An EtherCAT or CAN device with a non-zero order is added to the
                            // selector, and one with order 0 is removed from it.
                            if (com.order != 0)
                            {
                                // Checks for a duplicate by type and port, so calling this again
                                // does not list the same device twice.
                                if (comboBoxDatas.Find(x => x.type == com.comType && x.port == com.comPort) == null)
                                {
                                    comboBoxDatas.Add(new ComboBoxData(com.comName, com.comType, com.comPort));
                                    tsbSelect.Items.Add(com.comName);
                                }
                            }
                            else
                            {
                                // A device with order 0 that is not in the list is ignored.
                                int index = comboBoxDatas.FindIndex(x => x.type == com.comType && x.port == com.comPort);
                                if (index != -1)
                                {
                                    comboBoxDatas.RemoveAt(index);
                                    // The item is removed by its display name. If items remain,
                                    // the selection moves to the first one.
                                    tsbSelect.Items.Remove(com.comName);
                                    if (tsbSelect.Items.Count != 0)
                                    {
                                        tsbSelect.SelectedIndex = 0;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置主机类型
        /// </summary>
        public void SetFrameType(InterfaceType type)
        {
            // Rebuilds the selector from scratch for the new frame type. The selector and
            // comboBoxDatas are cleared before the project object is read, so they stay empty if
            // that object is missing.
            frameType = type;
            if (copyModuleInfo != null)
            {
                copyModuleInfo = null;
            }
            bool isSelected = false;
            tsbSelect.Items.Clear();
            comboBoxDatas.Clear();

            if (_3S.CoDeSys.Core.SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _netWorkConfigAccess) == false)
            {
                return;
            }

            NetworkConfigAccess networkConfigAccess = _3S.CoDeSys.Core.SystemInstances.ObjectMgr.GetObjectToRead(
                _projecthandle, _netWorkConfigAccess).Object as NetworkConfigAccess;

            if (networkConfigAccess != null)
            {

                if (networkConfigAccess.comDevs != null)
                {
                    foreach(ComDevice com in networkConfigAccess.comDevs)
            {
                        if (com.comType == InterfaceType.IT_ETHERCAT || com.comType == InterfaceType.IT_CAN)
                    {
                            if (com.order != 0)
                    {
                            comboBoxDatas.Add(new ComboBoxData(com.comName, com.comType, com.comPort));
                            tsbSelect.Items.Add(com.comName);
                            // If a slave in the first communication mode is selected, ComPort
                            // takes that device's port. The loop goes on, so the last matching
                            // device in list order wins.
                            if (com.comModes[0].slaveDevices.Find(x => x.isSelect) != null)
                        {
                                isSelected = true;
                                    ComPort = com.comPort;

                            }
                        }
                    }
                }

                    // Fallback when no slave is selected anywhere. ComPort takes the port of the
                    // first comDev whose type equals the requested type, whatever its order.
                    if (!isSelected)
                    {
                        if (networkConfigAccess.comDevs.Find(x => x.comType == type) != null)
                        {
                            ComPort = networkConfigAccess.comDevs.Find(x => x.comType == type).comPort;
                        }
                    }
                }
            }

            // IT_NULL always means the CPU frame, which is registered with port 0 below. This keeps
            // the lookup at the selection step consistent.
            if (frameType == InterfaceType.IT_NULL)
            {
                ComPort = 0;
            }

            // The CPU frame entry is added only for ARMCPU devices, and it comes after all
            // interface entries.
            PlcDevice plcdevice = CommonClass.DeviceManager.ThisPLCDeviceInfo();

            if (plcdevice != null)
            {
                if (plcdevice.ARMCPU == true)
                {
                    comboBoxDatas.Add(new ComboBoxData(Res.CPUFrame, InterfaceType.IT_NULL, 0));
                    tsbSelect.Items.Add(Res.CPUFrame);
                }
            }

            // Selects the entry whose type and port match frameType and ComPort. FindString picks
            // the first item that starts with that name. If nothing matches, the first item is
            // selected.
            if (tsbSelect.Items.Count!=0)
            {
                ComboBoxData data = comboBoxDatas.Find(x => x.type == frameType && x.port == ComPort);
                if (data != null)
                {
                    tsbSelect.SelectedIndex = tsbSelect.FindString(data.ComboBoxName);
                }
                else
                {
                    tsbSelect.SelectedIndex = 0;
                }
            }

            // Without a device tree window the method stops here, so the tree is not initialised,
            // the panel is not refreshed and the tool states are not updated.
            if (_devTreeWnd == null)
            {
                return;
            }

            // CAN and CPU frames load the IO module tree, and EtherCAT loads the EtherCAT module
            // tree. Any other type leaves the tree unchanged.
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
        #endregion

        #region 私有方法

        /// <summary>
        /// 获取以太网模块节点
        /// </summary>
        private List<ModuleLocation> GetModuleLocations(Guid slaveDeviceGuid, string name,int order)
        {
            // Lays out one row of slots for the slave at the given position. The row starts to the
            // right of the slave bitmap width and lies 30 px below the PLC image plus 130 px per
            // earlier slave. For example, with a PLC bottom of 100 and order 2, ytem is 100 + 30 +
            // 260 = 390.
            Size size = GetSlaveBmpSize(name);

            int xtem = PlcDevRect.X + size.Width;
            int ytem = PlcDevRect.Bottom + 30 + order * 130;

            List<ModuleLocation> lists = new List<ModuleLocation>();


            int slotNum = CommonClass.GetDeviceSlotNum(slaveDeviceGuid);

            // A slot count of -1 is treated as 16 slots.
            slotNum = slotNum == -1 ? 16 : slotNum;

            for (int loop = 1; loop <= slotNum; loop++)
            {
                // The growing list is passed in, so each slot is placed right after the previous
                // one.
                ModuleLocation ml = new ModuleLocation(GetEtherCATRectangle(xtem, ytem, order, loop, lists), loop, ExtendLocationEnum.IO, null, false);

                lists.Add(ml);
            }

            return lists;
        }

        /// <summary>
        /// 根据ID和类型获取位图
        /// </summary>
        private Bitmap GetBmp(int type,string id,ModuleType moduleType)
        {
            ModuleInfo info = CommonClass.GetModuleInfo(type, id, moduleType);
            if (info != null)
            {
                // Removes the extension at the last dot. For example, "a.b.png" becomes "a.b".
                string fileName = info.PicName.Substring(0, info.PicName.LastIndexOf("."));

                return _fileHelper.TryGetImage(fileName);
            }

            return _fileHelper.TryGetImage("");
        }

        /// <summary>
        /// 根据ID和类型获取位图尺寸 
        /// </summary>
        private Size GetBmpSize(int type, string id,ModuleType moduleType)
        {
            Bitmap bmp = GetBmp(type, id, moduleType);
            
            // Modules are drawn at half the bitmap size. A 100x80 bitmap gives a 50x40 rectangle.
            return new Size(bmp.Width/2, bmp.Height/2);
        }

        /// <summary>
        /// 获取X索引模块位置
        /// </summary>
        /// <param name="xindex"></param> 初始X
        private int GetXlocation(int xindex, List<ModuleLocation> lists)
        {
            // The first module starts at xindex, and each later one starts slotSpace after the
            // previous right edge. For example, a previous rectangle at X 172 with width 50 has
            // Right 222, so the next one starts at 224.
            if (lists.Count != 0)
                return lists.Last().rect.Right + slotSpace;
          
            return xindex;
        }

        /// <summary>
        /// 获取以太网模块范围
        /// </summary>
        /// <param name="xtem">初始x点集</param>
        /// <param name="ytem">初始y点集</param>
        /// <param name="order">第几个从站</param>
        /// <param name="slotNum">槽号</param>
        private Rectangle GetEtherCATRectangle(int xtem, int ytem, int order, int slotNum, List<ModuleLocation> lists)
        {
            // The default empty slot rectangle is 50x50 and shifted 25 px down. Occupied slots
            // keep ytem and use the half bitmap size.
            Rectangle rect = new Rectangle(new Point(GetXlocation(xtem+slotSpace,lists), ytem+25),defaultSize);

            if (_3S.CoDeSys.Core.SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _netWorkConfigAccess) == false)
            {
                return rect;
            }

            NetworkConfigAccess networkConfigAccess = _3S.CoDeSys.Core.SystemInstances.ObjectMgr.GetObjectToRead(
                _projecthandle, _netWorkConfigAccess).Object as NetworkConfigAccess;

            if (networkConfigAccess == null || networkConfigAccess.comDevs == null)
            {
                return rect;
            }

            // Uses the same frameType and ComPort lookup as AddEtherCatIO, so drawing and editing
            // refer to the same device.
            ComDevice comdev = networkConfigAccess.comDevs.Find(x => x.comType == frameType && x.comPort == ComPort);

            if (comdev == null || comdev.IsEnable() == false)
            {
                return rect;
            }

            // order indexes the slaves of the first communication mode. An index outside that
            // range gets the empty slot rectangle.
            if (order < comdev.comModes[0].slaveDevices.Count)
            {
                ModuleConfig cfg = comdev.comModes[0].slaveDevices[order].moduleConfig.Find(x => x.slotNum == slotNum);

                if (cfg != null)
                {
                    return new Rectangle(new Point(GetXlocation(xtem+slotSpace, lists), ytem), GetBmpSize(cfg.type, cfg.id, ModuleType.ETHERCAT_MODULE));
                }
            }

            return rect;
        }

        /// <summary>
        /// 获取CPU模快点集
        /// </summary>
        /// <param name="xindex">初始X点集</param>
        /// <param name="yindex">初始Y点集</param>
        /// <param name="slotNum">槽号</param>
        /// <param name="e">类型</param>
        private Rectangle GetCPURectangle(int xindex, int yindex, int slotNum, ExtendLocationEnum e, List<ModuleLocation> lists)
        {
            // Works like GetEtherCATRectangle but reads the local bus object. The module group
            // comes from GetModuleConfigType for the given kind.
            Rectangle rect = new Rectangle(new Point(GetXlocation(xindex,lists), yindex+25), defaultSize);

            LoaclBusAccess loaclBusAccess = GetLoaclBusAccessToRead();

            if (loaclBusAccess == null)
            {
                return rect;
            }

            ModuleConfigType moduleConfigType = loaclBusAccess.GetModuleConfigType(e);

            if (moduleConfigType == null)
            {
                return rect;
            }

            ModuleConfig cfg = moduleConfigType.moduleCfg.Find(x => x.slotNum == slotNum);

            if (cfg != null)
            {
                // A BD module takes the size of the PLC image, while ED and EX modules use the
                // half bitmap size.
                if (e == ExtendLocationEnum.BD)
                {
                    return new Rectangle(new Point(GetXlocation(xindex,lists), yindex), PlcDevRect.Size);
                }
                else
                {
                    return new Rectangle(new Point(GetXlocation(xindex, lists), yindex), GetBmpSize(cfg.type, cfg.id, ModuleType.IO_MODULE));
                }
            }
            return rect;
        }

        /// <summary>
        /// 获取CPU模块节点
        /// </summary>
        private List<ModuleLocation> GetCpuModuleLocations(int xindex,int yindex)
        {
            // With this 25 px shift and the 25 px in the default rectangle, an empty CPU slot sits
            // 50 px below yindex. For example, with yindex 10, occupied slots are at 35 and empty
            // slots at 60.
            yindex += 25;

            List<ModuleLocation> resList = new List<ModuleLocation>();

            PlcDevice deviceInfo = CommonClass.DeviceManager.ThisPLCDeviceInfo();

            if (deviceInfo == null)
            {
                return new List<ModuleLocation>();
            }

            HardwareDev hardwareDev = DeviceTreeDescriptDefine.InstancePLCData[deviceInfo.name];
           
            // The layout runs left to right: all ED positions with slot -1, then the BD position
            // with slot 0, then EX slots 1 to IOModuleCount. Each ED position looks up slot -1, so
            // all of them resolve to the same config.
            for (int loop = 1; loop <= hardwareDev.cpu.EDModuleCount; loop++)
            {
                ModuleLocation ml = new ModuleLocation(GetCPURectangle(xindex, yindex,-1, ExtendLocationEnum.ED,resList),-1, ExtendLocationEnum.ED, null, false);

                resList.Add(ml);
            }

            for (int loop = 1; loop <= hardwareDev.cpu.BDModuleCount; loop++)
            {
                ModuleLocation ml = new ModuleLocation(GetCPURectangle(xindex, yindex, 0, ExtendLocationEnum.BD,resList), 0, ExtendLocationEnum.BD, null, false);

                resList.Add(ml);
            }

            for (int loop = 1; loop <= hardwareDev.cpu.IOModuleCount; loop++)
            {
                ModuleLocation ml = new ModuleLocation(GetCPURectangle(xindex, yindex, loop, ExtendLocationEnum.EX, resList), loop, ExtendLocationEnum.EX, null, false);

                resList.Add(ml);
            }

            return resList;
        }



        /// <summary>
        /// 创建模块父节点
        /// </summary>
        private Guid CreatModuleParentGuid(ExtendLocationEnum e)
        {
            // The flag is raised before creation. It is cleared here for an unknown kind, and by
            // CreatExModuleMaster for EX, ED and BD.
            CommonClass.AddingDeviceObject = true;
            // Each expansion kind gets its own parent object with a fixed name, passed with the
            // enum value as an integer.
            switch (e)
            {
                case ExtendLocationEnum.EX:
                    return CommonClass.CreatExModuleMaster("Right_Expansion_Module", (int)ExtendLocationEnum.EX);
                case ExtendLocationEnum.ED:
                    return CommonClass.CreatExModuleMaster("Left_Expansion_Module", (int)ExtendLocationEnum.ED);
                case ExtendLocationEnum.BD:
                    return CommonClass.CreatExModuleMaster("Middle_Expansion_Module", (int)ExtendLocationEnum.BD);
                default:
                    CommonClass.AddingDeviceObject = false;
                    return Guid.Empty;
            }
        }

        /// <summary>
        /// 获取总线适配器信息ACCESS
        /// </summary>
        private LoaclBusAccess GetLoaclBusAccessToRead()
        {
            // Returns null when the local bus object does not exist or is not a LoaclBusAccess.
            if (_3S.CoDeSys.Core.SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _LoaclBusAccess) == false)
            {
                return null;
            }

            return _3S.CoDeSys.Core.SystemInstances.ObjectMgr.GetObjectToRead(
                _projecthandle, _LoaclBusAccess).Object as LoaclBusAccess;
        }


        /// <summary>
        /// 添加以太网IO
        /// </summary>
        private void AddEtherCatIO(int type, string id, string version, string name, string descrip)
        {
            // In online mode nothing is changed.
            if (CommFunClass.IsOnlineMode())
            {
                return;
            }

            // Finds what lies under TempPoint. A miss or a hit on the PLC image ends the method
            // before the object is opened for modification.
            LocationInfo info = GetPointLocationInfo(TempPoint, true);

            if (info == null || info.frameEnum == FrameLocationEnum.PLC)
            {
                return;
            }

            IMetaObject metaObject = null;

            if (_3S.CoDeSys.Core.SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _netWorkConfigAccess) == false)
            {
                return;
            }

            // From here on, every exit writes the object back with SetObject, either directly or
            // in the finally block.
            metaObject = _3S.CoDeSys.Core.SystemInstances.ObjectMgr.GetObjectToModify(_projecthandle, _netWorkConfigAccess);

            NetworkConfigAccess networkConfigAccess = metaObject.Object as NetworkConfigAccess;

            if (networkConfigAccess == null || networkConfigAccess.comDevs == null)
            {
                _3S.CoDeSys.Core.SystemInstances.ObjectMgr.SetObject(metaObject, true, null);
                return;
            }

            ComDevice comdev = networkConfigAccess.comDevs.Find(x => x.comType == frameType && x.comPort == ComPort);

            if (comdev == null || comdev.IsEnable() == false)
            {
                _3S.CoDeSys.Core.SystemInstances.ObjectMgr.SetObject(metaObject, true, null);
                return;
            }

            ModuleConfig moduleConfig;

            try
            {
                // Counts slaves in list order and compares the count with the order of the target.
                int order = 0;
                foreach (SlaveDevive slave in comdev.comModes[0].slaveDevices)
                {
                    // Drop on a slave header: GetSlotNum gives the slot to fill. A value of -2
                    // ends the add with no change, and the finally block still saves the object.
                    if (info.frameEnum == FrameLocationEnum.SLAVE && order == info.order && slave.isEtherCatModule == true)
                    {
                        int slotNum = slave.GetSlotNum();

                        if (slotNum == -2)
                        {
                            return;
                        }
                        // The snapshot is taken before any change. It is popped again if creation
                        // fails, so the stack only holds changes that were made.
                        AddRevokeDatas(comdev,true);//添加回退节点

                        slave.Sort();
                        // The insert position is one past the last module whose slot is below the
                        // target. With slots 1, 2 and 5 and slotNum 4, FindLastIndex gives 1, so
                        // the new device object is created at index 2. Sort must run first or the
                        // index is meaningless.
                        int index = slave.moduleConfig.FindLastIndex(x => x.slotNum < slotNum);
                        index++;
                        Guid g = CommonClass.CreateDeviceObject(slave.guid, type, id, version, name, index, 0);

                        if (g == Guid.Empty)
                        {
                            RevokeDatas.RemoveAt(RevokeDatas.Count - 1);
                            return;
                        }
                        // The new config is inserted at the same index given to
                        // CreateDeviceObject, which keeps moduleConfig in the same order as the
                        // created child objects.
                        moduleConfig = new ModuleConfig(slotNum, name, g, type, id, version, descrip);

                        slave.moduleConfig.Insert(index, moduleConfig);
                        // The slot layout is computed again so that TempPoint lands on the new
                        // module.
                        ModuleLocation ml = GetModuleLocations(slave.guid, slave.salveDeviveName, order).Find(y => y.slotNum == moduleConfig.slotNum);
                        TempPoint = ml.rect.Location;
                    }
                    // Drop on an IO slot: the config is added for that slot and the list is
                    // sorted, and its sorted position becomes the child index. For example, with
                    // slots 1 and 3 and a new slot 2, the sorted list is 1, 2, 3 and i is 1.
                    if (info.frameEnum == FrameLocationEnum.IO && order == info.order && slave.isEtherCatModule == true)
                    {
                        AddRevokeDatas(comdev,true);//添加回退节点
                        moduleConfig = new ModuleConfig(info.slot, name, Guid.Empty, type, id, version, descrip);
                        slave.moduleConfig.Add(moduleConfig);
                        slave.Sort();
                        int i = slave.moduleConfig.FindLastIndex(x => x.slotNum == info.slot);
                        moduleConfig.guid = CommonClass.CreateDeviceObject(slave.guid, type, id, version, name, i, 0);
                        if (moduleConfig.guid == Guid.Empty)
                        {
                            // On failure, both the added config and its undo snapshot are removed.
                            slave.moduleConfig.Remove(moduleConfig);
                            RevokeDatas.RemoveAt(RevokeDatas.Count - 1);
                            return;
                        }

                        ModuleLocation ml = GetModuleLocations(slave.guid, slave.salveDeviveName, order).Find(y => y.slotNum == moduleConfig.slotNum);
                        TempPoint = ml.rect.Location;
                    }
                    order++;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (metaObject != null)
                {
                    _3S.CoDeSys.Core.SystemInstances.ObjectMgr.SetObject(metaObject, true, null);
                }
            }

            // Redraws and updates the tool states once the object has been written back.
            panel1.Refresh();
            DealToolEnable();
        }


        /// <summary>
        /// 添加CPU ComDevice
        /// </summary>
        private void AddCPUComDevice(ModuleConfigType type, LoaclBusAccess access)
        {
            // Gives a BD or ED expansion module its COM device in the network configuration. Other
            // kinds and null are ignored.
            if (type == null)
            {
                return;
            }

            if (type.moduleType != ExtendLocationEnum.BD && type.moduleType != ExtendLocationEnum.ED)
            {
                return;
            }

            IMetaObject metaObject = null;
            try
            {
                if (_3S.CoDeSys.Core.SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _netWorkConfigAccess) == false)
                {
                    return;
                }

                metaObject = _3S.CoDeSys.Core.SystemInstances.ObjectMgr.GetObjectToModify(_projecthandle, _netWorkConfigAccess);

                NetworkConfigAccess networkConfigAccess = metaObject.Object as NetworkConfigAccess;

                if (networkConfigAccess == null || networkConfigAccess.comDevs == null)
                {
                    return;
                }

                PlcDevice deviceInfo = CommonClass.DeviceManager.ThisPLCDeviceInfo();

                if (deviceInfo == null)
                {
                    return;
                }

                // When the list is empty, the whole network configuration is set up from the
                // device info instead of adding one device.
                if (networkConfigAccess.comDevs.Count == 0)
                {
                    CommonClass.InitNetworkConfigAccess(deviceInfo, networkConfigAccess, access);
                    return;
                }

                // For each COM interface, the port is chosen by its dynamic symbol: dynamicBdIO
                // for BD and dynamicEwIO for ED.
                foreach (Interface inter in deviceInfo.elecInterface.Interfaces)
                {
                    if (inter.interfaceType == (int)InterfaceType.IT_COM)
                    {
                        Port port = null;

                        if (type.moduleType == ExtendLocationEnum.BD)
                        {
                            port = inter.ports.ToList().Find(x => x.dynamicSymbolEnum == (int)PortDynamicType.dynamicBdIO);
                        }
                        if (type.moduleType == ExtendLocationEnum.ED)
                        {
                            port = inter.ports.ToList().Find(x => x.dynamicSymbolEnum == (int)PortDynamicType.dynamicEwIO);
                        }

                        if (port != null)
                        {
                            // If a COM device already exists on that port, nothing is added.
                            if (networkConfigAccess.comDevs.Find(x => x.comType == InterfaceType.IT_COM && x.comPort == port.portNum) != null)
                            {
                                return;
                            }

                            List<CommunicateMode> cmlist = networkConfigAccess.GetCommunicateModes(InterfaceType.IT_COM);

                            if (cmlist == null)
                            {
                                return;
                            }

                            ComDevice temcomdev = new ComDevice(InterfaceType.IT_COM, port.value, cmlist, port.portNum);

                            // Inserts after the last COM device with a lower port, which keeps COM
                            // devices ordered by port. For example, with [ETH, COM1, COM3] and
                            // port 2, the last lower one is at index 1, so the new device goes in
                            // at index 2. With no lower port, it goes at the front.
                            int index = networkConfigAccess.comDevs.FindLastIndex(x => x.comType == InterfaceType.IT_COM && x.comPort < port.portNum) + 1;
                            networkConfigAccess.comDevs.Insert(index, temcomdev);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (metaObject != null)
                {
                    _3S.CoDeSys.Core.SystemInstances.ObjectMgr.SetObject(metaObject, true, null);
                }
            }
        }

        /// <summary>
        /// 删除CPU ComDevice
        /// </summary>
        private void RemoveCPUComDevice(ModuleConfigType type)
        {
            // Reverses AddCPUComDevice. It removes the COM device on the BD or ED port, and other
            // kinds are ignored.
            if (type == null)
            {
                return;
            }

            if (type.moduleType != ExtendLocationEnum.BD && type.moduleType != ExtendLocationEnum.ED)
            {
                return;
            }

            IMetaObject metaObject = null;
                        try
                        {
            metaObject = _3S.CoDeSys.Core.SystemInstances.ObjectMgr.GetObjectToModify(_projecthandle, _netWorkConfigAccess);

            NetworkConfigAccess networkConfigAccess = metaObject.Object as NetworkConfigAccess;

            if (networkConfigAccess == null || networkConfigAccess.comDevs == null)
            {
                return;
            }

            PlcDevice deviceInfo = CommonClass.DeviceManager.ThisPLCDeviceInfo();

            if (deviceInfo == null)
            {
                return;
            }

            foreach (Interface inter in deviceInfo.elecInterface.Interfaces)
            {
                if (inter.interfaceType == (int)InterfaceType.IT_COM)
                {
                    Port port = null;

                    if (type.moduleType == ExtendLocationEnum.BD)
                    {
                        port = inter.ports.ToList().Find(x => x.dynamicSymbolEnum == (int)PortDynamicType.dynamicBdIO);
                    }
                    if (type.moduleType == ExtendLocationEnum.ED)
                    {
                        port = inter.ports.ToList().Find(x => x.dynamicSymbolEnum == (int)PortDynamicType.dynamicEwIO);
                    }

                    if (port != null)
                    {
                        // If no COM device sits on that port, the method returns, and the finally
                        // block still writes the object back.
                        ComDevice comdevice = networkConfigAccess.comDevs.Find(x => x.comType == InterfaceType.IT_COM && x.comPort == port.portNum);

                        if (comdevice == null)
                        {
                            return;
                        }

                        // DeleteAllGuid is called on the device before it is removed from the
                        // list.
                        comdevice.DeleteAllGuid();
                        networkConfigAccess.comDevs.Remove(comdevice);
                    }
                }
            }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (metaObject != null)
                {
                    _3S.CoDeSys.Core.SystemInstances.ObjectMgr.SetObject(metaObject, true, null);
                }
            }
        }
        #endregion

    }
}
