/*
 * Plain data holder with start, end and escape strings plus a SubAllowed flag.
 */
namespace GothicQuestVerwaltung.Helper
{
    internal class Checker
    {
        internal string Start;
        internal string End;
        internal string Escape;
        internal bool SubAllowed;
    }
}
