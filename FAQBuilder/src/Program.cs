/*
 * Builds static FAQ pages from a master HTML template by splicing a shared header, footer and each
 * page's body into it. A search index is embedded in every page. Main makes two passes over the
 * page folder: the first parses every page with ExtractData, which uses ExtractTextCards to find
 * cards and ExtractTextFromNode to flatten their header, body and footer text into SearchContainer
 * entries; the second writes each page out. The index has to be complete before any page is
 * written, because every output page carries the same array.
 */
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace FAQBuilder
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("FAQ Erstellen");
            // With no arguments, fixed source and output folders are used; otherwise two arguments
            // are required, source first.
            if (args.Length == 0)
            {
                args = new string[2] { @"C:\Users\Jalvizo\Documents\Visual Studio 2017\Projects\GothicQuestVerwaltung\GothicQuestVerwaltung\FAQ", @"C:\Users\Jalvizo\Documents\Visual Studio 2017\Projects\GothicQuestVerwaltung\GothicQuestVerwaltung\bin\Debug\FAQ" };
            }
            string tmpSourcePath = args[0];
            string tmpOutPath = args[1];

            // Template Laden
            string tmpMasterContent = LoadFile(Path.Combine(tmpSourcePath, "Master.html"));
            string tmpHeaderContent = LoadFile(Path.Combine(tmpSourcePath, "Header.html"));
            string tmpFooterContent = LoadFile(Path.Combine(tmpSourcePath, "Footer.html"));


            List<SearchContainer> tmpDataList = new List<SearchContainer>();
            foreach (string tmpFilePath in Directory.EnumerateFiles(Path.Combine(tmpSourcePath, "Page")))
            {
                string tmpFileName = Path.GetFileName(tmpFilePath);
                string tmpFileContent = LoadFile(tmpFilePath);

                ExtractData(tmpDataList, tmpFileContent, tmpFileName);
            }
            // Ids are numbered only after all pages are read, so they run across pages in reading
            // order: two cards in the first page and one in the second get 0, 1 and 2.
            for (int i = 0; i < tmpDataList.Count; i++)
            {
                tmpDataList[i].Id = i;
            }
            // The array is the string form of each entry joined with commas, so the entry's text
            // must already be valid inside a script array literal.
            tmpMasterContent = tmpMasterContent.Replace("{{DocumentArray}}", @"[" + string.Join(",", tmpDataList) + @"]");
            Directory.CreateDirectory(tmpOutPath);

            foreach (string tmpFilePath in Directory.EnumerateFiles(Path.Combine(tmpSourcePath, "Page")))
            {
                string tmpFileName = Path.GetFileName(tmpFilePath);
                string tmpFileContent = LoadFile(tmpFilePath);

                // Content is inserted last, so page text that contains "{{Header}}" or
                // "{{Footer}}" stays literal.
                string tmpPageContent = tmpMasterContent.
                                                    Replace("{{Header}}", tmpHeaderContent).
                                                    Replace("{{Footer}}", tmpFooterContent).
                                                    Replace("{{Content}}", tmpFileContent);

                // Output keeps the source file name, which matches the Href prefix stored in the
                // index.
                string tmpOutputFile = Path.Combine(tmpOutPath, tmpFileName);
                Console.WriteLine("Datei: " + tmpOutputFile);
                File.WriteAllText(tmpOutputFile, tmpPageContent);
            }
        }

        private static void ExtractData(List<SearchContainer> tmpDataList, string tmpFileContent, string inFileName)
        {
            HtmlDocument tmpDoc = new HtmlDocument();
            tmpDoc.LoadHtml(tmpFileContent);

            foreach (HtmlNode tmpChildNode in ExtractTextCards(tmpDoc.DocumentNode.ChildNodes))
            {
                SearchContainer tmpDataStore = new SearchContainer();
                // A card without a data-ancor attribute still gets an Href, ending in a bare "#".
                tmpDataStore.Href = inFileName + "#" + tmpChildNode.GetAttributeValue("data-ancor", "");

                HtmlNode tmpHeader = tmpChildNode.ChildNodes.FirstOrDefault(inItem => inItem.HasClass("card-header"));
                tmpDataStore.Title = ExtractTextFromNode(tmpHeader);

                HtmlNode tmpContent = tmpChildNode.ChildNodes.FirstOrDefault(inItem => inItem.HasClass("card-body"));
                tmpDataStore.Description = ExtractTextFromNode(tmpContent);

                // A missing footer yields an empty Tag, because ExtractTextFromNode returns "" for
                // null.
                HtmlNode tmpTags = tmpChildNode.ChildNodes.FirstOrDefault(inItem => inItem.HasClass("card-footer"));
                tmpDataStore.Tag = ExtractTextFromNode(tmpTags);

                tmpDataList.Add(tmpDataStore);
            }
        }

        /// <summary>
        /// Joins the trimmed text of every leaf node, each followed by a space and a line break.
        /// For example, "&lt;b&gt;Foo&lt;/b&gt; bar" gives "Foo " and "bar " on separate lines.
        /// </summary>
        private static string ExtractTextFromNode(HtmlNode tmpHeaderNode)
        {
            if (tmpHeaderNode == null)
            {
                return "";
            }

            StringBuilder tmpStrB = new StringBuilder();
            foreach (HtmlNode tmpChildNode in tmpHeaderNode.DescendantNodesAndSelf())
            {
                // Only leaves are read, so nested text is not counted twice through its parents'
                // InnerText.
                if (!tmpChildNode.HasChildNodes)
                {
                    string tmpTextNode = tmpChildNode.InnerText;
                    if (!string.IsNullOrWhiteSpace(tmpTextNode))
                    {
                        tmpStrB.AppendLine(tmpTextNode.Trim() + " ");
                    }
                }
            }

            return tmpStrB.ToString();
        }

        /// <summary>
        /// Walks the whole tree depth first. A node is yielded when it has class "card", more than
        /// one child, and direct children with "card-header" and "card-body".
        /// </summary>
        private static IEnumerable<HtmlNode> ExtractTextCards(HtmlNodeCollection tmpHtml)
        {
            foreach (HtmlNode tmpNode in tmpHtml)
            {
                if (tmpNode.HasClass("card") && tmpNode.ChildNodes.Count > 1)
                {
                    if (tmpNode.ChildNodes.Any(inItem => inItem.HasClass("card-header")))
                    {
                        if (tmpNode.ChildNodes.Any(inItem => inItem.HasClass("card-body")))
                        {
                            yield return tmpNode;
                        }
                    }
                }
                // The walk also descends into cards that matched, so nested cards are yielded as
                // well.
                foreach (HtmlNode tmpChildNode in ExtractTextCards(tmpNode.ChildNodes))
                {
                    yield return tmpChildNode;
                }
            }
        }

        private static string LoadFile(string inPath)
        {
            return File.ReadAllText(inPath);
        }
    }
}
