using static DaedalusParser;

namespace GothicQuestVerwaltung.Helper
{
    public static class DaedalusParserHelper
    {
        /// <summary>
        /// The parameters of a function; none where the function has no parameter list
        /// </summary>
        public static ParameterListContext ParameterList(FunctionDefContext inFunction)
        {
            // An empty context replaces null, so callers can walk the parameters without a null
            // check.
            return inFunction.parameterList() ?? new ParameterListContext(null, 0);
        }

        public static StatementBlockContext StatementBlock(FunctionDefContext inFunction)
        {
            return inFunction.statementBlock();
        }
    }
}
