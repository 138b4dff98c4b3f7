/*
 * Runs parsed Daedalus script code by building variable maps and handing statement blocks to
 * RunCodeBlock. Create runs an instance body and returns the fields it set. CallFunction binds a
 * function's declared parameters plus any extra names passed in, then runs its body.
 * FuncCallContextResolver turns a call expression into arguments and sends it to either a core
 * function or a script function, which runs through CallFunction again. Each variable maps a name
 * to an inner dictionary: the instance being filled sits under Self, and a plain value sits under
 * the empty-string key.
 */
using CoRGEngine.Data;
using GothicQuestVerwaltung.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using static DaedalusParser;

namespace GothicQuestVerwaltung.Helper
{
    public static partial class FunctionCaller
    {


        /// <summary>
        /// Key under which the current instance's field dictionary is stored in every variable map.
        /// Create, FuncCallContextResolver and the helper classes all use it to find that instance.
        /// </summary>
        public static string Self = "self";


        /// <summary>
        /// The type map is empty and no extra parameter names are given. The returned dictionary is
        /// the same object placed under Self, so whatever the block writes into self is what the
        /// caller receives.
        /// </summary>
        public static Dictionary<string, object> Create(this InstanceDefContext inFunction  , RuntimeData inRuntimeData)
        {
            Dictionary<string, object> tmpInstancePublicFields = new Dictionary<string, object>();
            Dictionary<string, Dictionary<string, object>> tmpPublicFunctionStack = new Dictionary<string, Dictionary<string, object>>();


            tmpPublicFunctionStack.Add(Self, tmpInstancePublicFields);
            RunCodeBlock(inFunction.statementBlock(), inRuntimeData, tmpPublicFunctionStack, new Dictionary<string, string>(), null  );
            return tmpInstancePublicFields;
        }



        public static object CallFunction(this FunctionDefContext inFunction , RuntimeData inRuntimeData, FunctionBaseData inAdditionalParams, FunctionParameterSettings inParams)
        {
            Dictionary<string, Dictionary<string, object>> tmpParameterList = new Dictionary<string, Dictionary<string, object>>();
            Dictionary<string, string> tmpTypes = new Dictionary<string, string>();
            //parameterlist auslesen
            ParameterListContext tmpParameterListContext = DaedalusParserHelper.ParameterList(inFunction);
            var i = 0;
            //parameterwerte zuweisen
            foreach (var item in tmpParameterListContext.parameterDecl())
            {
                string tmpName = item.nameNode().GetText();
                string tmpType = item.typeReference().GetText();

                // Values are looked up by name and also by position i, so the i-th argument fills
                // the i-th declared parameter. A name declared twice makes Add throw.
                tmpParameterList.Add(tmpName , inParams[tmpName,i]);
                tmpTypes.Add(tmpName, tmpType);
                i++;
            }

            // Extra names such as self, other or hero are forwarded from the caller only when they
            // are not declared parameters, so a declared parameter wins. They get no entry in the
            // type map.
            if (inAdditionalParams != null)
            {
                foreach (string addItem in inAdditionalParams.AdditionalFunctionParamsList)
                {
                    if (!tmpParameterList.ContainsKey(addItem))
                    {
                        tmpParameterList.Add(addItem, inParams[addItem]);
                    }
                }

            }

            var tmpStatementBlock = DaedalusParserHelper.StatementBlock(inFunction);




            return RunCodeBlock(tmpStatementBlock, inRuntimeData, tmpParameterList, tmpTypes , inAdditionalParams);
        }

        /// <summary>
        /// Treats the expression text as a variable name and returns that variable's value under
        /// the "" key. Any other text is returned unchanged, so a literal 5 comes back as the
        /// string "5".
        /// </summary>
        private static object GetActualValueForExpression(Dictionary<string, Dictionary<string, object>> inVarDictionary , ExpressionContext tmpExpr)
        {
            object tmpRetVal;

            string tmpVarName = tmpExpr.GetText();

            if (inVarDictionary.ContainsKey(tmpVarName))
            {
                tmpRetVal = inVarDictionary[tmpVarName][""];
            }
            else
            {
                tmpRetVal = tmpVarName;
            }


            return tmpRetVal;
        }

        /// <summary>
        /// inExpressionBlock must be a FuncCallValueContext, since the cast result is used
        /// directly.
        /// </summary>
        private static object FuncCallContextResolver(RuntimeData inRuntimeData , Dictionary<string, Dictionary<string, object>> tmpVarDictionary , Antlr4.Runtime.Tree.IParseTree inExpressionBlock, FunctionBaseData inFunctionBaseData)
        {
            FuncCallContext tmpBlock = (inExpressionBlock as FuncCallValueContext).funcCall();
            // Upper-cased so the CoreFunctions and Functions lookups below do not depend on the
            // script's spelling.
            string tmpFuncName = tmpBlock.nameNode().GetText()?.ToUpper();
            FunctionParameterSettings tmpParameterList = new FunctionParameterSettings();
            List<object> tmpOutParameters = new List<object>();
            var tmpExpressionBlock = (from inItem in tmpBlock.funcArgExpression()
                                     select inItem.expressionBlock());

            int i = -1;
            // Each argument is resolved in order: a known variable passes its inner dictionary;
            // otherwise an NPC name has its instance built fresh through Create; otherwise the
            // text is a literal. For a literal foo, the named list gets {"": "foo"} and the
            // positional list gets "foo".
            foreach (var tmpItem in tmpExpressionBlock)
            {
                i++;
                var tmpExpressionResult = tmpItem.GetText();

                if (tmpVarDictionary.TryGetValue(tmpExpressionResult, out var tmpVar))
                {
                    tmpParameterList.Add(tmpExpressionResult, tmpVar);
                    tmpOutParameters.Add(tmpVar);
                }
                else
                {
                    if (inRuntimeData.NPCs.TryGetValue(tmpExpressionResult?.ToUpper(), out var tmpNpc))
                    {
                        var tmpNpcFields = FunctionCaller.Create(tmpNpc._instance, inRuntimeData);
                        tmpParameterList.Add(tmpExpressionResult, tmpNpcFields);
                        tmpOutParameters.Add(tmpNpcFields);
                    }
                    else
                    {
                        tmpParameterList.Add(tmpExpressionResult, new Dictionary<string, object> { { "", tmpExpressionResult } } );
                        tmpOutParameters.Add(tmpExpressionResult);
                    }
                }
            }


            if (inRuntimeData.CoreFunctions.TryGetValue(tmpFuncName, out var tmpCoreFunctions))
            {
                // A core function gets self's dictionary and the positional arguments, and the
                // call yields null. The map must have a Self entry, or the indexer throws.
                tmpCoreFunctions(tmpVarDictionary[Self], tmpOutParameters);
                return null;
            }
            else if (inRuntimeData.Functions.TryGetValue(tmpFuncName, out var tmpFunction))
            {
                // Forwards the caller's extra variables, for example self, so the called function
                // works on the same instance dictionaries.
                if (inFunctionBaseData != null)
                {
                    foreach (string item in inFunctionBaseData.AdditionalFunctionParamsList)
                    {
                        if (tmpVarDictionary.ContainsKey(item))
                        {
                            tmpParameterList.Add(item, tmpVarDictionary[item]);
                        }
                    }
                }

                return tmpFunction.CallFunction(inRuntimeData, inFunctionBaseData, tmpParameterList);
            }
            else
            {
                // Names known to neither table are skipped silently and yield null.
                return null;
            }


        }


    }


}
