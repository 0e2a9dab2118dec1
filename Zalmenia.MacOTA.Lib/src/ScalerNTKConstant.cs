/*
 * Holds the fixed values that the NTK flow shares: command codes, flag bits, tag addresses, page
 * geometry, two mode enums and several lookup tables. The class is public but every member is
 * internal, so only code in this assembly can read them. The unlock tables, from NT_Table through
 * NT68100_Table, are flat ushort arrays laid out as address, value pairs, so each must keep an
 * even length. Several of them list the same address twice with different values; for example,
 * NT68500_Table gives 0xF0E5 first 0x40 and then 0x00. Because of this, the order of the pairs has
 * to be kept. FlashIDTable is a list of NTKFlash rows that ends in a marker row, and McuAddr is a
 * three-column grid of addresses. The static readonly arrays only fix the reference, not the
 * contents, so overwriting an element at run time would change it for every caller in the process.
 */
namespace Zalmenia.MacOTA.Lib
{
    /// <summary>
    /// A static class can't be instantiated. Its consts are copied into each use site at compile
    /// time, while the static readonly arrays are built once, the first time the type is used.
    /// </summary>
    public static class ScalerNTKConstant
    {
        /// <summary>
        /// The members take the implicit values 0, 1 and 2 in declaration order. Adding a member
        /// anywhere but at the end shifts the numbers of the members after it.
        /// </summary>
        internal enum NovaFE2PMode
        {
            NORMAL_MODE = 0,
            FE2P_MODE,
            /// <summary>
            /// Casting an int outside 0–2 to this enum still compiles and gives an unnamed value,
            /// so a number must be range-checked before it is converted.
            /// </summary>
            DIRECT_FE2P_MODE,
        }
        /// <summary>
        /// All three values are explicit, so reordering the members does not change their numbers.
        /// </summary>
        internal enum PROGRAM_AREA
        {
            TOP = 0,
            BOTTOM = 1,
            AUTO = 2
        }
        /// <summary>
        /// This is a fixed label for this flow. The RTK constants hold a different one,
        /// "RTK_ISP_FLOW", so the labels of the two flows stay distinct.
        /// </summary>
        internal const string Scope = "NTK_ISP_FLOW";
        /// <summary>
        /// Typed as ushort, this address splits into the high byte 0xA7 and the low byte 0x00.
        /// Storing it in a byte needs an explicit cast.
        /// </summary>
        internal const ushort SPICmdBufAddr = 0xA700;

        //codeFlag
        internal const byte ID_FE2P = 1;
        /// <summary>
        /// ID_FE2P (1), this ID_DAOF (4), ID_DLEN (8) and ID_WP (0x20) each use a different single
        /// bit: bits 0, 2, 3 and 5. They can therefore be OR-ed into one byte and tested with AND
        /// without colliding; for example, 1 | 8 = 9 carries both ID_FE2P and ID_DLEN.
        /// </summary>
        internal const byte ID_DAOF = 4;
        internal const byte ID_DLEN = 8;
        /// <summary>
        /// No constant here names bits 1, 4, 6 or 7, so a flag byte with any of those bits set
        /// holds something these constants can't test for.
        /// </summary>
        internal const byte ID_WP = 0x20;

        /// <summary>
        /// The bottom tag address is the higher of the two. It sits 0x1000 (4096) above the top
        /// one, a gap equal to BulkSize.
        /// </summary>
        internal const int BOTTOM_TAG_ADDRESS = 0x7000;
        internal const int TOP_TAG_ADDRESS = 0x6000;
        /// <summary>
        /// 0xAA is the pattern 10101010. A tag byte that reads as 0xFF or 0x00 therefore never
        /// equals it.
        /// </summary>
        internal const byte TAG_VALID = 0xAA;

        /// <summary>
        /// 0x200 is 512 bytes. NTKISPParam sizes both PageBuffer and the second dimension of
        /// BinFilePageBuffer from this value, so changing it resizes every per-page buffer.
        /// </summary>
        internal const int PageSize = 0x200;
        /// <summary>
        /// BulkSize below is derived from this count, so changing it changes BulkSize.
        /// </summary>
        internal const int BulkPages = 8;
        /// <summary>
        /// BulkSize = 512 × 8 = 4096 bytes (0x1000). As a const expression it is evaluated at
        /// compile time and follows any change to PageSize or BulkPages.
        /// </summary>
        internal const int BulkSize = PageSize * BulkPages;
        /// <summary>
        /// This value counts pages, not bytes: 0x10000 is 65536 pages, and 65536 × 512 = 33,554,432
        /// bytes is what BinFilePageBuffer allocates. It is declared ulong, which C# accepts as an
        /// array dimension. It cannot be combined with an int in arithmetic without an explicit
        /// cast, because int has no implicit conversion to ulong.
        /// </summary>
        internal const ulong TotalPageSize = 0x10000;

        /// <summary>
        /// Typed byte, unlike the int-typed tag addresses above, so it can be compared to a byte
        /// without a cast.
        /// </summary>
        internal const byte BootLoaderAndTag = 0x02;

        //self defined
        internal const byte comChipErase = 30; //0x1E
        /// <summary>
        /// The three erase codes 45, 46 and 47 are consecutive (0x2D, 0x2E, 0x2F), so they differ
        /// only in their low bits.
        /// </summary>
        internal const byte comBlockErase = 45; //0x2D
        internal const byte comBlock32KErase = 46; //0x2E
        internal const byte comBlock64KErase = 47; //0x2F
        internal const byte comWritePage24M = 60; //0x3C
        /// <summary>
        /// The value 75 is one more than the two page-read codes below that both equal 74.
        /// </summary>
        internal const byte comGetPage = 75; //0x4B
        /// <summary>
        /// This code and comGetPageNew below are both 74. A switch over command bytes can list only
        /// one of them as a case label, and code that compares values can't tell them apart.
        /// </summary>
        internal const byte comGetPage_500 = 74; //0x4A
        internal const byte comWriteOne = 90; //0x5A
        internal const byte comGetDirect = 105; //0x69
        internal const byte comSetRegSRAM = 120; //0x78
        internal const byte comGetRegSRAM = 135; //0x87
        internal const byte comGetIntRAM = 150; //0x96
        /// <summary>
        /// This value matches comGetPage_500, so whichever of the two names a caller uses, the same
        /// byte results.
        /// </summary>
        internal const byte comGetPageNew = 74; //0x4A
        internal const byte comGetChecksum = 54; //0x36
        /// <summary>
        /// At 15, this is the smallest command code in the set.
        /// </summary>
        internal const byte comSetExtendAddr = 15; //0x0F
        internal const byte comGetVersion = 17; //0x11
        /// <summary>
        /// 153 is above 127, so it fits in a byte but not in an sbyte.
        /// </summary>
        internal const byte comMultiFunc = 153; //0x99
        internal const byte comSPICmd = 83; //0x53
        internal const byte comNewSPICmdReply = 37; //0x25
        /// <summary>
        /// 31 (0x1F) is one more than comChipErase (30). Check for such neighbouring values before
        /// adding a new code.
        /// </summary>
        internal const byte comBlockProtectCheckSR1 = 31; //0x1F

        //NT68283 select normal mode
        internal static readonly ushort[] NT_Table = new ushort[] //0xF04C
        {
            0xF054, 0, //W 0x79DC 0x00
            0xF04F, 0x11, //W 0x79DB 0x11
            0xF050, 0x90, //W 0x79DC 0x90
            0xF053, 0x83, //W 0x79CD 0x83
            0x8B57, 0xFF, //W 0x76C2 0xFF
            0x8B04, 0, //W 0x74CB 0x00
            0x80D0, 0x41, //W 0x08C9 0x41,
            0x8B46, 0, //W 0x74D4,
            0xF022, 0, //W 0x73FF,
            0xF024, 0, //W 0x7401,
            0xF067, 0x20, //W 0x79E0,
            0xF04C, 0x40, //W 0x7401
        };

        //NT68370_380 unlock ISP mode
        internal static readonly ushort[] NT68370_380Table = new ushort[]
        {
            0xF0DE,    0x23,    //W     0x79EF    0x23
            0xF071,    0x01,    //W     0x79EE    0x01
            0xF054,    0x00,    //W     0x79CB    0x00
            0xF04F,    0x11,    //W     0x79CD    0x11
            0xF050,    0x94,    //W     0x79CD    0x94
            0xF053,    0x83,    //W     0x79CE    0x83
            0x8B57,    0xFF,    //W     0x76C2    0xFF
            0x8B04,    0x00,    //W     0x74CB    0x00
            0x80D0,    0x41,    //W     0x08C9    0x41
            0x8B46,    0x00,    //W     0x74D4    0x00
            0xF022,    0x00,    //W     0x73FF    0x00
            0xF024,    0x00,    //W     0x7401    0x00
        };

        //NT810_870 unlock ISP mode
        internal static readonly ushort[] NT810_870Table = new ushort[]
        {
            0xF054,    0x00,    //W     0x79DB    0x00
            0xF04F,    0x11,    //W     0x79DC    0x11
            0xF050,    0x90,    //W     0x79DD    0x90
            0xF053,    0x83,    //F7CC      83
            0x8B57,    0xFF,    //W     0x76C2    0xFF
            0x8B04,    0x00,    //W     0x74CB    0x00
            0x80D0,    0x41,    //W     0x08C9    0x41
            0xF022,    0x00,    //W     0x73FF    0x00
            0xF024,    0x00,    //W     0x7401    0x00
            0xF050,    0x91,    //F744      91
            0x8B57,    0xFF,
            0x8B3E,    0xF2,    //F7BB      F2
            0x8B3F,    0x51,    //F7BC	51
            0x8B45,    0x60,    //F7BE	60
        };

        //NT68390 unlock ISP mode
        internal static readonly ushort[] NT68390_Table = new ushort[]
        {
            0xF0DE,    0x23,    //W     0x79EF    0x23
            0xF1E0,    0x01,    //W     0x79EE    0x01
            0xF1E6,    0x01,    //W     0x79EF    0x01
            0xF1EB,    0x01,    //W     0x79F2    0x01
            0xF054,    0x00,    //W     0x79CB    0x00
            0xF04F,    0x11,    //W     0x79CD    0x11
            0xF053,    0x83,    //W     0x79CE    0x83
            0xF022,    0x00,    //W     0x73FF    0x00
            0xF024,    0x00,    //W     0x7401    0x00
            0xF067,    0x20,    //W     0x79E0    0x20
            0xD904,    0xF6,    //W     0x79B9    0xF6
            0xD905,    0xD1,    //W     0x79BA    0xD1
            0xD909,    0x61,    //W     0x79BE    0x61
            0xD90A,    0xFF,    //W     0x79BF    0xFF
            0xD90B,    0x84,    //W     0x79C0    0x84
            0xD90C,    0x30,    //W     0x79C1    0x30
            0xF054,    0x00,    //W     0x79CB    0x00
        };

        //NT68500 unlock ISP mode
        internal static readonly ushort[] NT68500_Table = new ushort[]
        {
            0xF1DF,    0x80,    //W     0x7EF0    0x80
            0xF1A8,    0x02,    //W     0x7EE1    0x02
            0xF068,    0x9F,    //W     0x79F0    0x9F
            0xF067,    0x20,    //W     0x79E1    0x20
            0xF0E5,    0x40,
            0xF0E5,    0x00,    //W     0x79F0    0x00
            0xF0E6,    0x04,    //W     0x79F0    0x04
            0xF04E,    0x00,    //W     0x79D3    0x00
            0xD909,    0x55,    //W     0x522D     0x55
            0xD90A,    0x55,    //W     0x522D     0x55
            0xD906,    0x04,    //W     0x5227     0x04
            0xD905,    0x03,    //W     0x5227     0x03
            0xD904,    0xFE,    //W     0x5226     0xFE     Mcu work normal mode Address (This address cannot use esay_prog to writeback)
            0xD90B,    0x84,    //W     0x5233     0x84
            0xD90C,    0x30,
        };

        //NT68100 unlock ISP mode
        internal static readonly ushort[] NT68100_Table = new ushort[]
        {
            0xF1DF,    0x80,    //W     0x7EF0    0x80
            0xF1A8,    0x02,    //W     0x7EE1    0x02
            0xF068,    0x9F,    //W     0x79F0    0x9F
            0xF067,    0x20,    //W     0x79E1    0x20
            0xF0E5,    0x40,
            0xF0E5,    0x00,    //W     0x79F0    0x00
            0xF0E6,    0x04,    //W     0x79F0    0x04
            0xF04E,    0x00,    //W     0x79D3    0x00
            0xC904,    0x0E,
            0xC909,    0x55,
            0xC90A,    0x55,
            0xC906,    0x04,
            0xC905,    0x03,
            0xC904,    0xFE,
            0xC90B,    0x84,    //W     0x5233     0x84
            0xC90C,    0x30,
        };
        /// <summary>
        /// Each row passes sixteen positional arguments to the NTKFlash constructor; match the
        /// values to its parameters by position. Only the final row passes false as its first
        /// argument and "END OF TABLE" as its text, so it serves as an end marker: a scan can stop
        /// there instead of relying on Length, and new rows belong above it. The first row's text
        /// labels it for embedded or unknown parts. The eleventh argument is a power of two from
        /// 256 to 65536, the largest being equal to TotalPageSize; in the marker it is 0. The table
        /// has fewer than 256 rows, so any row index fits in a byte.
        /// </summary>
        internal static readonly NTKFlash[] FlashIDTable = new NTKFlash[]
        {
             /*        mJedec,  mManId, mDevId, mTC,    mNPI,   mMID, mTag, mWEn, mWPr,    k,    t1,  t2, t3,   t4, isIntelType, Comment */
             new NTKFlash(true,   0x55,    0xAA,  0x00,  false,  false, 0xD7, 0x00, 0x00,  0xC7,      256,  0,   0,   0,     100,   "Embeded/Unknown Flash"),
             new NTKFlash(true,   0x9D,    0x7F,  0x7C,  true,   false, 0xD7, 0x00, 0x00,  0xC7,      256, 70,   0,   0,     100,    "PMC Pm25LV010A 128KB"),
             new NTKFlash(true,   0x9D,    0x7F,  0x7D,  true,   false, 0xD7, 0x00, 0x00,  0xC7,      512, 70,   0,   0,     100,    "PMC Pm25LV020A 256KB"),
             new NTKFlash(true,   0x9D,    0x7F,  0x7E,  true,   false, 0xD7, 0x00, 0x00,  0xC7,     1024, 300,  0,   0,    3000,    "PMC Pm25LV040A 512KB"),
             new NTKFlash(true,   0x9D,    0x7F,  0x10,  true,   false, 0xD7, 0x00, 0x00,  0xC7,      256, 70,   0,   0,     100,    "PMC_Pm25LD010C 128KB"),
             new NTKFlash(true,   0x9D,    0x7F,  0x11,  true,   false, 0xD7, 0x00, 0x00,  0xC7,      512, 70,   0,   0,     100,    "PMC_Pm25LD020C 256KB"),
             new NTKFlash(true,   0x9D,    0x7F,  0x12,  true,   false, 0xD7, 0x00, 0x00,  0xC7,     1024, 70,   0,   0,     100,    "PMC_Pm25LD040C 512KB"),
             new NTKFlash(true,   0x9D,    0x40,  0x11,  true,   false, 0xD7, 0x00, 0x00,  0xC7,      256, 300,  0,   0,    1500,    "ISSI IS25LQ010B 128KB"),
             new NTKFlash(true,   0x9D,    0x40,  0x12,  true,   false, 0xD7, 0x00, 0x00,  0xC7,      512, 300,  0,   0,    2000,    "ISSI IS25LQ020B 256KB"),
             new NTKFlash(true,   0x9D,    0x60,  0x14,  true,   false, 0xD7, 0x00, 0x00,  0xC7,     2048, 300,  0,   0,    6000,    "ISSI IS25LP080D 1MB"),
             new NTKFlash(true,   0x9D,    0x44,  0x13,  true,   false, 0xD7, 0x00, 0x00,  0xC7,     2048, 300,  0,   0,    6000,    "ISSI Pm25LQ080 1MB"),
             new NTKFlash(true,   0xC2,    0x20,  0x11,  true,   false, 0x20, 0x00, 0x00,  0xC7,      256, 120,  0,   0,    2000,    "MXIC MX25V1006F 128KB"),
             new NTKFlash(true,   0xC2,    0x20,  0x12,  true,   false, 0x20, 0x00, 0x00,  0xC7,      512, 120,  0,   0,    3000,    "MXIC MX25V2033F 256KB"),
             new NTKFlash(true,   0xC2,    0x20,  0x13,  true,   false, 0x20, 0x00, 0x00,  0xC7,     1024, 120,  0,   0,    5000,    "MXIC KH25V40066 512KB"),
             new NTKFlash(true,   0xC2,    0x20,  0x14,  true,   false, 0x20, 0x00, 0xD8,  0xC7,     2048, 300,  0, 2000,  15000,    "MXIC MX25L8006E/KH25V80066 1MB"),
             new NTKFlash(true,   0xC2,    0x20,  0x15,  true,   false, 0x20, 0x00, 0x00,  0xC7,     4096, 300,  0,   0,   30000,    "MXIC MX25V1606F/KH25V16066 2MB"),
             new NTKFlash(true,   0xC2,    0x20,  0x17,  true,   false, 0x20, 0x00, 0x00,  0xC7,    16384, 300,  0,   0,   80000,    "MXIC MX25L6433F 8MB"),
             new NTKFlash(true,   0xC2,    0x23,  0x11,  true,   false, 0x20, 0x00, 0x00,  0xC7,      256, 240,  0,   0,    2300,    "MXIC MX25V1035F 128KB"),
             new NTKFlash(true,   0xC2,    0x23,  0x12,  true,   false, 0x20, 0x00, 0x00,  0xC7,      512, 240,  0,   0,    9000,    "MXIC MX25V2035F 256KB"),
             new NTKFlash(true,   0xC2,    0x23,  0x13,  true,   false, 0x20, 0x00, 0x00,  0xC7,     1024, 240,  0,   0,    9000,    "MXIC MX25V4035F 512KB"),
             new NTKFlash(true,   0xC2,    0x23,  0x14,  true,   false, 0x20, 0x00, 0x00,  0xC7,     2048, 240,  0,   0,   18000,    "MXIC MX25V8035F 1MB"),
             new NTKFlash(true,   0xC2,    0x23,  0x15,  true,   false, 0x20, 0x00, 0x00,  0xC7,     4096, 240,  0,   0,   38000,    "MXIC MX25V1635F 2MB"),
             new NTKFlash(true,   0xC2,    0x20,  0x18,  true,   false, 0x20, 0x52, 0xD8,  0xC7,    32768, 120,650, 650,   60000,    "MXIC MX25L12833F 16MB"),
             new NTKFlash(true,   0xC2,    0x20,  0x19,  true,   false, 0x20, 0x52, 0xD8,  0xC7,    65536, 400, 1000, 2000, 210000,    "MXIC MX25L25645G 32MB"),
             new NTKFlash(true,   0xC2,    0x20,  0x1A,  true,   false, 0x20, 0x52, 0xD8,  0xC7,    65536, 400,1000, 2000,  200000,    "MXIC MX25L51245G 64MB"),
             new NTKFlash(true,   0xBF,    0x49,  0xFF,  true,   true,  0x20, 0x00, 0x00,  0xC7,      256, 70,   0,   0,     100,    "SST SST25VF010A 128K"),
             new NTKFlash(true,   0xBF,    0x43,  0xFF,  true,   true,  0x20, 0x00, 0x00,  0x60,      512, 70,   0,   0,     100,    "SST SST25VF020 256KB"),
             new NTKFlash(true,   0xBF,    0x44,  0xFF,  true,   true,  0x20, 0x00, 0x00,  0xC7,     1024, 70,   0,   0,     100,    "SST SST25LF040 512KB"),
             new NTKFlash(true,   0xBF,    0x8C,  0xFF,  true,   true,  0x20, 0x00, 0x00,  0xC7,      512, 30,   0,   0,      60,    "SST SST25VF020B 256KB"),
             new NTKFlash(true,   0xBF,    0x8E,  0xFF,  true,   true,  0x20, 0x00, 0x00,  0xC7,     2048, 30,   0,  0,      60,    "PCT/SST 25VF080B 1MB"),
             new NTKFlash(true,   0xEF,    0x10,  0xFF,  true,   false, 0x20, 0x00, 0x00,  0xC7,      256, 150,  0,   0,    3000,    "WINBOND W25X10 128KB"),
             new NTKFlash(true,   0xEF,    0x11,  0xFF,  true,   false, 0x20, 0x00, 0x00,  0xC7,      512, 150,  0,   0,    3000,    "WINBOND W25X20 256KB"),
             new NTKFlash(true,   0xEF,    0x12,  0xFF,  true,   false, 0x20, 0x00, 0x00,  0xC7,     1024, 150,  0,   0,    5000,    "WINBOND W25X40 512KB"),
             new NTKFlash(true,   0xEF,    0x40,  0x12,  true,   false, 0x20, 0x00, 0x00,  0xC7,      512, 300,  0,   0,    2000,    "WINBOND W25Q20CL 256KB"),
             new NTKFlash(true,   0xEF,    0x40,  0x13,  true,   false, 0x20, 0x00, 0x00,  0xC7,     1024, 300,  0,   0,    5000,    "WINBOND W25Q40CL 512KB"),
             new NTKFlash(true,   0xEF,    0x40,  0x14,  true,   false, 0x20, 0x00, 0x00,  0xC7,     2048, 400,  0,   0,    8000,    "WINBOND W25Q80BV 1MB"),
             new NTKFlash(true,   0xEF,    0x70,  0x14,  true,   false, 0x20, 0x00, 0x00,  0xC7,     2048, 400,  0,   0,   10000,    "WINBOND W25Q80JV 1MB" ),
             new NTKFlash(true,   0xEF,    0x40,  0x15,  true,   false, 0x20, 0x00, 0x00,  0xC7,     4096, 400,  0,   0,   10000,    "WINBOND W25Q16CL/DV 2MB"),
             new NTKFlash(true,   0xEF,    0x70,  0x15,  true,   false, 0x20, 0x00, 0x00,  0xC7,     4096, 400,  0,   0,   25000,    "WINBOND W25Q16JV 2MB" ),
             new NTKFlash(true,   0xEF,    0x40,  0x16,  true,   false, 0x20, 0x00, 0x00,  0xC7,     8192, 400,  0,   0,   50000,    "WINBOND W25Q32FV 4MB"),
             new NTKFlash(true,   0xEF,    0x40,  0x17,  true,   false, 0x20, 0x52, 0xD8,  0xC7,    16384, 400,1600, 2000,  100000,    "WINBOND W25Q64JV 8MB"),
             new NTKFlash(true,   0xEF,    0x40,  0x18,  true,   false, 0x20, 0x52, 0xD8,  0xC7,    32768, 400,1600, 2000,  200000,    "WINBOND W25Q128JV 16MB"),
             new NTKFlash(true,   0xEF,    0x40,  0x19,  true,   false, 0x20, 0x52, 0xD8,  0xC7,    65536, 400,1600, 2000,  400000,    "WINBOND W25Q256JV 32MB" ),
             new NTKFlash(true,   0x00,    0x10,  0x10,  false,  false, 0xD8, 0x00, 0x00,  0xC7,      256, 100,  0,   0,    3000,    "ST M25P10 128KB"),
             new NTKFlash(true,   0x00,    0x11,  0x11,  false,  false, 0xD8, 0x00, 0x00,  0xC7,      512, 100,  0,   0,    3000,    "ST M25P20 256KB"),
             new NTKFlash(true,   0x00,    0x12,  0x12,  false,  false, 0xD8, 0x00, 0x00,  0xC7,     1024, 100,  0,   0,    5000,    "ST M25P40 512KB"),
             new NTKFlash(true,   0x20,    0x20,  0x12,  false,  false, 0xD8, 0x00, 0x00,  0xC7,      512, 100,  0,   0,    6000,    "NUMONYX M25P20 256KB"),
             new NTKFlash(true,   0x20,    0x10,  0x11,  false,  false, 0xD8, 0x00, 0x00,  0xC7,      256, 100,  0,   0,    3000,    "NUMONYX/ST M25P10 128KB"),
             new NTKFlash(true,   0x37,    0x11,  0x30,  true,   false, 0x20, 0x00, 0x00,  0xC7,      256, 120,  0,   0,    2000,    "AMIC A25L010A(B) 128KB"),
             new NTKFlash(true,   0x37,    0x12,  0x30,  true,   false, 0x20, 0x00, 0x00,  0xC7,      512, 120,  0,   0,    4000,    "AMIC A25L020A(B) 256KB"),
             new NTKFlash(true,   0x37,    0x13,  0x30,  true,   false, 0x20, 0x00, 0x00,  0xC7,     1024, 120,  0,   0,    6000,    "AMIC A25L040A(B) 512KB"),
             new NTKFlash(true,   0x1C,    0x11,  0x31,  true,   false, 0x20, 0x00, 0x00,  0xC7,      256, 300,  0,   0,    3000,    "ESMT EN25F10 128KB"),
             new NTKFlash(true,   0x1C,    0x12,  0x31,  true,   false, 0x20, 0x00, 0x00,  0xC7,      512, 300,  0,   0,    4000,    "ESMT EN25F20 256KB"),
             new NTKFlash(true,   0x1C,    0x13,  0x31,  true,   false, 0x20, 0x00, 0x00,  0xC7,     1024, 300,  0,   0,    6000,    "ESMT EN25F40 512KB"),
             new NTKFlash(true,   0x1C,    0x32,  0xFF,  false,  false, 0xD8, 0x00, 0x00,  0xC7,     1024, 300,  0,   0,    6000,    "ESMT EN25B40 512KB"),
             new NTKFlash(true,   0x1C,    0x13,  0x30,  false,  false, 0x20, 0x00, 0x00,  0xC7,     1024, 300,  0,   0,    7500,    "ESMT EN25Q40A 512KB"),
             new NTKFlash(true,   0x1C,    0x14,  0x30,  false,  false, 0x20, 0x00, 0x00,  0xC7,     2048, 300,  0,   0,   15000,    "ESMT EN25Q80B 1MB" ),
             new NTKFlash(true,   0x1C,    0x15,  0x70,  true,   false, 0x20, 0x00, 0x00,  0xC7,     4096, 300,  0,   0,   30000,    "ESMT EN25QH16A 2MB" ),
             new NTKFlash(true,   0x1C,    0x70,  0x19,  true,   false, 0x20, 0x52, 0xD8,  0xC7,    65536, 400,1600, 2000,  400000,    "ESMT EN25QH256A 32MB" ),
             new NTKFlash(true,   0x8C,    0x30,  0x12,  true,   true,  0x20, 0x00, 0x00,  0xC7,      512, 200,  0,   0,    4000,    "ESMT F25L02PA 256KB"  ),
             new NTKFlash(true,   0x8C,    0x30,  0x13,  true,   true,  0x20, 0x00, 0x00,  0xC7,     1024, 200,  0,   0,    4000,    "ESMT F25L04PA 512KB"  ),
             new NTKFlash(true,   0x8C,    0x30,  0x14,  true,   true,  0x20, 0x00, 0x00,  0xC7,     2048, 200,  0,   0,    5000,    "ESMT F25L08PT 1024KB" ),
             new NTKFlash(true,   0x8C,    0x31,  0x12,  true,   true,  0x20, 0x00, 0x00,  0xC7,      512, 200,  0,   0,    4000,    "ESMT F25L02PTA 256KB" ),
             new NTKFlash(true,   0x8C,    0x31,  0x13,  true,   true,  0x20, 0x00, 0x00,  0xC7,     1024, 200,  0,   0,    4000,    "ESMT F25L04PTA 512KB" ),
             new NTKFlash(true,   0x8C,    0x31,  0x14,  true,   true,  0x20, 0x00, 0x00,  0xC7,     2048, 200,  0,   0,    5000,    "ESMT F25L08PTA 1024KB"),
             new NTKFlash(true,   0x8C,    0x40,  0x14,  true,   true,  0x20, 0x00, 0x00,  0xC7,     2048, 400,  0,   0,   20000,    "ESMT F25L08QA 1024KB" ),
             new NTKFlash(true,   0xC8,    0x40,  0x11,  true,   false, 0x20, 0x00, 0x00,  0xC7,      256, 500,  0,   0,    2000,    "GIGA GD25Q10 128KB"   ),
             new NTKFlash(true,   0xC8,    0x40,  0x12,  true,   false, 0x20, 0x00, 0x00,  0xC7,      512, 500,  0,   0,    5000,    "GIGA GD25Q20 256KB"   ),
             new NTKFlash(true,   0xC8,    0x41,  0x12,  true,   false, 0x20, 0x00, 0x00,  0xC7,      512, 500,  0,   0,    4000,    "GIGA GD25M21 256KB"   ),
             new NTKFlash(true,   0xC8,    0x40,  0x13,  true,   false, 0x20, 0x00, 0x00,  0xC7,     1024, 500,  0,   0, 11250,    "GIGA 25Q40/41B/40C 512KB"),
             new NTKFlash(true,   0xC8,    0x41,  0x13,  true,   false, 0x20, 0x00, 0x00,  0xC7,     1024, 400,  0,   0,    5000,    "GIGA GD25M41 512KB"   ),
             new NTKFlash(true,   0xC8,    0x40,  0x14,  true,   false, 0x20, 0x00, 0xD8,  0xC7,     2048, 300,  0,   800,  10000,    "GIGA GD25Q80C 1MB"    ),
             new NTKFlash(true,   0xC8,    0x40,  0x15,  true,   false, 0x20, 0x00, 0x00,  0xC7,     4096, 300,  0,   0,    20000,    "GIGA GD25Q16C 2MB"    ),
             new NTKFlash(true,   0xC8,    0x40,  0x16,  true,   false, 0x20, 0x52, 0xD8,  0xC7,     8192, 500,  1600, 3000,  60000,    "GIGA GD25Q32E 4MB"    ),
             new NTKFlash(true,   0xC8,    0x40,  0x17,  true,   false, 0x20, 0x52, 0xD8,  0xC7,    16384, 800,  1600, 3000,  120000,    "GIGA GD25Q64E 8MB"    ),
             new NTKFlash(true,   0xC8,    0x40,  0x18,  true,   false, 0x20, 0x52, 0xD8,  0xC7,    32768, 500,  1600, 3000,  200000,    "GIGA GD25Q128E 16MB"  ),
             new NTKFlash(true,   0xC8,    0x40,  0x19,  true,   false, 0x20, 0x00, 0x00,  0xC7,    65536, 450,  1200, 2000,  200000,    "GIGA GD25Q256D 32MB"  ),
             new NTKFlash(true,   0xD5,    0x30,  0x13,  true,   false, 0x20, 0x00, 0x00,  0xC7,     1024, 200,  0,   0,    7500,    "NANTRONICS N25S40 512KB"),
             new NTKFlash(true,   0xA1,    0x31,  0x13,  true,   false, 0x20, 0x00, 0x00,  0xC7,     1024, 300,  0,   0,   10000,    "FUDAN FM25F04 512KB"  ),
             new NTKFlash(true,   0xA1,    0x31,  0x12,  true,   false, 0x20, 0x00, 0x00,  0xC7,      512, 300,  0,   0,    5000,    "FUDAN FM25F02 256KB"  ),
             new NTKFlash(true,   0xA1,    0x31,  0x11,  true,   false, 0x20, 0x00, 0x00,  0xC7,      256, 300,  0,   0,    4000,    "FUDAN FM25F01 128KB"  ),
             new NTKFlash(true,   0xA1,    0x28,  0x13,  true,   false, 0x20, 0x00, 0x00,  0xC7,     1024, 300,  0,   0,   15000,    "FUDAN FM25W04 512KB"  ),
             new NTKFlash(true,   0xA1,    0x40,  0x12,  true,   false, 0x20, 0x00, 0x00,  0xC7,      512, 300,  0,   0,    2500,    "FUDAN FM25Q02 256KB"  ),
             new NTKFlash(true,   0xA1,    0x40,  0x13,  true,   false, 0x20, 0x00, 0x00,  0xC7,     1024, 300,  0,   0,    5000,    "FUDAN FM25Q04 512KB"  ),
             new NTKFlash(true,   0xA1,    0x40,  0x14,  true,   false, 0x20, 0x00, 0x00,  0xC7,     2048, 300,  0,   0,   32000,    "FUDAN FM25Q08 1MB"    ),
             new NTKFlash(true,   0xA1,    0x40,  0x15,  true,   false, 0x20, 0x00, 0x00,  0xC7,     4096, 300,  0,   0,   20000,    "FUDAN FM25Q16 2MB"    ),
             new NTKFlash(true,   0xE0,    0x40,  0x13,  true,   false, 0x20, 0x00, 0x00,  0xC7,     1024, 300,  0,   0,   25000,    "BergMicro BG25Q40 512KB"),
             new NTKFlash(true,   0xE0,    0x40,  0x12,  true,   false, 0x20, 0x00, 0x00,  0xC7,      512, 300,  0,   0,    5000,    "BergMicro BG25Q20 256KB"),
             new NTKFlash(true,   0xE0,    0x40,  0x11,  true,   false, 0x20, 0x00, 0x00,  0xC7,      256, 300,  0,   0,    5000,    "BergMicro BG25Q10 128KB"),
             new NTKFlash(true,   0x1F,    0x01,  0x86,  true,   false, 0x20, 0x00, 0x00,  0xC7,     4096, 300,  0,   0,   20000,    "Adesto AT25SF161 2MB"),
             new NTKFlash(true,   0x5E,    0x60,  0x12,  true,   false, 0x20, 0x00, 0x00,  0xC7,      512, 300,  0,   0,    5000,    "ZB25VQ20 256KB"),
             new NTKFlash(true,   0x5E,    0x60,  0x13,  true,   false, 0x20, 0x00, 0x00,  0xC7,     1024, 300,  0,   0,    5000,    "ZB25VQ40 512KB"),
             new NTKFlash(true,   0x68,    0x40,  0x12,  true,   false, 0x20, 0x00, 0x00,  0xC7,      512, 300,  0,   0,   30000,    "BoHong BH25D20A 256KB"),
             new NTKFlash(true,   0x68,    0x40,  0x13,  true,   false, 0x20, 0x00, 0x00,  0xC7,     1024, 300,  0,   0,   30000,    "BoHong BH25D40A 512KB"),
             new NTKFlash(true,   0x20,    0x40,  0x13,  true,   false, 0x20, 0x00, 0x00,  0xC7,     1024, 300,  0,   0,    5000,    "XMC XM25Q40B 512KB"    ),
             new NTKFlash(true,   0x20,    0x40,  0x14,  true,   false, 0x20, 0x00, 0x00,  0xC7,     2048, 300,  0,   0,   10000,    "XMC XM25Q80B 1MB"     ),
             new NTKFlash(false,  0xFF,    0xFF,  0xFF,  false,  false, 0xFF, 0x00, 0x00,  0x00,        0,  0,   0,   0,        0,    "END OF TABLE")
        };

        /// <summary>
        /// A rectangular 13 × 3 grid, read as McuAddr[row, column], so every new row must supply
        /// all three values. Blank lines split it into groups of five, two and six rows. In the
        /// first group, column 0 is column 1 plus 5 (0xF005 and 0xF000); in the other two groups it
        /// is column 1 plus 1 (0xF011 and 0xF010). Column 2 runs from 0xF0B0 to 0xF0B6 across the
        /// first seven rows, then continues from 0xF130 to 0xF135. GetLength(0) returns 13 and
        /// GetLength(1) returns 3.
        /// </summary>
        internal static readonly ushort[,] McuAddr =
        {
            {0xF005, 0xF000, 0xF0B0},
            {0xF006, 0xF001, 0xF0B1},
            {0xF007, 0xF002, 0xF0B2},
            {0xF008, 0xF003, 0xF0B3},
            {0xF009, 0xF004, 0xF0B4},

            {0xF011, 0xF010, 0xF0B5},
            {0xF013, 0xF012, 0xF0B6},

            {0xF115, 0xF114, 0xF130},
            {0xF117, 0xF116, 0xF131},
            {0xF119, 0xF118, 0xF132},
            {0xF11B, 0xF11A, 0xF133},
            {0xF11D, 0xF11C, 0xF134},
            {0xF11F, 0xF11E, 0xF135},
        };
}
}
