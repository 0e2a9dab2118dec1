/*
 * Finds monitor scalers and their companion USB components and updates their firmware. Scalers are
 * found through three hub families in turn: VIA from the IOKit device list, and Genesys and RTK
 * through their own SDK calls, each only when CheckUpstreamCable finds a matching device in
 * IOKitHelper.IOKit_Devices. Components are built from the same list, with VIA hubs folded into
 * one entry. FirmwareUpdate checks file names against the monitor model name, extracts the
 * payload, hands it to the device and wraps the device call in ChangeOTAState. MonitorLock
 * serializes all of this with MonitorService, and the constructor loads the components config
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Zalmenia.MacOTA.Lib.Helper;
using Zalmenia.MacOTA.Lib.Model;
using Zalmenia.MacOTA.Lib.Model.Device.Genesys;
using Zalmenia.MacOTA.Lib.Model.Device.RTK;
using Zalmenia.MacOTA.Lib.Model.Device.VIA;
using Zalmenia.MacOTA.Lib.Model.Hub;

namespace Zalmenia.MacOTA.Lib
{
    public class OTAService
    {
        /// <summary>
        /// Created once for the type; the private constructor allows no other instance.
        /// </summary>
        public static OTAService Instance { get; } = new OTAService();

        /// <summary>
        /// Raised with true when a device firmware update starts and with false when it returns.
        /// </summary>
        public event Action<bool> OTAStateChanged;

        /// <summary>
        /// Set to 1 at the start of an update and to 0 at the end by ChangeOTAState, and read
        /// through OTAProgress; it is internal, so other library code may also write it.
        /// </summary>
        internal double otaProgress = 0;

        public int otaFailedStep = 0;
        public int otaForceFailedStep = 0;

        /// <summary>
        /// Shared lock for hardware access here and in MonitorService; monitor locks are reentrant
        /// per thread, so locked methods may call each other.
        /// </summary>
        public object MonitorLock = new object();

        private OTAService()
        {
            OTAHelper.ReadComponentsConfig();
        }

        public void GetAvailableUSBDevice()
        {
            // Regenerating the IOKit device interfaces under the lock keeps this from running
            // during an enumeration or an update.
            lock (MonitorLock)
            {
                IOKitHelper.IOKit_GenerateAllDeviceInterfaces();
            }
        }

        public bool CheckUpstreamCable(Constant.HubType hubType = Constant.HubType.Unknown)
        {
            // Unknown means any family: VIA, RTK and Genesys are tried in that order, and the
            // first hit returns true.
            if (hubType == Constant.HubType.Unknown)
            {
                return CheckUpstreamCable(Constant.HubType.VIA) || CheckUpstreamCable(Constant.HubType.RTK) || CheckUpstreamCable(Constant.HubType.Genesys);
            }

            foreach (var item in IOKitHelper.IOKit_Devices)
            {
                // A device counts when its VID maps to the requested hub type. Failing that, a
                // device whose VID belongs to the PHILIPS or AOC brand is tested by its PID
                // instead. An empty device list gives false.
                if (hubType == OTAHelper.GetHubTypeByVID(item.vid))
                {
                    return true;
                }

                var brand = OTAHelper.GetBrandByVID(item.vid);
                if (brand == Constant.Brand.PHILIPS || brand == Constant.Brand.AOC)
                {
                    if (hubType == OTAHelper.GetHubTypeByPID(item.pid))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public List<MonitorDeviceData> EnumerateMonitorScalers()
        {
            lock (MonitorLock)
            {
                // Scalers are added in family order VIA, Genesys, RTK; a device with an
                // unrecognized scaler type is logged and left out.
                var monitorList = new List<MonitorDeviceData>();

                Logger.Debug("Start Enumerate VIA Hub Device >>>>>>>>>>>>>>>>>>>>>>>>>>>");         
                if (!CheckUpstreamCable(Constant.HubType.VIA))
                {
                    Logger.Debug("Not Found Any VIA Hub!!");
                }
                else
                {
                    foreach (var item in IOKitHelper.IOKit_Devices)
                    {
                        // Only devices with vendor ID 0x2109 are wrapped as VIA hubs here.
                        if (item.vid != 0x2109)
                        {
                            continue;
                        }

                        // The hub object reports which scaler IC sits behind it, and that value
                        // picks the device class.
                        var viaHub = new VIAHub(item.ppDeviceInstance, item.vid, item.pid);
                        switch (viaHub.ScalerType)
                        {
                            case Constant.ScalerType.RTK:
                                monitorList.Add(new VIARTKDevice(viaHub));
                                break;
                            case Constant.ScalerType.MTK:
                                monitorList.Add(new VIAMTKDevice(viaHub));
                                break;
                            case Constant.ScalerType.NTK:
                                monitorList.Add(new VIANTKDevice(viaHub));
                                break;
                            default:
                                Logger.Debug($"Unknown ScalerIC: [vid = 0x{item.vid:X4}, pid = 0x{item.pid:X4}]");
                                break;
                        }
                    }
                }
                Logger.Debug("<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<\n");

                Logger.Debug("Start Enumerate Genesys Hub Device >>>>>>>>>>>>>>>>>>>>>>>");
                if (!CheckUpstreamCable(Constant.HubType.Genesys))
                {
                    Logger.Debug("Not Found Any Genesys Hub!!");
                }
                else
                {
                    // The Genesys SDK is initialized before detection, and on either failure below
                    // it is uninitialized again before the RTK section.
                    GenesysAPI.InitializeSDK();

                    ulong hubCount = 0;
                    var ret = GenesysAPI.DetectUsbHub(ref hubCount);
                    if (ret != ERROR_CODE.ERROR_CODE_OK || hubCount == 0)
                    {
                        Logger.Debug("[GenesysAPI] No USB hubs detected.");
                        GenesysAPI.UninitializeSDK();
                    }
                    else
                    {
                        Logger.Debug($"[GenesysAPI] DetectedCount = {hubCount}");
                        // The array is sized by the detected count and filled by GetUsbHubList;
                        // each entry becomes a GenesysHub built with its own vendor and product
                        // IDs.
                        var usbHubList = new UsbDeviceInfo[hubCount];
                        var ret2 = GenesysAPI.GetUsbHubList(usbHubList, hubCount);
                        if (ret2 != ERROR_CODE.ERROR_CODE_OK)
                        {
                            Logger.Debug("[GenesysAPI] Failed to retrieve USB hub list.");
                            GenesysAPI.UninitializeSDK();
                        }
                        else
                        {
                            foreach (var usbHub in usbHubList)
                            {
                                var genesys = new GenesysHub(usbHub, usbHub.DeviceDesc.idVendor, usbHub.DeviceDesc.idProduct);
                                switch (genesys.ScalerType)
                                {
                                    case Constant.ScalerType.MTK:
                                        monitorList.Add(new GenesysMTKDevice(genesys));
                                        break;
                                    case Constant.ScalerType.RTK:
                                        monitorList.Add(new GenesysRTKDevice(genesys));
                                        break;
                                    default:
                                        Logger.Debug($"Unknown ScalerIC: [vid = 0x{usbHub.DeviceDesc.idVendor:X4}, pid = 0x{usbHub.DeviceDesc.idProduct:X4}]");
                                        break;
                                }
                            }
                        }
                    }
                }
                Logger.Debug("<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<\n");

                Logger.Debug("Start Enumerate RTK Hub Device >>>>>>>>>>>>>>>>>>>>>>>>>>>");
                if (!CheckUpstreamCable(Constant.HubType.RTK))
                {
                    Logger.Debug("Not Found Any RTK Hub!!");
                }
                else
                {
                    RTKAPI.Init();

                    // The four arrays are parallel: entry i of each describes the same device, and
                    // each has room for 32 devices.
                    var deviceTypes = new int[32];
                    var locationIds = new uint[32];
                    var pIds = new uint[32];
                    var vIds = new uint[32];
                    var availableDeviceCount = RTKAPI.ListAvailableDevices(deviceTypes, locationIds, pIds, vIds);

                    Logger.Debug($"[RTKAPI] All Available Device Count: {availableDeviceCount}");
                    for (int i = 0; i < availableDeviceCount; i++)
                    {
                        // Three filters apply in order: the device must be HID, must have VID
                        // 0x0BDA and PID 0x1100, and must open. Any failure logs and moves on to
                        // the next index.
                        if (deviceTypes[i] != (int)RTKAPI.DEV_TYPE.HID)
                        {
                            Logger.Debug($"Current Device [VID = 0x{vIds[i]:X4}, PID = 0x{pIds[i]:X4}] Is Not RTK HID");
                            continue;
                        }

                        if (vIds[i] != 0xBDA || pIds[i] != 0x1100)
                        {
                            Logger.Debug($"Current Device [VID = 0x{vIds[i]:X4}, PID = 0x{pIds[i]:X4}] Is Not RTK Scaler HID");
                            continue;
                        }

                        if (!RTKAPI.OpenDevice(deviceTypes[i], locationIds[i]))
                        {
                            Logger.Debug($"[RTKAPI] Open Device Failed!! LocationID = {locationIds[i]}");
                            continue;
                        }

                        // The IDs are narrowed to ushort; the filter above has already fixed them
                        // at 0x0BDA and 0x1100, which fit.
                        var rtkHub = new RTKHub((ushort)vIds[i], (ushort)pIds[i]);
                        switch (rtkHub.ScalerType)
                        {
                            case Constant.ScalerType.RTK:
                                monitorList.Add(new RTKRTKDevice(rtkHub));
                                break;
                            case Constant.ScalerType.MTK:
                                monitorList.Add(new RTKMTKDevice(rtkHub));
                                break;
                            case Constant.ScalerType.NTK:
                                monitorList.Add(new RTKNTKDevice(rtkHub));
                                break;
                            default:
                                Logger.Debug($"Unknown ScalerIC: [VID = 0x{vIds[i]:X4}, PID = 0x{pIds[i]:X4}]");
                                break;
                        }
                    }
                }
                Logger.Debug("<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<\n");

                return monitorList;
            }
        }

        public List<ComponentDeviceData> EnumerateMonitorComponents(MonitorDeviceData monitorDevice)
        {
            lock (MonitorLock)
            {
                var componentList = new List<ComponentDeviceData>();
                // VIA hub entries are held back here and merged into a single component after the
                // loop.
                var viaHubList = new List<IOKitMonitorDeviceData>();

                foreach (var item in IOKitHelper.IOKit_Devices)
                {
                    // The monitor's brand is passed into the lookup along with VID and PID; an
                    // Unknown type means the device is not taken as a component and is skipped.
                    var (type, config) = OTAHelper.GetComponentsDeviceConfig(item.vid, item.pid, monitorDevice.Brand);
                    if (type == Constant.DeviceType.Unknown)
                    {
                        continue;
                    }
                    else if (type == Constant.DeviceType.USBHub)
                    {
                        // Only hubs whose PID maps to VIA are kept; other USB hub types add no
                        // component.
                        var hubType = OTAHelper.GetHubTypeByPID(item.pid);
                        if (hubType == Constant.HubType.VIA)
                        {
                            viaHubList.Add(item);
                        }
                    }
                    else
                    {
                        // Version shows the raw version as four hex digits, so 0x0123 becomes
                        // V0123. The component ID joins the monitor BOM, the type, the VID and the
                        // PID.
                        var component = new ComponentDeviceData(item.vid, item.pid, monitorDevice, type)
                        {
                            Brand = config.Brand,
                            DPVersion = item.version,
                            Version = $"V{item.version:X4}",
                            DPComponentID = $"Mac_{monitorDevice.Bom}_{type}_{item.vid:X4}_{item.pid:X4}"
                        };
                        CommonHelper.PrintMonitorComponentData(component);
                        componentList.Add(component);
                    }
                }

                if (viaHubList.Count > 0)
                {
                    // Hubs reporting protocol 2 are preferred; if none does, every VIA hub found
                    // is used.
                    var primaryHubItems = viaHubList.Where(h => IOKitHelper.IOKit_GetHubProtocol(h.ppDeviceInstance) == 2).ToList();
                    if (primaryHubItems.Count <= 0)
                    {
                        primaryHubItems = viaHubList;
                    }

                    var sumOfHubVersion = 0;
                    var sumOfVersionValues = "";
                    var primaryHubItemCount = primaryHubItems.Count;
                    // Example: versions 0x0321 and 0x0412 sum to 0x0733, which gives Version V733
                    // with no zero padding and the remark "0x0321 + 0x0412".
                    for (int i = 0; i < primaryHubItemCount; i++)
                    {
                        sumOfHubVersion += primaryHubItems[i].version;
                        if (i != 0)
                        {
                            sumOfVersionValues += " + ";
                        }
                        sumOfVersionValues += $"0x{primaryHubItems[i].version:X4}";
                    }

                    // The merged entry takes its VID and PID from the first chosen hub, and its ID
                    // ends with the hub count instead of VID and PID.
                    var hubComponent = new ComponentDeviceData(primaryHubItems[0].vid, primaryHubItems[0].pid, monitorDevice, Constant.DeviceType.USBHub)
                    {
                        Brand = Constant.HubType.VIA.ToString(),
                        DPVersion = sumOfHubVersion,
                        Version = $"V{sumOfHubVersion:X}",
                        VersionRemark = sumOfVersionValues,
                        DPComponentID = $"Mac_{monitorDevice.Bom}_{Constant.DeviceType.USBHub}_{primaryHubItemCount}"
                    };
                    CommonHelper.PrintMonitorComponentData(hubComponent);
                    componentList.Add(hubComponent);
                }

                return componentList;
            }
        }

        public void ReadOTAInfo(MonitorDeviceData device)
        {
            lock (MonitorLock)
            {
                // All five reads run under one hold of the lock, so no other locked operation can
                // run between them; the collected data is printed afterwards.
                device.ReadModelName();
                device.ReadBom();
                device.ReadVersion();
                device.ReadDualImage();
                device.ReadScalerName();
                CommonHelper.PrintMonitorDeviceData(device);
            }
        }

        public double OTAProgress => otaProgress;

        public Constant.ErrorCode FirmwareUpdate(DeviceData device, string path)
        {
            lock (MonitorLock)
            {
                // These guard checks return before any extraction, so they leave no temporary
                // files to remove.
                if (string.IsNullOrEmpty(path))
                {
                    Logger.Debug("File Path Is Null");
                    return Constant.ErrorCode.Fail_MonitorDevice_ArgumentNull;
                }

                if (device == null)
                {
                    Logger.Debug("Device Is Null");
                    return Constant.ErrorCode.Fail_MonitorDevice_ArgumentNull;
                }

                if (device.DeviceType == Constant.DeviceType.Unknown)
                {
                    Logger.Debug("Unknown Device");
                    return Constant.ErrorCode.Fail_Handler_InvalidClass;
                }

                if (!device.IsReadyForFirmwareUpdate)
                {
                    Logger.Debug($"Current device {device} is not ready for firmware update.");
                    return Constant.ErrorCode.Fail_FirmwareUpdate_NotReady;
                }

                // Every branch below assigns ret; the initial Error is only a default.
                var ret = Constant.ErrorCode.Error;
                if (device.DeviceType == Constant.DeviceType.Monitor)
                {
                    var monitorDevice = device as MonitorDeviceData;
                    if (monitorDevice == null)
                    {
                        Logger.Debug("Unknown Device");
                        ret = Constant.ErrorCode.Fail_Handler_InvalidClass;
                    }
                    else if (!path.Contains(monitorDevice.ModelName))
                    {
                        // The check is a case-sensitive substring test on the whole path, so a
                        // model name of X24 accepts any path containing X24 anywhere, folder names
                        // included.
                        Logger.Debug("Invalid ZIP File Name: " + path + " is not contains ModelName " + monitorDevice.ModelName);
                        ret = Constant.ErrorCode.Fail_FirmwareUpdate_InvalidFileName;
                    }
                    else
                    {
                        var ok = CommonHelper.ExtractBinFile(path, out var binFilePath);
                        if (!ok)
                        {
                            Logger.Debug("Extract File Error");
                            ret = Constant.ErrorCode.Fail_UpdateFirmversion_ExtractFile;
                        }
                        else
                        {
                            // The extracted bin file name must also contain the model name, so an
                            // archive named correctly that holds another model's image is refused.
                            var check = binFilePath.Contains(monitorDevice.ModelName);
                            if (!check)
                            {
                                Logger.Debug("Invalid bin File Name: " + binFilePath + " is not contains ModelName " + monitorDevice.ModelName);
                                ret = Constant.ErrorCode.Fail_FirmwareUpdate_InvalidFileName;
                            }
                            else
                            {
                                // ChangeOTAState wraps only the device call, so progress, the
                                // event and sleep prevention cover the update itself and not the
                                // extraction.
                                ChangeOTAState(true);
                                ret = device.FirmwareUpdate(binFilePath);
                                ChangeOTAState(false);
                            }
                        }
                    }
                }
                else
                {
                    var componentDevice = device as ComponentDeviceData;
                    if (componentDevice == null)
                    {
                        Logger.Debug("Unknown Device");
                        ret = Constant.ErrorCode.Fail_Handler_InvalidClass;
                    }
                    else if (!path.Contains(componentDevice.ConnectedMonitor.ModelName))
                    {
                        Logger.Debug("Invalid ZIP File Name: " + path + " is not contains Monitor ModelName " + componentDevice?.ConnectedMonitor.ModelName);
                        ret = Constant.ErrorCode.Fail_FirmwareUpdate_InvalidFileName;
                    }
                    else
                    {
                        // Component updates extract a Unix application instead of a bin file and,
                        // unlike the monitor branch, check no name inside the archive.
                        var ok = CommonHelper.ExtractUnixAppFile(path, out var unixAppFilePath);
                        if (!ok)
                        {
                            Logger.Debug("Extract File Error");
                            ret = Constant.ErrorCode.Fail_UpdateFirmversion_ExtractFile;
                        }
                        else
                        {
                            ChangeOTAState(true);
                            ret = device.FirmwareUpdate(unixAppFilePath);
                            ChangeOTAState(false);
                        }
                    }
                }

                // Runs after every branch past the guards, successful or not, so a failed name
                // check or extraction still clears the temporary files.
                CommonHelper.RemoveExtractTempFile();

                return ret;
            }
        }

        private void ChangeOTAState(bool state)
        {
            // Progress is only 1 or 0 here: 1 while an update runs and 0 after it ends.
            otaProgress = state ? 1 : 0;
            OTAStateChanged?.Invoke(state);
            // Sleep is held off from the start of the update until it ends, and this step runs
            // after listeners of OTAStateChanged have been told.
            IOKitHelper.IOKit_PreventSleep(state);
        }
    }
}
