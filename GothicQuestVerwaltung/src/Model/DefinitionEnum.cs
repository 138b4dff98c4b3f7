/*
 * Kinds of definition value, numbered from 1, so the default zero matches no member.
 */
using System;
using Antlr4.Runtime;
using CoRGEngine.Data;
namespace GothicQuestVerwaltung.Model

{
    public enum DefinitionEnum
    {
        String = 1,
        Int = 2,
        Float = 3,
        Var = 4,
        Operator = 5,
        Const = 6,
        Id = 7
    }
}
