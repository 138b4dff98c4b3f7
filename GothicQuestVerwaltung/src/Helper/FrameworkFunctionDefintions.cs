/*
 * Provides handlers for two engine functions that the scripts call, and registers them by name in
 * the runtime data. Each handler receives the fields of self and the evaluated arguments. It
 * appends a record to a list kept in self under a '#' key, which readers later fetch by the same
 * key. The dictionary helpers create such entries or update them in place.
 */
using System.Collections.Generic;

using GothicQuestVerwaltung.Model;

namespace GothicQuestVerwaltung.Helper
{
    /// <summary>
    /// The functions of the game engine that the scripts call, and the keys under which they leave their results in the fields of self
    /// </summary>
    public static class FrameworkFunctionDefintions
    {
        public static string DailyRoutineFixString = "#DailyRoutine";

        public static string AIOutputString = "#AIOutput";

        /// <summary>
        /// TryAdd leaves a handler already registered under the same name (compared
        /// case-insensitively) in place, so calling this again changes nothing.
        /// </summary>
        public static void Inizialize(RuntimeData inData)
        {
            inData.CoreFunctions.TryAdd("AI_Output", AI_Output);
            inData.CoreFunctions.TryAdd("TA_Min", TA_Min);
        }

        /// <summary>
        /// A value of another type under the key is replaced by a new T.
        /// </summary>
        public static T GetOrCreateFromDict<T>(Dictionary<string, object> inDict, string inKey) where T : new()
        {
            var tmpResult = inDict.GetOrCreateFromDictStruct<T>(inKey);
            if (tmpResult == null)
            {
                tmpResult = new T();
                inDict[inKey] = tmpResult;
            }
            return tmpResult;
        }

        public static T GetOrCreateFromDictStruct<T>(this Dictionary<string, object> inDict, string inKey)
        {
            if (inDict.TryGetValue(inKey, out var tmpValue) && tmpValue is T tmpResult)
            {
                return tmpResult;
            }
            return default(T);
        }

        /// <summary>
        /// An existing definition keeps its type and only gets the new text; inType is used only
        /// when the key is new.
        /// </summary>
        public static void SetData(this Dictionary<string, object> inDict, string inKey, string inValue, DefinitionEnum inType)
        {
            var tmpDefinition = inDict.GetOrCreateFromDictStruct<Definition>(inKey);
            if (tmpDefinition == null)
            {
                inDict[inKey] = new Definition(inValue, inType);
            }
            else
            {
                tmpDefinition.Data = inValue;
            }
        }

        // AI_Output(speaker, listener, name)
        private static void AI_Output(Dictionary<string, object> inSelf, List<object> inArguments)
        {
            GetOrCreateFromDict<List<AIOutput>>(inSelf, AIOutputString).Add(
                new AIOutput(inArguments[0] as Dictionary<string, object>, inArguments[1] as Dictionary<string, object>, GetValue(inArguments[2])));
        }

        // TA_Min(npc, start_h, start_m, stop_h, stop_m, state, waypoint)
        private static void TA_Min(Dictionary<string, object> inSelf, List<object> inArguments)
        {
            // Arguments 1 to 4 are the start and stop times; a value that does not parse as a
            // number becomes 0, and the quotes around the waypoint are removed.
            GetOrCreateFromDict<List<DayRoutinePart>>(inSelf, DailyRoutineFixString).Add(new DayRoutinePart
            {
                TimeHourStart = GetNumber(inArguments[1]),
                TimeMinuteStart = GetNumber(inArguments[2]),
                TimeHourEnd = GetNumber(inArguments[3]),
                TimeMinuteEnd = GetNumber(inArguments[4]),
                FunctionName = GetValue(inArguments[5]),
                Location = GetValue(inArguments[6])?.Trim('"')
            });
        }

        // An argument is either the fields of a variable, with its value under "", or the literal text
        private static string GetValue(object inArgument)
        {
            // A variable without an own value under "" yields null, because TryGetValue then sets
            // the argument to null.
            if (inArgument is Dictionary<string, object> tmpVariable)
            {
                tmpVariable.TryGetValue("", out inArgument);
            }
            return inArgument?.ToString();
        }

        private static int GetNumber(object inArgument)
        {
            int.TryParse(GetValue(inArgument), out var tmpNumber);
            return tmpNumber;
        }
    }
}
