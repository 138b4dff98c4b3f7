/*
 * Finds a character's daily routines by first building its instance fields with
 * FunctionCaller.Create, then running routine functions with that same dictionary bound as self. A
 * routine that runs leaves a List<DayRoutinePart> under DailyRoutineFixString in the dictionary,
 * and that list is copied into a FullDayRoutine. GetMainDayRoutine runs only the function named by
 * the daily_routine field. GetAllDayRoutine runs every day-routine function whose name ends in "_"
 * plus the character number.
 */
using GothicQuestVerwaltung.Model;
using System;
using System.Collections.Generic;
using static DaedalusParser;

namespace GothicQuestVerwaltung.Helper
{
    public static class GothicCharacterHelper
    {

        /// <summary>
        /// Returns an empty FullDayRoutine in three cases: the daily_routine field is missing, no
        /// function has that name, or the run left no routine list.
        /// </summary>
        public static FullDayRoutine GetMainDayRoutine( this GothicCharacter inChar ,  RuntimeData inData)
        {
            var tmpList = FunctionCaller.Create(inChar._instance, inData);

            if (tmpList.TryGetValue("daily_routine", out var tmpFunctionName))
            {
                if ( inData.Functions.TryGetValue(tmpFunctionName?.ToString()?.ToLower(), out var tmpFunc) )
                {
                    tmpFunc.CallFunction(inData, new FunctionBaseData(FunctionCaller.Self) , new FunctionParameterSettings() { { FunctionCaller.Self , tmpList } } );
                    if ( tmpList.ContainsKey(FrameworkFunctionDefintions.DailyRoutineFixString ))
                    {
                        var tmpRet = new FullDayRoutine() { FunctionName = tmpFunctionName?.ToString() };
                        // The stored value must be a List<DayRoutinePart>; any other type turns
                        // into null and AddRange throws.
                        tmpRet.Routine.AddRange( tmpList[FrameworkFunctionDefintions.DailyRoutineFixString] as List<DayRoutinePart>);
                        return tmpRet;
                    }

                }
            }

            return new FullDayRoutine();

        }


        public static List< FullDayRoutine> GetAllDayRoutine(this GothicCharacter inChar, RuntimeData inData)
        {
            var tmpList = FunctionCaller.Create(inChar._instance, inData);

            // For CharacterNumber "1234" the suffix is "_1234". Other functions with that suffix
            // are filtered out by IsDayRoutine.
            var tmpFunctionNameEndsWith = "_" + inChar.CharacterNumber;
            List<FullDayRoutine> tmpRetList = new List<FullDayRoutine>();

            foreach (var tmpKey in inData.Functions.Keys  )
            {
                if ( tmpKey.EndsWith(tmpFunctionNameEndsWith))
                {
                    if ( inData.Functions.TryGetValue(tmpKey, out var tmpFunc  ))
                    {
                        if (tmpFunc.IsDayRoutine())
                        {
                            tmpFunc.CallFunction(inData, new FunctionBaseData(FunctionCaller.Self), new FunctionParameterSettings() { { FunctionCaller.Self, tmpList } });
                            if (tmpList.ContainsKey(FrameworkFunctionDefintions.DailyRoutineFixString))
                            {
                                var tmpRet = new FullDayRoutine() { FunctionName = tmpKey };
                                tmpRet.Routine.AddRange(tmpList[FrameworkFunctionDefintions.DailyRoutineFixString] as List<DayRoutinePart>);
                                tmpRetList.Add(tmpRet);
                                // Removed so a later routine that writes nothing is not given this
                                // routine's list.
                                tmpList.Remove(FrameworkFunctionDefintions.DailyRoutineFixString);
                            }
                        }
                    }
                }
            }
            return tmpRetList;
        }


    }

}
