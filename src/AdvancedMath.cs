using System;

namespace BraroTec.Peldarel.CommonImaging
{
    public class AdvancedMath
    {
        public AdvancedMath()
        {

        }

        /// <summary>
        /// Modified Bessel Function of the First Kind of Order 0. Approximations
        /// accurate to about 1.5x10^-7 for 0 <x <3.75 and accurate to about 1x10^-7 for 3.75 <= x < infinity.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public static double BesselI0(double x)
        {
            // Only the magnitude chooses the branch, and the small branch squares x/3.75, so the
            // sign of x never changes the result of this even function.
            double absX = Math.Abs(x);
            double t = 0;
            double answer = 0;
            if (absX < 3.75)
            {
                double y = x / 3.75;
                t = y * y;
                // Polynomial in t = (x/3.75)^2. At x = 0, t is 0 and the result is exactly 1.
                answer = 1 + t * (3.5156229 + t * (3.0899424 + t * (1.2067492 + t * (.2659732 + t * (.0360768 + t * .0045813)))));
            }
            else
            {
                t = 3.75 / absX;
                // Above the switch point the value is e^|x|/sqrt(|x|) times a polynomial in
                // 3.75/|x|, so it becomes infinity once Math.Exp overflows, for |x| above about
                // 709.
                answer = (Math.Exp(absX) / Math.Sqrt(absX)) * (.39894228 + t * (.01328592 + t * (.00225319 + t * (-.00157565 + t * (.00916281 + t * (-.02057706 + t * (.02635537 + t * (-.01647633 + t * .00392377))))))));
            }
            return (answer);
        }

        /// <summary>
        /// Modified Bessel Function of the second kind of order 0. This should be accurate to 
        /// 2x10^-7 for x >= 1 and 1 x10^-7 for x <= 2. For x == 0, returns numerical 0.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public static double BesselK0(double x)
        {
            // Negative arguments, where the logarithm below is undefined, also return 0.
            if (x <= 0)
                return (0);

            double y = 0;
            double answer = 0;

            if (x <= 2)
            {
                y = x * x / 4;
                // Below 2 the value is -ln(x/2)*I0(x) plus a polynomial in x^2/4. At x = 2, ln(1)
                // is 0, so only the polynomial at y = 1 remains at the switch point.
                answer = -Math.Log(x / 2.0) * BesselI0(x) + (-.57721566 + y * (.4227842 + y * (.23069756 + y * (.0348859 + y * (.00262698 + y * (.0001075 + y * .0000074))))));
            }
            else
            {
                y = 2.0 / x;
                // The e^-x factor makes the value decay, reaching 0 in double precision for large
                // x.
                answer = (Math.Exp(-x) / Math.Sqrt(x)) * (1.25331414 + y * (-.07832358 + y * (.02189568 + y * (-.01062446 + y * (.00587872 + y * (-.0025154 + y * .00053208))))));
            }
            return (answer);
        }
        /// <summary>
        /// Modified Bessel Function of the First Kind of Order 1. Approximations
        /// accurate to about 8x10^-9 for 0 <x <3.75 and accurate to about 4x10^-9 for 3.75 <= x < infinity.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public static double BesselI1(double x)
        {
            double absX = Math.Abs(x);
            double t = 0;
            double answer = 0;
            if (absX < 3.75)
            {
                double y = x / 3.75;
                t = y * y;
                // The leading factor x makes this branch odd in x, so it needs no sign correction.
                answer = x * (.5 + t * (.87890594 + t * (.51498869 + t * (.15084934 + t * (.02658733 + t * (.00301532 + t * .00032411))))));
            }
            else
            {
                t = 3.75 / absX;
                answer = (Math.Exp(absX) / Math.Sqrt(absX)) * (.39894228 + t * (-.03988024 + t * (-.00362018 + t * (.00163801 + t * (-.01031555 + t * (.02282967 + t * (-.02895312 + t * (.01787654 + t * -.00420059))))))));
                // The large-argument form is built from |x|, so the odd symmetry I1(-x) = -I1(x)
                // is restored here.
                if (x < 0)
                    answer = -answer;
            }
            return (answer);
        }

        /// <summary>
        /// Modified Bessel Function of the second kind of order 1. This should be accurate to 
        /// 2x10^-7 for x >= 2 and <1x10^-7 for x>0.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public static double BesselK1(double x)
        {
            if (x <= 0)
                return (0);

            double y = 0;
            double answer = 0;

            if (x <= 2)
            {
                y = x * x / 4;
                // Unlike BesselK0, the log term is added here and the polynomial is scaled by 1/x,
                // which dominates as x approaches 0.
                answer = Math.Log(x / 2.0) * BesselI1(x) + (1.0 / x) * (1 + y * (.15443144 + y * (-.67278579 + y * (-.18156897 + y * (-.01919402 + y * (-.00110404 + y * -.00004686))))));
            }
            else
            {
                y = 2.0 / x;
                answer = (Math.Exp(-x) / Math.Sqrt(x)) * (1.25331414 + y * (.23498619 + y * (-.03655620 + y * (.01504268 + y * (-.00780353 + y * (.00325614 + y * -.00068245))))));
            }
            return (answer);
        }

        /// <summary>
        /// Messy integer interpolation of values of the modified Bessel Function of the second kind Kn(x).
        /// This has been modified to give numerical 0 for x == 0 and for n < 0. The issue of whether for x == 0
        /// this should be 0 or infinity requires some thought. Note that this routine can be quite slow, so that if
        /// you need a very fast evaluation of this function you should use a better forward recursion method of evaluation in the first place.
        /// </summary>
        /// <param name="n"></param>
        /// <param name="x"></param>
        /// <returns></returns>
        public static double BesselK(int n, double x)
        {
            if ((x <= 0) || (n < 0))
                return (0);

            if (n == 0)
                return (BesselK0(x));

            if (n == 1)
                return (BesselK1(x));

            // Upward recurrence K(j+1) = K(j-1) + (2j/x)K(j), seeded with K0 and K1. The cost
            // grows linearly with n.
            double tox = 2.0 / x;
            double bkm = BesselK0(x);
            double bk = BesselK1(x);
            double next = 0;
            // For n = 3: j = 1 gives K2 = K0 + (2/x)K1, and j = 2 gives K3 = K1 + (4/x)K2. bk
            // always holds the highest order reached and bkm the one below it.
            for (int j = 1; j < n; j++)
            {
                next = tox * j;
                next = next * bk + bkm;
                bkm = bk;
                bk = next;
            }
            return (bk);
        }

        /// <summary>
        /// Messy integer interpolation of values of the modified Bessel Function of the first kind In(x).
        /// This has been modified to give numerical 0 for x == 0 and for n < 0. This can be quite slow for
        /// large x, so that if you need a very fast evaluation of this function you should use a better 
        /// backward recursion method in the first place.
        /// </summary>
        /// <param name="n"></param>
        /// <param name="x"></param>
        /// <returns></returns>
        public static double BesselI(int n, double x)
        {
            // Controls how far above n the downward recurrence starts. A larger value starts
            // higher and runs more iterations.
            int IACCUR=40;

            if (n < 0)
            {
                return (0);
            }

            if (n == 0)
            {
                return (BesselI0(x));
            }

            if (n == 1)
            {
                return (BesselI1(x));
            }

            // Reached only for n of 2 or more, where the function is 0 at the origin.
            if (x == 0)
            {
                return(0);
            }

            // Arguments of magnitude above 1e10 return 0 instead of a computed value.
            if (Math.Abs(x) > 10000000000)
            {
                return (0);
            }


            double TWOoverX = 2.0 / Math.Abs(x);
            double OLD = 0;
            double TEMP = 0;
            double I = 1;
            double  result = 0;


            
            // Start order for the recurrence. For n = 2, IACCUR*n is 80, its square root 8.94
            // truncates to 8, and m = 2*(2+8) = 20.
            int       m = 2*(n +(int) Math.Sqrt((float)(IACCUR*n)));
            for (int k = m; k >= 1; k--)
            {
                
                TEMP = OLD + k *TWOoverX* I;
                OLD = I;
				I = TEMP;
                
                if (Math.Abs(I) > 10000000000)
                {
				    result = result* 0.0000000001;
                    I = I*0.0000000001;
                    OLD = OLD * 0.0000000001;
                    
                }
				// At k == n, OLD holds the unnormalised order-n value, so it is saved.
				if (k==n)
                {
					result = OLD;
                }
			}

			result = result * (BesselI0(Math.Abs(x)) / I);
			// For odd n the function is odd in x, so the sign is restored for negative arguments.
			if ((x < 0.0) && (n % 2 == 1))			
            {
				result = -result;						
            }	
			return result;


        }

        public static double BesselJ0(double x)
        {
            double AX, FX;
            // Below 8 a ratio of two polynomials in x^2 is used. At x = 0 it is
            // 57568490574/57568490411, very close to 1.
            if ((AX = Math.Abs(x)) < 8.0) //AX is absolute value of x. 
            {                                 
                double Y = x * x; //y is x squared
                FX = ((57568490574.0 + Y * (-13362590354.0 + Y * (651619640.7 + Y * (-11214424.18 + Y * (77392.33017 + Y * (-184.9052456)))))) / (57568490411.0 + Y * (1029532985.0 + Y * (9494680.718 + Y * (59272.64853 + Y * (267.8532712 + Y))))));
            }

            else
            {
                // Above 8 the value is a square-root factor in 1/|x| times cosine and sine of a
                // shifted argument, weighted by polynomials in (8/|x|)^2. Only |x| is used, since
                // J0 is even.
                double Z = 8.0 / AX;
                double Y = Z * Z;
                double XX = AX - 0.785398164;
                FX = Math.Sqrt(0.636619772 / AX) * (Math.Cos(XX) * (1.0 + Y * (-0.001098628627 + Y * (0.00002734510407 + Y * (-0.000002073370639 + Y * 0.0000002093887211)))) - Z * Math.Sin(XX) * (-0.01562499995 + Y * (0.0001430488765 + Y * (-0.000006911147651 + Y * (0.0000007621095161 - Y * (0.0000000934935152))))));
            }


            return FX;
        }
        public static double BesselJ1(double x)
        {
            double Z, XX;
            double AX, FX;
            if ((AX = Math.Abs(x)) < 8.0)
            {
                double Y = x * x;
                // Multiplying by x makes the small-argument result odd in x.
                FX = x * (72362614232.0 + Y * (-7895059235.0 + Y * (242396853.1 + Y * (-2972611.439 + Y * (15704.48260 + Y * (-30.16036606)))))) / (144725228442.0 + Y * (2300535178.0 + Y * (18583304.74 + Y * (99447.43394 + Y * (376.9991397 + Y)))));
            }
            
            else
            {
                Z = 8.0 / AX;
                double Y = Z * Z;
                XX = AX - 2.356194491;
                FX = Math.Sqrt(0.636619772 / AX) * (Math.Cos(XX) * (1.0 + Y * (0.00183105 + Y * (-0.00003516396496 + Y * (0.000002457520174 + Y * (-0.000000240337019)))))
                            - Z * Math.Sin(XX) * (0.04687499995 + Y * (-0.0002002690873 + Y * (0.000008449199096 + Y * (-0.00000088228987 + Y * (0.000000105787412))))));
                
                // The large branch was computed from |x|, so the sign is restored for negative x.
                if (x < 0.0)
                {
                    FX = -FX;
                }


            }

            return(FX) ;
        }
        public static double BesselY0(double x)
        {
            double Z;
            double FX, FY;
            // This tests x itself, not |x|. For x = 0, Math.Log gives negative infinity and the
            // result is negative infinity; for negative x, Math.Log gives NaN.
            if (x < 8.0)
            {
                double Y = x * x;
                FX = (-2957821389.0 + Y * (7062834065.0 + Y * (-512359803.6 + Y * (10879881.29 + Y * (-86327.92757 + Y * 228.4622733))))) / (40076544269.0 + Y * (745249964.8 + Y * (7189466.438 + Y * (47447.2647 + Y * (226.1030244 + Y)))));
                // Adds a logarithmic term built on BesselJ0 to the rational part.
                FY = FX + 0.636619772 * BesselJ0(x) * Math.Log(x);
            }
            else
            {
                Z = 8.0 / x;
                double Y = Z * Z;
                double XX = x - 0.785398164;
                FY = Math.Sqrt(0.636619772 / x) * (Math.Sin(XX) * (1.0 + Y * (-0.001098628627 + Y * (0.00002734510407 + Y * (-0.000002073370639 + Y * 0.0000002093887211))))
                   + Z * Math.Cos(XX) * (-0.01562499995 + Y * (0.0001430488765 + Y * (-0.000006911147651 + Y * (0.0000007621095161 + Y * (-0.0000000934945152))))));
            }

            return(FY);
        }
        public static double BesselY1(double x)
        {
            double Z;
            double FX, FY;
            if (x < 8.0)
            {
                double Y = x * x;
                FX = x * (-4.900604943e12 + Y * (1.275274390e12 + Y * (-5.153438139e10 + Y * (7.349264551e8 + Y * (-4.237922726e6 + Y * 8511.937935))))) / (2.49958057e13 + Y * (4.244419664e11 + Y * (3.733650367e9 + Y * (2.245904002e7 + Y * (102042.605 + Y * (354.9632885 + Y))))));
                // Combines the rational part with J1(x)*ln(x) - 1/x, so the -1/x term drives the
                // result toward negative infinity as x nears 0.
                FY = FX + 0.636619772 * (BesselJ1(x) * Math.Log(x) - 1.0 / x);
            }
            else
            {
                Z = 8.0 / x;
                double Y = Z * Z;
                double XX = x - 2.356194491;
                FY = Math.Sqrt(0.636619772 / x) * (Math.Sin(XX) * (1.0 + Y * (0.00183105 + Y * (-0.00003516396496 + Y * (0.000002457520174 + Y * (-0.000000240337019))))) + Z * Math.Cos(XX) * (0.04687499995 + Y * (-0.0002002690873 + Y * (0.000008449199096 + Y * (-0.00000088228987 + Y * 0.000000105787412)))));
            }

            return(FY);
        }
    }
}
