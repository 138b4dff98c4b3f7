/*
 * Stores named parameter dictionaries and remembers the order they were added, so a caller can
 * look one up by name, by position, or by name with position as a fallback. Add returns the
 * instance for chaining, and implementing IEnumerable together with Add allows
 * collection-initializer syntax.
 */
using System.Collections;
using System.Collections.Generic;

namespace GothicQuestVerwaltung.Model
{
	public class FunctionParameterSettings : IEnumerable
	{
		Dictionary<string, Dictionary<string, object>> _namedParamList = new Dictionary<string, Dictionary<string, object>>();
		Dictionary<string, string> _typeDict = new Dictionary<string, string>();
		List<string> _paramOrderedList = new List<string>();
		/// <summary>
		/// A repeated name is appended to the order list again but keeps its first data and type;
		/// the type is recorded only when it is non-empty.
		/// </summary>
		public FunctionParameterSettings Add(string inName, Dictionary<string, object> inData, string inType = null)
		{
			this._paramOrderedList.Add(inName);
			if (!this._namedParamList.ContainsKey(inName))
			{
				this._namedParamList.Add(inName, inData);
				if (!string.IsNullOrEmpty(inType))
				{
					this._typeDict.Add(inName, inType);
				}
			}
			return this;
		}
		/// <summary>
		/// Positions count every Add call, repeated names included.
		/// </summary>
		public Dictionary<string, object> this[int inIndex]
		{
			get => this._namedParamList[this._paramOrderedList[inIndex]];
		}

		public Dictionary<string, object> this[string inParamName]
		{
			get => this._namedParamList[inParamName];
		}

		/// <summary>
		/// The name wins when known; otherwise the index is used, so an unknown name with index 0
		/// returns the first added entry.
		/// </summary>
		public Dictionary<string, object> this[string inParamName, int inIndex]
		{
			get
			{
				if (this._namedParamList.ContainsKey(inParamName))
				{
					return this[inParamName];
				}

				return this[inIndex];
			}
		}

		/// <summary>
		/// Enumerates name and data pairs from the dictionary rather than the order list, so a
		/// repeated name appears only once.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this._namedParamList.GetEnumerator();
		}
	}
}
