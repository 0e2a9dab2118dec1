namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Mouse.Enums
{
    /// <summary>
    /// 滚动模式
    /// </summary>
    public enum ScrollType
    {
        /// <summary>
        /// 正向
        /// </summary>
        Positive = 0,

        /// <summary>
        /// 反向
        /// </summary>
        Reverse = 1,
    }
}
