/*
 * Marks a class with the table name that TypeHelper.TableName and DataObject.TableName read when
 * building SQL statements.
 */
using System;

namespace DataAccess
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DataClass : Attribute
    {
        public DataClass(string inName)
        {
            this.Name = inName;
        }

        public string Name {
            get;
            set;
        }
    }
}
