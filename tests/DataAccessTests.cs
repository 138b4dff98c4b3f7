using System;
using System.IO;
using System.Linq;
using DataAccess;
using DataAccess.Engine;
using GothicQuestVerwaltung.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    [DataClass("TestItem")]
    public class TestItem : DataObject
    {
        [DataField(PrimaryKey = true)]
        public string Id { get; set; } = Guid.NewGuid().ToString();
        [DataField]
        public string Name { get; set; }
        [DataField]
        public int Number { get; set; }
    }

    public class DataAccessTests
    {
        public static string UseXmlDatabase()
        {
            var tmpPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "gqv-tests", Guid.NewGuid().ToString())).FullName;
            StaticEngineAccess.Get().Engine = new XmlFileStorage { DirectoryPath = Path.Combine(tmpPath, "DB") };
            return tmpPath;
        }

        [Fact]
        public void XmlFileStorage_SavesLoadsWithWhereAndOrderAndDeletes()
        {
            UseXmlDatabase();
            new TestItem { Name = "a", Number = 1 }.Save();
            new TestItem { Name = "b", Number = 2 }.Save();
            var tmpDeleted = new TestItem { Name = "b", Number = 3 };
            tmpDeleted.Save();

            var tmpCollection = new DataCollection<TestItem>();
            tmpCollection.Where(inItem => inItem.Name == "b");
            tmpCollection.AddOrderBy(inItem => inItem.Number, SortingOrder.Descending);
            Assert.Equal(new[] { 3, 2 }, tmpCollection.Select(inItem => inItem.Number));

            tmpDeleted.Delete();
            Assert.Equal(new[] { "a", "b" }, new DataCollection<TestItem>().Select(inItem => inItem.Name).OrderBy(inItem => inItem));
        }

        [Fact]
        public void SQLLiteDbEngine_SavesLoadsWithWhereUpdatesAndDeletes()
        {
            StaticEngineAccess.Get().Engine = new SQLLiteDbEngine(Path.Combine(UseXmlDatabase(), "test"));
            new TestItem { Name = "a", Number = 1 }.Save();
            var tmpNew = new TestItem { Name = "b", Number = 2 };
            tmpNew.Save();
            tmpNew.Number = 4;
            tmpNew.Save();

            var tmpCollection = new DataCollection<TestItem>();
            tmpCollection.Where(inItem => inItem.Name == "b" || inItem.Number == 1);
            Assert.Equal(2, tmpCollection.Count);
            var tmpItem = tmpCollection.Single(inItem => inItem.Name == "b");
            Assert.Equal(4, tmpItem.Number);
            tmpItem.Number = 5;
            tmpItem.Save();
            tmpCollection.Single(inItem => inItem.Name == "a").Delete();

            var tmpLoaded = Assert.Single(new DataCollection<TestItem>());
            Assert.Equal(new object[] { tmpItem.Id, "b", 5 }, new object[] { tmpLoaded.Id, tmpLoaded.Name, tmpLoaded.Number });
        }

        [Fact]
        public void SqlWhereClauseResolver_QuotesStringsAndKeepsConnections()
        {
            string tmpValue = "o'b";
            var tmpString = new ExpressionWhereClause();
            tmpString.Where<TestItem, bool>(inItem => inItem.Name == tmpValue);
            Assert.Equal("Name='o''b'", tmpString.GetSql());

            var tmpNumber = new ExpressionWhereClause();
            tmpNumber.Where<TestItem, bool>(inItem => inItem.Number != 5);
            Assert.Equal("Number<>5", tmpNumber.GetSql());

            var tmpMixed = new ExpressionWhereClause();
            tmpMixed.Where<TestItem, bool>(inItem => inItem.Name == "a" && (inItem.Number == 1 || inItem.Number == 2));
            Assert.Equal("(Name='a' AND (Number=1 OR Number=2))", tmpMixed.GetSql());
        }
    }
}
