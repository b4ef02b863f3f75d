/*
 * Tests ArtRawFile.GetHeader against temporary files, the runtime paths ArtGlobalConfiguration
 * derives from the entry assembly, and Win32Imports.GetFileVersion. Header files come from
 * WriteRaw, and each test deletes the files it wrote after reading them.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BraroTec.Peldarel.CommonImaging;
using Xunit;

public class FileTests
{
    [Fact]
    public void GetHeaderReadsTheTwentyByteHeader()
    {
        string file = WriteRaw(0x57524152, 2, 640, 480, 3, 0xAB);
        ArtRawHeader header = ArtRawFile.GetHeader(file);
        File.Delete(file);

        Assert.Equal(0x57524152u, header.Id1);
        Assert.Equal(2u, header.Id2);
        Assert.Equal(640, header.Width);
        Assert.Equal(480, header.Height);
        Assert.Equal(3, header.ImageFormatEnumeration);
        Assert.Equal(0, header.bitDepth);
    }

    [Fact]
    public void GetHeaderFillsPastTheEndOfAShortFileWithOnes()
    {
        string file = Path.GetTempFileName();
        // Ten bytes: Id1 = 1, Id2 = 2, then two bytes of Width. The expected values treat bytes
        // past the end as 0xFF: Width's bytes 80 02 FF FF read little-endian give 0xFFFF0280, and
        // Height and format, wholly past the end, give -1.
        File.WriteAllBytes(file, new byte[] { 1, 0, 0, 0, 2, 0, 0, 0, 0x80, 0x02 });
        ArtRawHeader header = ArtRawFile.GetHeader(file);
        File.Delete(file);

        Assert.Equal(1u, header.Id1);
        Assert.Equal(unchecked((int)0xFFFF0280), header.Width);
        Assert.Equal(-1, header.Height);
        Assert.Equal(-1, header.ImageFormatEnumeration);
    }

    [Fact]
    public void GetHeaderLetsAMissingFileThrow()
    {
        // A fresh GUID name makes it all but certain the file is absent, and the exception from
        // opening it reaches the caller unchanged.
        Assert.Throws<FileNotFoundException>(() => ArtRawFile.GetHeader(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".raw")));
    }

    [Fact]
    public void RuntimePathsComeFromTheEntryAssembly()
    {
        var paths = (string[])EntryDomain.Run(StoreRuntimePaths);
        string program = typeof(FileTests).Assembly.Location;

        // Expected: the test assembly's path, its folder, and the folder above that.
        Assert.Equal(program, paths[0]);
        Assert.Equal(Path.GetDirectoryName(program), paths[1]);
        Assert.Equal(Path.GetDirectoryName(Path.GetDirectoryName(program)), paths[2]);
    }

    private static void StoreRuntimePaths()
    {
        AppDomain.CurrentDomain.SetData("result", new[] { ArtGlobalConfiguration.EntryAssemblyLocation, ArtGlobalConfiguration.RuntimeDirectory, ArtGlobalConfiguration.RuntimeRootDirectory });
    }

    [Fact]
    public void GetFileVersionReadsTheProductVersionResource()
    {
        string library = typeof(ArtRawFile).Assembly.Location;
        string version = typeof(ArtRawFile).Assembly.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false)
            .Cast<AssemblyInformationalVersionAttribute>().Single().InformationalVersion;
        string text = Path.GetTempFileName();
        File.WriteAllText(text, "MZ is not enough to make a PE file");

        // The version resource is expected to hold at most the first ten characters of the
        // informational version; a text file that begins with MZ but is no PE file gives an empty
        // string.
        Assert.Equal(version.Length > 10 ? version.Substring(0, 10) : version, Win32Imports.GetFileVersion(library));
        Assert.Equal("", Win32Imports.GetFileVersion(text));
        File.Delete(text);
    }

    /// <summary>
    /// Lays out the twenty-byte header as five little-endian 32-bit fields, then one pixel byte
    /// after it.
    /// </summary>
    internal static string WriteRaw(uint id1, uint id2, int width, int height, int format, byte pixel)
    {
        string file = Path.GetTempFileName();
        using (var writer = new BinaryWriter(File.Create(file)))
        {
            writer.Write(id1);
            writer.Write(id2);
            writer.Write(width);
            writer.Write(height);
            writer.Write(format);
            writer.Write(pixel);
        }

        return file;
    }
}
