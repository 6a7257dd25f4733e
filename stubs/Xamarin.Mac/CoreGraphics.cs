// Stand-in for the macOS host (Xamarin.Mac's CoreGraphics): plain rectangles.
using System.Runtime.InteropServices;

namespace CoreGraphics
{
    public struct CGRect
    {
        public CGRect(NFloat x, NFloat y, NFloat width, NFloat height)
        {
            X = x; Y = y; Width = width; Height = height;
        }

        public NFloat X { get; set; }
        public NFloat Y { get; set; }
        public NFloat Width { get; set; }
        public NFloat Height { get; set; }
    }
}
