/*
 * Tests ExtendedHistogramDescriptor's SNR fit, MaxSigma2 and Reset on a small hand-filled
 * histogram, Helper.RunAsynchronously, and the names, resolution text and copy constructor of
 * small descriptor types.
 */
using System;
using System.Linq;
using System.Threading;
using BraroTec.Peldarel.CommonImaging;
using Xunit;

public class MiscTests
{
    // Counts at levels 2, 4 and 6 of 1, 1 and 2, and a noise sigma2 of 1 + 0.5 * level.
    private static HistogramDescriptor FillLevels(ExtendedHistogramDescriptor descriptor)
    {
        var levels = new HistogramDescriptor(1, descriptor.LevelCount);
        levels.histogram[2, 0] = 1;
        levels.histogram[4, 0] = 1;
        levels.histogram[6, 0] = 2;
        for (int i = 0; i < descriptor.LevelCount; i++)
        {
            // Copying the counts into histogramLevelCount makes the descriptor's own counts equal
            // the returned histogram, so both FindSnrRatio tests expect the same numbers.
            descriptor.histogramLevelCount[i] = (uint)levels.histogram[i, 0];
            descriptor.sigma2[i] = 1 + 0.5f * i;
        }

        return levels;
    }

    private static void AssertSnrStatistics(ExtendedHistogramDescriptor descriptor)
    {
        // Four values 2, 4, 6, 6: mean 18 / 4 = 4.5; Momentum2 is sqrt((6.25 + 0.25 + 2 * 2.25) /
        // 4) = sqrt(2.75); the fit recovers sigma2 = 1 + 0.5 * level as alpha 1 and beta 0.5; snr
        // is 4.5 / 3.25, where 3.25 = 1 + 0.5 * 4.5 is the fitted sigma2 at the mean.
        Assert.Equal(6, descriptor.MedianValue);
        Assert.Equal(4.5f, descriptor.AveragedValue, 4);
        Assert.Equal((float)Math.Sqrt(2.75), descriptor.Momentum2, 4);
        Assert.Equal(0.5f, descriptor.beta, 4);
        Assert.Equal(1f, descriptor.alpha, 4);
        Assert.Equal(4.5f / 3.25f, descriptor.snr, 4);
    }

    [Fact]
    public void FindSnrRatioFitsNoiseAgainstTheGivenHistogram()
    {
        var descriptor = new ExtendedHistogramDescriptor(8, 4);
        descriptor.FindSnrRatio(FillLevels(descriptor));
        AssertSnrStatistics(descriptor);
    }

    [Fact]
    public void FindSnrRatioUsesTheOwnLevelCounts()
    {
        var descriptor = new ExtendedHistogramDescriptor(8, 4);
        FillLevels(descriptor);
        descriptor.FindSnrRatio();
        AssertSnrStatistics(descriptor);
    }

    [Fact]
    public void ResetClearsCountsAndFitAndMaxSigma2FindsTheLargest()
    {
        var descriptor = new ExtendedHistogramDescriptor(8, 4);
        FillLevels(descriptor);
        // A count in the two-dimensional histogram, so Reset is checked to clear that too.
        descriptor.histogram[3, 2] = 7;
        descriptor.beta = 3;
        descriptor.alpha = 2;
        // The largest sigma2 is at the last level, 1 + 0.5 * 7 = 4.5.
        Assert.Equal(4.5f, descriptor.MaxSigma2());

        descriptor.Reset();
        Assert.Equal(0f, descriptor.MaxSigma2());
        // Reset returns beta to 1 and alpha to 0 as well as zeroing counts and sigma2.
        Assert.Equal(1f, descriptor.beta);
        Assert.Equal(0f, descriptor.alpha);
        Assert.All(descriptor.histogramLevelCount, count => Assert.Equal(0u, count));
        Assert.Equal(0u, descriptor.histogram[3, 2]);
    }

    [Fact]
    public void RunAsynchronouslyRunsOnAnotherThreadAndCallsBack()
    {
        var ran = new ManualResetEvent(false);
        int caller = Thread.CurrentThread.ManagedThreadId;
        int worker = caller;
        // worker starts equal to caller, so a run on the calling thread would fail the NotEqual
        // check; WaitOne bounds the wait at five seconds.
        Helper.RunAsynchronously(() => { worker = Thread.CurrentThread.ManagedThreadId; ran.Set(); });
        Assert.True(ran.WaitOne(5000));
        Assert.NotEqual(caller, worker);

        var called = new ManualResetEvent(false);
        object state = null;
        // The callback gets the IAsyncResult, whose AsyncState is the third argument.
        Helper.RunAsynchronously(() => { }, result => { state = result.AsyncState; called.Set(); }, "token");
        Assert.True(called.WaitOne(5000));
        Assert.Equal("token", state);
    }

    [Fact]
    public void DescriptorsAndNames()
    {
        Assert.Equal("CPU,Cuda,OpenCl,FFTW,.Net,DirectX,Accord,ManagedITK,Canon,XtLib,XtSdbOM", string.Join(",", ModuleNames.Names.Select(n => n.Name)));
        // Esprit is not among Names.
        Assert.Equal("Esprit", ModuleNames.Esprit.Name);
        Assert.Equal("640x480x8", new ImageResolution(640, 480, 8).ToString());

        var original = new ProcessDescriptor(VariableType.Float, 4, 320, 240, -1, 1) { depth = 3, scaleToByte = 0.5f, variableByteSize = 4 };
        var copy = new ProcessDescriptor(original);
        // Changing the original after copying shows the copy holds its own values.
        original.width = 1;
        Assert.Equal(VariableType.Float, copy.type);
        Assert.Equal(4, copy.variablePitch);
        Assert.Equal(320, copy.width);
        Assert.Equal(240, copy.height);
        Assert.Equal(-1, copy.minValue);
        Assert.Equal(1, copy.maxValue);
        Assert.Equal(3, copy.depth);
        Assert.Equal(0.5f, copy.scaleToByte);
        Assert.Equal(4, copy.variableByteSize);
    }
}
