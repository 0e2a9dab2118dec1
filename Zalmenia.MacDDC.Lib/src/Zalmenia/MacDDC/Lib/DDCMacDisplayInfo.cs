/*
 * Wraps one display's native service record and forwards each control request to the static
 * DDCOper helpers. The record is passed by reference, so any change a helper makes lands in this
 * object's own copy. ScanDisplays fills Name, EDID and the support flag; the other methods talk to
 * the display on demand. The extended pair reuses the standard set and get calls, packing a
 * sub-code into the high byte of the value.
 */
namespace Zalmenia.MacDDC.Lib;

public class DDCMacDisplayInfo
{
    private DDCWrapper.DisplayService displayService;
    public string Name { get; set; }
    public EDID256Block EDID { get; set; }
    public string Capabilities { get; set; }
    public UInt32 DisplayId => displayService.displayID;

    public DDCMacDisplayInfo(DDCWrapper.DisplayService service)
    {
        this.displayService = service;
    }

    public bool IsSupportDDCCI { get; set; }
    /// <summary>
    /// Runs a fresh support probe and stores the result in IsSupportDDCCI, replacing whatever the
    /// scan recorded.
    /// </summary>
    public bool CheckIsSupportDDCCI()
    {
        this.IsSupportDDCCI = DDCOper.IsSupDDC(ref this.displayService);

        return this.IsSupportDDCCI;
    }

    /// <summary>
    /// Returns true even when the read fails; a failed read leaves Capabilities empty.
    /// </summary>
    public bool GetCapabilities()
    {
        this.Capabilities = DDCOper.GetCapabilitiesString(ref this.displayService);
        Logger.Debug("Capabilities:" + this.Capabilities);
        return true;
    }

    public string GetDisplayFWVersion()
    {
        return DDCOper.GetDisplayFWVersion(ref this.displayService);
    }

    public bool SetStandardDDC(byte eVcpCode, UInt16 uValue)
    {
        return DDCOper.SetStandardDDC(ref this.displayService, eVcpCode, uValue);
    }
    public bool GetStandardDDC(byte eVcpCode, out UInt16 uValue, out UInt16 uMaxValue)
    {
        return DDCOper.GetStandardDDC(ref this.displayService, eVcpCode, out uValue, out uMaxValue);
    }

    public bool SetTPVExtendDDC(byte pre2, byte acode1, byte eVcpCode, UInt16 uValue)
    {
        return DDCOper.SetTPVExtendDDC(ref this.displayService, pre2, acode1, eVcpCode, uValue);
    }
    public bool GetTPVExtendDDC(byte pre2, byte acode1, byte eVcpCode, out UInt16 uValue, out UInt16 uMaxValue)
    {
        return DDCOper.GetTPVExtendDDC(ref this.displayService, pre2, acode1, eVcpCode, out uValue, out uMaxValue);
    }

    public bool SetExtendDDC(byte preCode, byte eVcpCode, UInt16 uValue)
    {
        // Sub-code goes in the high byte and the value in the low byte: eVcpCode 0x12 with uValue
        // 0x34 gives 0x1234. A uValue above 0xFF spills into the high byte through the OR.
        UInt16 value = (UInt16)((eVcpCode << 8) | uValue);

        return DDCOper.SetStandardDDC(ref this.displayService, preCode, value);
    }
    public bool GetExtendDDC(byte preCode, byte eVcpCode, out UInt16 uValue, out UInt16 uMaxValue)
    {
        uValue = 0;
        uMaxValue = 0;

        // The read takes two steps. It first writes the sub-code with 0xFF in the low byte
        // (eVcpCode 0x05 gives 0x05FF) to preCode, then does a standard read on preCode. If the
        // write fails, both outputs stay zero.
        UInt16 value = (UInt16)((eVcpCode << 8) | 0xFF);
        if (!DDCOper.SetStandardDDC(ref this.displayService, preCode, value))
        {
            Logger.Error($"GetExtendDDC step 1: SetStandardDDC({preCode:x2}{eVcpCode:x2}, {uValue}) failed");
            return false;
        }

        return DDCOper.GetStandardDDC(ref this.displayService, preCode, out uValue, out uMaxValue);
    }
}
