using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Connection to the metrics server: forms and requests for the uploads, the server time
/// and the upload of what was kept in the Logfiles while there was no connection.
/// </summary>
public class Database
{
    /// <summary>
    /// The PlayerPrefs key of the metrics server address.
    /// </summary>
    public const string serverKey = "MetricsServer";

    /// <summary>
    /// The metrics server address when none is set: this machine.
    /// </summary>
    public const string defaultServer = "http://127.0.0.1:5080/metrics";

    const string noConnectionMark = "NoConnection";
    const string dateFormat = "yyyy-MM-dd HH:mm:ss";

    /// <summary>
    /// False when the server could not be reached too many times; no more uploads are tried.
    /// </summary>
    public static bool tryConnection = true;

    /// <summary>
    /// The difference between the server time and the time of this device.
    /// </summary>
    static TimeSpan timeOffset = TimeSpan.Zero;

    /// <summary>
    /// The address of the metrics server.
    /// </summary>
    static string Server
    {
        get { return PlayerPrefs.GetString(serverKey, defaultServer); }
    }

    /// <summary>
    /// Gets the form of an upload.
    /// </summary>
    /// <param name="data">Data.</param>
    /// <param name="action">Action.</param>
    public static WWWForm GetForm(string data, string action)
    {
        WWWForm form = new WWWForm();
        form.AddField("action", action);
        form.AddField("data", data);
        return form;
    }

    /// <summary>
    /// Posts the form to the metrics server.
    /// </summary>
    /// <param name="form">Form.</param>
    public static WWW GetWWW(WWWForm form)
    {
        return new WWW(Server, form);
    }

    /// <summary>
    /// Waits until the request is done, then reports whether it reached the server.
    /// </summary>
    /// <param name="www">The request.</param>
    /// <param name="form">Its form.</param>
    /// <param name="status">Gets true when the server took it.</param>
    /// <param name="wait">Gets false when the request is done.</param>
    /// <param name="log">If set to <c>true</c> the result is logged in debug mode.</param>
    public static IEnumerator ConnectionCoroutine(WWW www, WWWForm form, Action<bool> status, Action<bool> wait, bool log = true)
    {
        while (!www.isDone) {
            yield return null;
        }

        bool ok = string.IsNullOrEmpty(www.error);
        if (log && MetricsController.instance.debug) {
            Debug.Log(ok ? "Metrics uploaded: " + www.text : "Metrics upload failed: " + www.error);
        }
        status(ok);
        wait(false);
    }

    /// <summary>
    /// The line kept in the Logfiles when the server cannot be reached.
    /// </summary>
    /// <param name="data">Data.</param>
    /// <param name="action">Action.</param>
    public static string NoConnectionLog(string data, string action)
    {
        return noConnectionMark + "\t" + action + "\t" + data;
    }

    /// <summary>
    /// The time of a metric, on the server's clock.
    /// </summary>
    public static string GetDateTimeNow()
    {
        return (DateTime.Now + timeOffset).ToString(dateFormat, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Converts the key/value rows to the data string of an upload.
    /// </summary>
    /// <param name="data">Rows of key and value.</param>
    public static string ConvertData(string[,] data)
    {
        List<string> pairs = new List<string>();
        for (int i = 0; i < data.GetLength(0); i++) {
            pairs.Add(data[i, 0] + "=" + data[i, 1]);
        }
        return string.Join(";", pairs.ToArray());
    }

    /// <summary>
    /// Fetches the server time once and keeps its offset to the time of this device.
    /// </summary>
    public void DownloadDatetime()
    {
        if (tryConnection) {
            MetricsController.instance.RemoteStartCoroutine(DownloadDatetimeCoroutine());
        }
    }

    IEnumerator DownloadDatetimeCoroutine()
    {
        WWW www = new WWW(Server);
        while (!www.isDone) {
            yield return null;
        }

        DateTime serverTime;
        if (string.IsNullOrEmpty(www.error) && DateTime.TryParseExact(www.text.Trim(), dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out serverTime)) {
            timeOffset = serverTime - DateTime.Now;
        } else {
            Debug.LogWarning("Error: No server time, using the time of the device!");
        }
    }

    /// <summary>
    /// Sends what the Logfiles kept from times without a connection, and empties them.
    /// </summary>
    public void StartUpload()
    {
        string folder = Path.Combine(Application.persistentDataPath, "Logfiles");
        if (!tryConnection || !Directory.Exists(folder)) {
            return;
        }

        foreach (string file in Directory.GetFiles(folder)) {
            string[] lines = File.ReadAllLines(file);
            File.Delete(file);
            foreach (string line in lines) {
                int mark = line.IndexOf(noConnectionMark + "\t");
                if (mark < 0) {
                    continue;
                }
                string[] entry = line.Substring(mark).Split(new char[] { '\t' }, 3);
                if (entry.Length == 3) {
                    MetricsController.instance.RemoteStartCoroutine(UploadCoroutine(entry[2], entry[1]));
                }
            }
        }
    }

    /// <summary>
    /// Uploads one kept line; it is kept again if the server still cannot be reached.
    /// </summary>
    IEnumerator UploadCoroutine(string data, string action)
    {
        bool status = false;
        bool wait = true;

        WWWForm form = GetForm(data, action);
        MetricsController.instance.RemoteStartCoroutine(ConnectionCoroutine(GetWWW(form), form, delegate(bool value) {
            status = value;
        }, delegate(bool value) {
            wait = value;
        }));

        while (wait) {
            yield return null;
        }

        if (!status) {
            new Logfile(action, "Logfiles", Logfile.LoggingType.Time).WriteToLog(NoConnectionLog(data, action));
        }
    }
}
