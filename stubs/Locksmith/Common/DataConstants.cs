// Stand-in for the product library namespace Common: DataConstants (called by the web app; written from its callers).
using System.IO;

namespace Common
{
    public static class DataConstants
    {
        /// <summary>Display-string key of the report header label.</summary>
        public const string SELBELIAReportHeaderResourceKey = "stringreportheader";

        /// <summary>Folder for exported reports; made when first asked for.</summary>
        public static string exportReportsFileLocation
        {
            get
            {
                string folder = Path.Combine(Path.GetTempPath(), "selbelia-reports");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }
    }
}
