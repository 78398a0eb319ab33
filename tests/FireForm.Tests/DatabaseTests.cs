using System.Data.SqlClient;
using FireFormData.Forms2023;
using FireFormInterfaces;
using SqlServer;

namespace FireForm.Tests;

/// <summary>
/// Starts the SQL Server stand-in on a free port with the project's schema.
/// </summary>
public sealed class SqlServerFixture : IDisposable
{
    private readonly TdsServer _server;

    public SqlServerFixture()
    {
        // The schema file is read from the test output directory, so it has to be copied there
        // with the build.
        _server = new TdsServer(Database.FromSchema(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "1095-B.sql"))));
        _server.Start(0);
        ConnectionString = $"Server=127.0.0.1,{_server.Port};User Id=test;Password=test;Encrypt=false";
    }

    public string ConnectionString { get; }

    public void Dispose() => _server.Dispose();
}

/// <summary>
/// Adapts a SqlConnection and an optional SqlTransaction to IDatabaseConnection. Transaction stays
/// null for calls that run outside a transaction.
/// </summary>
internal record TestConnection(SqlConnection Connection, SqlTransaction Transaction = null) : IDatabaseConnection;

public class DatabaseTests(SqlServerFixture server) : IClassFixture<SqlServerFixture>
{
    private _1095_B_DatabaseOperations Operations(SqlConnection connection, SqlTransaction transaction = null)
    {
        var operations = new _1095_B_DatabaseOperations();
        operations.SetConnection(new TestConnection(connection, transaction));
        return operations;
    }

    private Form1095B Load(long id, Action<_1095_B_DatabaseOperations> setUp = null)
    {
        // A fresh connection for each load means the read never runs inside another test's open
        // transaction.
        using var connection = new SqlConnection(server.ConnectionString);
        var operations = Operations(connection);
        setUp?.Invoke(operations);
        var form = new Form1095B { Id = id };
        // The form comes back filled in place, so the caller reads its properties after this call.
        Assert.True(operations.Select([form]).Success);
        return form;
    }

    [Fact]
    public void InsertThenSelectBringsBackEveryKindOfValue()
    {
        var form = FormTests.ValidForm(101);
        form.Corrected_ = false;
        form.Covered_DOB2_ = new DateTime(1985, 3, 14);
        using (var connection = new SqlConnection(server.ConnectionString))
        {
            Assert.True(Operations(connection).Insert([form]).Success);
        }

        var loaded = Load(101);

        Assert.Equal("Prairie Health", loaded.Issuer_Name_);
        Assert.Equal("123-45-6789", loaded.SSN_TIN_);
        Assert.Null(loaded.Issuer_Email_);
        Assert.True(loaded.Covered_all_12_months1_);
        Assert.False(loaded.Corrected_);
        Assert.Null(loaded.Void_);
        Assert.Equal(new DateTime(1985, 3, 14), loaded.Covered_DOB2_);
    }

    [Fact]
    public void UpdateChangesAndDeleteRemovesAStoredForm()
    {
        var form = FormTests.ValidForm(102);
        using (var connection = new SqlConnection(server.ConnectionString))
        {
            var operations = Operations(connection);
            Assert.True(operations.Insert([form]).Success);
            form.Issuer_Name_ = "Renamed Plan";
            form.Covered_all_12_months1_ = null;
            Assert.True(operations.Update([form]).Success);
        }
        var updated = Load(102);
        Assert.Equal("Renamed Plan", updated.Issuer_Name_);
        Assert.Null(updated.Covered_all_12_months1_);

        using (var connection = new SqlConnection(server.ConnectionString))
        {
            Assert.True(Operations(connection).Delete([new Form1095B { Id = 102 }]).Success);
        }
        Assert.Null(Load(102).Issuer_Name_);
    }

    [Fact]
    public void InsertingAnExistingIdFailsWithItsSql()
    {
        using var connection = new SqlConnection(server.ConnectionString);
        var operations = Operations(connection);
        Assert.True(operations.Insert([FormTests.ValidForm(103)]).Success);

        // The batch holds a new id, 104, then the duplicate 103. The call fails with a
        // SqlException, and the failing statement is kept in result.Sql.
        var result = operations.Insert([FormTests.ValidForm(104), FormTests.ValidForm(103)]);

        Assert.False(result.Success);
        Assert.IsType<SqlException>(result.Exception);
        Assert.Contains("[Forms2023].[1095-B]", result.Sql);
        // No row for 104 remains either, so the part of the batch that came before the duplicate
        // is not kept.
        Assert.Null(Load(104).Issuer_Name_);
    }

    [Fact]
    public void ThousandsOfFormsGoInByChunksAndLoadBack()
    {
        // Range(1000, 1200) gives ids 1000 to 2199, enough forms that Insert and Select have to
        // split the work into chunks.
        var forms = Enumerable.Range(1000, 1200).Select(i => (object)FormTests.ValidForm(i)).ToList();
        using var connection = new SqlConnection(server.ConnectionString);
        var operations = Operations(connection);

        Assert.True(operations.Insert(forms).Success);

        var loaded = Enumerable.Range(1000, 1200).Select(i => (object)new Form1095B { Id = i }).ToList();
        Assert.True(operations.Select(loaded).Success);
        Assert.All(loaded, f => Assert.Equal("Prairie Health", ((Form1095B)f).Issuer_Name_));
    }

    [Fact]
    public void RolledBackTransactionLeavesNothing()
    {
        using (var connection = new SqlConnection(server.ConnectionString))
        {
            connection.Open();
            using var transaction = connection.BeginTransaction();
            var operations = Operations(connection, transaction);
            Assert.True(operations.Insert([FormTests.ValidForm(105)]).Success);
            var inside = new Form1095B { Id = 105 };
            // The uncommitted row is visible through the same connection and transaction.
            Assert.True(operations.Select([inside]).Success);
            Assert.Equal("Prairie Health", inside.Issuer_Name_);
            // Rolled back before the using block closes the connection, so the stored row goes
            // away through the rollback and not through a dropped session.
            transaction.Rollback();
        }

        Assert.Null(Load(105).Issuer_Name_);
    }

    [Fact]
    public void EncryptedTinIsStoredEncryptedAndLoadsBackDecrypted()
    {
        static string Encrypt(string s) => "enc:" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(s));
        static string Decrypt(string s) => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(s[4..]));
        using (var connection = new SqlConnection(server.ConnectionString))
        {
            var operations = Operations(connection);
            operations.SetEncryptionMethods(Encrypt, Decrypt);
            Assert.True(operations.Insert([FormTests.ValidForm(106)]).Success);
        }

        // Loading without decryption methods gives the stored text unchanged, which is "enc:"
        // followed by the base64 of the TIN.
        Assert.Equal(Encrypt("123-45-6789"), Load(106).SSN_TIN_);
        var decrypted = Load(106, o => o.SetEncryptionMethods(Encrypt, Decrypt));
        Assert.Equal("123-45-6789", decrypted.SSN_TIN_);
        // A second TIN field of the form is decrypted as well.
        Assert.Equal("123456789", decrypted.Covered_SSN_TIN1_);
    }

    [Fact]
    public void CallsNeedAConnectionAndKeepOnlyFormsOf1095B()
    {
        var operations = new _1095_B_DatabaseOperations();

        // With no connection set, Select throws; Assert.Throws demands exactly Exception, not a
        // subclass.
        Assert.Throws<Exception>(() => operations.Select([new Form1095B()]));
        var form = new Form1095B();
        // Only the Form1095B instance is kept; the string and the int are dropped.
        Assert.Equal([form], operations.ExtractOperableItems(["text", form, 5]));
    }
}
