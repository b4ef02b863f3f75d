/*
 * Opens a file for reading, hands the open stream to a callback and returns what the callback
 * computes. The stream is closed afterwards; exceptions from opening the file or from the callback
 * reach the caller.
 */
using System;
using System.IO;

namespace BraroTec.ProcessingService.Common.IO
{
    public static class FileSafetyUtils
    {
        public static T Read<T>(string filename, Func<FileStream, T> reader)
        {
            using (FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return reader(fileStream);
            }
        }
    }
}
