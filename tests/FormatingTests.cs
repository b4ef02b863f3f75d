/*
 * Tests FormatingHelper's text conversions: distances and times are written with a unit prefix and
 * read back to within twelve decimals, unreadable text reads as zero, date stamps have fixed
 * forms, and derived file names keep their folder and extension.
 */
using BraroTec.Peldarel.CommonImaging;
using Xunit;

public class FormatingTests
{
    /// <summary>
    /// The unit keeps one to three digits before the point, mostly with three significant digits;
    /// 0.5 m shows in centimetres, yet 0.05 m shows as 50.0 mm.
    /// </summary>
    [Theory]
    [InlineData(2.5, "2.50 m")]
    [InlineData(0.5, "50.0 cm")]
    [InlineData(5e-3, "5.00 mm")]
    [InlineData(5e-2, "50.0 mm")]
    [InlineData(2.5e-6, "2.50 um")]
    [InlineData(2.5e-4, "250 um")]
    [InlineData(5e-8, "50.0 nm")]
    [InlineData(3e-10, "300 pm")]
    public void DistanceTextReadsBack(double distance, string text)
    {
        Assert.Equal(text, FormatingHelper.DistanceFormat(distance));
        Assert.Equal(distance, FormatingHelper.ReadDistanceFormat(text), 12);
    }

    /// <summary>
    /// Times carry no space before the unit, and at 120 s two decimals appear.
    /// </summary>
    [Theory]
    [InlineData(3e-10, "300ps")]
    [InlineData(5e-9, "5.00ns")]
    [InlineData(2.5e-6, "2.50us")]
    [InlineData(0.5, "500ms")]
    [InlineData(2.5, "2.50s")]
    [InlineData(30, "30.0s")]
    [InlineData(120, "120.00s")]
    public void TimeTextReadsBack(double time, string text)
    {
        Assert.Equal(text, FormatingHelper.TimeFormat(time));
        Assert.Equal(time, FormatingHelper.ReadTimeFormat(text), 12);
    }

    [Fact]
    public void UnreadableTextGivesZero()
    {
        Assert.Equal(0.0, FormatingHelper.ReadDistanceFormat("far"));
        Assert.Equal(0.0, FormatingHelper.ReadTimeFormat("late"));
        // A bare number with no unit reads as seconds.
        Assert.Equal(4.0, FormatingHelper.ReadTimeFormat("4"));
    }

    [Fact]
    public void DateTimeStampsHaveFixedForm()
    {
        Assert.Matches(@"^\d{4}-\d\d-\d\d-\d\d:\d\d:\d\d$", FormatingHelper.GetCurrentDateTimeString());
        // The file variant puts hyphens where the first form has colons.
        Assert.Matches(@"^\d{4}-\d\d-\d\d-\d\d-\d\d-\d\d$", FormatingHelper.GetCurrentDateTimeFileString());
    }

    [Fact]
    public void DerivedFileNamesKeepFolderAndExtension()
    {
        // Results join folder and name with a backslash even from '/' input, and an empty path
        // gives an empty string rather than a bare suffix.
        Assert.Equal("/data\\img_1.raw", FormatingHelper.Add2FileName("/data/img.raw", "_1"));
        Assert.Equal("/data\\pre_img.raw", FormatingHelper.Add2PreFileName("/data/img.raw", "pre_"));
        Assert.Equal("/data\\a_img_b.raw", FormatingHelper.Add2PreAndPostFileName("/data/img.raw", "a_", "_b"));
        Assert.Equal("/data\\img.png", FormatingHelper.ChangeFileNameExtension("/data/img.raw", "png"));
        Assert.Equal("/data\\img", FormatingHelper.GetNameWithoutExtension("/data/img.raw"));
        Assert.Equal("", FormatingHelper.Add2FileName("", "_1"));
        Assert.Equal("", FormatingHelper.Add2PreFileName("", "pre_"));
        Assert.Equal("", FormatingHelper.Add2PreAndPostFileName("", "a_", "_b"));
    }
}
