/*
 * Validation contract that yields messages checked against loaded data and exposes a display text.
 */
using System.Collections.Generic;
using GothicQuestVerwaltung.Model;

namespace GothicQuestVerwaltung.Interface
{
    public interface IValidateData
    {
        IEnumerable<Message> Validate(RuntimeData inRuntimeData);
        string Text { get; }
    }
}
