/*
 * Cuts script text into pieces that each end with a semicolon lying outside comments, strings and
 * brace blocks. It scans character by character and keeps the open constructs on a stack. Trailing
 * text that is not only whitespace becomes a last piece.
 */
using System.Collections.Generic;
using System.Linq;

namespace GothicQuestVerwaltung.Helper
{
    public static class FileSplitHelper
    {
        /// <summary>
        /// Only a brace block may hold nested constructs, so braces or quotes inside a comment or
        /// string are not counted.
        /// </summary>
        private static readonly List<Checker> Checkers = new List<Checker>
        {
            new Checker { Start = "//", End = "\n" },
            new Checker { Start = "/*", End = "*/" },
            new Checker { Start = "\"", End = "\"" },
            new Checker { Start = "{", End = "}", SubAllowed = true }
        };

        /// <summary>
        /// Cuts a script into its top-level declarations, each ended by a ';' outside of comments, strings and blocks
        /// </summary>
        public static IEnumerable<string> FileDataSplitter(string inText)
        {
            var tmpOpen = new Stack<Checker>();
            int tmpStart = 0;
            for (int i = 0; i < inText.Length; i++)
            {
                // Closing is tried first, so a quote ends the open string instead of opening a new
                // one.
                if (tmpOpen.Count > 0 && IsAt(inText, i, tmpOpen.Peek().End))
                {
                    i += tmpOpen.Pop().End.Length - 1;
                    continue;
                }
                if (tmpOpen.Count == 0 || tmpOpen.Peek().SubAllowed)
                {
                    var tmpChecker = Checkers.FirstOrDefault(inItem => IsAt(inText, i, inItem.Start));
                    if (tmpChecker != null)
                    {
                        tmpOpen.Push(tmpChecker);
                        i += tmpChecker.Start.Length - 1;
                        continue;
                    }
                }
                // Example: in "a{b;};c;" the first semicolon lies inside the block, so the pieces
                // are "a{b;};" and "c;".
                if (tmpOpen.Count == 0 && inText[i] == ';')
                {
                    yield return inText.Substring(tmpStart, i + 1 - tmpStart);
                    tmpStart = i + 1;
                }
            }
            if (!string.IsNullOrWhiteSpace(inText.Substring(tmpStart)))
            {
                yield return inText.Substring(tmpStart);
            }
        }

        /// <summary>
        /// A start or end that would run past the end of the text does not count as a match.
        /// </summary>
        private static bool IsAt(string inText, int inIndex, string inSearch)
        {
            return string.CompareOrdinal(inText, inIndex, inSearch, 0, inSearch.Length) == 0;
        }
    }
}
