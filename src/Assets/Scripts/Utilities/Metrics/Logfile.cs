using System;
using System.IO;
using UnityEngine;

/// <summary>
/// A text file in persistentDataPath/folder, named after the log, that lines are appended to.
/// Used to keep the metrics that could not be sent, so they can be sent later.
/// </summary>
public class Logfile
{
    /// <summary>
    /// What each line of the log starts with.
    /// </summary>
    public enum LoggingType
    {
        Time
    };

    string folderPath;
    string filePath;

    /// <summary>
    /// A log in the file "name.txt" of the folder "folder" in the persistent data path.
    /// </summary>
    public Logfile(string name, string folder, LoggingType type)
    {
        this.folderPath = Path.Combine(Application.persistentDataPath, folder);
        this.filePath = Path.Combine(folderPath, name + ".txt");
    }

    /// <summary>
    /// Appends the line to the log, after the time it is written ("yyyy-MM-dd HH:mm:ss" and a tab).
    /// </summary>
    public void WriteToLog(string line)
    {
        Directory.CreateDirectory(folderPath);
        File.AppendAllText(filePath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + line + Environment.NewLine);
    }
}
