/*
 * Wraps a device's type, id and version string. Each time Version is assigned, it parses that
 * string with three regular expressions into a VersionDetailInfo. The parts are: a basic four-part
 * version; an optional three-part official version, split into patent, first-level and
 * second-level numbers; and an optional patch number, written either as _P plus digits or as a
 * lowercase letter with an optional #. CompareTo orders two identifications by format flag, then
 * CompatOfficialVersion, then patch number. AllowLogin applies its own rules to the official
 * version parts and returns -1 whenever parsing fails.
 */
using System;
using System.Linq;
using _3S.CoDeSys.Core.Device;

namespace SyviNia
{
    /// <summary>
    /// xinje设备标识类
    /// </summary>
    public class XSDeviceIdentification : IDeviceIdentification, IComparable<XSDeviceIdentification>
    {
        /// <summary>
        /// 基本格式的版本：这个其实不怎么关键
        /// 5.2.1.0 _1.0.0 _P1_x
        /// </summary>
        static System.Text.RegularExpressions.Regex versionRgx = new System.Text.RegularExpressions.Regex(
            @"(?<basicVersion>(\d+\.?){4})" +// 5.2.1.0
            @"(_(?<officialVersion>(\d+\.?){3}))?" +    //1.0.0
            @"(_(?<patchNum>P\d+))?" +      //P1
            @"(_(?<patchDate>.+))?"
            );
        /// <summary>
        /// 格式2的版本
        /// </summary>
        static System.Text.RegularExpressions.Regex letterPatchVersionRgx =
            new System.Text.RegularExpressions.Regex(
            @"(?<basicVersion>(\d+\.?){4})" +// 5.2.1.0
            @"(_(?<officialVersion>(\d+\.?){3}))?" +    //1.0.0
            @"(?<patchNum>([a-z]#?))?" +
            @"(_(?<patchDate>.+))?"
            );


        /// <summary>
        /// 解析官方的版本
        /// </summary>
        static System.Text.RegularExpressions.Regex officialVersionRgx = new System.Text.RegularExpressions.Regex(
            @"(?<PatentVersion>([1-9]\d{0,1}|0))" +  //没有 .
            @"(\.(?<FstLevelVersion>([1-9]\d{0,1}|0)))" + 
            @"(\.(?<SecLevelVersion>([1-9]\d{0,1}|0)))"
            );

        private int _nType;
        private string _stId;
        private string _stVersion;

        /// <summary>
        /// Set only by ParseVersionDetailInfo. It is true when the last assigned version matched
        /// both version patterns.
        /// </summary>
        private bool _bIsXSVersionFormat;
        /// <summary>
        /// Replaced on every successful parse. A failed parse leaves the previous value, which is
        /// null if no version has ever matched.
        /// </summary>
        private VersionDetailInfo _stuVerisonDetialInfo;

        public int Type
        {
            get
            {
                return _nType;
            }
            set
            {
                _nType = value;
            }
        }
        public string Id
        {
            get
            {
                return _stId;
            }
            set
            {
                _stId = value;
            }
        }
        public string Version
        {
            get
            {
                return _stVersion;
            }
            // Assigning triggers parsing at once, so IsXSVersionFormat always reflects the last
            // assigned string.
            set
            {
                _stVersion = value;
                ParseVersionDetailInfo();
            }
        }

        private void ParseVersionDetailInfo()
        {
            System.Text.RegularExpressions.Match match = versionRgx.Match(_stVersion);
            System.Text.RegularExpressions.Match letterPatchMatch = letterPatchVersionRgx.Match(_stVersion);
            if (match.Success && letterPatchMatch.Success)
            {
                _bIsXSVersionFormat = true;
                // Runs on the officialVersion text, which is empty when the string has none. The
                // match then fails, and the defaults below apply.
                System.Text.RegularExpressions.Match officialVersionMatch = officialVersionRgx.Match(match.Groups["officialVersion"].Value);
                _stuVerisonDetialInfo = new VersionDetailInfo
                {
                    BasicVersion = match.Groups["basicVersion"].Value,
                    OfficialVersion = string.IsNullOrEmpty(match.Groups["officialVersion"].Value) ? "1.0.0" : match.Groups["officialVersion"].Value,

                    PatchNum = string.IsNullOrEmpty(match.Groups["patchNum"].Value) ? letterPatchMatch.Groups["patchNum"].Value : match.Groups["patchNum"].Value,
                    PatchDate = match.Groups["patchDate"].Value,

                    PatentVersion = string.IsNullOrEmpty(officialVersionMatch.Groups["PatentVersion"].Value) ? "1" : officialVersionMatch.Groups["PatentVersion"].Value,
                    FstLevelVersion = string.IsNullOrEmpty(officialVersionMatch.Groups["FstLevelVersion"].Value) ? "0" : officialVersionMatch.Groups["FstLevelVersion"].Value,
                    SecLevelVersion = string.IsNullOrEmpty(officialVersionMatch.Groups["SecLevelVersion"].Value) ? "0" : officialVersionMatch.Groups["SecLevelVersion"].Value,
                };
            }
            else
            {
                _bIsXSVersionFormat = false;
            }
        }

        public XSDeviceIdentification() { }
        /// <summary>
        /// Copies type, id and version through the properties, so the Version setter parses the
        /// string during construction.
        /// </summary>
        public XSDeviceIdentification(IDeviceIdentification di)
        {
            Type = di.Type;
            Id = di.Id;
            Version = di.Version;
        }
        /// <summary>
        /// 版本优先级比较
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(XSDeviceIdentification other)
        {
            // A parsed version ranks above an unparsed one regardless of content. When both are
            // parsed, the steps below apply in order.
            if(IsXSVersionFormat && !other.IsXSVersionFormat)
            {
                return 1;
            }
            else if(!IsXSVersionFormat && other.IsXSVersionFormat)
            {
                return -1;
            }

            {
                string v1 = VerisonDetialInfo.CompatOfficialVersion;
                string v2 = other.VerisonDetialInfo.CompatOfficialVersion;

                // System.Version compares numerically part by part, so "1.10.0" ranks above
                // "1.9.0". Only when these versions are equal does the patch number decide.
                var cr = new Version(v1).CompareTo(new Version(v2));
                if (cr != 0)
                {
                    return cr;
                }
            }

            #region 如果官方版本相同则进行比较
            // A version with a patch ranks above the same version without one, and identical patch
            // strings compare equal.
            if (!string.IsNullOrEmpty(VerisonDetialInfo.PatchNum) && string.IsNullOrEmpty(other.VerisonDetialInfo.PatchNum))
                return 1;
            else if (string.IsNullOrEmpty(VerisonDetialInfo.PatchNum) && !string.IsNullOrEmpty(other.VerisonDetialInfo.PatchNum))
                return -1;
            else if (VerisonDetialInfo.PatchNum == other.VerisonDetialInfo.PatchNum)
                return 0;
            else
            {
                if (VerisonDetialInfo.PatchNum.Contains("P") && other.VerisonDetialInfo.PatchNum.Contains("P"))
                {
                    // When both use the P form, the digits are compared as integers, so "P10"
                    // ranks above "P9", which a text comparison would not give.
                    int patch = int.Parse(VerisonDetialInfo.PatchNum.Replace("P", ""));
                    int otherPatch = int.Parse(other.VerisonDetialInfo.PatchNum.Replace("P", ""));
                    return patch.CompareTo(otherPatch);
                }
                else
                {
                    // In all other cases, such as letter patches, the strings are compared with
                    // string.CompareTo under the current culture, so "a" ranks below "b".
                    return VerisonDetialInfo.PatchNum.CompareTo(other.VerisonDetialInfo.PatchNum);
                }
            }
            #endregion
        }
        /// <summary>
        /// 是否PLC允许连接设备
        /// 0->允许
        /// -1->不允许
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int AllowLogin(XSDeviceIdentification other)
        {
            // Any exception inside ends at the -1 after the catch, for example int.Parse on a
            // non-numeric part or a missing detail record.
            try
            {
                #region 只有一个是新型的只判断专利版本
                // Uses the same format-flag rule as CompareTo: 1 when only this side parsed, -1
                // when only the other side did.
                if (IsXSVersionFormat && !other.IsXSVersionFormat)
                {
                    return 1;

                }
                else if (!IsXSVersionFormat && other.IsXSVersionFormat)
                {
                    return -1;
                }
                #endregion

                //专利比较
                int pv1 = int.Parse(VerisonDetialInfo.PatentVersion);
                int pv2 = int.Parse(other.VerisonDetialInfo.PatentVersion);
                // needCmp is true only when both patent versions are 1 or 2, and then a difference
                // between them is ignored: "2.0.0" against "1.0.0" gives 0. Otherwise a differing
                // patent version returns its sign, so 3 against 1 gives 1.
                bool needCmp = false;
                if (pv1 == 2 || pv1 == 1)
                {
                    if (pv2 == 2 || pv2 == 1)
                    {
                        needCmp = true;
                    }
                }
                int rs = pv1.CompareTo(pv2);
                if (rs != 0 && !needCmp)
                    return rs;



                #region 判断 大版本号小的的只支持 一级 功能
                //一级比较
                int flv1 = int.Parse(VerisonDetialInfo.FstLevelVersion);
                int flv2 = int.Parse(other.VerisonDetialInfo.FstLevelVersion);
                // A higher first level on this side returns a positive value, a lower one returns
                // 0 without looking further, and only an equal one goes on. For example, "1.2.0"
                // against "1.3.5" gives 0, while "1.3.0" against "1.2.9" gives 1.
                rs = flv1.CompareTo(flv2);
                if (rs > 0)
                    return rs;
                else if (rs < 0)
                    return 0;
                #endregion

                #region 判断 中版本号小的的只支持 二级 功能
                //二级比较
                int slv1 = int.Parse(VerisonDetialInfo.SecLevelVersion);
                int slv2 = int.Parse(other.VerisonDetialInfo.SecLevelVersion);
                // When the first levels are equal, a higher second level returns a positive value
                // and an equal or lower one returns 0. For example, "1.2.4" against "1.2.7" gives
                // 0.
                rs = slv1.CompareTo(slv2);
                if (rs > 0)
                    return rs;
                else
                    return 0;
                #endregion
            }
            catch (Exception)
            {
            }
            // Reached only after an exception was caught, because every path that completes
            // returns earlier.
            return -1;
        }

        public bool IsXSVersionFormat
        {
            get
            {
                return _bIsXSVersionFormat;
            }
        }

        public VersionDetailInfo VerisonDetialInfo
        {
            get
            {
                return _stuVerisonDetialInfo;
            }
        }
    }
}
