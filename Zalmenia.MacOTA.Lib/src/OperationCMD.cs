namespace Zalmenia.MacOTA.Lib
{
    /// <summary>
    /// Sizes of the MTK ISP frames sent through the Realtek HID hub: the ISP command header
    /// (0x92, 0x10, the SPI command and a 3-byte address) and the data carried per write and per
    /// verify read, one RTK hub transfer each.
    /// </summary>
    internal enum OperationCMD : byte
    {
        ISPCMD_Length = 6,
        WriteLength = ScalerMTKConstant.RTKHubRWSize,
        VerifyLength = ScalerMTKConstant.RTKHubRWSize,
    }
}
