/*
 * Only stores the RuntimeData given to its constructor in a private field.
 */
namespace GothicQuestVerwaltung.Model.Runtime
{
    public class GothicExe
    {
        private RuntimeData _data;

        public GothicExe(RuntimeData inRuntime)
        {
            _data = inRuntime;
        }
    }
}
