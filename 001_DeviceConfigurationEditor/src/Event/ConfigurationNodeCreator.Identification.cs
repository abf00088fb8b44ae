using System.Linq;
using _3S.CoDeSys.Core.Device;
using SyviNia;
using SyviNia.PLCDeviceInfoFile;
using DeviceConfigurationEditor.Controller;

namespace DeviceConfigurationEditor.Event
{
    internal partial class ConfigurationNodeCreator
    {
        /// <summary>
        /// 获取实际的设备标识
        /// V1.0 projects stored a manufacturer controller without the version association that 1.1
        /// checks: their version is none of the versions the PLC description lists. The actual
        /// identification is the listed version with the same basic version that is installed,
        /// preferring one equal to the stored version (same official version and patch), else the
        /// newest. False when the device is no manufacturer controller, already has a listed
        /// version, or no such version is installed.
        /// </summary>
        internal static bool TryGetActualIDeviceIdentification(IDeviceIdentification identification, out XSDeviceIdentification actual)
        {
            actual = null;
            PLCDeviceDescriptDefine plcData = PLCDeviceDescriptDefine.InstancePLCData;
            if (identification == null || plcData == null || plcData.PlcDevices == null)
            {
                return false;
            }
            PlcDevice plc = plcData.PlcDevices.FirstOrDefault(d => d.DevType == identification.Type && d.DevId == identification.Id);
            if (plc == null || plc.VersionLst == null || plc.VersionLst.Any(v => v.Version == identification.Version))
            {
                return false;
            }
            XSDeviceIdentification stored = new XSDeviceIdentification(identification);
            if (!stored.IsXSVersionFormat)
            {
                return false;
            }
            foreach (VersionInfo info in plc.VersionLst)
            {
                XSDeviceIdentification candidate = new XSDeviceIdentification { Type = identification.Type, Id = identification.Id, Version = info.Version };
                if (!candidate.IsXSVersionFormat || candidate.VerisonDetialInfo.BasicVersion != stored.VerisonDetialInfo.BasicVersion
                    || !CommonClass.DeviceLibraryExist(candidate))
                {
                    continue;
                }
                if (candidate.CompareTo(stored) == 0)
                {
                    actual = candidate;
                    break;
                }
                if (actual == null || candidate.CompareTo(actual) > 0)
                {
                    actual = candidate;
                }
            }
            return actual != null;
        }
    }
}
