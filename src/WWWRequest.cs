/*
 * Wraps a WWW request as an IEnumerator so a coroutine can yield on it until the request finishes
 * or a timeout passes. Its properties then expose the result and report an unfinished request as
 * an error.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WWWRequest : IEnumerator
{
    private WWW www;
    private float timeout;
    private float requestDuration;

    public WWWRequest(WWW wwwObj, float timeout)
    {
        if (wwwObj == null) throw new System.ArgumentNullException("www");
        this.www = wwwObj;
        this.timeout = timeout;
    }

    #region Properties

    public string Url
    {
        get { return this.www.url; }
    }

    /// <summary>
    /// A request that has not finished when this is read is reported as "Timeout", so IsCompleted
    /// is false for it.
    /// </summary>
    public string Error
    {
        get { return this.IsDone ? this.www.error : "Timeout"; }
    }

    public string Text
    {
        get { return this.IsCompleted ? this.www.text : null; }
    }

    public byte[] Bytes
    {
        get { return this.www.bytes; }
    }

    public Texture2D Texture
    {
        get { return this.IsCompleted ? this.www.texture : null; }
    }

    public bool IsDone
    {
        get { return this.www.isDone; }
    }

    public bool IsCompleted
    {
        get { return this.IsDone && string.IsNullOrEmpty(Error); }
    }

    /// <summary>
    /// True only when the response body parses as a JSON object whose status value prints as
    /// "success".
    /// </summary>
    public bool IsSuccess
    {
        get
        {
            Dictionary<string, object> values = MiniJSON.Json.Deserialize(this.Text) as Dictionary<string, object>;

            if (values == null || !values.ContainsKey("status") || values["status"] == null) return false;
            else return values["status"].ToString() == "success";
        }
    }

    #endregion

    #region IEnumerator implementation

    /// <summary>
    /// When run as a coroutine, Unity calls this about once per frame, so summing Time.deltaTime
    /// gives the elapsed seconds. Returning false ends the wait, either when the request completes
    /// or once that sum passes timeout.
    /// </summary>
    public bool MoveNext()
    {
        // bail out if our request gets really stuck
        requestDuration += Time.deltaTime;

        return !this.www.isDone && requestDuration <= timeout;
    }

    public void Reset()
    {
        this.www = null;
        this.requestDuration = 0f;
        this.timeout = 0f;
    }

    public object Current
    {
        get { return null; }
    }

    #endregion
}
