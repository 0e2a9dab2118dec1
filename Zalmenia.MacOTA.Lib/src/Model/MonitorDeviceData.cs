/*
 * Holds a monitor's identity strings, type values and a firmware image buffer. It fills these
 * through the ICommand query methods, which are reached only when the runtime object also
 * implements ICommand. The model name, BOM and version reads retry up to three times with 150 ms
 * pauses; the other reads are single attempts. IsReadyForFirmwareUpdate depends on ModelName, Bom
 * and the Brand derived in ReadBom, so those reads must run before it is checked. FirmwareUpdate
 * loads a binary file into the fixed buffer and pads its size up to a whole number of 1024-byte
 * blocks.
 */
using Zalmenia.MacOTA.Lib.Helper;

namespace Zalmenia.MacOTA.Lib.Model
{
    public class MonitorDeviceData : DeviceData
    {
        /// <summary>
        /// The byte count loaded by FirmwareUpdate, later rounded up to a multiple of 1024.
        /// </summary>
        private uint _programSize = 0;
        /// <summary>
        /// A fixed-size image buffer allocated once per instance and reused on every FirmwareUpdate
        /// call; ProgramData hands out this same array.
        /// </summary>
        private readonly byte[] _programData = new byte[Constant.MaxProgramSize];

        public MonitorDeviceData(ushort vid, ushort pid) : base(vid, pid, Constant.DeviceType.Monitor)
        {
        }
        
        #region 属性
        #region 产品信息属性       
        /// <summary>
        /// 产品信息属性
        /// </summary>
        public string ModelName
        {
            get;
            set;
        } = string.Empty;
        public string Bom
        {
            get;
            set;
        } = string.Empty;
        public string ScalerName
        {
            get;
            set;
        } = string.Empty;
        public ushort DualImageBank
        {
            get; set;
        }

        public Constant.HubType HubType
        {
            get;
            set;
        }

        public Constant.ScalerType ScalerType
        {
            get;
            set;
        }

        public string CapString
        {
            get; set;
        } = string.Empty;

        public string SN
        {
            get;
            set;
        } = string.Empty;
        #endregion

        #region 固件升级属性
        /// <summary>
        /// 固件升级属性
        /// </summary>
        public uint ProgramSize
        {
            get
            {
                return _programSize;
            }
        }

        public byte[] ProgramData
        {
            get
            {
                return _programData;
            }
        }
        #endregion

        #region 基本信息 
         public override bool IsReadyForFirmwareUpdate
        {
            get
            {
                // The base readiness check, a non-empty model name and BOM, and a brand other than
                // UNKNOWN must all hold.
                return base.IsReadyForFirmwareUpdate && !string.IsNullOrEmpty(ModelName) && !string.IsNullOrEmpty(Bom) && !Brand.Equals("UNKNOWN");
            }
        }

        public bool IsSupportUsbDDC
        {
            get;
            set;
        }

        #endregion

        #endregion

        #region 内部实现接口



        /// <summary>
        /// Default interface members can be called only through the interface type. Each wrapper
        /// below therefore casts this to ICommand, and does nothing or returns false when the cast
        /// fails.
        /// </summary>
        internal bool SetDDC(params byte[] data)
        {
            if (this is not ICommand objImp)
            {
                return false;
            }
            return objImp.SetDDC(data);
        }

        internal bool GetDDC(out byte[] result, params byte[] data)
        {
            result = null;
            if (this is not ICommand objImp)
            {
                return false;
            }
            return objImp.GetDDC(out result, data);
        }

        /// <summary>
        /// Gets the monitor model name
        /// </summary>
        internal void ReadModelName()
        {
            if (this is not ICommand objImp)
            {
                return;
            }
            int times = 3;
            // Tries up to three times and stops at the first non-empty name. It also pauses after
            // the last failed try.
            while (times-- > 0)
            {
                ModelName = objImp.GetModelName();
                if (!string.IsNullOrEmpty(ModelName))
                {
                    break;
                }
                Thread.Sleep(150);
            }
        }

        /// <summary>
        /// Gets the monitor BOM string and derives the brand from it
        /// </summary>
        internal void ReadBom()
        {
            if (this is not ICommand objImp)
            {
                return;
            }
            int times = 3;
            while (times-- > 0)
            {
                Bom = objImp.GetBomString();
                // If every read comes back empty, Brand keeps whatever value it had before the
                // call.
                if (string.IsNullOrEmpty(Bom))
                {
                    Thread.Sleep(150);
                    continue;
                }

                char[] cBom = Bom.ToCharArray();
                // The brand comes from the fifth BOM character, with one exact BOM mapped to
                // PHILIPS. A BOM shorter than 5 characters yields UNKNOWN. UNKNOWN is retried because
                // it blocks the firmware update.
                Brand = Bom == "100GARVGG88NT1SXXY" ? "PHILIPS" : cBom.Length < 5 ? "UNKNOWN" : cBom[4] == 'P' ? "PHILIPS" : cBom[4] == 'A' ? "AOC" : "UNKNOWN";
                if (Brand.Equals("UNKNOWN"))
                {
                    Thread.Sleep(150);
                    continue;
                }

                break;
            }
        }

        /// <summary>
        /// Gets the monitor version string
        /// </summary>
        internal void ReadVersion()
        {
            if (this is not ICommand objImp)
            {
                return;
            }
            int times = 3;
            while (times-- > 0)
            {
                Version = objImp.GetMonitorVersion();
                // Only a string starting with "V" stops the retries. After three misses, Version
                // keeps the last value read, even if it is empty or malformed.
                if (!string.IsNullOrEmpty(Version) && Version.StartsWith("V"))
                {
                    break;
                }
                Thread.Sleep(150);
            }
        }

        internal void ReadDualImage()
        {
            if (this is not ICommand objImp)
            {
                return;
            }
            ushort bank = objImp.GetDualImageBank();
            // For NTK scalers only the low byte is kept, e.g. 0x0102 becomes 0x02. ScalerType must
            // already be set, or the full value is stored.
            DualImageBank = ScalerType == Constant.ScalerType.NTK ? (byte)(bank & 0xFF) : bank;
        }

        internal void ReadScalerName()
        {
            if (this is not ICommand objImp)
            {
                return;
            }
            ScalerName = objImp.GetScalerName();
        }

        /// <summary>
        /// Gets the monitor capabilities string
        /// </summary>
        internal void ReadCapString()
        {
            if (this is not ICommand objImp)
            {
                return;
            }
            CapString = objImp.GetCapabilitiesString();
        }

        internal void ReadSN()
        {
            if (this is not ICommand objImp)
            {
                return;
            }
            SN = objImp.GetSerialNumber();
        }

        /// <summary>
        /// Loads binFile into ProgramData and validates its size, then pads it. Files under 1024
        /// bytes or larger than the buffer fail with a read-file error.
        /// </summary>
        internal override Constant.ErrorCode FirmwareUpdate(string binFile)
        {
            base.FirmwareUpdate(binFile);

            if (!CommonHelper.FileBinaryReader(binFile, ProgramData, ref _programSize, 1024))
            {
                Logger.Debug("Read File Error!");
                return Constant.ErrorCode.Fail_FirmwareUpdate_ReadFile;
            }

            Logger.Debug($"ProgramSize: {ProgramSize:N0} 字节");
            if (ProgramSize < 1024)
            {
                Logger.Debug("BinFile Size Too Small");
                return Constant.ErrorCode.Fail_FirmwareUpdate_ReadFile;
            }

            // The remainder decides the padding. For example, a 5000-byte file has 904 extra
            // bytes, so 120 are added and the size becomes 5120.
            uint extraBlockSize = ProgramSize % 1024u;
            uint startSize = ProgramSize;
            uint endSize = (uint)_programData.Length;
            if (startSize > endSize)
            {
                Logger.Debug("BinFile Size Too Large");
                return Constant.ErrorCode.Fail_FirmwareUpdate_ReadFile;
            }

            if (extraBlockSize != 0)
            {
                // The whole buffer tail from the old size to its end is set to 0xFF, not just the
                // bytes up to the new size.
                _programSize += 1024u - extraBlockSize;
                //为了适配USB升级 主板是按照1024字节取数据做校验
                for (; startSize < endSize; startSize++)
                {
                    _programData[startSize] = 0xFF;
                }
                Logger.Debug($"ExtraBlockSize: {extraBlockSize:N0} 字节");
            }

            return Constant.ErrorCode.Success;
        }
        #endregion

    }
}
