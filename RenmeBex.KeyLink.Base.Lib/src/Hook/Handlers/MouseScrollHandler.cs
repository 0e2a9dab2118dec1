/*
 * Wraps a scroll callback that takes a string, an int and a flag and returns a bool; Index stays 1
 * unless passed in.
 */
namespace RenmeBex.KeyLink.Base.Lib.Hook.Handlers;

public class MouseScrollHandler
{
    public string UUID { get; set; }
    public Func<string, int, bool, bool> Predicate { get; set; }
    public int Index { get; set; } = 1;

    public MouseScrollHandler(Func<string, int, bool, bool> func)
    {
        Predicate = func;
    }

    public MouseScrollHandler(int index, Func<string, int, bool, bool> func)
    {
        Index = index;
        Predicate = func;
    }
}
