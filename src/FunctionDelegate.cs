/*
 * Declares a tile-direction enum and a set of void callback delegate types, each named after the
 * parameters it takes.
 */
namespace BraroTec.Peldarel.CommonImaging
{
  public enum Direction
  {
    None = 0,
    Horizontal = 1,
    Vertical = 2,
    /// <summary>
    /// All has the value of Horizontal and Vertical combined, since 1 | 2 = 3.
    /// </summary>
    All = 3,
  }

  public delegate void FunctionForSelectTile(int index, Direction direction);

  public delegate void FunctionWith2DoubleArrayParameter(double[] data1, double[] data2);

  public delegate void FunctionWith2IntParameter(int index, int SubIndex);

  public delegate void FunctionWith2StringParameter(string info, string subinfo);

  public delegate void FunctionWithBoolParameter(bool logicalValue);

  public delegate void FunctionWithDoubleArrayParameter(double[] data);

  public delegate void FunctionWithIntParameter(int index);

  public delegate void FunctionWithNoParameter();

  public delegate void FunctionWithStringAndBool(string name, bool enable);

  public delegate void FunctionWithStringAndInteger(string name, int counter);

  public delegate void FunctionWithStringArrayParameter(string[] info);

  public delegate void FunctionWithStringParameter(string info);
}
