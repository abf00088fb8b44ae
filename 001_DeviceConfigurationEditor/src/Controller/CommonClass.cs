using System;
using System.Linq;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Views;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.NavigatorControl;
using SyviNia;
using SyviNia.PLCDeviceInfoFile;
using DeviceConfigurationEditor.Controller.Device;
using DeviceConfigurationEditor.Event;
using DeviceConfigurationEditor.HardworkConfigObject;
using DeviceConfigurationEditor.Service;
using DeviceConfigurationEditor.UI;

namespace DeviceConfigurationEditor.Controller
{
    /// <summary>
    /// 公共类：设备管理、工程对象的增删移、编辑器与设备树的联动
    /// Shared services of the plug-in: the SyviNia device manager, the host device repository, and
    /// the project operations (create, delete, move, open, select) every editor goes through.
    /// </summary>
    public static class CommonClass
    {
        #region 常量
        /// <summary>
        /// TypeGuid of SyviNia.XJDeviceManagerFactory.
        /// </summary>
        private static readonly Guid GUID_DEVICEMANAGERFACTORY = new Guid("C8B71337-BD78-47C6-B1B8-2B154182BFF9");

        /// <summary>
        /// Structured view shown by the device navigator (see ConfigTool).
        /// </summary>
        private static readonly Guid GUID_DEVICESTRUCTUREDVIEW = new Guid("D9B2B2CC-EA99-4C3B-AA42-1E5C49E65B84");

        /// <summary>
        /// The host's update/replace device command; its arguments are
        /// {project handle, type, id, version, device guid} (see ConfigurationNodeCreator).
        /// </summary>
        private static readonly Guid GUID_REPLACEDEVICECOMMAND = new Guid("{361c88a2-559e-4893-9fc5-c2fc635dcbc4}");

        /// <summary>
        /// Device type of the Ethernet port device, the parent of the Modbus TCP master and of the
        /// EtherNet/IP scanner in the PLC description (bus_field ParentDevId).
        /// </summary>
        private const int EthernetPortDeviceType = 110;

        /// <summary>
        /// Second axis type that XJDeviceManager.GetLimitAxisNum counts, next to XJ402Axis.
        /// </summary>
        private const int SoftMotionAxisType = 1185;

        /// <summary>
        /// Slots of an EtherCAT coupler: SlaveDevive.IsMaxCount admits 16 modules.
        /// </summary>
        private const int EtherCatCouplerSlotCount = 16;

        /// <summary>
        /// Host parameter (connector 0) holding the station number of a Modbus slave device:
        /// the slave address on RS485, the unit id on Ethernet. Not given anywhere in the
        /// repository; the device descriptions must declare it under this id.
        /// </summary>
        private const int SlaveStationParameterId = 1000;

        /// <summary>
        /// Host parameter (connector 0) holding the IP address of an Ethernet slave device
        /// (Modbus TCP slave, EtherNet/IP adapter). Not given anywhere in the repository.
        /// </summary>
        private const int SlaveIpAddressParameterId = 1001;

        /// <summary>
        /// Highest Modbus station number.
        /// </summary>
        private const int MaxStationNo = 247;

        /// <summary>
        /// 有模块槽的EtherCAT耦合器
        /// Device ids of the EtherCAT couplers that carry IO modules.
        /// </summary>
        internal static readonly string[] EtherCatCouplerIds = new string[]
        {
            "83_0000006400010000",
            "83_0000007C00010000",
            "83_0000006500010000",
            "100000_10F4093000010000",
            "100000_10F4093100010000",
            "100000_10F4093200010000"
        };
        #endregion

        #region 状态与服务
        private static IXJDeviceManagerFactory _deviceManagerFactory;

        /// <summary>
        /// 设备管理器。每次新建，因为它在构造时读取PLC描述文件。
        /// A new manager per call: it takes the PLC description data when it is built, and that
        /// data stays null while the description file is missing. The factory has no state and is
        /// looked up once.
        /// </summary>
        public static IXJDeviceManager DeviceManager
        {
            get
            {
                if (_deviceManagerFactory == null)
                {
                    _deviceManagerFactory = ComponentManager.Singleton.CreateInstance<IXJDeviceManagerFactory>(GUID_DEVICEMANAGERFACTORY);
                }
                return _deviceManagerFactory.CreatDeviceManage();
            }
        }

        /// <summary>
        /// 设备库
        /// The host's device repository.
        /// </summary>
        public static IDeviceRepository2 DeviceRepos
        {
            get
            {
                return ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository2>();
            }
        }

        /// <summary>
        /// True while an editor of the plug-in is creating device objects.
        /// </summary>
        public static bool AddingDeviceObject { get; set; }

        /// <summary>
        /// True while a device of a V1.0 project is being replaced by its actual identification.
        /// </summary>
        public static bool CompliantV1 { get; set; }

        /// <summary>
        /// True while an undo or redo command runs.
        /// </summary>
        public static bool RedoUndoOpr { get; set; }

        /// <summary>
        /// True while the project is being saved.
        /// </summary>
        public static bool IsBuildAndSaveMode { get; set; }
        #endregion

        #region 工程对象
        /// <summary>
        /// 获取PLC设备对象的Guid
        /// Guid of the project's controller (the device object with no parent), Guid.Empty when
        /// there is no project or no controller.
        /// </summary>
        public static Guid GetPLCDeviceOGuid()
        {
            IDeviceObject plc = DeviceManager.ActivePLCCDevice();
            if (plc == null || plc.MetaObject == null)
            {
                return Guid.Empty;
            }
            return plc.MetaObject.ObjectGuid;
        }

        /// <summary>
        /// 打开对象的编辑器
        /// Opens (or brings forward) the editor of the object, as a double click in the navigator
        /// does. Nothing happens for an empty or missing guid.
        /// </summary>
        public static void OpenEditorView(Guid objectGuid)
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null || objectGuid == Guid.Empty || !SystemInstances.ObjectMgr.ExistsObject(project.Handle, objectGuid))
            {
                return;
            }
            SystemInstances.Engine.Frame.OpenEditorView(project.Handle, objectGuid);
        }

        /// <summary>
        /// 设备树选择同步
        /// Selects the object's node in the device navigator, so that the project's selection is
        /// that object. Nothing happens when the navigator is not open or the object is missing.
        /// </summary>
        public static void DeviceSelectedSync(Guid objectGuid)
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null || objectGuid == Guid.Empty || !SystemInstances.ObjectMgr.ExistsObject(project.Handle, objectGuid))
            {
                return;
            }
            foreach (IView view in SystemInstances.Engine.Frame.GetViews())
            {
                INavigatorControl navigator = view as INavigatorControl;
                if (navigator != null && navigator.StructuredViewGuid == GUID_DEVICESTRUCTUREDVIEW)
                {
                    IStructuredView structuredView = SystemInstances.ObjectMgr.GetStructuredView(project.Handle, navigator.StructuredViewGuid);
                    ISVNode node = structuredView == null ? null : structuredView.GetNode(objectGuid);
                    if (node != null)
                    {
                        navigator.SelectedSVNodes = new ISVNode[] { node };
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// 删除工程对象
        /// Removes the object and everything below it from the primary project. An empty or
        /// missing guid is ignored; a failure is reported, not thrown.
        /// </summary>
        public static void DelectObject(Guid objectGuid)
        {
            try
            {
                IProject project = SystemInstances.Engine.Projects.PrimaryProject;
                if (project == null || objectGuid == Guid.Empty || !SystemInstances.ObjectMgr.ExistsObject(project.Handle, objectGuid))
                {
                    return;
                }
                SystemInstances.ObjectMgr.RemoveObject(project.Handle, objectGuid);
            }
            catch (Exception ex)
            {
                SystemInstances.Engine.MessageService.Error(ex.Message);
            }
        }

        /// <summary>
        /// 创建设备对象
        /// Creates a device object from its installed description under the parent (Guid.Empty:
        /// under the controller) at the child index (-1: last), named after name (made unique
        /// under the parent). comPort is written into the port parameter of the devices that
        /// carry one. Returns the new guid, Guid.Empty on failure.
        /// </summary>
        public static Guid CreateDeviceObject(Guid parentGuid, int type, string id, string version, string name, int index, int comPort = 0)
        {
            try
            {
                IProject project = SystemInstances.Engine.Projects.PrimaryProject;
                if (project == null)
                {
                    return Guid.Empty;
                }
                if (parentGuid == Guid.Empty)
                {
                    parentGuid = GetPLCDeviceOGuid();
                }
                if (parentGuid == Guid.Empty || !SystemInstances.ObjectMgr.ExistsObject(project.Handle, parentGuid) || !DeviceLibraryExist(type, id, version))
                {
                    return Guid.Empty;
                }
                IObjectFactory factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(CommFunClass.GUID_DEVICEOBJECTFACTORY);
                IObject device = factory.Create(new string[] { type.ToString(), id, version });
                if (device == null)
                {
                    return Guid.Empty;
                }
                string objectName = DeviceObjectProc.GetUniqueObjectName(project.Handle, parentGuid, device.Namespace, name);
                if (string.IsNullOrEmpty(objectName))
                {
                    objectName = name;
                }
                Guid guid = SystemInstances.ObjectMgr.AddObject(project.Handle, parentGuid, Guid.NewGuid(), device, objectName, index);
                if (guid != Guid.Empty)
                {
                    SetComPort(guid, type, comPort);
                }
                return guid;
            }
            catch (Exception ex)
            {
                SystemInstances.Engine.MessageService.Error(ex.Message);
                return Guid.Empty;
            }
        }

        /// <summary>
        /// 写入端口号：COM口设备、自有协议、CAN自由协议、PELTARO Modbus从站、以太网口设备
        /// Writes the port number the way NetworkConfigAccess reads it back: on the COM port device
        /// (GetModBusComPort of the parent), on the modes that carry their own port parameter
        /// (ParameterHelper.GetParameter) and on the Ethernet port device.
        /// </summary>
        private static void SetComPort(Guid guid, int type, int comPort)
        {
            switch (type)
            {
                case DeviceManageType.COMMasterOrCOMPort:
                    ParameterHelper.SetModBusComPort(guid, comPort);
                    break;
                case DeviceManageType.MODBUSSlaveType:
                    ParameterHelper.SetParameter(guid, comPort, ParameterIdManage.pModbusSlavePeltaRo, ParameterIdManage.sIdentifyModbusSlave, 0);
                    break;
                case DeviceManageType.FreeProtocolType:
                    ParameterHelper.SetParameter(guid, comPort, ParameterIdManage.pCOMFreeProtocolPeltaRo, ParameterIdManage.sIdentifyNameCOMFreeProtocol, 0);
                    break;
                case DeviceManageType.CANBusType:
                    ParameterHelper.SetParameter(guid, comPort, ParameterIdManage.pCanbusFreeProtocolPeltaRo, ParameterIdManage.sIdentifyNameCanbus, 0);
                    break;
                case EthernetPortDeviceType:
                    ParameterHelper.SetModBusETNPort(guid, comPort);
                    break;
            }
        }

        /// <summary>
        /// 创建扩展模块父节点
        /// Creates under the controller the holder device of one local-bus side; location is
        /// (int)ExtendLocationEnum (EX right, ED left, BD middle). Identification comes from the
        /// controller's configuration list entry of that name. Ends the adding state the editor
        /// started before calling.
        /// </summary>
        public static Guid CreatExModuleMaster(string name, int location)
        {
            try
            {
                PlcDevice plc = DeviceManager.ThisPLCDeviceInfo();
                if (plc == null || plc.configurationList == null || plc.configurationList.configList == null)
                {
                    return Guid.Empty;
                }
                int type = DeviceManageType.RightExModuleMaster;
                if (location == (int)ExtendLocationEnum.ED)
                {
                    type = DeviceManageType.LeftExModuleMaster;
                }
                else if (location == (int)ExtendLocationEnum.BD)
                {
                    type = DeviceManageType.MiddleExModuleMaster;
                }
                DevBaseInfo info = plc.configurationList.configList.FirstOrDefault(x => x.name == name && x.DevType == type.ToString());
                if (info == null)
                {
                    return Guid.Empty;
                }
                return CreateDeviceObject(GetPLCDeviceOGuid(), type, info.DevId, info.Version, name, -1);
            }
            finally
            {
                AddingDeviceObject = false;
            }
        }

        /// <summary>
        /// 移动对象
        /// Moves the object to the child index newIndex under its current parent.
        /// </summary>
        public static void MoveObject(Guid objectGuid, int newIndex)
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null || objectGuid == Guid.Empty || !SystemInstances.ObjectMgr.ExistsObject(project.Handle, objectGuid))
            {
                return;
            }
            IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, objectGuid);
            SystemInstances.ObjectMgr.MoveObject(project.Handle, objectGuid, stub.ParentObjectGuid, newIndex);
        }

        /// <summary>
        /// 替换为实际设备标识
        /// Replaces a device whose identification has an actual one (a manufacturer controller of
        /// a V1.0 project, see ConfigurationNodeCreator.TryGetActualIDeviceIdentification) by
        /// running the host's replace command. Devices restored by undo/redo or created by the
        /// editors are left alone. Never throws.
        /// </summary>
        public static void ChangeDeviceIdentification(int projectHandle, int type, string id, string version, Guid objectGuid)
        {
            if (RedoUndoOpr || AddingDeviceObject || CompliantV1)
            {
                return;
            }
            try
            {
                XSDeviceIdentification actual;
                if (!ConfigurationNodeCreator.TryGetActualIDeviceIdentification(new XSDeviceIdentification { Type = type, Id = id, Version = version }, out actual))
                {
                    return;
                }
                ICommandManager2 commandManager = SystemInstances.Engine.CommandManager as ICommandManager2;
                if (commandManager == null)
                {
                    return;
                }
                DeviceSelectedSync(objectGuid);
                CompliantV1 = true;
                try
                {
                    commandManager.ExecuteCommand(GUID_REPLACEDEVICECOMMAND, new string[]
                    {
                        projectHandle.ToString(),
                        actual.Type.ToString(),
                        actual.Id,
                        actual.Version,
                        objectGuid.ToString()
                    });
                }
                finally
                {
                    CompliantV1 = false;
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region 设备库
        /// <summary>
        /// 设备描述是否已安装
        /// True when a device description with exactly this identification is installed.
        /// </summary>
        public static bool DeviceLibraryExist(IDeviceIdentification identification)
        {
            try
            {
                return identification != null && DeviceRepos.GetDevice(identification) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool DeviceLibraryExist(int type, string id, string version)
        {
            try
            {
                return DeviceLibraryExist(DeviceRepos.CreateDeviceIdentification(type, id, version));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 获取模块目录信息
        /// The module catalogue entry (device tree file) of the active controller for this
        /// module, null when there is none. BU modules match on the first two '_' parts of the id.
        /// </summary>
        public static SyviNia.PLCDeviceTreeFile.ModuleInfo GetModuleInfo(int type, string id, ModuleType moduleType)
        {
            IDeviceObject deviceObject = DeviceManager.ActivePLCCDevice();
            if (deviceObject == null || SyviNia.PLCDeviceTreeFile.DeviceTreeDescriptDefine.InstancePLCData == null)
            {
                return null;
            }
            SyviNia.PLCDeviceTreeFile.HardwareDev hardwareDev = SyviNia.PLCDeviceTreeFile.DeviceTreeDescriptDefine.InstancePLCData[deviceObject.DeviceInfo.Name];
            if (hardwareDev == null)
            {
                return null;
            }
            //条件判断筛选
            foreach (SyviNia.PLCDeviceTreeFile.IOModule ioModule in hardwareDev.cpu.CpuIoModule.Where(x => x.name == moduleType.ToString()).ToList())
            {
                foreach (SyviNia.PLCDeviceTreeFile.ModuleInfos moduleInfos in ioModule.DeviceModules)
                {
                    if (moduleInfos.Modules == null)
                        continue;
                    foreach (SyviNia.PLCDeviceTreeFile.ModuleInfo moduleInfo in moduleInfos.Modules)
                    {
                        //BU信息匹配
                        if (moduleInfo.DevType == (int)ModuleType.BU)
                        {
                            // BU modules match on the first two '_' parts of the id. Both ids need
                            // at least three parts. For example "A_B_1" matches "A_B_7".
                            String[] idParts = id.Split('_');
                            String[] moduleIdParts = moduleInfo.DevId.Split('_');
                            if (moduleIdParts.Length > 2 && idParts.Length > 2 && moduleIdParts[0] == idParts[0] && moduleIdParts[1] == idParts[1])
                            {
                                return moduleInfo;
                            }
                        }
                        //其他类型匹配
                        if (moduleInfo.DevId == id && moduleInfo.DevType == type)
                        {
                            return moduleInfo;
                        }
                    }
                }
            }
            return null;
        }
        #endregion

        #region EtherCAT
        /// <summary>
        /// 是否是带模块的EtherCAT耦合器
        /// True for an EtherCAT slave that is a coupler carrying IO modules.
        /// </summary>
        public static bool IsEtherCatModuleDevice(IDeviceObject device)
        {
            return device != null && device.DeviceIdentification.Type == DeviceManageType.EtherCATSlaveType
                && EtherCatCouplerIds.Contains(device.DeviceIdentification.Id);
        }

        /// <summary>
        /// 获取从站模块槽数
        /// Number of module slots of the EtherCAT coupler, -1 when the guid is not an existing
        /// coupler.
        /// </summary>
        public static int GetDeviceSlotNum(Guid slaveGuid)
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null || slaveGuid == Guid.Empty || !SystemInstances.ObjectMgr.ExistsObject(project.Handle, slaveGuid))
            {
                return -1;
            }
            IDeviceObject device = SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, slaveGuid).Object as IDeviceObject;
            return IsEtherCatModuleDevice(device) ? EtherCatCouplerSlotCount : -1;
        }

        /// <summary>
        /// 从站下是否有轴
        /// True when the EtherCAT slave has an axis (a device of an axis type) among its children.
        /// </summary>
        public static bool GetECTAxis(IDeviceObject device)
        {
            if (device == null || device.MetaObject == null)
            {
                return false;
            }
            int handle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            foreach (Guid sub in device.MetaObject.SubObjectGuids)
            {
                IDeviceIdentification identification = DeviceObjectProc.GetDeviceIdentification(SystemInstances.ObjectMgr.GetMetaObjectStub(handle, sub));
                if (identification != null && (identification.Type == DeviceManageType.XJ402Axis || identification.Type == SoftMotionAxisType))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 添加402轴
        /// Gives the EtherCAT slave its DSP402 axis: an installed axis description (type
        /// SML_Drive_ETC_GenericDSP402) that plugs into the slave's description. Skipped when the
        /// slave already has an axis, takes none, or the controller's EtherCAT axis limit is
        /// reached. Never throws.
        /// </summary>
        public static void Add402Axis(string id, IDeviceObject slave)
        {
            try
            {
                if (slave == null || slave.MetaObject == null || GetECTAxis(slave))
                {
                    return;
                }
                IXJDeviceManager deviceManager = DeviceManager;
                PlcDevice plc = deviceManager.ThisPLCDeviceInfo();
                if (plc != null && deviceManager.GetEtherCatAxisNum() >= plc.MaxEtherCatAxis)
                {
                    return;
                }
                IDeviceDescription slaveDescription = DeviceRepos.GetDevice(DeviceRepos.CreateDeviceIdentification(slave.DeviceIdentification.Type, id, slave.DeviceIdentification.Version));
                if (slaveDescription == null)
                {
                    return;
                }
                IDeviceDescription axis = DeviceRepos.GetAllDevices().FirstOrDefault(d => d.DeviceIdentification.Type == DeviceManageType.SML_Drive_ETC_GenericDSP402
                    && CanBeChildOf(d, slaveDescription));
                if (axis == null)
                {
                    return;
                }
                CreateDeviceObject(slave.MetaObject.ObjectGuid, axis.DeviceIdentification.Type, axis.DeviceIdentification.Id, axis.DeviceIdentification.Version, axis.DeviceInfo.Name, -1);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// True when an interface of a child-role connector of child is offered by a parent-role
        /// connector of parent (main or additional interface).
        /// </summary>
        private static bool CanBeChildOf(IDeviceDescription child, IDeviceDescription parent)
        {
            if (child.Connectors == null || parent.Connectors == null)
            {
                return false;
            }
            foreach (IConnector7 childConnector in child.Connectors.Where(c => c.ConnectorRole == ConnectorRole.Child))
            {
                foreach (IConnector7 parentConnector in parent.Connectors.Where(c => c.ConnectorRole == ConnectorRole.Parent))
                {
                    if (parentConnector.Interface == childConnector.Interface
                        || (parentConnector.AdditionalInterfaces != null && parentConnector.AdditionalInterfaces.Contains(childConnector.Interface)))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 第一个EtherCAT主站
        /// Guid of the first EtherCAT master of the primary project, Guid.Empty if there is none.
        /// </summary>
        public static Guid FristEtherCatMasterDev()
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null)
            {
                return Guid.Empty;
            }
            foreach (Guid guid in SystemInstances.ObjectMgr.GetAllObjects(project.Handle))
            {
                IDeviceIdentification identification = DeviceObjectProc.GetDeviceIdentification(SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, guid));
                if (identification != null && identification.Type == DeviceManageType.EtherCATMaster)
                {
                    return guid;
                }
            }
            return Guid.Empty;
        }
        #endregion

        #region Modbus站号与IP
        /// <summary>
        /// 获取Modbus从站站号
        /// Station number of the Modbus slave, -1 when it has none or cannot be read.
        /// </summary>
        public static int GetMouBusStationId(IDeviceObject device)
        {
            if (device == null || device.MetaObject == null)
            {
                return -1;
            }
            try
            {
                return CommonProc.GetParameterIntValue(device.MetaObject.ObjectGuid, 0, SlaveStationParameterId);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// 获取从站IP地址
        /// IP address of a slave under a Modbus TCP master or an EtherNet/IP scanner, "" for
        /// other buses or when it has none.
        /// </summary>
        public static string GetDeviceIPAddr(IDeviceObject device, DeviceBusType busType)
        {
            if (device == null || (busType != DeviceBusType.DBT_MODBUS_TCP_MASTER && busType != DeviceBusType.DBT_ETHERNETIP_MASTER))
            {
                return "";
            }
            try
            {
                IParameter param = device.Connectors[0].HostParameterSet.GetParameter(SlaveIpAddressParameterId);
                return param == null || param.Value == null ? "" : param.Value;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// 设置标准Modbus从站站号
        /// Gives a newly added Modbus RTU slave the lowest station number its sibling slaves do not
        /// use. bUnique is true at every call site; false leaves the description's default.
        /// </summary>
        public static void SetStandardModbusStationNO(Guid slaveGuid, bool bUnique)
        {
            if (bUnique)
            {
                SetUniqueStationNo(slaveGuid);
            }
        }

        /// <summary>
        /// 设置标准Modbus TCP从站站号
        /// Gives a newly added Modbus TCP slave the lowest unit id its sibling slaves do not use.
        /// </summary>
        public static void SetStandardModbusTcpStationNO(Guid slaveGuid)
        {
            SetUniqueStationNo(slaveGuid);
        }

        /// <summary>
        /// Writes the lowest station number (1..247) not used by the slave's siblings into its
        /// station parameter. Devices without that parameter are left alone.
        /// </summary>
        private static void SetUniqueStationNo(Guid slaveGuid)
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null || slaveGuid == Guid.Empty || !SystemInstances.ObjectMgr.ExistsObject(project.Handle, slaveGuid))
            {
                return;
            }
            IMetaObject metaObject = null;
            try
            {
                IMetaObject readObject = SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, slaveGuid);
                if (GetMouBusStationId(readObject.Object as IDeviceObject) < 0)
                {
                    return;
                }
                IMetaObjectStub parent = SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, readObject.ParentObjectGuid);
                var used = parent.SubObjectGuids.Where(g => g != slaveGuid)
                    .Select(g => GetMouBusStationId(SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, g).Object as IDeviceObject))
                    .ToList();
                int stationNo = Enumerable.Range(1, MaxStationNo).FirstOrDefault(n => !used.Contains(n));
                if (stationNo == 0)
                {
                    return;
                }
                metaObject = SystemInstances.ObjectMgr.GetObjectToModify(project.Handle, slaveGuid);
                CommonProc.SetDeviceObjectValue(metaObject.Object as IDeviceObject, 0, SlaveStationParameterId, stationNo.ToString());
            }
            catch (Exception ex)
            {
                SystemInstances.Engine.MessageService.Error(ex.Message);
            }
            finally
            {
                if (metaObject != null)
                {
                    SystemInstances.ObjectMgr.SetObject(metaObject, true);
                }
            }
        }
        #endregion

        #region 网络配置数据
        /// <summary>
        /// 初始化网络配置的端口
        /// Fills the network configuration with one port per port of the controller that exists
        /// now: fixed ports, the ED/BD serial ports only while ED modules / a BD board are fitted
        /// on the local bus, and of a multifunction network port only its first variant (the user
        /// switches it in the editor).
        /// </summary>
        public static void InitNetworkConfigAccess(PlcDevice plc, NetworkConfigAccess access, LoaclBusAccess localBus)
        {
            if (plc == null || access == null || plc.elecInterface == null || plc.elecInterface.Interfaces == null)
            {
                return;
            }
            Port multiNetWorkPort = plc.isDynamicNetWork
                ? plc.elecInterface.Interfaces.Where(x => x.ports != null).SelectMany(x => x.ports).FirstOrDefault(IsMultiNetWorkPort)
                : null;
            // One port per port of the controller, with the modes of its interface.
            foreach (ComDevice comdev in access.InitResource().comDevs)
            {
                Port port = FindPort(plc, comdev.comType, comdev.comPort);
                if (port == null || !IsPortPresent(port, localBus))
                {
                    continue;
                }
                if (plc.isDynamicNetWork && IsMultiNetWorkPort(port))
                {
                    if (port.dynamicSymbolEnum != multiNetWorkPort.dynamicSymbolEnum)
                    {
                        continue;
                    }
                    comdev.isMultiNetWorkPort = true;
                }
                access.AddComDevice(comdev);
            }
        }

        /// <summary>
        /// 删除不支持的端口
        /// Removes the ports the controller no longer offers (unknown ports, ED/BD serial ports
        /// whose module was removed) together with their project objects; the other ports keep
        /// their modes, objects and slaves.
        /// </summary>
        public static void ClearNoSupportedComm(PlcDevice plc, NetworkConfigAccess access, LoaclBusAccess localBus)
        {
            if (plc == null || access == null || access.comDevs == null || plc.elecInterface == null || plc.elecInterface.Interfaces == null)
            {
                return;
            }
            for (int i = access.comDevs.Count - 1; i >= 0; i--)
            {
                ComDevice comdev = access.comDevs[i];
                Port port = FindPort(plc, comdev.comType, comdev.comPort);
                if (port != null && IsPortPresent(port, localBus))
                {
                    continue;
                }
                comdev.DeleteAllGuid();
                access.comDevs.RemoveAt(i);
            }
        }

        /// <summary>
        /// The controller's port with this interface type and port number, null if none.
        /// </summary>
        private static Port FindPort(PlcDevice plc, InterfaceType comType, int comPort)
        {
            foreach (Interface inter in plc.elecInterface.Interfaces)
            {
                if (inter.interfaceType != (int)comType || inter.ports == null)
                {
                    continue;
                }
                Port port = inter.ports.FirstOrDefault(x => x.portNum == comPort);
                if (port != null)
                {
                    return port;
                }
            }
            return null;
        }

        /// <summary>
        /// An ED (dynamicEwIO) or BD (dynamicBdIO) port exists only while the local bus has
        /// modules of that kind; every other port always exists.
        /// </summary>
        private static bool IsPortPresent(Port port, LoaclBusAccess localBus)
        {
            if (port.dynamicSymbolEnum == (int)PortDynamicType.dynamicEwIO)
            {
                return localBus != null && localBus.EDCfgs != null && localBus.EDCfgs.moduleCfg.Count > 0;
            }
            if (port.dynamicSymbolEnum == (int)PortDynamicType.dynamicBdIO)
            {
                return localBus != null && localBus.BDCfgs != null && localBus.BDCfgs.moduleCfg.Count > 0;
            }
            return true;
        }

        /// <summary>
        /// A variant of the multifunction network port: its dynamicSymbolEnum is the interface
        /// type it works as (EtherNet or EtherCAT), as the editor's switch passes it.
        /// </summary>
        private static bool IsMultiNetWorkPort(Port port)
        {
            return port.dynamicSymbolEnum == (int)InterfaceType.IT_ETHERNET || port.dynamicSymbolEnum == (int)InterfaceType.IT_ETHERCAT;
        }
        #endregion
    }
}
