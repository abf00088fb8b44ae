/*
 * Draws and edits a controller's network configuration as a diagram on panel1, acting as the
 * host's editor view for it: the controller image at the top, and, for each port that has been
 * given an order, a line stepping down to a row of slave device images, 200 layout units per row.
 * Mouse, keyboard, toolbar and context menu actions select slaves, toggle a panel of per-port mode
 * checkboxes, add slaves dropped from the device tree, and delete, copy, paste, undo and redo.
 * Each edit opens the NetworkConfigAccess object named by _netWorkConfigAccess with
 * GetObjectToModify, changes it, and hands it back with SetObject in a finally block. It then
 * repaints the panel, in most cases also refreshing the toolbar and the scroll extent. Positions
 * are kept in unzoomed layout units anchored at PlcDevRect and turned into panel points through
 * Zoom and Zero. The constructor must run CreateOutputWndAndTree before InitNetworkConfigAccess,
 * because that is where the project handle and the object guids are found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using SyviNia.Tool;
using SyviNia;
using System.Reflection;
using DeviceConfigurationEditor.Controller;
using DeviceConfigurationEditor.HardworkConfigObject;

using _3S.CoDeSys;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Utilities;

using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Commands;

using _3S.CoDeSys.Core.Views;
using _3S.CoDeSys.DeviceObject;

namespace DeviceConfigurationEditor
{
    public partial class NetWorkConfigForm : Form, IEditorView, IView, IEditor
    {
        /// <summary>
        /// Shared image loader; the two GetBitmap overloads look bitmaps up through it by device or
        /// module name, one of them also passing the port's interface type.
        /// </summary>
        FileHelper _fileHelper = FileHelper.Instance;
        /// <summary>
        /// Handle of the primary project, set by CreateOutputWndAndTree; the editing methods open
        /// the network configuration with this handle, while the existence checks before them use
        /// ProjectHandle, which starts out with the same value.
        /// </summary>
        public Int32 _projecthandle;
        /// <summary>
        /// Guid of the first object in the project whose type is assignable to LoaclBusAccess,
        /// found by CreateOutputWndAndTree; DrawPLC and tsbUpdate_Click check that it exists before
        /// reading it, so it may stay Guid.Empty.
        /// </summary>
        public Guid _LoaclBusAccess;
        /// <summary>
        /// Guid of the first NetworkConfigAccess object in the project. Every editing path checks
        /// that it exists, opens it with GetObjectToModify and returns it with SetObject; drawing
        /// instead reads the object this editor was opened on, through GetObjectToRead.
        /// </summary>
        public Guid _netWorkConfigAccess;
        #region 外部窗口变量
        /// <summary>
        /// Output window found among the frame's views by CreateOutputWndAndTree; SetSelectSlave,
        /// UpdateOutputForm and panel1_MouseDown call AddRow on it to show the selected device, so
        /// it has to have been found before they run.
        /// </summary>
        HardWareConfigOutPutForm _outputWnd;
        /// <summary>
        /// Device tree view found by exact type; CreateOutputWndAndTree hands it this form, and
        /// CloseResource, InitTreeView and tsbUpdate_Click pass calls on to it.
        /// </summary>
        NetWorkConfigDeviceTree _netWorkConfigDeviceTree;
        #endregion
        
        /// <summary>
        /// Scroll extent from the last UpdaScroll call, in panel pixels; UpdaScroll overwrites both
        /// values before it reads them.
        /// </summary>
        int sizeX = 1100;
        int sizeY = 500;

        bool CloseForm = false;
        #region I3SMonitor 成员

        /// <summary>
        /// The context menu's item texts double as the keys that ContextMenuStrip1_ItemClicked
        /// compares against, shortcut suffix included, so a change to one of these labels changes
        /// both the menu and its dispatch.
        /// </summary>
        private string DeleteName { get { return Util.Res.Delete; } }
        private string CopyName { get { return Util.Res.Copy + "   Ctrl + C"; } }
        private string PasteName { get { return Util.Res.Paste + "   Ctrl + V"; } }
        private string RevokeName { get { return Util.Res.Revoke + "   Ctrl + Z"; } }
        private string RedoName { get { return Util.Res.Redo + "   Ctrl + Y"; } }
        private string OpenFormName { get { return Util.Res.OpenTheEditingInterface; } }


        /// <summary>
        /// Undo snapshots made by CopyNetworkConfigAccess before each edit, oldest first;
        /// AddRevokeDatas keeps at most 20 and Revoke consumes the last one.
        /// </summary>
        private List<NetworkConfigAccess> RevokeDatas = new List<NetworkConfigAccess>();
        /// <summary>
        /// Snapshots pushed by Revoke and consumed by Redo, newest last; AddRevokeDatas empties
        /// this list when a new edit passes isClearRedoDatas as true.
        /// </summary>
        private List<NetworkConfigAccess> RedoDatas = new List<NetworkConfigAccess>();
        /// <summary>
        /// Object name of each slave guid as first seen by CopyNetworkConfigAccess. Revoke and Redo
        /// match snapshot slaves against current objects through these names, so every guid held in
        /// a snapshot needs an entry here; ClearRevokeAndRedoDatas empties it together with both
        /// lists.
        /// </summary>
        private Dictionary<Guid, string> names = new Dictionary<Guid, string>();
        private Pen ZeroLinePen = new Pen(new SolidBrush(Color.Red), 2);

        /// <summary>
        /// Size of the marker DrawPLC puts above the controller's top right corner while the mode
        /// panel is open; the panel itself is placed that same height above the controller's top
        /// edge.
        /// </summary>
        private Size OpenBmpSize = new Size(30, 30);
       

        /// <summary>
        /// Unscrolled layout position of the controller's top-left corner; the scroll handlers set
        /// PlcDevRect from it moved by the unzoomed scroll offset.
        /// </summary>
        private Point firstpoint = new Point(150, 50);

        /// <summary>
        /// Controller rectangle in unzoomed layout units, moved by scrolling. Port lines, slave
        /// rows, hit tests and the mode panel's position are all computed from it, so its X and Y
        /// act as the scroll state of the whole drawing.
        /// </summary>
        private Rectangle PlcDevRect;

        /// <summary>
        /// Sizes PlcDevRect as half the controller bitmap, placed at firstpoint: a 200 by 160 image
        /// gives a 100 by 80 rectangle at (150, 50). Without a controller device the rectangle
        /// stays empty, so no click ever hits it.
        /// </summary>
        private void InitPlcDev()
        {
            if (CommonClass.GetPLCDeviceOGuid() == Guid.Empty)
            {
                return;
            }
            // The device's DeviceInfo.Name is the key for its image, the same key DrawPLC uses, so
            // the hit area has the size of the drawn picture.
            IDeviceObject obj = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, CommonClass.GetPLCDeviceOGuid()).Object as IDeviceObject;
            Bitmap bmp = GetBitmap(obj.DeviceInfo.Name);
            PlcDevRect.X = firstpoint.X;
            PlcDevRect.Y = firstpoint.Y;
            PlcDevRect.Width = bmp.Width / 2;
            PlcDevRect.Height = bmp.Height / 2;
        }

        /// <summary>
        /// When set to false, Dispose returns at once and neither the designer components nor the
        /// form itself are disposed.
        /// </summary>
        public bool _bNeedDispose = true;
        /// <summary>
        /// Sets CloseForm and passes the close request on to the tree and output views, each only
        /// when it was found.
        /// </summary>
        public void CloseResource()
        {
            CloseForm = true;
            if (_netWorkConfigDeviceTree != null)
            {
                _netWorkConfigDeviceTree.CloseResource();
            }
            if (_outputWnd != null)
            {
                _outputWnd.CloseResource();
            }
        }

        /// <summary>
        /// Requires _netWorkConfigDeviceTree, which CreateOutputWndAndTree looks up.
        /// </summary>
        public void InitTreeView()
        {
            _netWorkConfigDeviceTree.InitTreeView();
        }

        /// <summary>
        /// 初始化网络配置对象
        /// </summary>
        private void InitNetworkConfigAccess()
        {
            // Fills the network configuration with ports from the controller's device info, once:
            // it proceeds only when comDevs exists and is still empty. The first LoaclBusAccess
            // object, if any, is looked up beforehand and passed along, null when there is none.
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;

            LoaclBusAccess currentLoaclBusAccess = null;
            foreach (Guid guid in SystemInstances.ObjectMgr.GetAllObjects(project.Handle))
            {
                IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, guid);
                if (typeof(LoaclBusAccess).IsAssignableFrom(stub.ObjectType) && SystemInstances.ObjectMgr.ExistsObject(project.Handle, guid))
                {
                    currentLoaclBusAccess = SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, guid).Object as LoaclBusAccess;
                    break;
                }
            }

            // Uses _projecthandle and _netWorkConfigAccess, so CreateOutputWndAndTree must have
            // run; any exception inside the try block ends the method without a message.
            if (!SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _netWorkConfigAccess))
            {
                return;
            }
            IMetaObject obj = null;
            try
            {
                obj = SystemInstances.ObjectMgr.GetObjectToModify(_projecthandle, _netWorkConfigAccess);
                NetworkConfigAccess networkCfg = obj.Object as NetworkConfigAccess;
              
                if (networkCfg == null)
                {
                    return;
                }
                // A null list, or one that already has entries, is left alone, so opening the
                // editor again never rebuilds an existing configuration.
                if(networkCfg.comDevs==null||networkCfg.comDevs.Count!=0)
                {
                    return;
                }
                CommonClass.InitNetworkConfigAccess(CommonClass.DeviceManager.ThisPLCDeviceInfo(), networkCfg, currentLoaclBusAccess);
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                // The object taken with GetObjectToModify goes back through SetObject on every
                // path, early returns and caught exceptions included; the same pairing recurs in
                // each editing method below.
                if (obj != null)
                {
                    SystemInstances.ObjectMgr.SetObject(obj);
                }
            }
           

        }
        /// <summary>
        /// 初始化工程树目录下从站设备信息
        /// </summary>
       private void InitDeviceTreeView()
        {
            // Only views whose type is exactly NetWorkConfigDeviceTree are initialised; a derived
            // type would not match this comparison.
            foreach (IView view in SystemInstances.Engine.Frame.GetViews())
            {
                if (typeof(NetWorkConfigDeviceTree) == view.GetType())
                {
                    (view as NetWorkConfigDeviceTree).InitTreeView();
                }
            }
        }

       protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Adds one extended window style bit to the parameters used when the window handle
                // is created, keeping every base setting.
                cp.ExStyle |= 0x02000000;
                return cp;
            }
        }

       /// <summary>
        /// 获取设备 连接信息
       /// </summary>
       /// <returns></returns>
       private string GetAddr(string com,Guid g, DeviceBusType deviceBusType)
       {
           // Builds the connection text shown beside a slave and in its tooltip, chosen by the bus
           // type of the port's first mode: a serial Modbus master gives the station number, such
           // as "station :3"; Modbus TCP and EtherNet/IP masters give CommonClass's address text;
           // an EtherCAT master gives sub-object names; any other type gives an empty string.
           if (deviceBusType == DeviceBusType.DBT_MODBUS_MASTER)
           {      
               int stationId = CommonClass.GetMouBusStationId(SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle,g).Object as IDeviceObject);
               return string.Format("station :{0}", stationId.ToString());
           }
           else if (deviceBusType == DeviceBusType.DBT_MODBUS_TCP_MASTER
               || deviceBusType == DeviceBusType.DBT_ETHERNETIP_MASTER)
           {
               return CommonClass.GetDeviceIPAddr(SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, g).Object as IDeviceObject, deviceBusType);
           }
           else if (deviceBusType == DeviceBusType.DBT_ETHERCAT_MASTER)
           {
               string addr = "";
               IDeviceObject obj = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, g).Object as IDeviceObject;
               // Only EtherCAT slaves for which CommonClass.GetECTAxis returns true list their
               // sub-objects; any other device on an EtherCAT master gets an empty string.
               if (obj.DeviceIdentification.Type == DeviceManageType.EtherCATSlaveType && CommonClass.GetECTAxis(obj))
               {
                   foreach (Guid item in obj.MetaObject.SubObjectGuids)
                   {
                       IMetaObject subMetaObj = SystemInstances.ObjectMgr.GetObjectToRead(this.ProjectHandle, item);

                       // Each sub-object name is followed by a newline and carriage return pair,
                       // so names A and B give two lines of text, which DrawSlave then places
                       // under the slave's name.
                       addr = addr + subMetaObj.Name + "\n\r";
                   }
               }
               return addr;
           }
           return "";
       }
       /// <summary>
       /// 获取画报围及连接线颜色的画笔
       /// </summary>
       /// <returns></returns>
       private Pen GetPen(InterfaceType type)
       {
           //设置宽度  大于0.6为3倍缩放比例,否则为2
           float width = Zoom > 0.6f ? 3 * Zoom : 2;
           // Each listed interface type has its own fixed line colour and anything else is drawn
           // red. The caller owns the returned pen and disposes it, as DrawSlave and
           // DrawEnableLine do with using. Width per the comment above: zoom 1.5 gives 4.5, while
           // zoom 0.6 gives 2 because the test is strict.
           if (type == InterfaceType.IT_CAN)
           {
               return new Pen(System.Drawing.Color.FromArgb(6, 158, 239), width);
           }
           else if (type == InterfaceType.IT_COM)
           {
               return new Pen(System.Drawing.Color.FromArgb(255, 177, 93), width);
           }
           else if (type == InterfaceType.IT_ETHERCAT)
           {
               return new Pen(System.Drawing.Color.FromArgb(0, 59, 190), width);
           }
           else if (type == InterfaceType.IT_ETHERNET)
           {
               return new Pen(System.Drawing.Color.FromArgb(89, 236, 115), width);
           }
           else if (type == InterfaceType.IT_ETHERNETIP)
           {
               return new Pen(System.Drawing.Color.FromArgb(74, 244, 253), width);
           }
           else
           {
               return new Pen(new SolidBrush(Color.Red), width);
           }

       }

       private int GetOrder(NetworkConfigAccess networkConfigAccess)
       {
           // Returns the smallest order from 1 upward that no port uses yet, trying at most
           // GetEnableCount() values: with orders 1 and 3 taken it returns 2; when 1 to n, n being
           // that count, are all taken, the loop runs out and returns n + 1.
           int result = 1;
           for (; result < networkConfigAccess.GetEnableCount() + 1; result++)
           {
               bool orderUsed = false;
               foreach (ComDevice item in networkConfigAccess.comDevs)
               {
                   if (item.order == result)
                   {
                       orderUsed = true;
                       break;
                   }
               }
               if (!orderUsed)
               {
                   break;
               }
           }
           return result;
       }

       private Guid AddEtherCatNode()
       {
           // Adds a new EtherCatAccess object under the first NetworkConfigAccess object found in
           // the project, passing the EtherCatFrame resource text and position -1, and returns the
           // new object's guid; Guid.Empty when the project has no such object.
           IProject project = SystemInstances.Engine.Projects.PrimaryProject;
           foreach (var item in SystemInstances.ObjectMgr.GetAllObjects(project.Handle))
           {
               IMetaObjectStub metaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, item);

               if (typeof(NetworkConfigAccess).IsAssignableFrom(metaObjectStub.ObjectType))
               {
                   AccessObject.EtherCatAccess ectAccess = new AccessObject.EtherCatAccess();
                   return SystemInstances.ObjectMgr.AddObject(project.Handle, metaObjectStub.ObjectGuid, Guid.NewGuid(), ectAccess, Util.Res.EtherCatFrame, -1);
               }
           }
           return Guid.Empty;
       }

       private Guid AddCanOpenNode()
       {
           // Same steps as AddEtherCatNode, adding a CanOpenAccess object with the CANOpenFrame
           // resource text; UpdataFrameGuid calls it for the first CAN master that needs a frame.
           IProject project = SystemInstances.Engine.Projects.PrimaryProject;
           foreach (var item in SystemInstances.ObjectMgr.GetAllObjects(project.Handle))
           {
               IMetaObjectStub metaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, item);

               if (typeof(NetworkConfigAccess).IsAssignableFrom(metaObjectStub.ObjectType))
               {
                   AccessObject.CanOpenAccess canAccess = new AccessObject.CanOpenAccess();
                   return SystemInstances.ObjectMgr.AddObject(project.Handle, metaObjectStub.ObjectGuid, Guid.NewGuid(), canAccess, Util.Res.CANOpenFrame, -1);
               }
           }
           return Guid.Empty;
       }

       private void OpenForm()
       {
           // Opens the editor of a selected slave, looking only at checked master modes and at
           // most the first selected slave in each; when none is found it opens the controller's
           // editor instead, or does nothing when there is no controller. The configuration is
           // only read here.
           bool opened = false;
           NetworkConfigAccess networkCfg = GetObjectToRead().Object as NetworkConfigAccess;

           if (networkCfg != null && networkCfg.comDevs != null)
           {
               for (int i = 0; i < networkCfg.comDevs.Count; i++)
               {
                   for (int j = 0; j < networkCfg.comDevs[i].comModes.Count; j++)
                   {
                       CommunicateMode comMode = networkCfg.comDevs[i].comModes[j];
                       if (comMode.isMaster && comMode.isChecked)
                       {
                           for (int k = 0; k < comMode.slaveDevices.Count; k++)
                           {
                               if (comMode.slaveDevices[k].isSelect)
                               {
                                    CommonClass.OpenEditorView(comMode.slaveDevices[k].guid);
                                   opened = true;
                                   break;
                               }
                           }
                       }
                   }
               }
           }
           if (!opened)
           {
               if (CommonClass.GetPLCDeviceOGuid() == Guid.Empty)
               {
                   return;
               }
               CommonClass.OpenEditorView(CommonClass.GetPLCDeviceOGuid());
           }
       }

       private void SetSelectSlave(NetworkConfigAccess net, SlaveDevive dev)
       {
           // Selects one slave in the host and in the configuration and adds an output window row
           // of "0", its object name and its description. A null slave, or one with an empty guid,
           // selects the controller instead and clears the node selection. The caller must hold
           // net open for modify, since the selection is written into it.
           if (net == null)
           {
               return;
           }

           if (dev == null || dev.guid == Guid.Empty)
           {
               if (CommonClass.GetPLCDeviceOGuid() == Guid.Empty)
               {
                   return;
               }
               CommonClass.DeviceSelectedSync(CommonClass.GetPLCDeviceOGuid());
               net.SetNodeSelected(Guid.Empty);
               return;
           }
           CommonClass.DeviceSelectedSync(dev.guid);
           net.SetNodeSelected(dev.guid);
           string devName = SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, dev.guid).Name;
           _outputWnd.AddRow(new string[] { "0", devName, dev.Description}, dev.guid);
       }

       private void InitContextMenuStrip(Point point)//初始化右键菜单
       {
           // Converts the click to layout units, selects what lies under it, then builds a fresh
           // menu whose item indexes 0 to 6 are delete, copy, paste, undo, redo, open and insert;
           // the enabling rules below address items by these indexes, so the Add order must stay
           // as it is.
           Point MPoint = MousePointToLocal(point);

           bool deviceHit = false;
           string comName = "";

           if (!SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, _netWorkConfigAccess))
           {
               return;
           }
           IMetaObject obj = null;

           try
           {
               obj = SystemInstances.ObjectMgr.GetObjectToModify(_projecthandle, _netWorkConfigAccess);
               NetworkConfigAccess networkCfg = obj.Object as NetworkConfigAccess;
               if (networkCfg == null)
               {
                   return;
               }

               // A click on the controller clears every slave selection; otherwise the first slave
               // whose drawn rectangle contains the point is selected and its port name goes into
               // the insert item's text.
               if (PlcDevRect.Contains(MPoint))
               {
                   networkCfg.CancelAllNodeSelected();
               }
               else
               {
                   foreach (ComDevice com in networkCfg.comDevs)
                   {
                       // xLocation restarts at the controller's right edge for each port and
                       // GetRectangle advances it, so slaves must be visited in list order for
                       // their rectangles to match the drawing; only the first mode's slave list
                       // is hit-tested.
                       int xLocation = PlcDevRect.Right;
                       foreach (SlaveDevive dev in com.comModes[0].slaveDevices)
                       {
                           Rectangle rec = GetRectangle(PlcDevRect, com, dev, ref xLocation);
                           if (rec != Rectangle.Empty && rec.Contains(MPoint))
                           {
                               SetSelectSlave(networkCfg, dev);
                               comName = com.comName;
                               deviceHit = true;
                               // break leaves only this port's slave loop; the outer loop still
                               // goes on through the remaining ports.
                               break;
                           }
                       }
                   }

               }
           }
           catch (Exception)
           {
           }
           finally
           {
               if (obj != null)
               {
                   SystemInstances.ObjectMgr.SetObject(obj);
               }
           }
           
           ContextMenuStrip cms = new ContextMenuStrip();
           cms.Items.Add(DeleteName, Properties.Resources.删_除);
           cms.Items.Add(CopyName);
           cms.Items.Add(PasteName);
           cms.Items.Add(RevokeName);
           cms.Items.Add(RedoName);
           cms.Items.Add(OpenFormName);
           // The port name comes from the hit slave and is empty otherwise; the insert item is
           // disabled below when no slave was hit, so InitInsertView only receives a text that
           // contains a port name.
           cms.Items.Add(Util.Res.Insert + " " + comName + " " + Util.Res.Device);

           cms.Show(panel1, point);
           cms.ItemClicked += new ToolStripItemClickedEventHandler(ContextMenuStrip1_ItemClicked);
           // A new menu is made on each right click, so each is disposed once it has closed.
           cms.Closed += delegate { BeginInvoke(new MethodInvoker(cms.Dispose)); };
           // In online mode every item is disabled, whatever was hit.
           if (CommFunClass.IsOnlineMode())
           {
               cms.Items[0].Enabled = false;
               cms.Items[1].Enabled = false;
               cms.Items[2].Enabled = false;
               cms.Items[3].Enabled = false;
               cms.Items[4].Enabled = false;
               cms.Items[5].Enabled = false;
               cms.Items[6].Enabled = false;
               return;
           }
           // These rules apply only when no slave was hit: delete, copy and insert go off, paste
           // needs a copied device, undo and redo need a snapshot, and open needs the click to be
           // on the controller. Over a slave all seven items stay enabled, and Paste ignores the
           // click when nothing was copied.
           if (!deviceHit)
           {
               cms.Items[0].Enabled = false;
               cms.Items[1].Enabled = false;
               if (CopyComDevice == null)
               {
                   cms.Items[2].Enabled = false;
               }
               if (RevokeDatas == null || RevokeDatas.Count == 0)
               {
                   cms.Items[3].Enabled = false;
               }
               if (RedoDatas == null || RedoDatas.Count == 0)
               {
                   cms.Items[4].Enabled = false;
               }
               if (!PlcDevRect.Contains(MPoint))
               {
                   cms.Items[5].Enabled = false;
               }
               cms.Items[6].Enabled = false;
           }
       }

       /// <summary>
       /// Drops all undo and redo snapshots and the cached names, and makes every open
       /// HardWareConfigForm view clear its data. Called when a master mode loses its slaves, since
       /// older snapshots would then describe slaves that no longer exist.
       /// </summary>
       public void ClearRevokeAndRedoDatas()
       {
           RevokeDatas.Clear();
           RedoDatas.Clear();

           foreach (IEditorView view in SystemInstances.Engine.Frame.GetEditorViews())
           {
               if (typeof(UI.HardWareConfigForm) == view.GetType())
               {
                   (view as UI.HardWareConfigForm).ClearDatas();
               }
           }
           names.Clear();
       }

       /// <summary>
       /// Applies a mode checkbox change to the device objects of one port. Checking first enforces
       /// the exclusivity rule of the port type, asking before replacing the mode in use; declining
       /// rebuilds the mode panel and returns with nothing changed. It then creates the mode's
       /// device objects and sets isChecked only after creation succeeded. Unchecking asks for
       /// confirmation, deletes the mode's object, deletes the port-level device when no mode still
       /// needs it, and empties a master's slave list.
       /// </summary>
       private void UpdataCommunicateModeGuid(bool isChecked, ComDevice comDev, string name)
       {
           Guid guid = Guid.Empty;

           if (comDev == null)
           {
               return;
           }

           // The mode is found by display name, the text of the checkbox that was clicked; a name
           // matching no mode ends the method.
           CommunicateMode comMode = comDev.comModes.Find((CommunicateMode mode) => { return mode.comModeName == name; });

           if (comMode==null)
           {
               return;
           }

           if (isChecked)
           {
               // A serial port holds one checked mode at a time; when another is already checked,
               // the user is asked before it is unchecked and its objects removed.
               if (comDev.comType == InterfaceType.IT_COM)
               {
                   //RS485 两种制单口模式互斥
                   CommunicateMode mode = comDev.comModes.Find((CommunicateMode x) => { return x.isChecked; });
                   if (mode != null)
                   {
                       string message = comDev.comName + Util.Res.AlreadyExists + mode.comModeName + "," + Util.Res.ReplaceOrNot;

                       if (SystemInstances.Engine.Frame.MessageService.Prompt(message, PromptChoice.YesNo, PromptResult.Yes) != PromptResult.Yes)
                       {
                           UpdateEnableView(false);
                           return;
                       }
                       mode.isChecked = false;
                       // Switching to DBT_MODBUS_SLAVE_PELTARO or DBT_FREE_PROTOCOL from a mode
                       // that is neither deletes the whole port device and resets the port's
                       // device and frame guids; every other switch deletes only the old mode's
                       // object.
                       if ((comMode.bustype == DeviceBusType.DBT_MODBUS_SLAVE_PELTARO || comMode.bustype == DeviceBusType.DBT_FREE_PROTOCOL)
                           && mode.bustype != DeviceBusType.DBT_MODBUS_SLAVE_PELTARO && mode.bustype != DeviceBusType.DBT_FREE_PROTOCOL)
                       {
                           CommonClass.DelectObject(comDev.guid);
                           comDev.guid = Guid.Empty;
                           comDev.frameGuid = Guid.Empty;
                       }
                       else
                       {
                           CommonClass.DelectObject(mode.guid);                     
                       }
                       // The old mode's guid is cleared in both branches; a replaced master also
                       // loses its slaves and its order, and the undo history goes with them
                       // because snapshots refer to those slaves.
                       mode.guid = Guid.Empty;
                       //删除将从站设备从该通信口下面移除出来，加入支持该通信口的通信口
                       if (mode.isMaster)
                       {
                           mode.slaveDevices.Clear();
                           comDev.order = 0;
                           ClearRevokeAndRedoDatas();
                       }
                   }
               }
               //多功能网口EtherNet模式与从站设备主模块模式互斥
               if (comDev.comType == InterfaceType.IT_ETHERNET && !comMode.isMaster && isChecked)
               {
                   CommunicateMode old = comDev.comModes.Find((CommunicateMode mode) => { return mode.isChecked && !mode.isMaster; });
                   if (old != null)
                   {
                       string message = comDev.comName + Util.Res.AlreadyExists + old.comModeName + "," + Util.Res.ReplaceOrNot;
                       if (SystemInstances.Engine.Frame.MessageService.Prompt(message, PromptChoice.YesNo, PromptResult.Yes) != PromptResult.Yes)
                       {
                           UpdateEnableView(false);
                           return;
                       }

                       old.isChecked = false;
                       CommonClass.DelectObject(old.guid);
                       old.guid = Guid.Empty;

                       //将原有的从站模块删除
                       if (old.bustype == DeviceBusType.DBT_MODBUS_TCP_SLAVE_SYS)
                       {
                           comDev.DeleteAndClearComGuid();
                       }
                   }
               }
                //网口聚合和网口选择互斥
               if (comDev.comType == InterfaceType.IT_CAN)
               {
                   if (isChecked)
                   {
                       CommunicateMode old = comDev.comModes.Find((CommunicateMode mode) => { return mode.isChecked; });
                   if (old != null)
                   {
                       string message = comDev.comName + Util.Res.AlreadyExists + old.comModeName + "," + Util.Res.ReplaceOrNot;
                       if (SystemInstances.Engine.Frame.MessageService.Prompt(message, PromptChoice.YesNo, PromptResult.Yes) != PromptResult.Yes)
                       {
                           UpdateEnableView(false);
                           return;
                       }
                       //之前为网口聚合
                       if (comMode.bustype == DeviceBusType.DBT_FREECAN && old.bustype==DeviceBusType.DBT_CANOPEN)
                       {
                           CommonClass.DelectObject(comDev.guid);
                           comDev.guid = Guid.Empty;
                           if (comDev.frameGuid != Guid.Empty)
                           {
                               CommonClass.DelectObject(comDev.frameGuid);
                               comDev.frameGuid = Guid.Empty;
                           }
                       }
                       else//之前为网口选择
                       {
                           CommonClass.DelectObject(old.guid);
                       }
                       
                       old.isChecked = false;
                       old.guid = Guid.Empty;
                       // As on RS485, a replaced master takes its slaves and its row with it.
                       if (old.isMaster)
                       {
                           old.slaveDevices.Clear();
                           comDev.order = 0;
                           ClearRevokeAndRedoDatas();
                       }
                   }
                   }
                  
               }

               // Modes with a parent device need a port-level device first. It is created once per
               // port, and the mode device is then created under it. If the child creation fails
               // the mode stays unchecked, and if the parent no longer exists, the port guid is
               // reset so the next attempt creates the parent again.
               if (comMode.info.ParentDevId != null)
               {
                   if (comDev.guid == Guid.Empty)
                   {
                       // The port-level device is created at the project root with the parent
                       // identification from the mode's info and the port number; a failure
                       // returns with the mode still unchecked.
                       guid = CommonClass.CreateDeviceObject(Guid.Empty, Convert.ToInt32(comMode.info.ParentDevId.DevType), comMode.info.ParentDevId.DevId, comMode.info.ParentDevId.Version, comMode.info.ParentDevId.DefaultObjectName, -1,comDev.comPort);
                       if (guid == Guid.Empty)
                       {
                           return;
                       }
                       comDev.guid = guid;
                   }
                   // The mode's own device is created under the port device, with the same port
                   // number.
                   guid = CommonClass.CreateDeviceObject(comDev.guid, Convert.ToInt32(comMode.info.DevType), comMode.info.DevId, comMode.info.Version, comMode.info.DefaultObjectName, -1, comDev.comPort);
                   if (guid == Guid.Empty)
                   {
                       if (!SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, comDev.guid))
                       {
                           comDev.guid = Guid.Empty;
                       }
                       return;
                   }
                   comMode.guid = guid;
               }
               else
               {
                   // Modes without a parent device get a single root-level object.
                   guid = CommonClass.CreateDeviceObject(Guid.Empty, Convert.ToInt32(comMode.info.DevType), comMode.info.DevId, comMode.info.Version, comMode.info.DefaultObjectName, -1, comDev.comPort);
                   if (guid == Guid.Empty)
                   {
                       return;
                   }

                   comMode.guid = guid;
               }
               // isChecked is set only here, after every object was created, so UpdataFrameGuid,
               // which callers run next, sees the mode unchecked after any failure and gives it no
               // order or frame.
               comMode.isChecked = true;
               return;
           }

           // Unchecking: the prompt names the port and the mode; declining rebuilds the panel so
           // the checkbox shows the stored state again.
           string delete = Util.Res.ConfirmRemoval + comDev.comName + Util.Res.OfWhich + comMode.comModeName;
           if (SystemInstances.Engine.Frame.MessageService.Prompt(delete, PromptChoice.YesNo, PromptResult.Yes) != PromptResult.Yes)
           {
               UpdateEnableView(false);
               return;
           }
           CommonClass.DelectObject(comMode.guid);
           comMode.guid = Guid.Empty;

           // Decides whether the port device goes too. On Ethernet it stays while any mode other
           // than DBT_MODBUS_TCP_SLAVE_PELTARO still has an object, so a port whose only remaining
           // object belongs to that mode loses its device; on other port types any remaining mode
           // object keeps it.
           if (comDev.comType == InterfaceType.IT_ETHERNET)
           {
               if (comDev.guid!=Guid.Empty)
               {
                   if (comDev.comModes.Find((CommunicateMode x) => { return x.guid != Guid.Empty&&x.bustype!=DeviceBusType.DBT_MODBUS_TCP_SLAVE_PELTARO;}) == null)
                   {
                       CommonClass.DelectObject(comDev.guid);
                       comDev.guid = Guid.Empty;
                   }
               }
           }
           else
           {
               if (comDev.guid != Guid.Empty)
               {
                   if (comDev.comModes.Find((CommunicateMode x) => { return x.guid != Guid.Empty; }) == null)
                   { 
                       CommonClass.DelectObject(comDev.guid);
                       comDev.guid = Guid.Empty;
                   }
               }
           }
           // A master's slaves are dropped together with the undo history; the port's order is
           // reset afterwards by UpdataFrameGuid, which sets it to 0 for an unchecked master.
           if (comMode.isMaster)
           {
               comMode.slaveDevices.Clear();
               ClearRevokeAndRedoDatas();
           }
           comMode.isChecked = false;
       }
       //更新从站设备生成的帧结构    
       private void UpdataFrameGuid(NetworkConfigAccess net, String comDevName, String comModeName)
       {
           // Gives a port its place in the drawing and its frame object after a mode change. A
           // checked master without an order gets the next free one from GetOrder; an unchecked
           // master gets order 0, which hides its line and row. CAN and EtherCAT masters share one
           // frame object per interface type among all ports of that type. Must run after
           // UpdataCommunicateModeGuid so that isChecked reflects the objects actually created.
           if (net == null || net.comDevs == null)
           {
               return;
           }
           ComDevice dev = net.comDevs.Find((ComDevice device) => { return device.comName == comDevName; });
           if (dev == null)
           {
               return;
           }

           CommunicateMode comMode = dev.comModes.Find((CommunicateMode mode) => { return mode.comModeName == comModeName; });

           if (comMode == null)
           {
               return;
           }

           // With ports at orders 1 and 2 and GetEnableCount of at least 3, a newly checked master
           // gets 3; a master that already has an order keeps it.
           if(comMode.isChecked &&comMode.isMaster&&dev.order<=0)
           {
               dev.order = GetOrder(net);
           }
           if(!comMode.isChecked &&comMode.isMaster)
           {
               dev.order = 0;
           }
           //只有为主站模式下的CANOPEN和EtherCAT生成帧结构才有意义
           if (comMode.isChecked)
           {
               if (comMode.isMaster && dev.frameGuid == Guid.Empty)
               {
                   // A checked CAN master takes over the frame guid of any CAN port that already
                   // has one and only creates a new CanOpenAccess object when none does; EtherCAT
                   // below works the same way with EtherCatAccess.
                   if (dev.comType == InterfaceType.IT_CAN)
                   {
                       //存在其他网口已经存在帧结构信息，使用该帧结构信息
                       ComDevice canDev = net.comDevs.FindAll((ComDevice b) => { return b.comType == InterfaceType.IT_CAN; }).FirstOrDefault((ComDevice dev1) => { return dev1.frameGuid != Guid.Empty; });
                       if (canDev != null)
                       {
                           dev.frameGuid = canDev.frameGuid;
                       }
                       else
                       {
                           dev.frameGuid = AddCanOpenNode();
                       }
                   }
                   if (dev.comType == InterfaceType.IT_ETHERCAT)
                   {
                       //存在其他网口已经存在帧结构信息，使用该帧结构信息
                       ComDevice canDev = net.comDevs.FindAll((ComDevice b) => { return b.comType == InterfaceType.IT_ETHERCAT; }).FirstOrDefault((ComDevice dev1) => { return dev1.frameGuid != Guid.Empty; });
                       if (canDev != null)
                       {
                           dev.frameGuid = canDev.frameGuid;
                           return;
                       }
                       dev.frameGuid = AddEtherCatNode();
                   }
               }
           }
           else
           {
               // On uncheck the count includes this port itself, so a count above 1 means another
               // port of the same type still holds the frame, and this port only forgets it; the
               // last holder deletes the object. Other port types delete their frame directly.
               if (comMode.isMaster && dev.frameGuid != Guid.Empty)
               {
                   if (dev.comType == InterfaceType.IT_CAN)
                   {
                       if (net.comDevs.FindAll((ComDevice device) => { return device.comType == InterfaceType.IT_CAN && device.frameGuid != Guid.Empty; }).Count > 1)
                       {
                           dev.frameGuid = Guid.Empty;
                           return;
                       }
                       CommonClass.DelectObject(dev.frameGuid);
                       dev.frameGuid = Guid.Empty;
                       return;
                   }
                   if (dev.comType == InterfaceType.IT_ETHERCAT)
                   {
                       if (net.comDevs.FindAll((ComDevice device) => { return device.comType == InterfaceType.IT_ETHERCAT && device.frameGuid != Guid.Empty; }).Count > 1)
                       {
                           dev.frameGuid = Guid.Empty;
                           return;
                       }
                       CommonClass.DelectObject(dev.frameGuid);
                       dev.frameGuid = Guid.Empty;
                       return;
                   }

                   CommonClass.DelectObject(dev.frameGuid);
                   dev.frameGuid = Guid.Empty;
               }
           }
       }

       private void ContextMenuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
       {
           // The menu's own location is mapped into panel coordinates and from there to screen
           // coordinates; the result positions the insert dialog.
           Point PlcDevicePoint = panel1.PointToClient(e.ClickedItem.GetCurrentParent().Location);
           Point screenLocation = this.PointToScreen(PlcDevicePoint);

           // Dispatch is by item text, compared with the same properties that built the menu; any
           // text not matched here is the insert item.
           if (e.ClickedItem.Text == DeleteName)
           {
               Delete();
               return;
           }
           else if (e.ClickedItem.Text == CopyName)
           {
               Copy();
               return;
           }
           else if (e.ClickedItem.Text == PasteName)
           {
               Paste();
               return;
           }
           else if (e.ClickedItem.Text == RevokeName)
           {
               Revoke();
               return;
           }
           else if (e.ClickedItem.Text == RedoName)
           {
               Redo();
               return;
           }
           else if (e.ClickedItem.Text == OpenFormName)
           {
               OpenForm();
               return;
           }

           // The insert item's text carries the port name, and it goes to InitInsertView together
           // with the menu's screen position.
           InitInsertView(e.ClickedItem.Text, screenLocation);
       }
       /// <summary>
       /// 插入设备
       /// </summary>
       /// <param name="str"></param>
       /// <param name="screenLocation"></param>
       private void InitInsertView(string str, Point screenLocation)//初始化插入树莓处理
       {
           // Opens the insert dialog for the port named in the insert item's text. The first port
           // in list order whose name occurs anywhere in that text is used, and none found means
           // no dialog. The dialog is shown modeless, owned by this form, at the given screen
           // point; an exception from Show ends the method without a message.
           NetworkConfigAccess net = GetObjectToRead().Object as NetworkConfigAccess;
           ComDevice dev = net.comDevs.Find((ComDevice x) => { return str.Contains(x.comName); });
               
           if (dev == null)
           {
               return;
           }
           UI.InsertDeviceForm insertForm = new UI.InsertDeviceForm();

           insertForm.SetForm(dev.comType,dev.comPort,str);
           insertForm.Location = screenLocation;

           try
           {
               insertForm.Show(this);
           }
           catch (Exception)
           {
               return;
           }

       }
               
       /// <summary>
       /// Builds the mode panel named selectUserCtrl1 and adds it to panel1; other methods find it
       /// by that name, so the name must not change. It holds a group per port with a checkbox per
       /// communication mode and, when the configuration reports a nonzero height, a top group for
       /// the multi-function network port with EtherNet and EtherCAT switches. Checkbox states come
       /// from the stored modes, and handlers are attached after the states are set, so building
       /// the panel fires no change handler.
       /// </summary>
       private void InitEnableView()//初始化通讯口勾选菜单
       {
           UI.MyPanel selectUserCtrl1 = new UI.MyPanel();
           CommonClass.DeviceManager.ThisPLCDeviceInfo();
           Func<String, Point, GroupBox> funcGroupBox = (name, location) =>
                {
                    GroupBox gb = new GroupBox();
                    gb.Text = name;
                    gb.Location = location;
                    selectUserCtrl1.Controls.Add(gb);

                    return gb;
                };
           Func<GroupBox, string, Point, CheckBox> funcCheckBox = (group, name, location) =>
               {
                   CheckBox cb = new CheckBox();
                   cb.TextAlign = ContentAlignment.MiddleCenter;
                   cb.Font = new Font("宋体", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
                   cb.Text = name;
                   cb.Location = location;
                   group.Controls.Add(cb);

                   return cb;
               };

           selectUserCtrl1.BorderStyle = BorderStyle.Fixed3D;
           selectUserCtrl1.Name = "selectUserCtrl1";
           // Placed at the controller's right edge, one marker height above its top, converted to
           // panel coordinates; DrawNetWorkConfigForm moves it there again on every paint.
           selectUserCtrl1.Location = LocalToShow(new Point(PlcDevRect.Right, PlcDevRect.Y - OpenBmpSize.Height));
           
           int comHeight = 0;
           int comMutiHeight = 50;

           // Without a readable object the panel is never added to panel1, so methods that test
           // for selectUserCtrl1 treat the panel as closed.
           if(GetObjectToRead()==null)
           {
               return;
           }

           NetworkConfigAccess network = GetObjectToRead().Object as NetworkConfigAccess;

           if (network != null && network.comDevs != null)
           {
               // GetHeight gives the space the multi-function group takes; nonzero means that
               // group exists, and ordinary port groups start below it at that Y.
               comHeight = network.GetHeight();
               var multiPortGroups = comHeight == 0 ? 0 :1;
               GroupBox groupBox = new GroupBox();

               if (multiPortGroups != 0)
               {
                   groupBox = funcGroupBox(Util.Res.MultifunctionalNetworkPort, new Point(5, 5));
                   etherNetButton = funcCheckBox(groupBox, "EtherNet", new Point(100, 18));
                   etherCATButton = funcCheckBox(groupBox, "EtherCAT", new Point(250, 18));
               }
               // Each port adds a group. A multi-function port's group goes inside the top group,
               // ticks the matching switch and sets the top group's height, 155 for EtherNet or
               // 105 for EtherCAT.
               network.comDevs.ForEach((com) =>
                 {
                     //多功能网口，EtherNet高度155   EtherCAT高度105
                     var checkBoxX = com.isMultiNetWorkPort ? 50 : 45;
                     if (com.isMultiNetWorkPort && com.comType == InterfaceType.IT_ETHERNET)
                     {
                         etherNetButton.Checked = true;
                         groupBox.Size = new Size(790, 155);
                         groupBox.Tag = com;
                     }
                     else if (com.isMultiNetWorkPort && com.comType == InterfaceType.IT_ETHERCAT)
                     {
                         etherCATButton.Checked = true;
                         groupBox.Size = new Size(790, 105);
                         groupBox.Tag = com;
                     }

                     // The group's Text is the port name, through which
                     // modeCheckBox_CheckedChanged finds the port; Tag holds the port so
                     // RefreshEnableWindows can match the group's checkboxes.
                     GroupBox gb = new GroupBox();
                     gb.Font = new Font("宋体", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
                     gb.Size = new Size(790, 100);
                     gb.Text = com.comName;
                     gb.Name = com.comName;
                     gb.Tag = com;
                     
                     foreach (CommunicateMode comMode in com.comModes)
                     {
                         CheckBox checkBox = new CheckBox();
                         checkBox.AutoSize = true;
                         checkBox.TextAlign = ContentAlignment.MiddleCenter;
                         if (!com.isMultiNetWorkPort)
                         {
                             checkBox.Font = new Font("宋体", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
                         }
                         checkBox.Checked = comMode.isChecked;
                         // Tag links the box to its mode for RefreshEnableWindows; Text is the
                         // mode name UpdataCommunicateModeGuid looks up.
                         checkBox.Tag = comMode;
                         checkBox.Text = comMode.comModeName;
                         checkBox.Name = comMode.comModeName;
                         checkBox.Location = new System.Drawing.Point(checkBoxX, 20);

                         checkBox.CheckedChanged += new EventHandler(modeCheckBox_CheckedChanged);
                         checkBox.UseVisualStyleBackColor = true;
                         gb.Controls.Add(checkBox);

                         // Checkboxes sit 180 apart: three modes on an ordinary port land at X 45,
                         // 225 and 405, and on a multi-function port at 50, 230 and 410.
                         checkBoxX += 180;
                     }

                     // Every port group is built 790 by 100 and then halved in height.
                     // Multi-function groups also lose 10 in width and stack inside the top group
                     // from Y 50, so two of them sit at 50 and 100. Ordinary groups stack in the
                     // panel from comHeight, so with GetHeight 0 they sit at 0, 50 and 100.
                     if (com.isMultiNetWorkPort)
                     {
                         gb.Location = new Point(5, comMutiHeight);
                         gb.Size = new Size(gb.Size.Width - 10, gb.Size.Height / 2);
                         groupBox.Controls.Add(gb);
                         comMutiHeight += gb.Size.Height;
                     }
                     else
                     {
                         gb.Location = new Point(5, comHeight);
                         gb.Size = new Size(gb.Size.Width, gb.Size.Height / 2);
                         selectUserCtrl1.Controls.Add(gb);
                         comHeight += gb.Size.Height;
                     }


                 });

               if (multiPortGroups != 0)
               {
                   etherNetButton.CheckedChanged += new EventHandler(etherNetButton_CheckedChanged);
                   etherCATButton.CheckedChanged += new EventHandler(etherCATButton_CheckedChanged);
               }
           }

           // When panel1 is taller than the panel's top plus the stacked groups, the panel sizes
           // itself; otherwise it is 640 wide, ends 10 pixels above panel1's bottom and scrolls.
           if (panel1.Height > selectUserCtrl1.Location.Y + comHeight)
           {
               selectUserCtrl1.AutoSize = true;
               selectUserCtrl1.AutoScroll = false;
           }
           else
           {
               selectUserCtrl1.AutoSize = false;
               selectUserCtrl1.AutoScroll = true;
               selectUserCtrl1.Size = new Size(640, panel1.Height - selectUserCtrl1.Location.Y - 10);
           }
           // Online, every group and the checkboxes inside it are disabled; SetLogEnableForm
           // switches this later without a rebuild.
           if (CommFunClass.IsOnlineMode())
           {
               SetGroupBoxesEnabled(selectUserCtrl1, false);
           }
          
           // A faint tint: alpha 10 over the given blue.
           selectUserCtrl1.BackColor = Color.FromArgb(10, Color.FromArgb(0, 140, 214));
           panel1.Controls.Add(selectUserCtrl1);
       }

       /// <summary>
       /// Brings existing mode checkboxes in line with the stored isChecked values without
       /// rebuilding the panel; only top-level groups tagged with a port are visited here, and
       /// nested port groups are reached through ControlReCursion.
       /// </summary>
       private void RefreshEnableWindows(Control controls)
       {
           if (GetObjectToRead() == null)
           {
               return;
           }

           NetworkConfigAccess networkCfg = GetObjectToRead().Object as NetworkConfigAccess;
           foreach (var control in controls.Controls)
           {
               GroupBox groupBox = control as GroupBox;
               if (groupBox != null)
               {
                   ComDevice selectDevInfo = groupBox.Tag as ComDevice;
                   if (selectDevInfo != null)
                   {
                       ControlReCursion(groupBox, selectDevInfo, networkCfg);
                   }
               }
           }
       }

       /// <summary>
       /// 递归实现通信口的查找
       /// </summary>
       /// <param name="controls"></param>
       /// <param name="selectDevInfo"></param>
       /// <param name="net"></param>
       private void ControlReCursion(Control controls, ComDevice selectDevInfo, NetworkConfigAccess net)
       {
           // Walks a group's controls. Nested port groups are walked with their own port, and each
           // checkbox is compared with the stored mode of the same bus type and master flag on the
           // port that matches selectDevInfo by number, type and name.
           foreach (Control c in controls.Controls)
           {
               if (NeedReCursion(c))
               {
                   ComDevice dev = c.Tag as ComDevice;
                   ControlReCursion(c, dev, net);
               }
               CheckBox checkBox = c as CheckBox;
               if (checkBox != null)
               {
                   CommunicateMode communicate = checkBox.Tag as CommunicateMode;

                   if (communicate != null)
                   {
                       foreach (var comDev in net.comDevs)
                       {
                           if (comDev.comPort == selectDevInfo.comPort
                               && comDev.comType == selectDevInfo.comType
                               && comDev.comName == selectDevInfo.comName)
                           {
                               CommunicateMode comMode = comDev.comModes.Find((CommunicateMode b) => { return b.bustype == communicate.bustype && b.isMaster == communicate.isMaster; });

                               if (comMode.isChecked != checkBox.Checked)
                               {
                                   // The handler is detached while Checked is set, so syncing the
                                   // display does not create or delete any device object.
                                   checkBox.CheckedChanged -= new EventHandler(modeCheckBox_CheckedChanged);
                                   checkBox.Checked = comMode.isChecked;
                                   checkBox.CheckedChanged += new EventHandler(modeCheckBox_CheckedChanged);
                               }
                           }
                       }
                   }
               }
           }
       }
       /// <summary>
       /// 判断该控制是否能进行递归
       /// </summary>
       /// <param name="control"></param>
       /// <returns></returns>
       private bool NeedReCursion(Control control)
       {
           // Only a GroupBox tagged with a ComDevice is walked into; a plain group, such as one
           // without a port, is not.
           GroupBox groupbox = control as GroupBox;

           if (groupbox == null)
           {
               return false;
           }
           if (!(groupbox.Tag is ComDevice))
           {
               return false;
           }
           return true;
       }

       private void etherCATButton_CheckedChanged(object sender, EventArgs e)
       {
           if (!(sender is CheckBox))
           {
               return;
           }
           // Unchecking the variant in use switches nothing; the rebuilt panel shows it checked.
           if (!((CheckBox)sender).Checked)
           {
               UpdateEnableView(true);
               return;
           }

           // Confirming rebuilds the multi-function port as EtherCAT; declining rebuilds the panel
           // so the switch shows the stored variant again.
           string message = Util.Res.AreYouSureToSwitchToTheMultiFunctionalNetworkPort;
           if (SystemInstances.Engine.Frame.MessageService.Prompt(message, PromptChoice.YesNo, PromptResult.Yes) != PromptResult.Yes)
           {
               UpdateEnableView(true);
               return;
           }

           SwitchMultiNetWorkPort((int)InterfaceType.IT_ETHERCAT);
       }

       private void etherNetButton_CheckedChanged(object sender, EventArgs e)
       {
           if (!(sender is CheckBox))
           {
               return;
           }
           // Unchecking the variant in use switches nothing; the rebuilt panel shows it checked.
           if (!((CheckBox)sender).Checked)
           {
               UpdateEnableView(true);
               return;
           }

           string message = Util.Res.AreYouSureToSwitchToTheMultiFunctionalNetworkPort;
           if (SystemInstances.Engine.Frame.MessageService.Prompt(message, PromptChoice.YesNo, PromptResult.Yes) != PromptResult.Yes)
           {
               UpdateEnableView(true);
               return;
           }

           SwitchMultiNetWorkPort((int)InterfaceType.IT_ETHERNET);
       }

       private void SwitchMultiNetWorkPort(int dynamicSymbolEnum)
       {
           // Replaces the multi-function port: the current variant is deleted from the
           // configuration and the chosen interface type, passed as its integer value, is added.
           if (!SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, _netWorkConfigAccess))
           {
               return;
           }

           IMetaObject obj = null;
           try
           {
               obj = SystemInstances.ObjectMgr.GetObjectToModify(_projecthandle, _netWorkConfigAccess);
               NetworkConfigAccess network = obj.Object as NetworkConfigAccess;
               if (network == null)
               {
                   return;
               }
               network.DeleteMultiNetWorkPort();
               network.AddMultiNetWorkPort(dynamicSymbolEnum);
           }
           catch (Exception)
           {
               return;
           }
           finally
           {
               if (obj != null)
               {
                   SystemInstances.ObjectMgr.SetObject(obj);
               }
               // The repaint, the panel rebuild and the toolbar refresh run on every path,
               // including a missing configuration and a caught exception.
               this.Refresh();
               UpdateEnableView();
               DealToolEnable();
           }
          
       }
       private Bitmap GetBitmap(String name)
       {
           // Looks up a bitmap by device or module name; the overload below also passes the port's
           // interface type.
           return _fileHelper.TryGetImage(name);
       }


       private Bitmap GetBitmap(InterfaceType type, String name)
       {
           return _fileHelper.TryGetImage(type, name);
       }
       /// <summary>
       /// 针对PLC下面绘制矩形图片
       /// </summary>
       /// <param name="plc"></param>
       /// <param name="order"></param>
       /// <param name="index"></param>
       /// <param name="bmp"></param>
       /// <param name="xLocation"></param>
       /// <returns></returns>
       private Rectangle GetRectangle(Rectangle plc, int order, int index, Bitmap bmp, ref int xLocation)
       {
           // Computes a slave's rectangle from a row order, a slot index and its bitmap by the
           // same rules as the overload below; order 0 or less gives Rectangle.Empty.
           if (order <= 0)
           {
               return Rectangle.Empty;
           }

           Rectangle ret = new Rectangle();
           // Rows are 200 apart, starting 100 below the controller: with the controller's bottom
           // at 130, order 1 gives Y 230 and order 2 gives 430. Size is half the bitmap, as for
           // the controller.
           ret.Y = plc.Bottom + 100 + (order - 1) * 200;
           ret.Width = bmp.Width / 2;
           ret.Height = bmp.Height / 2;
           // Slot 0 sits 100 left of the controller and leaves xLocation alone; later slots take
           // xLocation and move it past their right edge plus 50. With xLocation 250 and 60-wide
           // images, slots 1 and 2 land at 250 and 360, leaving 470.
           if (index == 0)
           {
               ret.X = plc.X - 100;
           }
           else
           {
               ret.X = xLocation;
               xLocation = ret.Right + 50;
           }

           return ret;
       }
      
       /// <summary>
       /// 针对从站设备绘制出矩形图片
       /// </summary>
       /// <param name="plc"></param>
       /// <param name="com"></param>
       /// <param name="slave"></param>
       /// <param name="xLocation"></param>
       /// <returns></returns>
       private Rectangle GetRectangle(Rectangle plc, ComDevice com, SlaveDevive slave, ref int xLocation)
       {
           // The slave's slot is its position in the port's first mode, found with Equals; a slave
           // not in that list, or a port without an order, gets Rectangle.Empty, which contains no
           // point.
           if (com.order <= 0)
           {
               return Rectangle.Empty;
           }
           int index = com.comModes[0].slaveDevices.FindIndex((x) => { return x.Equals(slave); });

           if (index == -1)
           {
               return Rectangle.Empty;
           }

           // The slave's bitmap is loaded on each call to size the rectangle; the position rules
           // match the overload above.
           Bitmap bmp = GetBitmap(com.comType, slave.salveDeviveName);

           Rectangle ret = new Rectangle();
           ret.Y = plc.Bottom + 100 + (com.order - 1) * 200;
           ret.Width = bmp.Width / 2;
           ret.Height = bmp.Height / 2;
           if (index == 0)
           {
               ret.X = plc.X - 100;
           }
           else
           {
               ret.X = xLocation;
               xLocation = ret.Right + 50;
           }

           return ret;
       }

       /// <summary>
       /// 这个函数已经弃用，我们现在只支持单个CPU
       /// </summary>
       /// <param name="plc"></param>
       /// <param name="order"></param>
       /// <param name="bmps"></param>
       /// <returns></returns>
       private List<Rectangle> GetRectangles(Rectangle plc, int order, List<Bitmap> bmps)
       {
           List<Rectangle> ret = new List<Rectangle>();
           if (order == 0)
           {
               return ret;
           }
           foreach (Bitmap bmp in bmps)
           {
               Rectangle rect = new Rectangle();
               rect.X = order == 0 ? plc.X - 100 : plc.X + 100 + (order - 1) * 100;
               rect.Y = plc.Bottom + 100 + (order - 1) * 200;
               rect.Width = bmp.Width / 2;
               rect.Height = bmp.Height / 2;
               ret.Add(rect);
           }
           return ret;
       }

       /// <summary>
       /// 绘制从站设备图片，通信口和从站设备之间的连线，从站设备文字信息
       /// </summary>
       /// <param name="plc"></param>
       /// <param name="com"></param>
       /// <param name="xPoint"></param>
       private void DrawSlave(Rectangle plc, ComDevice com, int xPoint)
       {
           // Draws one port's row: for each slave of its first mode a connector from the row line,
           // the image, the name and connection text in a 50-wide column right of the image, and
           // an outline when selected. A port with order 0 draws nothing, and the row stops at the
           // first slave whose object no longer exists.
           if (com.order == 0)
           {
               return;
           }
           using Graphics g = panel1.CreateGraphics();
           // xPoint comes in as the highest port order and becomes the first X for slots 1 onward:
           // with the controller at X 150, width 100 and highest order 3, 165 does not pass the
           // right edge 250, so those slots start at 250.
           xPoint = (plc.X + xPoint * 5) > plc.Right ? (plc.X + xPoint * 5 + 5) : plc.Right;
           for (int i = 0; i < com.comModes[0].slaveDevices.Count; i++)
           {
               SlaveDevive current = com.comModes[0].slaveDevices[i];

               if (!SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, current.guid))
               {
                   return;
               }
               Bitmap bmp = GetBitmap(com.comType, current.salveDeviveName);
               Rectangle rect = GetRectangle(plc, com, current, ref xPoint);

               // The connector runs 50 up from the image's top centre and reaches the row line
               // that DrawEnableLine draws 50 below the controller's bottom plus 200 per row.
               Point from = new Point(rect.X + rect.Width / 2, rect.Y - 50);
               Point to = new Point(rect.X + rect.Width / 2, rect.Y);

               //通信口和从站设备连接线
               using Pen pen = GetPen(com.comType);
               g.DrawLine(pen, LocalToShow(from), LocalToShow(to));
               //图片背景
               g.DrawImage(bmp, LocalToShow(rect));
               //文字
               string str = SystemInstances.ObjectMgr.GetObjectToRead(ProjectHandle, current.guid).Name + "\n\r\n\r"  + GetAddr(com.comName, current.guid, com.comModes[0].bustype);
               //设备框右侧50宽度区域用于书写文字信息
               Rectangle locatRect = LocalToShow(new Rectangle(rect.Right,rect.Y,50,rect.Height));

               using Font font = new Font("微软雅黑", Zoom * 8);
               // Text is cut only when it wraps taller than the image and is longer than 39
               // characters; it then keeps 39 characters plus an ellipsis.
               if (g.MeasureString(str, font, locatRect.Width).Height > locatRect.Height && str.Length > 39)
               {
                   str = str.Substring(0, 39) + "...";
               }
               g.DrawString(str, font, Brushes.Black, locatRect);


               // The selected slave is outlined with backPen in the highlight colour.
               if (current.isSelect)
               {
                   g.DrawRectangle(backPen, LocalToShow(rect));
               }
           }
       }

       /// <summary>
       /// 绘制通信口连接线
       /// </summary>
       /// <param name="plc">PLC矩形范围</param>
       /// <param name="com">通信口信息</param>
       private void DrawEnableLine(Rectangle plc, ComDevice com)
       {
           // Draws a port's connection: a vertical line down from the controller's bottom, shifted
           // 5 per order, a horizontal line at the row's line height, and the port name in red
           // right of the controller. With the controller at X 150 and bottom 130, order 2 draws
           // its vertical at X 160 from 130 to 380 and the horizontal from X 50.
           if (com.order == 0)
           {
               return;
           }
           using Graphics g = panel1.CreateGraphics();
           using Pen pen = GetPen(com.comType);

           int Y = plc.Bottom + 50 + (com.order - 1) * 200;
           Point from = new Point(plc.X + com.order * 5, plc.Bottom);
           Point to = new Point(plc.X + com.order * 5, Y);

           //绘制垂直线段
           g.DrawLine(pen, LocalToShow(from), LocalToShow(to));

           Point fromPlc = new Point(plc.X - 100, Y);
           // The horizontal line starts 100 left of the controller, where slot 0 of the row sits,
           // and its length comes from GetEnableLineLength.
           Point toPlc = new Point(plc.X - 100 + GetEnableLineLength(com), Y);

           //绘制水平台阶线段
           g.DrawLine(pen, LocalToShow(fromPlc), LocalToShow(toPlc));
           //文字
           Point point = new Point(plc.Right + 100, Y - 30);
           using Font font = new Font("微软雅黑", Zoom * 15);
           g.DrawString(com.comName, font, Brushes.Red, LocalToShow(point));
       }

       /// <summary>
       /// 绘制PLC图片
       /// </summary>
       private void DrawPLC()
       {
           // Draws the controller's image, the open marker while the mode panel is shown, and the
           // image of the first module in the local bus configuration's BD location, 26 and 29
           // units inside the controller's top left. Drawing stops early without a project,
           // controller, local bus object or BD module.
           if (SystemInstances.Engine.Projects.PrimaryProject == null || CommonClass.GetPLCDeviceOGuid() == Guid.Empty)
           {
               return;
           }
           using Graphics g = panel1.CreateGraphics();

           IDeviceObject obj = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, CommonClass.GetPLCDeviceOGuid()).Object as IDeviceObject;
           Bitmap plcBmp = GetBitmap(obj.DeviceInfo.Name);
           g.DrawImage(plcBmp, LocalToShow(PlcDevRect));

            // The indexer gives null when no control has that name, and Contains(null) is false,
            // so this tests whether the mode panel is open.
            if (panel1.Controls.Contains(panel1.Controls["selectUserCtrl1"]))
            {
                g.DrawImage(Properties.Resources.Open, LocalToShow(new Rectangle(PlcDevRect.Right-OpenBmpSize.Width, PlcDevRect.Y - OpenBmpSize.Height, OpenBmpSize.Width, OpenBmpSize.Height)));
            }

           #region 该区域是绘制本机CPU上带的IO图片
            if (!SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _LoaclBusAccess))
            {
                return;
            }
           LoaclBusAccess localCfg = SystemInstances.ObjectMgr.GetObjectToRead(_projecthandle, _LoaclBusAccess).Object as LoaclBusAccess;
           if (localCfg == null)
           {
               return;
           }
           ModuleConfigType cpuIO = localCfg.GetModuleConfigType(UI.ExtendLocationEnum.BD);
           if (cpuIO.moduleCfg.Count == 0)
           {
               return;
           }
           Bitmap ioBmp = GetBitmap(cpuIO.moduleCfg[0].moduleName);
           Rectangle rect = new Rectangle(PlcDevRect.X + 26, PlcDevRect.Y + 29, ioBmp.Width / 2, ioBmp.Height / 2);
           g.DrawImage(ioBmp, LocalToShow(rect));

           #endregion

       }

       private int GetEnableLineLength(ComDevice com)
       {
           // Length of a port's horizontal line: GetRectangle advances the value through the row
           // starting from the unscrolled right edge of the controller; more than two slaves give
           // that end plus 100, two or fewer give a fixed 500. With width 100 and three 60-wide
           // slaves: 250, 360, 470, so 570.
           int ret = firstpoint.X + PlcDevRect.Width;
           for (int i = 0; i < com.comModes[0].slaveDevices.Count; i++)
           {
               GetRectangle(PlcDevRect, com, com.comModes[0].slaveDevices[i], ref ret);
           }
           ret = com.comModes[0].slaveDevices.Count > 2 ? ret + 100 : 500;
           return ret;
       }

       /// <summary>
       /// CPU自由口配置：切换站点或者串口拔出时，需要更新通讯口勾选状态菜单
       /// </summary>
       public void SetLogEnableForm()
       {
           // Enables the mode panel's groups offline and disables them online, without rebuilding
           // the panel; nothing happens while the panel is closed.
           if (panel1.Controls.Contains(panel1.Controls["selectUserCtrl1"]))
           {
               if (CommFunClass.IsOnlineMode())
               {
                                        
                   SetGroupBoxesEnabled(panel1.Controls["selectUserCtrl1"], false);
               }
               else
               {
                   SetGroupBoxesEnabled(panel1.Controls["selectUserCtrl1"], true);
               }
           }
       }

       private void SetGroupBoxesEnabled(Control fatherControl, bool isEnable)
       {
           // Recurses through controls whose type is exactly GroupBox, setting each one's Enabled;
           // other controls are neither changed nor walked into, and a disabled group disables the
           // checkboxes inside it.
           foreach (Control control in fatherControl.Controls)
           {
               if (control.Controls != null && typeof(GroupBox) == control.GetType())
               {

                   control.Enabled = isEnable;
                   SetGroupBoxesEnabled(control, isEnable);
               }

           }
       }


       /// <summary>
       /// 绘制网络配置结构
       /// </summary>
       public void DrawNetWorkConfigForm()
       {
           // Redraws the whole diagram on a graphics object of its own rather than the paint
           // event's: the open mode panel is moved to follow the controller, the panel is cleared
           // to white, then the controller and each port's line and row are drawn. panel1_Paint
           // calls it, so any Refresh of the panel repaints through here.
           if (panel1.Controls.Contains(panel1.Controls["selectUserCtrl1"]))
           {
               panel1.Controls["selectUserCtrl1"].Location = LocalToShow(new Point(PlcDevRect.Right, PlcDevRect.Y -OpenBmpSize.Height));
           }
           using (Graphics g = panel1.CreateGraphics())
           {
               g.Clear(Color.White);
           }
           DrawPLC();
           NetworkConfigAccess net=GetObjectToRead()== null?null : GetObjectToRead().Object as NetworkConfigAccess;
           if (net != null && net.comDevs != null)
           {
               for (int i = 0; i < net.comDevs.Count; i++)
               {
                   ComDevice comDev = net.comDevs[i];

                   DrawEnableLine(PlcDevRect, comDev);
                   // Each row gets the highest order among the ports as its starting X seed.
                   DrawSlave(PlcDevRect, comDev, net.GetMaxOrder());
               }
           }
       }
       /// <summary>
       /// 更新输出的对象
       /// </summary>
       /// <param name="g"></param>
       public void UpdateOutputForm(Guid g)
       {
           // Shows a device of the configuration in the output window after clearing all
           // selections; the guid must exist in the project and in the configuration. A slave guid
           // marks that slave selected and adds its row. A module guid adds a multi-row entry,
           // focused on that module: the slave with slot "0", then every module of the slave with
           // its slot number.
           NetworkConfigAccess net = GetObjectToRead() == null ? null : GetObjectToRead().Object as NetworkConfigAccess;
           if (net == null || net.comDevs == null || !SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, g))
           {
               return;
           }

           if (!net.ExitGuid(g))
           {
               return;
           }

           net.CancelAllNodeSelected();

           foreach (ComDevice dev in net.comDevs)
           {
               foreach (CommunicateMode mode in dev.comModes)
               {
                   foreach (SlaveDevive slave in mode.slaveDevices)
                   {
                       if (slave.guid == g)
                       {
                           slave.isSelect = true;
                           string devName = SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, slave.guid).Name;
                           _outputWnd.AddRow(new string[] { "0", devName, slave.Description}, slave.guid);
                       }
                       foreach (var item in slave.moduleConfig)
                       {
                           if (item.guid == g)
                           {
                               Dictionary<Guid, string[]> keyValues = new Dictionary<Guid, string[]>();
                               keyValues.Add(slave.guid, new string[] { "0", SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, slave.guid).Name, slave.Description });
                               // Keys are guids, so the slave's and its modules' guids must all be
                               // distinct for Add to succeed.
                               slave.moduleConfig.ForEach((x) => { keyValues.Add(x.guid, new string[] { x.slotNum.ToString(), SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, x.guid).Name, x.Description }); });
                               _outputWnd.AddRow(keyValues, g);
                           }
                       }

                   }
               }
           }
       }
      
       /// <summary>
       /// 处理工具栏的显示与否状态
       /// </summary>
       public void DealToolEnable()
       {
           // Sets each toolbar button from current state: online disables update, copy, delete,
           // paste, undo and redo; copy and delete need a selected slave, paste a copied device,
           // undo and redo a snapshot; enlarge stops at MaxZoom 2.0 and narrow at MinZoom 0.5.
           // Without a readable configuration nothing changes.
           NetworkConfigAccess net = GetObjectToRead() == null ?null:GetObjectToRead().Object as NetworkConfigAccess;
           if (net == null || net.comDevs == null)
           {
               return;
           }

           if (CommFunClass.IsOnlineMode())
           {
               tsbUpdate.Enabled = false;
           }
           else
           {
               tsbUpdate.Enabled = true;
           }
           if (!net.IsHaveSelected()||CommFunClass.IsOnlineMode())
           {
               tsbCopy.Enabled = false;
               tsbDelete.Enabled = false;
           }
           else
           {
               tsbCopy.Enabled = true;
               tsbDelete.Enabled = true;
           }

           if (CopyComDevice == null || CommFunClass.IsOnlineMode())
           {
               tsbPaste.Enabled = false;
           }
           else
           {
               tsbPaste.Enabled = true;
           }
           if (Zoom >= MaxZoom)
           {
               tsbEnlarge.Enabled = false;
           }
           else
           {
               tsbEnlarge.Enabled = true;
           }
           if (Zoom <= MinZoom)
           {
               tsbNarrow.Enabled = false;
           }
           else
           {
               tsbNarrow.Enabled = true;
           }

           if (RevokeDatas.Count == 0||CommFunClass.IsOnlineMode())
           {
               tsbRevoke.Enabled = false;
           }
           else
           {
               tsbRevoke.Enabled = true;
           }
           if (RedoDatas.Count == 0 || CommFunClass.IsOnlineMode())
           {
               tsbRedo.Enabled = false;
           }
           else
           {
               tsbRedo.Enabled = true;
           }
       }

       /// <summary>
       /// Handles a mode checkbox: finds the port by the parent group's text, creates or removes
       /// the mode's objects, then updates order and frame. CommonClass.AddingDeviceObject is true
       /// during the change, and panel1 is disabled meanwhile.
       /// </summary>
       private void modeCheckBox_CheckedChanged(object sender, EventArgs e)
       {
           if (!SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, _netWorkConfigAccess))
           {
               return;
           }
           IMetaObject obj = null;
           try
           {
               obj = SystemInstances.ObjectMgr.GetObjectToModify(_projecthandle, _netWorkConfigAccess);
               NetworkConfigAccess networkCfg = obj.Object as NetworkConfigAccess;
               if (networkCfg == null)
               {
                   return;
               }
               CheckBox checkBox = sender as CheckBox;
               // panel1 is enabled again in the finally block, on every path.
               panel1.Enabled = false;

               if (networkCfg == null || networkCfg.comDevs == null)
               {
                   return;
               }
               // Ordinary and multi-function port groups both carry the port name as their Text,
               // so this finds the port in either case.
               ComDevice comDev = networkCfg.comDevs.Find((ComDevice dev) => { return dev.comName == checkBox.Parent.Text; });

               if (comDev == null)
               {
                   return;
               }
               CommonClass.AddingDeviceObject = true;
               // Objects first, then order and frame: UpdataFrameGuid reads the isChecked value
               // that UpdataCommunicateModeGuid leaves behind.
               UpdataCommunicateModeGuid(checkBox.Checked, comDev, checkBox.Text);
               UpdataFrameGuid(networkCfg, checkBox.Parent.Text, checkBox.Text);
           }
           catch (Exception)
           {
           }
           finally
           {
               if (obj != null)
               {
                   SystemInstances.ObjectMgr.SetObject(obj);
               }
               // HardWareConfigForm views refresh their lists and clear their data, then the panel
               // is rebuilt from stored state, which also turns a declined checkbox change back.
               foreach (IEditorView view in SystemInstances.Engine.Frame.GetEditorViews())
               {
                   if (typeof(UI.HardWareConfigForm) == view.GetType())
                   {
                       //检测以更新通讯参数登录列表菜单
                       UI.HardWareConfigForm view1 = view as UI.HardWareConfigForm;
                       view1.UpdateComboBoxDatas();
                       view1.ClearDatas();
                   }
               }
               this.Refresh();
               panel1.Enabled = true;
               UpdateEnableView(false);
               DealToolEnable();

           }
           // The flag is set only after the last early return of the try block, so this reset runs
           // whenever it was set.
           CommonClass.AddingDeviceObject = false;
       }

       /// <summary>
       /// Identification of the last copied slave, kept after pasting so it can be pasted again;
       /// null keeps paste disabled.
       /// </summary>
       CopyData CopyComDevice = null;
       private void panel1_Paint(object sender, PaintEventArgs e)
       {
           // Every repaint of panel1 redraws the whole diagram.
           DrawNetWorkConfigForm();
       }

       private void panel1_MouseDown(object sender, MouseEventArgs e)
       {
           // Opens the frame view with this fixed guid on every press, as CreateOutputWndAndTree
           // also does; without a controller nothing else happens, not even the repaint below.
           SystemInstances.Engine.Frame.OpenView(new Guid("{EABD4BEB-F9FB-4AD3-9BB2-4097AA8B93C0}"), null);
           if (CommonClass.GetPLCDeviceOGuid()== Guid.Empty)
           {
               return;
           }
           // A right press builds the context menu; the chosen action runs later from the menu's
           // handler.
           if (e.Button == MouseButtons.Right)
           {
               InitContextMenuStrip(e.Location);
           }
           if (e.Button == MouseButtons.Left)
           {
               Point MPoint = MousePointToLocal(e.Location);
               // Only single left clicks select; the second press of a double click goes straight
               // to the repaint, and panel1_MouseDoubleClick does the opening.
               if (e.Clicks == 1)
               {
                   if (!SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, _netWorkConfigAccess))
                   {
                       return;
                   }
                   IMetaObject obj = null;

                   try
                   {
                       obj = SystemInstances.ObjectMgr.GetObjectToModify(_projecthandle, _netWorkConfigAccess);
                       NetworkConfigAccess net = obj.Object as NetworkConfigAccess;

                       #region 点击是否位于PLC设备上,还是点到从站上
                       // A click on the controller toggles the mode panel, selects the controller
                       // in the host, shows it in the output window and clears slave selections; a
                       // click elsewhere closes the panel and selects the slave under the pointer,
                       // if any.
                       if (PlcDevRect.Contains(MPoint))
                       {
                           if (!panel1.Controls.Contains(panel1.Controls["selectUserCtrl1"]))
                           {
                               InitEnableView();
                           }
                           else
                           {
                               panel1.Controls.Remove(panel1.Controls["selectUserCtrl1"]);
                           }

                           IDeviceObject plcObj = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, CommonClass.GetPLCDeviceOGuid()).Object as IDeviceObject;
                           //将PLC加入输出窗口
                           CommonClass.DeviceSelectedSync(plcObj.MetaObject.ObjectGuid);
                           _outputWnd.AddRow(new string[] { "0", plcObj.DeviceInfo.Name, plcObj.DeviceInfo.Description }, plcObj.MetaObject.ObjectGuid);
                           if (net == null || net.comDevs == null)
                           {
                               return;
                           }
                           net.CancelAllNodeSelected();
                       }
                       else
                       {
                           if (panel1.Controls.Contains(panel1.Controls["selectUserCtrl1"]))
                           {
                               panel1.Controls.Remove(panel1.Controls["selectUserCtrl1"]);
                           }
                           if (net == null || net.comDevs == null)
                           {
                               return;
                           }
                           net.comDevs.ForEach((com) =>
                           {
                               // Uses the port's first master mode, skipping ports without one;
                               // xLocation restarts at the controller's right edge for each port.
                               CommunicateMode masterMode = com.comModes.Find((x) => { return x.isMaster; });
                               if (masterMode == null)
                               {
                                   return;
                               }
                               int xLocation = PlcDevRect.Right;
                               masterMode.slaveDevices.ForEach((dev) =>
                               {
                                   if (GetRectangle(PlcDevRect, com, dev, ref xLocation).Contains(MPoint))
                                   {
                                       SetSelectSlave(net, dev);
                                   }
                               });

                           });
                       }
                       #endregion
                   }
                   catch (Exception)
                   {
                   }
                   finally
                   {
                       if (obj != null)
                       {
                           SystemInstances.ObjectMgr.SetObject(obj);
                       }
                   }
                  
               }
           }
           // The panel is repainted itself: under Mono a form's refresh does not reach its grandchildren.
           panel1.Refresh();
           // The toolbar state and the scroll extent follow the new selection and panel state.
           DealToolEnable();        
           UpdaScroll();
       }


       private void panel1_MouseWheel(object sender, MouseEventArgs e)//当鼠标具有滑动时
       {
           if ((ModifierKeys & Keys.Control) == Keys.Control)
           {
               // A forward wheel turn, positive Delta, zooms in one step of 0.1; a backward turn
               // zooms out one step.
               if (e.Delta > 0)
               {
                   Enlarge();
               }
               else
               {
                   Narrow();
               }
               // The scroll bars follow the drawing's offset at the new zoom.
               panel1.AutoScrollPosition = new Point((int)((firstpoint.X - PlcDevRect.X) * Zoom), (int)((firstpoint.Y - PlcDevRect.Y) * Zoom));

           }
           else
           {
               // Without Ctrl, the wheel scrolls the panel, and the controller rectangle follows
               // the new scroll offset, unzoomed as in panel1_Scroll.
               PlcDevRect.Y = firstpoint.Y + (int)(panel1.AutoScrollPosition.Y / Zoom);
               // AutoScrollPosition reports negative offsets once scrolled, so the rectangle moves
               // up and left: at zoom 1.5, an offset of -60 gives 150 - 40 = 110 for X.
               PlcDevRect.X = firstpoint.X + (int)(panel1.AutoScrollPosition.X / Zoom);
           }
       }
       #endregion

       private void panel1_Scroll(object sender, ScrollEventArgs e)
       {
           // Layout coordinates move against the scroll bars, by the scrolled pixels unzoomed.
           // Scrolling 40 to the right at zoom 1 gives PlcDevRect.X = 150 - 40 = 110. Both bars
           // are read: Mono reports a panel's vertical scrolling as horizontal.
           PlcDevRect.X = firstpoint.X - (int)(panel1.HorizontalScroll.Value / Zoom);
           // Scrolling down 90 at zoom 1.5 gives PlcDevRect.Y = 50 - 60 = -10.
           PlcDevRect.Y = firstpoint.Y - (int)(panel1.VerticalScroll.Value / Zoom);
       }
       private void UpdateFrameGuid()
       {

       }

       /// <summary>
       /// 添加从站设备
       /// </summary>
       /// <param name="comtype"></param>
       /// <param name="port"></param>
       /// <param name="type"></param>
       /// <param name="id"></param>
       /// <param name="version"></param>
       /// <param name="nodeName"></param>
       public void AddSlaveDev(InterfaceType comtype, int port, int type, string id, string version, string nodeName, string Description)
       {
           // Adds a slave to the master mode of the port given by interface type and number,
           // creating its device object under the mode's object. An undo snapshot is taken and
           // redo cleared first. An unchecked master mode is checked here, with the same prompts
           // and object creation as a checkbox click, and the add stops if it stays unchecked.
           // Does nothing online.
           if (CommFunClass.IsOnlineMode())
           {
               return;
           }
           if (!SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, _netWorkConfigAccess))
           {
               return;
           }

           IMetaObject obj = null;

           try
           {
               obj = SystemInstances.ObjectMgr.GetObjectToModify(_projecthandle, _netWorkConfigAccess);
               NetworkConfigAccess networkCfg = obj.Object as NetworkConfigAccess;
               if (networkCfg == null || networkCfg.comDevs == null)
               {
                   return;
               }

               // The port is found by interface type and port number, the values that drop data
               // and copied data carry; its first master mode receives the slave.
               ComDevice comDev = networkCfg.comDevs.Find((dev) => { return dev.comType == comtype && dev.comPort == port; });

               if (comDev == null)
               {
                   return;
               }

               CommunicateMode comMode = comDev.comModes.Find((x) => { return x.isMaster; });

               if (comMode == null)
               {
                   return;
               }
               CommonClass.AddingDeviceObject = true;
               this.AddRevokeDatas(networkCfg, true);
               if (!comMode.isChecked)
               {
                   UpdataCommunicateModeGuid(true, comDev, comMode.comModeName);
                   UpdataFrameGuid(networkCfg, comDev.comName, comMode.comModeName);
                   if (!comMode.isChecked)
                   {
                       return;
                   }
                   UpdateEnableView(false);
               }

               // Position -1 is passed here, where Revoke and Redo pass the slave's old index.
               Guid guid = CommonClass.CreateDeviceObject(comMode.guid, type, id, version, nodeName, -1);
               if (guid == Guid.Empty)
               {
                   return;
               }
               // New Ethernet and serial slaves get standard Modbus station numbers from
               // CommonClass; other port types get no such call.
               if (comtype == InterfaceType.IT_ETHERNET)
               {
                   CommonClass.SetStandardModbusTcpStationNO(guid);
               }
               else if (comtype == InterfaceType.IT_COM)
               {
                   CommonClass.SetStandardModbusStationNO(guid, true);
               }

               // The list entry keeps the given node name as its device name, which also selects
               // its image, while the drawn label is read from the object manager.
               SlaveDevive dev = new SlaveDevive(nodeName, type, id, version, guid, Description);
               comMode.slaveDevices.Add(dev);
               // The flag is taken from the created object, so later snapshots and copies carry
               // it.
               if (CommonClass.IsEtherCatModuleDevice(SystemInstances.ObjectMgr.GetObjectToRead(ProjectHandle, guid).Object as IDeviceObject))
               {
                   dev.isEtherCatModule = true;
               }
               
           }
           catch(Exception)
           {
           }
           finally
           {
               if (obj != null)
               {
                   SystemInstances.ObjectMgr.SetObject(obj);
               }
               foreach (IEditorView view in SystemInstances.Engine.Frame.GetEditorViews())
               {
                   if (typeof(UI.HardWareConfigForm) == view.GetType())
                   {
                       UI.HardWareConfigForm view1 = view as UI.HardWareConfigForm;
                       view1.UpdateComboBoxDatas();
                       view1.ClearDatas();
                   }
               }
               UpdaScroll();
               panel1.Refresh();
               DealToolEnable();
               // AddingDeviceObject is cleared in the finally block, on every path.
               CommonClass.AddingDeviceObject = false;
           }
           // Rebuilds the open mode panel and the scroll extent; returns inside the try block skip
           // this call.
           UpdateEnableView(false);
       }

       public void EnableDrawBitMap(bool enable)
       {
           panel1.Enabled = enable;
       }

       /// <summary>
       /// Sets panel1's scroll extent to fit the drawing at the current zoom: the lowest row and
       /// the longest port line, in layout units, are scaled by a step of 10 times Zoom with a
       /// floor of 10, with minimums of 100 and 50 steps. At zoom 1 with maxX 750 and maxY 530:
       /// width max(750, 1000) = 1000, height max(530 + 250, 500) = 780, so AutoScrollMinSize is
       /// 1000 by 830.
       /// </summary>
       public void UpdaScroll()
       {
           int maxX = firstpoint.X;
           int maxY = firstpoint.Y;
           NetworkConfigAccess net = (GetObjectToRead() != null ? GetObjectToRead().Object as NetworkConfigAccess : null);
           if (net != null && net.comDevs != null)
           {
               for (int i = 0; i < net.comDevs.Count; i++)
               {
                   if (net.comDevs[i].order != 0)
                   {
                       // Lowest row: order 2 with an 80-high controller gives 50 + 80 + 400 = 530.
                       maxY = (firstpoint.Y + PlcDevRect.Height + net.comDevs[i].order * 200) > maxY ? firstpoint.Y + PlcDevRect.Height + net.comDevs[i].order * 200 : maxY;
                   }
                   // A port with two or fewer slaves has line length 500, giving 500 + 150 + 100 =
                   // 750.
                   int x = GetEnableLineLength(net.comDevs[i]) + firstpoint.X + 100;
                   maxX = x > maxX ? x : maxX;
               }
           }
           // At zoom 1.5 the step is 15, so maxX 750 becomes 75 times 15 = 1125 against a minimum
           // of 1500; at zoom 1 or below the step stays 10. maxX / 10 is integer division.
           int minStep = (int)(10 * Zoom) >= 10 ? (int)(10 * Zoom) : 10;
           sizeX = maxX / 10 * minStep > 100 * minStep ? maxX / 10 * minStep : 100 * minStep;
           sizeY = maxY / 10 * minStep + 250> 50 * minStep ? maxY / 10 * minStep + 250 : 50 * minStep;
           
           //和网口配置一样列表的宽度必须大于列表的大小，否则不能正常的操作软件
           if (panel1.Controls.Contains(panel1.Controls["selectUserCtrl1"]))
           {
               Panel selectPanel = panel1.Controls["selectUserCtrl1"] as Panel;
               sizeX = selectPanel != null && selectPanel.Width > sizeX ? selectPanel.Width : sizeX;
               sizeY = selectPanel != null && selectPanel.Height > sizeY ? selectPanel.Height : sizeY;
           }
           
           panel1.AutoScrollMinSize = new Size(sizeX, sizeY + 50);
           //处理当向右偏移时绘图不全的问题
           if (PlcDevRect.X < 0 && sizeX < panel1.Width)
           {
               // With the controller at X -30 the overhang is 30: the scroll width becomes
               // panel1's width plus 30 and the horizontal bar is moved to 30.
               int overhang = 0 - PlcDevRect.X;
               panel1.AutoScrollMinSize = new Size(panel1.Width + overhang, panel1.Height);
               panel1.HorizontalScroll.Value = overhang;
               panel1.HorizontalScroll.Value = overhang;
           }
       }

       /// <summary>
       /// Remembers the identification of the selected slave as the copy source, reading the
       /// configuration without opening it for modify. Every selected slave under a master mode is
       /// visited, so the last one in port and mode order wins; with none selected the earlier copy
       /// is kept.
       /// </summary>
       public void Copy()
       {
           if (CommFunClass.IsOnlineMode())
           {
               return;
           }
           NetworkConfigAccess networkCfg = GetObjectToRead().Object as NetworkConfigAccess;
           if (networkCfg == null || networkCfg.comDevs == null)
           {
               return;
           }
           networkCfg.comDevs.ForEach((com) =>
           {
               com.comModes.ForEach((x) =>
               {
                   if (x.isMaster)
                   {
                       x.slaveDevices.ForEach((dev) =>
                       {
                           if (dev.isSelect)
                           {
                               CopyComDevice = new CopyData(com.comType, com.comPort, dev.type, dev.id, dev.version, dev.salveDeviveName, dev.Description);
                           }
                       });
                   }
               });

           });
           panel1.Refresh();
           DealToolEnable();
       }

       /// <summary>
       /// Adds the copied device again, to the port with the same interface type and number,
       /// through AddSlaveDev, which also records undo.
       /// </summary>
       public void Paste()
       {
           if (CommFunClass.IsOnlineMode())
           {
               return;
           }
           if (CopyComDevice != null)
           {
               AddSlaveDev(CopyComDevice.comType, CopyComDevice.port, CopyComDevice.type, CopyComDevice.id, CopyComDevice.version, CopyComDevice.slaveDeviceName, CopyComDevice.Description);
           }
       }
     
       /// <summary>
       /// Builds an undo snapshot: per port a single mode holding copies of the first mode's
       /// slaves, with their selection and EtherCAT flags but empty module lists, and the port's
       /// order. Revoke and Redo compare only these first-mode lists.
       /// </summary>
       private NetworkConfigAccess CopyNetworkConfigAccess(NetworkConfigAccess net)
       {
           NetworkConfigAccess retnet = new NetworkConfigAccess();
           retnet.comDevs = new List<ComDevice>();
           foreach (ComDevice dev in net.comDevs)
           {
               CommunicateMode m = new CommunicateMode();
               m.slaveDevices = new List<SlaveDevive>();

               foreach (SlaveDevive slave in dev.comModes[0].slaveDevices)
               {
                   SlaveDevive s = new SlaveDevive(slave.salveDeviveName, slave.type, slave.id, slave.version, slave.guid, slave.Description,slave.isSelect,slave.isEtherCatModule,new List<ModuleConfig>());
                   m.slaveDevices.Add(s);
                   if (SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, s.guid))
                   {
                       
                       // A name is stored only the first time a guid is seen, so the entry keeps
                       // the name the object had then.
                       if (!names.ContainsKey(s.guid))
                       {
                           names.Add(s.guid, SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, s.guid).Name);
                       } 
                   }
               }
               List<CommunicateMode> modes = new List<CommunicateMode>();
               modes.Add(m);

               ComDevice c = new ComDevice(dev.comType,dev.comName,modes, dev.comPort);

               c.order = dev.order;

               retnet.comDevs.Add(c);
           }
           return retnet;
       }
       /// <summary>
       /// 增加撤销数据
       /// </summary>
       /// <param name="net"></param>
       private void AddRevokeDatas(NetworkConfigAccess net,bool isClearRedoDatas)
       {

           // Pushes a snapshot of net onto the undo list, first emptying the redo list when asked;
           // a 21st snapshot removes the oldest, so the list holds at most 20.
           if (net == null || net.comDevs == null)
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
           RevokeDatas.Add(CopyNetworkConfigAccess(net));
       }

       /// <summary>
       /// Deletes the selected slave of each port's checked master mode: for each such port a
       /// snapshot is taken, the slave's object deleted and its entry removed, and the selection
       /// moves to the last remaining slave of that port, or to the controller when none is left.
       /// </summary>
       private void Delete()
       {
           if (CommFunClass.IsOnlineMode())
           {
               return;
           }
           if (!SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, _netWorkConfigAccess))
           {
               return;
           }
           IMetaObject obj = null;

           try
           {
               obj = SystemInstances.ObjectMgr.GetObjectToModify(_projecthandle, _netWorkConfigAccess);
               NetworkConfigAccess networkCfg = obj.Object as NetworkConfigAccess;
               if (networkCfg == null || networkCfg.comDevs == null)
               {
                   return;
               }

               for (int i = 0; i < networkCfg.comDevs.Count; i++)
               {
                   CommunicateMode comMode = networkCfg.comDevs[i].comModes.Find((CommunicateMode x) => { return x.isMaster && x.isChecked; });

                   if (comMode == null)
                   {
                       continue;
                   }

                   // Only the first selected slave of each port is deleted.
                   int index = comMode.slaveDevices.FindIndex((g) => { return g.isSelect; });
                   if (index == -1)
                   {
                       continue;
                   }

                   AddRevokeDatas(networkCfg, true);
                   CommonClass.DelectObject(comMode.slaveDevices[index].guid);

                   comMode.slaveDevices.RemoveAt(index);
                   if (comMode.slaveDevices.Count > 0)
                   {
                       SetSelectSlave(networkCfg, comMode.slaveDevices.Last());
                   }
                   else
                   {
                       SetSelectSlave(networkCfg, null);
                   }

               }
           }
           catch (Exception)
           {
               return;
           }
           finally
           {
               if (obj != null)
               {
                   SystemInstances.ObjectMgr.SetObject(obj);
               }

               foreach (IEditorView view in SystemInstances.Engine.Frame.GetEditorViews())
               {
                   if (typeof(UI.HardWareConfigForm) == view.GetType())
                   {
                       //检测以更新通讯参数登录列表菜单
                       UI.HardWareConfigForm view1 = view as UI.HardWareConfigForm;
                       view1.UpdateComboBoxDatas();
                       view1.ClearDatas();
                   }
               }
               panel1.Refresh();
               DealToolEnable();
               UpdaScroll();
           }

       }

       /// <summary>
       /// Zooms in one step of 0.1, rounded to one decimal so repeated steps stay on tenths, such
       /// as 1.0 to 1.1; a step past MaxZoom sets 2.0 and returns without repainting. The combo box
       /// then shows Zoom rounded to two decimals times 100.
       /// </summary>
       private void Enlarge()
       {
           int x = (int)(0 - Zero.X - (0 - Zero.X) * 1f);
           int y = (int)(0 - Zero.Y - (0 - Zero.Y) * 1f);
           Zoom = (float)Math.Round(Zoom + 0.1f, 1, MidpointRounding.AwayFromZero);

           if (Zoom > MaxZoom)
           {
               Zoom = MaxZoom;
               return;
           }
           Zero.Offset(x, y);
           this.Refresh();
           toolStripComboBox1.Text = (Math.Round(Zoom, 2, MidpointRounding.AwayFromZero) * 100).ToString();
           DealToolEnable();
           UpdaScroll();
       }

       /// <summary>
       /// Mirror of Enlarge: zooms out 0.1 with a floor of MinZoom 0.5, so 0.6 becomes 0.5, while
       /// at 0.5 the zoom stays and nothing is repainted.
       /// </summary>
       private void Narrow()
       {
           int x = (int)(0 - Zero.X - (0 - Zero.X) * 1f);
           int y = (int)(0 - Zero.Y - (0 - Zero.Y) * 1f);
           Zoom = (float)Math.Round(Zoom - 0.1f, 1, MidpointRounding.AwayFromZero);
           if (Zoom < MinZoom)
           {
               Zoom = MinZoom;
               return;
           }
           Zero.Offset(x, y);
           this.Refresh();
           toolStripComboBox1.Text = (Math.Round(Zoom, 2, MidpointRounding.AwayFromZero) * 100).ToString();
           DealToolEnable();
           UpdaScroll();
       }

       /// <summary>
       /// Rebuilds the open mode panel from stored state, carrying the old panel's scroll positions
       /// over to the new one, then recomputes the scroll extent; with the panel closed only the
       /// extent is recomputed.
       /// </summary>
       public void UpdateEnableView(bool isRefresh = true)
       {
           if (panel1.Controls.Contains(panel1.Controls["selectUserCtrl1"]))
           {
               var oldPanel = panel1.Controls["selectUserCtrl1"] as UI.MyPanel;//获取原有的的垂直和水平滚动条正确
               panel1.Controls.Remove(panel1.Controls["selectUserCtrl1"]);
               InitEnableView();
               var myPanel = panel1.Controls["selectUserCtrl1"] as UI.MyPanel;
               myPanel.VerticalScroll.Value = oldPanel.VerticalScroll.Value;
               myPanel.HorizontalScroll.Value = oldPanel.HorizontalScroll.Value;
               myPanel.PerformLayout();
           }
           UpdaScroll();
       }
       #region 工具栏控制

       /// <summary>
       /// Runs the update of both configuration objects, first the network configuration with
       /// UpdateNetworkConfigAccess, then the local bus with UpdateCPU, each opened and returned
       /// separately, then refreshes every HardWareConfigForm view, the mode panel and the device
       /// tree. Does nothing online.
       /// </summary>
       private void tsbUpdate_Click(object sender, EventArgs e)//更新
       {
           if (CommFunClass.IsOnlineMode())
           {
               return;
           }
           IMetaObject obj = null;

           try
           {
               if (SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, _netWorkConfigAccess))
               {
                   obj = SystemInstances.ObjectMgr.GetObjectToModify(_projecthandle, _netWorkConfigAccess);
                   NetworkConfigAccess networkCfg = obj.Object as NetworkConfigAccess;
                   if (networkCfg != null && networkCfg.comDevs != null)
                   {
                       networkCfg.UpdateNetworkConfigAccess();
                   }

               }
           }
           catch (Exception)
           {
           }
           finally
           {
               if (obj != null)
               {
                   SystemInstances.ObjectMgr.SetObject(obj);
               }
               panel1.Refresh();
               DealToolEnable();
           }

           IMetaObject localBusObj = null;

           try
           {
               if (SystemInstances.ObjectMgr.ExistsObject(_projecthandle, _LoaclBusAccess))
               {
                   localBusObj = SystemInstances.ObjectMgr.GetObjectToModify(_projecthandle, _LoaclBusAccess);
                   LoaclBusAccess localBus = localBusObj.Object as LoaclBusAccess;
                   if (localBus != null)
                   {
                       localBus.UpdateCPU();
                   }
               }
           }
           catch (Exception)
           {
           }
           finally
           {
               if(localBusObj!=null)
               {
                   SystemInstances.ObjectMgr.SetObject(localBusObj);
               }
           }
           foreach (IEditorView view in SystemInstances.Engine.Frame.GetEditorViews())
           {
               if (typeof(UI.HardWareConfigForm) == view.GetType())
               {
                   UI.HardWareConfigForm view1 = view as UI.HardWareConfigForm;
                   view1.UpdateHardWareConfigForm();
                   view1.DealToolEnable();
               }
           }
           UpdateEnableView();
           // _netWorkConfigDeviceTree must have been found by CreateOutputWndAndTree for this
           // call.
           _netWorkConfigDeviceTree.InitTreeView();
       }

       private void tsbCopy_Click(object sender, EventArgs e)//复制
       {
           if (CommFunClass.IsOnlineMode())
           {
               return;
           }
           Copy();
       }

       private void tsbPaste_Click(object sender, EventArgs e)//粘贴
       {
           if (CommFunClass.IsOnlineMode())
           {
               return;
           }
           Paste();
       }

       private void tsbDelete_Click(object sender, EventArgs e)//删除
       {
           if (CommFunClass.IsOnlineMode())
           {
               return;
           }
           Delete();
       }

       private void tsbEnlarge_Click(object sender, EventArgs e)//放大
       {
           Enlarge();
       }

       private void tsbNarrow_Click(object sender, EventArgs e)//缩小
       {
           Narrow();
       }

       /// <summary>
       /// KeyPreview is on, so the form gets these keys before the focused control; Delete removes
       /// the selected slave and the arrow keys move the selection across the diagram.
       /// </summary>
       private void NetWorkConfigForm_KeyUp(object sender, KeyEventArgs e)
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
       /// Moves the selection to the nearest row above: from the selected slave's port order
       /// downward, the first port with that order and at least one slave gets the slave at the
       /// same slot, or its first slave when the row is shorter. With slot 2 selected on order 3
       /// and two slaves at order 2, slave 0 of order 2 is selected.
       /// </summary>
       private void MoveUp()
       {
           if (!SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, _netWorkConfigAccess))
           {
               return;
           }
           IMetaObject obj = null;

           try
           {
               obj = SystemInstances.ObjectMgr.GetObjectToModify(_projecthandle, _netWorkConfigAccess);
               NetworkConfigAccess networkCfg = obj.Object as NetworkConfigAccess;
               if (networkCfg == null || networkCfg.comDevs == null)
               {
                   return;
               }

               // The port holding the selection is the first port whose first mode has a selected
               // slave.
               ComDevice comDev = networkCfg.comDevs.Find((ComDevice x) => { return x.comModes[0].slaveDevices.Find((SlaveDevive y) => { return y.isSelect; }) != null; });

               if (comDev == null)
               {
                   return;
               }
               for (int i = comDev.order - 1; i >= 0; i--)
               {
                   ComDevice dev = networkCfg.comDevs.Find((ComDevice x) => { return x.order == i && x.comModes[0].slaveDevices.Count > 0; });
                   if (dev != null)
                   {
                       int index = comDev.comModes[0].slaveDevices.FindIndex((y) => { return y.isSelect; });
                       if (index != -1)
                       {
                           if (dev.comModes[0].slaveDevices.Count > index)
                           {
                               SetSelectSlave(networkCfg, dev.comModes[0].slaveDevices[index]);
                           }
                           else
                           {
                               SetSelectSlave(networkCfg, dev.comModes[0].slaveDevices[0]);
                           }
                           break;
                       }
                   }

               }
           }
           catch (Exception)
           {
               return;
           }
           finally
           {
               if (obj != null)
               {
                   SystemInstances.ObjectMgr.SetObject(obj);
               }
               panel1.Refresh();
               DealToolEnable();
           }

       }

       /// <summary>
       /// Selects the previous slave in the same row; nothing happens at slot 0.
       /// </summary>
       private void MoveLeft()
       {
           if (!SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, _netWorkConfigAccess))
           {
               return;
           }
           IMetaObject obj = null;

           try
           {
               obj = SystemInstances.ObjectMgr.GetObjectToModify(_projecthandle, _netWorkConfigAccess);
               NetworkConfigAccess networkCfg = obj.Object as NetworkConfigAccess;
               if (networkCfg == null || networkCfg.comDevs == null)
               {
                   return;
               }

               ComDevice comDev = networkCfg.comDevs.Find((ComDevice x) => { return x.comModes[0].slaveDevices.Find((SlaveDevive y) => { return y.isSelect; }) != null; });

               if (comDev == null)
               {
                   return;
               }
               int index = comDev.comModes[0].slaveDevices.FindIndex((y) => { return y.isSelect; });
               if (index - 1 >= 0)
               {
                   SetSelectSlave(networkCfg, comDev.comModes[0].slaveDevices[index - 1]);
               }
           }
           catch (Exception)
           {
               return;
           }
           finally
           {
               if (obj != null)
               {
                   SystemInstances.ObjectMgr.SetObject(obj);
               }
               panel1.Refresh();
               DealToolEnable();
           }
       }

       /// <summary>
       /// Selects the next slave in the same row; nothing happens at the last slot.
       /// </summary>
       private void MoveRight()
       {
           if (!SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, _netWorkConfigAccess))
           {
               return;
           }
           IMetaObject obj = null;

           try
           {
               obj = SystemInstances.ObjectMgr.GetObjectToModify(_projecthandle, _netWorkConfigAccess);
               NetworkConfigAccess networkCfg = obj.Object as NetworkConfigAccess;
               if (networkCfg == null || networkCfg.comDevs == null)
               {
                   return;
               }

               ComDevice comDev = networkCfg.comDevs.Find((ComDevice x) => { return x.comModes[0].slaveDevices.Find((SlaveDevive y) => { return y.isSelect; }) != null; });

               if (comDev == null)
               {
                   return;
               }
               int index = comDev.comModes[0].slaveDevices.FindIndex((y) => { return y.isSelect; });
               if (index + 1 < comDev.comModes[0].slaveDevices.Count)
               {
                   SetSelectSlave(networkCfg, comDev.comModes[0].slaveDevices[index + 1]);
               }
           }
           catch (Exception)
           {
               return;
           }
           finally
           {
               if (obj != null)
               {
                   SystemInstances.ObjectMgr.SetObject(obj);
               }
               panel1.Refresh();
               DealToolEnable();
           }
       }

       /// <summary>
       /// Like MoveUp, but searching rows with higher orders, up to the number of ports.
       /// </summary>
       private void MoveDown()
       {
           if (!SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, _netWorkConfigAccess))
           {
               return;
           }
           IMetaObject obj = null;

           try
           {
               obj = SystemInstances.ObjectMgr.GetObjectToModify(_projecthandle, _netWorkConfigAccess);
               NetworkConfigAccess networkCfg = obj.Object as NetworkConfigAccess;
               if (networkCfg == null || networkCfg.comDevs == null)
               {
                   return;
               }

               ComDevice comDev = networkCfg.comDevs.Find((ComDevice x) => { return x.comModes[0].slaveDevices.Find((SlaveDevive y) => { return y.isSelect; }) != null; });

               if (comDev == null)
               {
                   return;
               }
               for (int i = comDev.order + 1; i <= networkCfg.comDevs.Count; i++)
               {
                   ComDevice dev = networkCfg.comDevs.Find((ComDevice x) => { return x.order == i && x.comModes[0].slaveDevices.Count > 0; });
                   if (dev != null)
                   {
                       int index = comDev.comModes[0].slaveDevices.FindIndex((y) => { return y.isSelect; });
                       if (index != -1)
                       {
                           if (dev.comModes[0].slaveDevices.Count > index)
                           {
                               SetSelectSlave(networkCfg, dev.comModes[0].slaveDevices[index]);
                           }
                           else
                           {
                               SetSelectSlave(networkCfg, dev.comModes[0].slaveDevices[0]);
                           }
                           break;
                       }

                   }
               }
           }
           catch (Exception)
           {
               return;
           }
           finally
           {
               if (obj != null)
               {
                   SystemInstances.ObjectMgr.SetObject(obj);
               }
               panel1.Refresh();
               DealToolEnable();
           }

       }
       #endregion
       #region 坐标转换

       /// <summary>
       /// Turns a panel point into unzoomed layout units, rounding: at zoom 1.5 with Zero at the
       /// origin, (225, 75) becomes (150, 50). Inverse of LocalToShow.
       /// </summary>
       private Point MousePointToLocal(Point point)
       {
           return new Point((int)Math.Round((point.X - Zero.X) / Zoom), (int)Math.Round((point.Y - Zero.Y) / Zoom));
       }

       /// <summary>
       /// Turns layout units into panel points, truncating: (150, 50) at zoom 1.5 gives (225, 75).
       /// </summary>
       private Point LocalToShow(Point point)
       {
           int x = (int)(point.X * Zoom) + Zero.X;
           int y = (int)(point.Y * Zoom) + Zero.Y;
           return new Point(x, y);
       }

       private Rectangle LocalToShow(Rectangle rect)
       {
           Rectangle r = new Rectangle(rect.Location, rect.Size);
           r.X = (int)(r.X * Zoom) + Zero.X;
           r.Y = (int)(r.Y * Zoom) + Zero.Y;
           // Position is truncated while size is rounded: a rectangle at X 45 and 45 wide, at zoom
           // 1.1, gets X 49 and width 50.
           r.Width = (int)Math.Round(rect.Width * Zoom, 0);
           r.Height = (int)Math.Round(rect.Height * Zoom, 0);
           return r;
       }
       #endregion

       #region 监视成员函数
       /// <summary>
       /// Saves the active editor view, committing, whenever this form is activated; for this form
       /// itself Save only acts when a modify object is cached.
       /// </summary>
       private void NetworkConfigForm_Activated(object sender, EventArgs e)
       {
           IEditorView view = SystemInstances.Engine.Frame.ActiveView as IEditorView;
           if (view != null)
           {
               view.Editor.Save(true);
           }
       }

       /// <summary>
       /// Locates the views and objects this form works with: opens two frame views by fixed guid,
       /// keeps the first output and device tree views of the exact types, registers this form with
       /// the tree, and records the primary project handle and the guids of the first
       /// LoaclBusAccess and NetworkConfigAccess objects. The constructor runs it before anything
       /// that uses these fields.
       /// </summary>
       public void CreateOutputWndAndTree()
       {
           SystemInstances.Engine.Frame.OpenView(new Guid("{EABD4BEB-F9FB-4AD3-9BB2-4097AA8B93C0}"), null);
           //激活监视输出窗口
           SystemInstances.Engine.Frame.OpenView(new Guid("{15190445-E07B-49ED-B709-677C25AF5F92}"), null);

           foreach (IView view in SystemInstances.Engine.Frame.GetViews())
           {
               if (typeof(HardWareConfigOutPutForm) == view.GetType())
               {
                   _outputWnd = view as HardWareConfigOutPutForm;
                   break;
               }
           }
           foreach (IView view in SystemInstances.Engine.Frame.GetViews())
           {
               if (typeof(NetWorkConfigDeviceTree) == view.GetType())
               {
                   _netWorkConfigDeviceTree =view as NetWorkConfigDeviceTree;
                   _netWorkConfigDeviceTree.NetWorkConfigForm = this;
                   break;
               }
           }
           //给loaclBusAccess赋值
           IProject project = SystemInstances.Engine.Projects.PrimaryProject;

           int Projecthandle = project.Handle;
           _projecthandle =  project.Handle;
           // ProjectHandle starts with the primary project's handle; a later SetObject call from
           // the host may replace it.
           ProjectHandle = _projecthandle;
           foreach (var item in SystemInstances.ObjectMgr.GetAllObjects(Projecthandle))
           {
               IMetaObjectStub metaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(Projecthandle, item);

               if (typeof(LoaclBusAccess).IsAssignableFrom(metaObjectStub.ObjectType))
               {
                   _LoaclBusAccess = item;
                   break;
               }
           }
           foreach (var item in SystemInstances.ObjectMgr.GetAllObjects(Projecthandle))
           {
               IMetaObjectStub metaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(Projecthandle, item);

               if (typeof(NetworkConfigAccess).IsAssignableFrom(metaObjectStub.ObjectType))
               {
                   _netWorkConfigAccess = item;
                   break;
               }
           }

       }

       #endregion

       #region 网络配置成员函数
       private void tsbRedo_Click_1(object sender, EventArgs e)
       {
           Redo();
       }

       /// <summary>
       /// Reverses the last Revoke. The current state is pushed onto the undo list without emptying
       /// the redo list, then the first port whose first-mode slave count differs from the redo
       /// snapshot by exactly one is brought back to it and the snapshot is popped. When no port
       /// differs by one, the snapshot stays in place.
       /// </summary>
       public void Redo()
       {
           if (CommFunClass.IsOnlineMode())
           {
               return;
           }
           if (RedoDatas.Count == 0)
           {
               return;
           }
           NetworkConfigAccess redoData = RedoDatas.Last();

           if (redoData == null || redoData.comDevs == null)
           {
               return;
           }
           if (!SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, _netWorkConfigAccess))
           {
               return;
           }
           IMetaObject obj = null;
           try
           {
               obj = SystemInstances.ObjectMgr.GetObjectToModify(_projecthandle, _netWorkConfigAccess);
               NetworkConfigAccess cfg = obj.Object as NetworkConfigAccess;
               if (cfg == null || cfg.comDevs == null)
               {
                   return;
               }

               AddRevokeDatas(cfg, false);
               foreach (ComDevice com in cfg.comDevs)
               {
                   ComDevice old = redoData.comDevs.Find((x) => { return x.comType == com.comType && x.comPort == com.comPort; });
                   if (old == null)
                   {
                       continue;
                   }
                   // 3 slaves now against 4 in the snapshot gives -1, so a slave is recreated; 5
                   // against 4 gives 1, so one is deleted; any other difference skips the port.
                   int difNumber = com.comModes[0].slaveDevices.Count - old.comModes[0].slaveDevices.Count;

                   //删除设备
                   if (difNumber == -1)
                   {
                       List<string> namesTemp = new List<string>();
                       com.comModes[0].slaveDevices.ForEach((x) => { namesTemp.Add(SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, x.guid).Name); });
                        
                       // The missing slave is the first snapshot entry whose remembered name is
                       // absent from the current objects' names.
                       int index = old.comModes[0].slaveDevices.FindIndex((x) => { return !namesTemp.Contains(names[x.guid]); });
                       if (index != -1)
                       {
                           SlaveDevive nameSlave = old.comModes[0].slaveDevices[index];
                           SlaveDevive slaveDevice = new SlaveDevive(nameSlave.salveDeviveName, nameSlave.type, nameSlave.id, nameSlave.version, nameSlave.guid, nameSlave.Description, nameSlave.isSelect, nameSlave.isEtherCatModule, nameSlave.moduleConfig);
                           // It is recreated at its old slot under the mode's object with its
                           // remembered name, and the entry takes the guid CreateDeviceObject
                           // returns; station numbers are set again for Ethernet and serial ports.
                           slaveDevice.guid = CommonClass.CreateDeviceObject(com.comModes[0].guid, nameSlave.type, nameSlave.id, nameSlave.version, names[nameSlave.guid], index, 0);
                           if (com.comType == InterfaceType.IT_ETHERNET)
                           {
                               CommonClass.SetStandardModbusTcpStationNO(slaveDevice.guid);
                           }
                           else if (com.comType == InterfaceType.IT_COM)
                           {
                               CommonClass.SetStandardModbusStationNO(slaveDevice.guid, true);
                           }
                           com.comModes[0].slaveDevices.Insert(index, slaveDevice);
                       }
                   }
                   else if (difNumber == 1)//新加入设备
                   {
                       List<string> namesTemp = new List<string>();
                       old.comModes[0].slaveDevices.ForEach((x) => { namesTemp.Add(names[x.guid]); });
                       // The extra slave is the first current one whose name is not among the
                       // snapshot's remembered names; its object is deleted and its entry removed.
                       var nameSlave = com.comModes[0].slaveDevices.Where((x) => { return !namesTemp.Contains(SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, x.guid).Name); }).FirstOrDefault();
                       if (nameSlave!= null)
                       {
                           CommonClass.DelectObject(nameSlave.guid);
                           com.comModes[0].slaveDevices.Remove(nameSlave);
                       }
                   }
                   else
                   {
                       continue;
                   }
                   // Only one port changes per call, and the selection then returns to the
                   // controller.
                   RedoDatas.RemoveAt(RedoDatas.Count - 1);
                   SetSelectSlave(cfg, null);
                   break;
               }
           }
           catch (Exception)
           {
               return;
           }
           finally
           {
               if (obj != null)
               {
                   SystemInstances.ObjectMgr.SetObject(obj);
               }
               foreach (IEditorView view in SystemInstances.Engine.Frame.GetEditorViews())
               {
                   if (typeof(UI.HardWareConfigForm) == view.GetType())
                   {
                       UI.HardWareConfigForm view1 = view as UI.HardWareConfigForm;
                       view1.UpdateComboBoxDatas();
                       view1.ClearDatas();
                   }
               }
               panel1.Refresh();
               DealToolEnable();
               UpdaScroll();
           }
       }

       /// <summary>
       /// Undo: the last snapshot is compared with the current state port by port, and the first
       /// port whose first-mode slave count differs by exactly one is brought back to it, by the
       /// same steps as Redo. Before that the current state is pushed onto the redo list; the undo
       /// snapshot is only popped when a port was changed.
       /// </summary>
       public void Revoke()
       {
           if (CommFunClass.IsOnlineMode())
           {
               return;
           }
           if (RevokeDatas.Count == 0)
           {
               return;
           }
           NetworkConfigAccess revokeData = RevokeDatas.Last();

           if (revokeData == null || revokeData.comDevs == null)
           {
               return;
           }
           if (!SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, _netWorkConfigAccess))
           {
               return;
           }
           IMetaObject obj = null;

           try
           {
               obj = SystemInstances.ObjectMgr.GetObjectToModify(_projecthandle, _netWorkConfigAccess);
               NetworkConfigAccess cfg = obj.Object as NetworkConfigAccess;
               if (cfg == null || cfg.comDevs == null)
               {
                   return;
               }
               // The redo entry is pushed before any change, whether or not a port turns out to
               // differ by one.
               RedoDatas.Add(CopyNetworkConfigAccess(cfg));
               foreach (ComDevice com in cfg.comDevs)
               {
                   ComDevice old = revokeData.comDevs.Find((x) => { return x.comType == com.comType && x.comPort == com.comPort; });
                   if (old == null)
                   {
                       continue;
                   }
                   int difNumber = com.comModes[0].slaveDevices.Count - old.comModes[0].slaveDevices.Count;

                   //删除设备
                   if (difNumber == -1)
                   {
                       List<string> namesTemp = new List<string>();
                       com.comModes[0].slaveDevices.ForEach((x) => { namesTemp.Add(SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, x.guid).Name); });

                       int index = old.comModes[0].slaveDevices.FindIndex((x) => { return !namesTemp.Contains(names[x.guid]); });
                       if (index != -1)
                       {
                           SlaveDevive nameSlave = old.comModes[0].slaveDevices[index];
                           SlaveDevive slaveDevice = new SlaveDevive(nameSlave.salveDeviveName, nameSlave.type, nameSlave.id, nameSlave.version, nameSlave.guid, nameSlave.Description, nameSlave.isSelect, nameSlave.isEtherCatModule, nameSlave.moduleConfig);
                           slaveDevice.guid = CommonClass.CreateDeviceObject(com.comModes[0].guid, nameSlave.type, nameSlave.id, nameSlave.version, names[nameSlave.guid], index, 0);
                           if (com.comType == InterfaceType.IT_ETHERNET)
                           {
                               CommonClass.SetStandardModbusTcpStationNO(slaveDevice.guid);
                           }
                           else if (com.comType == InterfaceType.IT_COM)
                           {
                               CommonClass.SetStandardModbusStationNO(slaveDevice.guid, true);
                           }
                           com.comModes[0].slaveDevices.Insert(index, slaveDevice);
                       }
                   }
                   else if (difNumber == 1)//新加入设备
                   {
                       List<string> namesTemp = new List<string>();
                       old.comModes[0].slaveDevices.ForEach((x) => { namesTemp.Add(names[x.guid]); });
                       var nameSlave = com.comModes[0].slaveDevices.Where((x) => { return !namesTemp.Contains(SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, x.guid).Name); }).FirstOrDefault();
                       if (nameSlave != null)
                       {
                           CommonClass.DelectObject(nameSlave.guid);
                           com.comModes[0].slaveDevices.Remove(nameSlave);
                       }
                   }
                   else
                   {
                       continue;
                   }
                   RevokeDatas.RemoveAt(RevokeDatas.Count - 1);
                   SetSelectSlave(cfg, null);
                   break;
               }
           }
           catch (Exception)
           {
           }
           finally
           {
               if (obj != null)
               {
                   SystemInstances.ObjectMgr.SetObject(obj);
               }

               foreach (IEditorView view in SystemInstances.Engine.Frame.GetEditorViews())
               {
                   if (typeof(UI.HardWareConfigForm) == view.GetType())
                   {
                       UI.HardWareConfigForm view1 = view as UI.HardWareConfigForm;
                       view1.UpdateComboBoxDatas();
                       view1.ClearDatas();
                   }
               }
           }
           // Returns inside the try block skip this repaint, while caught exceptions reach it.
           panel1.Refresh();
           DealToolEnable();
           UpdaScroll();
       }

       private void tsbRevoke_Click_1(object sender, EventArgs e)
       {
           Revoke();
       }

       /// <summary>
       /// Adds a slave for a device node dragged from the tree: the node's tag gives interface
       /// type, port number and device identification, and the node's text becomes the slave's
       /// name; nodes without a device tag are ignored.
       /// </summary>
       private void panel1_DragDrop(object sender, DragEventArgs e)
       {
           TreeNode node = (TreeNode)e.Data.GetData(typeof(System.Windows.Forms.TreeNode));
           NWNodeTag tag = node.Tag as NWNodeTag;

           if(tag==null||!tag.isDeviceNode)
           {
               return;
           }
           AddSlaveDev(tag.Type, tag.PortNum, tag.DeviceIdentification.Type, tag.DeviceIdentification.Id, tag.DeviceIdentification.Version, node.Text, tag.DeviceInfo.Description);

       }

       /// <summary>
       /// The drop is accepted only when the source allows exactly Copy; a source allowing Copy and
       /// Move together gets no effect and cannot drop.
       /// </summary>
       private void panel1_DragOver(object sender, DragEventArgs e)
       {
           if (e.AllowedEffect != DragDropEffects.Copy)
           {
               return;
           }
           e.Effect = DragDropEffects.Copy;
       }

       #endregion

       /// <summary>
       /// Construction order matters: the controller rectangle is sized first, then the views,
       /// project handle and object guids are found, and only then is the network configuration
       /// filled and the device tree initialised. The combo box starts at the zoom percentage, 100.
       /// </summary>
       public NetWorkConfigForm()
       {
           InitializeComponent();
           InitPlcDev();
           CreateOutputWndAndTree();
           InitNetworkConfigAccess();
           InitDeviceTreeView();
           toolStripComboBox1.Text = (Math.Round(Zoom, 2, MidpointRounding.AwayFromZero) * 100).ToString();
           this.Activated += new EventHandler(NetworkConfigForm_Activated);
           CloseForm = false;
       }

       #region 空间，属性
       /// <summary>
       /// Outline pen for the selected slave, 3 wide in the system highlight colour.
       /// </summary>
       private Pen backPen = new Pen(new SolidBrush(System.Drawing.SystemColors.Highlight), 3);
       /// <summary>
       /// Layout-to-panel scale. Enlarge and Narrow keep it between MinZoom and MaxZoom in steps of
       /// 0.1; the zoom combo box sets it from the chosen percentage.
       /// </summary>
       private float Zoom = 1.0f;
       private float MinZoom=0.5f;
       private float MaxZoom = 2.0f;
       /// <summary>
       /// Panel position of the layout origin, used by both coordinate conversions; it starts at
       /// (0, 0).
       /// </summary>
       private Point Zero;

       #endregion

       #region IEditorView 成员

       /// <summary>
       /// The editor and view interfaces are served by this form itself.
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
           get { return Util.Res.NetworkConfiguration; }
       }


       public string Description
       {
           get { return Util.Res.NetworkConfiguration; }
       }

       /// <summary>
       /// Both the default and the allowed docking positions are Floating.
       /// </summary>
       public DockingPosition DefaultDockingPosition
       {
           get { return DockingPosition.Floating; }
       }


       public DockingPosition PossibleDockingPositions
       {
           get { return DockingPosition.Floating; }
       }

       public Icon SmallIcon
       {
           get { return Properties.Resources.networksmall; }
       }

       public Icon LargeIcon
       {
           get { return Properties.Resources.networksmall; }
       }

       public Control[] Panes
       {
           get { return null; }
       }

       #endregion

       #region IEditor 成员

       public void GetSelection(out long nPosition, out int nLength)
       {
           nPosition = 1;
           nLength = 1;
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

       public int ComparePositions(long nPosition1, long nPosition2)
       {
           return 1;
       }

       public bool CanExecuteStandardCommand(Guid commandGuid)
       {
           return true;
       }

       public void ExecuteStandardCommand(Guid commandGuid)
       {
       }

       /// <summary>
       /// Project handle used for existence checks and for reading objects; set from the primary
       /// project in CreateOutputWndAndTree and by the host through SetObject.
       /// </summary>
       public int ProjectHandle
       {
           get;
           private set;
       }

       /// <summary>
       /// Guid of the object the host opened this editor on; GetObjectToRead and GetObjectToModify
       /// work on it, and drawing reads the configuration through it.
       /// </summary>
       public Guid ObjectGuid
       {
           get;
           private set;
       }

       /// <summary>
       /// Called by the host to bind the editor; an object already cached in _metaObject is kept.
       /// </summary>
       public void SetObject(int nProjectHandle, Guid objectGuid)
       {
           ProjectHandle = nProjectHandle;
           ObjectGuid = objectGuid;
       }

       /// <summary>
       /// Cached meta object, read or modify, shared by GetObjectToRead, GetObjectToModify, Save
       /// and Reload.
       /// </summary>
       private IMetaObject _metaObject;
       /// <summary>
       /// Drops the cache so the next read fetches the object again.
       /// </summary>
       public void Reload()
       {
           _metaObject = null;
           UpdateTextBox();
       }

       private void UpdateTextBox()
       {
       }

       /// <summary>
       /// Only a cached modify object is written back, committed when bCommit is true, with this
       /// editor as the source; the cache is then emptied.
       /// </summary>
       public void Save(bool bCommit)
       {
           if (_metaObject != null && _metaObject.IsToModify)
           {
               SystemInstances.ObjectMgr.SetObject(_metaObject, bCommit, this.Editor);
               _metaObject = null;
           }
       }

       /// <summary>
       /// Returns the cached object, read or modify, when there is one; otherwise fetches a read
       /// copy and caches it, or returns null when the object does not exist.
       /// </summary>
       public IMetaObject GetObjectToRead()
       {
           if (_metaObject == null)
           {
               if (!SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, ObjectGuid))
                   return null;
               _metaObject = SystemInstances.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid);
               return _metaObject;
           }
           else
           {
               return _metaObject;
           }
       }

       /// <summary>
       /// Returns a cached modify object, or fetches one and replaces a cached read copy with it; a
       /// missing object or any exception gives null.
       /// </summary>
       public IMetaObject GetObjectToModify()
       {
           try
           {
               if (!SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, ObjectGuid))
                   return null;
               if (_metaObject == null)
               {
                   _metaObject = SystemInstances.ObjectMgr.GetObjectToModify(ProjectHandle, ObjectGuid);
                   return _metaObject;
               }
               else
               {
                   if (!_metaObject.IsToModify)
                   {
                       _metaObject = SystemInstances.ObjectMgr.GetObjectToModify(ProjectHandle, ObjectGuid);
                       return _metaObject;
                   }
                   else
                   {
                       return _metaObject;
                   }
               }
           }
           catch
           {
               return null;
           }

       }

       private void OnTextChanged(object sender, EventArgs e)
       {
           IMetaObject obj = GetObjectToModify();
           if (obj == null)
           {
               Reload();
               return;
           }
           else
           {
               IObject cfg = obj.Object;
           }
       }
       #endregion

       /// <summary>
       /// Sets the scroll extent once the form has loaded.
       /// </summary>
       private void NetWorkConfigForm_Load(object sender, EventArgs e)
       {
           this.UpdaScroll();

       }

       private void UpdateToolTips(Point MPoint)
       {
           // Shows a slave's name and connection text as the panel's tooltip while the pointer is
           // over the slave's image or the 50-wide text column to its right, using the same
           // rectangles as drawing. The tooltip is rewritten only when its text changes, so
           // hovering keeps it steady, and it is cleared when no slave is under the pointer.
           NetworkConfigAccess net = GetObjectToRead().Object as NetworkConfigAccess;
           if (net == null || net.comDevs == null)
           {
               return;
           }
           string oldToolTips = toolTip1.GetToolTip(panel1);
           bool isShowTool = false;
           net.comDevs.ForEach((com) =>
           {
               int xLocation = PlcDevRect.Right;
               com.comModes[0].slaveDevices.ForEach((dev) =>
               {
                   Rectangle rec = GetRectangle(PlcDevRect, com, dev, ref xLocation);
                   Rectangle locatRect = new Rectangle(rec.Right, rec.Y, 50, rec.Height);
                   if (rec.Contains(MPoint) || locatRect.Contains(MPoint))
                   {
                       if (!SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, dev.guid))
                       {
                           return;
                       }
                       string newToolTips = SystemInstances.ObjectMgr.GetObjectToRead(ProjectHandle, dev.guid).Name + "\n\r\n\r" + GetAddr(com.comName, dev.guid, com.comModes[0].bustype);
                       if (newToolTips != oldToolTips)
                       {
                           toolTip1.SetToolTip(panel1, newToolTips);
                       }
                       isShowTool = true;
                   }
               });

           });
           if (!isShowTool)
           {
               toolTip1.SetToolTip(panel1, "");
           }
       }

       private void panel1_MouseMove(object sender, MouseEventArgs e)
       {
           if (CommFunClass.IsOnlineMode())
           {
               return;
           }
           // Reads the cursor's current screen position rather than the event's, converted to
           // panel and then layout coordinates; online no tooltips are shown.
           Point MPoint = MousePointToLocal(panel1.PointToClient(Control.MousePosition));
           UpdateToolTips(MPoint);
       }

       private void panel1_MouseDoubleClick(object sender, MouseEventArgs e)
       {
           // A double click opens an editor for the first selected slave under a checked master
           // mode, the preceding press having selected the slave under the pointer: on CAN and
           // EtherCAT ports the port's shared frame object, on other ports the slave's own object.
           if (!SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, _netWorkConfigAccess))
           {
               return;
           }
           IMetaObject obj = null;

           try
           {
               obj = SystemInstances.ObjectMgr.GetObjectToModify(_projecthandle, _netWorkConfigAccess);
               NetworkConfigAccess networkCfg = obj.Object as NetworkConfigAccess;
               if (networkCfg == null || networkCfg.comDevs == null)
               {
                   return;
               }
               for (int i = 0; i < networkCfg.comDevs.Count; i++)
               {
                   for (int j = 0; j < networkCfg.comDevs[i].comModes.Count; j++)
                   {
                       CommunicateMode comMode = networkCfg.comDevs[i].comModes[j];
                       if (comMode.isMaster && comMode.isChecked)
                       {
                           for (int k = 0; k < comMode.slaveDevices.Count; k++)
                           {
                               if (comMode.slaveDevices[k].isSelect)
                               {
                                   //网口聚合和独立CAN直接打开网口聚合的
                                   if (networkCfg.comDevs[i].comType == InterfaceType.IT_CAN|| networkCfg.comDevs[i].comType == InterfaceType.IT_ETHERCAT)
                                   {
                                       CommonClass.OpenEditorView(networkCfg.comDevs[i].frameGuid);
                                       return;
                                   }
                               }
                               if (comMode.slaveDevices[k].isSelect)
                               {
                                   CommonClass.OpenEditorView(comMode.slaveDevices[k].guid);
                                   return;
                               }
                           }
                       }
                   }
               }
           }
           catch (Exception)
           {
               return;
           }
           finally
           {
               if (obj != null)
               {
                   SystemInstances.ObjectMgr.SetObject(obj);
               }
           }
           
       }

       /// <summary>
       /// Moves focus back to the toolbar after the list closes.
       /// </summary>
       private void toolStripComboBox1_DropDownClosed(object sender, EventArgs e)
       {
           toolStrip1.Focus();
       }

       /// <summary>
       /// The chosen item is read as a whole percentage, so "150" sets zoom 1.5; an item that does
       /// not convert ends the handler without repainting.
       /// </summary>
       private void toolStripComboBox1_SelectedIndexChanged(object sender, EventArgs e)
       {
           try
           {
               int percent = Convert.ToInt32(toolStripComboBox1.SelectedItem);
               Zoom = (percent / 100f);
           }
           catch
           {
               return;
           }
           panel1.Refresh();
           DealToolEnable();
           UpdaScroll();
           toolStrip1.Focus();
       }
       /// <summary>
       /// 设置从站为选中状态
       /// </summary>
       /// <param name="guid"></param>
       public void SetSelect(Guid guid)
       {
           // Selects a device by guid, either the controller or a slave of the network
           // configuration; other guids change nothing. The guid must exist in the project. The
           // configuration is opened for modify to store the selection, and the panel is repainted
           // on every path past the first check.
           if (!SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, guid))
           {
               return;
           }
           IMetaObject obj = null;

           try
           {
               obj = SystemInstances.ObjectMgr.GetObjectToModify(_projecthandle, _netWorkConfigAccess);
               NetworkConfigAccess networkCfg = obj.Object as NetworkConfigAccess;
               if (networkCfg == null || networkCfg.comDevs == null)
               {
                   return;
               }

               // Selecting the controller only clears the slave selections. A slave is selected
               // after all selections are cleared.
               if (CommonClass.GetPLCDeviceOGuid() == guid)
               {
                   networkCfg.CancelAllNodeSelected();
                   CommonClass.DeviceSelectedSync(guid);
                   return;
               }

               if (!networkCfg.ExitGuid(guid))
               {
                   return;
               }
               networkCfg.CancelAllNodeSelected();
               foreach (ComDevice com in networkCfg.comDevs)
               {
                   foreach (CommunicateMode mode in com.comModes)
                   {
                       foreach (SlaveDevive slave in mode.slaveDevices)
                       {
                           if (slave.guid == guid)
                           {
                               slave.isSelect = true;
                               CommonClass.DeviceSelectedSync(guid);
                               return;
                           }
                           // Slaves passed before the match are unselected as the search goes on.
                           slave.isSelect = false;
                       }
                   }
               }
           }
           catch (Exception)
           {
               return;
           }
           finally
           {
               if (obj != null)
               {
                   SystemInstances.ObjectMgr.SetObject(obj);
               }
               panel1.Refresh();
           }
       }

       /// <summary>
       /// Recomputes the scroll extent when the form is resized.
       /// </summary>
       private void NetWorkConfigForm_SizeChanged(object sender, EventArgs e)
       {
           this.UpdaScroll();
       }

       /// <summary>
       /// Disposes the designer's components only when disposing is true, then the form; all of it
       /// is skipped while _bNeedDispose is false.
       /// </summary>
       protected override void Dispose(bool disposing)
        {
            if (!_bNeedDispose)
            {
                return;
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
