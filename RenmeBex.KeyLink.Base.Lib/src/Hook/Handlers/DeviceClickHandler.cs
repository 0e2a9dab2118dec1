/*
 * Wraps a device-button callback that takes a string, a ButtonType and a flag and returns a bool;
 * Index stays 1 unless the two-argument constructor sets it.
 */
using RenmeBex.KeyLink.Entity.Lib.Equipment.Button.Enums;

namespace RenmeBex.KeyLink.Base.Lib.Hook.Handlers;

public class DeviceClickHandler
{
    public string UUID { get; set; }
    public Func<string, ButtonType, bool, bool> Predicate { get; set; }
    public int Index { get; set; } = 1;

    public DeviceClickHandler(Func<string, ButtonType, bool, bool> func)
    {
        Predicate = func;
    }

    public DeviceClickHandler(int index, Func<string, ButtonType, bool, bool> func)
    {
        Index = index;
        Predicate = func;
    }
}
