/*
 * Wraps one script value together with its kind, and ToString writes it back in script form:
 * String data in double quotes, operators with a space on each side, and all other kinds exactly
 * as stored.
 */
using GothicQuestVerwaltung.Interface;

namespace GothicQuestVerwaltung.Model
{
	public class Definition : ICloneable<Definition>, IGenericClonable
	{
		/// <summary>
		/// String data loses all leading and trailing double quotes, so "\"Sword\"" is stored as
		/// Sword; null data stays null.
		/// </summary>
		public Definition(string inData, DefinitionEnum inType)
		{
			this.Data = inData;
			this.Type = inType;

			if (this.Type == DefinitionEnum.String)
			{
				this.Data = this.Data?.Trim('"');
			}
		}

		public string Data { get; set; }

		public DefinitionEnum Type { get; set; }

		/// <summary>
		/// Goes through the constructor, so String data that was later set with surrounding quotes
		/// has them stripped in the copy.
		/// </summary>
		public Definition Clone()
		{
			return new Definition(this.Data, this.Type);
		}

		public override string ToString()
		{
			switch (this.Type)
			{
				case DefinitionEnum.String:
					return "\"" + this.Data + "\"";

				case DefinitionEnum.Operator:
					return $" {this.Data} ";
			}
			return this.Data;
		}
	}
}
