/*
 * Stores one slave device under a CommunicateMode: name, project Guid, selected flag, integer
 * type, GSD id and version, description, an EtherCAT flag and its list of ModuleConfig entries.
 * The helper methods manage module slots. IsMaxCount caps the list at 16, Sort orders it by
 * slotNum, GetLastSlotNum reports the highest used slot, and GetSlotNum finds the first free slot,
 * using the slot count that CommonClass reports for the device's Guid. The full constructor copies
 * each module entry into new objects, so the new device does not share ModuleConfig instances with
 * the source list. deviceIdentification carries no storage attributes, unlike the other fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.Core;
using DeviceConfigurationEditor.Controller;
using DeviceConfigurationEditor.HardworkConfigObject;


namespace DeviceConfigurationEditor
{
    /// <summary>
    /// 从站设备
    /// </summary>
    [TypeGuid("{6FE8BE1B-56B8-481B-908F-FBFF06068FA4}")]
    [StorageVersion("1.0.0.0")]
    public class SlaveDevive : GenericObject2
    {

        /// <summary>
        /// 设备名
        /// </summary>
        [DefaultSerializationAttribute("salveDeviveName")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public string salveDeviveName;

        /// <summary>
        /// 设备的唯一标识符
        /// </summary>
        [DefaultSerialization("ParentGuid")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public Guid guid;

        /// <summary>
        /// 是否选中状态
        /// </summary>
        [DefaultSerialization("isSelect")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public bool isSelect;

        /// <summary>
        /// 设备类型
        /// </summary>
        [DefaultSerialization("type")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public int type;

        /// <summary>
        /// Gsd文件中的ID
        /// </summary>
        [DefaultSerialization("id")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public string id;

        /// <summary>
        /// Gsd文件的版本
        /// </summary>
        [DefaultSerialization("version")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public string version;

        /// <summary>
        /// 描述
        /// </summary>
        [DefaultSerialization("description")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public string Description;

        /// <summary>
        /// 是否为ETHERCAT
        /// </summary>
        [DefaultSerialization("isEtherCatModule")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public bool isEtherCatModule = false;

        /// <summary>
        /// 模块配置
        /// </summary>
        [DefaultSerialization("moduleConfigs")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Ref)]
        [StorageDefaultValue(null)]
        public List<ModuleConfig> moduleConfig=new List<ModuleConfig>();
        /// <summary>
        /// 判断从站模快刚是否达到最大数量16个
        /// </summary>
        /// <returns></returns>
        public bool IsMaxCount()
        {
            // The limit is a fixed 16 entries. Any count of 16 or more returns true, regardless of
            // which slot numbers are used.
            if (this.moduleConfig.Count >= 16)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 从站模块排序
        /// </summary>
        public void Sort()
        {
            //按槽号升序排列
            this.moduleConfig.Sort(compare);
        }
        /// <summary>
        /// 排序核心步骤
        /// </summary>
        /// <param name="moduleConfig"></param>
        /// <param name="moduleConfig1"></param>
        /// <returns></returns>
        private int compare(ModuleConfig moduleConfig, ModuleConfig moduleConfig1)
        {
            // Orders entries by slotNum ascending, returning -1, 0 or 1. List.Sort is not stable,
            // so entries with equal slot numbers may end up in any relative order.
            if (moduleConfig.slotNum > moduleConfig1.slotNum)//按槽号升序
            {
                return 1;
            }
            else if (moduleConfig.slotNum == moduleConfig1.slotNum)//槽号一样
            {

                return 0;
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// 获取最大的槽号
        /// </summary>
        /// <returns></returns>
        public int GetLastSlotNum()
        {
            // Collects all slot numbers, sorts them and takes the last one, which is the maximum.
            // For example, slots {3, 1, 5} give 5. With no modules the method returns -1.
            List<int> numList = new List<int>();
            this.moduleConfig.ForEach(x => numList.Add(x.slotNum));
            if (numList.Count!=0)
            {
                numList.Sort();
                return numList.Last();
            }
            return -1;
        }
        /// <summary>
        /// Returns the lowest slot number from 1 up to the device's slot count that no module uses.
        /// For example, with used slots {1, 2, 4} and a slot count of 5, the result is 3.
        /// </summary>
        public int GetSlotNum()
        {
            List<int> numList = new List<int>();
            this.moduleConfig.ForEach(x => numList.Add(x.slotNum));
            // The slot count comes from the device object identified by guid. If it is 0 or less,
            // the loop never runs.
            int slotCount = CommonClass.GetDeviceSlotNum(guid);
            for (int i = 1; i <= slotCount; i++)
            {
                if (numList.Contains(i) == false)
                {
                    return i;
                }
            }
            // Reached when every slot from 1 to slotCount is taken, or when slotCount is below 1.
            return -2;
        }
        /// <summary>
        /// 构造从站设备，并复制模块配置
        /// </summary>
        /// <param name="_salveDeviveName"></param>
        /// <param name="type"></param>
        /// <param name="id"></param>
        /// <param name="ver"></param>
        /// <param name="_guid"></param>
        public SlaveDevive(string _salveDeviveName, int type, string id, string ver, Guid _guid, string description, bool isSelect,bool isEtherCatModule, List<ModuleConfig> moduleConfig)
        {
            this.salveDeviveName = _salveDeviveName;
            this.type = type;
            this.id = id;
            this.version = ver;
            this.guid = _guid;
            this.Description = description;
            this.isSelect = isSelect;
            this.isEtherCatModule = isEtherCatModule;
            // A fresh list keeps this device from sharing the caller's list. A null argument
            // leaves the device with no modules.
            this.moduleConfig = new List<ModuleConfig>();
            if (moduleConfig!=null)
            {
                foreach (ModuleConfig item in moduleConfig)
                {
                    // Builds a new ModuleConfig from seven values of the source (slotNum,
                    // moduleName, guid, type, id, version, Description). Any other state of the
                    // source entry is not passed on.
                    ModuleConfig newModule = new ModuleConfig(item.slotNum,item.moduleName,item.guid,item.type,item.id,item.version,item.Description);
                    this.moduleConfig.Add(newModule);
                }
            }
        }
        /// <summary>
        /// moduleConfig keeps its initializer's empty list, and isSelect and isEtherCatModule stay
        /// false.
        /// </summary>
        public SlaveDevive(string _salveDeviveName, int type, string id, string ver, Guid _guid, string description)
        {
            this.salveDeviveName = _salveDeviveName;
            this.type = type;
            this.id = id;
            this.version = ver;
            this.guid = _guid;
            this.Description = description;
        }
        /// <summary>
        /// 获取从站设备IDeviceIdentification
        /// </summary>
        /// <param name="_name"></param>
        /// <returns></returns>
        public IDeviceIdentification GetIDeviceIdentification(string _name)
        {
            // Returns deviceIdentification only when the name matches exactly. It can still be
            // null if the field was never assigned.
            if (_name == salveDeviveName)
            {
                return deviceIdentification;
            }
            return null;
        }
        public SlaveDevive() { }
        /// <summary>
        /// Has no DefaultSerialization or other storage attributes, unlike every other field in
        /// this class. It is set from outside, and GetIDeviceIdentification reads it.
        /// </summary>
        public IDeviceIdentification deviceIdentification;

        /// <summary>
        /// 若guid匹配则清除设备的guid
        /// </summary>
        /// <param name="g"></param>
        public void DelDeviceGuid(Guid g)
        {
            // Clears the Guid only when it equals the one given. The Guids held by the module
            // entries are not changed.
            if (g==guid)
            {
                guid = Guid.Empty;
            }
        }
    }
}
