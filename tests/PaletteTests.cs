/*
 * Tests ColorPalette: ChromaToColor's mapping of a point in the chroma plane to a colour, and the
 * bitmaps of the default and older palettes, which sample that plane.
 */
using System.Drawing;
using BraroTec.Peldarel.CommonImaging;
using Xunit;

public class PaletteTests
{
    // The middle of each 60-degree sector on the unit circle: one channel full, one empty and the
    // third half way; the centre is white and a point halfway out is half saturated.
    [Theory]
    [InlineData(0, 0, 255, 255, 255)]
    [InlineData(0.5, 0, 255, 127, 127)]
    [InlineData(2, 0, 255, 0, 0)]
    [InlineData(1, 30, 255, 127, 0)]
    [InlineData(1, 90, 127, 255, 0)]
    [InlineData(1, 150, 0, 255, 127)]
    [InlineData(1, 210, 0, 127, 255)]
    [InlineData(1, 270, 127, 0, 255)]
    [InlineData(1, 330, 255, 0, 127)]
    public void ChromaToColorFollowsTheHueSectors(double radius, double angle, int red, int green, int blue)
    {
        // Angles are in degrees with y up; radius 0.5 at 0 degrees gives the other channels 127,
        // half way from white, and radius 2 stays at pure red.
        double x = radius * System.Math.Cos(angle * System.Math.PI / 180);
        double y = radius * System.Math.Sin(angle * System.Math.PI / 180);
        Assert.Equal(Color.FromArgb(red, green, blue), ColorPalette.ChromaToColor(x, y));
    }

    [Fact]
    public void DefaultPaletteSamplesTheSquareWithUpPositive()
    {
        // Width and height each span -1 to 1 with up positive: of 101 columns, column 100 maps to
        // x = 1 and column 50 to 0; row 0 maps to y = 1 and row 50 to -1.
        using (Bitmap palette = ColorPalette.GenerateDefaultPalette(101, 51))
        {
            Assert.Equal(new Size(101, 51), palette.Size);
            AssertPixel(palette, 50, 25, Color.FromArgb(255, 255, 255));
            AssertPixel(palette, 100, 25, Color.FromArgb(255, 0, 0));
            AssertPixel(palette, 50, 0, ColorPalette.ChromaToColor(0, 1));
            AssertPixel(palette, 0, 50, ColorPalette.ChromaToColor(-1, -1));
        }
    }

    [Fact]
    public void OldPaletteUsesTheHexagonRegions()
    {
        using (Bitmap palette = ColorPalette.GenerateOldDefaultPalette(4, 4))
        {
            Assert.Equal(new Size(4, 4), palette.Size);
            AssertPixel(palette, 2, 2, Color.FromArgb(255, 255, 255));
            AssertPixel(palette, 3, 2, Color.FromArgb(255, 127, 127));
            AssertPixel(palette, 2, 3, Color.FromArgb(181, 255, 107));
            AssertPixel(palette, 0, 2, Color.FromArgb(0, 255, 255));
            // The top row matches ChromaToColor at 270 degrees, so here y points down, unlike the
            // default palette.
            AssertPixel(palette, 2, 0, Color.FromArgb(127, 0, 255));
        }
    }

    /// <summary>
    /// ARGB integers are compared because Color equality also compares known-colour names, which
    /// GetPixel's colours lack.
    /// </summary>
    private static void AssertPixel(Bitmap palette, int x, int y, Color expected)
    {
        Assert.Equal(expected.ToArgb(), palette.GetPixel(x, y).ToArgb());
    }
}
