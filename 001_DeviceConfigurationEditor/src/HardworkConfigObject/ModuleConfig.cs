/*
 * Holds one configured module as a persisted CODESYS object. Each public field carries
 * serialization, storage-version and exact-copy duplication attributes, so the object is saved,
 * loaded and duplicated field by field. ModuleConfigType keeps these entries in its list, finds
 * them by guid through ExisEqualGuid, and orders or allocates them by slotNum.
 */
using System;

using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Components;

namespace DeviceConfigurationEditor.HardworkConfigObject
{
    [TypeGuid("{C899276C-95A6-4224-AE5E-933E0ED3AADD}")] // This guid is used to identify the type in the meta information.
    [StorageVersion("1.0.0.0")]
    public class ModuleConfig : GenericObject2
    {
        /// <summary>
        /// ModuleConfigType.GetSlotNum hands out numbers from 1 for EX, 0 for BD and -1 elsewhere.
        /// A -2 from it means no free slot, not a slot number.
        /// </summary>
        [DefaultSerialization("slotNum")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.ExactCopy)]
        [StorageDefaultValue(null)]
        public Int32 slotNum = default;

        [DefaultSerialization("moduleName")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.ExactCopy)]
        [StorageDefaultValue(null)]
        public String moduleName = default;

        [DefaultSerialization("type")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.ExactCopy)]
        [StorageDefaultValue(null)]
        public Int32 type = default;

        [DefaultSerialization("id")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.ExactCopy)]
        [StorageDefaultValue(null)]
        public String id = default;

        [DefaultSerialization("version")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.ExactCopy)]
        [StorageDefaultValue(null)]
        public String version = default;

        [DefaultSerialization("guids")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.ExactCopy)]
        [StorageDefaultValue(null)]
        public Guid guid = default;

        [DefaultSerialization("Description")]
        [StorageVersion("1.0.0.0")]
        [DefaultDuplication(DuplicationMethod.ExactCopy)]
        [StorageDefaultValue(null)]
        public String Description = default;

        /// <summary>
        /// The arguments come in a different order from the fields: guid is third and type is
        /// fourth, so positional callers must follow this signature, not the field layout.
        /// </summary>
        public ModuleConfig(int slotNum, string moduleName, Guid guid, int type, string id, string version, string Description)
        {
            this.slotNum = slotNum;
            this.moduleName = moduleName;
            this.type = type;
            this.id = id;
            this.version = version;
            this.guid = guid;
            this.Description = Description;

        }
        /// <summary>
        /// Leaves every field at its language default: slotNum and type are 0, the strings are null
        /// and guid has its default value.
        /// </summary>
        public ModuleConfig()
        {
        }
        
        
        /// <summary>
        /// Matches by Guid value equality. ModuleConfigType calls this on each entry when it
        /// searches its list for a guid.
        /// </summary>
        public bool ExisEqualGuid(Guid g)
        {
            if(this.guid == g)
            {
                return true;
            }
            return false;
        }

       
    }
}
