/*
 * Holds bus and device identity data as two storable objects that derive from GenericObject2, each
 * tagged with a TypeGuid and a StorageVersion. BusInfos carries a bus name, the default object
 * name used when creating the master, an integer master/slave type, and the type, id and version
 * strings taken from a GSD file. Its ParentDevId points to a DeviceIdDec, which records the same
 * three GSD values plus a device name and a default object name. Each property is stored under the
 * key in its DefaultSerialization attribute, so stored data is matched by that key rather than by
 * the property name. CommunicateMode keeps one BusInfos in its info field.
 */
using SyviNia;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Objects;
using System;

namespace DeviceConfigurationEditor
{
	/// <summary>
	/// 总线信息
	/// </summary>
	[TypeGuid("{88E7F112-0807-4CEB-8591-E7F28AD391B3}")]
    [StorageVersion("1.0.0.0")]
    public class BusInfos : GenericObject2
    {
        /// <summary>
        /// 名字
        /// </summary>
        [DefaultSerialization("name")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public string name{ get; set; }
        /// <summary>
        /// 创建主站的名字
        /// </summary>
        [DefaultSerialization("DefaultObjectName")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public string DefaultObjectName{get;set;}
        /// <summary>
        /// 主从类型
        /// </summary>
        [DefaultSerialization("MasterSlaveType")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public int MasterSlaveType { get; set; }
        /// <summary>
        /// 存储GSD文件中的类型Type
        /// </summary>
        [DefaultSerialization("DevType")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public string DevType { get; set; }
        /// <summary>
        /// 存储GSD文件中的DevId
        /// </summary>
        [DefaultSerialization("DevId")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public string DevId{get;set;}

        /// <summary>
        /// 存储GSD文件中的Version
        /// </summary>
        [DefaultSerialization("Version")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public string Version{get;set;}

        /// <summary>
        /// 存储ID设备
        /// </summary>
        [DefaultSerialization("ParentDevId")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public DeviceIdDec ParentDevId{ get; set; }
        /// <summary>
        /// Leaves every property at its default: all strings null, MasterSlaveType 0 and
        /// ParentDevId null. A fresh instance therefore has no parent identity until ParentDevId is
        /// assigned, and code that reads ParentDevId.DevId on it would hit a null reference.
        /// Nothing here copies values from another object.
        /// </summary>
        public BusInfos() { }

    }

    /// <summary>
    /// 设备ID描述
    /// </summary>
    [TypeGuid("{0384A2AB-1F66-4833-A493-ABC0985C4559}")]
    [StorageVersion("1.0.0.0")]
    public class DeviceIdDec : GenericObject2
    {
        /// <summary>
        /// 存储设备名称
        /// </summary>
        [DefaultSerialization("DevName")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public string DevName { get; set; }

        /// <summary>
        /// 存储GSD文件中的类型Type
        /// </summary>
        [DefaultSerialization("DevType")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public string DevType { get; set; }
        /// <summary>
        /// 存储GSD文件中的DevId
        /// </summary>
        [DefaultSerialization("DevId")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public string DevId { get; set; }

        /// <summary>
        /// 存储GSD文件中的Version
        /// </summary>
        [DefaultSerialization("Version")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public string Version { get; set; }

        /// <summary>
        /// 创建设备的名字
        /// </summary>
        [DefaultSerialization("DefaultObjectName")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public string DefaultObjectName { get; set; }

    }
}
