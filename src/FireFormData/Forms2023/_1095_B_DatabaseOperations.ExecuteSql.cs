using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using FireFormData;
using FireFormInterfaces;
using FireFormInterfaces.Forms2023;

namespace FireFormData.Forms2023;

public partial class _1095_B_DatabaseOperations : IDatabaseOperations
{
    /// <summary>
    ///     Execute SQL with the passed query and return a <see cref="DatabaseOperationResult"/> object.
    ///     This method uses parameterized queries for safety.
    /// </summary>
    /// <param name="dataItems">The items passed to the query as the @rows table parameter</param>
    /// <param name="sql">The SQL to execute</param>
    /// <param name="connection">The database connection to use</param>
    /// <param name="transaction">The database transaction to use. Pass null if calling outside of a transaction.</param>
    /// <returns>A <see cref="DatabaseOperationResult"/> object containing the result of the operation.</returns>
    private DatabaseOperationResult ExecuteSql(List<I_1095_B> dataItems, string sql, SqlConnection connection, SqlTransaction transaction)
    {
        // Only a closed connection is opened here; one already open, as with a transaction, is
        // reused and is never closed by this method.
        if (connection.State == ConnectionState.Closed) connection.Open();

        using (var command = new SqlCommand())
        {
            // The transaction must belong to the same connection, or the command will not run.
            if (transaction != null) command.Transaction = transaction;
            command.Connection = connection;
            command.CommandType = CommandType.Text;
            command.CommandText = sql;

            var selectedItems = GetDataIntoTableValue(dataItems);

            var parameter = new SqlParameter("@rows", SqlDbType.Structured);
            parameter.Value = selectedItems;
            // The name must match the user-defined table type on the server exactly, since a
            // Structured parameter fails without it.
            parameter.TypeName = "Forms2023.1095-B_tbl";
            command.Parameters.Add(parameter);
            try
            {
                command.ExecuteNonQuery();
                return new DatabaseOperationResult(true, null, "");
            }
            catch (Exception ex)
            {
                // Any failure is returned rather than thrown, carrying the statement text so the
                // caller can tell which statement failed; success carries an empty string instead.
                return new DatabaseOperationResult(false, ex, sql);
            }
        }
    }
}
