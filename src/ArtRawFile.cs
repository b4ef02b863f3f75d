/*
 * Reads the fixed header at the start of a raw image file. The first HeaderSize bytes are copied
 * one by one straight into the memory of an ArtRawHeader struct, inside a callback that
 * FileSafetyUtils.Read invokes with the opened stream.
 */
using System.IO;
using BraroTec.ProcessingService.Common.IO;

namespace BraroTec.Peldarel.CommonImaging
{
    /// <summary>
    /// The ART raw file composed of a 20 byte header, followed by
    /// Bitmap data.
    /// </summary>
    public class ArtRawFile
	{

        /// <summary>
        /// Throws exceptions - wrap with try/catch.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static unsafe ArtRawHeader GetHeader(string filename)
        {
            var header = FileSafetyUtils.Read<ArtRawHeader>(filename,
                (FileStream fileStream) =>
                {
                    ArtRawHeader result = new ArtRawHeader();
                    byte* headerByte = (byte*)&result;

                    // Bytes are stored in file order, so the struct's memory layout must match the
                    // file byte for byte. A read past the end of the file returns -1, which the
                    // unchecked cast stores as 0xFF.
                    for (var i = 0; i < HeaderSize; ++i)
                    {
                        *(headerByte++) = unchecked((byte)fileStream.ReadByte());
                    }

                    fileStream.Close();
                    return result;
                }
            );
            return header;
        }
        public static long HeaderSize = 20;
    }
}
