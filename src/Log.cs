/*
 * Writes tagged messages both to the Unity console and to per-id, per-type text files in the
 * current working directory. Open writers are cached in a static table keyed as id, underscore,
 * type name. Any Write or WriteError call creates the table and the file on first use, so Create
 * need not be called first. Each message is flushed at once, and Clear disposes the writers and
 * empties the table.
 */
using UnityEngine;
 using System;
using System.IO;
using System.Collections.Generic;

public static class Log
{
    /// <summary>
    /// Keys look like "net_Info"; several keys can share one writer, as Create shows.
    /// </summary>
    static Dictionary<String, StreamWriter> writers;

    public static void Create(string id, LogType type)
    {
        if (writers == null)
            writers = new Dictionary<String, StreamWriter>();

        string str = id + "_" + type.ToString();

        // Deleting first makes each log start fresh instead of appending to an earlier run's file.
        File.Delete(str + ".txt");
        StreamWriter writer = File.CreateText(str + ".txt");
        if (!writers.ContainsKey(str))
            writers.Add(str, writer);

        // An Info log also claims the Error key for the same id unless it is taken: after
        // Create("net", LogType.Info), WriteError("net", ...) writes into net_Info.txt rather than
        // a separate net_Error.txt.
        string str2 = id + "_" + LogType.Error.ToString();
        if (type == LogType.Info && !writers.ContainsKey(str2))
            writers.Add(str2, writer);

        writers[str].WriteLine("Start Log: " + DateTime.Now.ToString() + ", ID: " + id + ", Type: " + type.ToString() + "\n");
    }

    public static void Write(string id, LogType type, string msg, UnityEngine.Object obj)
    {
        if (type == LogType.Error)
            UnityEngine.Debug.LogError(id + ": " + msg, obj);
        else
            UnityEngine.Debug.Log(id + ": " + msg, obj);

        if (writers == null)
            writers = new Dictionary<String, StreamWriter>();

        if (!writers.ContainsKey(id + "_" + type.ToString()))
            Create(id, type);

        // obj must not be null, because its name is read for the file line.
        writers[id + "_" + type.ToString()].WriteLine("[{0}] {1}, Object: {2} {3}", type, msg, obj.name, obj.ToString());
        writers[id + "_" + type.ToString()].Flush();
    }

    public static void Write(string id, LogType type, string msg)
    {
        if(type == LogType.Error)
            UnityEngine.Debug.LogError(id + ": " + msg);
        else
            UnityEngine.Debug.Log(id + ": " + msg);

        if (writers == null)
            writers = new Dictionary<String, StreamWriter>();

        if (!writers.ContainsKey(id + "_" + type.ToString()))
            Create(id, type);

        writers[id + "_" + type.ToString()].WriteLine("[{0}] {1}", type, msg);
        writers[id + "_" + type.ToString()].Flush();
    }

    public static void WriteError(string id, string msg)
    {
        UnityEngine.Debug.LogError(id + ": " + msg);

        if (writers == null)
            writers = new Dictionary<String, StreamWriter>();

        if (!writers.ContainsKey(id + "_" + LogType.Error.ToString()))
            Create(id, LogType.Error);

        writers[id + "_" + LogType.Error.ToString()].WriteLine("[{0}] {1}", LogType.Error, msg);
        writers[id + "_" + LogType.Error.ToString()].Flush();
    }

    public static void WriteError(string id, string msg, UnityEngine.Object obj)
    {
        UnityEngine.Debug.LogError(id + ": " + msg, obj);

        if (writers == null)
            writers = new Dictionary<String, StreamWriter>();

        if (!writers.ContainsKey(id + "_" + LogType.Error.ToString()))
            Create(id, LogType.Error);

        writers[id + "_" + LogType.Error.ToString()].WriteLine("[{0}] {1}, Object: {2} {3}", LogType.Error, msg, obj.name, obj.ToString());
        writers[id + "_" + LogType.Error.ToString()].Flush();
    }

    /// <summary>
    /// Closes all writers and removes them from the table.
    /// </summary>
    public static void Clear()
    {
        // After Clear, the next write for a key calls Create again, which deletes the file the
        // earlier writer produced.
        if (writers != null)
        {          
            foreach (StreamWriter w in writers.Values)
                w.Dispose();
            writers.Clear();
        }
    }
}
