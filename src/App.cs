/*
 * Converts a text file in place, line by line, with the Japanese PhoneticConverter, from inside an
 * invisible form. The form's Activated event runs Process and then closes the form, so
 * Application.Run returns after one pass. Code carries the outcome back: 0 for success, 4 when a
 * line fails to convert, -1 when an exception is thrown.
 */
namespace FuriNoteForm;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using JTool;
using JTool.Texts;

public class App : Form
{
    private IContainer components;

    /// <summary>
    /// Starts at 0 and changes only in Process. Program reads it after Application.Run returns.
    /// </summary>
    public int Code { get; set; }
    public string Filename { get; init; }

    public App(string file)
    {
        this.InitializeComponent();
        Filename = file;
    }

    private void App_Activated(object sender, EventArgs e)
    {
        Process();
        Close();
    }

    private void Process()
    {
        try
        {
            PhoneticConverter converter = PhoneticConverter.Japanese;
            List<string> lines = new List<string>();
            string[] sourceLines = File.ReadAllLines(Filename);

            foreach (string line in sourceLines)
            {
                string result = converter.ToRubyAnnotation(line, null, null, "(", ")");
                // A null result means failure. Conversion stops at the first failing line and
                // prints LastError.
                if (result == null)
                {
                    Console.WriteLine($"HResult: {converter.LastError}");
                    Code = 4;
                    break;
                }
                else
                    lines.Add(result);
            }
            // The file is written only if every line converted, so a failure leaves it unchanged.
            if (Code == 0)
            {
                File.WriteAllLines(Filename, lines);
                Console.WriteLine("Done.");
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("Error: " + ex.Message);
            Code = -1;
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Zero size, zero opacity and no border keep the form unseen; it exists only to raise
    /// Activated.
    /// </summary>
    private void InitializeComponent()
    {
        SuspendLayout();
        AutoScaleDimensions = new SizeF(12F, 26F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(0, 0);
        ControlBox = false;
        FormBorderStyle = FormBorderStyle.None;
        Name = "App";
        Opacity = 0D;
        ShowInTaskbar = false; // 隐藏任务栏
        Activated += App_Activated;
        ResumeLayout(false);
    }
}
