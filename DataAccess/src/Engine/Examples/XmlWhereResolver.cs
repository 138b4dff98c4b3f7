/*
 * Turns the callbacks of a where-clause walk into a tree of NodeWhere conditions, then filters a
 * list of XML record nodes against it. AddResult, ConnectionAdded and the
 * SubClauseStart/SubClauseEnd pair all act on the current node: tmpWhereNode inside a sub-clause,
 * otherwise the root Where. NodeList must be set before GetData, which keeps each record whose
 * child elements satisfy the root. Joins between members throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml;

namespace DataAccess.Engine.Examples
{
    public class XmlWhereResolver : IWhereClauseResolver
    {
        #region Fields
        /// <summary>
        /// Root of the condition tree; GetData evaluates it against every record.
        /// </summary>
        NodeWhere Where = new NodeWhere();
        /// <summary>
        /// Current sub-clause node. It is null until the first SubClauseStart, and SubClauseEnd
        /// walks it back up through Parent.
        /// </summary>
        NodeWhere tmpWhereNode;
        public List<XmlNode> NodeList { get; set; }
        #endregion Fields
        #region Resolving
        /// <summary>
        /// Uses the DataField column name when one is set, else the member name, so it has to match
        /// the child element names of each record.
        /// </summary>
        public void AddResult(MemberInfo inMember, ExpressionType inType, object inValue)
        {
            var attribute = WhereClauseHelper.GetAttribute<DataField>(inMember);
            string PropertyName = inMember.Name;
            if (!string.IsNullOrEmpty(attribute?.ColumnName))
            {
                PropertyName = attribute.ColumnName;
            }
            (tmpWhereNode ?? Where).AddSubClause(PropertyName, inType, inValue);
        }

        /// <summary>
        /// A node holds one connection for all its children, so mixing AND and OR on one level
        /// without a sub-clause throws. Repeating the same connection is accepted.
        /// </summary>
        public void ConnectionAdded(SubClauseConnection inConnection)
        {
            if ((tmpWhereNode ?? Where).Connection == null || (tmpWhereNode ?? Where).Connection == inConnection)
            {
                (tmpWhereNode ?? Where).Connection = inConnection;
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        public object GetData()
        {
            return NodeList.Where(inItem => Where.IsNodeValid(inItem)).ToList();
        }

        public void JoinConnection(MemberInfo inMember, ExpressionType inType, MemberInfo inMember2)
        {
            throw new NotSupportedException();
        }

        public void SubClauseEnd()
        {
            tmpWhereNode = tmpWhereNode.Parent;
        }

        public void SubClauseStart()
        {
            // This local shadows the field; this.tmpWhereNode refers to the field.
            NodeWhere tmpWhereNode = new NodeWhere()
            {
                Parent = this.tmpWhereNode ?? Where
            };
            // If the parent still holds a single comparison itself, that comparison first moves
            // into its own child. The parent then becomes a pure group that IsNodeValid can
            // combine.
            if (tmpWhereNode.Parent.Comparison != null)
            {
                tmpWhereNode.Parent.SubList.Add(new NodeWhere() { Comparison = tmpWhereNode.Parent.Comparison, Value = tmpWhereNode.Parent.Value, PropertyName = tmpWhereNode.Parent.PropertyName });
                tmpWhereNode.Parent.Comparison = null;
            }
            tmpWhereNode.Parent.SubList.Add(tmpWhereNode);
            this.tmpWhereNode = tmpWhereNode;
        }
        #endregion
        private class NodeWhere
        {
            public NodeWhere Parent;
            public List<NodeWhere> SubList = new List<NodeWhere>();

            #region Recursive Attributes for Sublist
            public SubClauseConnection? Connection;
            public string PropertyName;
            public ExpressionType? Comparison;
            public object Value;
            #endregion Recursive Attributes for Sublist

            /// <summary>
            /// Leaves are checked directly, and a group with no connection set combines its
            /// children with AND. Example: with the children Age&gt;3 and Age&lt;9, a record with
            /// Age 20 passes under Or and fails under And.
            /// </summary>
            public bool IsNodeValid(XmlNode inNode)
            {
                if (SubList.Count == 0)
                {
                    return CheckNode(inNode);
                }
                if ((Connection ?? SubClauseConnection.And) == SubClauseConnection.And)
                {
                    return SubList.All(inItem => inItem.IsNodeValid(inNode));
                }
                return SubList.Any(inItem => inItem.IsNodeValid(inNode));
            }

            private bool CheckNode(XmlNode inNode)
            {
                // An empty condition accepts every record.
                if (Comparison == null)
                {
                    return true;
                }
                switch (Comparison)
                {
                    case ExpressionType.Equal:
                        // Compares text forms, so a missing element equals a null value, and a
                        // value of 5 matches the text 5.
                        return inNode[PropertyName]?.FirstChild?.Value == Value?.ToString();
                    case ExpressionType.NotEqual:
                        return inNode[PropertyName]?.FirstChild?.Value != Value?.ToString();
                    case ExpressionType.GreaterThan:
                    case ExpressionType.GreaterThanOrEqual:
                    case ExpressionType.LessThan:
                    case ExpressionType.LessThanOrEqual:
                        var tmpText = inNode[PropertyName]?.FirstChild?.Value;
                        if (tmpText == null || Value == null)
                        {
                            return false;
                        }
                        // Converts the element text to the type of the compared value before
                        // comparing. Example: text 10 against int 9 compares 10 with 9, which is
                        // positive, so GreaterThan holds. Against a string value the comparison is
                        // by text.
                        var tmpCompare = System.Collections.Comparer.Default.Compare(Convert.ChangeType(tmpText, Value.GetType()), Value);
                        return Comparison == ExpressionType.GreaterThan ? tmpCompare > 0 : Comparison == ExpressionType.GreaterThanOrEqual ? tmpCompare >= 0 : Comparison == ExpressionType.LessThan ? tmpCompare < 0 : tmpCompare <= 0;
                    default:
                        // Operators other than the six above match nothing.
                        return false;
                }
            }

            public void AddSubClause(string inPropertyName, ExpressionType inComparison, object inValue, SubClauseConnection? inConnection = null)
            {
                // The first comparison is stored on the node itself. A second one moves it into
                // SubList beside the new one, which turns the node into a group.
                if (Comparison == null && SubList.Count == 0)
                {
                    PropertyName = inPropertyName;
                    Value = inValue;
                    Comparison = inComparison;
                    return;
                }

                if (Comparison != null)
                {
                    SubList.Add(new NodeWhere()
                    {
                        Comparison = Comparison,
                        Value = Value,
                        PropertyName = PropertyName
                    });
                    Comparison = null;
                }

                SubList.Add(new NodeWhere()
                {
                    Comparison = inComparison,
                    Value = inValue,
                    PropertyName = inPropertyName,
                    Connection = inConnection ?? SubClauseConnection.And
                });
            }
        }
    }
}
