/*
 * Groups the modules placed at one extension location: moduleType names the location, moduleCfg
 * holds its ModuleConfig entries, and guid identifies the group itself. Both guid lookups check
 * the group's own guid first and then each entry, so a hit on either counts. Slot handling reads
 * slotNum from the entries: GetSlotNum hands out the lowest free number for the location,
 * isExistSlotNum tests one number, and Sort orders the list by it. IsMaxCount compares the entry
 * count with per-location limits read from the current PLC device's description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Components;
using DeviceConfigurationEditor.UI;

namespace DeviceConfigurationEditor.HardworkConfigObject
{
    [TypeGuid("{56AC6781-318C-4AAC-9EDD-53758544865F}")] 
    [StorageVersion("1.0.0.0")]
    public class ModuleConfigType : GenericObject2
    {

        [DefaultSerialization("moduleType")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.ExactCopy)]
        [StorageDefaultValue(null)]
        public ExtendLocationEnum moduleType = default;

        /// <summary>
        /// Starts as an empty list, so an object made by either constructor can be scanned and
        /// counted without a null check.
        /// </summary>
        [DefaultSerialization("moduleCfg")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.ExactCopy)]
        [StorageDefaultValue(null)]
        public List<ModuleConfig> moduleCfg = new List<ModuleConfig>();

       

        [DefaultSerialization("ParentGuid")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.ExactCopy)]
        [StorageDefaultValue(null)]
        public Guid guid = default;

        public bool ExistModeleGuid(Guid guid)
        {
            if (this.guid == guid)
            {
                return true;
            }
            foreach (ModuleConfig item in this.moduleCfg)
            {
                if (item.ExisEqualGuid(guid))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gathers every slotNum into a list before testing it, so the answer is true when any
        /// entry holds index, including when several entries share it.
        /// </summary>
        public bool isExistSlotNum(int index)
        {
            List<int> slotNums = new List<int>();
          moduleCfg.ForEach(x => slotNums.Add(x.slotNum));
            if (!slotNums.Contains(index))
            {
                return false;
            }
            return true;
        }
        public ModuleConfigType(ExtendLocationEnum location,Guid guid)
        {
            this.moduleType = location;
            this.guid = guid;
        }
        public ModuleConfigType()
        {
        }
        /// <summary>
        /// Returns the lowest unused slot number, or -2 when none is free. EX counts from 1, BD
        /// from 0, and every other location from -1. The scan stops at 100. Example: EX slots {1,
        /// 2, 4} give 3, and an empty EX list gives 1.
        /// </summary>
        public int GetSlotNum()
        {
            // Here the BD and ED locations hold a single module: any existing entry ends the call
            // with -2 before the scan. With an empty ED list the scan starts at -1, so the first
            // call returns -1.
            if(moduleType==ExtendLocationEnum.BD && moduleCfg.Count >= 1)return -2;
            if (moduleType == ExtendLocationEnum.ED && moduleCfg.Count >= 1) return -2;

            List<int> slotNums= new List<int>();
            moduleCfg.ForEach(x=>slotNums.Add(x.slotNum));
            int index = 0;
          
                if (moduleType == ExtendLocationEnum.EX)
                {
                    index = 1;
                }else if (moduleType == ExtendLocationEnum.BD)
                {
                    index = 0;
                }
                else
                {
                    index = -1;
                }
            
            
            for (int slot = index; slot <= 100; slot++)
            {
                if (!slotNums.Contains(slot))//不存在的柜号占用
                {
                    

                    return slot;
                }
               
            }
            return -2;
        }
        public void Sort()
        {
            // Orders entries by ascending slotNum. List.Sort is not stable, so entries that share
            // a slot number may swap places.
            moduleCfg.Sort(new Comparison<ModuleConfig>(compare));
        }
        private int compare(ModuleConfig moduleConfig,ModuleConfig moduleConfig1)
        {
            if (moduleConfig.slotNum > moduleConfig1.slotNum )
            {
                return 1;
            }
            if ( moduleConfig.slotNum == moduleConfig1.slotNum)
            {
                return 0;
            }
            return -1;
        }
        /// <summary>
        /// Gives the same answer as ExistModeleGuid, using List.Find instead of a loop.
        /// </summary>
        public bool IsThisGuid(Guid guid)
        {
            if (this.guid == guid)
            {
                return true;
            }
            ModuleConfig moduleConfig = moduleCfg.Find(x=> { return x.guid == guid; });
            if (moduleConfig != null) { return true; }
            return false;
        }
        /// <summary>
        /// 判断模块是否达到最大数量
        /// </summary>
        /// <returns></returns>
        public bool IsMaxCount()
        {

            SyviNia.PLCDeviceInfoFile.PlcDevice plcDevice = DeviceConfigurationEditor.Controller.CommonClass.DeviceManager.ThisPLCDeviceInfo();

          
            // Without device information the location is reported full, whatever the list holds.
            if (plcDevice == null) return true;


            SyviNia.PLCDeviceTreeFile.HardwareDev devPro = SyviNia.PLCDeviceTreeFile.DeviceTreeDescriptDefine.InstancePLCData[plcDevice.name];
            // Each location is compared with its own limit from the device's cpu description: BD
            // with BDModuleCount, ED with EDModuleCount, EX with IOModuleCount. Reaching the limit
            // already counts as full. With IOModuleCount 8, eight EX entries give true and seven
            // give false.
            if (moduleType == ExtendLocationEnum.BD&& moduleCfg.Count>=devPro.cpu.BDModuleCount ) {
                return true;
            }
            if (moduleType == ExtendLocationEnum.ED && moduleCfg.Count >= devPro.cpu.EDModuleCount)
            {
                return true;
            }
            if (moduleType == ExtendLocationEnum.EX && moduleCfg.Count >= devPro.cpu.IOModuleCount)
            {
                return true;
            }
            // Locations other than BD, ED and EX are never reported full.
            return false;
        }
    }
}
