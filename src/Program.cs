/*
 * Checks the file argument, backs the file up as file plus ".bak", runs the hidden App form to
 * convert it, and returns App's Code. Each failure prints its message and calls Environment.Exit,
 * so no later step runs.
 */
namespace FuriNoteForm;

using System;
using System.IO;
using System.Windows.Forms;

internal static class Program
{
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    private static int Main(string[] args)
    {
        // ShowUsage exits the process, so args[0] is read only when an argument exists.
        if (args.Length == 0)
            ShowUsage(1);

        string file = args[0];

        if (string.IsNullOrWhiteSpace(file))
            ShowUsage(1);

        if (!File.Exists(file))
            ShowUsage(2);

        try
        {
            // The copy is made before conversion rewrites the file, and any older backup is
            // overwritten.
            File.Copy(file, file + ".bak", true);
        }
        catch
        {
            ShowError(3);
        }

        ApplicationConfiguration.Initialize();
        App app = new App(file);
        Application.Run(app);
        // A non-zero Code exits here, so the return below is reached only with 0. With -1,
        // GetErrorMessage returns null, nothing is printed, and the exit code is -1.
        if (app.Code != 0)
            ShowError(app.Code);
        return app.Code;
    }

    static void ShowError(int error)
    {
        Console.Write(GetErrorMessage(error));
        Environment.Exit(error);
    }

    static void ShowUsage(int error)
    {
        Console.Write(GetErrorMessage(error));
        Console.WriteLine("\r\nUsage: FuriNote <filename>\r\n");
        Environment.Exit(error);
    }

    static string GetErrorMessage(int code)
    {
        return code switch
        {
            1 => "Error: Missing file name.\n",
            2 => "Error: File not exist.\n",
            3 => "Error: Create backup file failed.\n",
            4 => "Error: Conversion failed.\n",
            _ => null
        };
    }
}
