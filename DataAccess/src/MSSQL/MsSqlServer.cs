/*
 * Runs the data access operations against SQL Server through ADO.NET. Reads go through
 * GetRowsForQuery, which turns a SelectQuery into SELECT * text with an optional inner join, WHERE
 * and ORDER BY, then copies each row into objects by property name. Save inserts or updates based
 * on IsNewObject, and Delete removes by primary key. Both use parameters named @p0, @p1 and so on,
 * and require exactly one affected row. Each operation opens and closes its own connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Text;

namespace DataAccess.MSSQL
{
    public class MsSqlServer : IDataAccessType
    {
      public string SQLConnection = "Data Source=(local);Initial Catalog=ExampleDatabase;User Id=example_user;Password=<password>;";

    /// <summary>
    /// The query must return exactly one row. Zero or several rows throw before any property is
    /// set.
    /// </summary>
    public void Load(DataObject inObject, SelectQuery inQuery)
    {
      DataRowCollection tmpRows = GetRowsForQuery(inQuery);
      if (tmpRows.Count != 1)
        throw new Exception("No valid result returned. Count: " + tmpRows.Count);
      ApplyRowToObject(tmpRows[0], inObject);
    }

    /// <summary>
    /// The type needs a public parameterless constructor. Otherwise GetConstructor returns null and
    /// the first row fails.
    /// </summary>
    public List<DataObject> LoadList(Type inObjectType, SelectQuery inQuery)
    {
      List<DataObject> outList = new List<DataObject>();
      var tmpInfo = inObjectType.GetConstructor(new Type[] { });
      foreach (DataRow tmpDataRow in GetRowsForQuery(inQuery))
      {
        var tmpItem = (DataObject) tmpInfo.Invoke(new object[0]);
        ApplyRowToObject(tmpDataRow, tmpItem);
        outList.Add(tmpItem);
      }
      return outList;
    }

    public void Save(DataObject inObject)
    {
      StringBuilder tmpQuery = new StringBuilder();
      List<SqlParameter> tmpParameters = new List<SqlParameter>();
      if (inObject.IsNewObject)
      {
        tmpQuery.Append("insert into " + inObject.TableName + " (");
        bool tmpStarted = false;
        foreach (var item in inObject.DataProperties)
        {
          if (tmpStarted)
            tmpQuery.Append(",");
          tmpQuery.Append(item.Name);
          tmpStarted = true;
        }

        tmpStarted = false;
        tmpQuery.Append(") values(");

        foreach (var item in inObject.DataProperties)
        {
          if (tmpStarted)
            tmpQuery.Append(",");
          tmpQuery.Append(AddParameter(tmpParameters, inObject.GetValue(item)));
          tmpStarted = true;
        }
        tmpQuery.Append(")");
      }
      else
      {
        tmpQuery.Append("update " + inObject.TableName + " SET ");
        bool tmpStarted = false;
        foreach (var item in inObject.DataProperties)
        {
          if (tmpStarted)
            tmpQuery.Append(",");
          tmpQuery.Append(item.Name + "=" + AddParameter(tmpParameters, inObject.GetValue(item)));
          tmpStarted = true;
        }
        AppendPrimaryKeyWhere(tmpQuery, tmpParameters, inObject);
      }
      ExecuteQuery(tmpQuery, tmpParameters);
      inObject.IsNewObject = false;
    }

    private void AppendPrimaryKeyWhere(StringBuilder tmpQuery, List<SqlParameter> tmpParameters, DataObject inObject)
    {
        tmpQuery.Append(" Where ");
        bool tmpStarted = false;
        foreach (var item in inObject.DataProperties.Where(inItem => inItem.GetDataField()?.PrimaryKey ?? false))
        {
          if (tmpStarted)
            tmpQuery.Append(" and ");
          tmpQuery.Append(item.Name + "=" + AddParameter(tmpParameters, inObject.GetValue(item)));
          tmpStarted = true;
        }
    }

    /// <summary>
    /// The statement has already run when a count other than one raises the exception. An update or
    /// delete matching no rows or several rows therefore reports an error.
    /// </summary>
    private void ExecuteQuery(StringBuilder tmpQuery, List<SqlParameter> tmpParameters)
    {
      using (SqlConnection tmpConnect = new SqlConnection(SQLConnection))
      {
        tmpConnect.Open();
        var tmpComm = new SqlCommand(tmpQuery.ToString(), tmpConnect);
        tmpComm.Parameters.AddRange(tmpParameters.ToArray());
        if (tmpComm.ExecuteNonQuery() != 1)
        {
          throw new Exception("Generic Query Error");
        }
        tmpConnect.Close();
      }
    }

    /// <summary>
    /// The name is derived from the current list size, which keeps every name unique within one
    /// statement.
    /// </summary>
    private string AddParameter(List<SqlParameter> inParameters, object inValue)
    {
      string tmpName = "@p" + inParameters.Count;
      inParameters.Add(new SqlParameter(tmpName, GetSqlValue(inValue)));
      return tmpName;
    }

    /// <summary>
    /// Null is sent as DBNull, and enum values are sent as their int value.
    /// </summary>
    private object GetSqlValue(object inObject)
    {
      if (inObject == null)
        return DBNull.Value;
      Type tmpType = inObject.GetType();
      if (tmpType == typeof(Nullable))
        tmpType = tmpType.BaseType;
      if (tmpType.BaseType == typeof (Enum))
        return (int) inObject;
      return inObject;
    }

    /// <summary>
    /// A column named after each data property must exist in the row. DBNull leaves the property
    /// unchanged, and other values are assigned without conversion, so the column type must match
    /// the property type.
    /// </summary>
    void ApplyRowToObject(DataRow inRow, DataObject inObject)
    {
      foreach (var item in inObject.DataProperties)
      {
        if (inRow[item.Name] != System.DBNull.Value)
          item.SetValue(inObject, inRow[item.Name]);
      }
    }

    /// <summary>
    /// inQuery.WhereClause must be set. The handler is attached before GetSql because the resolver
    /// reports joins while it walks the tree. Only the first join is added, and it is placed before
    /// the WHERE text.
    /// </summary>
    DataRowCollection GetRowsForQuery(SelectQuery inQuery)
    {
      SqlConnection tmpConnect = new SqlConnection(SQLConnection);
      inQuery.WhereClause.Resolver = new SqlWhereClauseResolver();
      List<SqlJoin> tmpJoinList = new List<SqlJoin>();
      (inQuery.WhereClause.Resolver as SqlWhereClauseResolver).JoinDetected += delegate (SqlJoin inJoin)
      {
        tmpJoinList.Add(inJoin);
      };
      StringBuilder tmpQuery = new StringBuilder();
      tmpQuery.Append("SELECT * from " + inQuery.TableName + " ");
      string customWhere = (inQuery.WhereClause).GetSql();
      if(tmpJoinList.Count >  0)
      {
        tmpQuery.Append(tmpJoinList.First().CreateInnerJoin(new List<string> { inQuery.TableName }));
      }
      if (!string.IsNullOrEmpty(customWhere))
        tmpQuery.Append("WHERE " + customWhere + " ");

      if (inQuery.OrderList.Count > 0)
      {
        tmpQuery.Append("Order by ");
        bool first = true;
        foreach (var item in inQuery.OrderList)
        {
          if (!first)
          {
            tmpQuery.Append(", ");
          }

          first = false; 
          tmpQuery.Append("[" + item.Name + "] " + (item.Order == SortingOrder.Descending ? "DESC " : ""));
        }
      }
      using (tmpConnect)
      {
        tmpConnect.Open();
        SqlCommand tmpComm = new SqlCommand(tmpQuery.ToString(), tmpConnect);
        DataTable tmpDatatable = new DataTable();
        tmpDatatable.Load(tmpComm.ExecuteReader());
        tmpConnect.Close();
        return tmpDatatable.Rows;
      }
    }

    /// <summary>
    /// Equals maps to "=", NotEquals to "&lt;&gt;", and every other value to an empty string.
    /// </summary>
    private string GetCompareOperator(Comparison inCompare)
    {
      switch (inCompare)
      {
        case Comparison.Equals: return "=";
        case Comparison.NotEquals: return "<>";
        default: return "";
      }
    }

    /// <summary>
    /// Like an update, the delete must match exactly one row by primary key, or ExecuteQuery
    /// throws.
    /// </summary>
    public void Delete(DataObject inObject)
    {
      StringBuilder tmpQuery = new StringBuilder("delete from " + inObject.TableName);
      List<SqlParameter> tmpParameters = new List<SqlParameter>();
      AppendPrimaryKeyWhere(tmpQuery, tmpParameters, inObject);
      ExecuteQuery(tmpQuery, tmpParameters);
    }

    public IWhereClauseResolver GetNewResolver()
    {
      return new SqlWhereClauseResolver();
    }
  }
}
