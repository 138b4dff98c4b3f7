/*
 * A single ORDER BY entry: the property name, used as the column, and its direction.
 */
namespace DataAccess
{
  public class OrderClause
  {
    public string Name { get; set; }
    public SortingOrder Order { get; set; }
  }
}
