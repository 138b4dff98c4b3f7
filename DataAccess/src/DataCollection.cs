/*
 * A lazily loaded list of data objects of one type. Callers add conditions with Where and ordering
 * with AddOrderBy, and each of these marks the collection as unloaded. The next read of OutList,
 * Count, the enumerator or the List conversion then runs Load. Load builds a SelectQuery from T's
 * table name, the shared where clause and the order list, and sends it to the current engine
 * through StaticEngineAccess.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace DataAccess
{ 
    public class DataCollection<T> : IEnumerable<T> where T : DataObject
    {
        ExpressionWhereClause _whereClause
        {
            get;
            set;
        } = new ExpressionWhereClause();

        List<OrderClause> OrderList = new List<OrderClause>();

        private List<T> _outList;

        /// <summary>
        /// The getter reloads whenever isLoaded is false, so it clears and replaces any list
        /// assigned through the setter. Reading Count or enumerating also queries the database once
        /// after each change to the conditions.
        /// </summary>
        public List<T> OutList
        {
            get {
                if (_outList == null)
                {
                    _outList = new List<T>();
                }
                if(!isLoaded)
                    Load(); 
                return _outList; }
            set { _outList = value; }
        }
        bool isLoaded = false;
        /// <summary>
        /// Only this call resets isLoaded. Conditions added later through the returned clause
        /// change the shared tree without marking the collection for reload.
        /// </summary>
        public ExpressionWhereClause Where<T2, TType, TType2>(Expression<Func<T2, TType, TType2>> inItem, SubClauseConnection? inConection = null)
        {
            isLoaded = false;
            return _whereClause.Where(inItem, inConection);
        }

        public ExpressionWhereClause Where<TType>(Expression<Func<T, TType>> inItem, SubClauseConnection? inConection = null)
        {
            isLoaded = false;
            return _whereClause.Where(inItem, inConection);
        }
        public ExpressionWhereClause Where<T2, TType>(Expression<Func<T2, TType>> inItem, SubClauseConnection? inConection = null)
        {
            isLoaded = false;
            return _whereClause.Where(inItem, inConection);
        }

        /// <summary>
        /// GetDataField stores the bare property name, and it is later used as the column name: x
        /// =&gt; x.Name adds "Name". The lambda body must be a plain member access.
        /// </summary>
        public void AddOrderBy<TProperty>(Expression<Func<T, TProperty>> inItem, SortingOrder inSortOrder = SortingOrder.Ascending)
        {
            OrderList.Add(new OrderClause { Name = inItem.GetDataField(), Order = inSortOrder });
            isLoaded = false;

        }

        /// <summary>
        /// isLoaded is set first because OutList's getter calls Load while isLoaded is false, and
        /// that call would otherwise recurse without end.
        /// </summary>
        public void Load()
        {
            isLoaded = true;
            OutList.Clear();
            foreach (DataObject item in StaticEngineAccess.Get().LoadList(typeof(T), Query))
            {
                OutList.Add(item as T);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return OutList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count {get { return OutList.Count; } }
        
        public static implicit operator List<T>(DataCollection<T> inCollection)
        {
            return inCollection.OutList;
        }

        public float MinimalScore { get; set; }

        /// <summary>
        /// Each read builds a new SelectQuery, but it shares this collection's OrderList and where
        /// clause objects instead of copies of them.
        /// </summary>
        public SelectQuery Query
        {
            get
            {
                return new SelectQuery { TableName = TypeHelper.TableName(typeof(T)), OrderList = OrderList,  WhereClause = _whereClause};
            }
        }
    }
}
