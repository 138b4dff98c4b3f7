/*
 * Builds the text of an SQL WHERE condition from the callbacks of a where-clause walk, writing
 * values inline as literals. ConnectionAdded holds a connector in JoinConnectionHandler and writes
 * it only before the next condition or opening parenthesis. Comparisons between two members become
 * SqlJoin objects sent through JoinDetected and add no text. GetData returns the text without the
 * WHERE keyword. Example: Age > 3, And, SubClauseStart, Name == "a", Or, Name == null,
 * SubClauseEnd gives Age>3 AND (Name='a' OR Name IS NULL).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using DataAccess;
using System.Data;
using System.Linq.Expressions;
using System.Globalization;

namespace DataAccess.MSSQL
{
    public class SqlWhereClauseResolver : IWhereClauseResolver
    {
        public delegate void JoinDetector(SqlJoin TableJoin);

        public event JoinDetector JoinDetected;

        StringBuilder Builder = new StringBuilder();
        List<IDataParameter> ParamList = new List<IDataParameter>();
        /// <summary>
        /// Pending connector: empty when none is pending, and null when the next connector must be
        /// dropped because it would link to a join.
        /// </summary>
        string JoinConnectionHandler = "";

        public void AddResult(MemberInfo inMember, ExpressionType inType, object inValue)
        {
            Builder.Append(JoinConnectionHandler);
            JoinConnectionHandler = "";
            #region Get Tablename
            var attribute = WhereClauseHelper.GetAttribute<DataField>(inMember);
            if(!string.IsNullOrEmpty(attribute?.ColumnName) )
            {
                Builder.Append(attribute.ColumnName);
            }
            else
            {
                Builder.Append(inMember.Name);
            }
            #endregion
            #region Getvalue
            // A List<object> value becomes an IN list for any operator, and an empty list gives in
            // ().
            if (inValue is List<object>)
            {
                Builder.Append(" in ");
                
                var inList = inValue as List<object>;
                if (inList.Count == 0)
                {
                    Builder.Append("()");
                    return;
                }
                // The first non-null item decides the quoting for the whole list. Strings and
                // Guids are quoted with single quotes doubled, so a and b'c give ('a','b''c').
                // Anything else is written in invariant culture.
                if (new List<Type>() { typeof(string), typeof(Guid) }.Contains(inList.FirstOrDefault(inItem => inItem != null)?.GetType()))
                {
                    Builder.Append($"('" + string.Join("','", inList.Select(inItem => inItem?.ToString().Replace("'", "''"))) + "')");
                }
                else
                {
                    Builder.Append($"(" + string.Join(",", inList.Select(inItem => Convert.ToString(inItem, CultureInfo.InvariantCulture))) + ")");
                }
                return;
            }
            switch (inType)
            {
                case ExpressionType.Equal:
                    // A null value turns = into IS NULL. The value step below then adds nothing,
                    // because Convert.ToString gives an empty string for null.
                    if (inValue == null)
                    {
                        Builder.Append(" IS NULL");
                        break;
                    }
                    Builder.Append("=");
                    break;
                case ExpressionType.NotEqual:
                    if (inValue == null)
                    {
                        Builder.Append(" IS NOT NULL");
                        break;
                    }
                    Builder.Append("<>");
                    break;
                case ExpressionType.GreaterThan:
                    Builder.Append(">");
                    break;
                case ExpressionType.GreaterThanOrEqual:
                    Builder.Append(">=");
                    break;
                case ExpressionType.LessThan:
                    Builder.Append("<");
                    break;
                case ExpressionType.LessThanOrEqual:
                    Builder.Append("<=");
                    break;
                default:
                    throw new NotSupportedException("Operator nicht unterstützt " + inType);
            }
            if (inValue is string || inValue is Guid)
            {
                Builder.Append("'" + inValue.ToString().Replace("'", "''") + "'");
                return;
            }
            if (inValue is DateTime)
            {
                // Dates are written with milliseconds in a fixed pattern that does not depend on
                // the current culture.
                Builder.Append("'" + ((DateTime)inValue).ToString("yyyy-MM-ddTHH:mm:ss.fff") + "'");
                return;
            }
            // Booleans become 1 or 0, and numbers use invariant culture, so 1.5 stays 1.5 in any
            // culture.
            Builder.Append(inValue is bool ? ((bool)inValue ? "1" : "0") : Convert.ToString(inValue, CultureInfo.InvariantCulture));
            #endregion
        }

        public void JoinConnection(MemberInfo inMember, ExpressionType inType, MemberInfo inMember2)
        {
            // A join adds no SQL, so one connector next to it is discarded. A pending connector is
            // cleared; otherwise the null marker makes ConnectionAdded swallow the next one.
            if (String.IsNullOrEmpty(JoinConnectionHandler))
                JoinConnectionHandler = null;
            else
                JoinConnectionHandler = "";

            if (inType != ExpressionType.Equal)
                throw new Exception("Not Supported Combination of Join");

            
            string TableName1 = "", ColumnName1 = "", TableName2 = "", ColumnName2 = "";

            #region Get Tablename
            ColumnName1 = inMember.Name;
            var attribute = WhereClauseHelper.GetAttribute<DataField>(inMember);
            if (!string.IsNullOrEmpty(attribute?.ColumnName))
            {
                ColumnName1 = attribute.ColumnName;
            }

            // Table names come from the DataClass attribute on the member's reflected type. Column
            // names follow the same DataField rule as AddResult.
            TableName1 = (inMember.ReflectedType.GetCustomAttribute(typeof(DataClass)) as DataClass).Name;
            #endregion Get Tablename

            #region Getvalue

            ColumnName2 = inMember2.Name;
            attribute = WhereClauseHelper.GetAttribute<DataField>(inMember2);
            if (!string.IsNullOrEmpty(attribute?.ColumnName))
            {
                ColumnName2 = attribute.ColumnName;
            }

            TableName2 = (inMember2.ReflectedType.GetCustomAttribute(typeof(DataClass)) as DataClass).Name;
            #endregion Getvalue
            
            
            SqlJoin tmpJoin = new SqlJoin()
            {
                TableName1 = TableName1,
                ColumnName1 = ColumnName1,
                TableName2 = TableName2,
                ColumnName2 = ColumnName2
            };
            // Without a subscriber the join is discarded.
            if (JoinDetected != null)
            {
                JoinDetected(tmpJoin);
            }
        }

        public void ConnectionAdded(SubClauseConnection inConnection)
        {
            // Consumes the drop marker set by JoinConnection.
            if (JoinConnectionHandler == null)
            {
                JoinConnectionHandler = "";
                return;
            }

            switch (inConnection)
            {
                case SubClauseConnection.And:
                    JoinConnectionHandler = " AND ";
                    break;
                case SubClauseConnection.Or:
                    JoinConnectionHandler = " OR ";
                    break;
            }
        }

        public object GetData()
        {
            return Builder.ToString();
        }

        public void SubClauseEnd()
        {
            Builder.Append(")");
        }

        public void SubClauseStart()
        {
            // A pending connector is written before the parenthesis, so a sub-clause is linked to
            // the preceding condition the same way a single condition would be.
            Builder.Append(JoinConnectionHandler);
            JoinConnectionHandler = "";
            Builder.Append("(");
        }
    }
}
