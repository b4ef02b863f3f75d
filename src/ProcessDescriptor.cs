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

    public ProcessDescriptor(ProcessDescriptor var)
    {
      this.type = var.type;
      this.variablePitch = var.variablePitch;
      this.width = var.width;
      this.height = var.height;
      this.minValue = var.minValue;
      this.maxValue = var.maxValue;
      this.depth = var.depth;
      this.scaleToByte = var.scaleToByte;
      this.variableByteSize = var.variableByteSize;
    }
  }
}
