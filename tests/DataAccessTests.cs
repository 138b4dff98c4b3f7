/*
 * Tests the data layer against both storage engines: saving, reading with filters and sort order,
 * updating and deleting. It also covers turning filter expressions into SQL and setting a property
 * by name. The storage engine is one global setting, so parallel test runs are switched off and
 * each test installs a fresh store.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataAccess;
using DataAccess.Engine;
using GothicQuestVerwaltung.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A record with one field of each kind the tests cover: text key, text, int, nullable int,
    /// DateTime and bool.
    /// </summary>
    [DataClass("TestItem")]
    public class TestItem : DataObject
    {
        [DataField(PrimaryKey = true)]
        public string Id { get; set; } = Guid.NewGuid().ToString();
        [DataField]
        public string Name { get; set; }
        [DataField]
        public int Number { get; set; }
        [DataField]
        public int? Rank { get; set; }
        [DataField]
        public DateTime Changed { get; set; }
        [DataField]
        public bool Done { get; set; }
    }

    public class DataAccessTests
    {
        /// <summary>
        /// Creates a new folder under the temp path, points the global engine at an XML store in
        /// its DB subfolder, and returns the folder so a test can place other files next to it.
        /// </summary>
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
            var tmpDeleted = new TestItem { Name = "b", Number = 10, Changed = new DateTime(2026, 12, 11, 10, 30, 0) };
            tmpDeleted.Save();

            var tmpCollection = new DataCollection<TestItem>();
            tmpCollection.Where(inItem => inItem.Name == "b");
            tmpCollection.AddOrderBy(inItem => inItem.Number, SortingOrder.Descending);
            // Two of the three items are named "b"; they are read back by Number, descending: 10,
            // then 2.
            Assert.Equal(new[] { 10, 2 }, tmpCollection.Select(inItem => inItem.Number));
            // The DateTime of the first item read back equals the saved one.
            Assert.Equal(tmpDeleted.Changed, tmpCollection.First().Changed);
            var tmpGreater = new DataCollection<TestItem>();
            tmpGreater.Where(inItem => inItem.Number > 1 && !inItem.Done);
            // Numbers 2 and 10 are greater than 1, and neither item is done.
            Assert.Equal(2, tmpGreater.Count);
            var tmpEither = new DataCollection<TestItem>();
            tmpEither.Where(inItem => inItem.Name == "a" || (inItem.Number == 10 && inItem.Name == "b"));
            Assert.Equal(new[] { 1, 10 }, tmpEither.Select(inItem => inItem.Number).OrderBy(inItem => inItem));

            tmpDeleted.Delete();
            // Only the deleted item disappears; the other "b" stays.
            Assert.Equal(new[] { "a", "b" }, new DataCollection<TestItem>().Select(inItem => inItem.Name).OrderBy(inItem => inItem));
        }

        [Fact]
        public void SQLiteDbEngine_SavesLoadsWithWhereUpdatesAndDeletes()
        {
            // The SQLite file goes into the fresh folder, and the XML engine set by UseXmlDatabase
            // is replaced at once.
            StaticEngineAccess.Get().Engine = new SQLiteDbEngine(Path.Combine(UseXmlDatabase(), "test"));
            new TestItem { Name = "a", Number = 1 }.Save();
            var tmpNew = new TestItem { Name = "b", Number = 2 };
            tmpNew.Save();
            tmpNew.Number = 4;
            // Saving the same item twice updates its record instead of adding one; the single
            // record left at the end depends on this.
            tmpNew.Save();

            var tmpCollection = new DataCollection<TestItem>();
            tmpCollection.Where(inItem => inItem.Name == "b" || inItem.Number == 1);
            tmpCollection.AddOrderBy(inItem => inItem.Number, SortingOrder.Descending);
            Assert.Equal(new[] { 4, 1 }, tmpCollection.Select(inItem => inItem.Number));
            var tmpItem = tmpCollection.Single(inItem => inItem.Name == "b");
            Assert.Equal(4, tmpItem.Number);
            string[] tmpNames = { null, "b" };
            var tmpContains = new DataCollection<TestItem>();
            // A null in the list matches no record here, so only the item named "b" is found.
            tmpContains.Where(inItem => tmpNames.Contains(inItem.Name));
            Assert.Equal(tmpItem.Id, Assert.Single(tmpContains).Id);
            tmpItem.Number = 5;
            tmpItem.Save();
            tmpCollection.Single(inItem => inItem.Name == "a").Delete();

            var tmpLoaded = Assert.Single(new DataCollection<TestItem>());
            // Both the update to 5 and the delete of "a" reached the store.
            Assert.Equal(new object[] { tmpItem.Id, "b", 5 }, new object[] { tmpLoaded.Id, tmpLoaded.Name, tmpLoaded.Number });
        }

        [Fact]
        public void SqlWhereClauseResolver_QuotesStringsAndKeepsConnections()
        {
            string tmpValue = "o'b";
            var tmpString = new ExpressionWhereClause();
            tmpString.Where<TestItem, bool>(inItem => inItem.Name == tmpValue);
            // Single quotes inside text are doubled.
            Assert.Equal("Name='o''b'", tmpString.GetSql());

            var tmpNumber = new ExpressionWhereClause();
            tmpNumber.Where<TestItem, bool>(inItem => inItem.Number != 5);
            // Inequality becomes <>, and numbers are written unquoted.
            Assert.Equal("Number<>5", tmpNumber.GetSql());

            var tmpMixed = new ExpressionWhereClause();
            tmpMixed.Where<TestItem, bool>(inItem => inItem.Name == "a" && (inItem.Number == 1 || inItem.Number == 2));
            // Each && or || group is wrapped in parentheses with AND or OR.
            Assert.Equal("(Name='a' AND (Number=1 OR Number=2))", tmpMixed.GetSql());

            var tmpDate = new DateTime(2026, 12, 11);
            var tmpCompared = new ExpressionWhereClause();
            tmpCompared.Where<TestItem, bool>(inItem => inItem.Number > 1 && inItem.Changed == tmpDate && inItem.Done && !inItem.Done);
            // A DateTime becomes quoted ISO-style text with milliseconds; a bool member becomes =1
            // and its negation =0.
            Assert.Equal("(Number>1 AND Changed='2026-12-11T00:00:00.000' AND Done=1 AND Done=0)", tmpCompared.GetSql());

            string[] tmpNames = { "a", "b" };
            var tmpContains = new ExpressionWhereClause();
            tmpContains.Where<TestItem, bool>(inItem => tmpNames.Contains(inItem.Name) && new List<int> { 1, 2 }.Contains(inItem.Number));
            // Contains on an array or a list becomes an in list, with quotes around text values.
            Assert.Equal("(Name in ('a','b') AND Number in (1,2))", tmpContains.GetSql());
        }

        [Fact]
        public void TypeHelper_SetsNullIntoNullableInt()
        {
            var tmpItem = new TestItem { Rank = 3 };
            TypeHelper.SetValue(tmpItem, "Rank", null);
            Assert.Null(tmpItem.Rank);
        }
    }
}
