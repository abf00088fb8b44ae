/*
 * Runs the device-configuration checks that go with each build. The constructor hooks the language
 * model manager's BeforeCompile and AfterCompile events; if that manager does not exist yet, it
 * waits for SystemInstanceCreated first. BeforeCompile clears earlier messages of the
 * configuration category. AfterCompile runs only for the primary project's active application and
 * only when ActivePlCIsPeltaRoDevice holds. It then checks the EtherCAT axis count, duplicate
 * station numbers and IP addresses, and slot use, and finally runs CheckAndComplieManange. Each
 * problem is wrapped in a ConfigCompileMessage and added to two message categories through
 * AddCompileInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.LanguageModel;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Objects;
using static _3S.CoDeSys.Core.SystemInstances;
using _3S.CoDeSys.Core.Views;
using _3S.CoDeSys.Core.Messages;
using SyviNia;
using SyviNia.PLCDeviceInfoFile;
using DeviceConfigurationEditor.CompileConfig;
using DeviceConfigurationEditor.Controller;
using DeviceConfigurationEditor.Util;

namespace DeviceConfigurationEditor
{
    /// <summary>
    /// 编译配置
    /// </summary>
    [TypeGuid("{3371E78F-B69B-44B7-A719-914AC9791AC8}")]
    [SystemInterface("FenbeMex.XsStudio.DeviceConfigurationEditor.ConfigurationCompileProcess")]
    public class ConfigurationCompileProcess
    {
        /// <summary>
        /// 编译配置
        /// </summary>
        private static _3S.CoDeSys.Core.Messages.IMessageCategory _codeSysCompileCategiry = ComponentManager.Singleton.CreateInstance<IMessageCategory>(new Guid("{97f48d64-a2a3-4856-b640-75c046e37ea9}"));

        /// <summary>
        /// 配置编译
        /// </summary>
        private static _3S.CoDeSys.Core.Messages.IMessageCategory _configCompilecategiry = ComponentManager.Singleton.CreateInstance<IMessageCategory>(new Guid("{2B538967-F477-4CF4-87FE-CB00009D3CF4}"));

        /// <summary>
        /// 构造函数
        /// </summary>
        public ConfigurationCompileProcess()
        {
            // When the language model manager already exists, the compile handlers are attached at
            // once; otherwise attaching is deferred until a later SystemInstanceCreated event
            // finds the manager available.
            if (ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable<ILanguageModelManager>())
            {
                AttachLanagerModelManager();
            }
            else
            {
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated += new EventHandler(OnSystemInstanceCreated);
            }
        }



        /// <summary>
        /// 连接编译系统实例
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnSystemInstanceCreated(object sender, EventArgs e)
        {
            // SystemInstanceCreated fires for every system instance that is created, so the
            // availability test is repeated and the handler stays subscribed until the language
            // model manager is the one present.
            if (ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable<ILanguageModelManager>())
            {
                AttachLanagerModelManager();
                // Removing with a new delegate works because delegates compare equal by target and
                // method. Unsubscribing here keeps later instance creations from attaching the
                // compile handlers a second time.
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated -= new EventHandler(OnSystemInstanceCreated);
            }
        }

        void AttachLanagerModelManager()
        {
            // BeforeCompile clears old configuration messages, so that each build shows the
            // messages added by its own AfterCompile checks.
            LanguageModelMgr.BeforeCompile += new CompileEventHandler(ConfigurationCompile);
            LanguageModelMgr.AfterCompile += new CompileEventHandler(OnAfterCompile);
        }

        /// <summary>
        /// 编译检查PLC配置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnAfterCompile(object sender, CompileEventArgs e)
        {

            IProject prj = Engine.Projects.PrimaryProject;
            // Compile events can come from any application. The checks run only when the compiled
            // application is the active application of the primary project, and are skipped
            // entirely when no project is open.
            if (prj == null || prj.ActiveApplication != e.ApplicationGuid)
            {
                return;
            }

            // The checks do not return results. Each one reports through AddCompileInfo, so a
            // failing check adds messages without stopping the later ones.
            if (CommonClass.DeviceManager.ActivePlCIsPeltaRoDevice())
            {
                CheckEtherCATAxis();//检查EtherCAT轴数量
                CheckIPAndStationID();
                Checkslot();
                // After the checks in this class, CheckAndComplieManange runs its own set of
                // compile checks in the same build.
                CompileConfig.CheckAndComplieManange compilemanage = new DeviceConfigurationEditor.CompileConfig.CheckAndComplieManange();
                compilemanage.ComplieCheck();
            }
        }
        void OnAfterGenerateCode(object sender, CompileEventArgs e)
        {
        }                 

        /// <summary>
        /// 检查EtherCAT轴是否最大支持轴,是否合法
        /// </summary>
        void CheckEtherCATAxis()
        {
                // Without device info for the PLC there is no axis limit to compare against, so
                // this check adds nothing.
                PlcDevice pd = CommonClass.DeviceManager.ThisPLCDeviceInfo();
                if (pd == null)
                {
                    return;
                }

                int axisNum = CommonClass.DeviceManager.GetEtherCatAxisNum();//所有EtherCAT主站总轴数

                // The limit is inclusive: with MaxEtherCatAxis of 32, a total of 32 axes passes
                // and 33 gives one error.
                if (axisNum > pd.MaxEtherCatAxis)
                {
                    // The axis total spans all masters, so the single error is attached to the
                    // first EtherCAT master. Its text is the resource string followed by the
                    // limit, for example the text then "32".
                    Guid objGuid = CommonClass.FristEtherCatMasterDev();
                    ConfigCompileMessage cd = new ConfigCompileMessage(new ConfiguationCompileInformation()
                    {
                        objectGuid = objGuid,
                        _errLevel = Severity.Error,
                        sMsg = Res.EtherCATSupportsMaximumNumberOfAxes + string.Format("{0}", pd.MaxEtherCatAxis)
                    });
                    ConfigurationCompileProcess.AddCompileInfo(cd);//添加编译信息
                }
            
        }
        /// <summary>
        /// 检测是否有空槽位
        /// </summary>
        void Checkslot()
        {
            // Skipped when no PLC device info exists, the same guard as the axis check.
            if (CommonClass.DeviceManager.ThisPLCDeviceInfo() == null)
            {
                return;
            }
            int hanlde = Engine.Projects.PrimaryProject.Handle;
            // Looked up once before the loop; it is Guid.Empty when the project has no EtherCAT
            // access object. The network-configuration messages below are attached to this guid
            // rather than to the network object's own guid.
            Guid guid = EtherCATObjectGuid();
            // Every object of the primary project is scanned. An object is tested against both the
            // local-bus type and the network-configuration type, and the checks of each matching
            // type run on it.
            foreach (Guid guidObject in ObjectMgr.GetAllObjects(hanlde))
            {
                IMetaObjectStub stub = ObjectMgr.GetMetaObjectStub(hanlde, guidObject);
                if (typeof(HardworkConfigObject.LoaclBusAccess).IsAssignableFrom(stub.ObjectType))
                {
                    // A local bus object adds one error, carrying its own guid, whenever its
                    // IsExistEmptySlot returns false.
                    if (!(ObjectMgr.GetObjectToRead(hanlde, guidObject).Object as HardworkConfigObject.LoaclBusAccess).IsExistEmptySlot())
                    {
                        ConfigCompileMessage cd = new ConfigCompileMessage(new ConfiguationCompileInformation()
                        {
                            objectGuid = guidObject,
                            _errLevel = Severity.Error,
                            nSlotNo = 3,
                            sMsg = Res.ExistEmptySlot
                        });
                        ConfigurationCompileProcess.AddCompileInfo(cd);//添加编译信息
                    }
                }
                if (typeof(NetworkConfigAccess).IsAssignableFrom(stub.ObjectType))
                {
                    NetworkConfigAccess net = ObjectMgr.GetObjectToRead(hanlde, guidObject).Object as NetworkConfigAccess;
                    // The network configuration is tested twice, with IsExistEmptySlot and with
                    // IsZeroSlot. Each false result adds its own error, so one object can give two
                    // messages.
                    if (!net.IsExistEmptySlot())
                    {
                        ConfigCompileMessage cd = new ConfigCompileMessage(new ConfiguationCompileInformation()
                        {
                            objectGuid = guid,
                            _errLevel = Severity.Error,
                            nSlotNo = 3,
                            sMsg = Res.ExistEmptySlot
                        });
                        ConfigurationCompileProcess.AddCompileInfo(cd);//添加编译信息
                    }

                    if (!net.IsZeroSlot())
                    {
                        ConfigCompileMessage cd = new ConfigCompileMessage(new ConfiguationCompileInformation()
                        {
                            objectGuid = guid,
                            _errLevel = Severity.Error,
                            nSlotNo = 3,
                            sMsg = Res.ModuleMustBeAttachedAfterTheSlaveModule
                        });
                        ConfigurationCompileProcess.AddCompileInfo(cd);//添加编译信息
                    }
                }
            }
        }

        /// <summary>
        /// 获取EtherCAT对象guid
        /// </summary>
        /// <returns></returns>
        Guid EtherCATObjectGuid()
        {
            IProject prj = Engine.Projects.PrimaryProject;
            // Returns the first object, in GetAllObjects order, whose type is assignable to
            // EtherCatAccess; it returns Guid.Empty when there is none.
            foreach (Guid guid in ObjectMgr.GetAllObjects(prj.Handle))
            {
                IMetaObjectStub stub = ObjectMgr.GetMetaObjectStub(prj.Handle, guid);
                if (typeof(AccessObject.EtherCatAccess).IsAssignableFrom(stub.ObjectType))
                {
                    return guid;
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// 删除配置编译信息
        /// </summary>
        public void RemoveConfigurationMsg()
        {
            IMessageCategory[] categarys = SystemInstances.MessageStorage.Categories;

            IMessageCategory configCategory = null;
            // Only the first category that is a Catgory instance is cleared. When the storage
            // holds no such category, the method returns without clearing anything.
            foreach (IMessageCategory category in categarys)
            {
                if (category is DeviceConfigurationEditor .CompileConfig.Catgory)
                {
                    configCategory = category;
                    break;
                }
                
            }
            if (configCategory == null)
            {
                return;
            }
            SystemInstances.MessageStorage.ClearMessages(configCategory);
        }

        /// <summary>
        /// 检测IP地址，站号是否重复
        /// </summary>
        void CheckIPAndStationID()
        {
            IProject prj = Engine.Projects.PrimaryProject;
                NetworkConfigAccess net = null;

            // Only the first network configuration object found is inspected. When there is none,
            // or its comDevs list is null, no IP or station check takes place.
            foreach (Guid guid in ObjectMgr.GetAllObjects(prj.Handle))
            {
                IMetaObjectStub stub = ObjectMgr.GetMetaObjectStub(prj.Handle, guid);
                if (typeof(DeviceConfigurationEditor.NetworkConfigAccess).IsAssignableFrom(stub.ObjectType))
                {
                    net = ObjectMgr.GetObjectToRead(prj.Handle, guid).Object as DeviceConfigurationEditor.NetworkConfigAccess;
                    break;
                }
            }
            // Each list holds the values already seen for one kind of bus and is cleared when a
            // device of that interface type starts. Duplicates are therefore found within one
            // interface, across all its communication modes, but not between two interfaces.
            List<int> modbusStationid = new List<int>();
            List<string> modbusTcpIP = new List<string>();
            List<string> ethnetIP = new List<string>();
            if (net == null||net .comDevs ==null)
            {
                return;
            }
            foreach (ComDevice dev in net.comDevs)
            {
                if (dev.comType == InterfaceType.IT_COM)
                {
                    modbusStationid.Clear();
                    foreach (CommunicateMode com in dev.comModes)
                    {
                        if (com.bustype == DeviceBusType.DBT_MODBUS_MASTER)
                        {
                            foreach (SlaveDevive s in com.slaveDevices)
                            {
                                // The station number is read from the slave's device object,
                                // fetched from the primary project by the slave's guid.
                                int stationid = DeviceConfigurationEditor.Controller.CommonClass.GetMouBusStationId(ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, s.guid).Object as IDeviceObject);
                                // At the first repeated station number, one error is added for
                                // that slave and break skips the remaining slaves of this mode.
                                // For example, station ids 1, 2, 1, 2 give a single error, on the
                                // third slave.
                                if (modbusStationid.Contains(stationid))
                                {
                                    ConfigCompileMessage cd = new ConfigCompileMessage(new ConfiguationCompileInformation()
                                    {
                                        objectGuid = s.guid,
                                        _errLevel = Severity.Error,
                                        sMsg = "MOUBUS" + Res.DuplicateStationNumber
                                    });
                                    ConfigurationCompileProcess.AddCompileInfo(cd);//添加编译信息
                                    break;
                                }
                                else
                                {
                                    modbusStationid.Add(stationid);
                                }
                            }
                        }
                    }
                }

                if (dev.comType == InterfaceType.IT_ETHERNET)
                {
                    modbusTcpIP.Clear();
                    foreach (CommunicateMode com in dev.comModes)
                    {
                        // Only modes that have the Modbus TCP master bus type and are flagged
                        // isMaster are checked. Slave addresses are read with that same bus type.
                        if (com.bustype == DeviceBusType.DBT_MODBUS_TCP_MASTER && com.isMaster)
                        {
                            foreach (SlaveDevive s in com.slaveDevices)
                            {
                                string dstIp = DeviceConfigurationEditor.Controller.CommonClass.GetDeviceIPAddr(ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, s.guid).Object as IDeviceObject, DeviceBusType.DBT_MODBUS_TCP_MASTER);
                                // The first repeated address adds one error naming that address
                                // and ends the scan of this mode's slaves. For example, addresses
                                // A, B, A give an error on the third slave and nothing more for
                                // the mode.
                                if (modbusTcpIP.Contains(dstIp))
                                {
                                    ConfigCompileMessage cd = new ConfigCompileMessage(new ConfiguationCompileInformation()
                                    {
                                        objectGuid = s.guid,
                                        _errLevel = Severity.Error,
                                        sMsg = "MODBUSTCP IP" + Res.Repeat + dstIp
                                    });
                                    ConfigurationCompileProcess.AddCompileInfo(cd);//添加编译信息
                                    break;
                                }
                                else
                                {
                                    modbusTcpIP.Add(dstIp);
                                }
                            }
                        }
                    }
                } 
                
                if (dev.comType == InterfaceType.IT_ETHERNETIP)
                {
                    ethnetIP.Clear();
                    foreach (CommunicateMode com in dev.comModes)
                    {
                        // EtherNet/IP interfaces follow the same rules: only master modes of the
                        // EtherNet/IP master bus type, with its own list cleared per device, and a
                        // stop after the first repeat.
                        if (com.bustype == DeviceBusType.DBT_ETHERNETIP_MASTER && com.isMaster)
                        {
                            foreach (SlaveDevive s in com.slaveDevices)
                            {
                                string dstIp = DeviceConfigurationEditor.Controller.CommonClass.GetDeviceIPAddr(ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, s.guid).Object as IDeviceObject, DeviceBusType.DBT_ETHERNETIP_MASTER);
                                if (ethnetIP.Contains(dstIp))
                                {
                                    ConfigCompileMessage cd = new ConfigCompileMessage(new ConfiguationCompileInformation()
                                    {
                                        objectGuid = s.guid,
                                        _errLevel = Severity.Error,
                                        sMsg = "EtherNet/IP IP" + Res.Repeat + dstIp
                                    });
                                    ConfigurationCompileProcess.AddCompileInfo(cd);//添加编译信息
                                    break;
                                }
                                else
                                {
                                    ethnetIP.Add(dstIp);
                                }
                            }
                        }
                    }
                } 
            
            }
        }

        /// <summary>
        /// 编译配置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ConfigurationCompile(object sender, CompileEventArgs e)
        {
            //删除旧信息  
            RemoveConfigurationMsg();

        }
        static void AddCompileInfo(ConfigCompileMessage cci)
        {
            // The same message object is added to both categories, so one problem appears as an
            // entry in each of them.
            SystemInstances.MessageStorage.AddMessage(_configCompilecategiry, cci);
            SystemInstances.MessageStorage.AddMessage(_codeSysCompileCategiry, cci);
        }
        /// <summary>
        /// 检测从站设备
        /// </summary>
        /// <param name="proHand">句柄</param>
        /// <param name="interfacetype">通讯类型</param>
        /// <param name="deviceguid">从站的guid</param>
        void CheckSlaveDevice(int proHand, InterfaceType interfacetype, Guid deviceguid)
        {

            // A device guid that no longer exists in the project is passed over without a message.
            if (!_3S.CoDeSys.Core.SystemInstances.ObjectMgr.ExistsObject(proHand, deviceguid))
            {
                return;
            }
            IMetaObjectStub stub = _3S.CoDeSys.Core.SystemInstances.ObjectMgr.GetMetaObjectStub(proHand, deviceguid);
            // portCount is shared by type codes 115, 120 and 94, so children of these types are
            // counted together. Each test runs before the increment: the first two such children
            // are accepted, and every one from the third onward adds an error naming that child.
            int portCount = 0;
            foreach (Guid item in stub.SubObjectGuids)
            {
                IMetaObject meta = _3S.CoDeSys.Core.SystemInstances.ObjectMgr.GetObjectToRead(proHand, item);
                IDeviceObject dev = meta.Object as IDeviceObject;
                if (dev.DeviceIdentification.Type == 115)
                {
                    if (portCount > 1)
                    {
                        AddCompileInfo(new ConfigCompileMessage(new ConfiguationCompileInformation(Res.AbnormalNumberOfCommunicationPortsPleaseDelete + meta.Name,
                            Severity.Error, item)));
                    }
                    portCount = portCount + 1;

                }
                if (dev.DeviceIdentification.Type == 120)
                {
                    if (portCount > 1)
                    {
                        AddCompileInfo(new ConfigCompileMessage(new ConfiguationCompileInformation(Res.AbnormalNumberOfCommunicationPortsPleaseDelete + meta.Name,
                            Severity.Error, item)));
                    }
                    portCount = portCount + 1;

                }

                if (dev.DeviceIdentification.Type == 94)
                {
                    if (portCount > 1)
                    {
                        AddCompileInfo(new ConfigCompileMessage(new ConfiguationCompileInformation(Res.AbnormalNumberOfCommunicationPortsPleaseDelete + meta.Name,
                            Severity.Error, item)));
                    }
                    portCount = portCount + 1;

                }
            }
        }

        /// <summary>
        /// Scans every device object of the primary project and sorts masters and the listed type
        /// codes into one port list per bus. It returns one compile entry for each bus that has at
        /// least one port, in the order EtherCAT, Modbus, Modbus TCP, EtherNet/IP, CANopen. The ref
        /// parameters receive the child counts of the right, left and middle expansion masters, and
        /// a master with no children yields 1.
        /// </summary>
        List<CompileConfig.CompileClass> GetPlcDeviceInfo(ref int left, ref int right, ref int middle)
        {
            List<CompileConfig.CompileClass> complieList = new List<CompileConfig.CompileClass>();

            List<CommunicationPort> listEthcat = new List<CommunicationPort>();
            List<CommunicationPort> listModbus = new List<CommunicationPort>();
            List<CommunicationPort> listModbusTCP = new List<CommunicationPort>();
            List<CommunicationPort> listEtherNetIP = new List<CommunicationPort>();
            List<CommunicationPort> listcanopen = new List<CommunicationPort>();
            IProject prj = Engine.Projects.PrimaryProject;
            foreach (Guid guid in _3S.CoDeSys.Core.SystemInstances.ObjectMgr.GetAllObjects(prj.Handle))
            {
                IMetaObjectStub stub = _3S.CoDeSys.Core.SystemInstances.ObjectMgr.GetMetaObjectStub(prj.Handle, guid);
                if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                {
                    IDeviceObject dev = _3S.CoDeSys.Core.SystemInstances.ObjectMgr.GetObjectToRead(prj.Handle, guid).Object as IDeviceObject;
                    if (dev.DeviceIdentification.Type == DeviceManageType.EtherCATMaster)
                    {
                        CommunicationPort pt = new CommunicationPort();
                        // portNum counts ports per bus from 1 in scan order; for example, the
                        // second EtherCAT master found gets 2.
                        pt.portNum = listEthcat.Count + 1;
                        pt.value = stub.Name;
                        pt.Guid = guid;
                        listEthcat.Add(pt);
                    }

                    // Type code 94 joins the Modbus list as a non-master port beside the Modbus
                    // masters. ParentGuid records the object it sits under.
                    if (dev.DeviceIdentification.Type == DeviceManageType.ModbusMaster || dev.DeviceIdentification.Type == 94)
                    {
                        CommunicationPort pt = new CommunicationPort();
                        pt.portNum = listModbus.Count + 1;
                        pt.value = stub.Name;
                        pt.Guid = guid;
                        pt.ParentGuid = stub.ParentObjectGuid;
                        if (dev.DeviceIdentification.Type == DeviceManageType.ModbusMaster)
                        {
                            pt.IsMaster = true;
                        }
                        else
                        {
                            pt.IsMaster = false;
                        }
                        listModbus.Add(pt);
                    }

                    // Type code 120 joins the EtherNet/IP list in the same way, as a non-master
                    // port with its parent guid.
                    if (dev.DeviceIdentification.Type == DeviceManageType.EtherNetIPMaster || dev.DeviceIdentification.Type == 120)
                    {
                        CommunicationPort pt = new CommunicationPort();
                        pt.portNum = listEtherNetIP.Count + 1;
                        pt.value = stub.Name;
                        pt.Guid = guid;
                        pt.ParentGuid = stub.ParentObjectGuid;
                        if (dev.DeviceIdentification.Type == DeviceManageType.EtherNetIPMaster)
                        {
                            pt.IsMaster = true;
                        }
                        else
                        {
                            pt.IsMaster = false;
                        }
                        listEtherNetIP.Add(pt);
                    }

                    // The Modbus TCP list takes masters, type code 115 and XSMTCPSlaveType
                    // entries. Only the master type is flagged IsMaster.
                    if (dev.DeviceIdentification.Type == DeviceManageType.ModbusTcpMaster || dev.DeviceIdentification.Type == 115 || dev.DeviceIdentification.Type ==DeviceManageType.XSMTCPSlaveType)
                    {
                        CommunicationPort pt = new CommunicationPort();
                        pt.portNum = listModbusTCP.Count + 1;
                        pt.value = stub.Name;
                        pt.Guid = guid;
                        pt.ParentGuid = stub.ParentObjectGuid;
                        if (dev.DeviceIdentification.Type == DeviceManageType.ModbusTcpMaster)
                        {
                            pt.IsMaster = true;
                        }
                        else
                        {
                            pt.IsMaster = false;
                        }
                        listModbusTCP.Add(pt);
                    }


                    // CANopen ports get no ParentGuid, and IsMaster keeps its default of false.
                    if (dev.DeviceIdentification.Type == DeviceManageType.CANOpenMaster)
                    {
                        CommunicationPort pt = new CommunicationPort();
                        pt.portNum = listcanopen.Count + 1;
                        pt.Guid = guid;
                        pt.value = stub.Name;

                        listcanopen.Add(pt);
                    }
                    // When several masters of one expansion kind exist, the last one scanned sets
                    // the count. When none exists, the caller's ref value is left unchanged.
                    if (dev.DeviceIdentification.Type == DeviceManageType.RightExModuleMaster)
                    {
                        // A master with no children counts as 1: for example, 0 children give 1
                        // and 3 children stay 3.
                        right = stub.SubObjectGuids.Length;
                        if (right == 0)
                        {
                            right = 1;
                        }


                    }
                    if (dev.DeviceIdentification.Type == DeviceManageType.LeftExModuleMaster)
                    {
                        left = stub.SubObjectGuids.Length;
                        if (left == 0)
                        {
                            left = 1;
                        }
                    }
                    if (dev.DeviceIdentification.Type == DeviceManageType.MiddleExModuleMaster)
                    {
                        middle = stub.SubObjectGuids.Length;
                        if (middle == 0)
                        {
                            middle = 1;
                        }
                    }

                }
            }

            // Buses with no ports are left out, so a project without any of these masters gets an
            // empty list back.
            if (listEthcat.Count > 0)
            {
                CompileConfig.EtherCATCompile eth = new DeviceConfigurationEditor.CompileConfig.EtherCATCompile();
                eth.BusInterfaceType = InterfaceType.IT_ETHERCAT;
                eth.ports = listEthcat;

                complieList.Add(eth);
            }
            if (listModbus.Count > 0)
            {
                CompileConfig.ModbusCompile eth = new DeviceConfigurationEditor.CompileConfig.ModbusCompile();
                eth.BusInterfaceType = InterfaceType.IT_COM;
                eth.ports = listModbus;
                complieList.Add(eth);
            }
            if (listModbusTCP.Count > 0)
            {
                CompileConfig.ModbusTCPCompile eth = new DeviceConfigurationEditor.CompileConfig.ModbusTCPCompile();
                eth.BusInterfaceType = InterfaceType.IT_ETHERNET;
                eth.ports = listModbusTCP;

                complieList.Add(eth);
            }

            if (listEtherNetIP.Count > 0)
            {
                CompileConfig.EtherNetIPCompile eth = new DeviceConfigurationEditor.CompileConfig.EtherNetIPCompile();
                eth.BusInterfaceType = InterfaceType.IT_ETHERNETIP;
                eth.ports = listEtherNetIP;

                complieList.Add(eth);
            }
            if (listcanopen.Count > 0)
            {
                CompileConfig.CANOpenCompile eth = new DeviceConfigurationEditor.CompileConfig.CANOpenCompile();
                eth.BusInterfaceType = InterfaceType.IT_CAN;
                eth.ports = listcanopen;

                complieList.Add(eth);

            }
            return complieList;

        }

    }

    /// <summary>
    /// 通信端口
    /// </summary>
    public struct CommunicationPort
    {
        /// <summary>
        /// 端口号
        /// </summary>
        public int portNum { get; set; }

        /// <summary>
        /// 端口名称
        /// </summary>
        public string value { get; set; }

        /// <summary>
        /// guid
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// 父guid
        /// </summary>
        public Guid ParentGuid { get; set; }

        /// <summary>
        /// 是否是主站
        /// </summary>
        public bool IsMaster { get; set; }


    }
}
