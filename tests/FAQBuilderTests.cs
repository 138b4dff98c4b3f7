/*
 * Builds a small site source in a temp folder, runs the FAQBuilder entry point on it by
 * reflection, and checks the pages it writes.
 */
using System;
using System.IO;
using Xunit;

namespace Tests
{
    public class FAQBuilderTests
    {
        [Fact]
        public void Main_WritesEveryPageWithHeaderFooterAndSearchArray()
        {
            var tmpSource = Path.Combine(Path.GetTempPath(), "gqv-tests", Guid.NewGuid().ToString());
            var tmpOut = Path.Combine(tmpSource, "out");
            Directory.CreateDirectory(Path.Combine(tmpSource, "Page"));
            // The master template has placeholders for header, content, footer and search data,
            // separated by "|" for the checks below.
            File.WriteAllText(Path.Combine(tmpSource, "Master.html"), "{{Header}}|{{Content}}|{{Footer}}|var d = {{DocumentArray}};");
            File.WriteAllText(Path.Combine(tmpSource, "Header.html"), "HEAD");
            File.WriteAllText(Path.Combine(tmpSource, "Footer.html"), "FOOT");
            File.WriteAllText(Path.Combine(tmpSource, "Page", "a.html"),
                "<div class=\"card\" data-ancor=\"load\"><div class=\"card-header\">Load \"it\"</div><div class=\"card-body\">Text</div><div class=\"card-footer\">tag</div></div>");
            File.WriteAllText(Path.Combine(tmpSource, "Page", "b.html"), "<p>plain</p>");

            // The arguments are the source folder and the output folder.
            System.Reflection.Assembly.Load("FAQBuilder").EntryPoint.Invoke(null, new object[] { new[] { tmpSource, tmpOut } });

            var tmpPageA = File.ReadAllText(Path.Combine(tmpOut, "a.html"));
            var tmpPageB = File.ReadAllText(Path.Combine(tmpOut, "b.html"));
            Assert.StartsWith("HEAD|<div class=\"card\"", tmpPageA);
            Assert.StartsWith("HEAD|<p>plain</p>|FOOT|", tmpPageB);
            // The card in page a becomes a search entry: its Href joins the file name and the
            // anchor, and its Title has its quotes escaped as JSON. Page b has no card but still
            // carries the search data.
            Assert.Contains("\"Href\":\"a.html#load\",\"Title\":\"Load \\\"it\\\"", tmpPageB);
        }
    }
}
