/*
 * Holds all that GetRowsForQuery needs for one SELECT: the table, the where clause tree and the
 * ordering entries.
 */
using System.Collections.Generic;

namespace DataAccess
{
  public class SelectQuery
  {
    public string TableName { get; set; }
    public ExpressionWhereClause WhereClause { get; set; }
    public List<OrderClause> OrderList { get; set; } = new List<OrderClause>();
  }
}
