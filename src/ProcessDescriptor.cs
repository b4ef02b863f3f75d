/*
 * Describes an image buffer: its element type, pitch, size, depth, value range and scale to bytes.
 */
namespace BraroTec.Peldarel.CommonImaging
{
  public class ProcessDescriptor
  {
    public VariableType type;
    public int variablePitch = 1;
    public int width = 100;
    public int height = 100;
    public int depth = 1;
    public float minValue;
    public float maxValue = 255;
    public float scaleToByte = 1.0f;
    public int variableByteSize = 1;

    public ProcessDescriptor()
    {
    }

    /// <summary>
    /// Sets depth to 1 and leaves scaleToByte and variableByteSize at 1.0 and 1 whatever the type.
    /// </summary>
    public ProcessDescriptor(VariableType typeVal, int pitch, int widthVal, int heightVal, float minVal, float maxVal)
    {
      this.type = typeVal;
      this.variablePitch = pitch;
      this.width = widthVal;
      this.height = heightVal;
      this.minValue = minVal;
      this.maxValue = maxVal;
      this.depth = 1;
    }

    /// <summary>
    /// Copies all nine fields from orig, which must not be null.
    /// </summary>
    public ProcessDescriptor(ProcessDescriptor orig)
    {
      this.type = orig.type;
      this.variablePitch = orig.variablePitch;
      this.width = orig.width;
      this.height = orig.height;
      this.minValue = orig.minValue;
      this.maxValue = orig.maxValue;
      this.depth = orig.depth;
      this.scaleToByte = orig.scaleToByte;
      this.variableByteSize = orig.variableByteSize;
    }
  }
}
