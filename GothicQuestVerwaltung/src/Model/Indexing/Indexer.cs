/*
 * Maps integer indexes onto dictionary keys of the form basename[index], so each indexed slot
 * reads and writes one entry of a shared dictionary.
 */
using System.Collections.Generic;
using GothicQuestVerwaltung.Helper;

namespace GothicQuestVerwaltung.Model
{
	public class Indexer
	{
		Dictionary<string, object> _source;
		string _baseName;
		DefinitionEnum _type;
		public Indexer(Dictionary<string, object> source, string inBaseName, DefinitionEnum inType = DefinitionEnum.String)
		{
			_source = source;
			// The base name is lower-cased once, so base "Skill" with index 3 always addresses the
			// key "skill[3]".
			_baseName = inBaseName.ToLower();
			_type = inType;
		}

		public string this[int index]
		{
			// The getter yields null when the dictionary helper returns no entry.
			get => _source.GetOrCreateFromDictStruct<Definition>(getIndex(index))?.Data;
			set =>_source.SetData(getIndex(index),value,_type);
		}

		private string getIndex(int inIndex)
		{
			return $"{_baseName}[{inIndex}]";
		}
	}
}
