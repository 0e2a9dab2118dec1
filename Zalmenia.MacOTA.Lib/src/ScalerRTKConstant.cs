/*
 * Fixed values for the RTK flow: an I2C write address and read address that differ only in bit 0
 * (0x94 and 0x95), speed selectors, and a command length of 32.
 */
namespace Zalmenia.MacOTA.Lib
{
    internal class ScalerRTKConstant
    {
        internal const string Scope = "RTK_ISP_FLOW";
        internal const byte I2C_Slave_AdrFlash_RTK_Write = 0x94;
        internal const byte I2C_Slave_AdrFlash_RTK_Read = 0x95;
        internal const byte MemAddrLenCommon = 1;
        internal const byte CommonSpeed = 0;
        internal const byte RTKISPSpeed = 1;
        internal const ushort CommandLength = 32;
    }
}
