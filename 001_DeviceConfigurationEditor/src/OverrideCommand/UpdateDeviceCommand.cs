/*
 * Wraps the built-in update-device command so that a requested target device is checked before the
 * original command runs. ExecuteBatch parses the target type, id, version and source GUID from the
 * arguments. It then resolves the target's description and runs StopUpdateDevice, which compares
 * vendor, type and id against the selected or active device. It also runs CanUpdate, a model-based
 * CPU check, before delegating to the original command. After a successful update, it rebuilds the
 * configuration node tree when the target is a listed PLC model, and writes two EtherCAT master
 * parameters when one EtherCAT master id replaces another. Most checks and both follow-up steps
 * are skipped when CommonClass.CompliantV1 is set.
 */
using DeviceConfigurationEditor.Controller;
using DeviceConfigurationEditor.CompileConfig;
using DeviceConfigurationEditor.Override;
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Commands;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.DeviceObject;
using SyviNia;
using SyviNia.PLCDeviceTreeFile;
using SyviNia.PLCDeviceInfoFile;

namespace DeviceConfigurationEditor.OverrideCommand
{

    [TypeGuid("{616D9191-036B-4228-8586-91F8F7B4C3D5}")]
    public class UpdateDeviceCommand : MyCommandCustomize
    {
        #region 变量定义
        /// <summary>
        /// Identifies the built-in command being wrapped; OriginalCommandGuid parses this string on
        /// every read.
        /// </summary>
        private readonly String UPDATE_DEVICE_COMMAND_GUID = "{361c88a2-559e-4893-9fc5-c2fc635dcbc4}";//升级设备GUID
        /// <summary>
        /// Guid.Parse runs when the command object is constructed, so a malformed string here would
        /// make construction throw.
        /// </summary>
        public readonly Guid Device_Structured_View_GUID = Guid.Parse("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}"); //设备结构视图组件GUID

        /// <summary>
        /// In StopUpdateDevice, if both the selected type and the target type are in this list, the
        /// update is allowed even when the two types differ. The vendor check has already run by
        /// then.
        /// </summary>
        private List<int> listFixType = new List<int>() { 4102, 4097 };
        /// <summary>
        /// Once the types match and the selected device has a parent, a target type in this list is
        /// allowed without any id comparison.
        /// </summary>
        private List<int> listType = new List<int>() { 64, 40401, 40410, 40411, 40501, 40510, 40190, 40101, 40180, 101, 102 };
        /// <summary>
        /// StopUpdateDevice tests these values against the target's type. For a listed type, the
        /// selected and target ids must be equal.
        /// </summary>
        public List<int> listId = new List<int>() { 110, 100, 120, 1027 };

        /// <summary>
        /// Parameter ids written by UpdateSoftMotionEtherCATMaster. The values "30" and "TRUE" are
        /// passed as strings to CommonProc.SetDeviceObjectValue.
        /// </summary>
        private readonly int ECTMasterSyncOffsetParamId = 0x30025600;
        private readonly int ECTMasterFrameAtTaskStartParamId = 0x30025400;


        #endregion


        /// <summary>
        /// Gives true only when the target was recognised as such a PLC and a model name was also
        /// resolved. This matches the first test in CanUpdate.
        /// </summary>
        private bool IsPeltaroPLCUpdating(bool PeltaRoPlcIsUpdating, string PeltaRoPlcDevice)
        {


            if (PeltaRoPlcIsUpdating && !String.IsNullOrEmpty(PeltaRoPlcDevice))
                return true;
            return false;
        }


        /// <summary>
        /// Reads indices 0 to 3 directly, so the caller must pass at least four arguments;
        /// ExecuteBatch ensures five. The source GUID comes from index 5 when six or more arguments
        /// exist, otherwise from index 4.
        /// </summary>
        private bool ParseUpdatedDevInfo(String[] arguments,
                            out int nProjHandle,
                            out int nAimDevType,
                            out string sAimDevId,
                            out string sAimVersion,
                            out Guid srcDevGuid)
        {
            // Non-short-circuit | makes every TryParse run, so every out value is assigned. The
            // result is true if any one parse succeeds; for example, "7", "x" gives handle 7 and
            // type 0.
            bool parsed = int.TryParse(arguments[0], out nProjHandle)
                | int.TryParse(arguments[1], out nAimDevType);
            sAimDevId = arguments[2];
            sAimVersion = arguments[3];
            return parsed
                | Guid.TryParse(arguments.Length > 5 ? arguments[5] : arguments[4], out srcDevGuid);

        }


        /// <summary>
        /// The active PLC, the selection and the EtherCAT decision are all read before the original
        /// command runs, so they reflect the project as it was before the update.
        /// </summary>
        public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            // With fewer than five arguments the wrapper cannot parse the target, so the built-in
            // command runs unchanged.
            if (arguments.Length < 5)
            {
                originalCommand.ExecuteBatch(arguments);
                return;
            }

            // Used only to read the active PLC's name; a missing primary project would throw here.
            var nProjHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;


            int nAimDevType = 0;
            int nArgProjHandle = 0;
            string sAimDevId, sVersion;

            Guid srcDevGuid;
            // The first out value is bound to nArgProjHandle, not nProjHandle, so arguments[0] ends
            // up as the project handle later passed to IsUpdateSoftmotionEtherCATMaster and
            // UpdateSoftMotionEtherCATMaster; the nProjHandle read above is used only for reading
            // the active PLC name.
            ParseUpdatedDevInfo(arguments, out nArgProjHandle, out nAimDevType, out sAimDevId, out sVersion, out srcDevGuid);
            string msg = "";
            // The active PLC's GUID is captured before the update runs so the configuration tree
            // can be rebuilt for it afterwards. Without a PLC, StopUpdateDevice reports it below.
            IObject activePlc = CommonClass.DeviceManager.ActivePLCCDevice();
            Guid guid = activePlc == null ? Guid.Empty : activePlc.MetaObject.ObjectGuid;
            // This name is passed to CanUpdate; it is empty when no PLC is active.
            string oldplc = activePlc == null ? string.Empty : ((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(nProjHandle, guid).Object).DeviceInfo.Name;
            // If the repository has no matching description, targetDescription is null.
            // StopUpdateDevice then returns true with an empty message.
            IDeviceIdentification target = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository2>().CreateDeviceIdentification(nAimDevType, sAimDevId, sVersion);
            IDeviceDescription targetDescription = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository2>().GetDevice(target);
            // Empty unless the description's name appears in the PLC data list, and an empty value
            // disables both the CPU check and the tree rebuild.
            string PLCDevModel = GetPLCDevModel(targetDescription);
            // The length test always holds here, because shorter argument arrays returned earlier.
            var PeltaRoPlcIsUpdating = arguments.Length >= 5 && CommonClass.DeviceManager.IsPeltaroPLCDevice(target);// 升级对象为信捷PLC或CPU
            // When CompliantV1 is set, a stop result is ignored and the update goes ahead.
            if (StopUpdateDevice(targetDescription, out msg) && !CommonClass.CompliantV1)
            {
                // For a null description the message is empty, so only a newline is shown.
                SystemInstances.Engine.MessageService.Information(msg + System.Environment.NewLine);
                return;
            }

            // A refusal from CanUpdate ends the command without any message from this method.
            if (!CanUpdate(sAimDevId, PeltaRoPlcIsUpdating, PLCDevModel, oldplc))
            {
                return;
            }

            
            bool updateSoftMotionEtherCATMaster =
                IsUpdateSoftmotionEtherCATMaster(nArgProjHandle, nAimDevType, sAimDevId, srcDevGuid);

            // An exception from the built-in command is shown and ends the command, so the tree
            // rebuild and EtherCAT parameter steps below do not run on a device not updated.
            try
            {
                originalCommand.ExecuteBatch(arguments );
            }
            catch (Exception ex)
            {
                CommonProc.ShowException(ex.Message, ex);
                return;
            }


            // The tree rebuild uses the PLC GUID captured before the update ran.
            if (IsPeltaroPLCUpdating(PeltaRoPlcIsUpdating, PLCDevModel) && !CommonClass.CompliantV1)
            {
                UpDataXINJEPLC(guid);
            }
            if (updateSoftMotionEtherCATMaster && !CommonClass.CompliantV1)
            {
                UpdateSoftMotionEtherCATMaster(nArgProjHandle, srcDevGuid);
            }





            return;
        }

        /// <summary>
        /// Can only veto a recognised PLC target that has a model name; any other target always
        /// passes.
        /// </summary>
        private bool CanUpdate(string sAimId, bool peltaRoPlcIsUpdating, string peltaRoPLCDevModel, string oldplc)
        {
            if (peltaRoPlcIsUpdating && !String.IsNullOrEmpty(peltaRoPLCDevModel))
            {
                if (!CanUpdateCPU(peltaRoPLCDevModel, sAimId, oldplc))
                    return false;
            }

            return true;
        }
        /// <summary>
        /// Looks the model up in both the PLC description data and the device tree data. If either
        /// lookup gives null, the result is false; otherwise CheckAndComplieManange decides.
        /// CompliantV1 bypasses the check entirely.
        /// </summary>
        private bool CanUpdateCPU(string CpuDevModel, string sAimId, string oldplc)
        {
            if (CommonClass.CompliantV1)
                return true;
            PlcDevice newDevice = PLCDeviceDescriptDefine.InstancePLCData[CpuDevModel];
            HardwareDev hardDev = DeviceTreeDescriptDefine.InstancePLCData[CpuDevModel];
            if (newDevice == null || hardDev == null)
            {
                return false;
            }

            return new CheckAndComplieManange(newDevice, hardDev).CheckUpdateDevice();

        }

        /// <summary>
        /// Scans every object in the primary project and returns true at the first device object
        /// whose identification type is RightExModuleMaster. Otherwise it returns false, including
        /// for an empty project.
        /// </summary>
        private bool IsUseExModule()
        {
            var project = SystemInstances.Engine.Projects.PrimaryProject;
            foreach (Guid guid in SystemInstances.ObjectMgr.GetAllObjects(project.Handle))
            {
                IMetaObjectStub metaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, guid);
                if (typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    IDeviceIdentification devIdent = (SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, guid).Object as IDeviceObject).DeviceIdentification;
                    if (devIdent.Type == DeviceManageType.RightExModuleMaster)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Walks all device objects in the primary project and groups master devices by protocol
        /// into port lists. Ports are numbered from 1 in enumeration order, so two EtherCAT masters
        /// become ports 1 and 2, each carrying the object's name as its value.
        /// </summary>
        private ElectricalInterface GetPlcDeviceInfo(ref int left, ref int right, ref int middle)
        {
            // The ref counts are reset first, so a missing expansion master reports 0.
            left = 0;
            right = 0;
            middle = 0;

            ElectricalInterface portInfo = new ElectricalInterface();


            List<Interface> interfaces = new List<Interface>();

            List<Port> ethercats = new List<Port>();
            List<Port> comms = new List<Port>();
            List<Port> cans = new List<Port>();
            List<Port> ethertnetIps = new List<Port>();
            List<Port> modbustcps = new List<Port>();

            var project = SystemInstances.Engine.Projects.PrimaryProject;
            foreach (Guid guid in SystemInstances.ObjectMgr.GetAllObjects(project.Handle))
            {
                IMetaObjectStub metaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, guid);
                if (typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    IDeviceObject deviceObj = SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, guid).Object as IDeviceObject;

                    if (deviceObj.DeviceIdentification.Type == DeviceManageType.EtherCATMaster)
                    {
                        Port idp = new Port();
                        idp.portNum = ethercats.Count + 1;
                        idp.value = metaObjectStub.Name;
                        ethercats.Add(idp);
                    }

                    if (deviceObj.DeviceIdentification.Type == DeviceManageType.ModbusMaster)
                    {
                        Port idp = new Port();
                        idp.portNum = comms.Count + 1;
                        idp.value = metaObjectStub.Name;
                        comms.Add(idp);
                    }

                    if (deviceObj.DeviceIdentification.Type == DeviceManageType.EtherNetIPMaster)
                    {
                        Port idp = new Port();
                        idp.portNum = ethertnetIps.Count + 1;
                        idp.value = metaObjectStub.Name;
                        ethertnetIps.Add(idp);
                    }

                    if (deviceObj.DeviceIdentification.Type == DeviceManageType.ModbusTcpMaster)
                    {
                        Port idp = new Port();
                        idp.portNum = modbustcps.Count + 1;
                        idp.value = metaObjectStub.Name;
                        modbustcps.Add(idp);
                    }

                    // Besides the CANopen master type, one further numeric type is grouped with
                    // the CAN ports.
                    if (deviceObj.DeviceIdentification.Type == DeviceManageType.CANOpenMaster || deviceObj.DeviceIdentification.Type == 40106)
                    {
                        Port idp = new Port();
                        idp.portNum = cans.Count + 1;
                        idp.value = metaObjectStub.Name;
                        cans.Add(idp);

                    }
                    if (deviceObj.DeviceIdentification.Type == DeviceManageType.RightExModuleMaster)
                    {
                        // A master with no children still counts as 1, so an empty master is not
                        // mistaken for an absent one; three children give 3. If several masters
                        // share a type, the last one enumerated sets the value.
                        right = metaObjectStub.SubObjectGuids.Length;
                        if (right == 0)
                            right = 1;
                    }

                    if (deviceObj.DeviceIdentification.Type == DeviceManageType.LeftExModuleMaster)
                    {
                        left = metaObjectStub.SubObjectGuids.Length;
                        if (left == 0)
                            left = 1;
                    }

                    if (deviceObj.DeviceIdentification.Type == DeviceManageType.MiddleExModuleMaster)
                    {
                        middle = metaObjectStub.SubObjectGuids.Length;
                        if (middle == 0)
                            middle = 1;
                    }

                }
            }

            // Only protocols with at least one master produce an Interface. They are added in a
            // fixed order: EtherCAT, COM, Modbus TCP (as IT_ETHERNET), EtherNet/IP, then CAN.
            if (ethercats.Count > 0)
            {
                Interface interFace = new Interface();
                interFace.interfaceType = (int)InterfaceType.IT_ETHERCAT;
                interFace.ports = ethercats.ToArray();
                interfaces.Add(interFace);
            }

            if (comms.Count > 0)
            {
                Interface interFace = new Interface();
                interFace.interfaceType = (int)InterfaceType.IT_COM;
                interFace.ports = comms.ToArray();
                interfaces.Add(interFace);
            }

            if (modbustcps.Count > 0)
            {
                Interface interFace = new Interface();
                interFace.interfaceType = (int)InterfaceType.IT_ETHERNET;
                interFace.ports = modbustcps.ToArray();
                interfaces.Add(interFace);
            }

            if (ethertnetIps.Count > 0)
            {
                Interface interFace = new Interface();
                interFace.interfaceType = (int)InterfaceType.IT_ETHERNETIP;
                interFace.ports = ethertnetIps.ToArray();
                interfaces.Add(interFace);
            }

            if (cans.Count > 0)
            {
                Interface interFace = new Interface();
                interFace.interfaceType = (int)InterfaceType.IT_CAN;
                interFace.ports = cans.ToArray();
                interfaces.Add(interFace);
            }

            portInfo.Interfaces = interfaces.ToArray();


            return portInfo;
        }
        /// <summary>
        /// 检查通信端口
        /// </summary>
        /// <param name="oldplcDevice"></param>
        /// <returns></returns>
        private bool CheckCommunicationPort(ElectricalInterface devTreeFileParser, PlcDevice newdevice, PlcDevice oldplcDevice)
        {
            // For each interface found in the project, finds the first interface of the same type
            // on the new device. The method stops at the first shortfall, so each call reports at
            // most one error.
            foreach (Interface oldinterface in devTreeFileParser.Interfaces)
            {
                Interface newinterface = null;
                foreach (Interface newcpuinterface in newdevice.elecInterface.Interfaces)
                {
                    if (oldinterface.interfaceType == newcpuinterface.interfaceType)
                    {
                        newinterface = newcpuinterface;
                        break;
                    }
                }
                if (newinterface == null)
                {
                    // Reports the port at index 0, for which GetPortName returns just the protocol
                    // label, then returns false. An interface with no ports skips this loop, and
                    // the check moves on.
                    for (int i = 0; i < oldinterface.ports.Length; i++)
                    {
                        string name = GetPortName((InterfaceType)oldinterface.interfaceType, i, oldplcDevice);
                        string errmsg = newdevice.name + DeviceConfigurationEditor.Util.Res.DeviceNotSupported + name + "," + DeviceConfigurationEditor.Util.Res.PleaseDelete;
                        SystemInstances.Engine.MessageService.Error(errmsg);
                        return false;
                    }


                }
                else if (oldinterface.ports.Length > newinterface.ports.Length)
                {
                    // Names the first surplus port. For example, with three project EtherCAT ports
                    // and two on the new device, ports[2].value is reported.
                    for (int i = newinterface.ports.Length; i < oldinterface.ports.Length; i++)
                    {
                        string portname = oldinterface.ports[i].value;
                        string errmsg = newdevice.name + DeviceConfigurationEditor.Util.Res.DeviceNotSupported + portname + "," + DeviceConfigurationEditor.Util.Res.PleaseDelete;
                        SystemInstances.Engine.MessageService.Error(errmsg);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Builds a protocol label and, for an index above 0, appends that port's value in
        /// parentheses; index 1 of a CAN port named X gives "CAN(X)". An index beyond the device's
        /// port array throws, and an unlisted type gives an empty string.
        /// </summary>
        private string GetPortName(InterfaceType communicationPortType, int nPortNo, PlcDevice plcDevice)
        {
            string portName = "";
            Interface plcinterface = plcDevice.elecInterface.Interfaces.FirstOrDefault(b => b.interfaceType == (int)communicationPortType);
            if (plcinterface != null)
            {
                portName = plcinterface.ports[nPortNo].value;
            }
            string portNo = nPortNo > 0 ? "(" + portName + ")" : string.Empty;
            switch (communicationPortType)
            {
                case InterfaceType.IT_COM:
                    return "MODBUS Com" + portNo;
                case InterfaceType.IT_CAN:
                    return "CAN" + portNo;
                case InterfaceType.IT_ETHERNET:
                    return "ModbusTCP" + portNo;
                case InterfaceType.IT_ETHERCAT:
                    return "EtherCAT" + portNo;
                case InterfaceType.IT_ETHERNETIP:
                    return "EtherNet/IP" + portNo;
                default:
                    return string.Empty;
            }
        }


        private bool CurrentProjectContainCommPortData(Port[] ports, int nPortNo)
        {
            if (GetPortInfoByTypeAndNo(ports, nPortNo) != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Linear search that returns the first port with a matching portNum, or null when none
        /// matches. CurrentProjectContainCommPortData reduces this result to a bool.
        /// </summary>
        public Port GetPortInfoByTypeAndNo(Port[] ports, int nPortNo)
        {
            foreach (Port p in ports)
            {
                if (p.portNum == nPortNo)
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// 是否要更新软件METION ETHERCAT Master
        /// </summary>
        /// <param name="nAimDevType"></param>
        /// <param name="sAimDevId"></param>
        /// <param name="srcDevGuid"></param>
        /// <returns></returns>
        private bool IsUpdateSoftmotionEtherCATMaster(int nProjHandle, int nAimDevType, string sAimDevId, Guid srcDevGuid)
        {
            // The target must be exactly this EtherCAT master type and id. The source object read
            // from the given handle must then be an EtherCAT master with the other id shown.
            if (nAimDevType != DeviceManageType.EtherCATMaster || sAimDevId != "0000 1002")
            {
                return false;
            }

            IDeviceObject devSrc = SystemInstances.ObjectMgr.GetObjectToRead(nProjHandle, srcDevGuid).Object as IDeviceObject;
            return devSrc.DeviceIdentification.Type == DeviceManageType.EtherCATMaster
                && devSrc.DeviceIdentification.Id == "0000 0001";
        }
        /// <summary>
        /// 更性Ethercat Sof t MOTION Master 的任务间SYNC偏移 和冻结任务开启时PDI通信
        /// </summary>
        /// <param name="nProjHandle"></param>
        /// <param name="srcDevGuid"></param>
        private void UpdateSoftMotionEtherCATMaster(int nProjHandle,  Guid srcDevGuid)
        {
            // Opens the source device for modification and sets both parameters, passing 1 as the
            // second argument. Exceptions are shown, not rethrown. The finally block writes back
            // any opened object, so if the second set fails, the first change is still saved.
            IMetaObject metaDest = null;
            try
            {
                metaDest = SystemInstances.ObjectMgr.GetObjectToModify(nProjHandle, srcDevGuid);
                IDeviceObject devDest = metaDest.Object as IDeviceObject;
                CommonProc.SetDeviceObjectValue(devDest, 1, ECTMasterSyncOffsetParamId, "30");
                CommonProc.SetDeviceObjectValue(devDest, 1, ECTMasterFrameAtTaskStartParamId, "TRUE");
            }
            catch (Exception ex)
            {

                CommonProc.ShowException(ex.Message, ex);

            }
            finally
            {
                if (metaDest != null)
                {
                    SystemInstances.ObjectMgr.SetObject(metaDest, true, null);
                }
            }
        }


        /// <summary>
        /// Returns null when there is no project, when the selection is not exactly one node, or
        /// when the selected node is not a device object.
        /// </summary>
        public static IDeviceObject GetSelectedDevice()
        {
            if (SystemInstances.Engine.Projects.PrimaryProject == null)
            {
                return null;
            }

            ISVNode[] selnodes = SystemInstances.Engine.Projects.PrimaryProject.SelectedSVNodes;
            if (selnodes == null || selnodes.Length != 1)
            {
                return null;
            }

            IMetaObjectStub stub = selnodes[0].GetMetaObjectStub();
            if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
            {
                return (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object;
            }
            return null;

        }

        /// <summary>
        /// 判断是否可以升级
        /// </summary>
        private bool StopUpdateDevice(IDeviceDescription device, out string strMsg)
        {
            // Returns true to stop the update, with the reason in strMsg. A null description stops
            // the update with no message.
            strMsg = string.Empty;
            if (device == null)
            {
                return true;
            }
            IDeviceObject selDevice = GetSelectedDevice();
            IDeviceObject plcDevice = CommonClass.DeviceManager.ActivePLCCDevice();

            if (selDevice == null && plcDevice == null)
            {
                strMsg = DeviceConfigurationEditor.Util.Res.TheDeviceCannotBeFound;
                return true;
            }

            // When no single device is selected, the active PLC is compared instead.
            if (selDevice == null && plcDevice != null)
            {
                selDevice = plcDevice;
            }
            bool bIsVendor = false;
            // Vendors containing "peltaro" or "talrirel" count as one family and may be swapped
            // with each other; other vendors must match exactly, ignoring case.
            if (selDevice.DeviceInfo.Vendor.ToLower().Contains("peltaro") || selDevice.DeviceInfo.Vendor.ToLower().Contains("talrirel"))
            {
                if (device.DeviceInfo.Vendor.ToLower().Contains("peltaro") || device.DeviceInfo.Vendor.ToLower().Contains("talrirel"))
                {
                    bIsVendor = true;
                }
            }
            else
            {
                if (device.DeviceInfo.Vendor.ToLower() == selDevice.DeviceInfo.Vendor.ToLower())
                {
                    bIsVendor = true;
                }
            }

            if (!bIsVendor)
            {
                strMsg = DeviceConfigurationEditor.Util.Res.TheDeviceManufacturerIsDifferentAndCannotUpdateTheDevice;
                return true;
            }

            // A listed pair of types is allowed here before the type-equality test, so such types
            // may replace each other.
            if (listFixType.Contains(selDevice.DeviceIdentification.Type) && listFixType.Contains(device.DeviceIdentification.Type))
            {
                return false;
            }

            if (selDevice.DeviceIdentification.Type != device.DeviceIdentification.Type)
            {
                strMsg = DeviceConfigurationEditor.Util.Res.TheDeviceTypeIsDifferentAndCannotBeUpdated;
                return true;
            }
            // A device with no parent passes once its type matches, skipping the id rules below.
            if (selDevice.MetaObject.ParentObjectGuid == Guid.Empty)
            {
                return false;
            }
            if (listType.Contains(device.DeviceIdentification.Type))
            {
                return false;
            }
            if (listId.Contains(device.DeviceIdentification.Type))
            {
                if (selDevice.DeviceIdentification.Id == device.DeviceIdentification.Id)
                {
                    return false;
                }
                strMsg = DeviceConfigurationEditor.Util.Res.TheDeviceIDIsDifferentAndCannotBeUpdated;
                return true;
            }
            // For targets whose vendor contains either substring, the selected id and target id
            // must be equal; other vendors fall through and are allowed.
            if (device.DeviceInfo.Vendor.ToLower().Contains("fenbemex") || device.DeviceInfo.Vendor.ToLower().Contains("talrirel"))
            {
                if (selDevice.DeviceIdentification.Id == device.DeviceIdentification.Id)
                {
                    return false;
                }
                strMsg = DeviceConfigurationEditor.Util.Res.TheDeviceIDIsDifferentAndCannotBeUpdated;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Disabled in online mode, whatever the state of the original command.
        /// </summary>
        public override bool GetEnabled(ICommand originalCommand)
        {
            return !DeviceConfigurationEditor.Controller.CommFunClass.IsOnlineMode() && originalCommand.Enabled;
        }
        public override Guid OriginalCommandGuid
        {
            get { return new Guid(UPDATE_DEVICE_COMMAND_GUID); }
        }
        public static IMetaObjectStub GetSelectedStub()
        {
            return GetSelectedStub(false);
        }
        /// <summary>
        /// Climbs from a selected folder to its nearest non-folder ancestor, or to the root node.
        /// With bAll set, the stub is returned as is; otherwise only device or explicit-connector
        /// stubs are returned. For example, a folder under a device yields the device's stub.
        /// </summary>
        public static IMetaObjectStub GetSelectedStub(bool bAll)
        {
            if (SystemInstances.Engine.Projects.PrimaryProject == null)
            {
                return null;
            }

            ISVNode[] selnodes = SystemInstances.Engine.Projects.PrimaryProject.SelectedSVNodes;
            if (selnodes == null || selnodes.Length != 1)
            {
                return null;
            }

            ISVNode selnode = selnodes[0];
            while (selnode.IsFolder && selnode.Parent != null)
            {
                selnode = selnode.Parent;
            }

            IMetaObjectStub stub = selnode.GetMetaObjectStub();
            if (bAll)
            {
                return stub;
            }
            if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType) || typeof(IExplicitConnector).IsAssignableFrom(stub.ObjectType))
            {
                return stub;
            }
            return null;

        }

        /// <summary>
        /// Only the first selected node that holds a device object decides the result; later nodes
        /// are not examined. No project or no selection gives false.
        /// </summary>
        protected bool peltaroCpuSelected()
        {
            IProject iProject = SystemInstances.Engine.Projects.PrimaryProject;
            if (iProject == null)
            {
                return false;
            }
            ISVNode[] selectedNodes = iProject.SelectedSVNodes;
            if (selectedNodes == null)
            {
                return false;
            }
            foreach (ISVNode svNode in selectedNodes)
            {
                IDeviceObject curDev = svNode.GetObjectToRead().Object as IDeviceObject;
                if (curDev != null)
                {

                    return CommonClass.DeviceManager.IsPeltaroPLCDevice(curDev.DeviceIdentification);
                }
            }
            return false;

        }


        /// <summary>
        /// 获取PLC编号，只有Xinje的Xmc的CPU需要
        /// </summary>
        /// <param name="deviceDescription"></param>
        /// <returns></returns>
        private static string GetPLCDevModel(IDeviceDescription deviceDescription)
        {
            // Returns the description's name when it equals, case-sensitively, the name of an
            // entry in the PLC data list. It returns empty for a null description or no match.
            if (deviceDescription == null)
            {
                return string.Empty;
            }

            foreach (PlcDevice dev in PLCDeviceDescriptDefine.InstancePLCData.PlcDevices)
            {
                if (dev.name == deviceDescription.DeviceInfo.Name)
                {
                    return deviceDescription.DeviceInfo.Name;
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// The navigator selection-change handler is removed while all configuration nodes are
        /// recreated and re-synced with the devices, and added back afterwards, so the rebuild does
        /// not trigger selection handling partway through.
        /// </summary>
        public void UpDataXINJEPLC(Guid selectGuid)
        {
            DeviceConfigurationEditor.Controller.ConfigTool.RemoveNavigatorNodeSelectChangeEvent();
            var creater = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<DeviceConfigurationEditor.Event.ConfigurationNodeCreator>();
            creater.CreateConfigurationNode();//所有设备节点
            creater.InitAndSynDevToConfig();
            DeviceConfigurationEditor.Controller.ConfigTool.AddNavigatorNodeSelectChangeEvent();
        }

    }
}
