/*
 * Tests the double-precision geometry types: PointDouble and PositionDouble arithmetic,
 * RectangleDouble's corners, centre, scaling, clipping and edit-string parsing, XML round trips,
 * and the expandable view their type converters give in a property grid. The expected strings pin
 * each type's own ToString form; a rectangle prints as [x, y]-[width, height].
 */
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BraroTec.Peldarel.CommonImaging;
using Xunit;

public class GeometryTests
{
    [Fact]
    public void PointDoubleArithmeticLeavesOperandsUnchanged()
    {
        var a = new PointDouble(1, 2);
        var b = new PointDouble(3, 4);
        var copy = new PointDouble(a);
        // Changing the copy must leave a alone, which the check of a after the operators also
        // confirms.
        copy.x = 9;

        Assert.Equal("X=4,Y=6", (a + b).ToString());
        Assert.Equal("X=-2,Y=-2", (a - b).ToString());
        Assert.Equal("X=4,Y=5", (a + 3).ToString());
        Assert.Equal("X=0,Y=1", (a - 1).ToString());
        Assert.Equal("X=2,Y=4", (a * 2).ToString());
        Assert.Equal("X=2,Y=4", (2 * a).ToString());
        Assert.Equal("X=0.5,Y=1", (a / 2).ToString());
        Assert.Equal("X=1,Y=2", a.ToString());
        // length is the Euclidean norm: sqrt(3 * 3 + 4 * 4) = 5.
        Assert.Equal(5, b.length);
        // Plain ToString rounds to three decimals with no trailing zeros, 3.14159 to 3.142; a
        // format such as F2 keeps them.
        Assert.Equal("X=3.142,Y=2", new PointDouble(3.14159, 2).ToString());
        Assert.Equal("X=1.00,Y=2.50", new PointDouble(1, 2.5).ToString("F2"));
    }

    [Fact]
    public void PositionDoubleAddsAndSubtractsEveryAxis()
    {
        var a = new PositionDouble(1, 2, 3, 4, 5);
        var b = new PositionDouble(0.5, 1, 1.5, 2, 2.5);

        // PositionDouble prints as [x,y,z] (r,t), and each of the five components is added on its
        // own: 5 + 2.5 = 7.5.
        Assert.Equal("[1.5,3,4.5] (6,7.5)", (a + b).ToString());
        Assert.Equal("[0.5,1,1.5] (2,2.5)", (a - b).ToString());
    }

    [Fact]
    public void RectangleDoubleGivesCornersAndMovesByCentre()
    {
        var rect = new RectangleDouble(10, 20, 4, 6);

        // Corners follow y growing downward: bottom-left is (x, y + height) = (10, 26), and the
        // centre is (10 + 4/2, 20 + 6/2) = (12, 23).
        Assert.Equal("X=12,Y=23", rect.Center.ToString());
        Assert.Equal("X=10,Y=26", rect.OffsetBottomLeft.ToString());
        Assert.Equal("X=14,Y=20", rect.OffsetTopRight.ToString());
        Assert.Equal("X=14,Y=26", rect.OffsetBottomRight.ToString());

        // Setting the centre or a corner moves the rectangle and keeps its 4 x 6 size: centre (0,
        // 0) puts the top-left at (-2, -3).
        rect.Center = new PointDouble(0, 0);
        Assert.Equal("[-2, -3]-[4, 6]", rect.ToString());
        rect.OffsetBottomRight = new PointDouble(4, 6);
        Assert.Equal("topleft:X=0.0,Y=0.0, size:X=4.0,Y=6.0", rect.ToString("F1"));
        // Multiplying scales position and size, [0, 0]-[4, 6] to [0, 0]-[8, 12]; adding a
        // rectangle adds positions and sizes, giving [2, 3]-[8, 12].
        Assert.Equal("[2, 3]-[8, 12]", (rect * 2 + new RectangleDouble(2, 3, 0, 0)).ToString());
        Assert.Equal("[0, 0]-[2, 3]", (rect / 2 - new RectangleDouble(0, 0, 0, 0)).ToString());
    }

    [Fact]
    public void ClipToAreaCutsEverySide()
    {
        var rect = new RectangleDouble(-5, -5, 30, 30);
        // The area runs 0 to 10 across and 0 to 20 down; edges at -5 and 25 are cut to those
        // bounds, while a rectangle already inside stays as it was.
        rect.ClipToArea(0, 0, 10, 20);
        Assert.Equal("[0, 0]-[10, 20]", rect.ToString());

        var inside = new RectangleDouble(1, 2, 3, 4);
        inside.ClipToArea(0, 0, 10, 20);
        Assert.Equal("[1, 2]-[3, 4]", inside.ToString());
    }

    [Fact]
    public void EditStringReadsBackAndRejectsJunk()
    {
        string text = new RectangleDouble(1.5, 2, 3, 4.25).ToEditString("F2");
        // Edit strings are comma separated with a space before the fourth value; text without four
        // values parses to an all-zero rectangle rather than throwing.
        Assert.Equal("1.50,2.00,3.00, 4.25", text);
        Assert.Equal("[1.5, 2]-[3, 4.25]", RectangleDouble.FromEditString(text).ToString());
        Assert.Equal("[-1.5, 2]-[3, -4]", RectangleDouble.FromEditString(new RectangleDouble(-1.5, 2, 3, -4).ToEditString("F2")).ToString());
        Assert.Equal("[0, 0]-[0, 0]", RectangleDouble.FromEditString("1;2").ToString());
    }

    [Fact]
    public void GeometryRoundTripsThroughXml()
    {
        var rect = new RectangleDouble(1, 2, 3, 4);
        var position = new PositionDouble(1, 2, 3, 4, 5);

        Assert.Equal(rect.ToString(), XmlRoundTrip(rect).ToString());
        Assert.Equal(position.ToString(), XmlRoundTrip(position).ToString());
    }

    [Theory]
    [InlineData(typeof(PointDouble), "length,x,y")]
    [InlineData(typeof(PositionDouble), "r,t,x,y,z")]
    [InlineData(typeof(RectangleDouble), "Center,Height,OffsetBottomLeft,OffsetBottomRight,OffsetTopLeft,OffsetTopRight,Size,Width,X,Y")]
    [InlineData(typeof(ImageResolution), "BitDepth,Height,Width")]
    [InlineData(typeof(HistogramDescriptor), "MaxBinIndex,MaxClipCount,MaxClipping,Mean,Median,MinBinIndex,MinClipCount,MinClipping,NonZeroBinCount,Sigma2,Sigma3,Sigma4,SumBins,TotalClipCount")]
    public void PropertyGridShowsObjectsExpandable(System.Type type, string properties)
    {
        object value = System.Activator.CreateInstance(type);
        TypeConverter converter = TypeDescriptor.GetConverter(value);

        Assert.True(converter.GetPropertiesSupported());
        // Names are sorted ordinally so the expected list does not depend on the culture's
        // ordering.
        var names = converter.GetProperties(value).Cast<PropertyDescriptor>().Select(p => p.Name).OrderBy(n => n, System.StringComparer.Ordinal);
        Assert.Equal(properties, string.Join(",", names));
        Assert.Equal(value.ToString(), converter.ConvertToString(value));
    }

    /// <summary>
    /// XmlSerializer needs a public parameterless constructor and public settable members, so
    /// matching ToString text after the round trip shows every printed value survives.
    /// </summary>
    private static T XmlRoundTrip<T>(T value)
    {
        var serializer = new XmlSerializer(typeof(T));
        var writer = new StringWriter();
        serializer.Serialize(writer, value);
        return (T)serializer.Deserialize(new StringReader(writer.ToString()));
    }
}
