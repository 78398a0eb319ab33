// Does the host program's part for the 1095-B classes: reads forms from a JSON file and hands
// them to the classes that the host would find by their attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using FireFormData.Forms2023;

if (args.Length < 2)
{
    Console.Error.WriteLine("usage: validate FILE");
    return 2;
}

var forms = JsonSerializer.Deserialize<List<Form1095B>>(File.ReadAllText(args[1]));

switch (args[0])
{
    case "validate":
        foreach (var form in forms)
        {
            var result = form.Validate();
            Console.WriteLine($"{result.Id}\t{(result.IsValid ? "valid" : "invalid")}\t{result.Message}");
        }
        return 0;
    default:
        Console.Error.WriteLine($"unknown command: {args[0]}");
        return 2;
}
