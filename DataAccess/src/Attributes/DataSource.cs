/*
 * An attribute for classes that stores one source string, given through the constructor or set
 * later through the Source property.
 */
using System;

namespace DataAccess
{
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class DataSource : System.Attribute
    {
        public DataSource(string inSource)
        {
            Source = inSource;
        }
        public string Source
        {
            get;
            set;
        }
    }
}
