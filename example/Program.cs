/*
 * A caller of the library: prints the header of the ART raw file named on the command line.
 */
using System;
using BraroTec.Peldarel.CommonImaging;
using BraroTec.ProcessingService.Common.Logging;

namespace Example
{
    /// <summary>
    /// Sends every message the library hands to its ILogger to standard error with a type prefix,
    /// so standard output carries only the header lines.
    /// </summary>
    public class ConsoleLogger : ILogger
    {
        public void Error(string message)
        {
            Console.Error.WriteLine("error: " + message);
        }

        public void Warning(string message)
        {
            Console.Error.WriteLine("warning: " + message);
        }

        public void Info(string message)
        {
            Console.Error.WriteLine("info: " + message);
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            // The logger is set up before any Trace call below, and the Console destination makes
            // Trace itself write the usage and failure messages.
            Logging.Initialize(new ConsoleLogger());
            Logging.LogDestination = Logging.LoggingDestination.Console;

            if (args.Length != 1)
            {
                Logging.Trace(Logging.Type.Error, "Example", "usage: Example.exe <file.raw>");
                // Exit codes: 0 after printing the header, 1 when reading fails, 2 for a wrong
                // argument count.
                return 2;
            }

            try
            {
                ArtRawHeader header = ArtRawFile.GetHeader(args[0]);
                // X8 pads to eight hex digits, so an Id2 of 2 prints as 0x00000002.
                Console.WriteLine("Id1: 0x{0:X8}", header.Id1);
                Console.WriteLine("Id2: 0x{0:X8}", header.Id2);
                Console.WriteLine("Width: {0}", header.Width);
                Console.WriteLine("Height: {0}", header.Height);
                Console.WriteLine("ImageFormatEnumeration: {0}", header.ImageFormatEnumeration);
                return 0;
            }
            catch (Exception e)
            {
                // Any failure, such as a missing file thrown from GetHeader, is reported with the
                // path in front of its message.
                Logging.Trace(Logging.Type.Error, "Example", args[0] + ": " + e.Message);
                return 1;
            }
        }
    }
}
