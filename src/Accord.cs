/*
 * Plain data types for imaging code: a five-component position, a double-precision rectangle
 * stored as a top-left offset plus a size, a list of module names, helpers that start delegates
 * without waiting, and two histogram containers. RectangleDouble keeps only _OffsetTopLeft and
 * _Size; every corner and the center are computed from these two, and setting one moves the offset
 * while keeping the size. ExtendedHistogramDescriptor.FindSnrRatio() copies histogramLevelCount
 * into a one-channel HistogramDescriptor and hands it to FindSnrRatio(HistogramDescriptor). That
 * method fills the median, mean and moments, then fits sigma2 against gray level to get alpha,
 * beta and snr, and a second fit for alpha2, beta2 and snr2.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Drawing;

namespace BraroTec.Peldarel.CommonImaging {
    //----------------------------------------------------------------------------
    // Data structures
    //----------------------------------------------------------------------------
    [TypeConverter(typeof(PositionDoubleConverter))]
    [Description("Expand to see the parameters.")]
    public class PositionDouble {
        double _x;
        double _y;
        double _z;
        double _t;
        double _r;

        public double x { get { return _x; } set { _x = value; } }
        public double y { get { return _y; } set { _y = value; } }
        public double z { get { return _z; } set { _z = value; } }
        public double t { get { return _t; } set { _t = value; } }
        public double r { get { return _r; } set { _r = value; } }

        public PositionDouble() { }

        public PositionDouble(double X, double Y, double Z, double T, double R)
        {
            x = X;
            y = Y;
            z = Z;
            t = T;
            r = R;
        }

        /// <summary>
        /// Each component is printed with four significant digits, e.g. x = 1.23456 shows as 1.235.
        /// </summary>
        public override string ToString() {
            return String.Format("[{0:G4},{1:G4},{2:G4}] ({3:G4},{4:G4})", _x, _y, _z, _t, _r);
        }

        //---------------------------------------------------
        // Math
        //---------------------------------------------------
        public static PositionDouble operator +(PositionDouble c1, PositionDouble c2) {
            // Component-wise sum into a new object, so neither operand changes; a null operand
            // throws NullReferenceException.
            return new PositionDouble(c1.x + c2.x, c1.y + c2.y, c1.z + c2.z, c1.t + c2.t, c1.r + c2.r);
        }

        public static PositionDouble operator -(PositionDouble c1, PositionDouble c2) {
            return new PositionDouble(c1.x - c2.x, c1.y - c2.y, c1.z - c2.z, c1.t - c2.t, c1.r - c2.r);
        }
    }

    [TypeConverter(typeof(RectangleDoubleConverter))]
    [Description("Expand to see the parameters.")]
    public class RectangleDouble {
        public PointDouble Size { get { return _Size; } set { _Size = value; } }
        [XmlIgnore]
        public PointDouble Center { get { return new PointDouble(_OffsetTopLeft.x + _Size.x / 2.0, _OffsetTopLeft.y + _Size.y / 2.0); } set { _OffsetTopLeft.x = value.x - _Size.x / 2.0; _OffsetTopLeft.y = value.y - _Size.y / 2.0; } }

        public PointDouble OffsetTopLeft { get { return _OffsetTopLeft; } set { _OffsetTopLeft = value; } }
        [XmlIgnore]
        public PointDouble OffsetBottomLeft { get { return new PointDouble(_OffsetTopLeft.x, _OffsetTopLeft.y + _Size.y); } set { _OffsetTopLeft.x = value.x; _OffsetTopLeft.y = value.y - _Size.y; } }
        [XmlIgnore]
        public PointDouble OffsetTopRight { get { return new PointDouble(_OffsetTopLeft.x + _Size.x, _OffsetTopLeft.y); } set { _OffsetTopLeft.x = value.x - _Size.x; _OffsetTopLeft.y = value.y; } }
        [XmlIgnore]
        public PointDouble OffsetBottomRight { get { return new PointDouble(_OffsetTopLeft.x + _Size.x, _OffsetTopLeft.y + _Size.y); } set { _OffsetTopLeft.x = value.x - _Size.x; _OffsetTopLeft.y = value.y - _Size.y; } }

        PointDouble _OffsetTopLeft = new PointDouble();
        PointDouble _Size = new PointDouble();

        public RectangleDouble() { }

        public RectangleDouble(PointDouble offset, PointDouble size) {
            _OffsetTopLeft = offset;
            _Size = size;
        }

        public RectangleDouble(double x, double y, double width, double height) {
            _OffsetTopLeft.x = x;
            _OffsetTopLeft.y = y;
            _Size.x = width;
            _Size.y = height;
        }

        //---------------------------------------------------
        // Interface
        //---------------------------------------------------
        public double X { get { return _OffsetTopLeft.x; } }
        public double Y { get { return _OffsetTopLeft.y; } }
        public double Width { get { return _Size.x; } }
        public double Height { get { return _Size.y; } }

        /// <summary>
        /// Clips each axis on its own: the low edge first, by moving the offset and shrinking the
        /// size by the same delta, then the high edge, by shrinking the size alone. For example, x
        /// = 5 and width 10 clipped to [8, 12] gives x = 8 and width 7, then width 4. A rectangle
        /// that lies wholly past x2 comes out with a negative width, e.g. x = 20 gives width 12 -
        /// 20 = -8.
        /// </summary>
        public void ClipToArea(double x1, double y1, double x2, double y2)
        {
            double delta = 0;

            if (_OffsetTopLeft.x < x1) {
                delta = x1 - _OffsetTopLeft.x;
                _OffsetTopLeft.x = x1;
                _Size.x -= delta;
            }
            if (_OffsetTopLeft.x + _Size.x > x2) {
                _Size.x = x2 - _OffsetTopLeft.x;
            }

            if (_OffsetTopLeft.y < y1) {
                delta = y1 - _OffsetTopLeft.y;
                _OffsetTopLeft.y = y1;
                _Size.y -= delta;
            }
            if (_OffsetTopLeft.y + _Size.y > y2) {
                _Size.y = y2 - _OffsetTopLeft.y;
            }
        }

        //---------------------------------------------------
        // Math
        //---------------------------------------------------
        public static RectangleDouble operator +(RectangleDouble c1, RectangleDouble c2) {
            // Offsets and sizes are added as independent components, so this is not a union of the
            // two areas.
            return new RectangleDouble(c1.OffsetTopLeft.x + c2.OffsetTopLeft.x, c1.OffsetTopLeft.y + c2.OffsetTopLeft.y, c1.Size.x + c2.Size.x, c1.Size.y + c2.Size.y);
        }

        public static RectangleDouble operator -(RectangleDouble c1, RectangleDouble c2) {
            return new RectangleDouble(c1.OffsetTopLeft.x - c2.OffsetTopLeft.x, c1.OffsetTopLeft.y - c2.OffsetTopLeft.y, c1.Size.x - c2.Size.x, c1.Size.y - c2.Size.y);
        }

        /// <summary>
        /// Scales offset and size alike, e.g. (2,3,4,5) * 2 gives (4,6,8,10), as when converting
        /// between pixel scales.
        /// </summary>
        public static RectangleDouble operator *(RectangleDouble c1, double c) {
            return new RectangleDouble(c1.OffsetTopLeft.x * c, c1.OffsetTopLeft.y * c, c1.Size.x * c, c1.Size.y * c);
        }

        public static RectangleDouble operator /(RectangleDouble c1, double c) {
            // Dividing by zero follows double rules and gives infinities or NaN instead of
            // throwing.
            return new RectangleDouble(c1.OffsetTopLeft.x / c, c1.OffsetTopLeft.y / c, c1.Size.x / c, c1.Size.y / c);
        }

        public override string ToString() {
            return String.Format("[{0:G3}, {1:G3}]-[{2:G3}, {3:G3}]", _OffsetTopLeft.x, _OffsetTopLeft.y, Size.x, Size.y);
        }

        public string ToString(string frmt) {
            return "topleft:" + _OffsetTopLeft.ToString(frmt) + ", size:" + _Size.ToString(frmt);
        }

        public string ToEditString(string frmt) {
            // Writes x, y, width and height with the caller's numeric format, in the order
            // FromEditString reads them back.
            return String.Format("{0:" + frmt + "},{1:" + frmt + "},{2:" + frmt + "}, {3:" + frmt + "}", _OffsetTopLeft.x, _OffsetTopLeft.y, Size.x, Size.y);
        }

        public static RectangleDouble FromEditString(string info) {
            try {
                // Either a comma or a semicolon separates the values; parts after the fourth are
                // ignored.
                string[] buf = info.Split(new char[] { ',', ';' });
                double x = Convert.ToDouble(buf[0]);
                double y = Convert.ToDouble(buf[1]);
                double w = Convert.ToDouble(buf[2]);
                double h = Convert.ToDouble(buf[3]);
                RectangleDouble rect = new RectangleDouble(x, y, w, h);
                return rect;
            }
            catch (Exception) {

            }
            // A null string, fewer than four parts or an unparsable number all end here, with an
            // empty rectangle at the origin.
            return new RectangleDouble();
        }
    }

    //----------------------------------------------------------------------------
    public class ModuleName {
        public string Name = "";

        public ModuleName() { }

        public ModuleName(string name) {
            Name = name;
        }

    }

    //----------------------------------------------------------------------------
    // Following class define the names of the supported modules.
    //----------------------------------------------------------------------------
    public static class ModuleNames {
        /// <summary>
        /// Each getter builds a new instance on every call.
        /// </summary>
        public static ModuleName CPU { get { return new ModuleName("CPU"); } }
        public static ModuleName Cuda { get { return new ModuleName("Cuda"); } }
        public static ModuleName OpenCl { get { return new ModuleName("OpenCl"); } }
        public static ModuleName Fft { get { return new ModuleName("FFTW"); } }
        public static ModuleName DotNet { get { return new ModuleName(".Net"); } }
        public static ModuleName DirectX { get { return new ModuleName("DirectX"); } }
        public static ModuleName Accord { get { return new ModuleName("Accord"); } }
        public static ModuleName ManagedITK { get { return new ModuleName("ManagedITK"); } }
        public static ModuleName Esprit { get { return new ModuleName("Esprit"); } }
        public static ModuleName Canon { get { return new ModuleName("Canon"); } }
        public static ModuleName XtLib { get { return new ModuleName("XtLib"); } }
        public static ModuleName XtSdbOM { get { return new ModuleName("XtSdbOM"); } }

        /// <summary>
        /// Filled once, when the class is first used, with its own instances separate from those
        /// later getter calls return.
        /// </summary>
        public static ModuleName[] Names = new ModuleName[] {
                CPU, Cuda, OpenCl, Fft, DotNet, DirectX, Accord, ManagedITK
            , Canon, XtLib, XtSdbOM
        };
    }

    //----------------------------------------------------------------------------
    public static class Helper {
        public static void RunAsynchronously(FunctionWithNoParameter function) {
            // Delegate BeginInvoke runs the function on a thread-pool thread and returns at once,
            // without waiting for it to finish.
            function.BeginInvoke(null, null);
        }

        public static void RunAsynchronously(FunctionWithNoParameter function, AsyncCallback callback, object obj) {
            // The callback runs when the function finishes and gets obj back through
            // IAsyncResult.AsyncState.
            function.BeginInvoke(callback, obj);
        }
    }

    [TypeConverter(typeof(HistogramDescriptorConverter))]
    [Description("Histogram descriptions.")]
    public class HistogramDescriptor {
        /// <summary>
        /// Indexed [bin, channel]; its size is fixed when the object is built.
        /// </summary>
        public int[,] histogram = null;

        private int _SumBins;
        private int _NonZeroBinCount;
        private int _MinBinIndex;
        private int _MaxBinIndex;
        private bool _MinClipping;
        private bool _MaxClipping;
        private int _MinClipCount;
        private int _MaxClipCount;
        private int _TotalClipCount;

        private float _Mean;
        private float _Median;
        private float _Sigma2;
        private float _Sigma3;
        private float _Sigma4;

        /// <summary>
        /// This and the statistics below are only stored; this class doesn't compute them.
        /// </summary>
        public int SumBins {
            get { return _SumBins; }
            set { _SumBins = value; }
        }

        public int NonZeroBinCount {
            get { return _NonZeroBinCount; }
            set { _NonZeroBinCount = value; }
        }

        public int MinBinIndex {
            get { return _MinBinIndex; }
            set { _MinBinIndex = value; }
        }

        public int MaxBinIndex {
            get { return _MaxBinIndex; }
            set { _MaxBinIndex = value; }
        }

        public bool MinClipping {
            get { return _MinClipping; }
            set { _MinClipping = value; }
        }

        public bool MaxClipping {
            get { return _MaxClipping; }
            set { _MaxClipping = value; }
        }

        public int MinClipCount {
            get { return _MinClipCount; }
            set { _MinClipCount = value; }
        }

        public int MaxClipCount {
            get { return _MaxClipCount; }
            set { _MaxClipCount = value; }
        }

        public int TotalClipCount {
            get { return _TotalClipCount; }
            set { _TotalClipCount = value; }
        }

        public float Mean {
            get { return _Mean; }
            set { _Mean = value; }
        }

        public float Median {
            get { return _Median; }
            set { _Median = value; }
        }

        public float Sigma2 {
            get { return _Sigma2; }
            set { _Sigma2 = value; }
        }

        public float Sigma3 {
            get { return _Sigma3; }
            set { _Sigma3 = value; }
        }

        public float Sigma4 {
            get { return _Sigma4; }
            set { _Sigma4 = value; }
        }

        /// <summary>
        /// Changing ChannelCount or BinCount after construction doesn't resize histogram.
        /// </summary>
        public int ChannelCount = 4;
        public int BinCount = 256;
        public int MaxHistogramValue = 1;

        public HistogramDescriptor() {
            // Field initializers run before this body, so the array is 256 bins by 4 channels.
            histogram = new int[BinCount, ChannelCount];
        }

        public HistogramDescriptor(int channels, int bins) {
            ChannelCount = channels;
            BinCount = bins;
            histogram = new int[bins, channels];
        }
    }

    public class ExtendedHistogramDescriptor {
        /// <summary>
        /// number of bins for intensity level
        /// </summary>
        public int LevelCount = 256;
        /// <summary>
        /// number of bins for spatial position
        /// </summary>
        public int BinCount = 512;

        /// <summary>
        /// Indexed [level, bin], LevelCount by BinCount.
        /// </summary>
        public uint[,] histogram = null;
        /// <summary>
        /// The per-level counts that FindSnrRatio() copies into a HistogramDescriptor.
        /// </summary>
        public uint[] histogramLevelCount = null;
        public uint[] cumulativeHistogram;
        /// <summary>
        /// FindSnrRatio reads this per-level value as given; a level counts only when its value is
        /// above 0.001.
        /// </summary>
        public float[] sigma2 = null;
        public float[] sigma3 = null;

        /// <summary>
        /// This data structure is used to estimate the reference gain.
        /// </summary>
        public float beta = 1.0f;
        public float alpha;
        public float snr = 100.0f;
        public float beta2 = 1.0f;
        public float alpha2;
        public float snr2 = 100.0f;
        public uint MaxHistogramValue = 1;
        public float AveragedValue;
        public float MedianValue;
        public float Momentum2;
        public float Momentum3;

        public ExtendedHistogramDescriptor() {
            cumulativeHistogram = new uint[LevelCount];
            histogram = new uint[LevelCount, BinCount];
            histogramLevelCount = new uint[LevelCount];
            sigma2 = new float[LevelCount];
            sigma3 = new float[LevelCount];
        }

        public ExtendedHistogramDescriptor(int levels, int bins) {
            // Sized from levels, which also sets LevelCount before the later arrays use it.
            cumulativeHistogram = new uint[levels];
            LevelCount = levels;
            BinCount = bins;
            histogram = new uint[levels, bins];
            histogramLevelCount = new uint[LevelCount];
            sigma2 = new float[LevelCount];
            sigma3 = new float[LevelCount];
        }

        /// <summary>
        /// Zeroes every array and resets the fit coefficients, but leaves snr, snr2, the mean, the
        /// median and the moments at their last values.
        /// </summary>
        public void Reset() {
            MaxHistogramValue = 1;
            alpha = 0;
            alpha2 = 0;
            beta = 1.0f;
            beta2 = 1.0f;

            for (int i = 0; i < LevelCount; i++) {
                cumulativeHistogram[i] = 0;
                histogramLevelCount[i] = 0;
                sigma2[i] = 0;
                sigma3[i] = 0;
                for (int j = 0; j < BinCount; j++) {
                    histogram[i, j] = 0;
                }
            }
        }

        public void FindSnrRatio() {
            // One channel with LevelCount bins, so the overload below, which reads only channel 0,
            // sees the per-level counts.
            HistogramDescriptor levels = new HistogramDescriptor(1, LevelCount);
            for (int i = 0; i < LevelCount; i++) {
                levels.histogram[i, 0] = (int)histogramLevelCount[i];
            }
            FindSnrRatio(levels);
        }

        /// <summary>
        /// Reads only channel 0 of the given histogram and expects at least LevelCount bins. If all
        /// counts are zero, sum is 0, the float divisions give NaN, and MedianValue keeps its
        /// previous value.
        /// </summary>
        public void FindSnrRatio(HistogramDescriptor histogram) {
            float[] nhistogram = new float[LevelCount];
            float sum = 0;

            for (int i = 0; i < LevelCount; i++) {
                sum += histogram.histogram[i, 0];
            }

            // Median Luminosity
            float binSum = 0;
            // The median is the first level where the running count goes above half the total,
            // e.g. counts [1, 1, 2] give total 4 and running sums 1, 2, 4, so the median is level
            // 2.
            for (int i = 0; i < LevelCount; i++) {
                binSum += histogram.histogram[i, 0];
                if (binSum > sum / 2) {
                    MedianValue = i;
                    break;
                }
            }

            // compute average and momentum
            AveragedValue = 0;
            for (int i = 0; i < LevelCount; i++) {
                // Normalized weights h that sum to 1, used for the mean and both fits.
                nhistogram[i] = histogram.histogram[i, 0] / sum;
                AveragedValue += nhistogram[i] * i;
            }

            Momentum2 = 0;
            Momentum3 = 0;
            for (int i = 0; i < LevelCount; i++) {
                float diff = i - AveragedValue;

                Momentum2 += (diff * diff) * histogram.histogram[i, 0];
                Momentum3 += (diff * diff * diff) * histogram.histogram[i, 0];
            }
            // Momentum2 becomes the standard deviation: the square root of the count-weighted mean
            // squared distance from the average level.
            Momentum2 = (float)Math.Sqrt(Momentum2 / sum);
            // Math.Pow returns NaN for a negative base with a fractional exponent, so the sign is
            // taken out and put back to get a signed cube root.
            if (Momentum3 >= 0) {
                Momentum3 = (float)Math.Pow((Momentum3 / sum), 1.0 / 3.0);
            }
            else {
                Momentum3 = -(float)Math.Pow((-Momentum3 / sum), 1.0 / 3.0);
            }

            float sum1 = 0, sum2 = 0, sum3 = 0, sum4 = 0;
            int count = 0;
            for (int i = 0; i < LevelCount; i++) {
                if (sigma2[i] > 0.001f) {
                    count++;
                    float grayLevel = i;
                    float k = sigma2[i];
                    float h = nhistogram[i];
                    sum1 += h * grayLevel;
                    sum2 += h * k;
                    sum3 += h * grayLevel * grayLevel;
                    sum4 += h * grayLevel * k;
                }
            }
            count = 1;
            // When the levels chosen carry all the weight (their h sum to 1), beta is the weighted
            // covariance of level and sigma2 over the weighted variance of level, and alpha is the
            // intercept. For example, sigma2[i] = 2 + 0.5·i gives beta 0.5 and alpha 2; if only
            // one level carries weight, the denominator is zero.
            beta = (count * sum4 - sum1 * sum2) / (count * sum3 - sum1 * sum1);
            alpha = (sum2 - beta * sum1) / count;

            float ra = AveragedValue;
            // The mean level divided by the fitted sigma2 at that level, e.g. mean 100, alpha 2
            // and beta 0.5 give 100 / 52 ≈ 1.92.
            snr = ra / (alpha + ra * beta);

            sum1 = 0; sum2 = 0; sum3 = 0; sum4 = 0;
            count = 0;
            // The same weighted fit, but against sigma2 squared, and leaving out the top level.
            for (int i = 0; i < LevelCount - 1; i++) {
                if (sigma2[i] > 0.001f) {
                    count++;
                    float h = nhistogram[i];
                    float grayLevel = i;
                    float k = sigma2[i];
                    k = k * k;
                    sum1 += h * grayLevel;
                    sum2 += h * k;
                    sum3 += h * grayLevel * grayLevel;
                    sum4 += h * grayLevel * k;
                }
            }
            count = 1;
            beta2 = (count * sum4 - sum1 * sum2) / (count * sum3 - sum1 * sum1);
            alpha2 = (sum2 - beta2 * sum1) / count;

            // Uses the square root of the second fit at the mean, e.g. alpha2 4, beta2 1 and mean
            // 96 give 96 / 10 = 9.6.
            snr2 = ra / (float)Math.Sqrt(alpha2 + beta2 * ra);
        }

        /// <summary>
        /// Starts at 0, so it returns 0 when no sigma2 entry is positive.
        /// </summary>
        public float MaxSigma2() {
            float maxSigma2 = 0;
            for (int i = 0; i < LevelCount; i++) {
                maxSigma2 = Math.Max(maxSigma2, sigma2[i]);
            }
            return maxSigma2;
        }
    }
}
