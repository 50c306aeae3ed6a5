// Replacement for the JTool library's phonetic converter, whose readings come from the Windows
// Japanese IME: here the readings come from MeCab (Debian's mecab with mecab-ipadic-utf8).
namespace JTool.Texts;

using System;
using System.Diagnostics;
using System.Linq;
using System.Text;

public class PhoneticConverter
{
    public static PhoneticConverter Japanese { get; } = new PhoneticConverter();

    /// <summary>
    /// HResult of the last failed conversion.
    /// </summary>
    public int LastError { get; private set; }

    /// <summary>
    /// Puts the hiragana reading after each word with kanji, between the marks; a null mark puts
    /// nothing. Returns null when MeCab fails.
    /// </summary>
    public string ToRubyAnnotation(string text, string baseBefore, string baseAfter, string rubyBefore, string rubyAfter)
    {
        try
        {
            StringBuilder result = new StringBuilder();
            int position = 0;
            foreach (string node in Analyze(text))
            {
                string[] fields = node.Split('\t');
                string word = fields[0];
                string reading = ToHiragana(fields[1]);
                int start = text.IndexOf(word, position, StringComparison.Ordinal);
                result.Append(text, position, start - position);
                position = start + word.Length;
                if (!HasKanji(word) || reading.Length == 0 || reading == word)
                {
                    result.Append(word);
                    continue;
                }
                string kana = ToHiragana(word);
                int head = 0;
                while (head < kana.Length && head < reading.Length && kana[head] == reading[head])
                    head++;
                int tail = 0;
                while (tail < kana.Length - head && tail < reading.Length - head
                    && kana[kana.Length - 1 - tail] == reading[reading.Length - 1 - tail])
                    tail++;
                result.Append(word, 0, head).Append(baseBefore).Append(word, head, word.Length - head - tail)
                    .Append(baseAfter).Append(rubyBefore).Append(reading, head, reading.Length - head - tail)
                    .Append(rubyAfter).Append(word, word.Length - tail, tail);
            }
            return result.Append(text, position, text.Length - position).ToString();
        }
        catch (Exception ex)
        {
            LastError = ex.HResult;
            return null;
        }
    }

    /// <summary>
    /// Runs mecab on one line and gives its words, each as the word, a tab and its katakana reading.
    /// </summary>
    private static string[] Analyze(string text)
    {
        ProcessStartInfo info = new ProcessStartInfo("mecab", @"-F ""%m\t%f[7]\n"" -U ""%m\t\n""")
        {
            UseShellExecute = false,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            StandardOutputEncoding = Encoding.UTF8
        };
        using Process mecab = Process.Start(info);
        byte[] input = Encoding.UTF8.GetBytes(text + "\n");
        mecab.StandardInput.BaseStream.Write(input, 0, input.Length);
        mecab.StandardInput.Close();
        string output = mecab.StandardOutput.ReadToEnd();
        mecab.WaitForExit();
        int end = output.LastIndexOf("EOS\n", StringComparison.Ordinal);
        if (end < 0)
            throw new InvalidOperationException("MeCab gave no analysis.");
        return output.Substring(0, end).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
    }

    private static bool HasKanji(string word)
    {
        return word.Any(c => c == '々' || (c >= '\u3400' && c <= '\u9FFF'));
    }

    private static string ToHiragana(string text)
    {
        return new string(text.Select(c => c >= 'ァ' && c <= 'ヶ' ? (char)(c - 0x60) : c).ToArray());
    }
}
