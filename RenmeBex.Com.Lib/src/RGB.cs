namespace RenmeBex.Com.Lib
{
    /// <summary>
    /// Immutable colour with one byte per channel, each 0 to 255.
    /// </summary>
    public class RGB
    {
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }

        public RGB(byte r, byte g, byte b)
        {
            R = r;
            G = g;
            B = b;
        }
    }
}
