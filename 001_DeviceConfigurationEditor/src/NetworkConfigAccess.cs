/*
 * Keeps the PLC's per-port communication configuration as a persisted project object whose whole
 * state is the comDevs list of ComDevice entries. Ports are created from the current PLC device
 * info, and each gets its own list of protocol modes built from the device's busField table.
 * CommonRefresh and InitDataRefresh bind a bus node of the device tree to a free matching mode,
 * mark the port's owner and rebuild the node's slave and module list from its children;
 * DelectRefreshBusData releases that binding again. Master ports carry order numbers that
 * FindNextOrderNum assigns and UpdateNetworkConfigAccess compacts, and multi-network ports can be
 * added by port symbol and removed together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.CoDeSys.DeviceObject;
using System.Windows.Forms;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.LanguageModel;

using SyviNia.PLCDeviceInfoFile;
using SyviNia;
using DeviceConfigurationEditor.Util;
using DeviceConfigurationEditor.UI;
using DeviceConfigurationEditor.Controller;
using DeviceConfigurationEditor.HardworkConfigObject;
using _3S.CoDeSys.Core.Components;
using DeviceConfigurationEditor.Controller.Device;

namespace DeviceConfigurationEditor
{
    /// <summary>
    /// Project object type identified by the TypeGuid above; apart from the MetaObject property,
    /// the comDevs list is its only state, and most object interface members below return fixed
    /// values.
    /// </summary>
    [TypeGuid("{48548ED1-7745-46D3-912D-985187B4DEAF}")]
    [StorageVersion("1.0.0.0")]
    public class NetworkConfigAccess : GenericObject2, IDeviceConfigurationObject,INetworkConfig
    {
        /// <summary>
        /// Reports whether guid belongs to any slave device or to any slave's module, searching
        /// every port and every mode. Mode guids and port owner guids are not compared, so a bus
        /// node's own guid returns false unless it is also a slave or module.
        /// </summary>
        public bool ExitGuid(Guid guid)
        {
            foreach (ComDevice dev in comDevs)
            {
                foreach (CommunicateMode slaveType in dev.comModes)
                {
                    foreach (SlaveDevive slaveDev in slaveType.slaveDevices)
                    {
                        // A slave is tested before its modules, and the first hit ends the whole
                        // search.
                        if (slaveDev.guid == guid)
                        {
                            return true;
                        }
                        foreach (ModuleConfig module in slaveDev.moduleConfig)
                        {
                            if (module.guid == guid)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Returns a fixed height for the first multi-network port in list order: 160 for Ethernet
        /// or EtherNet/IP, 110 for EtherCAT. Ports without the multi flag are skipped, and 0 comes
        /// back when no multi-network port exists.
        /// </summary>
        public int GetHeight()
        {
            foreach (ComDevice dev in comDevs)
            {
                if (dev.isMultiNetWorkPort)
                {
                    if (dev.comType == InterfaceType.IT_ETHERNET || dev.comType == InterfaceType.IT_ETHERNETIP)
                    {
                        return 160;
                    }
                    if (dev.comType == InterfaceType.IT_ETHERCAT || dev.comType == InterfaceType.IT_ETHERNETIP)
                    {
                        return 110;
                    }
                }
            }
            return 0;
        }
        /// <summary>
        /// Appends one ComDevice flagged as multi-network for each Ethernet or EtherNet/IP port
        /// whose dynamicSymbolEnum is nonzero. Nothing checks for existing entries, so a second
        /// call adds the same ports again; DeleteMultiNetWorkPort removes every flagged entry. With
        /// no PLC device info it does nothing.
        /// </summary>
        public void AddMultiNETPort()
        {
            PlcDevice plcselect = CommonClass.DeviceManager.ThisPLCDeviceInfo();
            if (plcselect == null)
            {
                return;
            }
            foreach (Interface inter in plcselect.elecInterface.Interfaces)
            {
                foreach (Port port in inter.ports)
                {
                    // Ports with dynamicSymbolEnum 0 are never added here; the interface type then
                    // picks the branch, and both branches build the entry the same way.
                    if (port.dynamicSymbolEnum != 0)
                    {
                        if (inter.interfaceType == (int)InterfaceType.IT_ETHERNET)
                        {
                            // Each port gets its own freshly built mode list, so binding a mode on
                            // one port leaves the same bus type on another port free.
                            List<CommunicateMode> CommunicateModes_Init = GetCommunicateModes((InterfaceType)inter.interfaceType);
                            ComDevice comdev = new ComDevice((InterfaceType)inter.interfaceType, port.value, CommunicateModes_Init, port.portNum);
                            // GetHeight and DeleteMultiNetWorkPort find these entries through this
                            // flag.
                            comdev.isMultiNetWorkPort = true;
                            AddComDevice(comdev);
                        }
                        else if (inter.interfaceType == (int)InterfaceType.IT_ETHERNETIP)
                        {
                            List<CommunicateMode> CommunicateModes_Init = GetCommunicateModes((InterfaceType)inter.interfaceType);
                            ComDevice comdev = new ComDevice((InterfaceType)inter.interfaceType, port.value, CommunicateModes_Init, port.portNum);
                            comdev.isMultiNetWorkPort = true;
                            AddComDevice(comdev);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ADD CAT指定端口
        /// </summary>
        public void AddMultiCATPort()
        {
            // Same as AddMultiNETPort but for EtherCAT interfaces: every EtherCAT port with a
            // nonzero dynamicSymbolEnum is appended as a multi-network port, again without
            // checking for entries already present.
            PlcDevice plcselect = CommonClass.DeviceManager.ThisPLCDeviceInfo();
            if (plcselect == null)
            {
                return;
            }
            foreach (Interface inter in plcselect.elecInterface.Interfaces)
            {
                foreach (Port port in inter.ports)
                {
                    if (port.dynamicSymbolEnum != 0 && inter.interfaceType == (int)InterfaceType.IT_ETHERCAT)
                    {
                        List<CommunicateMode> CommunicateModes_Init = GetCommunicateModes((InterfaceType)inter.interfaceType);
                        ComDevice comdev = new ComDevice((InterfaceType)inter.interfaceType, port.value, CommunicateModes_Init, port.portNum);
                        comdev.isMultiNetWorkPort = true;
                        AddComDevice(comdev);
                    }
                }
            }
        }
        /// <summary>
        /// 指定端口
        /// </summary>
        public void AddMultiNetWorkPort(int dynamicSymbolEnum)
        {
            // Adds every port, of any interface type, whose dynamicSymbolEnum equals the argument;
            // several ports sharing the value are all added. A zero or negative argument returns
            // at once, so ports with dynamicSymbolEnum 0 cannot be picked this way. Example:
            // argument 2 with two ports tagged 2 appends two multi-network entries.
            PlcDevice plcselect = CommonClass.DeviceManager.ThisPLCDeviceInfo();
            if (plcselect == null || dynamicSymbolEnum <= 0)
            {
                return;
            }
            foreach (Interface inter in plcselect.elecInterface.Interfaces)
            {
                foreach (Port port in inter.ports)
                {
                    if (port.dynamicSymbolEnum == dynamicSymbolEnum)
                    {
                        List<CommunicateMode> CommunicateModes_Init = GetCommunicateModes((InterfaceType)inter.interfaceType);
                        ComDevice comdev = new ComDevice((InterfaceType)inter.interfaceType, port.value, CommunicateModes_Init, port.portNum);
                        comdev.isMultiNetWorkPort = true;
                        AddComDevice(comdev);
                    }
                }
            }
        }

        public void DeleteMultiNetWorkPort()
        {
            int count = comDevs.Count;
            // Each pass removes one multi-network port; the loop is bounded by the starting count
            // and stops when none remain. Guids are released before removal; a frame that
            // another port still uses is kept, and only this port's reference is cleared.
            for (int i = 0; i < count; i++)
            {
                // The index is searched again on each pass because RemoveAt shifts the later
                // entries.
                int index = comDevs.FindIndex(x => x.isMultiNetWorkPort);
                if (index == -1)
                {
                    break;
                }
                // The count includes the port itself, so more than one means another entry has the
                // same frameGuid; ports whose frameGuid is already Guid.Empty also count as
                // sharing, which only clears it again.
                if (comDevs.FindAll(x => x.frameGuid == comDevs[index].frameGuid).Count > 1)
                {
                    comDevs[index].frameGuid = Guid.Empty;
                }
                comDevs[index].DeleteAllGuid();
                comDevs.RemoveAt(index);
            }
        }

        /// <summary>
        /// Builds and returns a new, separate NetworkConfigAccess with one ComDevice for every port
        /// of every interface of the current PLC, none flagged as multi-network; the instance it is
        /// called on is left unchanged. UpDataRelationship uses the result as its template. The PLC
        /// device info is used without a null check, so callers must make sure it exists, as
        /// UpDataRelationship does first.
        /// </summary>
        public NetworkConfigAccess InitResource()
        {
            NetworkConfigAccess acces = new NetworkConfigAccess();
            foreach (Interface inter in CommonClass.DeviceManager.ThisPLCDeviceInfo().elecInterface.Interfaces)
            {
                foreach (Port port in inter.ports)
                {
                    // Modes come from the new object's GetCommunicateModes, which reads the same
                    // current PLC info, so each port again receives a list of its own.
                    List<CommunicateMode> CommunicateModes_Init = acces.GetCommunicateModes((InterfaceType)inter.interfaceType);
                    ComDevice comdev = new ComDevice((InterfaceType)inter.interfaceType, port.value, CommunicateModes_Init, port.portNum);
                    acces.AddComDevice(comdev);
                }
            }
            return acces;
        }

        /// <summary>
        /// Renumbers the nonzero port orders to 1..n while keeping their relative order, then
        /// compacts module slot numbers on EtherCAT ports that have an order. Ports with order 0
        /// keep it. Example: orders 0, 4, 2 become 0, 2, 1, because 2 is the lowest nonzero value
        /// and becomes 1, and 4 becomes 2.
        /// </summary>
        public void UpdateNetworkConfigAccess()
        {
            if (comDevs == null) return;

            List<int> orderList = new List<int>();
            comDevs.ForEach(x =>
            {
                if (x.order != 0)
                {
                    orderList.Add(x.order);
                }
            });
            orderList.Sort();
            // Each step gives the port holding the i-th smallest value the number i + 1; with
            // distinct orders that new number is never above the old value and below every later
            // value, so an already renumbered port is not found again.
            for (int i = 0; i < orderList.Count; i++)
            {
                ComDevice dev = comDevs.Find(x => x.order == orderList[i]);
                if (dev != null)
                {
                    dev.order = i + 1;
                }
            }

            //增加CAT模块的Order设置
            foreach (var comDev in comDevs)
            {
                // Only EtherCAT ports with a nonzero order are handled, and only their first mode
                // is read, which is the master mode, the only one the GetCommunicateModes
                // overloads build for EtherCAT.
                if (comDev.comType == InterfaceType.IT_ETHERCAT && comDev.order != 0)
                {
                    foreach (var slave in comDev.comModes[0].slaveDevices)
                    {
                        // Only slaves flagged as EtherCAT module devices have their module slots
                        // renumbered.
                        if (slave.isEtherCatModule)
                        {
                            ModuleSort(slave.moduleConfig);
                        }
                    }
                }
            }
        }

        //对模板id进行排序
        private void ModuleSort(List<ModuleConfig> moduleConfig)
        {
            // Compacts slotNum values to 1..n in ascending order, the same way port orders are
            // compacted. Example: slots 2, 5, 9 become 1, 2, 3; an empty list is left as it is.
            List<int> orderList = new List<int>();
            moduleConfig.ForEach(x =>
            {
                orderList.Add(x.slotNum);
            });
            orderList.Sort();

            for (int i = 0; i < orderList.Count; i++)
            {
                ModuleConfig module = moduleConfig.Find(x => x.slotNum == orderList[i]);
                if (module != null)
                {
                    module.slotNum = i + 1;
                }
            }
        }
        //若CAT下有模块，将索引从0开始设置
        public bool IsZeroSlot()
        {
            // Returns false as soon as an EtherCAT port has a module-capable slave with no modules
            // in its first mode's slave list, and true otherwise, including when there are no
            // EtherCAT ports or no such slaves.
            foreach (ComDevice com in comDevs)
            {
                if (com.comType == InterfaceType.IT_ETHERCAT)
                {
                    foreach (SlaveDevive dev in com.comModes[0].slaveDevices)
                    {
                        if (dev.isEtherCatModule && dev.moduleConfig.Count == 0)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        //若CAT下模块索引不连续，重新进行排列
        public bool IsExistEmptySlot()
        {
            // Returns false when some module-capable slave on an EtherCAT port has slot numbers
            // that CommFunClass.IsContinuous rejects for IO locations, and true when every such
            // slave passes or none exists. Only the first mode of each EtherCAT port is examined.
            foreach (ComDevice com in comDevs)
            {
                if (com.comType == InterfaceType.IT_ETHERCAT)
                {
                    foreach (SlaveDevive dev in com.comModes[0].slaveDevices)
                    {
                        if (dev.isEtherCatModule)
                        {
                            //判断是否连续  是order
                            List<int> orderList = new List<int>();
                            // The slot numbers are collected in list order, without sorting,
                            // before the continuity check.
                            dev.moduleConfig.ForEach(cfg =>
                            {
                                orderList.Add(cfg.slotNum);
                            });

                            if (!CommFunClass.IsContinuous(orderList, ExtendLocationEnum.IO))
                            {
                                return false;
                            }
                        }

                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 遍历ComDevs列表 找到除 0 之外 下一个未被使用的值.
        /// </summary>
        /// <returns></returns>
        private int FindNextOrderNum()
        {
            // Order 0 is left out of the collected numbers, so it is never handed out as a master
            // number.
            List<int> orderList = new List<int>();
            comDevs.ForEach(dev =>
            {
                if (dev.order != 0) orderList.Add(dev.order);
            });
            orderList.Sort();
            // Searches 1..Count for the lowest unused order. Example: with four ports and orders
            // 1, 3, it returns 2.
            for (int i = 1; i <= comDevs.Count; i++)
            {
                if (!orderList.Contains(i))
                {
                    return i;
                }
            }
            // Reached only when every value 1..comDevs.Count is already taken.
            return orderList.Count;
        }

        /// <summary>
        /// Binds the bus node nodeguid to a mode on a port of interfaceType and rebuilds that
        /// mode's slaves from subguids. A first pass looks for a mode already bound to the node; if
        /// none, a second pass claims the first unchecked mode with the same bus type and role,
        /// numbers the port and marks its owner. When neither pass finds a mode, it returns without
        /// changing anything. Ports are tried in comDevs order.
        /// </summary>
        public void CommonRefresh(DeviceBusType deviceBusType, InterfaceType interfaceType, bool isMaster, Guid[] subguids,Guid nodeguid)
        {
            IProject proj = SystemInstances.Engine.Projects.PrimaryProject;
            if (comDevs == null) return;
            List<ComDevice> temList = comDevs.FindAll(b => b.comType == interfaceType);
            ComDevice curComDev = null;
            CommunicateMode comMode = null;
            foreach (ComDevice comdevice in temList)
            {
                if (interfaceType == InterfaceType.IT_COM) //ModbusRtu
                {
                    // A serial node without a parent skips every port, since the parent does not
                    // depend on the port; the second pass then skips them too and the method
                    // returns early.
                    Guid parentID = SystemInstances.ObjectMgr.GetObjectToRead(proj.Handle, nodeguid).ParentObjectGuid;
                    if (parentID == Guid.Empty)
                    {
                        continue;
                    }
                    // The wanted port number comes from the node's own parameter for the two bus
                    // types named below, and from the parent's Modbus COM setting otherwise.
                    int Port = -1;
                    if (deviceBusType == DeviceBusType.DBT_MODBUS_SLAVE_PELTARO || deviceBusType == DeviceBusType.DBT_FREE_PROTOCOL)
                    {
                        //解决从rtu客户端切换到free协议后，无法正确配置COMx端口的问题
                        Port = ParameterHelper.GetParameter(nodeguid, 0, deviceBusType);
                    }
                    else
                    {
                        Port = ParameterHelper.GetModBusComPort(parentID);
                    }

                    // A serial port matches when its comPort plus one equals that number, so a
                    // setting of 1 selects comPort 0, together with bus type, role and the node's
                    // guid.
                    comMode = comdevice.comModes.FirstOrDefault(master => master.bustype == deviceBusType && master.isMaster == isMaster && master.guid == nodeguid && (comdevice.comPort + 1) == Port);
                }
                else
                {
                    // Other interfaces match on bus type, role and the node's guid alone.
                    comMode = comdevice.comModes.FirstOrDefault(master => master.bustype == deviceBusType && master.isMaster == isMaster && master.guid == nodeguid);
                }

                if (comMode != null)
                {
                    curComDev = comdevice;
                    break;
                }
            }
            // No mode holds the node yet, so the second pass looks for a free one.
            if (comMode == null)
            {
                // The empty placeholder is replaced whenever a mode is found; if none is found the
                // method returns before using it.
                ComDevice comDevTemp = new ComDevice();
                foreach (ComDevice comdevice in temList)
                {
                    if (interfaceType == InterfaceType.IT_COM) //ModbusRtu
                    {
                        Guid parentID = SystemInstances.ObjectMgr.GetObjectToRead(proj.Handle, nodeguid).ParentObjectGuid;
                        if (parentID == Guid.Empty)
                        {
                            continue;
                        }
                        int Port = -1;
                        if (deviceBusType == DeviceBusType.DBT_MODBUS_SLAVE_PELTARO || deviceBusType == DeviceBusType.DBT_FREE_PROTOCOL)
                        {
                            //解决从rtu客户端切换到free协议后，无法正确配置COMx端口的问题
                            Port = ParameterHelper.GetParameter(nodeguid, 0, deviceBusType);
                        }
                        else
                        {
                            Port = ParameterHelper.GetModBusComPort(parentID);
                        }
                        // Here isChecked false takes the place of the guid test: only unclaimed
                        // modes qualify, and for serial ports the port number must still match.
                        comMode = comdevice.comModes.FirstOrDefault(master => master.bustype == deviceBusType && master.isMaster == isMaster 
                                                                            && master.isChecked == false && Port == comdevice.comPort+1);

                    }
                    else
                    {
                        comMode = comdevice.comModes.FirstOrDefault(master => master.bustype == deviceBusType && master.isMaster == isMaster && master.isChecked == false);
                    }
                   
                    if (comMode != null)
                    {
                        comDevTemp = comdevice;
                        break;
                    }
                }
                if (comMode == null) return;

                // Slave-only ports keep order 0 so they take no master number, but a slave never
                // clears the number of a master checked on the port; masters get the lowest free
                // number.
                if (!isMaster && !comDevTemp.comModes.Any(master => master.isMaster && master.isChecked))
                {
                    comDevTemp.order = 0;
                }
                else if (isMaster)
                {
                    comDevTemp.order = FindNextOrderNum();
                }
                // For the four interface types listed, except the slave and free bus types listed,
                // the port's owner guid is set to the node's parent guid. InitDataRefresh passes
                // over ports whose owner guid is set, apart from the two Modbus master and slave
                // types, while DelectRefreshBusData and SpecMTcpAndEip clear it again.
                if (interfaceType == InterfaceType.IT_CAN || interfaceType == InterfaceType.IT_COM || interfaceType == InterfaceType.IT_ETHERNETIP || interfaceType == InterfaceType.IT_ETHERNET)
                {
                    if (deviceBusType != DeviceBusType.DBT_MODBUS_TCP_SLAVE_PELTARO && deviceBusType != DeviceBusType.DBT_MODBUS_SLAVE_PELTARO && deviceBusType != DeviceBusType.DBT_FREECAN && deviceBusType != DeviceBusType.DBT_FREECAN && deviceBusType != DeviceBusType.DBT_FREE_PROTOCOL)
                    {
                        comDevTemp.guid = SystemInstances.ObjectMgr.GetObjectToRead(proj.Handle, nodeguid).ParentObjectGuid;
                    }
                }
                // Claiming the mode: the role is written, the node guid is stored and isChecked
                // keeps other nodes from claiming it.
                comMode.isMaster = isMaster;
                comMode.guid = nodeguid;
                comMode.isChecked = true;
            }
            // curComDev is set only by the first pass, so this numbers a master that was already
            // bound to the node but still had order 0.
            if (isMaster && curComDev != null && curComDev.order == 0)
            {
                curComDev.order = FindNextOrderNum();
            }
            // comMode is non-null here, because one of the passes found it or the method returned.
            // The slave list is rebuilt from scratch, so earlier SlaveDevive objects with their
            // isSelect flags and module lists are dropped.
            comMode.slaveDevices.Clear();
            foreach (Guid guid in subguids)
            {
                int modbusRtuType = (int)(DeviceTypes.ModbusRtu);
                int modbusTcpType = (int)(DeviceTypes.ModbusTCP);
                string objectName = "";
                // Each subguid is expected to name a device object; the cast result is
                // dereferenced without a null check.
                var deviceObject = SystemInstances.ObjectMgr.GetObjectToRead(proj.Handle, guid).Object as IDeviceObject;
                // Modbus RTU and Modbus TCP devices with exactly the identification tested here
                // get fixed names; every other device keeps its own DeviceInfo name.
                if (deviceObject.DeviceIdentification.Type == modbusRtuType && deviceObject.DeviceIdentification.Id == "0000 0001" && deviceObject.DeviceIdentification.Version == "3.5.16.0")
                {
                    objectName = "MODBUS";
                }
                else if (deviceObject.DeviceIdentification.Type == modbusTcpType && deviceObject.DeviceIdentification.Id == "0000 0005" && deviceObject.DeviceIdentification.Version == "3.5.16.0")
                {
                    objectName = "MODBUS_TCP";
                }
                else
                {
                    objectName = deviceObject.DeviceInfo.Name;
                }

                // The metadata object is fetched for its child list, which supplies the modules.
                IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToRead(proj.Handle, guid);

                SlaveDevive device = new SlaveDevive(objectName, deviceObject.DeviceIdentification.Type, deviceObject.DeviceIdentification.Id,
                                                                deviceObject.DeviceIdentification.Version,guid, deviceObject.DeviceInfo.Description);
                comMode.slaveDevices.Add(device);
                // Ensures a module list exists even if the constructor leaves it null, so the adds
                // below and the later slot checks can rely on it.
                if (device.moduleConfig == null)
                {
                    device.moduleConfig = new List<ModuleConfig>();
                }
                if (CommonClass.IsEtherCatModuleDevice(deviceObject))
                {
                    device.isEtherCatModule = true;
                }

                // Slot numbers start at 1 and advance only for children whose device type is MDL;
                // children that are not device objects or have another type use no number.
                // Example: children MDL, other device, MDL give slots 1 and 2.
                int slotNum = 1;
                foreach (Guid subguid in meta.SubObjectGuids)
                {  
                    IMetaObjectStub oStub = SystemInstances.ObjectMgr.GetMetaObjectStub(proj.Handle, subguid);
                    if (typeof(IDeviceObject).IsAssignableFrom(oStub.ObjectType))
                    {
                        var DeviceObj = SystemInstances.ObjectMgr.GetObjectToRead(proj.Handle, subguid).Object as IDeviceObject;
                        if (DeviceObj.DeviceIdentification.Type == (int)(DeviceTypes.MDL))
                        {
                            // The module description is passed through
                            // CommFunClass.ChangeDescription before it is stored.
                            string desc = CommFunClass.ChangeDescription(ModuleType.ETHERCAT_MODULE, DeviceObj.DeviceIdentification.Type, DeviceObj.DeviceIdentification.Id, DeviceObj.DeviceInfo.Description);
                            ModuleConfig moduleConfig = new ModuleConfig(slotNum, oStub.Name, oStub.ObjectGuid, DeviceObj.DeviceIdentification.Type, DeviceObj.DeviceIdentification.Id,
                                DeviceObj.DeviceIdentification.Version, desc);
                            device.moduleConfig.Add(moduleConfig);
                            slotNum++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 1.初始化对象数据  2.刷新设备树时序号相同  3.新建对象返回初始化顺序
        /// 找不到通信设备
        /// </summary>
        /// <param name="deviceBusType"></param>
        /// <param name="interfaceType"></param>
        /// <param name="isMaster"></param>
        /// <param name="subguids"></param>
        /// <param name="nodeguid"></param>
        /// <param name="order"></param>
        /// <returns>true：找到网络设备  false：找不到网络设备</returns>
        public bool InitDataRefresh(DeviceBusType deviceBusType, InterfaceType interfaceType, bool isMaster, Guid[] subguids, Guid nodeguid,int order)
        {
            // Same binding as CommonRefresh, but it never looks for a mode already bound to the
            // node, takes the order from the caller instead of FindNextOrderNum, and claims only
            // an unchecked mode whose guid is still empty. It returns true when the node was bound
            // and its slaves rebuilt, and false when comDevs is null or no port offered a free
            // matching mode.
            IProject proj = SystemInstances.Engine.Projects.PrimaryProject;
            if (comDevs == null) return false;
            List<ComDevice> temList = comDevs.FindAll(b => b.comType == interfaceType);
            CommunicateMode comMode = null;
            foreach (ComDevice comdevice in temList)
            {
                if (interfaceType == InterfaceType.IT_COM) //ModbusRtu
                {
                    // Serial ports follow the same parent and port-number rules as in
                    // CommonRefresh.
                    Guid parentID = SystemInstances.ObjectMgr.GetObjectToRead(proj.Handle, nodeguid).ParentObjectGuid;
                    if (parentID == Guid.Empty)
                    {
                        continue;
                    }

                    int Port = -1;
                    if (deviceBusType == DeviceBusType.DBT_MODBUS_SLAVE_PELTARO 
                        || deviceBusType == DeviceBusType.DBT_FREE_PROTOCOL)
                    {
                        //解决从rtu客户端切换到free协议后，无法正确配置COMx端口的问题
                        Port = ParameterHelper.GetParameter(nodeguid, 0, deviceBusType);
                    }
                    else
                    {
                        Port = ParameterHelper.GetModBusComPort(parentID);
                    }

                    comMode = comdevice.comModes.FirstOrDefault(master => master.bustype == deviceBusType && master.isMaster == isMaster && master.isChecked == false 
                                                                          && (comdevice.comPort + 1) == Port);
                }
                else
                {
                    comMode = comdevice.comModes.FirstOrDefault(master => master.bustype == deviceBusType && master.isMaster == isMaster  &&  master.isChecked == false);
                }

                // Computed before this mode is claimed, so it tells whether a checked master
                // already exists on this port.
                bool isExistMaster = comdevice.comModes.Any(master => (master.isMaster == true && master.isChecked == true));
                if (comMode != null 
                    && comMode.guid == Guid.Empty)   //找到第一个有串口类型相同 值为false的comMode 并且没有被代码初始化过
                {
                    if (deviceBusType != DeviceBusType.DBT_MODBUS_SLAVE && deviceBusType != DeviceBusType.DBT_MODBUS_MASTER)//RTU转CAN 会存在CAN主从站都有rtu主站
                    {
                        // Apart from the two Modbus bus types named above, a port that already has
                        // an owner guid is passed over and the search moves on to the next port.
                        if (comdevice.guid != Guid.Empty)
                        {
                            continue;
                        }
                    }
                    // A slave clears the port's order only if no checked master is on the port; a
                    // master gets the caller's order as given, with no check against the orders of
                    // other ports.
                    if (!isMaster && !isExistMaster)
                    {
                        comdevice.order = 0;
                    }
                    else if (isMaster)
                    {
                        comdevice.order = order;
                    }
                    // The condition after the loop relies on this guid to tell a claimed mode from
                    // a skipped one.
                    comMode.guid = nodeguid;
                    comMode.isChecked = true;
                    // Marks the port's owner with the node's parent guid under the same conditions
                    // as in CommonRefresh.
                    if (interfaceType == InterfaceType.IT_CAN || interfaceType == InterfaceType.IT_COM || interfaceType == InterfaceType.IT_ETHERNETIP || interfaceType == InterfaceType.IT_ETHERNET)
                    {
                        if (deviceBusType != DeviceBusType.DBT_MODBUS_TCP_SLAVE_PELTARO && deviceBusType != DeviceBusType.DBT_MODBUS_SLAVE_PELTARO && deviceBusType != DeviceBusType.DBT_FREECAN && deviceBusType != DeviceBusType.DBT_FREECAN && deviceBusType != DeviceBusType.DBT_FREE_PROTOCOL)
                        {
                            comdevice.guid = SystemInstances.ObjectMgr.GetObjectToRead(proj.Handle, nodeguid).ParentObjectGuid;
                        }
                    }
                    // The first port actually claimed ends the search.
                    break;
                }
            }

            // False tells the caller no free matching mode exists for this node, also when the
            // last matching mode was skipped without being claimed.
            if (comMode == null || comMode.guid != nodeguid) return false;

            // The slave and module list is rebuilt exactly as in CommonRefresh, with the same
            // object name choice and MDL slot numbering starting at 1.
            comMode.slaveDevices.Clear();
            foreach (Guid guid in subguids)
            {
                int modbusRtuType = (int)(DeviceTypes.ModbusRtu);
                int modbusTcpType = (int)(DeviceTypes.ModbusTCP);
                string objectName = "";
                // As in CommonRefresh, the cast result is used without a null check, so each
                // subguid must name a device object.
                var deviceObject = SystemInstances.ObjectMgr.GetObjectToRead(proj.Handle, guid).Object as IDeviceObject;
                if (deviceObject.DeviceIdentification.Type == modbusRtuType && deviceObject.DeviceIdentification.Id == "0000 0001" && deviceObject.DeviceIdentification.Version == "3.5.16.0")
                {

                    objectName = "MODBUS";
                }
                else if (deviceObject.DeviceIdentification.Type == modbusTcpType && deviceObject.DeviceIdentification.Id == "0000 0005" && deviceObject.DeviceIdentification.Version == "3.5.16.0")
                {
                    objectName = "MODBUS_TCP";
                }
                else
                {
                    objectName = deviceObject.DeviceInfo.Name;
                }
                IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToRead(proj.Handle, guid);

                SlaveDevive device = new SlaveDevive(objectName, deviceObject.DeviceIdentification.Type, deviceObject.DeviceIdentification.Id,
                                                                deviceObject.DeviceIdentification.Version, guid, deviceObject.DeviceInfo.Description);
                comMode.slaveDevices.Add(device);
                if (device.moduleConfig == null)
                {
                    device.moduleConfig = new List<ModuleConfig>();
                }
                if (CommonClass.IsEtherCatModuleDevice(deviceObject))
                {
                    device.isEtherCatModule = true;
                }
                int slotNum = 1;
                foreach (Guid subguid in meta.SubObjectGuids)
                {
                    IMetaObjectStub oStub = SystemInstances.ObjectMgr.GetMetaObjectStub(proj.Handle, subguid);
                    if (typeof(IDeviceObject).IsAssignableFrom(oStub.ObjectType))
                    {
                        var DeviceObj = SystemInstances.ObjectMgr.GetObjectToRead(proj.Handle, subguid).Object as IDeviceObject;
                        if (DeviceObj.DeviceIdentification.Type == (int)DeviceTypes.MDL)
                        {
                            string desc = CommFunClass.ChangeDescription(ModuleType.ETHERCAT_MODULE, DeviceObj.DeviceIdentification.Type, DeviceObj.DeviceIdentification.Id, DeviceObj.DeviceInfo.Description);

                            ModuleConfig moduleConfig = new ModuleConfig(slotNum, oStub.Name, oStub.ObjectGuid, DeviceObj.DeviceIdentification.Type, DeviceObj.DeviceIdentification.Id,
                                DeviceObj.DeviceIdentification.Version, desc);
                            device.moduleConfig.Add(moduleConfig);
                            slotNum++;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 设备树刷新 设备为空时清除总线数据
        /// </summary>
        /// <param name="deviceBusType"></param>
        /// <param name="interfaceType"></param>
        /// <param name="isMaster"></param>
        /// <param name="nodeguid"></param>
        public void DelectRefreshBusData(DeviceBusType deviceBusType, InterfaceType interfaceType, bool isMaster, Guid nodeguid)
        {
            // Releases the mode that binds nodeguid for the given bus type and role, drops its
            // slaves and, when no checked master remains on the port, resets the port's order to
            // 0. It also detaches the port's frame and deletes the frame object once no port of
            // this interface type refers to a frame. If no mode holds the node, only the owner
            // step inside the loop can change anything.
            if (comDevs == null) return;
            List<ComDevice> temList = comDevs.FindAll(b => b.comType == interfaceType);
            CommunicateMode comMode = null;
            ComDevice curComDev = null;
            foreach (ComDevice comdevice in temList)
            {
                comMode = comdevice.comModes.FirstOrDefault(master => master.bustype == deviceBusType && master.isMaster == isMaster && master.guid == nodeguid);
                // Every port visited up to and including the matching one whose owner guid equals
                // nodeguid and which offers this bus type and role has its owner guid cleared;
                // ports after the match are not visited.
                CommunicateMode ownedMode = comdevice.comModes.FirstOrDefault(master => master.bustype == deviceBusType && master.isMaster == isMaster && comdevice.guid == nodeguid);
                if (ownedMode != null)
                {
                    comdevice.guid = Guid.Empty;
                }

                if (comMode != null)
                {
                    curComDev = comdevice;
                    break;
                }
            }
            if (curComDev == null) return;
            // The frame object is deleted only when every port of this interface type has an empty
            // frameGuid after this one is cleared. Example: two CAN ports share frame F; removing
            // the first keeps F because the second still points to it.
            if (curComDev.frameGuid != Guid.Empty)
            {
                Guid frameG = curComDev.frameGuid;
                curComDev.frameGuid = Guid.Empty;
                if (temList.All(b => b.frameGuid == Guid.Empty))
                {
                    CommonClass.DelectObject(frameG);
                }
            }
            // Resetting guid and isChecked lets CommonRefresh or InitDataRefresh claim the mode
            // again.
            comMode.slaveDevices.Clear();
            comMode.isChecked = false;
            comMode.guid = Guid.Empty;
            //1.通信类型主站删除后应该与后续站点的地址序号连续 2.ORDER为0未添加进树
            CommunicateMode curCommunicateMode = curComDev.comModes.FirstOrDefault(b => b.isMaster == true && b.isChecked == true);
            // Other ports keep their numbers here, so a gap can remain until
            // UpdateNetworkConfigAccess compacts the orders.
            if (curCommunicateMode == null)
            {
                curComDev.order = 0;
            }
            return;
        }
        /// <summary>
        /// Clears all selections, then selects slaveDevGuid if it sits in the first mode of the
        /// given bus type on some port of interfaceType; the first port that holds it wins. If no
        /// port holds it, every slave stays unselected.
        /// </summary>
        public void SelectDeviceNode(DeviceBusType deviceBusType, InterfaceType interfaceType,Guid slaveDevGuid)
        {
            CancelAllNodeSelected();
            if (comDevs == null) return;
            List<ComDevice> temList = comDevs.FindAll(b => b.comType == interfaceType);
            CommunicateMode comMode = null;
            foreach (ComDevice comdevice in temList)
            {
                comMode = comdevice.comModes.FirstOrDefault(master => master.bustype == deviceBusType);
                if (comMode != null)
                {
                    SlaveDevive device = comMode.slaveDevices.FirstOrDefault(b => b.guid == slaveDevGuid);
                    if(device != null)
                    {
                        SetNodeSelected(device.guid);
                        break;
                    }
                }
            }   
        }

        /// <summary>
        /// Sets isSelect on every slave in every mode of every port: true where the guid equals g
        /// and false elsewhere, so only slaves with that guid stay selected. An empty guid just
        /// clears everything.
        /// </summary>
        public void SetNodeSelected(Guid g)
        {
            if (g == Guid.Empty)
            {
                CancelAllNodeSelected();
                return;
            }
            foreach (ComDevice comDev in comDevs)
            {
                foreach (CommunicateMode comMode in comDev.comModes)
                {
                    comMode.slaveDevices.ForEach(b => b.isSelect = b.guid == g ? true : false);
                }
            } 
        }

        /// <summary>
        /// Clears isSelect on every slave in every mode of every port.
        /// </summary>
        public void CancelAllNodeSelected()
        {
            foreach (ComDevice comDev in comDevs)
            {
                foreach (CommunicateMode comMode in comDev.comModes)
                { 
                    comMode.slaveDevices.ForEach(b => b.isSelect = false);
                }
            }
        }

        /// <summary>
        /// Clears the owner guid of the first Ethernet port owned by nodeguid that offers a Modbus
        /// TCP master mode; only if none is found does it do the same for EtherNet/IP ports with an
        /// EtherNet/IP master mode. At most one port is changed, and the mode itself need not be
        /// checked or bound.
        /// </summary>
        public void SpecMTcpAndEip(Guid nodeguid)
        {
            if (comDevs == null) return;
            List<ComDevice> commTCPList = comDevs.FindAll(b => b.comType == InterfaceType.IT_ETHERNET);
            List<ComDevice> commEIPList = comDevs.FindAll(b => b.comType == InterfaceType.IT_ETHERNETIP);
            foreach (ComDevice temp in commTCPList)
            {
                // The guid test is on the port, not the mode, so the lambda only asks whether this
                // owned port has such a master mode at all.
                if (temp.comModes.FirstOrDefault(master => master.bustype == DeviceBusType.DBT_MODBUS_TCP_MASTER && master.isMaster == true && temp.guid == nodeguid) != null)
                {
                    temp.guid = Guid.Empty;
                    return;
                }
            }
            foreach (ComDevice temp in commEIPList)
            {
                if (temp.comModes.FirstOrDefault(master => master.bustype == DeviceBusType.DBT_ETHERNETIP_MASTER && master.isMaster == true && temp.guid == nodeguid) != null)
                {
                    temp.guid = Guid.Empty;
                    return;
                }
            }
        }
        /// <summary>
        /// Re-initialises comDevs from the current PLC info, with the local bus object as extra
        /// input when it exists. With no PLC info it returns without change; otherwise CommonClass
        /// does the work, either rebuilding from an emptied list or pruning the existing one.
        /// </summary>
        public void InitResource(int handle, Guid loaclGuid, bool isClear)
        {
            PlcDevice plcselect = CommonClass.DeviceManager.ThisPLCDeviceInfo();
            if (plcselect == null)
            {
                return;
            }
            LoaclBusAccess loaclbus = null;
            if (SystemInstances.ObjectMgr.ExistsObject(handle, loaclGuid))
            {
                // A missing object or one of another type leaves loaclbus null, which is passed on
                // as is.
                loaclbus = SystemInstances.ObjectMgr.GetObjectToRead(handle, loaclGuid).Object as LoaclBusAccess;
            }
            //1.初始化 清空comDevs；2.编译时 将不支持的COM口数据删除，支持的COM口保留
            if (isClear)
            {
                // Clearing first means every existing binding, order and slave list is lost before
                // the rebuild.
                comDevs.Clear();
                CommonClass.InitNetworkConfigAccess(plcselect, this, loaclbus);
            }
            else
            {
                CommonClass.ClearNoSupportedComm(plcselect, this, loaclbus);
            }
        }

        /// <summary>
        /// comDevs can be null at this point, as several methods here check, so the list is created
        /// on the first add. Duplicates are not checked.
        /// </summary>
        public void AddComDevice(ComDevice dev)
        {
            if (comDevs == null)
            {
                comDevs = new List<ComDevice>();
            }
            comDevs.Add(dev);
        }

        /// <summary>
        /// <para>GetMaxOrder</para>
        /// <para>获取最大的Order的值（编译时设置带有冲突默认值使用）</para>
        /// </summary>
        /// <returns>正整数</returns>
        public int GetMaxOrder()
        {
            // Returns the largest order over all ports, or 0 when the list is empty or every port
            // has order 0.
            int maxOrder = 0;
            comDevs.ForEach(com =>
            {
                if (com.order > maxOrder)
                {
                    maxOrder = com.order;
                }
            });
            return maxOrder;
        }
        /// <summary>
        /// 可刷新的口数量（RTU类型口仅包括非删除可同步的RTU口）
        /// </summary>
        /// <returns>int</returns>
        public int GetEnableCount()
        {
            // Counts the ports for which ComDevice.IsEnable returns true.
            int count = 0;
            comDevs.ForEach(com =>
            {
                if (com.IsEnable())
                {
                    count++;
                }
            });
            return count;
        }

        /// <summary>
        /// 是否有配置数据
        /// </summary>
        /// <returns>bool</returns>
        public bool IsHaveCfgData()
        {
            // True when some enabled port has at least one slave in its first mode; slaves under a
            // port's other modes do not count. Example: an enabled serial port whose slaves sit
            // only under its DBT_MODBUS_SLAVE mode, third in its list, yields false.
            bool result = false;
            comDevs.ForEach(com =>
            {
                if (com.IsEnable() && com.comModes[0].slaveDevices != null && com.comModes[0].slaveDevices.Count > 0)
                {
                    result = true;
                }
            });
            return result;
        }

        /// <summary>
        /// 是否存在节点被选中
        /// </summary>
        /// <returns>bool</returns>
        public bool IsHaveSelected()
        {
            // Same first-mode rule as IsHaveCfgData: true when a selected slave is found in the
            // first mode of some enabled port.
            bool result = false;
            comDevs.ForEach(com =>
            {
                if (com.IsEnable() && com.comModes[0].slaveDevices != null && com.comModes[0].slaveDevices.Count > 0)
                {
                    var sdev = com.comModes[0].slaveDevices.Find(x => x.isSelect);
                    if (sdev != null)
                    {
                        result = true;
                    }
                }
            });
            return result;
        }

        /// <summary>
        /// Refreshes each port's mode list from the current PLC info while keeping existing
        /// bindings. For each template port from InitResource that has a counterpart with the same
        /// comPort and comType, the counterpart gets the fresh mode list, and each fresh mode
        /// copies guid, isChecked and slaves from the old mode of the same bus type. Old modes
        /// without a fresh match are dropped with their bindings, new ones start unbound, and ports
        /// without a counterpart are neither added nor removed.
        /// </summary>
        public void UpDataRelationship()
        {
            // 当PlcDevice为null时不允许刷新操作
            if (CommonClass.DeviceManager.ThisPLCDeviceInfo() == null)
            {
                return;
            }
            NetworkConfigAccess networkConfig = InitResource();
            if (networkConfig == null)
            {
                return;
            }
            foreach (var item in networkConfig.comDevs)
            {
                var comDev = comDevs.FirstOrDefault(dev => dev.comPort == item.comPort && dev.comType == item.comType);
                if (comDev != null)
                {
                    var modes = comDev.comModes;
                    // The role and other fields of each mode now come from the fresh list; only
                    // guid, isChecked and the slave list reference are carried over.
                    comDev.comModes = item.comModes;
                    foreach (var communicate in comDev.comModes)
                    {
                        // If old modes repeat a bus type, the first of them supplies the values.
                        var mode = modes.FirstOrDefault(b => b.bustype == communicate.bustype);
                        if (mode != null)
                        {
                            communicate.guid = mode.guid;
                            communicate.isChecked = mode.isChecked;
                            communicate.slaveDevices = mode.slaveDevices;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 根据口类型返回协议列表
        /// </summary>
        /// <param name="type">串口类型</param>
        /// <returns>null则未发现符合项</returns>
        public List<CommunicateMode> GetCommunicateModes(InterfaceType type)
        {
            // Builds the mode list for one interface type from the PLC's busField table, adding an
            // entry for each bus identity that is present. The fixed order matters: other methods
            // read comModes[0] and take the first match, and the InsertSlotNum values of the other
            // overload follow it. Returns null without PLC info, and an empty list for interface
            // types not handled here.
            PlcDevice plcselect = CommonClass.DeviceManager.ThisPLCDeviceInfo();
            if (plcselect == null)
            {
                return null;
            }
            List<CommunicateMode> comModes = new List<CommunicateMode>();
            if (type == InterfaceType.IT_COM)
            {
                // The fourth constructor argument is true exactly for the master entries; the free
                // protocol and plain CAN bus entries pass false like the slaves.
                if (plcselect.busField["MODBUS"]["master_identify"] != null)
                {
                    CommunicateMode master = new CommunicateMode(Res.MODBUSMasterStation, GetBus(plcselect.busField["MODBUS"]["master_identify"]), false, true, DeviceBusType.DBT_MODBUS_MASTER);
                    comModes.Add(master);
                }

                if (plcselect.busField["MODBUS"]["slave_identify_PELTARO"] != null)
                {
                    CommunicateMode slavePeltaro = new CommunicateMode(Res.MODBUSSlaveStation_PELTARO, GetBus(plcselect.busField["MODBUS"]["slave_identify_PELTARO"]), false, false, DeviceBusType.DBT_MODBUS_SLAVE_PELTARO);
                    comModes.Add(slavePeltaro);
                }

                if (plcselect.busField["MODBUS"]["slave_identify"] != null)
                {
                    CommunicateMode slave = new CommunicateMode(Res.MODBUSSlaveStation, GetBus(plcselect.busField["MODBUS"]["slave_identify"]), false, false, DeviceBusType.DBT_MODBUS_SLAVE);
                    comModes.Add(slave);
                }

                if (plcselect.busField["FREE_PROTOCOL"]["master_identify"] != null)
                {
                    CommunicateMode freeP = new CommunicateMode(Res.FreeAgreement, GetBus(plcselect.busField["FREE_PROTOCOL"]["master_identify"]), false, false, DeviceBusType.DBT_FREE_PROTOCOL);
                    comModes.Add(freeP);
                }
            }
            else if (type == InterfaceType.IT_CAN)
            {
                if (plcselect.busField["CANOPEN"]["master_identify"] != null)
                {
                    CommunicateMode master = new CommunicateMode(Res.CANOpenMaster, GetBus(plcselect.busField["CANOPEN"]["master_identify"]), false, true, DeviceBusType.DBT_CANOPEN);
                    comModes.Add(master);
                }

                if (plcselect.busField["CANOPEN"]["free_identify"] != null)
                {
                    CommunicateMode free = new CommunicateMode(Res.CANBus, GetBus(plcselect.busField["CANOPEN"]["free_identify"]), false, false, DeviceBusType.DBT_FREECAN);
                    comModes.Add(free);
                }
            }
            else if (type == InterfaceType.IT_ETHERNET)
            {
                if (plcselect.busField["MODBUS_TCP"]["master_identify"] != null)
                {
                    CommunicateMode master = new CommunicateMode(Res.ModbusTCPMasterStation, GetBus(plcselect.busField["MODBUS_TCP"]["master_identify"]), false, true, DeviceBusType.DBT_MODBUS_TCP_MASTER);
                    comModes.Add(master);
                }

                if (plcselect.busField["MODBUS_TCP"]["slave_identify"] != null)
                {
                    CommunicateMode slave = new CommunicateMode(Res.ModbusTCPSlave_PELTARO, GetBus(plcselect.busField["MODBUS_TCP"]["slave_identify"]), false, false, DeviceBusType.DBT_MODBUS_TCP_SLAVE_PELTARO);
                    comModes.Add(slave);
                }

                if (plcselect.busField["MODBUS_TCP"]["slave_identify_System"] != null)
                {
                    CommunicateMode slaveSystem = new CommunicateMode(Res.ModbusTCPSlave_Other, GetBus(plcselect.busField["MODBUS_TCP"]["slave_identify_System"]), false, false, DeviceBusType.DBT_MODBUS_TCP_SLAVE_SYS);
                    comModes.Add(slaveSystem);
                }
            }
            else if (type == InterfaceType.IT_ETHERCAT)
            {
                // EtherCAT reads the first BusInfos entry directly rather than a named key.
                if (plcselect.busField["ETHERCAT"].BusInfos[0] != null)
                {
                    //ETHERCAT 设备共用一个id BusInfos[0] 所有其余下标为 = 0
                    CommunicateMode master = new CommunicateMode(Res.EtherCATMasterStation, GetBus(plcselect.busField["ETHERCAT"].BusInfos[0]), false, true, DeviceBusType.DBT_ETHERCAT_MASTER);
                    comModes.Add(master);
                }
            }
            else if (type == InterfaceType.IT_ETHERNETIP)
            {
                if (plcselect.busField["EtherNetIP"]["master_identify"] != null)
                {
                    CommunicateMode master = new CommunicateMode(Res.EthernetIpMasterStation, GetBus(plcselect.busField["EtherNetIP"]["master_identify"]), false, true, DeviceBusType.DBT_ETHERNETIP_MASTER);
                    comModes.Add(master);
                }

                if (plcselect.busField["EtherNetIP"]["slave_identify"] != null)
                {
                    CommunicateMode slave = new CommunicateMode(Res.EthernetIpSlaveStation, GetBus(plcselect.busField["EtherNetIP"]["slave_identify"]), false, false, DeviceBusType.DBT_ETHERNETIP_SLAVE);
                    comModes.Add(slave);
                }
            }
            return comModes;
        }

        /// <summary>
        /// Builds only the mode for busType on the given interface and reports through
        /// InsertSlotNum the position that mode has in the other overload's list when all of that
        /// list's entries are present, e.g. serial: master 0, DBT_MODBUS_SLAVE_PELTARO 1,
        /// DBT_MODBUS_SLAVE 2, free protocol 3. If busType is not available for the interface, the
        /// result is an empty CommunicateMode, not null, and InsertSlotNum keeps its incoming
        /// value. Without PLC info it returns null.
        /// </summary>
        public CommunicateMode GetCommunicateModes(InterfaceType type, DeviceBusType busType, ref int InsertSlotNum)
        {
            PlcDevice plcselect = CommonClass.DeviceManager.ThisPLCDeviceInfo();
            if (plcselect == null)
            {
                return null;
            }
            CommunicateMode comMode = new CommunicateMode();
            if (type == InterfaceType.IT_COM)
            {
                if (plcselect.busField["MODBUS"]["master_identify"] != null && busType == DeviceBusType.DBT_MODBUS_MASTER)
                {
                    comMode = new CommunicateMode(Res.MODBUSMasterStation, GetBus(plcselect.busField["MODBUS"]["master_identify"]), false, true, DeviceBusType.DBT_MODBUS_MASTER);
                    InsertSlotNum = 0;
                }
                if (plcselect.busField["MODBUS"]["slave_identify"] != null && busType == DeviceBusType.DBT_MODBUS_SLAVE)
                {
                    comMode = new CommunicateMode(Res.MODBUSSlaveStation, GetBus(plcselect.busField["MODBUS"]["slave_identify"]), false, false, DeviceBusType.DBT_MODBUS_SLAVE);
                    InsertSlotNum = 2;
                }
                if (plcselect.busField["MODBUS"]["slave_identify_PELTARO"] != null && busType == DeviceBusType.DBT_MODBUS_SLAVE_PELTARO)
                {
                    comMode = new CommunicateMode(Res.MODBUSSlaveStation_PELTARO, GetBus(plcselect.busField["MODBUS"]["slave_identify_PELTARO"]), false, false, DeviceBusType.DBT_MODBUS_SLAVE_PELTARO);
                    InsertSlotNum = 1;
                }
                if (plcselect.busField["FREE_PROTOCOL"]["master_identify"] != null && busType == DeviceBusType.DBT_FREE_PROTOCOL)
                {
                    comMode = new CommunicateMode(Res.FreeAgreement, GetBus(plcselect.busField["FREE_PROTOCOL"]["master_identify"]), false, false, DeviceBusType.DBT_FREE_PROTOCOL);
                    InsertSlotNum = 3;
                }
            }
            else if (type == InterfaceType.IT_CAN)
            {
                if (plcselect.busField["CANOPEN"]["master_identify"] != null && busType == DeviceBusType.DBT_CANOPEN)
                {
                    comMode = new CommunicateMode(Res.CANOpenMaster, GetBus(plcselect.busField["CANOPEN"]["master_identify"]), false, true, DeviceBusType.DBT_CANOPEN);
                    InsertSlotNum = 0;
                }
                if (plcselect.busField["CANOPEN"]["free_identify"] != null && busType == DeviceBusType.DBT_FREECAN)
                {
                    comMode = new CommunicateMode(Res.CANBus, GetBus(plcselect.busField["CANOPEN"]["free_identify"]), false, false, DeviceBusType.DBT_FREECAN);
                    InsertSlotNum = 1;
                }
            }
            else if (type == InterfaceType.IT_ETHERNET)
            {
                if (plcselect.busField["MODBUS_TCP"]["master_identify"] != null && busType == DeviceBusType.DBT_MODBUS_TCP_MASTER)
                {
                    comMode = new CommunicateMode(Res.ModbusTCPMasterStation, GetBus(plcselect.busField["MODBUS_TCP"]["master_identify"]), false, true, DeviceBusType.DBT_MODBUS_TCP_MASTER);
                    InsertSlotNum = 0;
                }
                if (plcselect.busField["MODBUS_TCP"]["slave_identify"] != null && busType == DeviceBusType.DBT_MODBUS_TCP_SLAVE_PELTARO)
                {
                    comMode = new CommunicateMode(Res.ModbusTCPSlave_PELTARO, GetBus(plcselect.busField["MODBUS_TCP"]["slave_identify"]), false, false, DeviceBusType.DBT_MODBUS_TCP_SLAVE_PELTARO);
                    InsertSlotNum = 1;
                }
                if (plcselect.busField["MODBUS_TCP"]["slave_identify_System"] != null && busType == DeviceBusType.DBT_MODBUS_TCP_SLAVE_SYS)
                {
                    comMode = new CommunicateMode(Res.ModbusTCPSlave_Other, GetBus(plcselect.busField["MODBUS_TCP"]["slave_identify_System"]), false, false, DeviceBusType.DBT_MODBUS_TCP_SLAVE_SYS);
                    InsertSlotNum = 2;
                }
            }
            else if (type == InterfaceType.IT_ETHERCAT)
            {
                if (plcselect.busField["ETHERCAT"].BusInfos[0] != null && busType == DeviceBusType.DBT_ETHERCAT_MASTER)
                {
                    //ETHERCAT 设备共用一个id BusInfos[0] 所有其余下标为 = 0
                    comMode = new CommunicateMode(Res.EtherCATMasterStation, GetBus(plcselect.busField["ETHERCAT"].BusInfos[0]), false, true, DeviceBusType.DBT_ETHERCAT_MASTER);
                    InsertSlotNum = 0;
                }
            }
            else if (type == InterfaceType.IT_ETHERNETIP)
            {
                if (plcselect.busField["EtherNetIP"]["master_identify"] != null && busType == DeviceBusType.DBT_ETHERNETIP_MASTER)
                {
                    comMode = new CommunicateMode(Res.EthernetIpMasterStation, GetBus(plcselect.busField["EtherNetIP"]["master_identify"]), false, true, DeviceBusType.DBT_ETHERNETIP_MASTER);
                    InsertSlotNum = 0;
                }

                if (plcselect.busField["EtherNetIP"]["slave_identify"] != null && busType == DeviceBusType.DBT_ETHERNETIP_SLAVE)
                {
                    comMode = new CommunicateMode(Res.EthernetIpSlaveStation, GetBus(plcselect.busField["EtherNetIP"]["slave_identify"]), false, false, DeviceBusType.DBT_ETHERNETIP_SLAVE);
                    InsertSlotNum = 1;
                }
            }
            return comMode;
        }

        /// <summary>
        /// 根据总线信息获取可用协议信息
        /// </summary>
        /// <param name="info">PlcDevice中的BusInfo</param>
        /// <returns>BusInfos对象可用于执行UI控件的接口</returns>
        private BusInfos GetBus(BusInfo info)
        {
            // Copies the BusInfo fields into a new BusInfos; the parent identity, when present, is
            // copied into a new DeviceIdDec, so the mode does not hold the PLC info's parent
            // object itself. A null ParentDevId leaves the result's parent unset.
            BusInfos bus = new BusInfos();
            bus.name = info.name;
            bus.DefaultObjectName = info.DefaultObjectName;
            bus.MasterSlaveType = info.MasterSlaveType;
            bus.DevType = info.DevType;
            bus.DevId = info.DevId;
            bus.Version = info.Version;
            if (info.ParentDevId != null)
            {
                DeviceIdDec devid = new DeviceIdDec();
                devid.DevName = info.ParentDevId.DevName;
                devid.DevType = info.ParentDevId.DevType;
                devid.DevId = info.ParentDevId.DevId;
                devid.Version = info.ParentDevId.Version;
                devid.DefaultObjectName = info.ParentDevId.DefaultObjectName;
                bus.ParentDevId = devid;
            }
            return bus;
        }

        #region 装载公依组件相关接口
        /// <summary>
        /// Holds the object's metadata; nothing in this class reads it.
        /// </summary>
        public IMetaObject MetaObject { get; set; }

        /// <summary>
        /// The object has no embedded objects.
        /// </summary>
        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
        }

        /// <summary>
        /// Any child type is accepted.
        /// </summary>
        public bool AcceptsChildObject(Type childObjectType)
        {
            return true;
        }

        /// <summary>
        /// The object may sit at the root or under a device object, and nowhere else.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            if (parentObject == null || parentObject is IDeviceObject)
                return true;
            return false;
        }
        //有子对象的情况下用
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            // Always reports 0, whatever the parent and children.
            return 0;
        }

        /// <summary>
        /// Renaming is refused.
        /// </summary>
        public bool CanRename
        {
            get { return false; }
        }

        /// <summary>
        /// A name passes when the scanner matches an identifier token of positive length; that
        /// length is not compared with the length of the name.
        /// </summary>
        public bool CheckName(string stName)
        {
            IToken token;
            IScanner scanner = SystemInstances.LanguageModelMgr.CreateScanner(stName, true, true, true, true);
            int length = scanner.Match(TokenType.ID, true, out token);
            if (length <= 0)
                return false;
            return true;
        }

        public void HandleRenamed()
        {

        }
        #endregion

        #region IObject成员
        /// <summary>
        /// Offers no text for positions or searches; both content methods return empty strings.
        /// </summary>
        public string GetPositionText(long nPosition)
        {
            return "";
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return "";
        }

        /// <summary>
        /// Uses the common POU namespace guid, and no unique id generator is supplied.
        /// </summary>
        public Guid Namespace { get { return Common.GUID_POUNAMESPACE; } }
        public IUniqueIdGenerator UniqueIdGenerator { get { return null; } }
        #endregion

        /// <summary>
        /// The persisted state: every port with its modes, bindings, orders, frame and owner guids
        /// and slaves lives in this list.
        /// </summary>
        [DefaultSerialization("comDevs")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        [StorageDefaultValue(null)]
        public List<ComDevice> comDevs = new List<ComDevice>();
    }
}
