using System.Diagnostics;

namespace GothicQuestVerwaltung.Model
{
    /// <summary>
    /// The debugger shows Text in place of the type name.
    /// </summary>
    [DebuggerDisplay("{Text}")]
    public class Message
    {
        /// <summary>
        /// Leaves Text null until it is set.
        /// </summary>
        public Message()
        {
        }

        public Message(string inText)
        {
            Text = inText;
        }

        public string Text { get; set; }
    }
}
