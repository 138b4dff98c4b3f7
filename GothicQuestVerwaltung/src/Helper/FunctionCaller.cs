/*
 * Runs the statements of a parsed script block against a dictionary of variables, where each
 * variable is a dictionary of its fields. Statements run in order until a return. Assignments
 * write a definition into a variable's field and declarations create variables. Bare function
 * calls are passed to the call resolver with the same runtime data and variables.
 */
using System.Collections.Generic;

using GothicQuestVerwaltung.Model;

using static DaedalusParser;

namespace GothicQuestVerwaltung.Helper
{
    public static partial class FunctionCaller
    {
        private static object RunCodeBlock(StatementBlockContext inBlock, RuntimeData inRuntimeData, Dictionary<string, Dictionary<string, object>> inVarDictionary, Dictionary<string, string> inTypes, FunctionBaseData inFunctionBaseData)
        {
            foreach (var tmpStatement in inBlock.statement())
            {
                var tmpReturn = tmpStatement.returnStatement();
                if (tmpReturn != null)
                {
                    // A bare return gives null; otherwise the expression is evaluated, and no
                    // further statement runs in either case.
                    return tmpReturn.expressionBlock() == null ? null : GetActualValueForExpression(inVarDictionary, tmpReturn.expressionBlock().expression());
                }

                var tmpAssignment = tmpStatement.assignment();
                if (tmpAssignment != null)
                {
                    Assign(inVarDictionary, tmpAssignment.complexReferenceLeftSide().GetText(), tmpAssignment.expressionBlock().expression());
                }
                else if (tmpStatement.varDecl() != null)
                {
                    foreach (var tmpName in tmpStatement.varDecl().varDeclName())
                    {
                        // Declaring a name again replaces the variable with a fresh one whose own
                        // value is empty text.
                        inVarDictionary[tmpName.nameNode().GetText()] = new Dictionary<string, object> { { "", "" } };
                    }
                }
                else if ((tmpStatement.expression() as ValExpressionContext)?.value() is FuncCallValueContext tmpCall)
                {
                    FuncCallContextResolver(inRuntimeData, inVarDictionary, tmpCall, inFunctionBaseData);
                }
            }
            return null;
        }

        // "name" and "text[0]" are fields of self, "x.y" is field y of variable x, a variable's own value stands under ""
        private static void Assign(Dictionary<string, Dictionary<string, object>> inVarDictionary, string inLeftSide, ExpressionContext inExpression)
        {
            var tmpValue = GetActualValueForExpression(inVarDictionary, inExpression);
            // A definition is cloned so the target does not share it with its source; any other
            // value is stored as its text, typed by the kind of literal.
            var tmpDefinition = (tmpValue as Definition)?.Clone() ?? new Definition(tmpValue?.ToString(), GetDefinitionType(inExpression));

            string tmpVariable = Self;
            // Examples: "npc.Name" writes field "name" of variable "npc". "Name" writes field
            // "name" of self, unless a variable of that name exists, in which case that variable's
            // own value under "" is set.
            string tmpField = inLeftSide.ToLower();
            int tmpDot = inLeftSide.IndexOf('.');
            if (tmpDot > 0)
            {
                tmpVariable = inLeftSide.Substring(0, tmpDot);
                tmpField = tmpField.Substring(tmpDot + 1);
            }
            else if (inVarDictionary.ContainsKey(inLeftSide))
            {
                tmpVariable = inLeftSide;
                tmpField = "";
            }

            // An assignment to a variable that is not in the dictionary has no effect.
            if (inVarDictionary.TryGetValue(tmpVariable, out var tmpFields))
            {
                tmpFields[tmpField] = tmpDefinition;
            }
        }

        private static DefinitionEnum GetDefinitionType(ExpressionContext inExpression)
        {
            switch ((inExpression as ValExpressionContext)?.value())
            {
                case StringLiteralValueContext _:
                    return DefinitionEnum.String;
                case IntegerLiteralValueContext _:
                    return DefinitionEnum.Int;
                case FloatLiteralValueContext _:
                    return DefinitionEnum.Float;
                default:
                    // Names, calls and operators all count as constants.
                    return DefinitionEnum.Const;
            }
        }
    }
}
