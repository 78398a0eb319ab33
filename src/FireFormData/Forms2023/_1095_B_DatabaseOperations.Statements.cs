/*
 * Builds the SQL text and the table-valued parameter that move 1095-B rows between Form1095B
 * objects and the [Forms2023].[1095-B] table. Every statement joins the table to the parameter
 * @rows on Id. Rows are copied by reflection on property names, with SSN_TIN values encrypted on
 * the way in and decrypted on the way out when the delegates are set.
 */
using FireFormInterfaces.Forms2023;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace FireFormData.Forms2023
{
   public partial class _1095_B_DatabaseOperations
   {
      private string GetSelectSql()
      {
         String baseSelect = "SELECT a.* ";
         String fromClause = "FROM [Forms2023].[1095-B] a INNER JOIN @rows b ";
         String onClause = "ON a.[Id] = b.Id";
         return baseSelect + fromClause + onClause;
      }
      private string GetInsertSql()
      {
         // The table type has the table's columns in the table's order, so the rows copy by
         // position.
         return "INSERT INTO [Forms2023].[1095-B] SELECT * FROM @rows";
      }
      private string GetUpdateSql()
      {
         // Id is left out of the SET list, because it is the join key and must not be overwritten.
         var columns = GetTableParameterColumnNames("Forms2023", "1095-B_tbl").Where(c => c != "Id");
         String baseUpdate = "UPDATE a SET " + String.Join(", ", columns.Select(c => $"a.[{c}] = b.[{c}]")) + " ";
         String fromClause = "FROM [Forms2023].[1095-B] a INNER JOIN @rows b ";
         String onClause = "ON a.[Id] = b.Id";
         return baseUpdate + fromClause + onClause;
      }
      /// <summary>
      /// SSN/TIN values are stored encrypted when encryption methods are set.
      /// </summary>
      private static bool IsTinColumn(string columnName) => columnName.Contains("SSN_TIN");

      /// <summary>
      /// One column per column of the table type, in its order, since a table parameter is
      /// matched by position.
      /// </summary>
      private DataTable GetDataIntoTableValue(List<I_1095_B> dataItems)
      {
         var table = new DataTable();
         var properties = new List<PropertyInfo>();
         foreach (var name in GetTableParameterColumnNames("Forms2023", "1095-B_tbl"))
         {
            var property = typeof(Form1095B).GetProperty(name);
            properties.Add(property);
            // Every table-type column needs a public Form1095B property of the same name;
            // otherwise property is null and this line throws.
            table.Columns.Add(name, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);
         }
         foreach (var item in dataItems)
         {
            table.Rows.Add(properties.Select(p =>
            {
               // The properties come from Form1095B, so each item must be a Form1095B for GetValue
               // to succeed.
               var value = p.GetValue(item);
               if (value is string text && _encrypt != null && IsTinColumn(p.Name))
                  value = _encrypt(text);
               // A null value becomes DBNull, because DataTable rows do not take a plain null.
               return value ?? DBNull.Value;
            }).ToArray());
         }
         return table;
      }
      private void FillObjectFromDataRow(DataRow row, I_1095_B dataObject)
      {
         foreach (DataColumn column in row.Table.Columns)
         {
            // Unlike GetDataIntoTableValue, this looks at the object's runtime type, and it skips
            // columns that have no writable property instead of throwing.
            var property = dataObject.GetType().GetProperty(column.ColumnName);
            if (property == null || !property.CanWrite)
               continue;
            var value = row[column] == DBNull.Value ? null : row[column];
            if (value is string text && _decrypt != null && IsTinColumn(column.ColumnName))
               value = _decrypt(text);
            property.SetValue(dataObject, value);
         }
      }
   }
}
