/*
 * Holds a list of extra function parameters, empty by default or filled from the constructor
 * arguments.
 */
using System.Collections.Generic;
using System.Linq;

namespace GothicQuestVerwaltung.Model
{
	public class FunctionBaseData
	{
		public List<string> AdditionalFunctionParamsList { get; } = new List<string>();

		public FunctionBaseData()
		{

		}

		/// <summary>
		/// The params values are copied into a new list in the order given.
		/// </summary>
		public FunctionBaseData(params string[] inData)
		{
			this.AdditionalFunctionParamsList = inData.ToList();
		}
	}
}
