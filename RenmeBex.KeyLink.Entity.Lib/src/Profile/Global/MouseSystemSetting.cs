/*
 * Mouse scroll and move speeds, each with a minimum, maximum, step and current value. The defaults
 * are a range of 1 to 100, a step of 1 and a current value of 1. Nothing in this class keeps the
 * current value inside its range.
 */
namespace RenmeBex.KeyLink.Entity.Lib.Profile.Global
{
    public class MouseSystemSetting
    {
        public bool OnePage { get; set; }=false;
        public bool SwapMouseButton { get; set; } = false;
        public int MaxScrollSpeed { get; set; } = 100;
        public int MinScrollSpeed { get; set; } = 1; 
        public int ScrollSpeedStep { get; set; } = 1;
        public int ScrollSpeed { get; set; } = 1;
        public int MaxMoveSpeed { get; set; } = 100;
        public int MinMoveSpeed { get; set; } = 1; 
        public int MoveSpeedStep { get; set; } = 1;
        public int MoveSpeed { get; set; } = 1;

    }
}
