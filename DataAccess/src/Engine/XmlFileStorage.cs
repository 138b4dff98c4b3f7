/*
 * Stores records as XML, one file per table inside DirectoryPath, named after the table. The root
 * element holds one element per record, and each record has one child element per data property
 * with its value as text. Save and Delete find a record by the text of every primary-key property
 * and rewrite the whole file under a per-table lock. LoadList reads under the same lock, filters
 * through XmlWhereResolver, sorts on at most one property and rebuilds DataObjects. Each call
 * loads the file afresh; single-object Load and GetNewResolver are not supported.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using DataAccess.Engine.Examples;
using DataAccess.Helper;

namespace DataAccess.Engine
{
    public class XmlFileStorage : IDataAccessType
    {
        #region Fields
        /// <summary>
        /// One lock object per table name, shared by all instances, so calls on the same table
        /// within this process run one at a time.
        /// </summary>
        private static ConcurrentDictionary<string, object> TableNameLock = new ConcurrentDictionary<string, object>();
        #endregion

        public string DirectoryPath { get; set; }

        #region Input

        public void Delete(DataObject inObject)
        {
            lock (GetLock(inObject.TableName))
            {
                var inFile = GetFileForTableName(inObject.TableName);

                var currentNodes = GetChildNodes(inFile);
                // Keeps the records whose text equals the object's value for every primary-key
                // property. With no such property every record stays, and the first one is
                // removed.
                foreach (var item in inObject.DataProperties.Where(inItem => TypeHelper.GetDataField(inItem)?.PrimaryKey ?? false))
                {
                    currentNodes = currentNodes.Where(inItem => inItem[item.Name]?.FirstChild?.Value == GetValue(inObject, item.Name)?.ToString()).ToList();
                }

                // Deleting a record that is not stored leaves the file untouched.
                if (currentNodes.Count == 0)
                {
                    return;
                }

                var tmpNode = currentNodes[0];
                inFile.RemoveChild(tmpNode);
                inFile.OwnerDocument.Save(Path.Combine(DirectoryPath, $"{inObject.TableName}.xml"));
            }
        }

        private static object GetLock(string inFileName)
        {
            // Every call creates a new object, but GetOrAdd keeps only the first one for a name,
            // so all callers lock the same instance.
            return TableNameLock.GetOrAdd(inFileName, new object());
        }

        public IWhereClauseResolver GetNewResolver()
        {
            throw new NotSupportedException();
        }

        public void Load(DataObject inObject, SelectQuery inQuery)
        {
            throw new NotSupportedException();
        }

        public List<DataObject> LoadList(Type inObjectType, SelectQuery inQuery)
        {
            List<DataObject> tmpList = new List<DataObject>();

            List<XmlNode> tmpNodeList;
            // Only reading the file is locked. Filtering, sorting and object creation run on this
            // private copy of the node list.
            lock (GetLock(inQuery.TableName))
            {
                var inFile = GetFileForTableName(inQuery.TableName);
                tmpNodeList = GetChildNodes(inFile);
            }

            var resolver = new XmlWhereResolver()
            {
                NodeList = tmpNodeList
            };
            // Assigning the resolver to the where clause routes the clause's conditions into the
            // XML filter, and GetData then returns the nodes that pass.
            inQuery.WhereClause.Resolver = resolver;

            WhereClauseHelper.RunWhereResolver(inQuery.WhereClause);

            tmpNodeList = inQuery.WhereClause.Resolver.GetData() as List<XmlNode>;

            foreach (var tmpOrderBy in inQuery.OrderList)
            {
                if (tmpOrderBy.Order == SortingOrder.Ascending)
                {
                    // GetSortValue converts sort keys to the property's type, so for an int
                    // property 9 sorts before 10 rather than after it as text would.
                    tmpNodeList = tmpNodeList.OrderBy(inItem => GetSortValue(inObjectType, tmpOrderBy.Name, inItem.ChildNodes.Cast<XmlNode>().FirstOrDefault(inNode => inNode.Name == tmpOrderBy.Name)?.FirstChild?.Value)).ToList();
                }
                else
                {
                    tmpNodeList = tmpNodeList.OrderByDescending(inItem => GetSortValue(inObjectType, tmpOrderBy.Name, inItem.ChildNodes.Cast<XmlNode>().FirstOrDefault(inNode => inNode.Name == tmpOrderBy.Name)?.FirstChild?.Value)).ToList();
                }
            }
            // This check runs after the sorting loop, so with two entries both sorts are done
            // before the exception.
            if (inQuery.OrderList.Count > 1)
            {
                throw new Exception("Ordering only supported on one Property in XML");
            }

            foreach (XmlNode node in tmpNodeList)
            {
                var tmpObject = DataObjectHelper.CreateFromType(inObjectType);
                foreach (var prop in tmpObject.DataProperties)
                {
                    // A property with no element in the record is set from null, which SetValue
                    // turns into a default for the handled types.
                    SetValue(tmpObject, prop, node[prop.Name]?.FirstChild?.Value);
                }
                tmpList.Add(tmpObject);
            }
            return tmpList;
        }

        public void Save(DataObject inObject)
        {
            lock (GetLock(inObject.TableName))
            {
                var inFile = GetFileForTableName(inObject.TableName);

                var currentNodes = GetChildNodes(inFile);
                foreach (var item in inObject.DataProperties.Where(inItem => TypeHelper.GetDataField(inItem)?.PrimaryKey ?? false))
                {
                    currentNodes = currentNodes.Where(inItem => inItem[item.Name]?.FirstChild?.Value == GetValue(inObject, item.Name)?.ToString()).ToList();
                }

                XmlNode tmpNode;
                // With no record matching the key, a new element named after the table is
                // appended. Otherwise the first match is updated in place, so saving an existing
                // key overwrites it instead of adding a duplicate.
                if (currentNodes.Count == 0)
                {
                    tmpNode = inFile.OwnerDocument.CreateNode(XmlNodeType.Element, inObject.TableName, "");
                    inFile.AppendChild(tmpNode);
                }
                else
                {
                    tmpNode = currentNodes[0];
                }

                // Each data property gets a child element holding one text node, created on first
                // save. Later saves and loads find the value at that element's FirstChild.
                foreach (var item in inObject.DataProperties)
                {
                    XmlNode tmpItem = tmpNode[item.Name];
                    if (tmpItem == null)
                    {
                        tmpItem = inFile.OwnerDocument.CreateNode(XmlNodeType.Element, item.Name, "");
                        tmpNode.AppendChild(tmpItem);
                    }

                    if (tmpItem.FirstChild == null)
                    {
                        var valueNode = inFile.OwnerDocument.CreateNode(XmlNodeType.Text, "", "");
                        tmpItem.AppendChild(valueNode);
                    }
                    tmpItem = tmpItem.FirstChild;
                    tmpItem.Value = GetValue(inObject, item.Name)?.ToString();
                }
                // The whole document is written back on each save.
                inFile.OwnerDocument.Save(Path.Combine(DirectoryPath, $"{inObject.TableName}.xml"));
            }
        }
        #endregion

        #region Helper Functions

        /// <summary>
        /// Copies the live child list into a List, so later filtering and RemoveChild do not change
        /// the collection being read.
        /// </summary>
        private List<XmlNode> GetChildNodes(XmlNode inNode)
        {
            List<XmlNode> tmpList = new List<XmlNode>();
            foreach (XmlNode item in inNode.ChildNodes)
            {
                tmpList.Add(item);
            }
            return tmpList;
        }

        private XmlNode GetFileForTableName(string inTableName)
        {
            var filePath = Path.Combine(DirectoryPath, $"{ inTableName }.xml");
            // A missing table file is created with an empty root element, so the first read of a
            // new table yields no records.
            if (!File.Exists(filePath))
            {
                Directory.CreateDirectory(DirectoryPath);
                using (File.Create(filePath)) { }
                File.WriteAllText(filePath, "<root></root>");
            }

            var tmpDocument = new XmlDocument();
            tmpDocument.Load(filePath);
            // The root element is the first child as long as nothing, such as an XML declaration,
            // comes before it in the file.
            return tmpDocument.FirstChild;
        }

        private object GetValue(DataObject inData, string inPropertyName)
        {
            var tmpProp = inData.GetType().GetProperty(inPropertyName);

            if(tmpProp == null)
            {
                return null;
            }
            // Enums are returned as their int value and stored as numbers. For example, a member
            // with value 2 is written as 2, and SetValue parses it back.
            if (tmpProp.PropertyType.BaseType == typeof(Enum))
            {
                return (int)tmpProp.GetValue(inData, null);
            }


            return tmpProp.GetValue(inData, null);
        }

        /// <summary>
        /// Builds a throwaway object and reads the property back, so sort keys use exactly the
        /// conversion used when loading.
        /// </summary>
        private object GetSortValue(Type inObjectType, string inPropertyName, string inValue)
        {
            var tmpObject = DataObjectHelper.CreateFromType(inObjectType);
            var tmpProperty = inObjectType.GetProperty(inPropertyName);
            SetValue(tmpObject, tmpProperty, inValue);
            return tmpProperty.GetValue(tmpObject, null);
        }

        private void SetValue(DataObject inData, PropertyInfo inPropertyInfo, object inValue)
        {
            var tmpValue = inValue;
            // Null text for a Nullable property becomes null, so the defaults below apply only to
            // non-nullable properties.
            if (inValue == null && Nullable.GetUnderlyingType(inPropertyInfo.PropertyType) != null)
            {
                inPropertyInfo.SetValue(inData, null, null);
                return;
            }
            // Missing int, enum and long values become 0, a missing bool becomes false and a
            // missing Guid becomes Guid.Empty.
            if (inPropertyInfo.PropertyType == typeof(int) || inPropertyInfo.PropertyType == typeof(int?))
            {
                var tmpString = inValue != null ? inValue.ToString() : null;
                if (tmpString == null)
                {
                    tmpString = "0";
                }
                tmpValue = int.Parse(tmpString);
            }
            else if (inPropertyInfo.PropertyType == typeof(bool) || inPropertyInfo.PropertyType == typeof(bool?))
            {
                var tmpString = inValue != null ? inValue.ToString() : null;
                if (tmpString == null)
                {
                    tmpString = "False";
                }
                tmpValue = bool.Parse(tmpString);
            }
            else if (inPropertyInfo.PropertyType == typeof(Guid) || inPropertyInfo.PropertyType == typeof(Guid?))
            {
                var tmpString = inValue != null ? inValue.ToString() : null;
                if (tmpString == null)
                {
                    Guid tmpGuid = Guid.Empty;
                    tmpString = tmpGuid.ToString();
                }
                tmpValue = Guid.Parse(tmpString);
            }
            else if ((Nullable.GetUnderlyingType(inPropertyInfo.PropertyType) ?? inPropertyInfo.PropertyType).BaseType == typeof(Enum))
            {
                var enumType = Nullable.GetUnderlyingType(inPropertyInfo.PropertyType) ?? inPropertyInfo.PropertyType;
                var tmpString = inValue != null ? inValue.ToString() : null;
                if (tmpString == null)
                {
                    tmpString = "0";
                }
                tmpValue = Enum.Parse(enumType, tmpString);
            }
            else if (inPropertyInfo.PropertyType == typeof(long) || inPropertyInfo.PropertyType == typeof(long?))
            {
                var tmpString = inValue != null ? inValue.ToString() : null;
                if (tmpString == null)
                {
                    tmpString = "0";
                }
                tmpValue = long.Parse(tmpString);
            }
            else if (inValue != null && inPropertyInfo.PropertyType != typeof(string))
            {
                tmpValue = Convert.ChangeType(inValue, Nullable.GetUnderlyingType(inPropertyInfo.PropertyType) ?? inPropertyInfo.PropertyType);
            }

            inPropertyInfo.SetValue(inData, tmpValue, null);
        }
        #endregion
    }
}
