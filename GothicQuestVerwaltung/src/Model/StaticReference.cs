/*
 * Wraps a name that ToString prints as is, with no quotes added as there would be for a String
 * Definition.
 */
namespace GothicQuestVerwaltung.Model
{
	public class StaticReference
    {
		public StaticReference(string inName)
		{
			this.Name = inName;
		}

		public string Name { get; }

		public override string ToString()
		{
			return Name;
		}
	}
}
