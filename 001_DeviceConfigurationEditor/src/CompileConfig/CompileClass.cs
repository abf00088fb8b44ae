/*
 * Checks the ports configured for one bus against what the current PLC's device description
 * supports, and posts an error for each port that cannot be kept. A caller sets BusInterfaceType
 * and ports, then calls ExecuteBatch. ExecuteBatch looks up the device interface entry for that
 * bus, works out how many master ports it allows, and reports every master port past that count.
 * Messages go through AddCompileInfo into two message categories. Subclasses add bus-specific
 * checks after the base pass or, as ModbusCompile does, replace it.
 */
using _3S.CoDeSys.Core.Messages;
using DeviceConfigurationEditor.HardworkConfigObject;
using DeviceConfigurationEditor.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using static _3S.CoDeSys.Core.SystemInstances;
using _3S.CoDeSys.Core.Components;
using SyviNia.PLCDeviceInfoFile;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core;
using DeviceConfigurationEditor.Service;
using SyviNia;
using DeviceConfigurationEditor.AccessObject;

namespace DeviceConfigurationEditor.CompileConfig
{
    public class CompileClass : ICompileInterfaceType
    {
        /// <summary>
        /// Each message is added to both categories created below, so it is listed under each of
        /// them.
        /// </summary>
        internal void AddCompileInfo(ConfigCompileMessage cci)
        {
            SystemInstances.MessageStorage.AddMessage(_configCompilecategiry, cci);
            SystemInstances.MessageStorage.AddMessage(_codeSysCompileCategiry, cci);
        }
        /// <summary>
        /// Both categories are created per instance through ComponentManager from fixed Guids, and
        /// they are the only targets AddCompileInfo writes to.
        /// </summary>
        protected _3S.CoDeSys.Core.Messages.IMessageCategory _codeSysCompileCategiry = ComponentManager.Singleton.CreateInstance<_3S.CoDeSys.Core.Messages.IMessageCategory>(new Guid("{97f48d64-a2a3-4856-b640-75c046e37ea9}"));
        protected _3S.CoDeSys.Core.Messages.IMessageCategory _configCompilecategiry = ComponentManager.Singleton.CreateInstance<_3S.CoDeSys.Core.Messages.IMessageCategory>(new Guid("{2B538967-F477-4CF4-87FE-CB00009D3CF4}"));

        /// <summary>
        /// Interface entries of the current PLC's device description; ExecuteBatch and the
        /// subclasses search them by their numeric interfaceType.
        /// </summary>
        protected SyviNia.PLCDeviceInfoFile.Interface[] DeviceInfo()
        {
            return DeviceConfigurationEditor.Controller.CommonClass.DeviceManager.ThisPLCDeviceInfo().elecInterface.Interfaces;
        }
        /// <summary>
        /// Scans every object in the primary project and returns, opened for reading, the first one
        /// whose type is NetworkConfigAccess or derives from it and that still exists; returns null
        /// when there is none.
        /// </summary>
        protected NetworkConfigAccess GetNetworkConfigAccessToRead()
        {
            IProject primaryProject = _3S.CoDeSys.Core.SystemInstances.Engine.Projects.PrimaryProject;
            foreach (Guid guid in SystemInstances.ObjectMgr.GetAllObjects(primaryProject.Handle))
            {
                IMetaObjectStub metaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, guid);
                if (typeof(NetworkConfigAccess).IsAssignableFrom(metaObjectStub.ObjectType) && SystemInstances.ObjectMgr.ExistsObject(primaryProject.Handle, guid))
                {
                    return SystemInstances.ObjectMgr.GetObjectToRead(primaryProject.Handle, guid).Object as NetworkConfigAccess;
                }
            }
            return null;
        }

        /// <summary>
        /// Same scan for the LoaclBusAccess object; when it returns null, ExecuteBatch counts no
        /// dynamic COM ports.
        /// </summary>
        protected LoaclBusAccess GetLoaclBusAccessToRead()
        {
            IProject primaryProject = _3S.CoDeSys.Core.SystemInstances.Engine.Projects.PrimaryProject;
            foreach (Guid guid in SystemInstances.ObjectMgr.GetAllObjects(primaryProject.Handle))
            {
                IMetaObjectStub metaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, guid);
                if (typeof(LoaclBusAccess).IsAssignableFrom(metaObjectStub.ObjectType) && SystemInstances.ObjectMgr.ExistsObject(primaryProject.Handle, guid))
                {
                    return SystemInstances.ObjectMgr.GetObjectToRead(primaryProject.Handle, guid).Object as LoaclBusAccess;
                }
            }
            return null;
        }
        /// <summary>
        /// Read anew from the device manager on each access; every error message starts with it.
        /// </summary>
        protected string DeviceName { get { return DeviceConfigurationEditor.Controller.CommonClass.DeviceManager.ThisPLCDeviceInfo().name; } }
        public InterfaceType BusInterfaceType { get; set; }
        public List<CommunicationPort> ports { get; set; }
        /// <summary>
        /// Bus label for messages that name the bus but not a port; an interface type other than
        /// the five listed gives an empty string.
        /// </summary>
        protected string GetPortName(InterfaceType communicationPortType)
        {
            switch (communicationPortType)
            {
                case InterfaceType.IT_COM: return "MODBUS";
                case InterfaceType.IT_CAN: return "CAN";
                case InterfaceType.IT_ETHERNET: return "ModbusTCP";
                case InterfaceType.IT_ETHERCAT: return "EtherCAT";
                case InterfaceType.IT_ETHERNETIP: return "EtherNet/IP";
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Like the one-argument overload, but adds the value of the port at position nPortNo in
        /// brackets, and the COM label becomes "MODBUS Com". For example, position 2 with value "A"
        /// under IT_CAN gives "CAN(A)", while position 0 gets no suffix.
        /// </summary>
        protected string GetPortName(InterfaceType communicationPortType, int nPortNo, List<CommunicationPort> @interface)
        {
            // nPortNo must be a valid index into @interface; callers pass a position found with
            // FindIndex.
            string portValue = @interface[nPortNo].value;

            string suffix = (nPortNo > 0) ? "(" + portValue + ")" : string.Empty;

            switch (communicationPortType)
            {
                case InterfaceType.IT_COM: return "MODBUS Com" + suffix;
                case InterfaceType.IT_CAN: return "CAN" + suffix;
                case InterfaceType.IT_ETHERNET: return "ModbusTCP" + suffix;
                case InterfaceType.IT_ETHERCAT: return "EtherCAT" + suffix;
                case InterfaceType.IT_ETHERNETIP: return "EtherNet/IP" + suffix;
                default:
                    return string.Empty;
            }
        }



        /// <summary>
        /// The allowed number of master ports is the device's non-dynamic ports plus the extras
        /// counted below; master ports past that number, in list order, are reported.
        /// </summary>
        public virtual void ExecuteBatch()
        {
            Interface[] deviceInterface = DeviceInfo();
            // A bus with no matching entry takes the unsupported path below and gets no further
            // checks.
            Interface arrInterface = deviceInterface.FirstOrDefault(b => b.interfaceType == (int)BusInterfaceType);

            #region 新增
            // Unsupported bus: one error per port, master or not. The message names the bus, not
            // the individual port.
            if (arrInterface == null)
            {
                ///添加一个消息提示
                for (int index = 0; index < ports.Count(); index++)
                {
                    string portName = GetPortName(BusInterfaceType);
                    string name = DeviceName + Res.DeviceNotSupported + portName + "," + Res.PleaseDelete;
                    Severity level = Severity.Error;
                    var port = ports[index];
                    var result = new ConfigCompileMessage(new ConfiguationCompileInformation(name, level, port.Guid));
                    AddCompileInfo(result);
                }
            }
            #endregion


            if (arrInterface == null)
            {
                return;
            }

            // Both configuration objects are looked up only once a matching interface entry
            // exists.
            LoaclBusAccess localBusAccess = GetLoaclBusAccessToRead();
            NetworkConfigAccess netWorkAccess = GetNetworkConfigAccessToRead();


            Interface interFacePort = deviceInterface.FirstOrDefault(b => b.interfaceType == (int)BusInterfaceType);
            // Starting allowance is the ports marked noDynamic; for example, 1 fixed port among 3
            // listed gives 1.
            int defaultInterCount = Array.FindAll(arrInterface.ports, (b => { return b.dynamicSymbolEnum == (int)PortDynamicType.noDynamic; })).Length;

            // For COM, a dynamic port adds to the allowance only when the local bus has the
            // matching kind of module configured.
            if (BusInterfaceType == InterfaceType.IT_COM)
            {
                foreach (SyviNia.PLCDeviceInfoFile.Port item in interFacePort.ports)
                {
                    if (localBusAccess == null)
                    {
                        break;
                    }
                    if (item.dynamicSymbolEnum != (int)PortDynamicType.noDynamic)
                    {
                        // A dynamicEwIO port is skipped while EDCfgs has no modules, and a
                        // dynamicBdIO port while BDCfgs has none; any other dynamic kind always
                        // counts.
                        if ((localBusAccess.EDCfgs.moduleCfg.Count == 0 && item.dynamicSymbolEnum == (int)PortDynamicType.dynamicEwIO) || (localBusAccess.BDCfgs.moduleCfg.Count == 0 && item.dynamicSymbolEnum == (int)PortDynamicType.dynamicBdIO))
                        {
                            continue;
                        }

                        // Example: 1 fixed port, plus a dynamicEwIO port with ED modules present
                        // and a dynamicBdIO port with no BD modules, gives an allowance of 2.
                        defaultInterCount = defaultInterCount + 1;
                    }

                }
            }
            else
            {
                // Other buses gain one allowed master port for each network device of this bus
                // type that is marked isMultiNetWorkPort.
                foreach (ComDevice item in netWorkAccess.comDevs)
                {
                    if (BusInterfaceType == item.comType)
                    {
                        if (item.isMultiNetWorkPort)
                        {
                            defaultInterCount = defaultInterCount + 1;
                        }
                    }
                }
            }

            // Only master ports are limited here; the ModbusTCP and EtherNet/IP subclasses limit
            // slave ports.
            if (ports.FindAll(b => { return b.IsMaster == true; }).Count > defaultInterCount)
            {
                // index starts at the allowance, so the first defaultInterCount master ports pass.
                // For example, an allowance of 2 with 4 master ports reports the third and the
                // fourth.
                for (int index = defaultInterCount; index < ports.FindAll(b => { return b.IsMaster == true; }).Count; index++)
                {
                    List<CommunicationPort> portsElect = ports.FindAll(b => { return b.IsMaster == true; });

                    // Position in the full ports list, matched on Guid and value, so the name
                    // carries this port's own value; position 0 gets no suffix.
                    int interfaceIndex = ports.FindIndex(delegate (CommunicationPort b)
                    { return b.Guid.Equals(portsElect[index].Guid) && b.value == portsElect[index].value; });
                    string portName = GetPortName(BusInterfaceType, interfaceIndex, ports);
                    string name = DeviceName + Res.DeviceNotSupported + portName + "," + Res.PleaseDelete;
                    Severity level = Severity.Error;
                    var port = portsElect[index];
                    var result = new ConfigCompileMessage(new ConfiguationCompileInformation(name, level, port.Guid));
                    AddCompileInfo(result);
                }
            }
        }
    }
}
