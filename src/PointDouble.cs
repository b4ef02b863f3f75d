/*
 * A mutable 2-D point or vector of doubles with component-wise arithmetic. Every operator returns
 * a new PointDouble and leaves its operands unchanged, and the copy constructor gives an
 * independent instance. Scalar addition and subtraction apply the same number to both axes.
 * PointDoubleConverter is attached for type conversion, and two ToString forms give text output.
 */
using System;
using System.ComponentModel;

namespace BraroTec.Peldarel.CommonImaging
{
    [TypeConverter(typeof(PointDoubleConverter))]
    [Description("Expand to see the parameters.")]
    public class PointDouble
    {
        private double _x;
        private double _y;

        /// <summary>
        /// x axis
        /// </summary>
        public double x
        {
            get { return _x; }
            set { _x = value; }
        }

        /// <summary>
        /// y axis
        /// </summary>
        public double y
        {
            get { return _y; }
            set { _y = value; }
        }

        /// <summary>
        /// PointDouble constructor 
        /// </summary>
        public PointDouble()
        {
        }

        /// <summary>
        /// PointDouble constructor
        /// </summary>
        /// <param name="X">X-value</param>
        /// <param name="Y">Y-value</param>
        public PointDouble(double X, double Y)
        {
            x = X;
            y = Y;
        }

        /// <summary>
        /// PointDouble copy constructor
        /// </summary>
        /// <param name="orig">PointDouble object</param>
        public PointDouble(PointDouble orig)
        {
            // Copies the two values, so later changes to orig do not affect this point. A null
            // orig throws NullReferenceException.
            x = orig.x;
            y = orig.y;
        }

        /// <summary>
        /// Double length
        /// </summary>
        public double length
        {
            get
            {
                // Distance from the origin: (3, 4) gives 5.
                return Math.Sqrt(_x * _x + _y * _y);
            }
        }

        /// <summary>
        /// Adds two PointDoubles <c1>, <c2>
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <returns></returns>
        public static PointDouble operator +(PointDouble c1, PointDouble c2)
        {
            // Operands are read directly, so a null operand throws NullReferenceException; the
            // same holds for every operator below.
            return new PointDouble(c1.x + c2.x, c1.y + c2.y);
        }

        /// <summary>
        /// Subtractes two PointDoubles <c1>, <c2>
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <returns></returns>
        public static PointDouble operator -(PointDouble c1, PointDouble c2)
        {
            return new PointDouble(c1.x - c2.x, c1.y - c2.y);
        }


        /// <summary>
        /// Adds a double <c> to a PointDouble <c1> object.
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        public static PointDouble operator +(PointDouble c1, double c)
        {
            // Shifts both axes by c, so (1, 2) + 3 gives (4, 5).
            return new PointDouble(c1.x + c, c1.y + c);
        }

        /// <summary>
        /// Subtractes a double <c> from a pointDouble <c1> object.
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        public static PointDouble operator -(PointDouble c1, double c)
        {
            return new PointDouble(c1.x - c, c1.y - c);
        }

        /// <summary>
        /// Multiplies a PointDouble <c1> object with double <c>.
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        public static PointDouble operator *(PointDouble c1, double c)
        {
            return new PointDouble(c1.x * c, c1.y * c);
        }

        /// <summary>
        /// Multiplies a double <c> object with a PointDouble <c1>.
        /// </summary>
        /// <param name="c"></param>
        /// <param name="c1"></param>
        /// <returns></returns>
        public static PointDouble operator *(double c, PointDouble c1)
        {
            // Lets the scalar come first, giving the same result as c1 * c.
            return new PointDouble(c1.x * c, c1.y * c);
        }

        /// <summary>
        /// Divides a PointDouble <c1> by a double <c>.
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        public static PointDouble operator /(PointDouble c1, double c)
        {
            // Dividing by 0 follows double rules without an exception: (1, 0) / 0 gives (infinity,
            // NaN).
            return new PointDouble(c1.x / c, c1.y / c);
        }

        /// <summary>
        /// Overrides the ToString method to return a formated string of a PointDouble object.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // G4 keeps four significant digits, so x = 3.14159 prints as 3.142 and the text does
            // not preserve full precision.
            return "X=" + x.ToString("G4") + ",Y=" + y.ToString("G4");
        }

        /// <summary>
        /// Converts a PointDouble c# object into a formatted string based on the string type <frmt>.
        /// </summary>
        /// <param name="frmt"></param>
        /// <returns></returns>
        public string ToString(string frmt)
        {
            // The one format applies to both axes: "F2" on (1, 2.5) gives X=1.00,Y=2.50. An
            // invalid format throws FormatException.
            return "X=" + x.ToString(frmt) + ",Y=" + y.ToString(frmt);
        }
    }
}
