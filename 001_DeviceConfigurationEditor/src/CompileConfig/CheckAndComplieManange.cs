/*
 * Checks a PLC project's device configuration against hardware limits, both at compile time and
 * before the user switches to another PLC model. ComplieCheck scans the primary project and groups
 * bus devices into per-protocol compile classes. It runs each class's batch, then posts an error
 * for each extension-module side whose count exceeds the current PLC's limits. CheckUpdateDevice
 * works from the target device and hardware given to the two-argument constructor, and returns
 * false after an error dialog when the configured serial ports or extension modules would not fit
 * that target. Compile errors are wrapped in ConfigCompileMessage and written to two message
 * categories at once.
 */
using DeviceConfigurationEditor.Event;
using DeviceConfigurationEditor.Util;
using DeviceConfigurationEditor.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Commands;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Messages;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Online;
using _3S.CoDeSys.Core.UndoManager;
using _3S.CoDeSys.DeviceObject;
using System.Windows.Forms.Design;
using SyviNia.PLCDeviceInfoFile;
using SyviNia.PLCDeviceTreeFile;
using SyviNia;
using static SyviNia.PLCDeviceInfoFile.PlcDevice;
using DeviceConfigurationEditor.Controller;
using static DeviceConfigurationEditor.Controller.CommonClass;

namespace DeviceConfigurationEditor.CompileConfig
{
    /// <summary>
    /// Holds the target device and hardware for the switch checks. The compile check reads the
    /// current PLC instead, so it works with either constructor.
    /// </summary>
    class CheckAndComplieManange
    {
        /// <summary>
        /// 目标设备
        /// </summary>
        private SyviNia.PLCDeviceInfoFile.PlcDevice
            _targetComDevice = null;//目标设备所有信息
        /// <summary>
        /// 目标设备层主机硬件信息
        /// </summary>
        private SyviNia.PLCDeviceTreeFile.HardwareDev _targetHardWare = null;
        /// <summary>
        /// codesys分类
        /// </summary>
        private IMessageCategory _codeSysCompileCategiry =
            ComponentManager.Singleton.CreateInstance<IMessageCategory>(new Guid("{97f48d64-a2a3-4856-b640-75c046e37ea9}"));//messagecategory

        /// <summary>
        /// 组态分类
        /// </summary>
        private IMessageCategory _configCompilecategiry =
            ComponentManager.Singleton.CreateInstance<IMessageCategory>(new Guid("{2B538967-F477-4CF4-87FE-CB00009D3CF4}"));

        /// <summary>
        /// 添加编译信息
        /// </summary>
        /// <param name="cci"></param>
        private void AddCompileInfo(ConfigCompileMessage cci)
        {
            // Posts the same message to both categories, so one error is listed twice. The
            // configuration category is created from the same GUID as the TypeGuid on Catgory
            // below.
            SystemInstances.MessageStorage.AddMessage(_configCompilecategiry, cci);
            SystemInstances.MessageStorage.AddMessage(_codeSysCompileCategiry, cci);
        }


        public CheckAndComplieManange()
        {
        }
        /// <summary>
        /// Needed before CheckUpdateDevice, because the switch checks read the target's name,
        /// ARMCPU flag, interfaces and module limits from these two objects. The parameterless
        /// constructor leaves both of them null.
        /// </summary>
        public CheckAndComplieManange(SyviNia.PLCDeviceInfoFile.PlcDevice targetDevice, SyviNia.PLCDeviceTreeFile.HardwareDev targehardware)
        {
            _targetComDevice = targetDevice;
            _targetHardWare = targehardware;
        }

        /// <summary>
        /// 编译检查
        /// </summary>
        /// <returns></returns>
        public bool ComplieCheck()
        {
            // GetUseDevice fills these with the left, right and middle extension-module counts.
            // Each stays 0 when the project has no master for that side.
            int left = 0;
            int right = 0;
            int middle = 0;
            IProject proj = SystemInstances.Engine.Projects.PrimaryProject;
            int projhandle = proj.Handle;

            // Limits come from the current PLC's tree entry, looked up by name. A PLC missing
            // from the PLC device file is not checked, like the other compile checks.
            var curDevData = DeviceManager.ThisPLCDeviceInfo();
            // With no entry for the current PLC there are no limits to compare against, so the
            // compile check passes.
            if (curDevData == null)
            {
                return true;
            }
            // The current PLC's name is the key into InstancePLCData for the hardware tree entry
            // that holds the module limits.
            string curPlcDevName = curDevData.name;
            //当前使用设备是否支持扩展模块
            HardwareDev tarDeviceTree = DeviceTreeDescriptDefine.InstancePLCData[curPlcDevName];


            #region 内部通讯端口
            //内部通讯端口
            var compileClass = GetUseDevice(ref left, ref right, ref middle);
            // Each compile class runs its protocol-specific checks on the ports collected for it,
            // before the module limits below are compared.
            foreach (var cc in compileClass)
            {
                cc.ExecuteBatch();
            }
            #endregion
            #region 扩展模块限制
            // Exceeding a limit only adds an error message and does not stop this method. Example:
            // 3 left modules against an EDModuleCount of 2 post the left-extension text followed
            // by "2".
            if (left > tarDeviceTree.cpu.EDModuleCount)//左边扩展
            {
                // The three-argument constructor with Guid.Empty leaves the slot number at 0 and
                // the object GUID empty, so the message is not tied to a tree node.
                ConfigCompileMessage info = new ConfigCompileMessage(new ConfiguationCompileInformation(
                    Res.TheMaximumSupportedNumberOfLeftExtensionsIs + string.Format("{0}", tarDeviceTree.cpu.EDModuleCount),
                                  Severity.Error, Guid.Empty));
                AddCompileInfo(info);

            }
            if (middle > tarDeviceTree.cpu.BDModuleCount)//中间模块限制
            {

                ConfigCompileMessage info = new ConfigCompileMessage(new ConfiguationCompileInformation(
                                    Res.TheMaximumSupportedNumberOfMediumExtensionsIs + string.Format("{0}", tarDeviceTree.cpu.BDModuleCount),
                                                  Severity.Error, Guid.Empty));
                AddCompileInfo(info);
            }
            if (right > tarDeviceTree.cpu.IOModuleCount)//右边扩展
            {
                ConfigCompileMessage info = new ConfigCompileMessage(new ConfiguationCompileInformation(
                                                    Res.TheMaximumSupportedNumberOfRightExtensionsIs + string.Format("{0}", tarDeviceTree.cpu.IOModuleCount),
                                                                  Severity.Error, Guid.Empty));
                AddCompileInfo(info);
            }
            #endregion

            // Always true, because the result of this check is carried by the posted messages and
            // not by the return value.
            return true;
        }
        /// <summary>
        /// 切换设备检查
        /// </summary> 
        /// <returns></returns>
        public bool CheckUpdateDevice()
        {
            // Both checks run and append to this one shared list, and each helper returns true
            // when its check passes.
            List<string> errMsg = new List<string>();
            bool hasComError = SwitchDeviceLimit(ref errMsg);
            bool hasExModuleError = SwitchCheckExModuleLimit(ref errMsg);
            // Blocks the switch only when a check failed and left a message, and only the first
            // message is shown. SwitchDeviceLimit returns false without a message when the network
            // access object is absent, and that alone lets the switch go ahead.
            if ((!hasComError || !hasExModuleError) && errMsg.Count > 0)
            {
                SystemInstances.Engine.MessageService.Error(errMsg[0]);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 获取所有使用了的设备类
        /// </summary>
        /// <returns></returns>
        private List<CompileClass> GetUseDevice(ref int left, ref int right, ref int middle)
        {
            // Scans every object in the primary project and turns each recognised bus device into
            // a CommunicationPort in its protocol's list. Extension-module counts are reported
            // through the ref parameters.
            List<CompileClass> compileConfigClass = new List<CompileClass>();
            List<CommunicationPort> etherCATPorts = new List<CommunicationPort>();//EtherCAT
            List<CommunicationPort> ModbusPorts = new List<CommunicationPort>();//Modbus
            List<CommunicationPort> ModbusTCPPorts = new List<CommunicationPort>();//ModbusTCP
            List<CommunicationPort> EtherNetIPPorts = new List<CommunicationPort>();//EtherNetIP
            List<CommunicationPort> CANOpenPorts = new List<CommunicationPort>();//CANOpen
            IProject proj = SystemInstances.Engine.Projects.PrimaryProject;
            #region 获取所有设备
            Guid[] allGuid = SystemInstances.ObjectMgr.GetAllObjects(proj.Handle);
            foreach (var guid in allGuid)
            {
                IMetaObjectStub md = SystemInstances.ObjectMgr.GetMetaObjectStub(proj.Handle, guid);
                // Only device objects are opened for reading, and other object kinds are skipped
                // on their stub alone.
                if (typeof(IDeviceObject).IsAssignableFrom(md.ObjectType))
                {
                    IMetaObject moms = SystemInstances.ObjectMgr.GetObjectToRead(proj.Handle, guid);
                    IDeviceObject device = moms.Object as IDeviceObject;
                    if (device.DeviceIdentification.Type == DeviceManageType.EtherCATMaster)//ethercat
                    {
                        CommunicationPort cp = new CommunicationPort();
                        // Ports are numbered from 1 in the order the object manager returns the
                        // devices, with separate numbering for each protocol list.
                        cp.portNum = etherCATPorts.Count + 1;
                        cp.value = md.Name;
                        cp.Guid = guid;
                        cp.IsMaster = true;
                        etherCATPorts.Add(cp);
                    }
                    // Besides the master type, raw type code 94 goes into the same list marked as
                    // not master. Both record the parent object GUID.
                    if (device.DeviceIdentification.Type == DeviceManageType.ModbusMaster || device.DeviceIdentification.Type == 94)//Modbus
                    {
                        CommunicationPort cp = new CommunicationPort();
                        cp.portNum = ModbusPorts.Count + 1;//第一个为1
                        cp.value = md.Name;
                        cp.Guid = guid;
                        cp.ParentGuid = md.ParentObjectGuid;//父节点
                        if (device.DeviceIdentification.Type == DeviceManageType.ModbusMaster)
                        {
                            cp.IsMaster = true;
                        }
                        else
                        {
                            cp.IsMaster = false;
                        }
                        ModbusPorts.Add(cp);
                    }
                    // EtherNet/IP likewise accepts the master and raw type code 120, the latter
                    // marked as not master, and records the parent GUID.
                    if (device.DeviceIdentification.Type == DeviceManageType.EtherNetIPMaster || device.DeviceIdentification.Type == 120)//EtherNetIP
                    {
                        CommunicationPort cp = new CommunicationPort();
                        cp.portNum = EtherNetIPPorts.Count + 1;//第一个为1
                        cp.value = md.Name;
                        cp.Guid = guid;
                        cp.ParentGuid = md.ParentObjectGuid;//父节点
                        if (device.DeviceIdentification.Type == DeviceManageType.EtherNetIPMaster)
                        {
                            cp.IsMaster = true;
                        }
                        else
                        {
                            cp.IsMaster = false;
                        }
                        EtherNetIPPorts.Add(cp);
                    }
                    // ModbusTCP collects the master plus two non-master types, raw code 115 and
                    // XSMTCPSlaveType.
                    if (device.DeviceIdentification.Type == DeviceManageType.ModbusTcpMaster || device.DeviceIdentification.Type == 115 || device.DeviceIdentification.Type == DeviceManageType.XSMTCPSlaveType)//ModbusTCP
                    {
                        CommunicationPort cp = new CommunicationPort();
                        cp.portNum = ModbusTCPPorts.Count + 1;//第一个为1
                        cp.value = md.Name;
                        cp.Guid = guid;
                        cp.ParentGuid = md.ParentObjectGuid;//父节点
                        if (device.DeviceIdentification.Type == DeviceManageType.ModbusTcpMaster)
                        {
                            cp.IsMaster = true;
                        }
                        else
                        {
                            cp.IsMaster = false;
                        }
                        ModbusTCPPorts.Add(cp);
                    }
                    // EtherCAT and CANopen collect masters only and do not record a parent GUID.
                    if (device.DeviceIdentification.Type == DeviceManageType.CANOpenMaster)//CANOpen
                    {
                        CommunicationPort cp = new CommunicationPort();
                        cp.portNum = CANOpenPorts.Count + 1;
                        cp.Guid = guid;
                        cp.value = md.Name;
                        cp.IsMaster = true;
                        CANOpenPorts.Add(cp);
                    }
                    if (device.DeviceIdentification.Type == DeviceManageType.RightExModuleMaster)//右边扩展
                    {
                        // The count is the number of direct child objects of the right-side
                        // master, and if several such masters exist the last one scanned wins.
                        // Example: 3 children give 3, none gives 1.
                        right = md.SubObjectGuids.Length;
                        if (right == 0)
                        {
                            right = 1;//右侧扩展模块激活了后就为1，只有一个模块不会返回长度
                        }
                    }
                    if (device.DeviceIdentification.Type == DeviceManageType.LeftExModuleMaster)//左边扩展
                    {
                        left = md.SubObjectGuids.Length;
                        if (left == 0)
                        {
                            left = 1;
                        }
                    }
                    // Middle modules follow the same rule and are compared against BDModuleCount
                    // in ComplieCheck.
                    if (device.DeviceIdentification.Type == DeviceManageType.MiddleExModuleMaster)//中间模块
                    {
                        middle = md.SubObjectGuids.Length;
                        if (middle == 0)
                        {
                            middle = 1;
                        }
                    }
                }
            }
            #endregion

            #region 获取所有编译项

            // A compile class is created only for a protocol with at least one port. Each one gets
            // its bus interface type and the full port list.
            if (etherCATPorts.Count > 0)
            {
                //根据端口个数控制编译配置
                EtherCATCompile ec = new EtherCATCompile();
                ec.BusInterfaceType = SyviNia.InterfaceType.IT_ETHERCAT;
                ec.ports = etherCATPorts;
                compileConfigClass.Add(ec);
            }
            if (ModbusPorts.Count > 0)
            {
                ModbusCompile ec = new ModbusCompile();
                ec.BusInterfaceType = SyviNia.InterfaceType.IT_COM;
                ec.ports = ModbusPorts;
                compileConfigClass.Add(ec);
            }
            if (ModbusTCPPorts.Count > 0)
            {
                ModbusTCPCompile ec = new ModbusTCPCompile();
                ec.BusInterfaceType = SyviNia.InterfaceType.IT_ETHERNET;
                ec.ports = ModbusTCPPorts;
                compileConfigClass.Add(ec);
            }
            if (EtherNetIPPorts.Count > 0)
            {
                EtherNetIPCompile ec = new EtherNetIPCompile();
                ec.BusInterfaceType = SyviNia.InterfaceType.IT_ETHERNETIP;
                ec.ports = EtherNetIPPorts;
                compileConfigClass.Add(ec);
            }
            if (CANOpenPorts.Count > 0)
            {
                CANOpenCompile ec = new CANOpenCompile();
                ec.BusInterfaceType = SyviNia.InterfaceType.IT_CAN;
                ec.ports = CANOpenPorts;
                compileConfigClass.Add(ec);
            }
            #endregion
            // Classes come back in a fixed order: EtherCAT, Modbus, ModbusTCP, EtherNet/IP,
            // CANopen.
            return compileConfigClass;


        }
        #region 设备切换检查
        /// <summary>
        /// 检查切换设备后是否超出了最大通讯限制
        /// </summary>
        private bool SwitchDeviceLimit(ref List<string> errMsg)
        {
            // Without the network configuration object there is nothing to compare, so false is
            // returned without adding a message.
            IProject proj = SystemInstances.Engine.Projects.PrimaryProject;
            if (!SystemInstances.ObjectMgr.ExistsObject(proj.Handle, ConfigurationNodeCreator._netWorkAccess))
            {
                return false;
            }
            IMetaObject mo1 = SystemInstances.ObjectMgr.GetObjectToRead(proj.Handle, ConfigurationNodeCreator._netWorkAccess);
            NetworkConfigAccess netWorkAccess = mo1.Object as NetworkConfigAccess;
            // Every interface type is checked against the serial-device entries of that type. The
            // first type that fails stops the loop, so at most one message is added.
            foreach (var comType in Enum.GetValues(typeof(SyviNia.InterfaceType)))
            {
                // IT_NULL is never compared against a target interface.
                if ((SyviNia.InterfaceType)comType == SyviNia.InterfaceType.IT_NULL) continue;
                var comList = netWorkAccess.comDevs.FindAll(dev => dev.comType == (SyviNia.InterfaceType)comType);
                if (!CheckEveryCom(comList, proj.Handle, (SyviNia.InterfaceType)comType, errMsg))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 检查切换设备后扩展模块是否超出了限制范围
        /// </summary>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private bool SwitchCheckExModuleLimit(ref List<string> errMsg)
        {
            int left = 0, right = 0, middle = 0;
            // The counts are rebuilt from the project here. The checks below run in order (local
            // expansion support, left, middle, right) and stop at the first failure, which adds
            // one message.
            GetExModuleNum(ref left, ref right, ref middle);
            //切换设备后当前设备是否还支持扩展模块
            if (IsUseExModule() && !_targetComDevice.ARMCPU)
            {
                // Any right-side extension master in the project fails this check when the target
                // has ARMCPU false, whatever the module counts are.
                string reason = _targetComDevice.name + Res.TheDeviceDoesNotSupportLocalExpansion;
                string advice = Res.PleaseDeleteTheModule;
                // The message is the reason, a full-width comma, then the advice to delete the
                // module.
                string errMess = reason + "，" + advice;
                errMsg.Add(errMess);
                return false;
            }
            //左侧扩展模块是否超出了切换设备后的扩展限制范围
            if (left > _targetHardWare.cpu.EDModuleCount)
            {
                // Compared against the target hardware's EDModuleCount. For example, 2 left
                // modules against a limit of 1 fail with a text ending in "1".
                string reason = Res.TheMaximumSupportedNumberOfLeftExtensionsIs + string.Format("{0}", _targetHardWare.cpu.EDModuleCount);
                string advice = Res.PleaseDeleteTheModule;
                string errMess = reason + "，" + advice;
                errMsg.Add(errMess);
                return false;
            }
            //中间扩展模块是否超出了切换设备后的扩展限制范围
            if (middle > _targetHardWare.cpu.BDModuleCount)
            {
                string reason = Res.TheMaximumSupportedNumberOfMediumExtensionsIs + string.Format("{0}", _targetHardWare.cpu.BDModuleCount);
                string advice = Res.PleaseDeleteTheModule;
                string errMess = reason + "，" + advice;
                errMsg.Add(errMess);
                return false;
            }
            //右侧侧扩展模块是否超出了切换设备后的扩展限制范围
            if (right > _targetHardWare.cpu.IOModuleCount)
            {
                string reason = Res.TheMaximumSupportedNumberOfRightExtensionsIs + string.Format("{0}", _targetHardWare.cpu.IOModuleCount);
                string advice = Res.PleaseDeleteTheModule;
                string errMess = reason + "，" + advice;
                errMsg.Add(errMess);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取当前串口设备的左中右扩展模块数量
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="middle"></param>
        private void GetExModuleNum(ref int left, ref int right, ref int middle)
        {
            // Counts the same way as GetUseDevice: each side's value is the child count of its
            // master, with 0 turned into 1, or 0 when that master is absent.
            left = 0;
            right = 0;
            middle = 0;
            IProject proj = SystemInstances.Engine.Projects.PrimaryProject;
            Guid[] allGuid = SystemInstances.ObjectMgr.GetAllObjects(proj.Handle);
            foreach (var guid in allGuid)
            {
                IMetaObjectStub md = SystemInstances.ObjectMgr.GetMetaObjectStub(proj.Handle, guid);
                if (typeof(IDeviceObject).IsAssignableFrom(md.ObjectType))
                {
                    IMetaObject moms = SystemInstances.ObjectMgr.GetObjectToRead(proj.Handle, guid);
                    IDeviceObject device = moms.Object as IDeviceObject;
                    if (device.DeviceIdentification.Type == DeviceManageType.RightExModuleMaster)//右边扩展
                    {
                        right = md.SubObjectGuids.Length;
                        if (right == 0)
                        {
                            right = 1;//右侧扩展模块激活了后就为1，只有一个模块不会返回长度
                        }
                    }
                    if (device.DeviceIdentification.Type == DeviceManageType.LeftExModuleMaster)//左边扩展
                    {
                        left = md.SubObjectGuids.Length;
                        if (left == 0)
                        {
                            left = 1;
                        }
                    }
                    if (device.DeviceIdentification.Type == DeviceManageType.MiddleExModuleMaster)//中间模块
                    {
                        middle = md.SubObjectGuids.Length;
                        if (middle == 0)
                        {
                            middle = 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 是否使用到了扩展模块
        /// </summary>
        /// <returns></returns>
        private bool IsUseExModule()
        {
            // Returns true as soon as a right-side extension master is found. Left and middle
            // masters are not looked at here.
            IProject proj = SystemInstances.Engine.Projects.PrimaryProject;
            Guid[] allGuid = SystemInstances.ObjectMgr.GetAllObjects(proj.Handle);
            foreach (var guid in allGuid)
            {
                IMetaObjectStub md = SystemInstances.ObjectMgr.GetMetaObjectStub(proj.Handle, guid);
                if (typeof(IDeviceObject).IsAssignableFrom(md.ObjectType))
                {
                    IMetaObject moms = SystemInstances.ObjectMgr.GetObjectToRead(proj.Handle, guid);
                    IDeviceObject device = moms.Object as IDeviceObject;
                    //扩展模块判断检查
                    if (device.DeviceIdentification.Type == DeviceManageType.RightExModuleMaster)//右边扩展
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 检查切换设备之后串口通讯方式是否使用正确
        /// </summary>
        /// <param name="comDevs">每种串口类型的通讯模块列表</param>
        /// <param name="handle">工程句柄</param>
        /// <param name="comType">串口类型</param>
        /// <returns></returns>
        private bool CheckEveryCom(List<ComDevice> comDevs, int handle, SyviNia.InterfaceType comType, List<string> errMsg)
        {
            #region
            //判断工程使用了几个端口          
            List<ComDevice> addComDevs = comDevs.FindAll(
                b => b.comModes.Exists(com => com.isChecked));
            // Only entries with at least one checked mode count as used ports. When none are in
            // use, this interface type passes.
            if (addComDevs == null || addComDevs.Count == 0)
            {
                return true;
            }
            // The target's port count is the number of ports on its interface of the same type. It
            // is 0 when the target has no such interface, so any use of that type then fails.
            SyviNia.PLCDeviceInfoFile.Interface _interface = _targetComDevice.elecInterface.Interfaces.FirstOrDefault(b => b.interfaceType == (int)comType);
            int port_Count = _interface == null ? 0 : _interface.ports.Count();
            // Example: 3 used entries and 2 target ports start the loop at index 2, the third
            // entry. The loop returns after that first surplus entry, so only one entry is
            // reported.
            if (addComDevs.Count > port_Count)
            {//越界 提示多余端口模块
                for (int i = port_Count; i < addComDevs.Count; ++i)
                {
                    ComDevice dev = addComDevs[i];
                    Guid guid = dev.guid;
                    // When the entry has no GUID of its own, the GUID of its first checked mode
                    // that has one is used. The entry's comName serves as the name when no object
                    // can be read.
                    if (guid == Guid.Empty)//获取第一个子设备的
                    {
                        var checkedModes = dev.comModes.FindAll(mode => mode.isChecked && mode.guid != Guid.Empty);
                        if (checkedModes != null && checkedModes.Count > 0)
                        {
                            guid = checkedModes[0].guid;
                        }
                    }
                    var metaObject = guid == Guid.Empty ? null : SystemInstances.ObjectMgr.GetObjectToRead(handle, guid);

                    string reason = _targetComDevice.name + Res.DeviceNotSupported + (metaObject == null ? dev.comName : metaObject.Name);
                    string advice = Res.PleaseDelete;
                    string errMess = reason + "," + advice;
                    // Added to the caller's list, which CheckUpdateDevice reads after both checks
                    // have run.
                    errMsg.Add(errMess);
                    return false;
                }
                return false;
            }
            #endregion
            return true;
        }
        #endregion
    }


    /// <summary>
    /// Same GUID that _configCompilecategiry is created from; supplies the title text and icon for
    /// that category's output.
    /// </summary>
    [TypeGuid("{2B538967-F477-4CF4-87FE-CB00009D3CF4}")]
    class Catgory : IMessageCategory
    {
        public string Text => Res.ConfigureDeviceInformationOutput;

        public Icon Icon { get { return Resources.EtherCAT1; } }

    }
    /// <summary>
    /// 编译信息
    /// </summary> 
    class ConfigCompileMessage : IMessage
    {
        private ConfiguationCompileInformation _information;
        /// <summary>
        /// Wraps one ConfiguationCompileInformation, and every property either reads from it or
        /// returns a constant.
        /// </summary>
        public ConfigCompileMessage(ConfiguationCompileInformation information)
        {
            this._information = information;
        }
        /// <summary>
        /// 项目句柄
        /// </summary>
        public int ProjectHandle
        {
            // Fixed at -1 rather than a real project handle.
            get { return -1; }
        }

        public Guid ObjectGuid
        {
            // Guid.Empty for every message posted by ComplieCheck.
            get { return _information.objectGuid; }
        }

        /// <summary>
        /// 报错的位置，插槽号
        /// </summary>
        public long Position
        {
            get
            {
                // The slot number is 0 for every message built in this file, because the
                // constructor they use does not set it.
                return _information.nSlotNo;
            }
        }
        /// <summary>
        /// 插槽位置，为了点击错误信息定位报错的节点
        /// </summary>
        public short PositionOffset
        {
            get
            {
                return 0;
            }
        }
        /// <summary>
        /// 长度
        /// </summary>
        public short Length
        {
            get
            {
                // A constant length of 5 is reported for every message.
                return 5;
            }
        }
        /// <summary>
        /// 文本错误信息
        /// </summary>
        public string Text
        {
            get
            {
                return _information.sMsg;
            }
        }
        /// <summary>
        /// 错误等级
        /// </summary>
        public Severity Severity
        {
            get
            {
                return _information._errLevel;
            }
        }
    }
    /// <summary>
    /// Carries the data for one compile message. The three-argument constructor sets only the text,
    /// severity and object GUID, and leaves rack, slot, port and message id at their defaults.
    /// </summary>
    class ConfiguationCompileInformation
    {
        public bool bHwConfigInfo;
        public int nRackNo;
        public int nSlotNo;
        public string sMsg;
        public Severity _errLevel;
        public int _relevantPortNo;
        public int nMsgId;
        public Guid objectGuid;
        public ConfiguationCompileInformation()
        {

        }
        public ConfiguationCompileInformation(string mes, Severity severity, Guid objectguid)
        {
            sMsg = mes;
            _errLevel = severity;
            this.objectGuid = objectguid;
        }
    }
}
