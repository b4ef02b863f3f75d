/*
 * Returns paths derived from the entry assembly's file location: the file itself, its folder, and
 * that folder's parent. It also holds a file name that starts with a backslash so it can be
 * appended to a directory.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace BraroTec.Peldarel.CommonImaging
{
    public class ArtGlobalConfiguration
    {
        public static string RuntimeRootDirectory
        {
            get
            {
                string root = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                // For an entry folder of C:\App\bin this returns C:\App, and /opt/App for /opt/App/bin.
                int lastindex = root.LastIndexOfAny(new char[] { '\\', '/' });
                return root.Substring(0, lastindex);
            }

        }

        public static string RuntimeDirectory
        {
            get
            {
                return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            }
        }

        public static string EntryAssemblyLocation
        {
            get
            {
                return Assembly.GetEntryAssembly().Location;
            }
        }

        private static string[] ConfigDirectories = new string[]  //This is never used.
         { "" };

        private static string[] PlugInDirectories = new string[]
         { "" };

        public static string PrivateDataFileName = "\\ProcessingPrivateData.txt";

    }
}
