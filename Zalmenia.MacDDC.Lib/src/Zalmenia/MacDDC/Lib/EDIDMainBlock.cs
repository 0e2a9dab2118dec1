using System.Runtime.InteropServices;

namespace Zalmenia.MacDDC.Lib;

/// <summary>
/// The 128-byte EDID 1.x base block, field by field; its size is the shortest EDID accepted.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct EDIDMainBlock
{
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    public byte[] Header;
    /// <summary>
    /// Three 5-bit letters ('A' = 1), big-endian.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public byte[] ManufacturerID;
    public UInt16 ProductCode;
    public UInt32 SerialNumber;
    public byte WeekOfManufacture;
    public byte YearOfManufacture;
    public byte Version;
    public byte Revision;
    public byte VideoInputDefinition;
    public byte MaxHorizontalSize;
    public byte MaxVerticalSize;
    public byte Gamma;
    public byte FeatureSupport;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public byte[] Chromaticity;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
    public byte[] EstablishedTimings;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public byte[] StandardTimings;
    /// <summary>
    /// Four 18-byte descriptors; a display descriptor starts 00 00 00 tag 00.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
    public byte[] Descriptors;
    public byte ExtensionFlag;
    public byte Checksum;
}
