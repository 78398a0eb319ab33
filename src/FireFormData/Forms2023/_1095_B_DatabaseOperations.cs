/*
 * Runs select, insert, update and delete for 2023 1095-B records against SQL Server, using the
 * connection and optional transaction passed to SetConnection, which must be called first or
 * CheckConnection throws. Incoming lists are filtered down to I_1095_B items. Select, update and
 * delete first index these items by Id, so rows returned by a query can be mapped back onto the
 * same objects. Select sends the items as a table-valued parameter and copies each result row onto
 * its matching object; the other operations go through ExecuteSql.
 */
using FireFormCode;
using FireFormInterfaces;
using FireFormInterfaces.Forms2023;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace FireFormData.Forms2023
{
    [FormType("1095-B")]
    [FormYear(2023)]
    [DataOperations]
    public partial class _1095_B_DatabaseOperations : IDatabaseOperations
    {
        private SqlConnection _connection;
        /// <summary>
        /// can be null
        /// </summary>
        private SqlTransaction _transaction;

        private Func<string, string> _encrypt;
        private Func<string, string> _decrypt;

        public void SetEncryptionMethods(Func<string, string> encrypt, Func<string, string> decrypt)
        {
            this._encrypt = encrypt;
            this._decrypt = decrypt;
        }

        public void SetConnection(IDatabaseConnection connection)
        {
            // Only the connection is checked later; a null transaction just means commands run
            // outside a transaction.
            this._connection = connection.Connection;
            this._transaction = connection.Transaction;
        }

        public DatabaseOperationResult Select(List<object> dataItems)
        {
            this.CheckConnection();
            var sql = this.GetSelectSql();
            // The Id map must be built before ExecuteData, which looks up each returned row in it.
            // Duplicate Ids make ToDictionary throw here, outside the try that turns errors into a
            // result.
            this.FillDictionary(this.ChangeListType(dataItems));
            return ExecuteData(this.ChangeListType(dataItems), sql);
        }

        public DatabaseOperationResult Insert(List<object> dataItems)
        {
            this.CheckConnection();
            var sql = this.GetInsertSql();
            // Lists under 1000 items go in one call. Larger ones are split into 500-item chunks,
            // run one after another on the same connection and transaction; for example, 1200
            // items give chunks of 500, 500 and 200.
            if(dataItems.Count < 1000)
            {
                return this.ExecuteSql(this.ChangeListType(dataItems), sql, this._connection, this._transaction);
            }
            else
            {
                var results = new ConcurrentBag<DatabaseOperationResult>();

                var chunks = dataItems.ChunkBy(500);
                foreach(var chunk in chunks)
                {
                    var opresult = this.ExecuteSql(this.ChangeListType(chunk), sql, this._connection, this._transaction);
                    results.Add(opresult);
                }
                // The first failed chunk result is returned. If every chunk succeeded, any one
                // result is taken from the bag, since ConcurrentBag has no fixed order.
                foreach(var result in results)
                {
                    if (!result.Success)
                        return result;
                }
                results.TryTake(out var r);
                return r;
            }
        }

        public DatabaseOperationResult Update(List<object> dataItems)
        {
            this.CheckConnection();
            var sql = this.GetUpdateSql();
            this.FillDictionary(this.ChangeListType(dataItems));
            return this.ExecuteSql(this.ChangeListType(dataItems), sql, this._connection, this._transaction);
        }

        public DatabaseOperationResult Delete(List<object> dataItems)
        {
            this.CheckConnection();
            var sql = this.GetDeleteSql();
            this.FillDictionary(this.ChangeListType(dataItems));
            return this.ExecuteSql(this.ChangeListType(dataItems), sql, this._connection, this._transaction);
        }

        private List<I_1095_B> ChangeListType(List<object> objects)
        {
            var t = typeof(I_1095_B);
            // Items not implementing I_1095_B are dropped without error, so a mixed list only acts
            // on its 1095-B entries.
            return objects.Where(q => t.IsAssignableFrom(q.GetType())).Select(q => (I_1095_B)q).ToList();
        }

        public List<object> ExtractOperableItems(List<object> objects)
        {
            var t = typeof(I_1095_B);
            // Uses the same filter as ChangeListType but keeps the items typed as object.
            return objects.Where(q => t.IsAssignableFrom(q.GetType())).ToList();
        }

        private void CheckConnection()
        {
            if (this._connection == null)
                throw new Exception("SetConnection must be called before other methods");
        }

        private void ClearDictionaries()
        {
            this._IdDataObjectDict.Clear();
        }

        private void FillDictionary(List<I_1095_B> dataItems)
        {
            this.ClearDictionaries();
            // The cleared dictionary is replaced by a new one keyed on Id, so lookups only see the
            // current call's items.
            this._IdDataObjectDict = dataItems.ToDictionary(x => x.Id, x => x);
        }

        private DatabaseOperationResult ExecuteData(List<I_1095_B> dataItems, string sql)
        {
            // An already open connection is reused as it is.
            if (this._connection.State == ConnectionState.Closed)
                this._connection.Open();
            using (var cmd = new SqlCommand())
            {
                if(this._transaction != null)
                    cmd.Transaction = this._transaction;
                cmd.Connection = this._connection;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;
                var rowsTable = this.GetDataIntoTableValue(dataItems);
                var rows = new SqlParameter("@rows", SqlDbType.Structured);
                rows.Value = rowsTable;
                // The server-side table type named here must match the column layout produced by
                // GetDataIntoTableValue.
                rows.TypeName = "Forms2023.1095-B_tbl";
                cmd.Parameters.Add(rows);

                try
                {
                    using (var da = new SqlDataAdapter(cmd))
                    {
                        var ds = new DataSet();
                        da.Fill(ds);
                        // Only the first result set is read. A row whose Id was not sent in throws
                        // below, which makes the whole call a failed result, while objects mapped
                        // before that row keep their new values.
                        var dt = ds.Tables[0];
                        foreach(DataRow row in dt.Rows)
                        {
                            var dataObject = this.FindDataObjectUsingDataRow(row);
                            if (dataObject == null) throw new Exception("Value not found when mapping results");
                            this.FillObjectFromDataRow(row, dataObject);
                        }
                    }
                    return new DatabaseOperationResult(true, null, "");
                }
                catch (Exception ex)
                {
                    // A failed result carries the exception and the SQL text; a successful one
                    // carries an empty string.
                    return new DatabaseOperationResult(false, ex, sql);
                }
            }
        }

        private I_1095_B FindDataObjectUsingDataRow(DataRow row)
        {
            // The Id column is cast straight to long, so a column of any other type throws;
            // ExecuteData catches that exception.
            var id = (long)row["Id"];
            if(this._IdDataObjectDict.ContainsKey(id))
                return this._IdDataObjectDict[id];
            return null;
        }
    }
}
