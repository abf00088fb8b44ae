/*
 * Stores one controller interface: its name, InterfaceType, port, display order, a list of
 * CommunicateMode protocols, two project object Guids and a multi-port flag. The delete helpers
 * work on the project through SystemInstances and CommonClass.DelectObject. DeleteAllGuid removes
 * the objects behind both Guids and then has each protocol remove its own node.
 * DeleteAndClearComGuid removes only the guid object, and only once no protocol still holds a node
 * Guid. IsEnable and the two Get methods are read-only checks over these fields. Several storage
 * keys differ from the field names (comPort is stored as "comPortType", frameGuid as
 * "frameNodeGuid", guid as "frameGuid"), so the keys, not the names, must stay fixed.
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
	/// 控制器保存的结构
	/// </summary>
    [TypeGuid("{E8CF81DB-682F-4EDD-A078-D6DB5819BF95}")]
    [StorageVersion("1.0.0.0")]
    public class ComDevice : GenericObject2
    {
        /// <summary>
        /// 控制器的名
        /// </summary>
        [DefaultSerialization("comName")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public string comName;
        /// <summary>
        /// //类型，目前只有局域网Ethernet,若只有一个串口CAN类型，若有两个串口CAN,CAN,MODBIUS,有三个串口CAN，Modbus，现场总线
        /// </summary>
        [DefaultSerialization("comType")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public InterfaceType comType;
        /// <summary>
        /// 网口的端口号
        /// </summary>
        [DefaultSerialization("comPortType")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public int comPort;
        /// <summary>
        /// 排序，为了界面上的显示，
        /// </summary>
        [DefaultSerialization("shunxu")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public int order;
        /// <summary>
        /// 该控制器下支持的通信协议
        /// </summary>
        [DefaultSerialization("xieyi")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public List<CommunicateMode> comModes;
        /// <summary>
        /// 接口的Guid
        /// </summary>
        [DefaultSerialization("frameNodeGuid")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public Guid frameGuid;
        /// <summary>
        /// 接口下Ethernet总线的guid
        /// </summary>
        [DefaultSerialization("frameGuid")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public Guid guid;
        /// <summary>
        /// 是否有多个网络端口（主站口和从站口）
        /// </summary>
        [DefaultSerialization("isMultiNetWorkPort")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public bool isMultiNetWorkPort = false;

        /// <summary>
        /// 删除串口下通信接口的guid
        /// </summary>
        public void DeleteAllGuid()
        {
            // The primary project handle is needed by ExistsObject. Each Guid is checked first, so
            // Guid.Empty or a Guid whose object is already gone is skipped instead of being passed
            // to DelectObject.
            int _lHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            if (SystemInstances.ObjectMgr.ExistsObject(_lHandle, frameGuid))
            {
                CommonClass.DelectObject(frameGuid);
            }
            if (SystemInstances.ObjectMgr.ExistsObject(_lHandle, guid))
            {
                CommonClass.DelectObject(guid);
            }
            // comModes must be non-null here. Each protocol deletes its own node object. The
            // frameGuid and guid fields keep their values after this call.
            this.comModes.ForEach(x => x.DeleteAllGuid());
        }
        /// <summary>
        /// 在Ethernet串口的多级子代guid删不掉，需要删除
        /// </summary>
        public void DeleteAndClearComGuid()
        {
            CommunicateMode comMode;
            // Find returns the first protocol whose node Guid is not Guid.Empty, or null when
            // every Guid is empty or the list is empty.
            comMode=comModes.Find(x => x.guid != Guid.Empty);
            // The interface's Ethernet bus object is deleted only when no protocol still holds a
            // node under it. For example, protocols with Guids {Empty, Empty} lead to deletion,
            // while {Empty, X} leave it in place.
            if (comMode==null)
            {
                CommonClass.DelectObject(this.guid);
                // Resetting the field keeps the record from pointing at the object that was just
                // deleted.
                this.guid = Guid.Empty;
            }
        }
        /// <summary>
        /// 找到有效的端口
        /// </summary>
        /// <returns></returns>
        public bool IsEnable()
        {
            bool _isEnable = false;
            // Walks every protocol without stopping early. The result is true if at least one
            // protocol is both master and checked. For example, {master but unchecked, checked but
            // slave} gives false.
            comModes.ForEach(com =>
             {
                 if (com.isMaster && com.isChecked)
                 {
                     _isEnable = true;
                 }
             });
            return _isEnable;
        }
        /// <summary>
        /// Returns this instance only when both the interface type and the name match, otherwise
        /// null. The name comparison is ordinal string equality, so a null name matches a null
        /// argument.
        /// </summary>
        public ComDevice GetComDevice(InterfaceType _comType, string _comName)
        {
            if (this.comType == _comType && this.comName == _comName)
            {
                return this;
            }
            return null;
        }
        /// <summary>
        /// The protocol list is stored by reference, not copied, so later changes to the caller's
        /// list show up here. Both Guids stay Guid.Empty and order stays 0.
        /// </summary>
        public ComDevice(InterfaceType _comType, string _comName,List<CommunicateMode> _xieyi,int _comPort) 
        {
            this.comType=_comType;
            this.comName=_comName;
            this.comModes=_xieyi;
            this.comPort= _comPort;
        }
        /// <summary>
        /// Returns comType only when both port and type match. The result is therefore either the
        /// passed-in type or InterfaceType.IT_NULL.
        /// </summary>
        public InterfaceType GetComType(int _comPort, InterfaceType _comType)
        {
            if (this.comPort == _comPort && this.comType == _comType)
            {
                return this.comType;
            }
            return InterfaceType.IT_NULL;
        }
        /// <summary>
        /// comModes stays null with this constructor, so DeleteAllGuid, DeleteAndClearComGuid and
        /// IsEnable throw until the list is assigned.
        /// </summary>
        public ComDevice()
        {

        }
    }
}
