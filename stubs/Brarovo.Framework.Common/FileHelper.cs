// Stand-in for FileHelper of the maker's framework assembly Brarovo.Framework.Common.
using System.IO;

namespace Brarovo.Framework.Common
{
    public static class FileHelper
    {
        /// <summary>Replaces each character that a file name may not hold by <paramref name="replacement"/>.</summary>
        public static string NormalizeFileName(string fileName, char replacement) =>
            string.Join(replacement, fileName.Split(Path.GetInvalidFileNameChars()));
    }
}
