/*
 * Builds the SQL text for deleting 1095-B rows by joining them to a table-valued parameter, and
 * reads a user-defined table type's column names from the SQL Server catalog views. The column
 * names are cached in a static list that every instance shares.
 */
using FireFormInterfaces;
using FireFormInterfaces.Forms2023;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace FireFormData.Forms2023
{
   public partial class _1095_B_DatabaseOperations : IDatabaseOperations
   {
      private string GetDeleteSql()
      {
         String baseDelete = "DELETE a ";
         String fromClause = "FROM [Forms2023].[1095-B] a INNER JOIN @rows b ";
         String onClause = "ON a.[Id] = b.Id";
         return baseDelete + fromClause + onClause;
      }
      public List<string> GetTableParameterColumnNames(string schemaName, string tableTypeName)
      {
         // Once filled, the static list is returned for any later schemaName and tableTypeName, on
         // any instance.
         if (_tableColumnNames.Count > 0)
         {
            return _tableColumnNames;
         }

         // Only a Closed connection is opened here, and it is left open afterward.
         if (_connection.State == ConnectionState.Closed)
         {
            _connection.Open();
         }
         List<string> returnValue = new List<string>();
         // Columns come back in column_id order, which is their declared order in the table type.
         string retrieveSql = @"SELECT c.name AS ColumnName
                FROM sys.table_types tt
                	INNER JOIN sys.columns c ON c.object_id = tt.type_table_object_id
                	INNER JOIN sys.schemas s ON tt.schema_id=s.schema_id
                WHERE tt.name=@tableTypeName
                	AND s.name=@schemaName
                	ORDER BY tt.name, c.column_id";
         using (SqlCommand command = new SqlCommand())
         {
            // When the connection has a pending local transaction, ADO.NET requires the command to
            // carry it or execution throws.
            if (this._transaction != null)
               command.Transaction = this._transaction;
            command.Connection = _connection;
            command.CommandType = System.Data.CommandType.Text;
            command.CommandText = retrieveSql;
            command.Parameters.AddWithValue("tableTypeName", tableTypeName);
            command.Parameters.AddWithValue("schemaName", schemaName);
            using (SqlDataAdapter adapter = new SqlDataAdapter(command))
            {
               DataSet dataset = new DataSet();
               adapter.Fill(dataset);
               // If no type matches, the table is empty and an empty list is stored, so the next
               // call queries again.
               DataTable table = dataset.Tables[0];
               foreach (DataRow row in table.Rows)
               {
                  returnValue.Add(row["ColumnName"].ToString());
               }
            }
         }
         _tableColumnNames = returnValue;
         return returnValue;
      }
      private Dictionary<Int64, I_1095_B> _IdDataObjectDict = new Dictionary<Int64, I_1095_B>();
      private Dictionary<Guid, I_1095_B> _ObjectIdDataObjectDict = new Dictionary<Guid, I_1095_B>();
      private static List<string> _tableColumnNames = new List<string>();
      /// <summary>
      /// This is the signature for a routine that copies one record's values into a command's
      /// parameters.
      /// </summary>
      private delegate void SetSqlParameters(SqlParameterCollection parameters, I_1095_B data);
   }
}
