/*
 * Holds an image's width, height and bit depth as freely settable values. ImageResolutionConverter
 * is attached for type conversion, and ToString gives a compact text form.
 */
using System.ComponentModel;

namespace BraroTec.Peldarel.CommonImaging
{
    [TypeConverter(typeof(ImageResolutionConverter))]
    [Description("Expand to see the parameters.")]
    public class ImageResolution
    {
        private int _width;
        private int _height;
        private int _bitDepth;

        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public int BitDepth
        {
            get { return _bitDepth; }
            set { _bitDepth = value; }
        }

        public ImageResolution(int width, int height, int bitDepth)
        {
            _width = width;
            _height = height;
            _bitDepth = bitDepth;
        }

        /// <summary>
        /// All three values stay at 0 until set.
        /// </summary>
        public ImageResolution()
        {

        }

        public override string ToString()
        {
            // For width 640, height 480 and depth 8 this gives 640x480x8.
            return _width.ToString() + "x" + _height.ToString() + "x" + _bitDepth.ToString();
        }
    }
}
