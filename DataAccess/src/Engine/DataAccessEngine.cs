/*
 * Declares Load, which takes an object and a query and does nothing.
 */
using DataAccess.MSSQL;

namespace DataAccess.Engine
{
    public class DataAccessEngine
    {
        public void Load(object inObject, SelectQuery inQuery)
        {
        }
    }
}
