/*
 * Character record whose attributed fields go through DataAccess, plus the parsed script instance
 * it came from.
 */
using DataAccess;

namespace GothicQuestVerwaltung.Model
{
	[DataClass("GothicCharacter")]
	public class GothicCharacter
	{
		[DataField()]
		public string Name { get; set; }

		[DataField()]
		public string InstanceName { get; set; }

		[DataField()]
		public string FileName { get; set; }

		[DataField()]
		public string Guild { get; set; }

		[DataField()]
		public int Level { get; set; }

		[DataField()]
		public int HP { get; set; }

		[DataField()]
		public string CharacterId { get; set; }

		[DataField()]
		public string CharacterNumber { get; set; }

		/// <summary>
		/// Has no DataField attribute, unlike the other members; NPCOverview passes it to
		/// FunctionCaller.Create to build the detail list.
		/// </summary>
		public DaedalusParser.InstanceDefContext _instance;
	}
}
