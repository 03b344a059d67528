/*
 * Calls the record endpoint. LoadUserRecord returns an unsent HttpRequest that the caller must run
 * with Send, while SaveUserRecord posts at once and answers through callbacks; both replace an
 * empty uid with "anonymous".
 */
using System;
using System.Collections.Generic;
using DorviRix;
using UnityEngine;

public static class RemoteApi
{
    /// <summary>
    /// Field names must match the reply's JSON keys, since JsonUtility fills them by name.
    /// </summary>
    [Serializable]
    public class Record
    {
        public int id;
        public int race;
        public string uid;
        public string data;
        public string frames;
        public string pubtime;
    }

    public static HttpRequest<List<Record>> LoadUserRecord(string uid, int race)
    {
        if (string.IsNullOrEmpty(uid))
        {
            uid = "anonymous";
        }

        string url = "http://api.runner.example/runner/record.php";
        var request = HttpManager.MakePostRequest<List<Record>>(url);
        request.formData.AddField("uid", uid);
        request.formData.AddField("race", race);
        return request;
    }

    public static void SaveUserRecord(string uid, int race, string data, int frames, System.Action<string> ok, System.Action<int, string> fail = null)
    {
        if (string.IsNullOrEmpty(uid))
        {
            uid = "anonymous";
        }

        string url = "http://api.runner.example/runner/record.php";
        WWWForm form = new WWWForm();
        form.AddField("action", "save");
        form.AddField("uid", uid);
        form.AddField("race", race);
        form.AddField("data", data);
        form.AddField("frames", frames);

        // Four arguments bind to the Post overload without a timeout.
        HttpManager.Post(url, form, ok, fail);
    }
}
