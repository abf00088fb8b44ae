/*
 * Stores the local bus configuration as three serialized module groups, ED, BD and EX, each a
 * ModuleConfigType holding a list of ModuleConfig entries. RefleshNode rebuilds one group from the
 * project objects under a given node. UpdateCPU renumbers the slots of all three groups.
 * GetEqualModeuleGuid, IsExistThisGuid and IsExistEmptySlot read the groups and skip any that are
 * null. GetModuleConfigType and InitResource recreate groups, so a group that loads as null can be
 * restored. The object takes no children and accepts only a NetworkConfigAccess as its parent.
 */
using DeviceConfigurationEditor.Controller;
using DeviceConfigurationEditor.UI;
using System;
using System.Collections.Generic;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.DeviceObject;
namespace DeviceConfigurationEditor.HardworkConfigObject
{
    /// <summary>
	/// 配置本地通讯
	/// </summary>
	[StorageVersionAttribute("1.0.0.0")]
    [TypeGuid("{86BAB008-5846-4915-B0DC-6A79C0CC7C53}")]
    public class LoaclBusAccess : GenericObject2, IObject, IDeviceConfigurationObject, INetworkConfig
    {
        #region 成员接口和变量定义

        /// <summary>
        /// Returned by Namespace below; the three group fields that follow are stored under the
        /// keys "ED", "BD" and "EX", are duplicated deep, and start empty with an empty guid.
        /// </summary>
        internal static readonly Guid TYPE_GUID = new Guid("{CC21B3CD-3F48-400A-BDDC-7D2823F6AF51}");

        /// <summary>
        /// ED 模块
        /// </summary>
        [DefaultSerializationAttribute("ED")]
        [StorageVersionAttribute("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.DuplicateDeep)]
        [StorageDefaultValue(null)]
        public ModuleConfigType EDCfgs = new ModuleConfigType(ExtendLocationEnum.ED, Guid.Empty);

        /// <summary>
        /// BD 模块
        /// </summary>
        [DefaultSerializationAttribute("BD")]
        [StorageVersionAttribute("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.DuplicateDeep)]
        [StorageDefaultValue(null)]
        public ModuleConfigType BDCfgs = new ModuleConfigType(ExtendLocationEnum.BD, Guid.Empty);

        /// <summary>
        /// EX 模块
        /// </summary>
        [DefaultSerializationAttribute("EX")]
        [StorageVersionAttribute("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.DuplicateDeep)]
        [StorageDefaultValue(null)]
        public ModuleConfigType EXCfgs = new ModuleConfigType(ExtendLocationEnum.EX, Guid.Empty);
        #endregion

        #region IDeviceConfigurationObject成员

        /// <summary>
        /// 关联库有父子
        /// </summary>
        /// <param name="childObjectType"></param>
        /// <returns></returns>
        public bool AcceptsChildObject(Type childObjectType) { return false; }//不接收children


        /// <summary>
        /// Only a NetworkConfigAccess parent is accepted, so this object can sit only directly
        /// under a network configuration node.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            return parentObject is NetworkConfigAccess;
        }

        /// <summary>
        /// 获取对象
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public ModuleConfigType GetEqualModeuleGuid(Guid guid)
        {
            // An empty guid returns null at once, without asking any group.
            if (guid == Guid.Empty)
                return null;

            // The groups are checked in the order ED, BD, EX, and the first group whose
            // ExistModeleGuid returns true is returned, so a guid that two groups report gives the
            // ED or BD group, never a later one.
            if (EDCfgs != null && EDCfgs.ExistModeleGuid(guid))
                return EDCfgs;

            if (BDCfgs != null && BDCfgs.ExistModeleGuid(guid))
                return BDCfgs;

            if (EXCfgs != null && EXCfgs.ExistModeleGuid(guid))
                return EXCfgs;

            return null;
        }

        /// <summary>
        /// 20160422校验
        /// </summary>
        public void UpdateCPU()
        {
            // Expects all three groups to be non-null, since moduleCfg is read from each without a
            // check; InitResource or GetModuleConfigType leaves them set.
            ModuleSort(EDCfgs.moduleCfg, ExtendLocationEnum.ED);
            ModuleSort(BDCfgs.moduleCfg, ExtendLocationEnum.BD);
            ModuleSort(EXCfgs.moduleCfg, ExtendLocationEnum.EX);

        }

        private void ModuleSort(System.Collections.Generic.List<ModuleConfig> moduleConfig, ExtendLocationEnum extendLocation)
        {
            // Each location has its own slot rule: ED modules all get -1, BD modules all get 0,
            // and EX modules are renumbered 1 to n.
            if (extendLocation == ExtendLocationEnum.ED)
            {
                moduleConfig.ForEach(x => x.slotNum = -1);//辅助CPU
            }
            else if (extendLocation == ExtendLocationEnum.BD)
            {
                moduleConfig.ForEach(b => b.slotNum = 0);//通讯模块
            }
            else
            {
                // The sorted list is a snapshot of the old numbers. Find skips the modules already
                // renumbered, so each old number matches only a module that still holds it.
                List<int> numlist = new List<int>();
                // Example: EX slots 5, 2, 9 give the sorted list 2, 5, 9, so the module at 2
                // becomes 1, the one at 5 becomes 2 and the one at 9 becomes 3; with duplicates 3,
                // 3, the first found becomes 1 and the done list sends the second lookup to the
                // other, which becomes 2.
                moduleConfig.ForEach(x => numlist.Add(x.slotNum));
                numlist.Sort();
                List<ModuleConfig> done = new List<ModuleConfig>();
                for (int i = 0; i < numlist.Count; i++)
                {
                    var module = moduleConfig.Find(x => x.slotNum == numlist[i] && !done.Contains(x));
                    if (module != null)
                    {
                        module.slotNum = (i + 1);
                        done.Add(module);
                    }
                }
            }
        }



        /// <summary>
        /// 更新模块
        /// </summary>
        /// <param name="extendLocationEnum"></param>
        /// <param name="subguids"></param>
        /// <param name="guid"></param>
        public void RefleshNode(ExtendLocationEnum extendLocationEnum, System.Guid[] subguids, System.Guid guid)
        {

            // The group for the given location is cleared and refilled from subguids, so earlier
            // entries and their slot numbers are lost; an unknown location changes nothing.
            var proj = SystemInstances.Engine.Projects.PrimaryProject;
            int index = 1;
            var coller = SystemInstances.ObjectMgr.GetObjectToRead(proj.Handle, guid).Object;

            switch (extendLocationEnum)
            {
                case ExtendLocationEnum.ED:
                    {
                        // The group keeps the guid of the parent node, and each sub guid must
                        // resolve to an IDeviceObject, because its identification and description
                        // are read without a null check.
                        EDCfgs.moduleCfg.Clear();
                        EDCfgs.guid = guid;
                        foreach (var subg in subguids)//ED模块
                        {
                            var deviceObject = SystemInstances.ObjectMgr.GetObjectToRead(proj.Handle, subg).Object as IDeviceObject;
                            var em = SystemInstances.ObjectMgr.GetObjectToRead(proj.Handle, subg);
                            string descript = CommFunClass.ChangeDescription(ModuleType.IO_MODULE, deviceObject.DeviceIdentification.Type, deviceObject.DeviceIdentification.Id, deviceObject.DeviceInfo.Description);
                            // ED entries are created with slot -1, matching the value ModuleSort
                            // gives ED.
                            ModuleConfig mc = new ModuleConfig(-1, em.Name, em.ObjectGuid, deviceObject.DeviceIdentification.Type, deviceObject.DeviceIdentification.Id, deviceObject.DeviceIdentification.Version, descript);
                            EDCfgs.moduleCfg.Add(mc);
                        }
                        break;
                    }
                case ExtendLocationEnum.BD:
                    {
                        BDCfgs.moduleCfg.Clear();
                        BDCfgs.guid = guid;


                        foreach (var subg in subguids)//BD模块
                        {
                            var deviceObject = SystemInstances.ObjectMgr.GetObjectToRead(proj.Handle, subg).Object as IDeviceObject;
                            var em = SystemInstances.ObjectMgr.GetObjectToRead(proj.Handle, subg);
                            string descript = CommFunClass.ChangeDescription(ModuleType.IO_MODULE, deviceObject.DeviceIdentification.Type, deviceObject.DeviceIdentification.Id, deviceObject.DeviceInfo.Description);
                            // BD entries are created with slot 0, matching the value ModuleSort
                            // gives BD.
                            ModuleConfig mc = new ModuleConfig(0, em.Name, em.ObjectGuid, deviceObject.DeviceIdentification.Type, deviceObject.DeviceIdentification.Id, deviceObject.DeviceIdentification.Version, descript);
                            BDCfgs.moduleCfg.Add(mc);
                        }
                        break;
                    }
                case ExtendLocationEnum.EX:
                    {
                        EXCfgs.moduleCfg.Clear();
                        EXCfgs.guid = guid;

                        foreach (var subg in subguids)//EX模块
                        {
                            var deviceObject = SystemInstances.ObjectMgr.GetObjectToRead(proj.Handle, subg).Object as IDeviceObject;
                            var em = SystemInstances.ObjectMgr.GetObjectToRead(proj.Handle, subg);
                            string descript =
                            CommFunClass.ChangeDescription(ModuleType.IO_MODULE, deviceObject.DeviceIdentification.Type, deviceObject.DeviceIdentification.Id, deviceObject.DeviceInfo.Description);
                            // EX entries take index, which starts at 1 and rises per module in
                            // subguids order, so three sub guids give slots 1, 2 and 3.
                            ModuleConfig mc = new ModuleConfig(index, em.Name, em.ObjectGuid, deviceObject.DeviceIdentification.Type, deviceObject.DeviceIdentification.Id, deviceObject.DeviceIdentification.Version, descript);
                            EXCfgs.moduleCfg.Add(mc);
                            index++;
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// 是否包含该模块
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public bool IsExistThisGuid(Guid guid)
        {
            // True as soon as any non-null group reports the guid through IsThisGuid; a null group
            // counts as not holding it.
            if (EDCfgs != null && EDCfgs.IsThisGuid(guid))
                return true;
            if (BDCfgs != null && BDCfgs.IsThisGuid(guid))
                return true;
            if (EXCfgs != null && EXCfgs.IsThisGuid(guid))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 是否存在空槽
        /// </summary>
        /// <returns></returns>
        public bool IsExistEmptySlot()
        {
            // Each non-null group's slot numbers are passed to CommFunClass.IsContinuous with its
            // location, BD first, then ED, then EX; the first group that fails makes the result
            // false, and true is returned only when every non-null group passes.
            if (BDCfgs != null)
            {
                List<int> slotNumList = new List<int>();
                BDCfgs.moduleCfg.ForEach(cfg => slotNumList.Add(cfg.slotNum));
                if (!CommFunClass.IsContinuous(slotNumList, ExtendLocationEnum.BD))
                    return false;
            }

            if (EDCfgs != null)
            {
                List<int> slotNumList = new List<int>();
                EDCfgs.moduleCfg.ForEach(cfg => slotNumList.Add(cfg.slotNum));
                if (!CommFunClass.IsContinuous(slotNumList, ExtendLocationEnum.ED))
                    return false;
            }

            if (EXCfgs != null)
            {
                List<int> slotNumList = new List<int>();
                EXCfgs.moduleCfg.ForEach(cfg => slotNumList.Add(cfg.slotNum));
                if (!CommFunClass.IsContinuous(slotNumList, ExtendLocationEnum.EX))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// 获取模块值
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        public ModuleConfigType GetModuleConfigType(ExtendLocationEnum location)
        {

            // A null group for BD, ED or EX is replaced by a new empty one before being returned,
            // so those three locations never give null; any other location returns null.
            if (location == ExtendLocationEnum.BD)
            {
                if (BDCfgs == null)
                    BDCfgs = new ModuleConfigType(ExtendLocationEnum.BD, Guid.Empty);
                return BDCfgs;
            }

            if (location == ExtendLocationEnum.ED)
            {
                if (EDCfgs == null)
                    EDCfgs = new ModuleConfigType(ExtendLocationEnum.ED, Guid.Empty);
                return EDCfgs;
            }

            if (location == ExtendLocationEnum.EX)
            {
                if (EXCfgs == null)
                    EXCfgs = new ModuleConfigType(ExtendLocationEnum.EX, Guid.Empty);
                return EXCfgs;
            }

            return null;
        }

        /// <summary>
        /// Replaces all three groups with new empty ones, dropping every configured module and
        /// group guid.
        /// </summary>
        public void InitResource()
        {
            BDCfgs = new ModuleConfigType(ExtendLocationEnum.BD, Guid.Empty);
            EDCfgs = new ModuleConfigType(ExtendLocationEnum.ED, Guid.Empty);
            EXCfgs = new ModuleConfigType(ExtendLocationEnum.EX, Guid.Empty);
        }
        #endregion
        #region IObject成员

        /// <summary>
        /// Renaming is refused, and CheckName accepts any name that is not null, empty or
        /// whitespace.
        /// </summary>
        public bool CanRename
        {
            get { return false; }
        }

        public bool CheckName(string stName)
        {
            return !string.IsNullOrWhiteSpace(stName);
        }

        /// <summary>
        /// Always returns 0 whatever the parent and children, and the text, embedded object and id
        /// generator members below return null.
        /// </summary>
        public int CheckRelationships(_3S.CoDeSys.Core.Objects.IObject parentObject, _3S.CoDeSys.Core.Objects.IObject[] childObjects)
        {
            return 0;
        }

        public _3S.CoDeSys.Core.Objects.IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return null;
        }

        public string GetPositionText(long nPosition)
        {
            return null;
        }

        public void HandleRenamed()
        {
        }

        public _3S.CoDeSys.Core.Objects.IMetaObject MetaObject
        {
            get;
            set;
        }

        public Guid Namespace
        {
            get { return TYPE_GUID; }
        }

        public _3S.CoDeSys.Core.Objects.IUniqueIdGenerator UniqueIdGenerator
        {
            get { return null; }
        }
        #endregion


        /// <summary>
        /// Selection is always allowed, and the caption is the fixed text "Local Bus".
        /// </summary>
        public bool AllowSelection()
        {
            return true;
        }

        public string Caption
        {
            get
            {
                return "Local Bus";
            }
        }
    }
}
