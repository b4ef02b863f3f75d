namespace BraroTec.Peldarel.CommonImaging
{
  using System;
  using System.Runtime.InteropServices;

  public class Win32Imports
  {
    [DllImport("version.dll")]
    public static extern bool GetFileVersionInfo(string sFileName, int handle, int size, byte[] infoBuffer);

    [DllImport("version.dll")]
    public static extern int GetFileVersionInfoSize(string sFileName, out int handle);

    [DllImport("version.dll")]
    public static extern bool VerQueryValue(byte[] pBlock, string pSubBlock, out IntPtr pValue, out uint len);

    [DllImport("version.dll")]
    public static extern unsafe bool VerQueryValue(byte[] pBlock, string pSubBlock, out short* pValue, out uint len);

    public static unsafe string GetFileVersion(string filename)
    {
      GCHandle pinnedBuffer = new GCHandle();

      try
      {
        int handle = 0;
        int versionInfoSize = GetFileVersionInfoSize(filename, out handle);

        if (versionInfoSize == 0)
        {
          return "";
        }

        byte[] buffer = new byte[versionInfoSize];
        pinnedBuffer = GCHandle.Alloc(buffer, GCHandleType.Pinned); // VerQueryValue returns pointers into it

        if (!GetFileVersionInfo(filename, handle, versionInfoSize, buffer))
        {
          Console.WriteLine("Failed to query file version information.");
          return "";
        }

        // Read the default language and code page.
        short* translation = null; // Value is a WORD
        uint dataLength = 0;

        if (!VerQueryValue(
                buffer, // The version-information resource returned by GetFileVersionInfo.
                @"\VarFileInfo\Translation", // Address of buffer for version resource subblock.
                out translation, // Value is a WORD
                out dataLength)) // Size of the returned data
        {
          Console.WriteLine("Failed to query version information.");
          return "";
        }

        // Retrieve the product version for the language and code page read above.
        string productVersionSubBlock = @"\StringFileInfo\" + translation->ToString("X4") + (translation + 1)->ToString("X4") + @"\ProductVersion";

        IntPtr versionText;   // Value is a string in buffer

        if (!VerQueryValue(
                buffer, // The version-information resource returned by GetFileVersionInfo.
                productVersionSubBlock, // FileDescription, ProductVersion, LegalCopyright etc. // E.g., "\StringFileInfo\040904e4\FileDescription" - American English and Windows MultiLingual character set.
                out versionText, // Value is a string
                out dataLength)) // Size of the returned data
        {
          Console.WriteLine("Failed to query version information.");
          return "";
        }

        string actualVersion = Marshal.PtrToStringAnsi(versionText);

        if (actualVersion.Length > 10)
        {
          actualVersion = actualVersion.Substring(0, 10);
        }

        Console.WriteLine("ProductVersion == {0}", actualVersion);

        return actualVersion;
      }
      catch (Exception e)
      {
        Console.WriteLine("Caught unexpected exception " + e.Message);
      }
      finally
      {
        if (pinnedBuffer.IsAllocated)
        {
          pinnedBuffer.Free();
        }
      }

      return "";
    }
  }

  [StructLayout(LayoutKind.Sequential)]
  public unsafe struct ArtRawHeader
  {
    public uint Id1;    // first part of the file format title
    public uint Id2;    // second part of the file format title

    public int Width;   // X width of the data in this image
    public int Height;  // Y height of the data in this image

    public int ImageFormatEnumeration; // this integer is, in fact, pointer into specific ArtImageFormat enumeration
    public byte bitDepth;
  }
}
