/*
 * Tests AdvancedMath's modified and ordinary Bessel functions against reference values, their zero
 * results outside the accepted domain, FFTRounding's alignment, and PeakInterpolator's sub-pixel
 * peak on a map that wraps at its edges.
 */
using System;
using System.Drawing;
using BraroTec.Peldarel.CommonImaging;
using Xunit;

public class MathTests
{
    [Fact]
    public void ModifiedBesselFunctionsMatchReferenceValues()
    {
        // The last argument is the number of decimals compared; the larger I0(5) and I1(-5) are
        // held to five.
        Assert.Equal(1.2660658777520084, AdvancedMath.BesselI0(1), 6);
        Assert.Equal(27.239871823604446, AdvancedMath.BesselI0(5), 5);
        Assert.Equal(0.565159103992485, AdvancedMath.BesselI1(1), 6);
        // I1 is odd, so I1(-5) = -I1(5); likewise I(3, -2) is negative because order 3 is odd.
        Assert.Equal(-24.335642142450528, AdvancedMath.BesselI1(-5), 5);
        Assert.Equal(0.13574766976703828, AdvancedMath.BesselI(2, 1), 6);
        Assert.Equal(-0.21273995923985264, AdvancedMath.BesselI(3, -2), 6);
        Assert.Equal(0.42102443824070834, AdvancedMath.BesselK0(1), 6);
        Assert.Equal(0.03473950438627925, AdvancedMath.BesselK0(3), 6);
        Assert.Equal(0.6019072301972346, AdvancedMath.BesselK1(1), 6);
        Assert.Equal(0.040156431128194184, AdvancedMath.BesselK1(3), 6);
        Assert.Equal(1.6248388986351774, AdvancedMath.BesselK(2, 1), 6);
        Assert.Equal(0.12217037575718356, AdvancedMath.BesselK(3, 3), 6);
    }

    [Fact]
    public void ModifiedBesselFunctionsGiveZeroOutsideTheirDomain()
    {
        // K0(0), K1(-1) and negative orders give 0 rather than an infinity or an exception; I(2,
        // 0) = 0 and I(0, 0) = 1 are the true values at zero.
        Assert.Equal(0, AdvancedMath.BesselK0(0));
        Assert.Equal(0, AdvancedMath.BesselK1(-1));
        Assert.Equal(0, AdvancedMath.BesselK(-1, 1));
        Assert.Equal(0, AdvancedMath.BesselI(-1, 1));
        Assert.Equal(0, AdvancedMath.BesselI(2, 0));
        Assert.Equal(1, AdvancedMath.BesselI(0, 0));
    }

    [Fact]
    public void OrdinaryBesselFunctionsMatchReferenceValues()
    {
        Assert.Equal(0.7651976865579666, AdvancedMath.BesselJ0(1), 6);
        Assert.Equal(-0.24593576445134835, AdvancedMath.BesselJ0(10), 6);
        Assert.Equal(0.4400505857449335, AdvancedMath.BesselJ1(1), 6);
        Assert.Equal(-0.04347274616886144, AdvancedMath.BesselJ1(-10), 6);
        Assert.Equal(0.08825696421567696, AdvancedMath.BesselY0(1), 6);
        Assert.Equal(0.055671167283599395, AdvancedMath.BesselY0(10), 6);
        Assert.Equal(-0.7812128213002887, AdvancedMath.BesselY1(1), 6);
        Assert.Equal(0.24901542420695388, AdvancedMath.BesselY1(10), 6);
    }

    [Fact]
    public void FftRoundingAlignsUpToMultiples()
    {
        // AlignUp rounds up to the next multiple: 3000 becomes 2 * 2048 = 4096, and 4096 stays.
        Assert.Equal(4096, FFTRounding.AlignUp(3000, 2048));
        Assert.Equal(4096, FFTRounding.AlignUp(4096, 2048));
        // AlignSizeUp returns a square whose side is the larger dimension aligned to 2048: 3000 x
        // 1000 gives 4096 x 4096, and 2048 x 1 gives 2048 x 2048.
        Assert.Equal(new Size(4096, 4096), FFTRounding.AlignSizeUp(new Size(3000, 1000)));
        Assert.Equal(new Size(2048, 2048), FFTRounding.AlignSizeUp(new Size(2048, 1)));
    }

    // A paraboloid peak at (peakX, peakY) on a 16 x 16 map that wraps at its edges; a peak found
    // in the upper half of an axis comes back shifted by the map's size, as a negative offset.
    [Theory]
    [InlineData(5, 6, 5.3, 6.2, 5.3, 6.2)]
    [InlineData(0, 0, 0.2, -0.3, 0.2, -0.3)]
    [InlineData(15, 15, 15.4, 14.8, -0.6, -1.2)]
    public unsafe void PeakInterpolatorFindsSubPixelPeak(int x0, int y0, double peakX, double peakY, double expectedX, double expectedY)
    {
        const int size = 16;
        var map = new complex[size * size];
        for (int y = 0; y < size; y++)
        {
            for (int x = 0; x < size; x++)
            {
                double dx = Wrap(x - peakX, size);
                double dy = Wrap(y - peakY, size);
                // Only the real part x is set, to 100 minus the squared wrapped distance, so the
                // peak value 100 sits at (peakX, peakY).
                map[x + y * size].x = (float)(100 - dx * dx - dy * dy);
            }
        }

        PointF peak;
        // fixed pins the array so its address can be passed as a pointer.
        fixed (complex* pMap = map)
        {
            peak = new PeakInterpolator().Interpolate(pMap, x0, y0, size, size, 2);
        }

        Assert.Equal(expectedX, peak.X, 3);
        Assert.Equal(expectedY, peak.Y, 3);
    }

    /// <summary>
    /// Maps an offset into about -size/2 to size/2: for x = 0 and peakX = 15.4, -15.4 - 16 *
    /// Floor(-0.9625 + 0.5) = 0.6.
    /// </summary>
    private static double Wrap(double d, int size)
    {
        return d - size * Math.Floor(d / size + 0.5);
    }
}
