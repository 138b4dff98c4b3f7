/*
 * Checks that items are read from item scripts, also when declared through a prototype, and that a
 * changed item keeps its values in clones and in the text it renders.
 */
using System.Collections.Generic;
using System.Linq;
using GothicQuestVerwaltung.Helper;
using GothicQuestVerwaltung.Model;
using Xunit;

namespace Tests
{
    public class ItemTests
    {
        [Fact]
        public void LoadItems_ReadsItemsAlsoThroughPrototypes()
        {
            // The script mixes a prototype, an instance of it, an upper-case instance of C_ITEM
            // and an NPC instance; only the two item instances may be loaded.
            var tmpData = TestScripts.Load(new Dictionary<string, string>
            {
                ["Scripts/Content/Items/Items.d"] = @"
prototype ItemPrototype (C_Item) { mainflag = ITEM_KAT_FOOD; };
instance ItFo_Apple (ItemPrototype) { name = ""Apfel""; value = 8; };
INSTANCE ItMw_Sword (C_ITEM) { name = ""Schwert""; value = 120; flags = ITEM_SWD | ITEM_MISSION; };
instance Wolf (C_NPC) { name = ""Wolf""; };
"
            });

            // The progress callback is not needed here.
            LoadGothicDataHelper.LoadItems(tmpData, (inMax, inCurrent) => { });

            Assert.Equal(new[] { "ItFo_Apple Apfel 8", "ItMw_Sword Schwert 120" },
                tmpData.Items.Values.Select(inItem => $"{inItem.Id} {inItem.Name} {inItem.Value}").OrderBy(inItem => inItem));
        }

        [Fact]
        public void ChangedItem_KeepsValuesInCloneAndInstanceText()
        {
            var tmpItem = new GothicItem(new Dictionary<string, object>
            {
                ["id"] = new Definition("ItFo_Apple", DefinitionEnum.Id),
                ["name"] = new Definition("\"Apfel\"", DefinitionEnum.String),
                ["value"] = new Definition("8", DefinitionEnum.Int)
            });

            tmpItem.Name = "Roter Apfel";
            tmpItem.Value = "10";
            tmpItem.Visual = "ItFo_Apple.3ds";
            var tmpClone = tmpItem.Clone();
            // Changing the original after cloning must leave the clone unchanged.
            tmpItem.Name = "Alter Apfel";

            Assert.Equal(new[] { "Roter Apfel", "10", "ItFo_Apple.3ds" }, new[] { tmpClone.Name, tmpClone.Value, tmpClone.Visual });
            // Text fields are written with quotes, while numbers and the id are written without.
            // Line breaks are turned into "|" so the check does not depend on the platform's line
            // ending.
            Assert.Equal("INSTANCE ItFo_Apple(C_ITEM)|{|    id = ItFo_Apple|    name = \"Roter Apfel\"|    value = 10|    visual = \"ItFo_Apple.3ds\"|}|",
                tmpClone.ToString().Replace("\r", "").Replace("\n", "|"));
        }
    }
}
