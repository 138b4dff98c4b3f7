/*
 * Declares the where-clause contracts and the enums they use: comparison kinds, the AND/OR
 * connection between conditions and the sort direction.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace DataAccess
{
    public interface IWhereClause
    {
        string GetSql();

        bool IsParamInInlist(ParameterExpression inExpression);
    }

    public interface IWhereClauseResolver
    {
        void ConnectionAdded(SubClauseConnection inConnection);

        void JoinConnection(MemberInfo inMember, ExpressionType inType, MemberInfo inMember2);

        void SubClauseStart();

        void SubClauseEnd();

        void AddResult(MemberInfo inMember, ExpressionType inType, object inValue);

        object GetData();
    }

    public enum Comparison
    {
        Equals = 1,
        NotEquals = 2,
        GreaterThan = 3,
        GreaterOrEquals = 4,
        LessThan = 5,
        LessOrEquals = 6,
        In = 7,
        NotIn = 8
    }

    /// <summary>
    /// Each member has the value of the matching ExpressionType, so a connection and an
    /// AndAlso/OrElse node type convert into each other by a cast.
    /// </summary>
    public enum SubClauseConnection
    {
        And = ExpressionType.AndAlso,
        Or = ExpressionType.OrElse
    }

    public enum SortingOrder
    {
        Ascending,
        Descending
    }
}
