/*
 * Loads one Daedalus file through GothicDataHelper and copies what each resulting parse tree
 * defines into the shared RuntimeData given to the constructor. For every tree, Run registers
 * functions under their name with the file name, then constants with their value text and
 * lowercased type, then global variable names, then the prototypes and the tree's instance list
 * keyed by the file path.
 */
using static DaedalusParser;
using GothicQuestVerwaltung.Helper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GothicQuestVerwaltung.Model
{
    public class LoadDaedalusFile
    {
        private RuntimeData _data;
        private string _path;

        public Action<object, EventArgs> TaskFinishedEvent { get; set; }

        public LoadDaedalusFile(RuntimeData inDataContainer, string inFilePath)
        {
            _data = inDataContainer;
            _path = inFilePath;
        }

        public void Run()
        {
            foreach (var tree in GothicDataHelper.LoadDaedalusFile(_path))
            {
                // Get functions
                foreach (var function in ParseTreeHelper.TryGetFunctions(tree))
                {
                    _data.AddFunction(ParseTreeHelper.GetName(function), function, System.IO.Path.GetFileName(_path));
                }

                // Get list of instances
                var instances = ParseTreeHelper.TryGetInstances(tree);

                // Get constants
                foreach (var constDef in tree.constDef())
                {
                    // A constant has either a single value definition, whose first expression text
                    // is stored, or array definitions.
                    if (constDef.constValueDef().Length > 0)
                    {
                        // TryAdd keeps the first constant seen under a name, so a later duplicate
                        // from another tree or file is ignored.
                        _data.Constants.TryAdd(ParseTreeHelper.GetName(constDef), constDef.constValueDef()[0].constValueAssignment().expressionBlock().expression().GetText());
                    }
                    else if (constDef.constArrayDef().Length > 0)
                    {
                        // Each array element's text is bracketed and joined with commas, so
                        // elements a, b and c are stored as "[a],[b],[c]".
                        _data.Constants.TryAdd(ParseTreeHelper.GetName(constDef), "[" + string.Join("],[", constDef.constArrayDef().SelectMany(inItem => inItem.constArrayAssignment().expressionBlock().Select(inE => inE.expression().GetText()))) + "]");
                    }

                    // The lowercased type is recorded even when neither branch above stored a
                    // value.
                    _data.GlobalTypeDict.TryAdd(ParseTreeHelper.GetName(constDef), constDef.typeReference().GetText().ToLower());
                }

                // Get global variables
                foreach (var varDef in tree.varDecl())
                {
                    // Global variables are recorded by name only, with an empty value.
                    _data.GlobalVariables.TryAdd(ParseTreeHelper.GetName(varDef), "");
                }

                // Get prototype definitions
                lock (_data)
                {
                    // These two additions run inside a lock on _data, so they are serialised with
                    // any other code that locks the same container.
                    _data.Prototypes.AddRange(ParseTreeHelper.TryGetPrototypes(tree));
                    _data.InstanceDefinitionList.Add(_path, instances);
                }
            }
        }
    }
}
