/*
 * A read-only display wrapper that exposes a GothicCharacter's name, id and level, and converts
 * implicitly back to the wrapped character.
 */
using GothicQuestVerwaltung.Model;

namespace GothicQuestVerwaltung.View
{
	public class GothicCharacterView
	{
		public GothicCharacterView(GothicCharacter inCharacter)
		{
			Character = inCharacter;
		}

		public GothicCharacter Character
		{
			get;
		}
		public string Name
		{
			get => Character.Name;
		}
		public string CharacterId
		{
			get => Character.CharacterId;
		}
		public int Level
		{
			get => Character.Level;
		}

		public static implicit operator GothicCharacter(GothicCharacterView inView) => inView.Character;
	}
}
