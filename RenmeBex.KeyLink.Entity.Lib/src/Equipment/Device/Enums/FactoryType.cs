/*
 * One member, Null at -1; the zero default is unnamed.
 */
namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Device.Enums
{
    /// <summary>
    /// 厂商标识
    /// </summary>
    public enum FactoryType
    {
        Null = -1,
    }
}
