/*
 * Records gameplay metrics and sends them to a server as key/value tables. Each subclass builds a
 * two-column table, turns it into a payload with Database.ConvertData, and passes it to
 * UploadData. UploadData starts UploadCoroutine on MetricsController, which waits for
 * Database.ConnectionCoroutine to report back. If the request fails, the payload is written to a
 * local log file instead. Every metric adds itself to metricsList when built and is removed by
 * Destroy. Timer differs: it repeats once per second and can switch Database.tryConnection off for
 * all metrics.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Send metrics to the server
/// </summary>
public class Metric
{
    /// <summary>
    /// The type of the metric.
    /// </summary>
    enum MetricType
    {
        Tap
    };

    MetricType metricType;
    /// <summary>
    /// Set by Destroy and read by the Timer loop as one of its stop conditions.
    /// </summary>
    bool destroyed = false;

    /// <summary>
    /// Registers the metric. Should not be used directly.
    /// </summary>
    private Metric()
    {
        // Registration is skipped when no controller exists, so such a metric is never in
        // metricsList and a later Destroy has nothing to remove.
        if (MetricsController.instance != null)
            MetricsController.instance.metricsList.Add(this);
    }

    /// <summary>
    /// Upload the specified value. Base class. Override in subclasses.
    /// </summary>
    /// <param name="value">Value.</param>
    public virtual void Upload(float value)
    {
    }


    /// <summary>
    /// Uploads the data.
    /// </summary>
    /// <param name="data">Data.</param>
    /// <param name="action">Action.</param>
    /// <param name="destroy">If set to <c>true</c> destroy.</param>
    void UploadData(string data, string action = "", bool destroy = true)
    {
        // A request is only started when a controller exists and Database.tryConnection is still
        // true. Otherwise nothing is sent or logged, and the metric is only destroyed when destroy
        // is set.
        if (MetricsController.instance != null && Database.tryConnection) {
            MetricsController.instance.RemoteStartCoroutine(UploadCoroutine(data, action, destroy));
        } else if (destroy) {
            Destroy();
        }
    }

    /// <summary>
    /// Uploads the buy item.
    /// </summary>
    /// <param name="typePayment">Type payment.</param>
    /// <param name="price">Price.</param>
    /// <param name="item">Item.</param>
    public virtual void BuyItem(string typePayment, int price, string item)
    {
    }

    /// <summary>
    /// Uploads the end.
    /// </summary>
    public virtual void End()
    {
    }

    /// <summary>
    /// Destroys the metric.
    /// </summary>
    void Destroy()
    {
        destroyed = true;
        if (MetricsController.instance != null)
            MetricsController.instance.metricsList.Remove(this);
    }

    /// <summary>
    /// Uploads the coroutine.
    /// </summary>
    /// <returns>The coroutine.</returns>
    /// <param name="data">Data.</param>
    /// <param name="action">Action.</param>
    /// <param name="destroy">If set to <c>true</c> destroy.</param>
    public IEnumerator UploadCoroutine(string data, string action, bool destroy = true)
    {
        // The log file is prepared before the request so a failed upload has somewhere to be
        // written.
        Logfile logfile = new Logfile(action, "Logfiles", Logfile.LoggingType.Time);

        bool status = false;
        bool wait = true;

        WWWForm form = Database.GetForm(data, action);
        WWW www = Database.GetWWW(form);

        // The request runs as a separate coroutine on the controller. It reports through two
        // callbacks: the first stores success in status, and the second ends the wait below once
        // it passes false.
        MetricsController.instance.RemoteStartCoroutine(Database.ConnectionCoroutine(www, form, delegate(bool value) {
            status = value;
        }, delegate(bool value) {
            wait = value;
        }));

        // Polls once per frame until the wait callback clears the flag, so status is only read
        // after the request has finished.
        while (wait) {
            yield return null;
        }

        // On failure the payload and action are written through Database.NoConnectionLog, so the
        // data stays in the log file.
        if (!status) {
            Debug.LogWarning("Error: No connection, writing to .txt-file!");
            logfile.WriteToLog(Database.NoConnectionLog(data, action));
        }
        // Runs after both success and failure, so the metric leaves metricsList whatever the
        // outcome.
        if (destroy) Destroy();
    }


    /// <summary>
    /// The metric for the Timer.
    /// </summary>
    public class Timer : Metric
    {
        /// <summary>
        /// Instantiates a new timer.
        /// </summary>
        public Timer()
        {

            // The loop starts as soon as the Timer is built, which needs
            // MetricsController.instance to exist at that moment.
            MetricsController.instance.RemoteStartCoroutine(TimerCoroutine());
        }

        /// <summary>
        /// The coroutine, that is started at the start of the Timer.
        /// </summary>
        public IEnumerator TimerCoroutine()
        {
            Logfile logfile = new Logfile("Timer", "Logfiles", Logfile.LoggingType.Time);
            string convertedData = string.Empty;

            bool status = false;
            bool wait = true;

            // Counts failed uploads in a row; any success resets it to zero.
            int lostConnectionCounter = 0;

            // Exits once destroyed is set or tryConnection is false, including when this loop
            // switches it off itself.
            while (!destroyed && Database.tryConnection) {
                // The previous tick's callback left wait false, so it must be set again or the
                // inner loop would not wait for this request.
                wait = true;
                // Rebuilt every tick so the timestamp and in-game time describe this moment.
                string[,] data = {
                    { "Time", Database.GetDateTimeNow() },
                    { "Ingame", Time.time.ToString() }
                };
                convertedData = Database.ConvertData(data);

                WWWForm form = Database.GetForm(convertedData, "Timer");
                WWW www = Database.GetWWW(form);

                MetricsController.instance.RemoteStartCoroutine(Database.ConnectionCoroutine(www, form, delegate(bool value) {
                    status = value;
                }, delegate(bool value) {
                    wait = value;
                }, false));

                while (wait) {
                    yield return null;
                }

                if (!status) {
                    logfile.WriteToLog(Database.NoConnectionLog(convertedData, "Timer"));
                    Debug.LogWarning("Error: Writing to .txt-file!");

                    lostConnectionCounter++;
                } else {
                    lostConnectionCounter = 0;
                    if (PlayerPrefs.HasKey("LostConnection")) {
                        PlayerPrefs.DeleteKey("LostConnection");
                    }
                }

                // For example, 25 failed ticks in a row stop all further connection attempts. The
                // loop then ends at its next check, and UploadData stops starting requests.
                if (lostConnectionCounter >= 25) {
                    Database.tryConnection = false;
                    Debug.LogError("No connection");
                    // Counts connection shutdowns across sessions: it reads the stored value, or 0
                    // if none exists, and adds 1. The key is deleted on the next successful Timer
                    // upload.
                    PlayerPrefs.SetInt("LostConnection", (PlayerPrefs.HasKey("LostConnection") ? PlayerPrefs.GetInt("LostConnection") : 0) + 1);
                }

                // The pause comes after the request finishes, so ticks are at least one second
                // plus the request time apart.
                yield return new WaitForSeconds(1);
            }
        }
    }

    /// <summary>
    /// The metric for the Zoom.
    /// </summary>
    public class Zoom : Metric
    {
        float initialZoom;
        float initialTime;

        public Zoom(float zoom)
        {
            this.initialZoom = zoom;
            // Start time kept so Upload can report the duration and both in-game times.
            this.initialTime = Time.time;
        }

        public override void Upload(float value)
        {
            // ZoomChange is the start zoom minus the new one; for example, 5 zoomed to 3 gives 2.
            string[,] data = {
                { "Time", Database.GetDateTimeNow() },
                { "InitialIngame", initialTime.ToString() },
                { "Ingame", Time.time.ToString() },
                { "IngameDuration", (Time.time - initialTime).ToString() },
                { "Scene", Application.loadedLevelName },
                { "InitialZoom", initialZoom.ToString() },
                { "Zoom", value.ToString() },
                { "ZoomChange", (initialZoom - value).ToString() }
            };
            UploadData(Database.ConvertData(data), "Zoom", true);
        }
    }

    /// <summary>
    /// The metric for the Changing Scenes.
    /// </summary>
    public class ChangeScene : Metric
    {
        string fromScene;
        string toScene;

        public ChangeScene(string scene, string newScene)
        {
            this.fromScene = scene;
            this.toScene = newScene;
            // Sends straight from the constructor, and by default destroys itself once the upload
            // ends.
            Upload();
        }

        void Upload()
        {
            string[,] data = {
                { "Time", Database.GetDateTimeNow() },
                { "Ingame", Time.time.ToString() },
                { "FromScene", fromScene },
                { "ToScene", toScene}
            };
            UploadData(Database.ConvertData(data), "ChangeScene");
        }
    }

    /// <summary>
    /// The metric for the character positions.
    /// </summary>
    public class CharacterPosition : Metric
    {
        public CharacterPosition(int x, int y, string unit, bool ai = false)
        {
            // Round is currentTurn halved with integer division; for example, turn 5 gives round
            // 2.
            Upload(x, y, unit, BattlefieldInteractions.GetBattlefieldInteractions().currentTurn / 2);
        }

        void Upload(int x, int y, string unit, int round)
        {
            string[,] data = {
                { "Time", Database.GetDateTimeNow() },
                { "Ingame", Time.time.ToString() },
                { "UnitType", unit },
                { "PositionX", x.ToString() },
                { "PositionY", y.ToString() },
                { "Round", round.ToString() },
                { "Scene", Application.loadedLevelName}
            };
            UploadData(Database.ConvertData(data), "CharacterPosition");
        }
    }

    /// <summary>
    /// Records how long a shop category stays open, and sends a separate record for each purchase.
    /// </summary>
    public class Shop : Metric
    {
        float time;
        string category;

        public Shop(string setCategory)
        {
            this.category = setCategory;
            this.time = Time.time;
        }

        public override void BuyItem(string typePayment, int price, string item)
        {
            UploadItem(typePayment, price, item);
        }

        public override void End()
        {
            // Short visits are dropped. Opened at 10.0 and ended at 10.05, the metric is destroyed
            // unsent; ended at 12.0, it is uploaded with a duration of 2.
            if (time + 0.1f < Time.time) {
                Upload();
            } else {
                Destroy();
            }
        }

        void Upload()
        {
            string[,] data = {
                { "Time", Database.GetDateTimeNow() },
                { "IngameFrom", time.ToString() },
                { "IngameTo", Time.time.ToString() },
                { "IngameDuration", (Time.time - time).ToString() },
                { "Scene", Application.loadedLevelName },
                { "Category", category }
            };
            UploadData(Database.ConvertData(data), "Shop", true);
        }

        void UploadItem(string typePayment, int price, string item)
        {
            string[,] data = {
                { "Time", Database.GetDateTimeNow() },
                { "Ingame", Time.time.ToString() },
                { "Scene", Application.loadedLevelName },
                { "Category", category },
                { "TypePayment", typePayment },
                { "Price", price.ToString() },
                { "Item", item }
            };
            // Uses the default destroy of true, so a purchase record also removes this Shop metric
            // from metricsList and sets destroyed.
            UploadData(Database.ConvertData(data), "BuyItem");
        }
    }

}
