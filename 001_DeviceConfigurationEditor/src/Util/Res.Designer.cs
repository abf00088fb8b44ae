namespace DeviceConfigurationEditor.Util
{
	using System.ComponentModel;


	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]

	internal class Res
	{
		
		private static global::System.Resources.ResourceManager resourceMan;
		
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		
		internal Res()
		{
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if ((resourceMan == null))
				{
					resourceMan = new global::System.Resources.ResourceManager("DeviceConfigurationEditor.Utilty.Res", typeof(Res).Assembly);
				}
				return resourceMan;
			}
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}
		public static string RefreshCharacter {
			get {
				return ResourceManager.GetString("RefreshCharacter", resourceCulture);
			}
		}
		public static string ListOfInputAndOutputModule {
			get {
				return ResourceManager.GetString("ListOfInputAndOutputModule", resourceCulture);
			}
		}
		public static string BDmodule {
			get {
				return ResourceManager.GetString("BDmodule", resourceCulture);
			}
		}
		public static string EDmodule {
			get {
				return ResourceManager.GetString("EDmodule", resourceCulture);
			}
		}
		public static string DigitalInputModule {
			get {
				return ResourceManager.GetString("DigitalInputModule", resourceCulture);
			}
		}
		public static string DigitalOutputModule {
			get {
				return ResourceManager.GetString("DigitalOutputModule", resourceCulture);
			}
		}
		public static string DigitalIOModule {
			get {
				return ResourceManager.GetString("DigitalIOModule", resourceCulture);
			}
		}
		public static string AnalogInputModule {
			get {
				return ResourceManager.GetString("AnalogInputModule", resourceCulture);
			}
		}
		public static string AnalogOutputModule {
			get {
				return ResourceManager.GetString("AnalogOutputModule", resourceCulture);
			}
		}
		public static string AnalogIOModule {
			get {
				return ResourceManager.GetString("AnalogIOModule", resourceCulture);
			}
		}
		public static string TemperatureModule {
			get {
				return ResourceManager.GetString("TemperatureModule", resourceCulture);
			}
		}
		public static string WeighingModule {
			get {
				return ResourceManager.GetString("WeighingModule", resourceCulture);
			}
		}
		public static string SpecialModule {
			get {
				return ResourceManager.GetString("SpecialModule", resourceCulture);
			}
		}
		public static string ListOfNetworkConnectedDevices {
			get {
				return ResourceManager.GetString("ListOfNetworkConnectedDevices", resourceCulture);
			}
		}
		public static string SerialPort {
			get {
				return ResourceManager.GetString("SerialPort", resourceCulture);
			}
		}
		public static string Delete {
			get {
				return ResourceManager.GetString("Delete", resourceCulture);
			}
		}
		public static string Copy {
			get {
				return ResourceManager.GetString("Copy", resourceCulture);
			}
		}
		public static string Paste {
			get {
				return ResourceManager.GetString("Paste", resourceCulture);
			}
		}
		public static string Revoke {
			get {
				return ResourceManager.GetString("Revoke", resourceCulture);
			}
		}
		public static string Redo {
			get {
				return ResourceManager.GetString("Redo", resourceCulture);
			}
		}
		public static string CPUFrame {
			get {
				return ResourceManager.GetString("CPUFrame", resourceCulture);
			}
		}
		public static string EtherCatFrame {
			get {
				return ResourceManager.GetString("EtherCatFrame", resourceCulture);
			}
		}
		public static string CANOpenFrame {
			get {
				return ResourceManager.GetString("CANOpenFrame", resourceCulture);
			}
		}
		public static string ExistEmptySlot {
			get {
				return ResourceManager.GetString("ExistEmptySlot", resourceCulture);
			}
		}
		public static string ModuleMustBeAttachedAfterTheSlaveModule {
			get {
				return ResourceManager.GetString("ModuleMustBeAttachedAfterTheSlaveModule", resourceCulture);
			}
		}
		public static string TheDeviceDoesNotSupportLocalExpansion {
			get {
				return ResourceManager.GetString("TheDeviceDoesNotSupportLocalExpansion", resourceCulture);
			}
		}
		public static string TheMaximumSupportedNumberOfLeftExtensionsIs {
			get {
				return ResourceManager.GetString("TheMaximumSupportedNumberOfLeftExtensionsIs", resourceCulture);
			}
		}
		public static string TheMaximumSupportedNumberOfRightExtensionsIs {
			get {
				return ResourceManager.GetString("TheMaximumSupportedNumberOfRightExtensionsIs", resourceCulture);
			}
		}
		public static string TheMaximumSupportedNumberOfMediumExtensionsIs {
			get {
				return ResourceManager.GetString("TheMaximumSupportedNumberOfMediumExtensionsIs", resourceCulture);
			}
		}
		public static string PleaseDeleteTheModule {
			get {
				return ResourceManager.GetString("PleaseDeleteTheModule", resourceCulture);
			}
		}
		public static string InsertOntologyExtensionModule {
			get {
				return ResourceManager.GetString("InsertOntologyExtensionModule", resourceCulture);
			}
		}
		public static string InsertRemoteIOModule {
			get {
				return ResourceManager.GetString("InsertRemoteIOModule", resourceCulture);
			}
		}
		public static string HardwareConfiguration {
			get {
				return ResourceManager.GetString("HardwareConfiguration", resourceCulture);
			}
		}
		public static string NetworkConfiguration {
			get {
				return ResourceManager.GetString("NetworkConfiguration", resourceCulture);
			}
		}
		public static string ConfigureDeviceInformationOutput {
			get {
				return ResourceManager.GetString("ConfigureDeviceInformationOutput", resourceCulture);
			}
		}
		public static string MachineSlotNumber {
			get {
				return ResourceManager.GetString("MachineSlotNumber", resourceCulture);
			}
		}
		public static string DeviceName {
			get {
				return ResourceManager.GetString("DeviceName", resourceCulture);
			}
		}
		public static string Describe {
			get {
				return ResourceManager.GetString("Describe", resourceCulture);
			}
		}
		public static string OpenTheEditingInterface {
			get {
				return ResourceManager.GetString("OpenTheEditingInterface", resourceCulture);
			}
		}
		public static string Insert {
			get {
				return ResourceManager.GetString("Insert", resourceCulture);
			}
		}
		public static string Device {
			get {
				return ResourceManager.GetString("Device", resourceCulture);
			}
		}
		public static string AlreadyExists {
			get {
				return ResourceManager.GetString("AlreadyExists", resourceCulture);
			}
		}
		public static string ReplaceOrNot {
			get {
				return ResourceManager.GetString("ReplaceOrNot", resourceCulture);
			}
		}
		public static string Tip {
			get {
				return ResourceManager.GetString("Tip", resourceCulture);
			}
		}
		public static string ConfirmRemoval {
			get {
				return ResourceManager.GetString("ConfirmRemoval", resourceCulture);
			}
		}
		public static string OfWhich {
			get {
				return ResourceManager.GetString("OfWhich", resourceCulture);
			}
		}
		public static string MultifunctionalNetworkPort {
			get {
				return ResourceManager.GetString("MultifunctionalNetworkPort", resourceCulture);
			}
		}
		public static string AreYouSureToSwitchToTheMultiFunctionalNetworkPort {
			get {
				return ResourceManager.GetString("AreYouSureToSwitchToTheMultiFunctionalNetworkPort", resourceCulture);
			}
		}
		public static string MODBUSMasterStation {
			get {
				return ResourceManager.GetString("MODBUSMasterStation", resourceCulture);
			}
		}
		public static string FreeAgreement {
			get {
				return ResourceManager.GetString("FreeAgreement", resourceCulture);
			}
		}
		public static string MODBUSSlaveStation {
			get {
				return ResourceManager.GetString("MODBUSSlaveStation", resourceCulture);
			}
		}
		public static string MODBUSSlaveStation_PELTARO {
			get {
				return ResourceManager.GetString("MODBUSSlaveStation_PELTARO", resourceCulture);
			}
		}
		public static string CANOpenMaster {
			get {
				return ResourceManager.GetString("CANOpenMaster", resourceCulture);
			}
		}
		public static string CANBus {
			get {
				return ResourceManager.GetString("CANBus", resourceCulture);
			}
		}
		public static string ModbusTCPMasterStation {
			get {
				return ResourceManager.GetString("ModbusTCPMasterStation", resourceCulture);
			}
		}
		public static string ModbusTCPSlave_PELTARO {
			get {
				return ResourceManager.GetString("ModbusTCPSlave_PELTARO", resourceCulture);
			}
		}
		public static string ModbusTCPSlave_Other {
			get {
				return ResourceManager.GetString("ModbusTCPSlave_Other", resourceCulture);
			}
		}
		public static string EtherCATMasterStation {
			get {
				return ResourceManager.GetString("EtherCATMasterStation", resourceCulture);
			}
		}
		public static string EthernetIpMasterStation {
			get {
				return ResourceManager.GetString("EthernetIpMasterStation", resourceCulture);
			}
		}
		public static string EthernetIpSlaveStation {
			get {
				return ResourceManager.GetString("EthernetIpSlaveStation", resourceCulture);
			}
		}
		public static string DeviceNotSupported {
			get {
				return ResourceManager.GetString("DeviceNotSupported", resourceCulture);
			}
		}
		public static string PleaseDelete {
			get {
				return ResourceManager.GetString("PleaseDelete", resourceCulture);
			}
		}
		public static string TheDeviceCannotBeFound {
			get {
				return ResourceManager.GetString("TheDeviceCannotBeFound", resourceCulture);
			}
		}
		public static string TheDeviceManufacturerIsDifferentAndCannotUpdateTheDevice {
			get {
				return ResourceManager.GetString("TheDeviceManufacturerIsDifferentAndCannotUpdateTheDevice", resourceCulture);
			}
		}
		public static string EtherCATSupportsMaximumNumberOfAxes {
			get {
				return ResourceManager.GetString("EtherCATSupportsMaximumNumberOfAxes", resourceCulture);
			}
		}
		public static string Repeat {
			get {
				return ResourceManager.GetString("Repeat", resourceCulture);
			}
		}
		public static string DuplicateStationNumber {
			get {
				return ResourceManager.GetString("DuplicateStationNumber", resourceCulture);
			}
		}
		public static string AbnormalNumberOfCommunicationPortsPleaseDelete {
			get {
				return ResourceManager.GetString("AbnormalNumberOfCommunicationPortsPleaseDelete", resourceCulture);
			}
		}
		public static string IOModule {
			get {
				return ResourceManager.GetString("IOModule", resourceCulture);
			}
		}
		public static string strCollpaseAppCmdName {
			get {
				return ResourceManager.GetString("strCollpaseAppCmdName", resourceCulture);
			}
		}
		public static string UnsupportToInsertInDeviceTree {
			get {
				return ResourceManager.GetString("UnsupportToInsertInDeviceTree", resourceCulture);
			}
		}
		public static string CONFIGURATION_DEV_INFO_VIEW_NAME {
			get {
				return ResourceManager.GetString("CONFIGURATION_DEV_INFO_VIEW_NAME", resourceCulture);
			}
		}
		public static string ReciveDataBuff {
			get {
				return ResourceManager.GetString("ReciveDataBuff", resourceCulture);
			}
		}
		public static string SendDataBuff {
			get {
				return ResourceManager.GetString("SendDataBuff", resourceCulture);
			}
		}
		public static string TheDeviceTypeIsDifferentAndCannotBeUpdated {
			get {
				return ResourceManager.GetString("TheDeviceTypeIsDifferentAndCannotBeUpdated", resourceCulture);
			}
		}
		public static string TheDeviceIDIsDifferentAndCannotBeUpdated {
			get {
				return ResourceManager.GetString("TheDeviceIDIsDifferentAndCannotBeUpdated", resourceCulture);
			}
		}
		public static string UpgradeFreeCOM {
			get {
				return ResourceManager.GetString("UpgradeFreeCOM", resourceCulture);
			}
		}
	}
}
