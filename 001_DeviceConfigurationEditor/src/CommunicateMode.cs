/*
 * Describes one communication protocol offered by a ComDevice: its name, a BusInfos, the bus type,
 * checked and master flags, the Guid of its project node, and the slave devices attached under it.
 * ComDevice.IsEnable reads isMaster and isChecked, ComDevice.DeleteAllGuid calls DeleteAllGuid
 * here, and ComDevice.DeleteAndClearComGuid checks whether guid is still set. IsThis gives a name
 * match for lookups.
 */
using SyviNia;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Objects;
using System;
using System.Collections.Generic;
using _3S.CoDeSys.Core;
using DeviceConfigurationEditor.Controller;

namespace DeviceConfigurationEditor
{
	/// <summary>
	/// 通信协议
	/// </summary>
    [TypeGuid("{01B89A6C-3F5F-4796-AB90-A7E788CF11D7}")]
    [StorageVersion("1.0.0.0")]
    public class CommunicateMode : GenericObject2
    {
        /// <summary>
        /// 名字
        /// </summary>
        [DefaultSerialization("xieyiName")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public string comModeName;
        /// <summary>
        /// 总线信息
        /// </summary>
        [DefaultSerialization("info")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public BusInfos info;
        /// <summary>
        /// 总线类型
        /// </summary>
        [DefaultSerialization("bustype")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public DeviceBusType bustype;
        /// <summary>
        /// 是否被选中
        /// </summary>
        [DefaultSerialization("isChecked")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public bool isChecked;
        /// <summary>
        /// 是不是主站控制器
        /// </summary>
        [DefaultSerialization("isMaster")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public bool isMaster;
        /// <summary>
        /// 节点的guid
        /// </summary>
        [DefaultSerialization("NodeGuid")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public Guid guid;
        /// <summary>
        /// 该协议包含的从站设备
        /// </summary>
        [DefaultSerialization("slaveDevices")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public List<SlaveDevive> slaveDevices = new List<SlaveDevive>();
        /// <summary>
        /// info is stored by reference. guid stays Guid.Empty until assigned, and slaveDevices
        /// starts as the empty list from its field initializer.
        /// </summary>
        public CommunicateMode(string _name, BusInfos _info, bool _isChecked, bool _isMaster, DeviceBusType deviceBusType)
        {
            this.comModeName = _name;
            this.info = _info;
            this.isChecked = _isChecked;
            this.isMaster = _isMaster;
            bustype = deviceBusType;
        }
        /// <summary>
        /// slaveDevices is still an empty list here because of its field initializer, so code can
        /// add slave devices without a null check.
        /// </summary>
        public CommunicateMode()
        {

        }

        /// <summary>
        /// 删除串口下通信协议的guid
        /// </summary>
        public void DeleteAllGuid()
        {
            // Only the protocol's own node is deleted, and only if it exists in the primary
            // project. The slave devices' objects are not touched, and the guid field keeps its
            // value.
            int _lHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            if (SystemInstances.ObjectMgr.ExistsObject(_lHandle, guid))
            {
                CommonClass.DelectObject(guid);
            }
        }
        /// <summary>
        /// 找到匹配的
        /// </summary>
        /// <param name="_name"></param>
        /// <returns></returns>
        public bool IsThis(string _name)
        {
            // Uses exact ordinal string equality, so case matters and a null argument matches only
            // a null comModeName.
            if (_name == this.comModeName)
            {
                return true;
            }
            return false;
        }
    }
}
