/*
 * Operating system kind; Win is 0 and default, Mac is 1.
 */
namespace RenmeBex.KeyLink.Entity.Lib.System.Enums
{
    public enum PlatformType
    {
        Win = 0,
        Mac,
    }
}
