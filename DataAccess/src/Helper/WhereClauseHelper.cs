/*
 * Walks an ExpressionWhereClause tree and reports each condition to an IWhereClauseResolver, with
 * the SQL resolver as the default. Group nodes are wrapped in SubClauseStart and SubClauseEnd, and
 * their children are separated by the node's connection. A leaf is reported in one of three ways:
 * a comparison with a value becomes AddResult, a comparison between two lambda parameters' members
 * becomes JoinConnection, and a Contains call becomes AddResult with a list or object of values.
 * Captured variables are evaluated when the clause is resolved, not when it is written.
 */
using DataAccess.MSSQL;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

namespace DataAccess
{
  public static class WhereClauseHelper
  {
    /// <summary>
    /// The resolver is handed down to every child before recursing, so the whole tree writes into
    /// the one resolver that the root owns.
    /// </summary>
    public static void RunWhereResolver(this ExpressionWhereClause inClause)
    {

      if(inClause.Resolver == null)
      {
        inClause.Resolver = new SqlWhereClauseResolver();
      }

      IWhereClauseResolver inResolver = inClause.Resolver;
      if (inClause.BaseExpression == null)
      {
        inResolver.SubClauseStart();
        bool tmpFirstItem = false;
        foreach (var item in inClause.SubClauseList)
        {
          // A connection goes before every child except the first. GetValueOrDefault gives the
          // enum's default value if the node never received a connection.
          if (tmpFirstItem)
            inResolver.ConnectionAdded(inClause.SubClause.GetValueOrDefault());
          tmpFirstItem = true;
          (item as ExpressionWhereClause).Resolver = inResolver;
          (item as ExpressionWhereClause).RunWhereResolver();
        }
        inResolver.SubClauseEnd();
        return;
      }
      // Bare boolean members become explicit comparisons, so x.Active turns into x.Active == true
      // and !x.Active into x.Active == false. The rewrite stays stored in the node.
      if (inClause.BaseExpression is MemberExpression)
        inClause.BaseExpression = Expression.Equal(inClause.BaseExpression, Expression.Constant(true));
      else if (inClause.BaseExpression.NodeType == ExpressionType.Not && (inClause.BaseExpression as UnaryExpression).Operand is MemberExpression)
        inClause.BaseExpression = Expression.Equal((inClause.BaseExpression as UnaryExpression).Operand, Expression.Constant(false));
      BinaryExpression tmp = inClause.BaseExpression as BinaryExpression;
      if (inClause.BaseExpression is MethodCallExpression)
      {
        ResolveMethodeCall(inClause.BaseExpression as MethodCallExpression, inResolver);
        return;
      }

        // This covers a conversion wrapped around the member, such as the one the compiler inserts
        // when an enum or nullable property is compared with a constant.
        if (tmp.Left is UnaryExpression &&  tmp.Right is ConstantExpression)
      {
        inClause.ResolveValueComparison(tmp.Left as UnaryExpression, tmp.Right as ConstantExpression, inResolver);
        return;
      }

      if (tmp.Right is UnaryExpression && tmp.Left is ConstantExpression)
      {
        inClause.ResolveValueComparison(tmp.Right as UnaryExpression, tmp.Left as ConstantExpression, inResolver);
        return;
      }

      // A side counts as a column only when it is a member access on one of the recorded lambda
      // parameters. A captured local therefore reads as a value and not as a column.
      bool tmpLeftIsBase = inClause.IsParamInInlist((tmp.Left as MemberExpression)?.Expression as ParameterExpression);
      bool tmpRightIsBase = inClause.IsParamInInlist((tmp.Right as MemberExpression)?.Expression as ParameterExpression);

      if (tmpLeftIsBase && tmpRightIsBase)
      {
        //if both param then its an join
          inClause.CreateResult(tmp.Left as MemberExpression, tmp.Right as MemberExpression, inResolver);
        return;
      }

      //first checks for right side is a constant
      if (tmpLeftIsBase)
      {
          object tmpValue = (tmp.Right as ConstantExpression)?.Value;
          if (tmp.Right is MemberExpression)
          { 
              tmpValue = GetValueForExpression(tmp.Right);
          }
          CreateResult(tmp.Left as MemberExpression, tmpValue, inClause.BaseExpression.NodeType, inResolver);
      }
      else if (tmpRightIsBase)
      {
          object tmpValue = (tmp.Left as ConstantExpression)?.Value;
          if (tmp.Left is MemberExpression)
          {
              tmpValue = GetValueForExpression(tmp.Left);
          }
          CreateResult(tmp.Right as MemberExpression, tmpValue, inClause.BaseExpression.NodeType, inResolver);
      }
    }

    /// <summary>
    /// Contains is the only method call that is supported. Any other method throws
    /// NotImplementedException.
    /// </summary>
    public static void ResolveMethodeCall(MethodCallExpression inItem, IWhereClauseResolver inResolver)
    {
      if (inItem.Method.Name == "Contains")
        ResolveContainsMethode(inItem, inResolver);
      else
        throw new NotImplementedException("Methode nicht Implementiert " + inItem.Method.Name);
    }

    /// <summary>
    /// The expression is wrapped in a conversion to object and compiled into a parameterless
    /// lambda, so any expression that does not refer to the lambda parameters can be evaluated.
    /// Enum results are returned as int.
    /// </summary>
    private static object GetValueForExpression(Expression inExpression)
    {
         var objectMember = Expression.Convert(inExpression, typeof(object));
         var getterLambda = Expression.Lambda<Func<object>>(objectMember);
         var getter = getterLambda.Compile();
         var result = getter();
            if(result is Enum)
            {
                return (int) result;
            }
         return result;
    }

    /// <summary>
    /// An instance call such as list.Contains(x.P) has the list as Object. The static form
    /// Enumerable.Contains(list, x.P) passes the list as its first argument. In both cases the key
    /// is the last argument, and a conversion around it is unwrapped to the member.
    /// </summary>
    private static void ResolveContainsMethode(MethodCallExpression inItem, IWhereClauseResolver inResolver)
    {
      Expression tmpLinked = inItem.Object ?? inItem.Arguments.First();
      Expression tmpKey = inItem.Arguments.LastOrDefault();
      
      List<object> tmpInValues = null;

      if (tmpKey is UnaryExpression)
      {
        tmpKey = (tmpKey as UnaryExpression).Operand as MemberExpression;
      }


      // An inline initializer such as new List<int> { 1, a } has each element evaluated
      // separately.
      if (tmpLinked.NodeType == ExpressionType.ListInit)
      {
        ListInitExpression list = (ListInitExpression)tmpLinked;
        tmpInValues = new List<object>();
        foreach (ElementInit item in list.Initializers)
        {
          tmpInValues.AddRange(item.Arguments.ToList().Select(inA => GetValueForExpression(inA)));
        }
      }
      else if (tmpLinked is MemberExpression)
      {
        tmpInValues = new List<object>();
        MemberExpression MemberExpression = (MemberExpression)tmpLinked;
        if (MemberExpression.Expression is ConstantExpression && MemberExpression.Member is FieldInfo)
        {
          object result = ((ConstantExpression)MemberExpression.Expression).Value;
          foreach (var item in ((FieldInfo)MemberExpression.Member).GetValue(result) as IList)
          {
            if (item is System.Enum)
            {
              tmpInValues.Add((int)item);
            }
            else
            {
              tmpInValues.Add(item);
            }
          }
        }
      }
      else if (tmpLinked is MemberInitExpression)
      {
        var tmpItem = (tmpLinked as MemberInitExpression).NewExpression.Constructor.Invoke(new object[] {});
        foreach (MemberBinding item in (tmpLinked as MemberInitExpression).Bindings)
        {
          object tmpValue;
          if ((item as MemberAssignment).Expression is ConstantExpression)
          {
            tmpValue = ((item as MemberAssignment).Expression as ConstantExpression).Value;
          }
          else
          {
            var tmpAssignment = (item as MemberAssignment).Expression as MemberExpression;
            var result = ((tmpAssignment.Expression as ConstantExpression)).Value;
            tmpValue = (tmpAssignment.Member as FieldInfo).GetValue(result);
          }
          tmpItem.GetType().GetProperty(item.Member.Name).SetValue(tmpItem, tmpValue);
        }
        inResolver.AddResult(((MemberExpression)tmpKey).Member, ExpressionType.Equal, tmpItem);
        return;
      }
      inResolver.AddResult(((MemberExpression)tmpKey).Member, ExpressionType.Equal, tmpInValues);
    }

    private static void ResolveValueComparison(this ExpressionWhereClause inClause, UnaryExpression inExpression, ConstantExpression inValue, IWhereClauseResolver inResolver)
    {
      CreateResult(inExpression.Operand as MemberExpression, inValue.Value, inClause.BaseExpression.NodeType, inResolver);
    }
    private static void CreateResult(this ExpressionWhereClause inClause, MemberExpression tmpMember, MemberExpression tmpMember2, IWhereClauseResolver inResolver)
    {
      inResolver.JoinConnection(tmpMember.Member, inClause.BaseExpression.NodeType, tmpMember2.Member);
    }

    /// <summary>
    /// Returns the first attribute of type T, including inherited ones, or null when there is none.
    /// </summary>
    public static T GetAttribute<T>(ICustomAttributeProvider provider) where T : Attribute
    {
      var tmpKeys = provider.GetCustomAttributes(typeof(T), true);

      if (tmpKeys.Length <= 0)
        return default(T);

      return tmpKeys[0] as T;
    }

    private static void CreateResult(MemberExpression tmpMember, object inValue, ExpressionType inType, IWhereClauseResolver inResolver)
    {
      inResolver.AddResult(tmpMember.Member, inType, inValue);
    }
  }
}
