/*
 * Tests the plug-in's post-build configuration check end to end. Each test sets up a project on
 * the maker's PLC through NewPlcProject and adds devices through the plug-in's own
 * CommonClass.CreateDeviceObject, so its network and local-bus data follow each addition. It then
 * runs Build and asserts the texts, the order and the object Guids of the messages in the
 * plug-in's category. Modify edits a configuration object through the object manager's
 * modify-and-set pair. Two tests change the static PLC device-file data and put it back in a
 * finally block, because that data outlives a single test.
 */
using System;
using System.Linq;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Device;
using _3S.CoDeSys.Core.Messages;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Host;
using DeviceConfigurationEditor.Controller;
using DeviceConfigurationEditor.HardworkConfigObject;
using SyviNia.PLCDeviceInfoFile;
using Xunit;

namespace DeviceConfigurationEditor.Tests
{
    /// <summary>Issue 9: after a build the plug-in checks the configuration and posts its errors.</summary>
    public class BuildCheckTests : HostTest
    {
        /// <summary>
        /// A project of the maker's PLC whose network configuration has the PLC's ports (as the network
        /// editor sets them up when it opens), with the device tree as the active view: the plug-in then
        /// syncs its network data as devices are added.
        /// </summary>
        private void NewPlcProject()
        {
            NewProject();
            // The call runs inside Modify, so the ports that InitNetworkConfigAccess writes from
            // the PLC's device info and the project's local-bus object are stored with SetObject.
            Modify<NetworkConfigAccess>(network => CommonClass.InitNetworkConfigAccess(
                CommonClass.DeviceManager.ThisPLCDeviceInfo(), network, (LoaclBusAccess)Find<LoaclBusAccess>().Object));
            // This is set last, after the ports exist, so every later Add is synced against them.
            Frame.ActiveView = Navigator;
        }

        /// <summary>Adds the installed device through the plug-in (name from its description; comPort for port devices).</summary>
        private static Guid Add(Guid parent, int type, string id, int comPort = 0)
        {
            // First throws if no installed device has this type and id, so a test that names an
            // uninstalled device fails here and not in the build.
            IDeviceDescription device = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository2>().GetAllDevices()
                .First(d => d.DeviceIdentification.Type == type && d.DeviceIdentification.Id == id);
            // The version and name come from the installed description, so callers give only type
            // and id. The returned Guid lets calls nest, as in Add(Add(...), ...).
            return CommonClass.CreateDeviceObject(parent, type, id, device.DeviceIdentification.Version, device.DeviceInfo.Name, -1, comPort);
        }

        private void Modify<T>(Action<T> change)
        {
            // Gets the first object of type T as a modifiable copy. The change is applied to that
            // copy's object, and SetObject(meta, true) writes the copy back.
            IMetaObject meta = Objects.GetObjectToModify(Project.Handle, Find<T>().ObjectGuid);
            change((T)meta.Object);
            Objects.SetObject(meta, true);
        }

        /// <summary>Build ▸ Build, then the messages of the plug-in's category.</summary>
        private static IMessage[] Build()
        {
            // Runs the host's Build command, after which the plug-in posts its check results.
            HostCommands.Build();
            // Creating the category from this Guid yields the plug-in's category. Only its
            // messages are returned, so other messages from the build never reach the assertions.
            var category = ComponentManager.Singleton.CreateInstance<IMessageCategory>(new Guid("{2B538967-F477-4CF4-87FE-CB00009D3CF4}"));
            return ((MessageStorage)SystemInstances.MessageStorage).GetMessages(category);
        }

        /// <summary>
        /// Reduces messages to their texts so whole lists can be compared in order.
        /// </summary>
        private static string[] Texts(IMessage[] messages) { return messages.Select(m => m.Text).ToArray(); }

        /// <summary>A Modbus master with two slaves of the same (default) station number.</summary>
        private static Guid[] ModbusSlaves()
        {
            // A type 92 device is added at the root with comPort 1, and the type 90 device under
            // it is the master. Both slaves are the same installed device, so they share a station
            // number.
            Guid master = Add(Add(Guid.Empty, 92, "0000 0001", 1), 90, "0000 0001");
            return new[] { Add(master, 91, "1057 9101"), Add(master, 91, "1057 9101") };
        }

        [Fact]
        public void EachBuildStartsFromAnEmptyCategory()
        {
            NewPlcProject();
            Guid[] slaves = ModbusSlaves();
            // A second build again gives exactly one message, not two, so earlier results are
            // cleared before each check.
            Assert.Single(Build());
            Assert.Single(Build());

            // Removing the second slave removes the duplicate, and the third build is empty.
            Objects.RemoveObject(Project.Handle, slaves[1]);
            Assert.Empty(Build());
        }

        [Fact]
        public void MoreEtherCatAxesThanThePlcSupportsIsAnErrorOnTheFirstMaster()
        {
            NewPlcProject();
            Guid master = Add(Guid.Empty, 64, "0000 0001");
            Guid drive = Add(master, 65, "100000_10F4094000010000");
            // Adds type 1027 devices under the drive until the plug-in counts 8 EtherCAT axes. At
            // exactly 8 the build is clean.
            while (CommonClass.DeviceManager.GetEtherCatAxisNum() < 8)
                Add(drive, 1027, "0000 0001");
            Assert.Empty(Build());

            // The ninth axis goes over the limit. The error is posted on the master, not on the
            // drive or the axis.
            Add(drive, 1027, "0000 0001");
            IMessage message = Assert.Single(Build());
            Assert.Equal("The maximum number of EtherCAT axes supported is 8", message.Text);
            Assert.Equal(master, message.ObjectGuid);
            Assert.Equal(Severity.Error, message.Severity);
        }

        [Fact]
        public void DuplicateStationNumbersAndIpsAreOneErrorEach()
        {
            NewPlcProject();
            Guid[] modbus = ModbusSlaves();
            Guid ethernet = Add(Guid.Empty, 110, "0000 0001", 1);
            Guid tcpMaster = Add(ethernet, 88, "0000 0001");
            Guid[] tcp = { Add(tcpMaster, 89, "1057 8901"), Add(tcpMaster, 89, "1057 8901"), Add(tcpMaster, 89, "1057 8901") };
            Guid scanner = Add(ethernet, 100, "0000 0001");
            Guid[] eip = { Add(scanner, 101, "1057 1011"), Add(scanner, 101, "1057 1011") };

            // The TCP master has three slaves with one IP but gets one message, so each duplicate
            // group yields a single error, posted on the group's second device.
            IMessage[] messages = Build();
            Assert.Equal(new[] { "MOUBUS duplicate station number", "MODBUSTCP IP repeated: 192.168.1.10", "EtherNet/IP IP repeated: 192.168.1.20" }, Texts(messages));
            Assert.Equal(new[] { modbus[1], tcp[1], eip[1] }, messages.Select(m => m.ObjectGuid));
        }

        [Fact]
        public void EmptySlotsAndACouplerWithoutModulesAreErrors()
        {
            NewPlcProject();
            Add(Add(Guid.Empty, 40102, "1057 0102"), 40203, "1003");
            Guid master = Add(Guid.Empty, 64, "0000 0001");
            Add(master, 65, "100000_10F4093000010000");
            Add(Add(master, 65, "100000_10F4093000010000"), 68, "1006");
            // With every module in its default slot, only the drive added without a module under
            // it is reported.
            Assert.Equal(new[] { "Modules must be attached after the slave module" }, Texts(Build()));

            // The hardware editor puts a module into the slot it is dropped on: here slot 2, slot 1 stays empty.
            Modify<LoaclBusAccess>(local => local.EXCfgs.moduleCfg[0].slotNum = 2);
            // Does the same slot move for the module of the second slave in the first mode of the
            // EtherCAT port.
            Modify<NetworkConfigAccess>(network => network.comDevs.First(c => c.comType == SyviNia.InterfaceType.IT_ETHERCAT)
                .comModes[0].slaveDevices[1].moduleConfig[0].slotNum = 2);
            IMessage[] messages = Build();
            // Each moved module leaves a slot empty and gives one error of its own. The third
            // message is the local-bus one and is posted on the local-bus object itself.
            Assert.Equal(new[] { "There is an empty slot", "Modules must be attached after the slave module", "There is an empty slot" }, Texts(messages));
            Assert.Equal(Find<LoaclBusAccess>().ObjectGuid, messages[2].ObjectGuid);
        }

        [Fact]
        public void PortsBeyondWhatThePlcOffersAreErrors()
        {
            NewPlcProject();
            Add(Guid.Empty, 64, "0000 0001");
            Guid surplusMaster = Add(Guid.Empty, 64, "0000 0001");
            Guid ethernet = Add(Guid.Empty, 110, "0000 0001", 1);
            Add(ethernet, 120, "0000 0001");
            Guid surplusAdapter = Add(ethernet, 120, "0000 0001");
            Guid modbusWithoutCom = Add(Add(Guid.Empty, 92, "0000 0001"), 90, "0000 0001");

            // The first master and the first adapter fit the PLC's ports. The surplus second
            // master and second adapter are reported, and so is the Modbus master whose parent was
            // added without a comPort.
            IMessage[] messages = Build();
            Assert.Equal(new[]
            {
                "PTR-2416T does not support EtherCAT(EtherCAT_Master_1), please delete it",
                "PTR-2416T does not support MODBUSModbus_Master, please delete it",
                "PTR-2416T does not support EtherNet/IP(EtherNetIP_Adapter_1), please delete it",
            }, Texts(messages));
            Assert.Equal(new[] { surplusMaster, modbusWithoutCom, surplusAdapter }, messages.Select(m => m.ObjectGuid));
        }

        [Fact]
        public void ABusThePlcDoesNotOfferIsAnErrorNamingTheBus()
        {
            NewPlcProject();
            Guid manager = Add(Add(Guid.Empty, 15, "0000 0001"), 16, "0000 0001");
            // A PLC whose entry in the PLC device file has no CAN interface.
            ElectricalInterface plcInterfaces = PLCDeviceDescriptDefine.InstancePLCData["PTR-2416T"].elecInterface;
            // The original array is kept so the finally block can restore it.
            Interface[] interfaces = plcInterfaces.Interfaces;
            // Drops every IT_CAN entry from the shared PLC data, so this PLC appears to offer no
            // CAN bus.
            plcInterfaces.Interfaces = interfaces.Where(i => i.interfaceType != (int)SyviNia.InterfaceType.IT_CAN).ToArray();
            try
            {
                // The error names the missing bus and is posted on the inner device added under
                // the outer one.
                IMessage message = Assert.Single(Build());
                Assert.Equal("PTR-2416T does not support CAN, please delete it", message.Text);
                Assert.Equal(manager, message.ObjectGuid);
            }
            finally
            {
                // The data is static, so without this restore later tests would see a PLC without
                // CAN.
                plcInterfaces.Interfaces = interfaces;
            }
        }

        [Fact]
        public void MoreExpansionModulesThanTheCpuSupportsAreErrors()
        {
            NewPlcProject();
            Guid left = Add(Guid.Empty, 40397, "1057 0397");
            Guid middle = Add(Guid.Empty, 40398, "1057 0398");
            Guid right = Add(Guid.Empty, 40102, "1057 0102");
            Add(left, 40202, "1002");
            Add(middle, 40201, "1001");
            // One left module, one middle module and eight right modules are the limits, and at
            // these counts the build is clean.
            for (int i = 0; i < 8; i++)
                Add(right, 40203, "1003");
            Assert.Empty(Build());

            // One more module on each holder puts all three over their limits, giving one error
            // each in left, middle, right order.
            Add(left, 40202, "1002");
            Add(middle, 40201, "1001");
            Add(right, 40203, "1003");
            Assert.Equal(new[]
            {
                "The maximum supported number of left extensions is 1",
                "The maximum supported number of middle extensions is 1",
                "The maximum supported number of right extensions is 8",
            }, Texts(Build()));
        }

        [Fact]
        public void AnotherMakersPlcGetsNoChecks()
        {
            // No network ports are set up and the PLC is not the maker's, so even two identical
            // devices at the root produce no message.
            NewProject(OtherPlc);
            AddDevice(Root.ObjectGuid, 64, "0000 0001", "3.5.17.0");
            AddDevice(Root.ObjectGuid, 64, "0000 0001", "3.5.17.0");
            Assert.Empty(Build());
        }

        [Fact]
        public void APlcMissingFromThePlcDeviceFileDoesNotBreakTheBuild()
        {
            NewPlcProject();
            Guid[] slaves = ModbusSlaves();
            PlcDevice plc = PLCDeviceDescriptDefine.InstancePLCData["PTR-2416T"];
            // After the rename, the PLC's name no longer matches its entry. The build must still
            // run and still report the Modbus duplicate.
            plc.name = "PTR-2416T (not in the file)";
            try
            {
                Assert.Equal(slaves[1], Assert.Single(Build()).ObjectGuid);
            }
            finally
            {
                // Restored in finally because the PLC data is shared by every test.
                plc.name = "PTR-2416T";
            }
        }
    }
}
