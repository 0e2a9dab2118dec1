/*
 * Scales a colour's three channels by a factor from 0 to 1, truncating each result; for example
 * R=255 with f=0.3 gives 76.
 */
#nullable enable

namespace RenmeBex.Com.Lib
{
    public static class RGB_Extension
    {
        public static RGB Multiply(this RGB rgb, float f) 
        {
            if (rgb == null)
            {
                return null;
            }
            if (f < 0 || f > 1)
            {
                // A factor outside that range returns the same object instead of a scaled copy.
                return rgb;
            }
            return new RGB((byte)(rgb.R * f), (byte)(rgb.G * f), (byte)(rgb.B * f));
        }
    }
}
