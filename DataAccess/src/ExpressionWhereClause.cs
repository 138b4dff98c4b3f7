/*
 * Builds a tree from LINQ lambda conditions for a where clause. Each node holds either one leaf
 * expression in BaseExpression or a list of child clauses joined by a single connection in
 * SubClause. A binary && or || body is flattened into the current node while its operator matches
 * the node's connection, and a different operator opens a nested child through AddSubClause. The
 * lambda parameters are recorded on the root, so member accesses on them can later be told apart
 * from captured values. GetSql walks the tree with WhereClauseHelper.RunWhereResolver and returns
 * the text the resolver builds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Policy;
using System.Data.SqlClient;
using System.Data;

namespace DataAccess
{
  public class ExpressionWhereClause : IWhereClause
  {
    internal List<IWhereClause> SubClauseList
    {
      get;
      set;
    } = new List<IWhereClause>();

    private BinaryExpression Expression {
      get { return BaseExpression as BinaryExpression; }
      set { BaseExpression = value; }
    }

    internal Expression BaseExpression { get; set; }
    internal IWhereClauseResolver Resolver { get; set; }
    public IWhereClause Parent { get; internal set; }
    public SubClauseConnection? SubClause { get; private set; }
    public Comparison Comparision { get; set; }

    public ICollection<string> Data { get; set; }
    
    List<ParameterExpression> paramList
    {
      get;
      set;
    }

    /// <summary>
    /// Child nodes made by AddSubClause never get a list of their own, so the lookup climbs Parent
    /// links until it reaches the node that received the lambda parameters.
    /// </summary>
    public bool IsParamInInlist(ParameterExpression inExpression)
    {
      if (paramList == null)
        return Parent.IsParamInInlist(inExpression);
      return paramList.Contains(inExpression);
    }

    /// <summary>
    /// The first list is adopted as it is. Later parameters are appended only if missing, and
    /// because ParameterExpression is compared by reference, parameters from two separate lambdas
    /// are both kept even when they share a name.
    /// </summary>
    void AddToParamList(List<ParameterExpression> inNewParams)
    {
      if (paramList == null)
        paramList = inNewParams;
      else
      {
        foreach (var item in inNewParams)
        {
          if(!IsParamInInlist(item))
            paramList.Add(item);
        }
      }
    }

    #region QueryPart

    /// <summary>
    /// The two-parameter form lets a condition compare members of two lambda parameters, such as
    /// (a, b) =&gt; a.Id == b.Id, which the resolver turns into a join. A method call or bare
    /// member body becomes a leaf without checking the connection.
    /// </summary>
    public ExpressionWhereClause Where<T, TType, TType2>(Expression<Func<T, TType, TType2>> inItem, SubClauseConnection? inConection = null)
    {
      AddToParamList(inItem.Parameters.ToList());
      ExpressionWhereClause tmpWhere = this;
      if (inItem.Body is BinaryExpression)
      {
        if (ManageInConnection(inConection))
        {
          return (this.Parent as ExpressionWhereClause).Where(inItem);
        }
        tmpWhere = DoWhere(inItem.Body as BinaryExpression);
      }
      else if (inItem.Body is MethodCallExpression || inItem.Body is MemberExpression)
        tmpWhere = AddSubClause(inItem.Body);
      return tmpWhere;
    }

    /// <summary>
    /// Bodies of other node types add nothing and return this node.
    /// </summary>
    public ExpressionWhereClause Where<T, TType>(Expression<Func<T, TType>> inItem, SubClauseConnection? inConection = null)
    {
      AddToParamList(inItem.Parameters.ToList());
      ExpressionWhereClause tmpWhere = this;
      if (inItem.Body is BinaryExpression)
      {
        if (ManageInConnection(inConection))
        {
          return (this.Parent as ExpressionWhereClause).Where(inItem);
        }
        tmpWhere = DoWhere(inItem.Body as BinaryExpression);
      }
      else if (inItem.Body is MethodCallExpression || inItem.Body is MemberExpression)
        tmpWhere = AddSubClause(inItem.Body);
      else if (inItem.Body is UnaryExpression)
      {
        throw new NotSupportedException("! Operator nicht erlaubt. " +  inItem.Body.NodeType);
      }
      return tmpWhere;
    }

    /// <summary>
    /// This returns true when the caller asks for a connection that differs from the one this node
    /// already uses. Where then retries the condition on the parent. Example: the node uses AndAlso
    /// and the call passes OrElse, so the method returns true. When the node has no connection yet,
    /// the requested one is adopted.
    /// </summary>
    bool ManageInConnection(SubClauseConnection? inConnection)
    {
        if(inConnection.HasValue && SubClause != null)
        {
          if (inConnection != SubClause)
          {
            return true;
          }
        }
        if(SubClause == null && inConnection != null)
        {
          SubClause = inConnection;
        }
        return false;
    }

    /// <summary>
    /// Example: x.A == 1 &amp;&amp; (x.B == 2 || x.C == 3). The node takes AndAlso, and x.A == 1
    /// becomes its leaf. The || branch differs from AndAlso, so AddSubClause nests a child that
    /// takes OrElse and holds the two remaining comparisons. The method returns the last clause
    /// created.
    /// </summary>
    public ExpressionWhereClause DoWhere(BinaryExpression inItem)
    {
      switch (inItem.NodeType)
      {
        case ExpressionType.AndAlso:
        case ExpressionType.OrElse:
          if (SubClause == null)
            SubClause = (SubClauseConnection)inItem.NodeType;
          else if (SubClause != (SubClauseConnection)inItem.NodeType)
            return AddSubClause(inItem);
          ExpressionWhereClause tmpWhere = this;
          if (inItem.Left is BinaryExpression)
          {
            tmpWhere = DoWhere((inItem.Left as BinaryExpression));
          }
          else
            tmpWhere = AddSubClause(inItem.Left);
          if (inItem.Right is BinaryExpression)
          {
            tmpWhere = DoWhere((inItem.Right as BinaryExpression));
          }
          else
            tmpWhere = AddSubClause(inItem.Right);
          return tmpWhere;
        default:
          break;
      }
      return AddSubClause(inItem);
    }

    /// <summary>
    /// A node that holds one expression becomes a group the first time a second one arrives. The
    /// old expression moves into its own child, and BaseExpression is cleared, so the resolver
    /// treats the node as a group. Example: x.A == 1, then x.B == 2, gives a root with two leaf
    /// children.
    /// </summary>
    ExpressionWhereClause AddSubClause(Expression inItem)
    {
        if (SubClauseList.Count == 0)
        {
          if (BaseExpression == null)
          {
            BaseExpression = inItem;
            return this;
          }
          ExpressionWhereClause tmpList = new ExpressionWhereClause { Parent = this };
          if (BaseExpression is BinaryExpression)
          {
            tmpList.DoWhere(this.Expression);
          }
          else
          {
            tmpList.BaseExpression = BaseExpression;
          }
          SubClauseList.Add(tmpList);
          // This goes through the Expression property's setter, so it clears BaseExpression.
          Expression = null;
        }
        ExpressionWhereClause tmpNewList = new ExpressionWhereClause { Parent = this };
        if (inItem is BinaryExpression)
        {
          tmpNewList.DoWhere(inItem as BinaryExpression);
        }
        else
        {
          tmpNewList.BaseExpression = inItem;
        }
        SubClauseList.Add(tmpNewList);
        return tmpNewList;
    }

    #endregion

    #region "Getter"

    /// <summary>
    /// If no resolver is set yet, RunWhereResolver assigns the SQL one. It also rewrites boolean
    /// leaves in place, so the tree is changed by this call.
    /// </summary>
    public string GetSql()
    {
      this.RunWhereResolver();
      return Resolver.GetData().ToString();
    }

    #endregion
  }
}
