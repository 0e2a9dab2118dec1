/*
 * Wraps a mouse-move callback that takes a string, four ints and a flag and returns a bool; Index
 * stays 1 unless the index constructor sets it.
 */
namespace RenmeBex.KeyLink.Base.Lib.Hook.Handlers;

public class MouseMoveHandler
{
    public string UUID { get; set; }
    public Func<string, int, int, int, int, bool, bool> Predicate { get; set; }
    public int Index { get; set; } = 1;

    public MouseMoveHandler(Func<string, int, int, int, int, bool, bool> func)
    {
        Predicate = func;
    }

    public MouseMoveHandler(int index, Func<string, int, int, int, int, bool, bool> func)
    {
        Index = index;
        Predicate = func;
    }
}
