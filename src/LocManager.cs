using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Localisation: the texts of the language XML by key, plus money and time formatting.
/// A language file is read with System.IO and has the form
/// &lt;loc&gt;&lt;entry key="menu.btn.ok"&gt;OK&lt;/entry&gt;...&lt;/loc&gt;; "{0}" in a text takes the values the code formats in.
/// </summary>
public static class LocManager
{
    /// <summary>
    /// The texts by key. A key that is not there reads as the key itself (logged once).
    /// </summary>
    public static LocTable loc = new LocTable();

    /// <summary>
    /// True once Initialize has read the language file.
    /// </summary>
    public static bool isReady;

    /// <summary>
    /// Strings not allowed in names the player types (they are used in file names).
    /// </summary>
    public static string[] filterChars = new string[] { "\\", "/", ":", "*", "?", "\"", "<", ">", "|" };

    /// <summary>
    /// Reads the English language file, english.xml in the build's package folder (once; later
    /// calls keep the texts).
    /// </summary>
    public static void Initialize()
    {
        if (isReady) return;

        AddLocXML(BuildManager.PackagePath + "english.xml", "", null);
        isReady = true;
        Debug.Log("LocManager.Initialize() texts: " + loc.texts.Count);
    }

    /// <summary>
    /// Adds the entries of a language file, each key with prefix put before it, to target
    /// (null: to loc). A later entry replaces an earlier one with the same key. A missing file is
    /// logged and skipped.
    /// </summary>
    public static void AddLocXML(string path, string prefix, Dictionary<string, string> target)
    {
        if (target == null)
            target = loc.texts;
        if (!File.Exists(path))
        {
            Debug.LogWarning("LocManager.AddLocXML() no language file at " + path);
            return;
        }

        XmlDocument doc = new XmlDocument();
        doc.Load(path);
        foreach (XmlNode node in doc.DocumentElement.ChildNodes)
        {
            XmlElement entry = node as XmlElement;
            if (entry == null || !entry.HasAttribute("key"))
                continue;
            target[prefix + entry.GetAttribute("key")] = entry.InnerText;
        }
    }

    /// <summary>
    /// A money amount in whole euros with thousands separators, e.g. 1250 gives "€1,250" and -25
    /// gives "-€25".
    /// </summary>
    public static string GetCurrency(float value)
    {
        double amount = Math.Round(value);
        return (amount < 0 ? "-" : "") + "€" + Math.Abs(amount).ToString("#,0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A price with three decimals, as fuel is priced, e.g. 1.359 gives "€1.359".
    /// </summary>
    public static string GetCurrencyDetail(float value)
    {
        return (value < 0 ? "-" : "") + "€" + Math.Abs(value).ToString("#,0.000", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A span of seconds as "m:ss", or "h:mm:ss" from one hour on; e.g. 3600 gives "1:00:00" and
    /// 59 gives "0:59".
    /// </summary>
    public static string GetTime(float seconds)
    {
        int total = Mathf.Max(0, (int)seconds);
        int hours = total / 3600;
        int minutes = total / 60 % 60;
        int secs = total % 60;
        if (hours > 0)
            return string.Format("{0}:{1:00}:{2:00}", hours, minutes, secs);
        return string.Format("{0}:{1:00}", minutes, secs);
    }

    /// <summary>
    /// The text table behind loc.
    /// </summary>
    public class LocTable
    {
        internal Dictionary<string, string> texts = new Dictionary<string, string>();
        private HashSet<string> reported = new HashSet<string>();

        /// <summary>
        /// The text for key; the key itself when there is none (a null key gives "").
        /// </summary>
        public string this[string key]
        {
            get
            {
                if (key == null) return string.Empty;
                string text;
                if (texts.TryGetValue(key, out text))
                    return text;
                if (reported.Add(key))
                    Debug.LogWarning("LocManager: no text for key " + key);
                return key;
            }
        }
    }
}
