/*
 * Holds a mutable integer X, Y coordinate pair.
 */
namespace RenmeBex.KeyLink.Entity.Lib.Equipment.Button;

public class GesturePoint
{
    public int X { get; set; }
    public int Y { get; set; }
}
