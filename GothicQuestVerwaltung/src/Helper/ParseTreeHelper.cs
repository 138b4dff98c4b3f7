/*
 * Search and query helpers over the Daedalus parse tree built with ANTLR. FindTreeElements and
 * FindTreeElement walk the tree depth-first, each parent before its children, driven by a searcher
 * delegate. The typed finders, the name lookup and the assignment lookup are all built on these
 * two walks. The instance tests decide whether an instance definition is a dialog, an NPC or an
 * item: the dialog test reads the instance's own assignments, and the others check its referenced
 * prototype against RuntimeData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Policy;
using Antlr4.Runtime;
using Antlr4.Runtime.Tree;
using CoRGEngine.Data;
using GothicQuestVerwaltung.Model;
using Attribute = System.Attribute;

namespace GothicQuestVerwaltung.Helper
{
    public static class ParseTreeHelper
    {
        /// <summary>
        /// The searcher never prunes, so every descendant of the requested type is returned in
        /// pre-order. This includes the start node and any matches nested inside other matches.
        /// </summary>
        private static List<T> GetAllOfType<T>(this IParseTree inTreeElement)
        {

            return FindTreeElements(inItem => inItem is T, inTreeElement).Cast<T>().ToList();
        }

        public static List<DaedalusParser.InstanceDefContext> TryGetInstances(this IParseTree inTreeElement)
        {
            return inTreeElement.GetAllOfType<DaedalusParser.InstanceDefContext>();
        }

        public static List<DaedalusParser.FunctionDefContext> TryGetFunctions(this IParseTree inTreeElement)
        {
            return inTreeElement.GetAllOfType<DaedalusParser.FunctionDefContext>();
        }

        public static List<DaedalusParser.PrototypeDefContext> TryGetPrototypes(this IParseTree inTreeElement)
        {
            return inTreeElement.GetAllOfType<DaedalusParser.PrototypeDefContext>();
        }
        /// <summary>
        /// Passes the text of the instance's reference node to Prototypes.SearchPrototype with the
        /// NPC human prototype; IsInstanceItem does the same with the item prototype.
        /// </summary>
        public static bool IsInstanceNPC(this DaedalusParser.InstanceDefContext inTreeElement, RuntimeData inDataContainer)
        {
            var tmpReference = inTreeElement.referenceNode();
            if (inDataContainer.Prototypes.SearchPrototype(tmpReference.GetText(), PrototypeData.NPCHuman))
                return true;
            return false;
        }
        public static bool IsInstanceItem(this DaedalusParser.InstanceDefContext inTreeElement, RuntimeData inDataContainer)
        {
            var tmpReference = inTreeElement.referenceNode();
            if (inDataContainer.Prototypes.SearchPrototype(tmpReference.GetText(), PrototypeData.Item))
                return true;
            return false;
        }
        public static bool IsInstanceDialog(this DaedalusParser.InstanceDefContext inTreeElement)
        {
            // Function definitions inside the instance are pruned, so their statements are
            // ignored; statements are collected and also searched for nested statements.
            var tmpStatements = FindTreeElements(inItem =>
            {
                switch (inItem)
                {
                    case DaedalusParser.FunctionDefContext _:
                        return null;
                    case DaedalusParser.StatementContext _:
                        return true;
                    default: return false;
                }
            }, inTreeElement).Cast<DaedalusParser.StatementContext>().ToList();
            // An instance counts as a dialog only when both nr and information are assigned a
            // non-empty value; the names must match exactly, including case.
            if (string.IsNullOrEmpty(tmpStatements.GetValueForContext("nr")))
                return false;
            if (string.IsNullOrEmpty(tmpStatements.GetValueForContext("information")))
                return false;
            return true;
        }

        public static bool IsDayRoutine(this DaedalusParser.FunctionDefContext inTreeElement)
        {
            var tmpStatements = FindTreeElements(inItem =>
            {
                if (inItem is DaedalusParser.StatementContext tmpStatement)
                    return true;
                return false;
                
            }, inTreeElement).Cast<DaedalusParser.StatementContext>().ToList();
            // The first name node of each statement must start with "TA_", case-sensitively. A
            // statement without a name yields "" and fails, while a function with no statements
            // passes, because All is true on an empty list.
            var tmpResult = tmpStatements.All(inItem => inItem.GetName().StartsWith("TA_"));
            if (tmpResult)
                return true;

            return false;
        }


        /// <summary>
        /// Returns the text of the first NameNodeContext in pre-order, the node itself included, or
        /// "" when there is none.
        /// </summary>
        public static string GetName(this IParseTree inTreeElement)
        {
            var tmpResult = FindTreeElement(
                inItem =>
                {
                    if (inItem is DaedalusParser.NameNodeContext tmpName)
                        return inItem;
                    return null;
                }, inTreeElement);


            return tmpResult?.GetText() ?? "";
        }

        /// <summary>
        /// Returns the value from the first statement in list order that contains a matching
        /// assignment, or null when none does.
        /// </summary>
        public static string GetValueForContext(this List<DaedalusParser.StatementContext> inTreeElement, string inVarName)
        {
            foreach (var tmpContext in inTreeElement)
            {
                var tmpResult = tmpContext.GetValueForContext(inVarName);
                if (tmpResult != null)
                {
                    return tmpResult;
                }
            }

            return null;
        }

        /// <summary>
        /// Searches the statement and its descendants for an assignment whose left-side text equals
        /// inVarName, and returns the text of its right-hand expression block, so "nr = 1;" with
        /// "nr" yields "1". The searcher returns a child node rather than the visited one, and
        /// FindTreeElement passes it straight back.
        /// </summary>
        public static string GetValueForContext(this DaedalusParser.StatementContext inTreeElement, string inVarName)
        {
            var tmpResult = FindTreeElement(inItem =>
                    {
                        if (!(inItem is DaedalusParser.StatementContext tmpStatement))
                            return null;
                        var tmpAssignement = tmpStatement.assignment();
                        if (tmpAssignement?.complexReferenceLeftSide()?.GetText() == inVarName)
                            return tmpAssignement.expressionBlock();
                        return null;
                    },
                    inTreeElement);
            return tmpResult?.GetText();
        }

        /// <summary>
        /// Lazily yields the instance's statements, skipping any inside nested function
        /// definitions, with the same pruning as IsInstanceDialog.
        /// </summary>
        public static IEnumerable<DaedalusParser.StatementContext> GetAllInstancePublicFields(this DaedalusParser.InstanceDefContext inTreeElement)
        {
            foreach (var tmpTree in FindTreeElements(
                inItem =>
                {
                    switch (inItem)
                    {
                        case DaedalusParser.FunctionDefContext _:
                            return null;
                        case DaedalusParser.StatementContext _:
                            return true;
                        default: return false;
                    }
                }, inTreeElement))
            {
                if (tmpTree is DaedalusParser.StatementContext tmpStatement)
                    yield return tmpStatement;
            }
        }
        /// <summary>
        /// Returns the first non-null searcher result in pre-order: the parent is tried before its
        /// children, and children are tried left to right. Returns null when nothing matches or
        /// inParent is null.
        /// </summary>
        public static IParseTree FindTreeElement(Func<IParseTree, IParseTree> inSearcher,
            IParseTree inParent)
        {
            if (inParent == null)
                return inParent;
            var tmpResult = inSearcher(inParent);

            if (tmpResult != null)
                return tmpResult;

            for (var tmpI = 0; tmpI < inParent.ChildCount; tmpI++)
            {
                var tmpTree = inParent.GetChild(tmpI);
                tmpResult = FindTreeElement(inSearcher, tmpTree);
                if (tmpResult != null)
                    return tmpResult;
            }
            return null;
        }
        /// <summary>
        /// The searcher has three results: true yields the node and descends into it, false skips
        /// the node but still descends, and null prunes the node and its whole subtree. Results are
        /// produced lazily, so the tree is walked only as far as the caller enumerates.
        /// </summary>
        public static IEnumerable<IParseTree> FindTreeElements(Func<IParseTree, bool?> inSearcher,
            IParseTree inParent)
        {
            if (inParent == null)
                yield break;
            var tmpResult = inSearcher(inParent);

            if (tmpResult != null)
            {
                if (tmpResult == true)
                    yield return inParent;

                for (var tmpI = 0; tmpI < inParent.ChildCount; tmpI++)
                {
                    var tmpTree = inParent.GetChild(tmpI);
                    var tmpSubResults = FindTreeElements(inSearcher, tmpTree);
                    if (tmpSubResults != null)
                        foreach (var tmpParseTree in tmpSubResults)
                            yield return tmpParseTree;
                }
            }
        }
    }
}
