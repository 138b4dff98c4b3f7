using System;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Data.SQLite;
using System.Collections.Generic;

namespace GothicQuestVerwaltung.Model
{
	public class SQLiteDbEngine : DataAccess.IDataAccessType
	{
		string DbFileName;

		public SQLiteDbEngine(string inDbName)
		{
			// A name such as "quests" becomes the file "quests.sqlite", resolved against the
			// current working directory, and an empty database file is created on first use.
			DbFileName = inDbName + ".sqlite";
			if (!File.Exists(DbFileName))
			{
				SQLiteConnection.CreateFile(DbFileName);
			}
		}

		/// <summary>
		/// Deletes every row whose primary key columns equal the object's key values; the key
		/// parameters are numbered from p_0 because the list starts empty.
		/// </summary>
		public void Delete(DataAccess.DataObject inObject)
		{
			UpdateDBtableIfRequired(inObject);
			using (var connection = GetConnection)
			{
				connection.Open();
				var tmpParams = new List<SQLiteParameter>();
				var query = PrimaryKeyWhere(inObject, tmpParams);
				query = "delete from [" + inObject.TableName + "] WHERE " + query;
				var sqLiteCommand = new SQLiteCommand(query, connection);
				sqLiteCommand.Parameters.AddRange(tmpParams.ToArray());
				sqLiteCommand.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Table names whose schema has already been brought up to date in this instance; later
		/// schema changes made by anything else are not noticed.
		/// </summary>
		HashSet<string> CheckedDbTables = new HashSet<string>();

		public DataAccess.IWhereClauseResolver GetNewResolver()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The table is still created or extended before the NotSupportedException is thrown.
		/// </summary>
		public void Load(DataAccess.DataObject inObject, DataAccess.SelectQuery inQuery)
		{
			UpdateDBtableIfRequired(inObject);
			throw new NotSupportedException();
		}

		public List<DataAccess.DataObject> LoadList(Type inObjectType, DataAccess.SelectQuery inQuery)
		{
			// This instance only supplies TableName and DataProperties for the schema check, so
			// inObjectType needs a public parameterless constructor.
			var tmpObject = Activator.CreateInstance(inObjectType) as DataAccess.DataObject;
			UpdateDBtableIfRequired(tmpObject);
			using (var connection = GetConnection)
			{
				connection.Open();
				var tmpParams = new List<SQLiteParameter>();
				var query = inQuery.WhereClause.GetSql();
				// A clause of two characters or fewer is dropped, and the query then selects the
				// whole table.
				if (!string.IsNullOrEmpty(query) && query.Length > 2)
				{
					query = "WHERE " + query;
				}
				else
				{
					query = "";
				}

				query = "select * from [" + tmpObject.TableName + "] " + query;
				if (inQuery.OrderList.Count > 0)
				{
					// For example, Level descending followed by Name ascending appends " Order by
					// [Level] DESC, [Name]".
					query += " Order by " + string.Join(", ", inQuery.OrderList.Select(inItem => "[" + inItem.Name + "]" + (inItem.Order == DataAccess.SortingOrder.Descending ? " DESC" : "")));
				}
				var sqLiteCommand = new SQLiteCommand(query, connection);
				sqLiteCommand.Parameters.AddRange(tmpParams.ToArray());

				var reader = sqLiteCommand.ExecuteReader();

				var tmpList = new List<DataAccess.DataObject>();
				while (reader.Read())
				{
					var tmpData = Activator.CreateInstance(inObjectType) as DataAccess.DataObject;
					// Each data property is filled from the column with its unencoded name.
					foreach (var tmpInfo in tmpData.DataProperties)
					{
						tmpData.SqliteSetValue(tmpInfo, reader);
					}
					// Loaded objects count as stored, so a later Save on them runs an update.
					tmpData.IsNewObject = false;
					tmpList.Add(tmpData);
				}
				return tmpList;
			}
		}
		public void Save(DataAccess.DataObject inObject)
		{
			UpdateDBtableIfRequired(inObject);
			using (var connection = GetConnection)
			{
				connection.Open();
				var tmpParams = new List<SQLiteParameter>();
				var query = "";

				// The insert writes every data property, keys included, and parameter numbers
				// follow column order: Id and Name give "insert into [T] ([Id],[Name])
				// values(@p_0,@p_1)".
				if (inObject.IsNewObject)
				{
					var names = new List<string>();

					foreach (var tmpInfo in inObject.DataProperties)
					{
						tmpParams.Add(inObject.SqliteGetValue(tmpInfo, tmpParams.Count));
						names.Add(tmpInfo.GetColumnName());
					}

					query = "insert into [" + inObject.TableName + "] (" + string.Join(",", names) + ") values(" + string.Join(",", tmpParams.Select(inItem => "@" + inItem.ParameterName)) + ")";
				}
				else
				{
					// The update sets only non-key columns, and the key parameters continue the
					// numbering: key Id with Name and Level gives "Update [T] SET
					// [Name]=@p_0,[Level]=@p_1 WHERE [Id] = @p_2".
					query = "Update [" + inObject.TableName + "] SET ";
					var isFirst = true;
					foreach (var tmpInfo in inObject.DataProperties)
					{
						if (!DataAccess.TypeHelper.GetDataField(tmpInfo).PrimaryKey)
						{
							if (!isFirst)
							{
								query += ",";
							}

							isFirst = false;
							var tmpParam = inObject.SqliteGetValue(tmpInfo, tmpParams.Count);
							query += tmpInfo.GetColumnName() + "=@" + tmpParam.ParameterName;
							tmpParams.Add(tmpParam);
						}
					}
					query += " WHERE " + PrimaryKeyWhere(inObject, tmpParams);
				}

				var sqLiteCommand = new SQLiteCommand(query, connection);
				sqLiteCommand.Parameters.AddRange(tmpParams.ToArray());

				sqLiteCommand.ExecuteNonQuery();
				// Cleared only after the command succeeds, so if the command throws, the object
				// stays marked as new.
				inObject.IsNewObject = false;
			}
		}

		/// <summary>
		/// Every call opens and disposes its own connection; none is shared between calls.
		/// </summary>
		private SQLiteConnection GetConnection => new SQLiteConnection("Data Source = " + DbFileName + "; Version = 3;");

		private string PrimaryKeyWhere(DataAccess.DataObject inObject, List<SQLiteParameter> inParameterList)
		{
			var query = new List<string>();
			var keyList = inObject.DataProperties.Where(inItem => DataAccess.TypeHelper.GetDataField(inItem)?.PrimaryKey ?? false);
			foreach (var pkey in keyList)
			{
				var tmpParam = inObject.SqliteGetValue(pkey, inParameterList.Count);
				inParameterList.Add(tmpParam);
				query.Add(string.Format("{0} = @{1}", pkey.GetColumnName(), tmpParam.ParameterName));
			}
			return string.Join(" AND ", query);
		}

		private void UpdateDBtableIfRequired(DataAccess.DataObject inObject)
		{
			if (CheckedDbTables.Contains(inObject.TableName))
			{
				return;
			}
			using (var connection = GetConnection)
			{
				connection.Open();

				// table_info returns one row per existing column and no rows when the table does
				// not exist yet.
				var selectCommand = new SQLiteCommand("PRAGMA table_info('" + inObject.TableName + "');", connection);

				var reader = selectCommand.ExecuteReader();

				var tmpList = new List<TableRowInfo>();
				while (reader.Read())
				{
					var tmpData = new TableRowInfo();
					foreach (var tmpInfo in tmpData.DataProperties)
					{
						tmpData.SqliteSetValue(tmpInfo, reader);
					}
					tmpData.IsNewObject = false;
					tmpList.Add(tmpData);
				}
				// With no rows, the table is created with every data property as a column.
				if (tmpList.Count == 0)
				{
					new SQLiteCommand("Create table " + inObject.TableName + " (" + string.Join(",", inObject.DataProperties.Select(inItem => inItem.GetColumnDefinition())) + ")", connection).ExecuteNonQuery();
				}
				else
				{
					var alterCommand = "";
					foreach (var tmpProperty in inObject.DataProperties)
					{
						// Columns are matched by exact, case-sensitive comparison of unencoded
						// names, so only columns new to the class are added; columns are never
						// dropped or retyped.
						if (!tmpList.Any(inItem => inItem.Name == tmpProperty.GetColumnName(false)))
						{
							// All missing columns are collected into a single newline-separated
							// batch and run with one command.
							alterCommand += "alter table " + inObject.TableName + " add Column " + tmpProperty.GetColumnDefinition() + ";" + Environment.NewLine;
						}
					}
					if (!string.IsNullOrEmpty(alterCommand))
					{
						new SQLiteCommand(alterCommand, connection).ExecuteNonQuery();
					}
				}
			}
			// Recorded only after the check finishes, so if it throws, the table is checked again
			// on the next call.
			CheckedDbTables.Add(inObject.TableName);
		}
	}
	/// <summary>
	/// Describes one row of SQLite's table_info result so the generic reader can fill it; it is
	/// only ever read, never saved.
	/// </summary>
	[DataAccess.DataClass("table_info")]
	class TableRowInfo : DataAccess.DataObject
	{
		[DataAccess.DataField(ColumnName = "cid")]
		public int Index
		{
			get; set;
		}
		[DataAccess.DataField(ColumnName = "name", FieldLength = -1)]
		public string Name
		{
			get; set;
		}
		[DataAccess.DataField(ColumnName = "type", FieldLength = -1)]
		public string Type
		{
			get; set;
		}
		[DataAccess.DataField(ColumnName = "dflt_value", FieldLength = -1)]
		public string DefaultValue
		{
			get; set;
		}
		[DataAccess.DataField(ColumnName = "notnull")]
		public bool IsNullable
		{
			get; set;
		}
		[DataAccess.DataField(ColumnName = "pk")]
		public bool IsPK
		{
			get; set;
		}
	}
	public static class ColumnHelper
	{
		/// <summary>
		/// Parameters are named p_{inParamNumber}. Null values pass through as null, Guids are
		/// stored as text, and DateTimes are stored as their Ticks count, for example a value of
		/// 1000 ticks is stored as the integer 1000.
		/// </summary>
		public static SQLiteParameter SqliteGetValue(this DataAccess.DataObject inObject, PropertyInfo inInfo, int inParamNumber)
		{
			var propValue = inInfo.GetValue(inObject);
			if (propValue == null)
			{
				return new SQLiteParameter() { ParameterName = string.Format("p_{0}", inParamNumber), Value = null };
			}
			if (typeof(Guid) == inInfo.PropertyType || typeof(Guid?) == inInfo.PropertyType)
			{
				return new SQLiteParameter() { ParameterName = string.Format("p_{0}", inParamNumber), Value = propValue?.ToString() };
			}
			if (typeof(DateTime) == inInfo.PropertyType || typeof(DateTime?) == inInfo.PropertyType)
			{
				return new SQLiteParameter() { ParameterName = string.Format("p_{0}", inParamNumber), Value = ((DateTime)propValue).Ticks };
			}
			return new SQLiteParameter() { ParameterName = string.Format("p_{0}", inParamNumber), Value = propValue };
		}

		public static void SqliteSetValue(this DataAccess.DataObject inObject, PropertyInfo inProperty, SQLiteDataReader inData)
		{
			// The column is looked up by its unencoded name.
			var index = inData.GetOrdinal(inProperty.GetColumnName(false));
			if (index == -1)
			{
				return;
			}
			if (inData[index] == DBNull.Value)
			{
				inProperty.SetValue(inObject, null, null);
				return;
			}

			// Conversions mirror SqliteGetValue, and a DateTime comes back from its ticks with
			// DateTimeKind.Unspecified, so any original kind is lost.
			if (typeof(string) == inProperty.PropertyType)
			{
				inProperty.SetValue(inObject, inData.GetString(index));
				return;
			}
			if (typeof(Guid) == inProperty.PropertyType || typeof(Guid?) == inProperty.PropertyType)
			{
				// Text that is not a valid Guid yields Guid.Empty instead of an error.
				if (!Guid.TryParse(inData.GetString(index), out var Value))
				{
					inProperty.SetValue(inObject, Guid.Empty);
					return;
				}
				inProperty.SetValue(inObject, Value);
				return;
			}
			if (typeof(short) == inProperty.PropertyType || typeof(short?) == inProperty.PropertyType)
			{
				inProperty.SetValue(inObject, inData.GetInt16(index));
				return;
			}
			if (typeof(int) == inProperty.PropertyType || typeof(int?) == inProperty.PropertyType)
			{
				inProperty.SetValue(inObject, inData.GetInt32(index));
				return;
			}
			if (typeof(long) == inProperty.PropertyType || typeof(long?) == inProperty.PropertyType)
			{
				inProperty.SetValue(inObject, inData.GetInt64(index));
				return;
			}
			if (typeof(bool) == inProperty.PropertyType || typeof(bool?) == inProperty.PropertyType)
			{
				inProperty.SetValue(inObject, inData.GetBoolean(index));
				return;
			}
			if (typeof(decimal) == inProperty.PropertyType || typeof(decimal?) == inProperty.PropertyType)
			{
				inProperty.SetValue(inObject, inData.GetDecimal(index));
				return;
			}
			if (typeof(DateTime) == inProperty.PropertyType || typeof(DateTime?) == inProperty.PropertyType)
			{
				inProperty.SetValue(inObject, new DateTime(inData.GetInt64(index)));
				return;
			}

			// Any property type not listed above, for example float or byte[], ends here.
			throw new Exception("Unsuppoorted Type");
		}

		/// <summary>
		/// Gives text such as "[Level] INTEGER", used both in create table and in alter table add
		/// Column.
		/// </summary>
		public static string GetColumnDefinition(this PropertyInfo inItem)
		{
			return inItem.GetColumnName() + " " + inItem.GetColumnType();
		}

		/// <summary>
		/// Every data property must carry a DataField attribute. Its ColumnName wins over the
		/// property name, so Index with ColumnName "cid" gives "[cid]", or "cid" when inEncode is
		/// false.
		/// </summary>
		public static string GetColumnName(this PropertyInfo inInfo, bool inEncode = true)
		{
			var columnSettings = inInfo.GetCustomAttribute<DataAccess.DataField>();
			var propertyName = "";
			if (string.IsNullOrEmpty(columnSettings.ColumnName))
			{
				propertyName = inInfo.Name;
			}
			else
			{
				propertyName = columnSettings.ColumnName;
			}
			if (inEncode)
			{
				return "[" + propertyName + "]";
			}
			return propertyName;
		}

		/// <summary>
		/// Must stay in step with SqliteGetValue: booleans and DateTime ticks go to INTEGER,
		/// decimals to REAL, and Guids to TEXT.
		/// </summary>
		public static string GetColumnType(this PropertyInfo inInfo)
		{
			if (typeof(string) == inInfo.PropertyType)
			{
				return "TEXT";
			}
			if (typeof(Guid) == inInfo.PropertyType || typeof(Guid?) == inInfo.PropertyType)
			{
				return "TEXT";
			}
			if (typeof(int) == inInfo.PropertyType || typeof(int?) == inInfo.PropertyType ||
				typeof(long) == inInfo.PropertyType || typeof(long?) == inInfo.PropertyType ||
				typeof(short) == inInfo.PropertyType || typeof(short?) == inInfo.PropertyType)
			{
				return "INTEGER";
			}
			if (typeof(bool) == inInfo.PropertyType || typeof(bool?) == inInfo.PropertyType)
			{
				return "INTEGER";
			}
			if (typeof(decimal) == inInfo.PropertyType || typeof(decimal?) == inInfo.PropertyType)
			{
				return "REAL";
			}
			if (typeof(DateTime) == inInfo.PropertyType || typeof(DateTime?) == inInfo.PropertyType)
			{
				return "INTEGER";
			}
			throw new Exception("Unsuppoorted Type");
		}

	}
}
