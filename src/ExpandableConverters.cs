/*
 * The type converters named by the TypeConverter attributes of the geometry, histogram and
 * resolution classes. A property grid shows each such object expandable, with its properties
 * listed beneath it.
 */
using System.ComponentModel;

namespace BraroTec.Peldarel.CommonImaging
{
    public class PointDoubleConverter : ExpandableObjectConverter
    {
    }

    public class PositionDoubleConverter : ExpandableObjectConverter
    {
    }

    public class RectangleDoubleConverter : ExpandableObjectConverter
    {
    }

    public class HistogramDescriptorConverter : ExpandableObjectConverter
    {
    }

    public class ImageResolutionConverter : ExpandableObjectConverter
    {
    }
}
