/*
 * Gathers the mutable state that one NTK flow passes around: identifiers, address and page counts,
 * tag addresses, an NTKFlash entry, and page buffers sized from ScalerNTKConstant. BlockFWSeries
 * is recomputed from McuID on every read.
 */
namespace Zalmenia.MacOTA.Lib
{
    public class NTKISPParam
    {
        public ushort McuID;
        public byte FlashIDIndex;
        public byte MultiID;
        public ulong StartAddr;
        public ulong MaxPages;
        public ushort CodePages;
        public ushort FlashOffset;
        public bool UpdateFlag;
        public ushort ValidTagAddress;
        public ushort InvalidTagAddress;
        public ushort ValidAddress;
        public ushort InvalidAddress;
        public bool BlockFWSeries => McuID is 0xA500 or 0xA300 or 0xA580 or 0xA100;
        public bool DualFwEnable = true;
        public NTKFlash Flash = new NTKFlash();

        /// <summary>
        /// The buffer is 65536 × 512 bytes, so each instance allocates 32 MiB up front.
        /// </summary>
        public byte[,] BinFilePageBuffer = new byte[ScalerNTKConstant.TotalPageSize, ScalerNTKConstant.PageSize];
        public byte[] PageBuffer = new byte[ScalerNTKConstant.PageSize];
    }
}
