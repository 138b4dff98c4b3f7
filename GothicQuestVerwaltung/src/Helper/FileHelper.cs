using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GothicQuestVerwaltung.Helper
{
    public static class FileHelper
    {
        /// <summary>
        /// All files below the root folder, by their path relative to it
        /// </summary>
        public static IEnumerable<string> GetAllRelativeFilePaths(string inRootPath)
        {
            // The root prefix and any leading separators are cut, so a root with or without a
            // trailing separator gives the same result, for example "a\b.d".
            return Directory.EnumerateFiles(inRootPath, "*", SearchOption.AllDirectories)
                .Select(inItem => inItem.Substring(inRootPath.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
        }

        /// <summary>
        /// Reads a script file; a relative path is taken from the Gothic path
        /// </summary>
        public static string LoadTextFile(string inPath)
        {
            return File.ReadAllText(Path.Combine(Settings.Instance().GothicPath, inPath), GothicDataHelper.Encoding);
        }

        /// <summary>
        /// Consecutive chunks of inSize, a new list for each: 5 items with size 2 give 2, 2 and 1.
        /// A size below 1 yields one chunk with everything, and empty input yields nothing.
        /// </summary>
        public static IEnumerable<List<T>> Split<T>(this IEnumerable<T> inList, int inSize)
        {
            var tmpPart = new List<T>();
            foreach (var tmpItem in inList)
            {
                tmpPart.Add(tmpItem);
                if (tmpPart.Count == inSize)
                {
                    yield return tmpPart;
                    tmpPart = new List<T>();
                }
            }
            if (tmpPart.Count > 0)
            {
                yield return tmpPart;
            }
        }
    }
}
