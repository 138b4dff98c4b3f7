/*
 * Marks a property as a persisted column. DataObject.DataProperties collects these properties, and
 * MsSqlServer filters them by PrimaryKey to build its where clause.
 */
using System;

namespace DataAccess
{
    [AttributeUsage(AttributeTargets.Property)]
    public class DataField : Attribute
    {
        public int FieldLength {
            get;
            set;
        }
        public bool PrimaryKey {
            get;
            set;
        }
        public string ColumnName
        {
            get;
            set;
        }
    }
}
