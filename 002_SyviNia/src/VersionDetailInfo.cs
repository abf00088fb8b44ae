/*
 * Holds a set of version and patch strings as plain public fields.
 */
namespace SyviNia
{
    public struct VersionDetailInfo
    {
        public string BasicVersion;
        public string OfficialVersion;
        public string PatchNum;
        public string PatchDate;
        public string PatentVersion;
        public string FstLevelVersion;
        public string SecLevelVersion;

        /// <summary>
        /// Returns "1.0.0" when OfficialVersion is null or empty, and OfficialVersion itself
        /// otherwise.
        /// </summary>
        public string CompatOfficialVersion
        {
            get
            {
                if (string.IsNullOrEmpty(OfficialVersion))
                    return "1.0.0";
                return OfficialVersion;
            }
        }
    }
}
