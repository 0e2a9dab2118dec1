namespace RenmeBex.Framework.Core.Lib
{
    /// <summary>
    /// Device type for scan.
    /// </summary>
    public enum ScanDeviceType
    {
        /// <summary>
        /// Explicit values; zero is the default for an unset field.
        /// </summary>
        All = 0,

        USB = 1,

        Dispaly = 2,

        Other = 3
    }
}
