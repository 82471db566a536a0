using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controller to set up the metrics as well as messurements for the download of the time delta.
/// </summary>
public class MetricsController : Singleton<MetricsController>
{
    public bool debug = true;

    public ArrayList metricsList = new ArrayList();

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        // Keeps the metrics list and the coroutines started through this object alive across scene
        // loads.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        Database database = new Database();
        database.DownloadDatetime();
        database.StartUpload();
        // The timer runs for as long as this controller keeps running coroutines.
        new Metric.Timer();
    }

    /// <summary>
    /// Remote access to StartCoroutine() from the MonoBehaviour base class.
    /// </summary>
    /// <param name="coroutine">Coroutine.</param>
    public void RemoteStartCoroutine(IEnumerator coroutine)
    {
        // Metric is not a MonoBehaviour, so its coroutines run on this object and stop if it is
        // disabled or destroyed.
        base.StartCoroutine(coroutine);
    }
}
