// Does the host program's part for the 1095-B classes: reads forms from a JSON file and hands
// them to the classes that the host would find by their attributes.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using FireFormData.Forms2023;
using FireFormInterfaces;

// Reads a list of 1095-B forms from the JSON file in the second argument and runs the command
// named by the first: validate, one database operation, or print to a printer or a PDF file.
// FindClass locates the database and print classes by reflection and needs exactly one matching
// class. Activator then creates each class with its parameterless constructor. Exit code 2 means
// bad arguments, 1 means a failed database operation, and 0 means success.
if (args.Length < 2)
{
    Console.Error.WriteLine("usage: validate FILE | insert|select|update|delete FILE CONNECTIONSTRING"
        + " | pdf FILE LAYOUT OUT.pdf [OPTIONS] | print FILE LAYOUT [OPTIONS]"
        + "\nOPTIONS: --draft --kind SingleForm|RecipientCopy --type LaserScoring|Professional");
    return 2;
}

var forms = JsonSerializer.Deserialize<List<Form1095B>>(File.ReadAllText(args[1]));

switch (args[0])
{
    case "validate":
        // Each form prints as Id, validity and message separated by tabs, and the exit code stays
        // 0 even when forms are invalid.
        foreach (var form in forms)
        {
            var result = form.Validate();
            Console.WriteLine($"{result.Id}\t{(result.IsValid ? "valid" : "invalid")}\t{result.Message}");
        }
        return 0;
    // The when clause covers all four names, so a database command with any argument count other
    // than three falls to the default case.
    case "insert" or "select" or "update" or "delete" when args.Length == 3:
        var operations = (IDatabaseOperations)Activator.CreateInstance(FindClass<IDatabaseOperations, DataOperationsAttribute>(typeof(Form1095B).Assembly));
        using (var connection = new SqlConnection(args[2]))
        {
            // The operations run on the host's open connection with no transaction, and the
            // connection is disposed when this block ends.
            operations.SetConnection(new HostConnection(connection));
            // A select fills new forms that hold only the Ids of the file's forms.
            var items = args[0] == "select" ? forms.Select(f => (object)new Form1095B { Id = f.Id }).ToList() : forms.Cast<object>().ToList();
            var outcome = args[0] switch
            {
                "insert" => operations.Insert(items),
                "select" => operations.Select(items),
                "update" => operations.Update(items),
                _ => operations.Delete(items),
            };
            // On failure the exception message, if any, and the reported SQL are printed, and the
            // exit code is 1.
            if (!outcome.Success)
            {
                Console.WriteLine($"{args[0]} failed: {outcome.Exception?.Message}\nSQL: {outcome.Sql}");
                return 1;
            }
            Console.WriteLine(args[0] == "select" ? JsonSerializer.Serialize(items.Cast<Form1095B>(), new JsonSerializerOptions { WriteIndented = true }) : $"{args[0]}: success");
        }
        return 0;
    // A pdf command also needs an output path, so its options start at index 4, while print
    // options start at index 3.
    case "pdf" or "print" when args.Length >= (args[0] == "pdf" ? 4 : 3):
        // The layout is the print class whose marker attribute has a FileName equal to the third
        // argument.
        var layout = (IPrint)Activator.CreateInstance(FindClass<IPrint, PrintAttribute>(typeof(FireFormPDF.Generate).Assembly, p => p.FileName == args[2]));
        var options = args.Skip(args[0] == "pdf" ? 4 : 3).ToList();
        // Missing options fall back to SingleForm and LaserScoring, and Enum.Parse throws on any
        // other unknown name.
        var parameters = new PrintParameters
        {
            IsDraft = options.Contains("--draft"),
            FormKind = Enum.Parse<PrintParameters.FormKindEnum>(Option(options, "--kind") ?? "SingleForm"),
            PrintType = Enum.Parse<PrintParameters.PrintTypeEnum>(Option(options, "--type") ?? "LaserScoring"),
        };
        if (args[0] == "print")
        {
            layout.Print(forms.Cast<object>().ToList(), parameters);
            return 0;
        }
        using (var pdf = layout.PrintToPDF(forms.Cast<object>().ToList(), parameters))
        using (var file = File.Create(args[3]))
        {
            pdf.CopyTo(file);
        }
        Console.WriteLine($"wrote {args[3]}");
        return 0;
    default:
        Console.Error.WriteLine($"unknown command or arguments: {string.Join(" ", args)}");
        return 2;
}

/// <summary>
/// The class of the given kind that serves 1095-B forms of 2023 and bears the marker attribute,
/// found as the host finds it.
/// </summary>
static Type FindClass<TKind, TMarker>(Assembly assembly, Func<TMarker, bool> matches = null) where TMarker : Attribute =>
    assembly.GetTypes().Single(t => typeof(TKind).IsAssignableFrom(t)
        && t.GetCustomAttribute<FormTypeAttribute>()?.FormType == "1095-B"
        && t.GetCustomAttribute<FormYearAttribute>()?.Year == 2023
        && t.GetCustomAttribute<TMarker>() is TMarker marker && (matches == null || matches(marker)));

// Returns the token after the option name, or null when the name is absent or is the last token.
// For example, a trailing --kind gives null, so the default kind is used.
static string Option(List<string> options, string name)
{
    var index = options.IndexOf(name);
    return index >= 0 && index + 1 < options.Count ? options[index + 1] : null;
}

/// <summary>
/// The host's connection: the one it opened, with no transaction.
/// </summary>
record HostConnection(SqlConnection Connection) : IDatabaseConnection
{
    public SqlTransaction Transaction => null;
}
