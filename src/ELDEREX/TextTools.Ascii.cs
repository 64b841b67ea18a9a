using System;

namespace ELDEREX
{
    /// <summary>Brightness to characters after Paul Bourke's character ramps (black to white).</summary>
    public static partial class TextTools
    {
        private const string Ramp70 = "$@B%8&WM#*oahkbdpqwmZO0QLCJUYXzcvunxrjft/\\|()1{}[]?-_+~<>i!lI;:,\"^`'. ";
        private const string Ramp10 = "@%#*+=-:. ";

        // Brightness 0 (black) gives the densest character, 1 (white) a space.
        public static char GreyScaleToChar10(double brightness) => FromRamp(Ramp10, brightness);

        public static char GreyScaleToChar70(double brightness) => FromRamp(Ramp70, brightness);

        private static char FromRamp(string ramp, double brightness)
        {
            var value = double.IsNaN(brightness) ? 0.0 : Math.Max(0.0, Math.Min(1.0, brightness));
            return ramp[(int)Math.Round(value * (ramp.Length - 1))];
        }
    }
}
