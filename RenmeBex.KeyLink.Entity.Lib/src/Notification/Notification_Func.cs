/*
 * Codes for actively pushed notification features, numbered explicitly from 1; None, at zero, is
 * the default.
 */
namespace RenmeBex.KeyLink.Entity.Lib.Notification
{
    /// <summary>
    /// 主动推送功能
    /// </summary>
    public enum Notification_Func
    {
        None = 0,
        KeyboardLock = 1,
        MicrophoneMute = 2,
        CrossGlide = 3,
        CrossGlideAfter = 4,
        ModifierKeyListener = 5,
        DeviceChange = 6,
    }
}
