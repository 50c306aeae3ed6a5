/*
 * Runs the FuriNote program as a separate mono process against temporary text files and checks its
 * exit code, console output and resulting files. Run starts the executable from the test output
 * folder, captures standard output as UTF-8 and can point MECABRC at a chosen file for that run
 * only. The tests cover a full conversion with its backup and each error exit code from 1 to 4.
 */
namespace FuriNote.Tests;

using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

/// <summary>
/// Runs FuriNote.exe with mono, as the README does, since Program ends with Environment.Exit.
/// </summary>
public class ProgramTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test writes into its own fresh temporary
    /// folder.
    /// </summary>
    private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

    private static (int Code, string Output) Run(string arguments, string mecabrc = null)
    {
        string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FuriNote.exe");
        ProcessStartInfo info = new ProcessStartInfo("mono", $"\"{exe}\" {arguments}")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
            StandardOutputEncoding = Encoding.UTF8
        };
        if (mecabrc != null)
            info.EnvironmentVariables["MECABRC"] = mecabrc;
        using Process process = Process.Start(info);
        // Reading all output before waiting keeps the child process from blocking on a full pipe.
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return (process.ExitCode, output);
    }

    [Fact]
    public void ConvertsEachLineAndKeepsBackup()
    {
        string file = Path.Combine(folder, "note.txt");
        string[] lines = { "日本語の文章を食べる", "お茶 と ひらがな", "FuriNote 2.0, OK!", "" };
        File.WriteAllLines(file, lines);

        (int code, string output) = Run($"\"{file}\"");

        Assert.Equal(0, code);
        Assert.Contains("Done.", output);
        // Example: for 食べる the MeCab reading たべる shares the ending べる, so only 食 gets (た); lines
        // without kanji stay as written.
        Assert.Equal(new[] { "日本語(にほんご)の文章(ぶんしょう)を食(た)べる", "お茶(ちゃ) と ひらがな", "FuriNote 2.0, OK!", "" },
            File.ReadAllLines(file));
        Assert.Equal(lines, File.ReadAllLines(file + ".bak"));
    }

    [Fact]
    public void FailingConverterLeavesFileUntouched()
    {
        string file = Path.Combine(folder, "note.txt");
        File.WriteAllText(file, "漢字\n");

        (int code, string output) = Run($"\"{file}\"", Path.Combine(folder, "missing.rc"));

        Assert.Equal(4, code);
        Assert.Contains("HResult: ", output);
        Assert.Contains("Error: Conversion failed.", output);
        Assert.Equal("漢字\n", File.ReadAllText(file));
    }

    [Fact]
    public void BadUseEndsWithItsCodeAndMessage()
    {
        (int code, string output) = Run("");
        Assert.Equal(1, code);
        Assert.Contains("Error: Missing file name.", output);
        Assert.Contains("Usage: FuriNote <filename>", output);

        (code, output) = Run($"\"{Path.Combine(folder, "none.txt")}\"");
        Assert.Equal(2, code);
        Assert.Contains("Error: File not exist.", output);

        string file = Path.Combine(folder, "note.txt");
        File.WriteAllText(file, "漢字\n");
        // The backup name is made a symlink into a folder that does not exist, so writing the
        // backup fails.
        Process.Start("ln", $"-s \"{Path.Combine(folder, "no", "such")}\" \"{file}.bak\"").WaitForExit();
        (code, output) = Run($"\"{file}\"");
        Assert.Equal(3, code);
        Assert.Contains("Error: Create backup file failed.", output);
        Assert.Equal("漢字\n", File.ReadAllText(file));
    }
}
