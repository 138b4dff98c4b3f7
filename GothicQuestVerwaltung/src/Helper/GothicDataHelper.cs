/*
 * Turns parsed Daedalus definitions into the app's model objects. Characters and items are built
 * by running the instance body through FunctionCaller.Create and reading the resulting fields.
 * Dialogs are built from field text read straight from the parse tree, with nothing run.
 * ReturnAIOutputStrings runs each AI_Output statement of a function on its own and yields what it
 * records. LoadDaedalusFile splits a text file into chunks and parses each chunk into its own tree
 * as the caller enumerates.
 */
using Antlr4.Runtime;
using CoRGEngine.Data;
using GothicQuestVerwaltung.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static DaedalusParser;

namespace GothicQuestVerwaltung.Helper
{
    public static class GothicDataHelper
    {
        public static Encoding Encoding = Encoding.GetEncoding("Latin1");




        /// <summary>
        /// Missing fields give null, except Level and CharacterNumber, which default to 0 and "0".
        /// The quotes around the name are trimmed, so "Diego" in quotes becomes Diego. int.Parse
        /// throws if level holds non-numeric text.
        /// </summary>
        public static GothicCharacter GetGothicChar(this InstanceDefContext tmpInstance , string inPath, RuntimeData inData)
        {
            var tmpInstancePublicFields = FunctionCaller.Create(tmpInstance, inData);
            GothicCharacter tmpRet = new GothicCharacter();
            tmpRet.CharacterId = ParseTreeHelper.GetName(tmpInstance);
            tmpRet.Name = tryGet(tmpInstancePublicFields, "name")?.ToString().Trim(new char[] { '"' });
            tmpRet.InstanceName = tryGet(tmpInstancePublicFields, "npctype")?.ToString();
            tmpRet.Guild = tryGet(tmpInstancePublicFields, "guild")?.ToString();
            tmpRet.Level = int.Parse( tryGet(tmpInstancePublicFields, "level")?.ToString()?? "0" ) ;
            tmpRet.CharacterNumber = tryGet(tmpInstancePublicFields, "id")?.ToString() ?? "0";
            tmpRet.FileName = System.IO.Path.GetFileName(inPath);

            return tmpRet;
        }

        /// <summary>
        /// Returns null for a missing key instead of throwing.
        /// </summary>
        private static object tryGet(this Dictionary<string, object> tmpInstancePublicFields, string inKey )
        {
            tmpInstancePublicFields.TryGetValue(inKey, out var tmpValue);
            return tmpValue;
        }

        /// <summary>
        /// Nothing is run here, so every value is the field's source text. Permanent is set only
        /// when that text parses as a bool, case-insensitively: "TRUE" works, "1" leaves the
        /// default. The dialog gets exactly one requirement and one answer.
        /// </summary>
        public static Quest GetDialog(this InstanceDefContext tmpInstance )
        {

            var tmpList = tmpInstance.GetAllInstancePublicFields().ToList();
            Quest tmpRet = new Quest();

            tmpRet.CharacterId = ParseTreeHelper.GetValueForContext(tmpList, "npc");
            tmpRet.Id = ParseTreeHelper.GetName(tmpInstance);


            if (bool.TryParse(ParseTreeHelper.GetValueForContext(tmpList, "permanent"), out var tmpIsPermanent ))
            {
                tmpRet.IsPermanent = tmpIsPermanent;
            }

            tmpRet.Dialog = new CoRGEngine.Data.Dialog();
            tmpRet.Dialog.ParentId = tmpRet.Id;
            tmpRet.Dialog.Title = ParseTreeHelper.GetValueForContext(tmpList, "description");

            //Requirements
            tmpRet.Requirements = new List<Requirement>();
            tmpRet.Requirements.Add(new Requirement() { QuestId = tmpRet.Id, Name = ParseTreeHelper.GetValueForContext(tmpList, "condition") });


            //Answers
            tmpRet.Answers = new List<Answer>();
            tmpRet.Answers.Add(new Answer() { QuestId = tmpRet.Id, TextId = ParseTreeHelper.GetValueForContext(tmpList, "information")  });



            return tmpRet;
        }



        public static GothicItem GetItem(this InstanceDefContext tmpInstance , RuntimeData inRuntimeData )
        {
            var tmpInstancePublicFields = FunctionCaller.Create(tmpInstance, inRuntimeData );
            // Add throws if the instance body already set a field named id.
            tmpInstancePublicFields.Add("id", new Definition( ParseTreeHelper.GetName(tmpInstance ) , DefinitionEnum.Id) );
           
            return new GothicItem(tmpInstancePublicFields);
        }



        /// <summary>
        /// Runs lazily and yields one list per AI_Output statement found anywhere in the function;
        /// the name match ignores case. The same self and dummy dictionaries are reused for every
        /// statement.
        /// </summary>
        public static IEnumerable<List< AIOutput> > ReturnAIOutputStrings( FunctionDefContext tmpFunction , RuntimeData inRuntimeData)
        {

            
            Dictionary<string, object> tmpFunctionVariables = new Dictionary<string, object>();

            Dictionary<string, object> tmpDummyVariable = new Dictionary<string, object>();


            tmpFunctionVariables.Add(PrototypeData.NPCHuman, "");

            

            var tmpAIOutputList = from inItem in ParseTreeHelper.FindTreeElements(
                                        (inItem => inItem is StatementContext && (inItem as StatementContext).GetName().ToLower() == "ai_output")
                                      , tmpFunction ) 
                                  select inItem;


            foreach (var tmpItem in tmpAIOutputList)
            {
                // A function node built by hand, holding a block with only this statement, so only
                // that statement runs.
                FunctionDefContext tmpNewFunction = new FunctionDefContext(null, 0);
                StatementBlockContext tmpTargetString = new StatementBlockContext(null, 0);
                tmpTargetString.children = new List<Antlr4.Runtime.Tree.IParseTree>() { tmpItem };
                tmpNewFunction.children = new List<Antlr4.Runtime.Tree.IParseTree>() { tmpTargetString };
                // Clears the previous statement's output so each yielded list comes only from this
                // run.
                tmpFunctionVariables.Remove(FrameworkFunctionDefintions.AIOutputString);
                tmpDummyVariable.Remove(FrameworkFunctionDefintions.AIOutputString);

                // other and hero share one dummy dictionary. Naming them in FunctionBaseData
                // forwards them, with self, to nested calls.
                tmpNewFunction.CallFunction(inRuntimeData, new FunctionBaseData( FunctionCaller.Self, "other" , "hero" ) , new FunctionParameterSettings() {{ "other", tmpDummyVariable } , { "hero", tmpDummyVariable }, { FunctionCaller.Self, tmpFunctionVariables } } );

                var tmpAIOutputStringList = FrameworkFunctionDefintions.GetOrCreateFromDict<List<AIOutput>>(tmpFunctionVariables, FrameworkFunctionDefintions.AIOutputString);
                yield return tmpAIOutputStringList;

            }
        }



        /// <summary>
        /// The file is read only when enumeration starts. Each chunk gets its own lexer, parser and
        /// DaedalusFileContext.
        /// </summary>
        public static IEnumerable<DaedalusFileContext> LoadDaedalusFile ( string inPath )
        {

            var tmpFile = FileHelper.LoadTextFile(inPath);
            foreach (var tmpCode in FileSplitHelper.FileDataSplitter(tmpFile))
            {
                yield return new DaedalusParser(new CommonTokenStream( new DaedalusLexer(new AntlrInputStream(tmpCode)))).daedalusFile();
            }


        }




    }
}
