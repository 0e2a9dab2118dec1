/*
 * Wraps a macOS input-event callback that takes a string, a native-sized integer, a CGEventType
 * and two more native-sized integers and returns a bool; Index stays 1 unless the two-argument
 * constructor sets it.
 */
using RenmeBex.Mac.Lib.Input;
using static RenmeBex.Mac.Lib.Input.MacInputApi;

namespace RenmeBex.KeyLink.Base.Lib.Hook.Handlers;

public class MacInputEventHandler
{
    public string UUID { get; set; }
    public Func<string, nint, CGEventType, nint, nint, bool> Predicate { get; set; }
    public int Index { get; set; } = 1;

    public MacInputEventHandler(Func<string, nint, CGEventType, nint, nint, bool> func)
    {
        Predicate = func;
    }

    public MacInputEventHandler(int index, Func<string, nint, CGEventType, nint, nint, bool> func)
    {
        Index = index;
        Predicate = func;
    }
}
