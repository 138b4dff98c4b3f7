/*
 * An attribute that carries a display description and a sort order. Both values are set in the
 * constructor and are read-only afterwards.
 */
using System;

namespace GothicQuestVerwaltung.Model
{
    public class UIDescription : Attribute
    {
        public UIDescription(string inDescription, int inSortOrder)
        {
            Description = inDescription;
            SortOrder = inSortOrder;
        }

        public string Description { get; }

        public int SortOrder { get; }
    }
}
