/*
 * Builds a catalogue tree of fieldbus device descriptions from the host's device repository, and
 * answers questions about the project's top-level PLC device. GetNetWorkDevice sorts each
 * description by device type and hands it to an Init helper. The helper files it under a vendor or
 * sub-type category group node, and the finished tree replaces _netWorkDeviceLst on each call. The
 * PLC queries start from ActivePLCCDevice, which scans the primary project's objects, and compare
 * the result with the PLC description data fetched in the constructor. GetEtherCatAxisNum walks
 * each EtherCAT master's object subtree and counts the enabled devices of two type codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.Core.Objects;

namespace SyviNia
{
	internal class XJDeviceManager : IXJDeviceManager
	{
		#region 常量定义
		/// <summary>
		/// Device type codes compared with DeviceIdentification.Type. Only 65 also needs a matching
		/// connector before it counts as an EtherCAT slave, and 64 marks the masters that
		/// GetEtherCatAxisNum scans.
		/// </summary>
		private const int EtherNetIPSlaveDeviceType = 101;
		private const int EtherCatSlaveDeviceType = 65;
		private const int CanopenDeviceType = 18;
		private const int ModbusSlaveDeviceType = 91;
		private const int ModbusTcpSlaveDeviceType = 89;
		private const int EtherCatMasterDeviceType = 64;
		#endregion
		#region 变量申明
		/// <summary>
		/// Read by HWDeviceInfo and keyed by interface; it starts empty.
		/// </summary>
		private Dictionary<InterfaceType, IXJMgtDeviceInfo> _devicveLst;
		/// <summary>
		/// Holds the last tree built by GetNetWorkDevice, and each call replaces the whole
		/// dictionary.
		/// </summary>
		private Dictionary<InterfaceType, List<IXJMgtDeviceInfo>> _netWorkDeviceLst;
		/// <summary>
		/// Interface name a connector must carry, either as a child connector's Interface or among
		/// its AdditionalInterfaces, for CanAddAsEtherCATSlave to accept a type-65 description.
		/// </summary>
		private readonly string EtherCAT_SLAVE_INTERFACE = "Common.Ethercat";
		private SyviNia.PLCDeviceInfoFile.PLCDeviceDescriptDefine _pLCDeviceDescript;
		private SyviNia.PLCDeviceTreeFile.DeviceTreeDescriptDefine _deviceTreeFile;
		#endregion

		public XJDeviceManager()
		{

			// The PLC description data is fetched once here and read later by IsPeltaroPLCDevice
			// and ThisPLCDeviceInfo.
			_pLCDeviceDescript = SyviNia.PLCDeviceInfoFile.PLCDeviceDescriptDefine.InstancePLCData;
			_devicveLst = new Dictionary<InterfaceType, IXJMgtDeviceInfo>();
			_deviceTreeFile = SyviNia.PLCDeviceTreeFile.DeviceTreeDescriptDefine.InstancePLCData;
			_netWorkDeviceLst = new Dictionary<InterfaceType, List<IXJMgtDeviceInfo>>();
		}



		#region 外部接口
		/// <summary>
		/// Rebuilds the catalogue on every call from the host's device repository: each description
		/// goes by its device type to its interface's list, split into the manufacturer's and the
		/// other vendors' devices except for EtherNet/IP.
		/// </summary>
		public Dictionary<InterfaceType, List<IXJMgtDeviceInfo>> GetNetWorkDevice()
		{
			// Each of the four interfaces gets two group roots: index 0 is the vendor matched by
			// name in the Init helpers, and index 1 is named Others. These roots exist even when
			// nothing is found.
			var roots = new Dictionary<InterfaceType, XJMgtDeviceLibInfo[]>();
			foreach (var type in new[] { InterfaceType.IT_COM, InterfaceType.IT_CAN, InterfaceType.IT_ETHERNET, InterfaceType.IT_ETHERCAT })
				roots[type] = new[] { new XJMgtDeviceLibInfo { IsParent = true, NodeName = "Peltaro" }, new XJMgtDeviceLibInfo { IsParent = true, NodeName = "Others" } };
			// EtherNet/IP devices get no vendor split, so their category groups and leaves sit
			// directly in this flat list.
			var eipNodes = new List<XJMgtDeviceLibInfo>();
			// A missing repository yields an empty scan, so the result then holds only the empty
			// roots and an empty EtherNet/IP list.
			var repository = _3S.CoDeSys.Core.Components.ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository2>();
			foreach (IDeviceDescription desc in repository == null ? new IDeviceDescription[0] : repository.GetAllDevices())
			{
				// Skips descriptions whose info is not IDeviceInfo5 or has no sub-type category
				// list. The helpers cast DeviceInfo to IDeviceInfo5 without checking, and this
				// guard is what lets them.
				if ((desc.DeviceInfo as IDeviceInfo5)?.SubTypeCagegories == null)
					continue;
				int type = desc.DeviceIdentification.Type;
				// The EtherCAT test runs first and also inspects connectors, while the other
				// branches match on the type code alone. Modbus serial and Modbus TCP reuse
				// InitCanDevice and land under IT_COM and IT_ETHERNET.
				if (CanAddAsEtherCATSlave(desc))
					InitEtherCatDevice(ref roots[InterfaceType.IT_ETHERCAT][0], ref roots[InterfaceType.IT_ETHERCAT][1], desc);
				else if (type == CanopenDeviceType)
					InitCanDevice(ref roots[InterfaceType.IT_CAN][0], ref roots[InterfaceType.IT_CAN][1], desc);
				else if (type == ModbusSlaveDeviceType)
					InitCanDevice(ref roots[InterfaceType.IT_COM][0], ref roots[InterfaceType.IT_COM][1], desc);
				else if (type == ModbusTcpSlaveDeviceType)
					InitCanDevice(ref roots[InterfaceType.IT_ETHERNET][0], ref roots[InterfaceType.IT_ETHERNET][1], desc);
				else if (type == EtherNetIPSlaveDeviceType)
					InitEIPDevice(ref eipNodes, desc);
			}
			// Each two-root array becomes a list, so every interface key maps to [vendor root,
			// Others]. IT_ETHERNETIP is added afterwards with the flat list.
			_netWorkDeviceLst = roots.ToDictionary(r => r.Key, r => r.Value.Cast<IXJMgtDeviceInfo>().ToList());
			_netWorkDeviceLst[InterfaceType.IT_ETHERNETIP] = eipNodes.Cast<IXJMgtDeviceInfo>().ToList();
			return _netWorkDeviceLst;
		}

		/// <summary>
		/// Scans the PLC descriptions linearly. A match needs both the type, parsed from the stored
		/// DevType string with Convert.ToInt32, and the Id to equal the identification's.
		/// </summary>
		public bool IsPeltaroPLCDevice(IDeviceIdentification identification)
		{
			foreach (var item in _pLCDeviceDescript.PlcDevices)
			{
				if (Convert.ToInt32(item.DevType) == identification.Type && item.DevId == identification.Id)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Returns null instead of throwing when there is no entry for the interface.
		/// </summary>
		IXJMgtDeviceInfo IXJDeviceManager.HWDeviceInfo(InterfaceType deviceType)
		{
			if (_devicveLst.ContainsKey(deviceType))
				return _devicveLst[deviceType];
			else
				return null;
		}

		/// <summary>
		/// Returns the first object in GetAllObjects order that is a device and has an empty parent
		/// GUID, that is, a root device of the primary project. It returns null when no project is
		/// open, when no such object exists, or when any call throws.
		/// </summary>
		public IDeviceObject ActivePLCCDevice()
		{
            try
            {
                if (SystemInstances.Engine.Projects.PrimaryProject == null)
                    return null;

                var project = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                var allObj = SystemInstances.ObjectMgr.GetAllObjects(project);

                foreach (var item in allObj)
                {
                    var mos = SystemInstances.ObjectMgr.GetMetaObjectStub(project, item);
                    var moj = SystemInstances.ObjectMgr.GetObjectToRead(project, item);
                    if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
                    {
                        if (moj.ParentObjectGuid == Guid.Empty)
                        {
                            return moj.Object as IDeviceObject;
                        }
                    }
                }
                return null;
            }
            catch (Exception)
            {
                return null;
                
            }
		}
		#endregion
		#region 内部使用
		/// <summary>
		/// Appends a new parent node called name under the node that findLastNode reaches from
		/// LibInfo, and returns that node, not the one just added. If LibInfo has no children, the
		/// new node goes directly under LibInfo.
		/// </summary>
		IXJMgtDeviceInfo EtherNetIPlibinfoAdd(XJMgtDeviceLibInfo LibInfo, string name)
		{
			var XJMgt = findLastNode(LibInfo) as XJMgtDeviceLibInfo;
			XJMgtDeviceLibInfo xJMgtDevice = new XJMgtDeviceLibInfo();
			xJMgtDevice.NodeName = name;
			xJMgtDevice.IsParent = true;
			XJMgt.xJMgtDeviceInfoList.Add(xJMgtDevice);
			return XJMgt;
		}

		/// <summary>
		/// Follows the first child at each level until it reaches a node with no children, and a
		/// childless node returns itself. Example: A has children B and C, and B has child D, so
		/// the result is D.
		/// </summary>
		IXJMgtDeviceInfo findLastNode(IXJMgtDeviceInfo node)
		{
			foreach (XJMgtDeviceLibInfo item in node.xJMgtDeviceInfoList)
			{
				return findLastNode(item);
			}
			return node;
		}


		/// <summary>
		/// Other vendors are grouped under otherNode by vendor name. The manufacturer's devices are
		/// grouped under peltaroNode by their last sub-type category, or added straight to
		/// peltaroNode when there are no categories.
		/// </summary>
		void InitEtherCatDevice(ref XJMgtDeviceLibInfo peltaroNode, ref XJMgtDeviceLibInfo otherNode, IDeviceDescription deviceDescription)
		{
			// The vendor test is a case-sensitive substring match, so any vendor string containing
			// the name goes to peltaroNode.
			if (!deviceDescription.DeviceInfo.Vendor.Contains("Peltaro"))
			{
				if (!otherNode.xJMgtDeviceInfoList.Exists(d => d.NodeName == deviceDescription.DeviceInfo.Vendor))
				{
					XJMgtDeviceLibInfo xJMgtDevice = new XJMgtDeviceLibInfo();
					xJMgtDevice.SubTypeCategory = deviceDescription.DeviceInfo.Vendor;
					xJMgtDevice.NodeName = deviceDescription.DeviceInfo.Vendor;
					xJMgtDevice.IsParent = true;
					// The vendor node is new and childless here, so findLastNode returns the node
					// itself and the first device records it as ParentNode. Devices added in the
					// else branch below get no ParentNode.
					var pNode = findLastNode(xJMgtDevice);
					XJMgtDeviceLibInfo node = new XJMgtDeviceLibInfo()
					{
						IsParent = false,
						NodeName = deviceDescription.DeviceInfo.Name,
						DeviceIdentification = deviceDescription.DeviceIdentification,
						DeviceInfo = deviceDescription.DeviceInfo as IDeviceInfo5,
                        ParentNode = pNode
                    };
                    pNode.xJMgtDeviceInfoList.Add(node);
					otherNode.xJMgtDeviceInfoList.Add(xJMgtDevice);
				}
				else
				{

					IXJMgtDeviceInfo xJMgtDevice = otherNode.xJMgtDeviceInfoList.FirstOrDefault(d => d.NodeName == deviceDescription.DeviceInfo.Vendor);
					if (xJMgtDevice != null)
					{
						XJMgtDeviceLibInfo node = new XJMgtDeviceLibInfo()
						{
							IsParent = false,
							NodeName = deviceDescription.DeviceInfo.Name,
							DeviceIdentification = deviceDescription.DeviceIdentification,
							DeviceInfo = deviceDescription.DeviceInfo as IDeviceInfo5
						};
						xJMgtDevice.xJMgtDeviceInfoList.Add(node);
					}
				}
			}
			else if (((IDeviceInfo5)deviceDescription.DeviceInfo).SubTypeCagegories.Count > 0)
			{
				// Groups by the last category. For categories [A, B], idx is 2 and the device
				// lands under group B, which is created on first use.
				var idx = ((IDeviceInfo5)deviceDescription.DeviceInfo).SubTypeCagegories.Count;
				if (!peltaroNode.xJMgtDeviceInfoList.Exists(d => d.NodeName == ((IDeviceInfo5)deviceDescription.DeviceInfo).SubTypeCagegories[idx - 1].SubTypeCategory))
				{
					XJMgtDeviceLibInfo xJMgtDevice = new XJMgtDeviceLibInfo();
					xJMgtDevice.IsParent = true;
					xJMgtDevice.NodeName = ((IDeviceInfo5)deviceDescription.DeviceInfo).SubTypeCagegories[idx - 1].SubTypeCategory;
					XJMgtDeviceLibInfo node = new XJMgtDeviceLibInfo()
					{
						IsParent = false,
						NodeName = deviceDescription.DeviceInfo.Name,
						DeviceIdentification = deviceDescription.DeviceIdentification,
						DeviceInfo = deviceDescription.DeviceInfo as IDeviceInfo5
					};
					xJMgtDevice.xJMgtDeviceInfoList.Add(node);
					peltaroNode.xJMgtDeviceInfoList.Add(xJMgtDevice);
				}
				else
				{
					IXJMgtDeviceInfo xJMgtDevice = peltaroNode.xJMgtDeviceInfoList.FirstOrDefault(d => d.NodeName == ((IDeviceInfo5)deviceDescription.DeviceInfo).SubTypeCagegories[idx-1].SubTypeCategory);
					if (xJMgtDevice != null)
					{
						XJMgtDeviceLibInfo node = new XJMgtDeviceLibInfo()
						{
							IsParent = false,
							NodeName = deviceDescription.DeviceInfo.Name,
							DeviceIdentification = deviceDescription.DeviceIdentification,
							DeviceInfo = deviceDescription.DeviceInfo as IDeviceInfo5
						};
						xJMgtDevice.xJMgtDeviceInfoList.Add(node);
					}
				}
			}
			else
			{
				// With an empty category list, the device sits as a leaf beside the group nodes
				// under peltaroNode.
				XJMgtDeviceLibInfo node = new XJMgtDeviceLibInfo()
				{
					IsParent = false,
					NodeName = deviceDescription.DeviceInfo.Name,
					DeviceIdentification = deviceDescription.DeviceIdentification,
					DeviceInfo = deviceDescription.DeviceInfo as IDeviceInfo5
				};
				peltaroNode.xJMgtDeviceInfoList.Add(node);
			}
		}
		/// <summary>
		/// Uses the same vendor split as InitEtherCatDevice, but groups the home vendor's devices
		/// by their first sub-type category, so categories [A, B] file the device under A. Vendor
		/// groups made here get neither SubTypeCategory nor ParentNode. It is used for CANopen and
		/// both Modbus types.
		/// </summary>
		void InitCanDevice(ref XJMgtDeviceLibInfo peltaroNode, ref XJMgtDeviceLibInfo otherNode, IDeviceDescription deviceDescription)
		{
			if (!deviceDescription.DeviceInfo.Vendor.Contains("Peltaro"))
			{
				if (!otherNode.xJMgtDeviceInfoList.Exists(d => d.NodeName == deviceDescription.DeviceInfo.Vendor))
				{
					XJMgtDeviceLibInfo xJMgtDevice = new XJMgtDeviceLibInfo();
					xJMgtDevice.NodeName = deviceDescription.DeviceInfo.Vendor;
					xJMgtDevice.IsParent = true;
					XJMgtDeviceLibInfo node = new XJMgtDeviceLibInfo()
					{
						IsParent = false,
						NodeName = deviceDescription.DeviceInfo.Name,
						DeviceIdentification = deviceDescription.DeviceIdentification,
						DeviceInfo = deviceDescription.DeviceInfo as IDeviceInfo5
					};
					xJMgtDevice.xJMgtDeviceInfoList.Add(node);
					otherNode.xJMgtDeviceInfoList.Add(xJMgtDevice);
				}
				else
				{
					IXJMgtDeviceInfo xJMgtDevice = otherNode.xJMgtDeviceInfoList.FirstOrDefault(d => d.NodeName == deviceDescription.DeviceInfo.Vendor);
					if (xJMgtDevice != null)
					{
						XJMgtDeviceLibInfo node = new XJMgtDeviceLibInfo()
						{
							IsParent = false,
							NodeName = deviceDescription.DeviceInfo.Name,
							DeviceIdentification = deviceDescription.DeviceIdentification,
							DeviceInfo = deviceDescription.DeviceInfo as IDeviceInfo5
						};
						xJMgtDevice.xJMgtDeviceInfoList.Add(node);
					}
				}
			}
			else if (((IDeviceInfo5)deviceDescription.DeviceInfo).SubTypeCagegories.Count > 0)
			{
				if (!peltaroNode.xJMgtDeviceInfoList.Exists(d => d.NodeName == ((IDeviceInfo5)deviceDescription.DeviceInfo).SubTypeCagegories[0].SubTypeCategory))
				{
					XJMgtDeviceLibInfo xJMgtDevice = new XJMgtDeviceLibInfo();
					xJMgtDevice.NodeName = ((IDeviceInfo5)deviceDescription.DeviceInfo).SubTypeCagegories[0].SubTypeCategory;
					xJMgtDevice.IsParent = true;
					XJMgtDeviceLibInfo node = new XJMgtDeviceLibInfo()
					{
						IsParent = false,
						NodeName = deviceDescription.DeviceInfo.Name,
						DeviceIdentification = deviceDescription.DeviceIdentification,
						DeviceInfo = deviceDescription.DeviceInfo as IDeviceInfo5
					};
					if (xJMgtDevice.xJMgtDeviceInfoList == null)
					{
						xJMgtDevice.xJMgtDeviceInfoList = new List<IXJMgtDeviceInfo>();
					}
					xJMgtDevice.xJMgtDeviceInfoList.Add(node);
						peltaroNode.xJMgtDeviceInfoList.Add(xJMgtDevice);
				}
				else
				{
					IXJMgtDeviceInfo xJMgtDevice = peltaroNode.xJMgtDeviceInfoList.FirstOrDefault(d => d.NodeName == ((IDeviceInfo5)deviceDescription.DeviceInfo).SubTypeCagegories[0].SubTypeCategory);
					if (xJMgtDevice != null)
					{
						XJMgtDeviceLibInfo node = new XJMgtDeviceLibInfo()
						{
							IsParent = false,
							NodeName = deviceDescription.DeviceInfo.Name,
							DeviceIdentification = deviceDescription.DeviceIdentification,
							DeviceInfo = deviceDescription.DeviceInfo as IDeviceInfo5
						};
						if (xJMgtDevice.xJMgtDeviceInfoList == null)
						{
							xJMgtDevice.xJMgtDeviceInfoList = new List<IXJMgtDeviceInfo>();
						}
						xJMgtDevice.xJMgtDeviceInfoList.Add(node);
					}
				}
			}
			else
			{
				XJMgtDeviceLibInfo node = new XJMgtDeviceLibInfo()
				{
					IsParent = false,
					NodeName = deviceDescription.DeviceInfo.Name,
					DeviceIdentification = deviceDescription.DeviceIdentification,
					DeviceInfo = deviceDescription.DeviceInfo as IDeviceInfo5
				};
				peltaroNode.xJMgtDeviceInfoList.Add(node);
			}
		}
		/// <summary>
		/// Groups every EtherNet/IP description by its first sub-type category whatever the vendor,
		/// creating the group on first use. Descriptions with no categories go straight into
		/// eipNodes as leaves.
		/// </summary>
		void InitEIPDevice(ref List<XJMgtDeviceLibInfo> eipNodes, IDeviceDescription deviceDescription)
		{
			if (((IDeviceInfo5)deviceDescription.DeviceInfo).SubTypeCagegories.Count > 0)
			{										
				if (!eipNodes.Exists(d => d.NodeName == ((IDeviceInfo5)deviceDescription.DeviceInfo).SubTypeCagegories[0].SubTypeCategory))
				{
					XJMgtDeviceLibInfo xJMgtDevice = new XJMgtDeviceLibInfo();
					xJMgtDevice.NodeName = ((IDeviceInfo5)deviceDescription.DeviceInfo).SubTypeCagegories[0].SubTypeCategory;
					xJMgtDevice.IsParent = true;
					XJMgtDeviceLibInfo node = new XJMgtDeviceLibInfo()
					{
						IsParent = false,
						NodeName = deviceDescription.DeviceInfo.Name,
						DeviceIdentification = deviceDescription.DeviceIdentification,
						DeviceInfo = deviceDescription.DeviceInfo as IDeviceInfo5
					};
					if (xJMgtDevice.xJMgtDeviceInfoList == null)
					{
						xJMgtDevice.xJMgtDeviceInfoList = new List<IXJMgtDeviceInfo>();
					}
					xJMgtDevice.xJMgtDeviceInfoList.Add(node);
					eipNodes.Add(xJMgtDevice);
				}
				else
				{
					IXJMgtDeviceInfo xJMgtDevice = eipNodes.FirstOrDefault(d => d.NodeName == ((IDeviceInfo5)deviceDescription.DeviceInfo).SubTypeCagegories[0].SubTypeCategory);
					if (xJMgtDevice != null)
					{
						XJMgtDeviceLibInfo node = new XJMgtDeviceLibInfo()
						{
							IsParent = false,
							NodeName = deviceDescription.DeviceInfo.Name,
							DeviceIdentification = deviceDescription.DeviceIdentification,
							DeviceInfo = deviceDescription.DeviceInfo as IDeviceInfo5
						};
						if (xJMgtDevice.xJMgtDeviceInfoList == null)
						{
							xJMgtDevice.xJMgtDeviceInfoList = new List<IXJMgtDeviceInfo>();
						}
						xJMgtDevice.xJMgtDeviceInfoList.Add(node);
					}
				}
			}
			else
			{
				XJMgtDeviceLibInfo node = new XJMgtDeviceLibInfo()
				{
					IsParent = false,
					NodeName = deviceDescription.DeviceInfo.Name,
					DeviceIdentification = deviceDescription.DeviceIdentification,
					DeviceInfo = deviceDescription.DeviceInfo as IDeviceInfo5
				};
				eipNodes.Add(node);
			}
		}
        #endregion

        /// <summary>
        /// True when the top-level device matches the PLC descriptions by either
        /// DeviceIdentification or DeviceIdentificationNoSimulation. It is false when there is no
        /// top-level device.
        /// </summary>
        public bool ActivePlCIsPeltaRoDevice()
        {
            IDeviceObject16 pCAppObject = (IDeviceObject16)ActivePLCCDevice();
            if (pCAppObject != null)
            {
                if (IsPeltaroPLCDevice(pCAppObject.DeviceIdentification) || IsPeltaroPLCDevice(pCAppObject.DeviceIdentificationNoSimulation))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks the PLC description up by the top-level device's DeviceInfo.Name, through the
        /// description data's indexer. It returns null when there is no top-level device.
        /// </summary>
        public PLCDeviceInfoFile.PlcDevice ThisPLCDeviceInfo()
        {
            IDeviceObject plc = ActivePLCCDevice();
            if (plc != null)
                return _pLCDeviceDescript[plc.DeviceInfo.Name];
            return null;
        }
	
        /// <summary>
        /// Sums, over every EtherCAT master (type 64) in the primary project, the enabled devices
        /// of type 1027 or 1185 in that master's subtree. Any exception, including a missing
        /// project, makes the result 0 instead of a partial count.
        /// </summary>
        public int GetEtherCatAxisNum()
        {
            int limitNum;
            try
            {
                int handle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                limitNum = 0;
                Guid[] moAll = SystemInstances.ObjectMgr.GetAllObjects(handle);

                for (int i = 0; i < moAll.Length; i++)
                {
                    Guid moGuid = moAll[i];
                    IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(handle, moGuid);
                    // When GetDeviceIdentification returns null for a device object, the .Type
                    // access throws, and the catch then reports 0.
                    if (typeof(_3S.CoDeSys.DeviceObject.IDeviceObject).IsAssignableFrom(mos.ObjectType) && GetDeviceIdentification(mos).Type == EtherCatMasterDeviceType)
                    {
                        GetLimitAxisNum(mos, ref limitNum, handle);
                    }
                }
            }
            catch
            {
                limitNum = 0;
            }
            return limitNum;
        }

        /// <summary>
        /// Recurses depth-first through SubObjectGuids, starting with the master itself. Each node
        /// of type 1027 or 1185 that is not Disable increments lNum, which is passed by ref so the
        /// count builds up across the whole walk. Example: a master with three such children, one
        /// of them disabled, adds 2.
        /// </summary>
        private void GetLimitAxisNum(IMetaObjectStub mos, ref int lNum, int handle)
        {
            if (typeof(_3S.CoDeSys.DeviceObject.IDeviceObject).IsAssignableFrom(mos.ObjectType) && GetDeviceIdentification(mos).Type == 1027
                || typeof(_3S.CoDeSys.DeviceObject.IDeviceObject).IsAssignableFrom(mos.ObjectType) && GetDeviceIdentification(mos).Type == 1185)
            {
                bool disable = (SystemInstances.ObjectMgr.GetObjectToRead(handle, mos.ObjectGuid).Object as IDeviceObject).Disable;
                if (!disable)
                {
                    lNum++;
                }

            }
            foreach (Guid item in mos.SubObjectGuids)
            {
                IMetaObjectStub mos1 = SystemInstances.ObjectMgr.GetMetaObjectStub(handle, item);
                GetLimitAxisNum(mos1, ref lNum, handle);
            }
        }

        /// <summary>
        /// Uses the identification of the first IDeviceProperty among the stub's properties. Only
        /// when there is none does it load the object and take DeviceIdentificationNoSimulation
        /// from IDeviceObject10. It returns null for a null stub, null properties, a non-device
        /// object or no match.
        /// </summary>
        private IDeviceIdentification GetDeviceIdentification(IMetaObjectStub mos)
        {
            if ((mos == null) || (mos.Properties == null) || (!typeof(_3S.CoDeSys.DeviceObject.IDeviceObject).IsAssignableFrom(mos.ObjectType)))
            {
                return null;
            }
            foreach (IObjectProperty item in mos.Properties)
            {
                if (typeof(IDeviceProperty).IsAssignableFrom(item.GetType()))
                {
                    return (item as IDeviceProperty).DeviceIdentification;
                }
            }
            if (SystemInstances.ObjectMgr.ExistsObject(mos.ProjectHandle, mos.ObjectGuid) && SystemInstances.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object is IDeviceObject10 deviceObject10)
            {
                return deviceObject10.DeviceIdentificationNoSimulation;
            }
            return null;
        }

        /// <summary>
        /// One connector is enough: either a child connector whose Interface is
        /// EtherCAT_SLAVE_INTERFACE, or any connector listing it in AdditionalInterfaces.
        /// </summary>
        private bool CanAddAsEtherCATSlave(IDeviceDescription deviceDes)
        {
            if (deviceDes.DeviceIdentification.Type != EtherCatSlaveDeviceType)
            {
                return false;
            }
            foreach (IConnector7 item in deviceDes.Connectors)
            {
                if (item.ConnectorRole == ConnectorRole.Child && item.Interface == EtherCAT_SLAVE_INTERFACE)
                {
                    return true;
                }
                if (item.AdditionalInterfaces.Contains(EtherCAT_SLAVE_INTERFACE))
                {
                    return true;
                }
            }
            return false;
        }
	}
}
