using System;

namespace Zalmenia.MacOTA.Lib
{
    /// <summary>
    /// Constant declaration file, contains Enum, struct...
    /// </summary>
    public class Constant
    {
        internal const int DataLength = 32;
        internal const byte ReadDataBaseLength = 0x80;
        internal const int StandardReadWaitTime = 150;
        /// <summary>
        /// DestinationAddress 0x6f is 0x6e with bit 0 set. This is the same write/read pairing that
        /// the I2C addresses in ScalerMTKConstant follow.
        /// </summary>
        internal const byte MonitorSlaveSourceAddress = 0x6e;
        internal const byte SourceAddress = 0x51;
        internal const byte DestinationAddress = 0x6f;
        internal const ushort GetInfoLength = 9;
        /// <summary>
        /// This is the same number as ScalerMTKConstant.TimeoutReadState, but the two are separate
        /// constants, so changing one leaves the other as it is.
        /// </summary>
        internal const int DefaultTimeout = 177;
        internal const int i1K = 1024;
        /// <summary>
        /// BankSize is 1024 * 64 = 65,536. MaxProgramSize is 1024 * 1024 * 32 = 33,554,432, which
        /// is exactly 512 banks. Both are constant expressions, so a product past int.MaxValue
        /// would be a compile error rather than a silent wrap.
        /// </summary>
        internal const int BankSize = i1K * 64;
        internal const int MaxProgramSize = i1K * i1K * 32;
        /// <summary>
        /// The string values are the keys; only the constant names can be renamed freely.
        /// PropertyName_DualImage carries the text "DualImageBank", not "DualImage".
        /// </summary>
        internal const string PropertyName_ScalerIC = "ScalerIC";
        internal const string PropertyName_ModelName = "ModelName";
        internal const string PropertyName_PanelName = "PanelName";
        internal const string PropertyName_BOMString = "BOMString";
        internal const string PropertyName_FWVersion = "FWVersion";
        internal const string PropertyName_DualImage = "DualImageBank";
        internal const string PropertyName_BootFlagAddress = "BootFlagAddress";
        internal const string PropertyName_ScalerName = "ScalerName";
        /// <summary>
        /// Verbatim strings keep the backslashes literal. Without the @, sequences such as \C would
        /// be invalid escapes and fail to compile.
        /// </summary>
        internal const string RegistrySubKey_DISPLAY_LocalMachine = @"SYSTEM\CurrentControlSet\Enum\DISPLAY";
        internal const string RegistrySubKey_DISPLAY_DeviceParameters = @"Device Parameters";
        internal const string RegistryValue_DISPLAY_EDID = "EDID";
        /// <summary>
        /// This is static readonly rather than const because new IntPtr(-1) is not a compile-time
        /// constant. The value is the all-ones pointer.
        /// </summary>
        internal static readonly IntPtr INVALID_HANDLE = new IntPtr(-1);

        /// <summary>
        /// Scaler Vendor
        /// </summary>
        public enum Brand
        {
            /// <summary>
            /// Unknown is 0, so default(Brand) and any unset field read as Unknown.
            /// </summary>
            Unknown = 0,
            PHILIPS = 0x1,
            /// <summary>
            /// Members are distinct powers of two: PHILIPS is 1 and AOC is 0x1 &lt;&lt; 1 = 2.
            /// Keeping that pattern, the next member would be 0x1 &lt;&lt; 2 = 4 so that no bits
            /// overlap.
            /// </summary>
            AOC = 0x1 << 1,
        }

        /// <summary>
        /// Device type
        /// </summary>
        public enum DeviceType
        {
            /// <summary>
            /// Every member has an explicit value, so reordering them does not change the stored
            /// numbers. Unknown = 0 is also the default value of the enum.
            /// </summary>
            Unknown = 0,
            Monitor = 1,
            Billboard = 2,
            Camera = 3,
            Audio = 4,
            USBHub = 5,
            PDControl = 6,
            PowerSensor2 = 7,
            Ambiglow = 8,
        }

        /// <summary>
        /// Error code for all Functional result
        /// </summary>
        public enum ErrorCode: uint
        {
            /// <summary>
            /// Success
            /// </summary>
            Success = 0x0000_0000,

            /// <summary>
            /// Target not necessary for the update (ex. already in the higher or same version)
            /// </summary>
            NotNecessary = 0xA000_0001,

            /// <summary>
            /// Target already did the step, not repeat to execute
            /// </summary>
            AlreadyDid = 0xA000_0002,

            /// <summary>
            /// Status - Debug
            /// </summary>
            Debug = 0xA001_0000,

            /// <summary>
            /// Status - Information
            /// </summary>
            Information = 0xA001_0001,

            /// <summary>
            /// Status - Warning
            /// </summary>
            Warning = 0xA001_0002,

            /// <summary>
            /// Status - Error
            /// </summary>
            Error = 0xA001_0003,

            /// <summary>
            /// Status - Fatal
            /// </summary>
            Fatal = 0xA001_0004,
            /// <summary>
            /// Status - Unknown HardwareIDs, unrecognized device
            /// </summary>
            NotSupport = 0xA001_0005,

            /// <summary>
            /// Status - GenesysWinusb driver installation Success
            /// </summary>
            Success_InstallDriver = 0x1000_0001,

            /// <summary>
            /// Status - GenesysWinusb driver uninstallation Success
            /// </summary>
            Success_UninstallDriver = 0x1000_0002,

            /// <summary>
            /// Status - GenesysWinusb driver uninstallation Success,
            ///          GenesysWinusb driver installation Success
            /// </summary>
            Success_UninstallInstallDriver = 0x1000_0003,

            /// <summary>
            /// Fail - GenesysWinusb driver installation Fail - UnknownError
            /// </summary>
            Fail_InstallDriver = 0xEA00_0001,

            /// <summary>
            /// Fail - GenesysWinusb driver uninstallation Fail - UnknownError
            /// </summary>
            Fail_UninstallDriver = 0xEA00_0002,

            /// <summary>
            /// Fail - GenesysWinusb driver uninstallation Fail - UnknownError,
            /// </summary>
            Fail_UninstallInstallDriver = 0xEA00_0003,

            /// <summary>
            /// Fail - DeviceIni: Scanning device fail
            /// </summary>
            Fail_DeviceIni_NoDevice = 0xE000_0001,

            /// <summary>
            /// Fail - DeviceIni: There is no opened device.
            /// </summary>
            Fail_DeviceIni_NoDeviceCanOpen = 0xE000_0002,

            /// <summary>
            /// Fail - DeviceIni: There is no opened device.
            /// </summary>
            Fail_DeviceIni_NotSupport = 0xE000_0003,

            /// <summary>
            /// Fail - OpenUsbHubDevice: CreateFile fail: InvalidHandleValue
            /// </summary>
            Fail_OpenDevice_CreateFile = 0xE000_1001,

            /// <summary>
            /// Fail - OpenUsbHubDevice: Functional WinUsb_Initialize fail
            /// </summary>
            Fail_OpenDevice_WinUsb_Initialize = 0xE000_1002,

            /// <summary>
            /// Fail - OpenRTDevice: Functional OpenHID fail
            /// </summary>
            Fail_OpenDevice_OpenHID = 0xE000_1003,

            /// <summary>
            /// Fail - OpenRTDevice: HIDI2CConfig Failed
            /// </summary>
            Fail_OpenDevice_HIDI2CConfig = 0xE000_1004,

            /// <summary>
            /// Fail - GetScalerIC: Scaler Type Invalid
            /// </summary>
            Fail_GetScalerIC_InvalidData = 0xE000_2001,

            /// <summary>
            /// Fail - GetScalerIC: Exception occurred.
            /// </summary>
            Fail_GetScalerIC_Exception = 0xE000_2002,

            /// <summary>
            /// Fail - GetScalerIC: Functional WinUsb_Initialize fail
            /// </summary>
            Fail_GetScalerIC_VIAToolHandlerNull = 0xE000_2004,

            /// <summary>
            /// Fail - GetInfo: Functional WinUsb_Initialize fail
            /// </summary>
            Fail_GetMonitorInfo_VIAToolHandlerNull = 0xE000_3001,

            /// <summary>
            /// Fail - GetInfo: Functional WinUsb_Initialize fail
            /// </summary>
            Fail_GetMonitorInfo_RTKVIAToolHandlerNull = 0xE000_3002,

            /// <summary>
            /// Fail - GetInfo: Get Scaler ID Failed
            /// </summary>
            Fail_GetMonitorInfo_UnknownScalerIC = 0xE000_3003,

            /// <summary>
            /// Fail - GetInfo: Get Model name Failed
            /// </summary>
            Fail_GetMonitorInfo_GetModelName = 0xE000_3004,

            /// <summary>
            /// Fail - GetInfo: Get Panel name Failed
            /// </summary>
            Fail_GetMonitorInfo_GetPanelName = 0xE000_3005,

            /// <summary>
            /// Fail - GetInfo: Get Dual Image Failed
            /// </summary>
            Fail_GetMonitorInfo_GetDualImage = 0xE000_3006,

            /// <summary>
            /// Fail - GetInfo: Get Version Failed
            /// </summary>
            Fail_GetMonitorInfo_GetVersion = 0xE000_3007,

            /// <summary>
            /// Fail - GetInfo: Get boot flag address Failed
            /// </summary>
            Fail_GetMonitorInfo_GetBootFlagAddress = 0xE000_3008,

            /// <summary>
            /// Fail - GetMonitorInfo: Genesys read monitor failed
            /// </summary>
            Fail_GetMonitorInfo_Genesys = 0xE000_3009,

            /// <summary>
            /// Fail - GetMonitorInfo: Get hub type failed
            /// </summary>
            Fail_GetMonitorInfo_Default = 0xE000_300A,

            /// <summary>
            /// Fail - GetMonitorInfo: Get hub type failed
            /// </summary>
            Fail_GetMonitorInfo_FirmwareUpdating = 0xE000_300B,

            /// <summary>
            /// Fail - GetMonitorInfo: Exception
            /// </summary>
            Fail_GetMonitorInfo_Exception = 0xE000_300C,
            /// <summary>
            /// Fail - GetMonitorInfo: Unknown HubScalerType
            /// </summary>
            Fail_GetMonitorInfo_UnknownHubScalerType = 0xE000_300D,
            /// <summary>
            /// Fail - GetMonitorInfo: WriteRead Failed
            /// </summary>
            Fail_GetMonitorInfo_I2CWriteRead = 0xE000_300E,
            /// <summary>
            /// Fail - GetMonitorInfo: WriteRead Failed
            /// </summary>
            Fail_GetMonitorInfo_InvalidData = 0xE000_300F,
            /// <summary>
            /// Fail - GetModelName: Invalid Data
            /// </summary>
            Fail_GetModelName_InvalidData = 0xE001_1001,

            /// <summary>
            /// Fail - GetModelName: Exception occurred.
            /// </summary>
            Fail_GetModelName_Exception = 0xE001_1002,

            /// <summary>
            /// Fail - GetModelName: Exception occurred.
            /// </summary>
            Fail_GetModelName_NotTarget = 0xE001_1003,

            /// <summary>
            /// Fail - GetScalerType: Invalid Data
            /// </summary>
            Fail_GetScalerType_InvalidData = 0xE001_2001,

            /// <summary>
            /// Fail - GetScalerType: Exception occurred.
            /// </summary>
            Fail_GetScalerType_Exception = 0xE001_2002,

            /// <summary>
            /// Fail - GetBOMString: Invalid Data
            /// </summary>
            Fail_GetBOMString_InvalidData = 0xE001_3001,

            /// <summary>
            /// Fail - GetBOMString: Exception occurred.
            /// </summary>
            Fail_GetBOMString_Exception = 0xE001_3002,

            /// <summary>
            /// Fail - GetBOMString: Exception occurred.
            /// </summary>
            Fail_GetBOMString_NotSupport = 0xE001_3003,

            /// <summary>
            /// Fail - GetPanelName: Invalid Data
            /// </summary>
            Fail_GetPanelName_InvalidData = 0xE001_4001,

            /// <summary>
            /// Fail - GetPanelName: Exception occurred.
            /// </summary>
            Fail_GetPanelName_Exception = 0xE001_4002,

            /// <summary>
            /// Fail - GetDualImage: Invalid Data
            /// </summary>
            Fail_GetDualImage_InvalidData = 0xE001_5001,

            /// <summary>
            /// Fail - GetDualImage: Exception occurred.
            /// </summary>
            Fail_GetDualImage_Exception = 0xE001_5002,

            /// <summary>
            /// Fail - GetVersion: Invalid Data
            /// </summary>
            Fail_GetVersion_InvalidData = 0xE001_6001,

            /// <summary>
            /// Fail - GetVersion: Exception occurred.
            /// </summary>
            Fail_GetVersion_Exception = 0xE001_6002,

            /// <summary>
            /// Fail - GetBootFlagAddress: Invalid Data
            /// </summary>
            Fail_GetBootFlagAddress_InvalidData = 0xE001_7001,

            /// <summary>
            /// Fail - GetBootFlagAddress: Exception occurred.
            /// </summary>
            Fail_GetBootFlagAddress_Exception = 0xE001_7002,

            /// <summary>
            /// Fail - MonitorDevice: Argument Null
            /// </summary>
            Fail_MonitorDevice_ArgumentNull = 0xE001_8001,

            /// <summary>
            /// Fail - JsonExecuteByMonitorInfo: Handler Invalid Class
            /// </summary>
            Fail_Handler_InvalidClass = 0xE001_9001,

            /// <summary>
            /// Fail - OTA_JSON_FLOW: VIAHubScaler not found Upstream Cable
            /// </summary>
            Fail_OTA_JSON_FLOW_NoUpstreamCable = 0xE002_0001,

            /// <summary>
            /// Fail - OTA_JSON_FLOW: VIAHubScaler not found Upstream Cable
            /// </summary>
            Fail_OTA_JSON_FLOW_GetMonitorCount = 0xE002_0002,

            /// <summary>
            /// Fail - OTA_JSON_FLOW: Monitor not found under VIAHubScaler Upstream Cable
            /// </summary>
            Fail_OTA_JSON_FLOW_NoDisplays = 0xE002_0003,

            /// <summary>
            /// Fail - OTA_JSON_FLOW: VIAHubScaler found Upstream Cable wrong
            /// </summary>
            Fail_OTA_JSON_FLOW_WrongUpstreamCable = 0xE002_0004,

            /// <summary>
            /// Fail - FirmwareUpdate: Invalid file name
            /// </summary>
            Fail_FirmwareUpdate_InvalidFileName = 0xE002_1001,

            /// <summary>
            /// Fail - FirmwareUpdate: Invalid file size
            /// </summary>
            Fail_FirmwareUpdate_InvalidFileSize = 0xE002_1002,

            /// <summary>
            /// Fail - FirmwareUpdate: Read file fail
            /// </summary>
            Fail_FirmwareUpdate_ReadFile = 0xE002_1003,

            /// <summary>
            /// Fail - FirmwareUpdate: OTA flow fail
            /// </summary>
            Fail_FirmwareUpdate_OTAFlow = 0xE002_1004,

            /// <summary>
            /// Fail - OTAFlow: Function called parameter CurrentMonitor error.
            /// </summary>
            Fail_FirmwareUpdate_VIAToolHandlerNull = 0xE002_1005,

            /// <summary>
            /// Fail - OTAFlow: Function called parameter CurrentMonitor error.
            /// </summary>
            Fail_FirmwareUpdate_RTKVIAToolHandlerNull = 0xE002_1006,

            /// <summary>
            /// Fail - FirmwareUpdate: OTA flow fail,nothing but your try later
            /// </summary>
            Fail_FirmwareUpdate_Default = 0xE002_1007,

            /// <summary>
            /// Fail - OTAFlow: Not in the state to execute the action
            /// </summary>
            Fail_FirmwareUpdate_NotReady = 0xE002_1008,

            /// <summary>
            /// Fail - OTAFlow: Exception
            /// </summary>
            Fail_FirmwareUpdate_Exception = 0xE002_1009,

            /// <summary>
            /// Fail - OTAFlow: can not find extractFile or else
            /// </summary>
            Fail_FirmwareUpdate_CanNotFind = 0xE002_100A,

            /// <summary>
            /// Fail - OTAFlow: OTA flow ErrorReturnFromExe, such as CUpdateProcessWithJson.exe或者 07d3DP.exe
            /// </summary>
            Fail_FirmwareUpdate_ErrorReturnFromExe = 0xE002_100B,

            /// <summary>
            /// Fail - OTAFlow: OTA flow ErrorReturnFromExe, such as decompression fail
            /// </summary>
            Fail_FirmwareUpdate_Decompression = 0xE002_100C,

            ///<summary>Fail TryAction Repeat</summary>
            Fail_TryActionRepeat_Default = 0xE002_2001,

            /// <summary>
            /// Fail - OTAFlow: Enter IspMode Fail
            /// </summary>
            Fail_OTAFlow_Enter_IspMode = 0xE002_3001,

            /// <summary>
            /// Fail - OTA: ISP Read ID Fail
            /// </summary>
            Fail_OTAFlow_MST_ISPRead_ID = 0xE002_3002,

            /// <summary>
            /// Fail - OTAFlow: Program Erase Fail
            /// </summary>
            Fail_OTAFlow_ISP_ProgramErase = 0xE002_3003,

            /// <summary>
            /// Fail - OTAFlow: VerifyCheck Fail
            /// </summary>
            Fail_OTAFlow_ISP_VerifyCheck = 0xE002_3004,

            /// <summary>
            /// Fail - OTAFlow: Write Enable Fail
            /// </summary>
            Fail_OTAFlow_WriteEnable = 0xE002_3005,

            /// <summary>
            /// Fail - OTAFlow: Blanking Check Fail
            /// </summary>
            Fail_OTAFlow_BlankingCheck = 0xE002_3006,

            /// <summary>
            /// Fail - OTAFlow: Configure GPIO Fail
            /// </summary>
            Fail_OTAFlow_ConfigureGPIO = 0xE002_3007,

            /// <summary>
            /// Fail - OTAFlow: ISP Program Fail
            /// </summary>
            Fail_OTAFlow_ISP_Program = 0xE002_3008,

            /// <summary>
            /// Fail - OTAFlow: ISP CheckRegisterState Fail
            /// </summary>
            Fail_ISPFlow_CheckRegisterState = 0xE002_3009,

            /// <summary>
            /// Fail - OTAFlow: ISP CheckWriteProtect Fail
            /// </summary>
            Fail_ISPFlow_CheckWriteProtect = 0xE002_300A,

            /// <summary>
            /// Fail - OTAFlow: EnterISP Fail
            /// </summary>
            Fail_OTAFlow_EnterISP = 0xE002_4001,

            /// <summary>
            /// Fail - OTAFlow: SetDefaultValue Fail
            /// </summary>
            Fail_OTAFlow_SetDefaultValue = 0xE002_4002,

            /// <summary>
            /// Fail - OTAFlow: DetectFlashType Fail
            /// </summary>
            Fail_OTAFlow_DetectFlashType = 0xE002_4003,

            /// <summary>
            /// Fail - OTAFlow: DisableFlashHardwareWriteProtection Fail
            /// </summary>
            Fail_OTAFlow_DisableFlashHardwareWriteProtection = 0xE002_4004,

            /// <summary>
            /// Fail - OTAFlow: DisableFlashSoftwareWriteProtection Fail
            /// </summary>
            Fail_OTAFlow_DisableFlashSoftwareWriteProtection = 0xE002_4005,

            /// <summary>
            /// Fail - OTAFlow: EraseBootFlagSector Fail
            /// </summary>
            Fail_OTAFlow_EraseBootFlagSector = 0xE002_4006,

            /// <summary>
            /// Fail - OTAFlow: CheckEraseBootFlagCRC Fail
            /// </summary>
            Fail_OTAFlow_CheckEraseBootFlagCRC = 0xE002_4007,

            /// <summary>
            /// Fail - OTAFlow: WriteData Fail
            /// </summary>
            Fail_OTAFlow_WriteData = 0xE002_4008,

            /// <summary>
            /// Fail - OTAFlow: WriteBootFlag Fail
            /// </summary>
            Fail_OTAFlow_WriteBootFlag_ = 0xE002_4009,

            /// <summary>
            /// Fail - OTAFlow: EnableFlashSoftwareProtection Fail
            /// </summary>
            Fail_OTAFlow_EnableFlashSoftwareProtection = 0xE002_400A,

            /// <summary>
            /// Fail - OTAFlow: Reset Fail
            /// </summary>
            Fail_OTAFlow_Reset = 0xE002_400B,

            /// <summary>
            /// Fail - OTAFlow: RH_HidI2CConfig Fail
            /// </summary>
            Fail_OTAFlow_RH_HidI2CConfig = 0xE002_400C,

            /// <summary>
            /// Fail - OTAFlow: Load config file and write to hid config fail
            /// </summary>
            Fail_OTAFlow_HidIni = 0xE002_400D,

            /// <summary>
            /// Fail - OTAFlow: Set GPIO Value Fail
            /// </summary>
            Fail_OTAFlow_SetGPIO = 0xE002_400E,

            /// <summary>
            /// Fail - PDControl: OpenPDDevice Fail
            /// </summary>
            Fail_PD_OpenDevice = 0xE002_4100,

            /// <summary>
            /// Fail - PDControl: VENDOR_CMD_ENABLE Fail
            /// </summary>
            Fail_PD_VENDOR_CMD_ENABLE = 0xE002_4101,

            /// <summary>
            /// Fail - PDControl: GET_IC_STATUS Fail
            /// </summary>
            Fail_PD_GET_IC_STATUS = 0xE002_4102,

            /// <summary>
            /// Fail - PDControl: FLASH_ACCESS_ENABLE Fail
            /// </summary>
            Fail_PD_FLASH_ACCESS_ENABLE = 0xE002_4103,

            /// <summary>
            /// Fail - PDControl: WRITE_FLASH Fail
            /// </summary>
            Fail_PD_WRITE_FLASH = 0xE002_4104,

            /// <summary>
            /// Fail - PDControl: SMBUS_ISP_VALIDATION Fail
            /// </summary>
            Fail_PD_SMBUS_ISP_VALIDATION = 0xE002_4105,

            /// <summary>
            /// Fail - PDControl: SMBUS_ISP_VALIDATION Fail
            /// </summary>
            Fail_PD_RESET_TO_FLASH = 0xE002_4106,

            /// <summary>
            /// Fail - PDControl: SMBUS_ISP_VALIDATION Fail
            /// </summary>
            Fail_PD_ROM_ERASE = 0xE002_4107,

            /// <summary>
            /// Fail - USB HUB Bin File Count Not Equal API Hub Count
            /// </summary>
            Fail_UsbHub_BinFileCount = 0xE002_4200,

            /// <summary>
            /// Fail - Failed to query number of hubs using API
            /// </summary>
            Fail_UsbHub_APIHubCount = 0xE002_4201,

            /// <summary>
            /// Fail - USB HUB Update
            /// </summary>
            Fail_UsbHub_Update = 0xE002_4202,

            /// <summary>
            /// Fail - USB HUB Bin File Name
            /// </summary>
            Fail_UsbHub_BinFileName = 0xE002_4203,

            /// <summary>
            /// Fail - USB HUB It is recommended not to use a USB hub greater than Level2
            /// </summary>
            Fail_UsbHub_LevelNotFound = 0xE002_4204,

            /// <summary>
            /// Fail - USB HUB OpenHub
            /// </summary>
            Fail_UsbHub_OpenHub = 0xE002_4205,

            /// <summary>
            /// Fail - OTAFlow: Get MCU ID Fail
            /// </summary>
            Fail_OTAFlow_NTK_GetMcuID = 0xE002_5001,

            /// <summary>
            /// Fail - OTAFlow: Exit ISP Fail
            /// </summary>
            Fail_OTAFlow_NTK_ExitISP = 0xE002_5002,

            /// <summary>
            /// Fail - OTAFlow: Exit ISP Fail
            /// </summary>
            Fail_OTAFlow_NTK_GetIICChannel = 0xE002_5003,

            /// <summary>
            /// Fail - OTAFlow: Send Special Command Fail
            /// </summary>
            Fail_OTAFlow_NTK_SendSpecialCommand = 0xE002_5004,

            /// <summary>
            /// Fail - OTAFlow: Get Flash ID Fail
            /// </summary>
            Fail_OTAFlow_NTK_GetFlashID = 0xE002_5005,

            /// <summary>
            /// Fail - OTAFlow: Get Special Flash ID Fail
            /// </summary>
            Fail_OTAFlow_NTK_GetSpecialFlashID = 0xE002_5006,

            /// <summary>
            /// Fail - OTAFlow: WP Enable Fail
            /// </summary>
            Fail_OTAFlow_NTK_WPEnable = 0xE002_5007,

            /// <summary>
            /// Fail - OTAFlow: Block Protect Fail
            /// </summary>
            Fail_OTAFlow_NTK_BlockProtect = 0xE002_5008,

            /// <summary>
            /// Fail - OTAFlow: Erase Fail
            /// </summary>
            Fail_OTAFlow_NTK_Erase = 0xE002_5009,

            /// <summary>
            /// Fail - OTAFlow: Set Extend Fail
            /// </summary>
            Fail_OTAFlow_NTK_SetExtend = 0xE002_500A,

            /// <summary>
            /// Fail - OTAFlow: Bulk Program Fail
            /// </summary>
            Fail_OTAFlow_NTK_BulkProgram = 0xE002_500B,

            /// <summary>
            /// Fail - OTAFlow: Write Valid Flag Fail
            /// </summary>
            Fail_OTAFlow_NTK_WriteValidFlag = 0xE002_500C,

            /// <summary>
            /// Fail - OTAFlow: Write Invalid Flag Fail
            /// </summary>
            Fail_OTAFlow_NTK_WriteInvalidFlag = 0xE002_500D,

            /// <summary>
            /// Fail - OTAFlow: Page Checksum Fail
            /// </summary>
            Fail_OTAFlow_NTK_PageChecksum = 0xE002_500E,

            /// <summary>
            /// Fail - OTAFlow: Update ID Sector Fail
            /// </summary>
            Fail_OTAFlow_NTK_UpdateIDSector = 0xE002_500F,

            /// <summary>
            /// Fail - OTAFlow: Clear Tag Fail
            /// </summary>
            Fail_OTAFlow_NTK_ClearTag = 0xE002_5010,

            /// <summary>
            /// Fail - OTAFlow: NTK_Program Fail
            /// </summary>
            Fail_OTAFlow_NTK_Program = 0xE002_5011,

            /// <summary>
            /// Fail - OTAFlow: NTK_CheckSR1 Fail
            /// </summary>
            Fail_ISPFlow_NTK_CheckSR1 = 0xE002_5012,

            /// <summary>
            /// Fail - OTAFlow: NTK_StartAddress Fail
            /// </summary>
            Fail_ISPFlow_NTK_StartAddress = 0xE002_5013,

            /// <summary>
            /// Fail - OTAFlow: Fail_OTAFlow_Genesys
            /// </summary>
            Fail_OTAFlow_Genesys = 0xE003_0001,

            /// <summary>
            /// Fail - OTAFlow: Fail_OTAFlow_ManuallyForceFailed
            /// </summary>
            Fail_OTAFlow_ManuallyForceFailed = 0xE003_FFFF,

            /// <summary>
            /// Fail - DisableFlashHardwareWriteProtection: Bytes is False
            /// </summary>
            Fail_DisableFlashHardwareWriteProtection__FalseBytes = 0xE003_1001,

            /// <summary>
            /// Fail - DisableFlashHardwareWriteProtection: I2CWrite Fail
            /// </summary>
            Fail_DisableFlashHardwareWriteProtection__I2CWrite = 0xE003_1002,

            /// <summary>
            /// Fail - DisableFlashHardwareWriteProtection: I2CRead Fail
            /// </summary>
            Fail_DisableFlashHardwareWriteProtection__I2CRead = 0xE003_1003,

            /// <summary>
            /// Fail - DisableFlashHardwareWriteProtection: I2CWrite Fail
            /// </summary>
            Fail_DisableFlashHardwareWriteProtection_I2CWrite = 0xE003_1004,

            /// <summary>
            /// Fail - DisableFlashHardwareWriteProtection: I2CRead Fail
            /// </summary>
            Fail_DisableFlashHardwareWriteProtection_I2CRead = 0xE003_1005,

            /// <summary>
            /// Fail - WriteData: I2CWrite Fail
            /// </summary>
            Fail_WriteData_I2CWrite = 0xE003_2001,

            /// <summary>
            /// Fail - WriteData: I2CRead Failh
            /// </summary>
            Fail_WriteData_I2CRead = 0xE003_2002,

            /// <summary>
            /// Fail - WriteData: I2CReadAndCheck Failed, Data Response not until 0x00
            /// </summary>
            Fail_WriteData_I2CReadAndCheck = 0xE003_2003,

            /// <summary>
            /// Fail - WriteData: EraseBlock Failed
            /// </summary>
            Fail_WriteData_EraseBlock = 0xE003_2004,

            /// <summary>
            /// Fail - WriteData: CheckEraseBlockCRC Failed
            /// </summary>
            Fail_WriteData_CheckEraseBlockCRC = 0xE003_2005,

            /// <summary>
            /// Fail - WriteData: CheckWriteDataCRC Failed
            /// </summary>
            Fail_WriteData_CheckWriteDataCRC = 0xE003_2006,

            /// <summary>
            /// Fail - UpdateFirmversion: ExtractFile Fail
            /// </summary>
            Fail_UpdateFirmversion_ExtractFile = 0xE004_1001,

            /// <summary>
            /// Fail - 
            /// </summary>
            Fail_UpdateFirmversion_UnsupportHubScalerType = 0xE004_1002,

            /// <summary>
            /// Fail - 
            /// </summary>
            Fail_UpdateFirmversion_Running = 0xE004_1003,

            /// <summary>
            /// Fail - UpdateFirmversion: Exception
            /// </summary>
            Fail_UpdateFirmversion_Exception = 0xE004_1004,

            /// <summary>
            /// Fail - UpdateFirmversion: USBHub ConfigInit fail
            /// </summary>
            Fail_UpdateFirmversion_ConfigInit = 0xE004_1005,

            /// <summary>
            /// Fail - GetVCP: Exception
            /// </summary>
            Fail_GetVCP_Exception = 0xE100_0001,

            /// <summary>
            /// Fail - GetVCP: ToolHandlerNull
            /// </summary>
            Fail_GetVCP_ToolHandlerNull = 0xE100_0002,

            /// <summary>
            /// Fail - GetVCP: NotSupport
            /// </summary>
            Fail_GetVCP_NotSupport = 0xE100_0003,

            /// <summary>
            /// Fail - GetVCP: FirmwareUpdating
            /// </summary>
            Fail_GetVCP_FirmwareUpdating = 0xE100_0004,

            /// <summary>
            /// Fail - GetVCP: UnknownScalerIC
            /// </summary>
            Fail_GetVCP_UnknownScalerIC = 0xE100_0005,

            /// <summary>
            /// Fail - GetVCP: GetStandardData
            /// </summary>
            Fail_GetVCP_GetStandardData = 0xE100_0006,

            /// <summary>
            /// Fail - GetStandard: Exception
            /// </summary>
            Fail_GetStandard_Exception = 0xE100_1001,

            /// <summary>
            /// Fail - GetStandard: ToolHandlerNull
            /// </summary>
            Fail_GetStandard_ToolHandlerNull = 0xE100_1002,

            /// <summary>
            /// Fail - GetStandard: NotSupport
            /// </summary>
            Fail_GetStandard_NotSupport = 0xE100_1003,

            /// <summary>
            /// Fail - GetStandard: FirmwareUpdating
            /// </summary>
            Fail_GetStandard_FirmwareUpdating = 0xE100_1004,

            /// <summary>
            /// Fail - GetStandard: UnknownScalerIC
            /// </summary>
            Fail_GetStandard_UnknownScalerIC = 0xE100_1005,

            /// <summary>
            /// Fail - GetStandard: GetStandardData
            /// </summary>
            Fail_GetStandard_GetStandardData = 0xE100_1006,

            /// <summary>
            /// Fail - GetStandard: InvalidDeviceID
            /// </summary>
            Fail_GetStandard_InvalidDeviceID = 0xE100_1007,

            /// <summary>
            /// Fail - GetDDC: Exception
            /// </summary>
            Fail_GetDDC_Exception = 0xE100_2001,

            /// <summary>
            /// Fail - GetDDC: ToolHandlerNull
            /// </summary>
            Fail_GetDDC_ToolHandlerNull = 0xE100_2002,

            /// <summary>
            /// Fail - GetDDC: NotSupport
            /// </summary>
            Fail_GetDDC_NotSupport = 0xE100_2003,

            /// <summary>
            /// Fail - GetDDC: FirmwareUpdating
            /// </summary>
            Fail_GetDDC_FirmwareUpdating = 0xE100_2004,

            /// <summary>
            /// Fail - GetDDC: UnknownScalerIC
            /// </summary>
            Fail_GetDDC_UnknownScalerIC = 0xE100_2005,

            /// <summary>
            /// Fail - GetDDC: GetStandardData
            /// </summary>
            Fail_GetDDC_GetStandardData = 0xE100_2006,

            /// <summary>
            /// Fail - GetDDC: CommandTooLong
            /// </summary>
            Fail_GetDDC_CommandTooLong = 0xE100_2007,

            /// <summary>
            /// Fail - GetDDC: InvalidData
            /// </summary>
            Fail_GetDDC_InvalidData = 0xE100_2008,

            /// <summary>
            /// Fail - SetDDC: Exception
            /// </summary>
            Fail_SetDDC_Exception = 0xE100_3001,

            /// <summary>
            /// Fail - SetDDC: ToolHandlerNull
            /// </summary>
            Fail_SetDDC_ToolHandlerNull = 0xE100_3002,

            /// <summary>
            /// Fail - SetDDC: NotSupport
            /// </summary>
            Fail_SetDDC_NotSupport = 0xE100_3003,

            /// <summary>
            /// Fail - SetDDC: FirmwareUpdating
            /// </summary>
            Fail_SetDDC_FirmwareUpdating = 0xE100_3004,

            /// <summary>
            /// Fail - SetDDC: UnknownScalerIC
            /// </summary>
            Fail_SetDDC_UnknownScalerIC = 0xE100_3005,

            /// <summary>
            /// Fail - SetDDC: SetStandardData
            /// </summary>
            Fail_SetDDC_SetStandardData = 0xE100_3006,

            /// <summary>
            /// Fail - SetDDC: CommandTooLong
            /// </summary>
            Fail_SetDDC_CommandTooLong = 0xE100_3007,

            /// <summary>
            /// Fail - DDC: GetScalerIC
            /// </summary>
            Fail_DDC_GetScalerIC = 0xE100_4001,

            /// <summary>
            /// Fail - DDC: GetModelName
            /// </summary>
            Fail_DDC_GetModelName = 0xE100_4002,

            /// <summary>
            /// Fail - DDC: GetScalerIC_UnknownScaler
            /// </summary>
            Fail_DDC_GetScalerIC_UnknownScaler = 0xE100_4003,

            /// <summary>
            /// Fail - Script: I2C Write
            /// </summary>
            Fail_Script_I2CWrite = 0xE200_0001,

            /// <summary>
            /// Fail - Script: I2C Read
            /// </summary>
            Fail_Script_I2CRead = 0xE200_0002,

            /// <summary>
            /// Fail - Script: Interface Null
            /// </summary>
            Fail_Script_InterfaceNull = 0xE200_0003,

            /// <summary>
            /// Fail - Script: IIC 
            /// </summary>
            Fail_Script_IIC = 0xE200_0004,

            /// <summary>
            /// Fail - Script: Object Null
            /// </summary>
            Fail_Script_ObjectNull = 0xE200_0005,

            /// <summary>
            /// Fail - Script: ToolHandler Null
            /// </summary>
            Fail_Script_ToolHandlerNull = 0xE200_0006,

            /// <summary>
            /// Fail - Script: Default
            /// </summary>
            Fail_Script_Default = 0xE200_0007,

            /// <summary>
            /// Fail - Script: InvalidArgument
            /// </summary>
            Fail_Script_InvalidArgument = 0xE200_0008,

            /// <summary>
            /// Fail - Script:InvalidArgument
            /// </summary>
            Fail_Script = 0xE200_0009,

            /// <summary>
            /// Fail - Script: Exception
            /// </summary>
            Fail_ScriptException = 0xE200_000A,

            /// <summary>
            /// Fail - Script: I2CReadAndCheck
            /// </summary>
            Fail_Script_I2CReadAndCheck = 0xE200_000B,

            /// <summary>
            /// Fail - Script: I2CConfig
            /// </summary>
            Fail_Script_I2CConfig = 0xE200_000C,

            ///<summary>Fail-IEnumerable No Element</summary>
            Fail_IEnumerable_NoElement = 0xE300_0001,

            /// <summary>Fail - Genesys: SDK_NOT_INIT</summary>
            Fail_Genesys_SDK_NOT_INIT = 0x4000_0001,
            /// <summary>Fail - Genesys: SDK_NOT_INIT</summary>
            Fail_Genesys_FUNCTION_FAILED = 0x4000_0002,
            /// <summary>Fail - Genesys: SDK_NOT_INIT</summary>
            Fail_Genesys_INVALID_PARAMETER = 0x4000_0003,
            /// <summary>Fail - Genesys: SDK_NOT_INIT</summary>
            Fail_Genesys_FILE_NOT_EXIST = 0x4000_0004,
            /// <summary>Fail - Genesys: SDK_NOT_INIT</summary>
            Fail_Genesys_COUNT = 0x4000_0005,
            /// <summary>Fail - Genesys: SDK_NOT_INIT</summary>
            Fail_Genesys_Exception = 0x40FF_FFFE,
            /// <summary>Fail - Genesys: SDK_NOT_INIT</summary>
            Fail_Genesys_InvalidErrorCode = 0x40FF_FFFF,

            /// <summary>ENE OTA: UNKNOWN_ERROR</summary>
            Fail_Ene_OTA_UnknownError = 0xEEEE_0000,
            /// <summary>ENE OTA: Device not applicable, current version is already higher. ENESD</summary>
            Fail_Ene_OTA_C_NotApplicable = 0xEEEE_0001,
            /// <summary>ENE OTA: Device not match, not an EneRGB device. ENESD</summary>
            Fail_Ene_OTA_C_NoRgbMcu = 0xEEEE_0002,
            /// <summary>ENE OTA: Number of devices above limit.</summary>
            Fail_Ene_OTA_C_AboveNum = 0xEEEE_0003,
            /// <summary>ENEOTA: Version is already up to date</summary>
            Fail_Ene_OTA_C_UpToDate = 0xEEEE_0004,
            /// <summary>ENEOTA: Update file not signed by valid source or file broken.</summary>
            Fail_Ene_OTA_C_InvalidSign = 0xEEEE_0005,
            /// <summary>ENE OTA: Any device in USB hub not applicable, current version is already higher</summary>
            Fail_Ene_OTA_USB_NoOneMatch = 0xEEEE_0010,
            /// <summary>ENE OTA: Any device in USB hub does not match, not an EneRGB device.</summary>
            Fail_Ene_OTA_USB_NoRgbMcu = 0xEEEE_0011,
            /// <summary>ENE OTA: Install Failed</summary>
            Fail_Ene_OTA_S_InstallFailed = 0xEEEE_0020,
            /// <summary>ENE OTA: Connect to device failed.</summary>
            Fail_Ene_OTA_S_Connection = 0xEEEE_0021,
            /// <summary>ENE OTA: Device count exceed 2.</summary>
            Fail_Ene_OTA_S_AboveNum = 0xEEEE_0022,
            /// <summary>ENE OTA: Update file not in file_list.txt.</summary>
            Fail_Ene_OTA_S_NoFile = 0xEEEE_0023,
            /// <summary>ENE OTA: Access registry path failed. access to the required permissions.</summary>
            Fail_Ene_OTA_S_CFG_REGKey = 0xEEEE_0024,
            /// <summary>ENE OTA: Retrieve Registry Key path failed. Not found</summary>
            Fail_Ene_OTA_S_REGKey_NotFound = 0xEEEE_0025,
            /// <summary>ENE OTA: Open Registry Key failed.</summary>
            Fail_Ene_OTA_S_REGKey_OpenKey = 0xEEEE_0026,
            /// <summary>ENE OTA: Write Registry Key failed.</summary>
            Fail_Ene_OTA_S_REGKey_WriteKey = 0xEEEE_0027,
            /// <summary>ENE OTA: Close Registry Key failed.</summary>
            Fail_Ene_OTA_S_REGKey_CloseKey = 0xEEEE_0028,


        }

        /// <summary>
        /// Scaler ASIC Flash Protection
        /// </summary>
        internal enum FlashType : uint
        {
            /// <summary>
            /// The enum is based on uint because these values, such as 0xC840_1413, are above
            /// int.MaxValue and would not compile with an int base. The same holds for ErrorCode.
            /// </summary>
            GD25Q80 = 0xC840_1413,
            MX25L32XX = 0xC220_1615,
            MX25V1606F = 0xC220_1514,
        }

        /// <summary>
        /// HubScaler type
        /// </summary>
        public enum HubType
        {
            /// <summary>
            /// Unknown = 0 is what an unset HubType holds.
            /// </summary>
            Unknown = 0,
            VIA = 1,
            RTK = 2,
            Genesys = 3,
        }

        /// <summary>
        /// Runtime type
        /// </summary>
        public static class RuntimeType
        {
            /// <summary>
            /// Main driver not ready with timeout
            /// </summary>
            public const string GENESYS_DRIVER = "GENESYS_DRIVER";
        }

        /// <summary>
        /// Scaler type
        /// </summary>
        public enum ScalerType
        {
            /// <summary>
            /// Unknown scaler type、Var error reading.
            /// </summary>
            Unknown = 0,

            /// <summary>
            /// Scaler type is MTK.
            /// </summary>
            MTK = 5,

            /// <summary>
            /// Scaler type is RTK.
            /// </summary>
            RTK = 9,

            /// <summary>
            /// Scaler type is NUVOTON.
            /// </summary>
            NTK = 18
        }

        /// <summary>
        /// Function For Scaler 'VIA/MTK'
        /// </summary>
        public enum VIAFunction
        {
            /// <summary>
            /// Using DDC/CI A3, A3  is unsafe command and need to send this command with I2C.
            /// </summary>
            A3 = 0,

            /// <summary>
            /// Using DDC/CI A7, A9, A9 is safe command.
            /// </summary>
            A7A9 = 1,
        }

        /// <summary>
        /// nameof yields the member names "PHILIPS" and "AOC", so renaming a Brand member silently
        /// changes these strings.
        /// </summary>
        public static class SupportType
        {
            public const string PHILIPS = nameof(Brand.PHILIPS);
            public const string AOC = nameof(Brand.AOC);
        }
    }

    /// <summary>
    /// These are constants for the MTK ISP flow, kept internal to this assembly.
    /// </summary>
    internal class ScalerMTKConstant
    {
        internal const string Scope = "MTK_ISP_FLOW";

        /// <summary>
        /// Each read address is its write address with bit 0 set: 0x92/0x93 and 0x62/0x63.
        /// </summary>
        internal const byte I2C_Slave_AdrFlash_Write = 0x92;
        internal const byte I2C_Slave_AdrFlash_Read = 0x93;

        // External(System) I2C - daisy chian
        internal const byte I2C_Slave_Adr_Write = 0x62;
        internal const byte I2C_Slave_Adr_Read = 0x63;

        /// <summary>
        /// SDebugR_SlvAddr is derived with | 0x01, so it follows any change to SDebugW_SlvAddr
        /// automatically.
        /// </summary>
        internal const byte SDebugW_SlvAddr = 0xB2;
        internal const byte SDebugR_SlvAddr = SDebugW_SlvAddr | 0x01; // 0xB3;

        // Data Command
        internal const byte CmdDataWrite = 0x10;
        internal const byte CmdDataRead = 0x11;
        internal const byte CmdDataEnd = 0x12; // Write Continuously End

        internal const byte RegAddrCtrlBit = 0x01;

        /// <summary>
        /// These opcode bytes select the flash operation. ChipErase and SectorErase are distinct
        /// values, so swapping them changes how much gets erased.
        /// </summary>
        internal const byte ChipErase = 0x60;
        internal const byte SectorErase = 0x20;
        internal const byte PageProgram = 0x02;
        internal const byte Read = 0x03;

        /// <summary>
        /// This is uint, so mixing it with an int in arithmetic promotes the result to long.
        /// </summary>
        internal const uint VerifyCheckSize = 1024u; // one sector

        internal const int RepeatCount = 10;

        /// <summary>
        /// This matches Constant.DefaultTimeout (177) in value only, and the two must be updated
        /// separately.
        /// </summary>
        internal const int TimeoutReadState = 177;

        /// <summary>
        /// Because it is a byte, this size can never exceed 255. It is twice Constant.DataLength
        /// (32).
        /// </summary>
        internal const byte RTKHubRWSize = 64;

    }
}
