using System.Runtime.InteropServices;
using System.Text;

namespace Zalmenia.MacDDC.Lib;

/// <summary>
/// The identity fields of a display's EDID (base block and at most one extension block).
/// </summary>
public class EDID256Block
{
    private EDIDMainBlock mainBlock;

    /// <summary>
    /// Manufacturer letters and product code in hex, e.g. "AOC2790"; empty until an EDID is set.
    /// </summary>
    public string FnPNPID { get; set; } = string.Empty;
    /// <summary>
    /// Text of the 0xFC display descriptor, or null when the EDID has none.
    /// </summary>
    public string FnModelName { get; set; }
    /// <summary>
    /// Text of the 0xFF descriptor, else the numeric serial of the base block when non-zero.
    /// </summary>
    public string FnSerialNumber { get; set; }

    public void FnSetaByteEDID(byte[] edid)
    {
        GCHandle handle = GCHandle.Alloc(edid, GCHandleType.Pinned);
        try
        {
            mainBlock = Marshal.PtrToStructure<EDIDMainBlock>(handle.AddrOfPinnedObject());
        }
        finally
        {
            handle.Free();
        }

        int id = (mainBlock.ManufacturerID[0] << 8) | mainBlock.ManufacturerID[1];
        FnPNPID = $"{(char)('A' - 1 + ((id >> 10) & 0x1F))}{(char)('A' - 1 + ((id >> 5) & 0x1F))}{(char)('A' - 1 + (id & 0x1F))}{mainBlock.ProductCode:X4}";

        for (int i = 0; i < 4; i++)
        {
            int at = i * 18;
            if (mainBlock.Descriptors[at] != 0 || mainBlock.Descriptors[at + 1] != 0)
                continue;
            // Descriptor text is up to 13 bytes, ended by 0x0A and padded with spaces.
            string text = Encoding.ASCII.GetString(mainBlock.Descriptors, at + 5, 13).Split('\n')[0].Trim();
            if (mainBlock.Descriptors[at + 3] == 0xFC)
                FnModelName = text;
            else if (mainBlock.Descriptors[at + 3] == 0xFF)
                FnSerialNumber = text;
        }
        if (FnSerialNumber is null && mainBlock.SerialNumber != 0)
            FnSerialNumber = mainBlock.SerialNumber.ToString();
    }

    public override string ToString()
    {
        return $"EDID PNPID={FnPNPID} Model={FnModelName} SN={FnSerialNumber} Week={mainBlock.WeekOfManufacture} Year={(mainBlock.Header is null ? 0 : 1990 + mainBlock.YearOfManufacture)}";
    }
}
