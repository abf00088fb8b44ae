/*
 * Tests for the device-manager library, run against the shipped data files with no project open.
 * The tests cover the network-device catalogue grouped by interface, recognition of the maker's
 * PLCs, lookups in the PLC description file and the hardware tree file, image fallbacks, and
 * version parsing and ordering. The catalogue and PLC tests get a manager through Manager(), and
 * the file lookups go through the library's static instances. Leaves flattens the catalogue's
 * category and vendor groups into device nodes. PlcFileLookups changes the thread's UI culture and
 * restores it when it ends.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using SyviNia;
using SyviNia.PLCDeviceInfoFile;
using SyviNia.PLCDeviceTreeFile;
using SyviNia.Tool;
using Xunit;

namespace DeviceConfigurationEditor.Tests
{
    /// <summary>The device-manager library on the shipped data files, with no project open.</summary>
    public class SyviNiaTests
    {
        /// <summary>
        /// Model name used as the key into both the PLC description file and the device tree file.
        /// </summary>
        private const string Plc = "PTR-2416T";
        /// <summary>
        /// Expected to match an entry in the PLC file, and its version carries patch P1, for which
        /// a patch description exists.
        /// </summary>
        private static readonly XSDeviceIdentification PlcId = new XSDeviceIdentification { Type = 4096, Id = "1057 0001", Version = "3.5.17.0_1.0.0_P1_20240301" };

        /// <summary>
        /// The factory method name is used as it stands; the manager is built per call rather than
        /// kept in a field.
        /// </summary>
        private static IXJDeviceManager Manager() { return new XJDeviceManagerFactory().CreatDeviceManage(); }

        private static IEnumerable<IXJMgtDeviceInfo> Leaves(IEnumerable<IXJMgtDeviceInfo> nodes)
        {
            // Parent nodes are replaced by the leaves of their children, recursively, so groups
            // nested to any depth yield devices in tree order; for example, "Remote I/O" yields
            // PTR-RTU-IO16.
            return nodes.SelectMany(n => n.IsParent ? Leaves(n.xJMgtDeviceInfoList) : new[] { n });
        }

        [Fact]
        public void CatalogueGroupsDevicesPerInterfaceAndIsBuiltAfresh()
        {
            var manager = Manager();
            var first = manager.GetNetWorkDevice();
            // Keys are sorted by enum value first, so the dictionary's own order does not matter,
            // but exactly these five interfaces must be present.
            Assert.Equal(new[] { InterfaceType.IT_COM, InterfaceType.IT_CAN, InterfaceType.IT_ETHERNET, InterfaceType.IT_ETHERCAT, InterfaceType.IT_ETHERNETIP },
                first.Keys.OrderBy(k => k).ToArray());
            // The maker's devices by category, the others by vendor.
            var com = first[InterfaceType.IT_COM];
            Assert.Contains(com[0].xJMgtDeviceInfoList, n => n.IsParent && n.NodeName == "Remote I/O" && n.xJMgtDeviceInfoList.Any(d => d.NodeName == "PTR-RTU-IO16"));
            Assert.Contains(com[1].xJMgtDeviceInfoList, n => n.IsParent && n.NodeName == "Orvane Automation" && n.xJMgtDeviceInfoList.Any(d => d.NodeName == "OV-RTU-Meter"));
            // Only EtherCAT slaves with the EtherCAT slave interface; the axis and masters stay out.
            var ethercat = Leaves(first[InterfaceType.IT_ETHERCAT]).ToList();
            Assert.All(ethercat, d => Assert.Equal(65, d.DeviceIdentification.Type));
            Assert.Contains(ethercat, d => d.NodeName == "OV-EC-IO16");
            // The total leaf count from a second call on the same manager must be equal, so the
            // catalogue is rebuilt rather than appended to the previous result.
            int count = first.Sum(k => Leaves(k.Value).Count());
            var second = manager.GetNetWorkDevice();
            Assert.Equal(count, second.Sum(k => Leaves(k.Value).Count()));
        }

        [Fact]
        public void OnlyThePlcsOfThePlcFileAreTheMakers()
        {
            Assert.True(Manager().IsPeltaroPLCDevice(PlcId));
            // A wrong Id fails even with the right Type, and the next line shows a wrong Type
            // fails with the right Id.
            Assert.False(Manager().IsPeltaroPLCDevice(new XSDeviceIdentification { Type = 4096, Id = "9999 0001", Version = "1.0.0.0" }));
            Assert.False(Manager().IsPeltaroPLCDevice(new XSDeviceIdentification { Type = 4097, Id = "1057 0001", Version = "1.0.0.0" }));
        }

        [Fact]
        public void PlcFileLookups()
        {
            var saved = Thread.CurrentThread.CurrentUICulture;
            // The description assertions expect English text, so the UI culture is pinned to "en";
            // the finally block restores it even when an assertion throws.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
            try
            {
                var file = PLCDeviceDescriptDefine.InstancePLCData;
                Assert.Equal(8, file[Plc].MaxEtherCatAxis);
                // An unknown model gives null instead of throwing.
                Assert.Null(file["nothing"]);
                Assert.StartsWith("PTR series PLC", file.GetDeviceDescription(PlcId));
                // An unknown identification gives an empty description, not null.
                Assert.Equal("", file.GetDeviceDescription(new XSDeviceIdentification { Type = 1, Id = "x", Version = "1.0.0.0" }));
                Assert.Equal("PTR-2416T.png", file.GetDevicePictureName(PlcId));
                Assert.True(file.TryGetDevicePatchDescription(PlcId, out string patch));
                Assert.StartsWith("Patch 1", patch);
                // A patch that has no entry (P2) fails, and so does a version with no patch part
                // at all.
                Assert.False(file.TryGetDevicePatchDescription(new XSDeviceIdentification { Type = 4096, Id = "1057 0001", Version = "3.5.17.0_1.0.0_P2" }, out patch));
                Assert.False(file.TryGetDevicePatchDescription(new XSDeviceIdentification { Type = 4096, Id = "1057 0001", Version = "3.5.17.0" }, out patch));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = saved;
            }
        }

        [Fact]
        public void BusLookup()
        {
            BusField buses = PLCDeviceDescriptDefine.InstancePLCData[Plc].busField;
            // The lookup has two levels: first the bus name, then the identify key within that
            // bus.
            BusInfo master = buses["MODBUS"]["master_identify"];
            Assert.Equal("90", master.DevType);
            Assert.Equal("92", master.ParentDevId.DevType);
            // A miss at either level returns null.
            Assert.Null(buses["MODBUS"]["none"]);
            Assert.Null(buses["NONE"]);
            Assert.NotEmpty(buses["ETHERCAT"].BusInfos);
        }

        [Fact]
        public void HardwareTreeLookup()
        {
            HardwareDev dev = DeviceTreeDescriptDefine.InstancePLCData[Plc];
            Assert.Equal(1, dev.cpu.EDModuleCount);
            Assert.Equal(8, dev.cpu.IOModuleCount);
            Assert.Contains(dev.cpu.CpuIoModule, m => m.name == "ETHERCAT_MODULE");
            Assert.Null(DeviceTreeDescriptDefine.InstancePLCData["nothing"]);
        }

        [Fact]
        public void ImagesFallBackToDefault()
        {
            var images = FileHelper.Instance;
            // An unknown name still returns a non-null default image, and the COM interface image
            // differs from it.
            var fallback = images.TryGetImage("no such picture");
            Assert.NotNull(fallback);
            Assert.NotSame(fallback, images.TryGetImage(InterfaceType.IT_COM, "anything"));
            // Ethernet and EtherNet/IP resolve to the same image object.
            Assert.Same(images.TryGetImage(InterfaceType.IT_ETHERNET, "x"), images.TryGetImage(InterfaceType.IT_ETHERNETIP, "y"));
            // An EtherCAT device name resolves to the same image as its base name, for example
            // "DS5C1_20EC" to "DS5C1" and "LC3_AP_EC" to "LC3-AP".
            Assert.Same(images.TryGetImage("DS5C1"), images.TryGetImage(InterfaceType.IT_ETHERCAT, "DS5C1_20EC"));
            Assert.Same(images.TryGetImage("LC3-AP"), images.TryGetImage(InterfaceType.IT_ETHERCAT, "LC3_AP_EC"));
            // PLC image lookup has no default and returns null on a miss.
            Assert.Null(images.TryGetPLCImage("no such picture"));
        }

        [Fact]
        public void VersionsParseAndOrder()
        {
            var v = new XSDeviceIdentification { Version = "3.5.17.0_1.2.3_P4_20240301" };
            Assert.True(v.IsXSVersionFormat);
            Assert.Equal("1.2.3", v.VerisonDetialInfo.OfficialVersion);
            Assert.Equal("P4", v.VerisonDetialInfo.PatchNum);
            Assert.Equal("1.0.0", new XSDeviceIdentification { Version = "3.5.17.0" }.VerisonDetialInfo.OfficialVersion);
            Assert.False(new XSDeviceIdentification { Version = "V1.0" }.IsXSVersionFormat);

            string[] order = { "V1.0", "3.5.17.0", "3.5.17.0_1.0.0_P2", "3.5.17.0_1.0.0_P10", "3.5.17.0_1.9.0", "3.5.17.0_1.10.0" };
            // Reversed input is sorted with the type's own ordering. The non-XS "V1.0" comes
            // first, and parts compare numerically, so P2 sorts before P10 and 1.9.0 before
            // 1.10.0.
            var sorted = order.Reverse().Select(s => new XSDeviceIdentification { Version = s }).OrderBy(x => x).Select(x => x.Version);
            Assert.Equal(order, sorted.ToArray());
        }
    }
}
