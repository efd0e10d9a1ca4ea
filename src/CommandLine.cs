/*
 * Hides its console window, waits three seconds, then moves each file in a '?'-separated source
 * list to the destination at the same index in a second list and can start a program afterwards.
 * The arguments are the sources, the destinations, the program to launch and the log path. Each
 * step is printed and appended with a timestamp to that log.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

public class CommandLine
{
    public static String logFilePath = "";
    public static void Main(String[] args)
    {
        int SW_HIDE = 0;
        var handle = GetConsoleWindow();
        // Hide
        ShowWindow(handle, SW_HIDE);
        Thread.Sleep(3000);
        // With fewer than four arguments the process exits with code 1 and touches no file.
        if (args.Length>3)
        {
            logFilePath = args[3];

            var SourceFiles = args[0].Split('?');
            var Dests = args[1].Split('?');
            try
            {
                WriteToLogFile("start Update");
                // A destination list shorter than the source list throws IndexOutOfRangeException,
                // which the catch below logs, so the remaining files are not moved.
                for (int i = 0; i <SourceFiles.Length; i++)
                {
                    var SourceFile = SourceFiles[i];
                    var Dest = Dests[i];
                    // File.Move without an overwrite flag throws when the target exists, so an
                    // existing destination is replaced by copying and then deleting the source.
                    if (File.Exists(Dest))
                    {
                        File.Copy(SourceFile, Dest, true);
                        File.Delete(SourceFile);
                    }
                    else
                    {
                        File.Move(SourceFile, Dest);
                    }
                    WriteToLogFile(SourceFile);
                    WriteToLogFile(Dest);
                }

            }
            catch (Exception ex)
            {
                WriteToLogFile(ex.Message);
            }

            // An empty third argument skips the launch, which runs even after a failed move.
            if (args[2].Length > 0)
            {
                WriteToLogFile("start Launch");
                Process pr = new Process();
                try
                {
                    pr.StartInfo.FileName = args[2];
                    pr.Start();
                }
                catch (Exception ex)
                {
                    WriteToLogFile(ex.Message);
                }               
            }
        }
        else
        {
            Environment.Exit(1);
        }
    }
    // 从控制台句柄获得窗口句柄
    [DllImport("kernel32.dll", EntryPoint = "GetConsoleWindow")]
    static extern IntPtr GetConsoleWindow();
    [DllImport("user32.dll", EntryPoint = "ShowWindow")]
    static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

    static void WriteToLogFile(string text)
    {
        Console.WriteLine(text);
        // The log is opened in append mode and closed after each line, so earlier runs stay in it.
        using (StreamWriter writer = new StreamWriter(logFilePath, true))
        {
            writer.WriteLine(DateTime.Now.ToString() + " - " + text);
        }
    }
}
