/*
 * Converts distances and times in SI units to and from short text with a unit suffix, and builds
 * timestamp strings and derived file names. The Format methods choose a unit from the absolute
 * size of the value and a decimal count from DigitCount. The Read methods undo that by looking at
 * the suffix. Both sides format and parse numbers in the current culture, so text written by one
 * can be read back by the other under the same culture. The file-name helpers rebuild a path from
 * three parts: the folder prefix from DirectoryPrefix, the name, then the extension.
 */
namespace BraroTec.Peldarel.CommonImaging
{
  using System;

  public class FormatingHelper
  {
    /// <summary>
    /// With the default DigitCount of 2, each band prints 0, 1 or 2 decimals.
    /// </summary>
    public static string DistanceFormat(double dist)
    {
      return DistanceFormat(dist, 2);
    }

    /// <summary>
    /// Each unit covers up to three decades, and fewer decimals are printed as the scaled value
    /// grows, so values below a metre keep about DigitCount + 1 digits. For example, 0.0042 prints
    /// as "4.20 mm", 0.05 as "50.0 mm" and 3.5e-7 as "350 nm". From 0.1 m up to 1 m the text
    /// switches to centimetres, so 0.5 gives "50.0 cm". Zero falls into the picometre band and
    /// gives "0 pm", and negative values keep their sign.
    /// </summary>
    public static string DistanceFormat(double dist, int DigitCount)
    {
      var Left = (DigitCount - 2).ToString();
      var LeftL = (DigitCount - 1).ToString();
      var All = DigitCount.ToString();
      double d = dist;

      var magnitude = Math.Abs(dist);

      if (magnitude < 1e-09)
      {
        d = dist / 1e-12;
        return string.Format("{0:F" + Left + "} pm", d);
      }

      if (magnitude < 1e-08)
      {
        d = dist / 1e-09;
        return string.Format("{0:F" + All + "} nm", d);
      }

      if (magnitude < 1e-07)
      {
        d = dist / 1e-09;
        return string.Format("{0:F" + LeftL + "} nm", d);
      }

      if (magnitude < 1e-06)
      {
        d = dist / 1e-09;
        return string.Format("{0:F" + Left + "} nm", d);
      }

      if (magnitude < 1e-05)
      {
        d = dist / 1e-06;
        return string.Format("{0:F" + All + "} um", d);
      }

      if (magnitude < 1e-04)
      {
        d = dist / 1e-06;
        return string.Format("{0:F" + LeftL + "} um", d);
      }

      if (magnitude < 1e-03)
      {
        d = dist / 1e-06;
        return string.Format("{0:F" + Left + "} um", d);
      }

      if (magnitude < 1e-02)
      {
        d = dist / 1e-3;
        return string.Format("{0:F" + All + "} mm", d);
      }

      if (magnitude < 1e-01)
      {
        d = dist / 1e-3;
        return string.Format("{0:F" + LeftL + "} mm", d);
      }

      if (magnitude < 1e-00)
      {
        d = dist / 1e-2;
        return string.Format("{0:F" + LeftL + "} cm", d);
      }

      d = dist;
      return string.Format("{0:F" + All + "} m", d);
    }

    public static double ReadDistanceFormat(string txtValue)
    {
      if (txtValue.EndsWith("um"))
      {
        txtValue = txtValue.Replace("um", "").Trim();
        return Convert.ToDouble(txtValue) * 1e-6;
      }

      if (txtValue.EndsWith("nm"))
      {
        txtValue = txtValue.Replace("nm", "").Trim();
        return Convert.ToDouble(txtValue) * 1e-9;
      }

      if (txtValue.EndsWith("pm"))
      {
        txtValue = txtValue.Replace("pm", "").Trim();
        return Convert.ToDouble(txtValue) * 1e-12;
      }

      if (txtValue.EndsWith("mm"))
      {
        txtValue = txtValue.Replace("mm", "").Trim();
        return Convert.ToDouble(txtValue) * 1e-3;
      }

      if (txtValue.EndsWith("cm"))
      {
        txtValue = txtValue.Replace("cm", "").Trim();
        return Convert.ToDouble(txtValue) * 1e-2;
      }

      if (txtValue.EndsWith("m"))
      {
        txtValue = txtValue.Replace("m", "").Trim();
        return Convert.ToDouble(txtValue);
      }

      try
      {
        return Convert.ToDouble(txtValue);
      }
      catch (Exception)
      {
        return 0.0;
      }
    }

    public static string TimeFormat(double time)
    {
      return TimeFormat(time, 2);
    }

    /// <summary>
    /// Uses the same banding as DistanceFormat, but in seconds and with no space before the unit.
    /// Millisecond text runs up to 1 s, and there are three bands of seconds: 0.25 gives "250ms",
    /// 4.2 gives "4.20s", 42 gives "42.0s" and 125 gives "125.00s".
    /// </summary>
    public static string TimeFormat(double time, int DigitCount)
    {
      var Left = (DigitCount - 2).ToString();
      var LeftL = (DigitCount - 1).ToString();
      var All = DigitCount.ToString();
      double d = time;

      var magnitude = Math.Abs(time);

      if (magnitude < 1e-09)
      {
        d = time / 1e-12;
        return string.Format("{0:F" + Left + "}ps", d);
      }

      if (magnitude < 1e-08)
      {
        d = time / 1e-9;
        return string.Format("{0:F" + All + "}ns", d);
      }

      if (magnitude < 1e-07)
      {
        d = time / 1e-9;
        return string.Format("{0:F" + LeftL + "}ns", d);
      }

      if (magnitude < 1e-06)
      {
        d = time / 1e-9;
        return string.Format("{0:F" + Left + "}ns", d);
      }

      if (magnitude < 1e-05)
      {
        d = time / 1e-06;
        return string.Format("{0:F" + All + "}us", d);
      }

      if (magnitude < 1e-04)
      {
        d = time / 1e-06;
        return string.Format("{0:F" + LeftL + "}us", d);
      }

      if (magnitude < 1e-03)
      {
        d = time / 1e-06;
        return string.Format("{0:F" + Left + "}us", d);
      }

      if (magnitude < 1e-02)
      {
        d = time / 1e-3;
        return string.Format("{0:F" + All + "}ms", d);
      }

      if (magnitude < 1e-01)
      {
        d = time / 1e-3;
        return string.Format("{0:F" + LeftL + "}ms", d);
      }

      if (magnitude < 1e-00)
      {
        d = time / 1e-3;
        return string.Format("{0:F" + Left + "}ms", d);
      }

      if (magnitude < 1e+01)
      {
        d = time;
        return string.Format("{0:F" + All + "}s", d);
      }

      if (magnitude < 60)
      {
        d = time;
        return string.Format("{0:F" + LeftL + "}s", d);
      }

      d = time;
      return string.Format("{0:F" + All + "}s", d);
    }

    public static double ReadTimeFormat(string txtValue)
    {
      // "ps", "ns", "us" and "ms" must be tested before the bare "s" check, which would match all
      // of them; bad numbers and null behave as in ReadDistanceFormat.
      if (txtValue.EndsWith("ps"))
      {
        txtValue = txtValue.Replace("ps", "").Trim();
        return Convert.ToDouble(txtValue) * 1e-12;
      }

      if (txtValue.EndsWith("ns"))
      {
        txtValue = txtValue.Replace("ns", "").Trim();
        return Convert.ToDouble(txtValue) * 1e-9;
      }

      if (txtValue.EndsWith("us"))
      {
        txtValue = txtValue.Replace("us", "").Trim();
        return Convert.ToDouble(txtValue) * 1e-6;
      }

      if (txtValue.EndsWith("ms"))
      {
        txtValue = txtValue.Replace("ms", "").Trim();
        return Convert.ToDouble(txtValue) * 1e-3;
      }

      if (txtValue.EndsWith("s"))
      {
        txtValue = txtValue.Replace("s", "").Trim();
        return Convert.ToDouble(txtValue);
      }

      try
      {
        return Convert.ToDouble(txtValue);
      }
      catch (Exception)
      {
        return 0.0;
      }
    }

    /// <summary>
    /// Returns local time as year-month-day-hour:minute:second, with every part after the year
    /// padded to two digits; Logging puts this stamp in front of each line it writes to file.
    /// </summary>
    public static string GetCurrentDateTimeString()
    {
      var now = DateTime.Now;
      var currentTime = string.Format("{0}-{1:D2}-{2:D2}-{3:D2}:{4:D2}:{5:D2}", now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);

      return currentTime;
    }

    /// <summary>
    /// Returns the same stamp with dashes in place of colons, because a colon is not allowed in a
    /// Windows file name; Logging uses it to name its default log file.
    /// </summary>
    public static string GetCurrentDateTimeFileString()
    {
      var now = DateTime.Now;
      var currentTime = string.Format("{0}-{1:D2}-{2:D2}-{3:D2}-{4:D2}-{5:D2}",
              now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);

      return currentTime;
    }

    /// <summary>
    /// Inserts toAdd between the name and its extension and keeps the folder, so "img\a.tif" with
    /// "_x" gives "img\a_x.tif". An empty filename returns "" straight away.
    /// </summary>
    public static string Add2FileName(string filename, string toAdd)
    {
      if (filename == "")
      {
        return "";
      }

      string newFilename = DirectoryPrefix(filename) + System.IO.Path.GetFileNameWithoutExtension(filename);

      newFilename = newFilename + toAdd + System.IO.Path.GetExtension(filename);

      return newFilename;
    }

    /// <summary>
    /// Puts toAdd in front of the name, so "img\a.tif" with "x_" gives "img\x_a.tif".
    /// </summary>
    public static string Add2PreFileName(string filename, string toAdd)
    {
      if (filename == "")
      {
        return "";
      }

      string newFilename = DirectoryPrefix(filename) + toAdd;

      newFilename = newFilename + System.IO.Path.GetFileNameWithoutExtension(filename);

      newFilename = newFilename + System.IO.Path.GetExtension(filename);

      return newFilename;
    }

    public static string Add2PreAndPostFileName(string filename, string toAddPre, string toAddPost)
    {
      if (filename == "")
      {
        return "";
      }

      string newFilename = DirectoryPrefix(filename) + toAddPre;
      newFilename += System.IO.Path.GetFileNameWithoutExtension(filename) + toAddPost;
      newFilename += System.IO.Path.GetExtension(filename);

      return newFilename;
    }

    /// <summary>
    /// The extension is passed without its dot, which is added here: "img\a.tif" with "png" gives
    /// "img\a.png".
    /// </summary>
    public static string ChangeFileNameExtension(string filename, string extension)
    {
      string newFilename = GetNameWithoutExtension(filename) + "." + extension;

      return newFilename;
    }

    public static string GetNameWithoutExtension(string filename)
    {
      string shortName = System.IO.Path.GetFileNameWithoutExtension(filename);

      string newFilename = DirectoryPrefix(filename) + shortName;

      return newFilename;
    }

    // The file's folder with a backslash behind it, or "" for a name with no folder.
    private static string DirectoryPrefix(string filename)
    {
      string directory = System.IO.Path.GetDirectoryName(filename);

      return directory == "" ? "" : directory + "\\";
    }
  }
}
