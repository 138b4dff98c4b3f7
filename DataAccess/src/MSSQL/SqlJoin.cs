/*
 * Holds an equality join between two table columns and renders it as an INNER JOIN on the table
 * not yet in the query.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataAccess.MSSQL
{
    public class SqlJoin
    {
        public string TableName1 { get; set; }
        public string ColumnName1 { get; set; }

        public string TableName2 { get; set; }
        public string ColumnName2 { get; set; }

        public string GetForeignTable(List<string> inCurrentTableNames)
        {
            if (inCurrentTableNames.Contains(this.TableName1))
            {
                var tmp = TableName2;
                this.TableName2 = this.TableName1;
                this.TableName1 = tmp;

                tmp = ColumnName2;
                ColumnName2 = ColumnName1;
                ColumnName1 = tmp;

                return this.TableName1;
            }
            else if (inCurrentTableNames.Contains(this.TableName2))
            {
                return this.TableName1;
            }
            return null;
        }
        public string CreateInnerJoin(List<string> inCurrentTableNames)
        {
            // GetForeignTable runs first and may swap the two sides, so the swap shows in the ON
            // part. Example: with Orders current and Orders.CustomerId = Customers.Id, the result
            // is INNER JOIN Customers ON [Customers].[Id] = [Orders].[CustomerId].
            return $"INNER JOIN {GetForeignTable(inCurrentTableNames)} ON [{TableName1}].[{ColumnName1}] = [{TableName2}].[{ColumnName2}]";
        }
    }
}
