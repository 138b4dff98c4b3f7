/*
 * Stores an item's fields as a lowercase-keyed dictionary of Definition values and renders them as
 * an INSTANCE block. Each string property reads and writes one key through getData and setData,
 * which tag new entries as String, Const or Int, so Definition.ToString later quotes only the
 * string fields. The dictionary constructor lowercases keys and clones every IGenericClonable
 * value, and Clone reuses that constructor, so a clone gets its own Definition objects instead of
 * sharing them.
 */
using System.Collections.Generic;
using System.Text;

using GothicQuestVerwaltung.Helper;
using GothicQuestVerwaltung.Interface;

namespace GothicQuestVerwaltung.Model
{
	public class GothicItem : ICloneable<GothicItem>, IGenericClonable
	{
		/// <summary>
		/// Keys are kept lowercase; both the constructor and the accessors lowercase before use, so
		/// lookups ignore the casing of the source data.
		/// </summary>
		private Dictionary<string, object> Data { get; set; } = new Dictionary<string, object>();

		public List<string> OnState { get; set; } = new List<string>();
		public List<string> Text { get; set; } = new List<string>();

		public GothicItem()
		{

		}

		/// <summary>
		/// Two keys that differ only by case become the same key, and Dictionary.Add throws on the
		/// second. Clone is found by name through reflection and invoked with no arguments.
		/// </summary>
		public GothicItem(Dictionary<string, object> inData)
		{
			foreach (KeyValuePair<string, object> inItem in inData)
			{
				if (inItem.Value is IGenericClonable)
				{
					this.Data.Add(inItem.Key.ToLower(), inItem.Value.GetType().GetMethod("Clone").Invoke(inItem.Value, new object[] { }));
				}
				else
				{
					this.Data.Add(inItem.Key.ToLower(), inItem.Value);
				}
			}
		}

		public string Id
		{
			get => this.getData("id")?.ToString();
			set => this.setData("id", value, DefinitionEnum.String);
		}

		public string Name
		{
			get => this.getData("name")?.ToString();
			set => this.setData("name", value, DefinitionEnum.String);
		}

		public string Mainflag
		{
			get => this.getData("mainflag")?.ToString();
			set => this.setData("mainflag", value, DefinitionEnum.Const);
		}

		public string Flags
		{
			get => this.getData("flags")?.ToString();
			set => this.setData("flags", value, DefinitionEnum.Const);
		}

		public string Value
		{
			get => this.getData("value");
			set => this.setData("value", value, DefinitionEnum.Int);
		}

		public string Description
		{
			get => this.getData("description")?.ToString();
			set => this.setData("description", value, DefinitionEnum.String);
		}

		public string Visual
		{
			get => this.getData("visual")?.ToString();
			set => this.setData("visual", value, DefinitionEnum.String);
		}

		public string Material
		{
			get => this.getData("material")?.ToString();
			set => this.setData("material", value, DefinitionEnum.String);
		}

		public string Inv_rotx
		{
			get => this.getData("inv_rotx")?.ToString();
			set => this.setData("inv_rotx", value, DefinitionEnum.Int);
		}

		public string Inv_roty
		{
			get => this.getData("inv_roty")?.ToString();
			set => this.setData("inv_roty", value, DefinitionEnum.Int);
		}

		public string Inv_rotz
		{
			get => this.getData("inv_rotz")?.ToString();
			set => this.setData("inv_rotz", value, DefinitionEnum.Int);
		}

		/// <summary>
		/// The setter passes "scemeName", but setData lowercases it to the same "scemename" key the
		/// getter reads.
		/// </summary>
		public string ScemeName
		{
			get => this.getData("scemename")?.ToString();
			set => this.setData("scemeName", value, DefinitionEnum.String);
		}

		public string Wear
		{
			get => this.getData("wear")?.ToString();
			set => this.setData("wear", value, DefinitionEnum.String);
		}

		public string Effect
		{
			get => this.getData("effect")?.ToString();
			set => this.setData("effect", value, DefinitionEnum.String);
		}

		/// <summary>
		/// Returns the Data text of the Definition under the lowercased key, or null when the
		/// lookup yields no Definition.
		/// </summary>
		private string getData(string inKey)
		{
			return this.Data.GetOrCreateFromDictStruct<Definition>(inKey.ToLower())?.Data;
		}

		/// <summary>
		/// An entry is created only when none exists and the value is non-empty: null or an empty
		/// string on a missing field stores nothing, while on an existing field it overwrites Data
		/// and keeps the entry's kind. For example, Value = "50" on a fresh item adds an Int
		/// Definition holding "50".
		/// </summary>
		private void setData(string inKey, string inValue, DefinitionEnum inType = DefinitionEnum.String)
		{
			Definition tmpDef = this.Data.GetOrCreateFromDictStruct<Definition>(inKey.ToLower());

			if (tmpDef == null && !string.IsNullOrEmpty(inValue))
			{
				tmpDef = new Definition("", inType);
				this.Data.Add(inKey.ToLower(), tmpDef);
			}

			if (tmpDef != null)
			{
				tmpDef.Data = inValue;
			}
		}

		/// <summary>
		/// Passes the private dictionary to the copying constructor, which clones each Definition,
		/// so changing a field on the clone leaves the original unchanged.
		/// </summary>
		public GothicItem Clone()
		{
			return new GothicItem(this.Data);
		}

		/// <summary>
		/// Writes a header with Id and the upper-cased item prototype, then one "key = value" line
		/// per stored entry in the dictionary's enumeration order. Each value prints through its
		/// own ToString, so a String Definition holding Sword prints as "Sword" in quotes, while an
		/// Int prints bare.
		/// </summary>
		public string ToString()
		{
			StringBuilder tmpBuilder = new StringBuilder();

			tmpBuilder.AppendLine($"INSTANCE {this.Id}({PrototypeData.Item.ToUpper()})");
			tmpBuilder.AppendLine("{");
			foreach (KeyValuePair<string, object> inData in this.Data)
			{
				tmpBuilder.AppendLine($"    {inData.Key} = {inData.Value.ToString()}");
			}
			tmpBuilder.AppendLine("}");

			return tmpBuilder.ToString();
		}
	}
}
