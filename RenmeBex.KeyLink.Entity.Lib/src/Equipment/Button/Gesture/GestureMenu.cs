/*
 * Pairs default gesture lists with function choices grouped under string keys.
 */
using RenmeBex.Com.Lib;

namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Gesture;

public class GestureMenu
{
    public List<GestureListInfo> DefaultGesture { get; set; }
    public Dictionary<string, List<EnumItem>> FuncMenu { get; set; } = new();
}
