// Stand-in for the Unity engine: WWW (no connection is made; the addresses are recorded) and SystemInfo.
using System;
using System.Collections.Generic;
using System.Web;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>The addresses of the WWW requests made, in order (nothing is fetched).</summary>
        public static readonly List<string> WWWRequests = new List<string>();
    }

    /// <summary>
    /// A web request. No connection is made here: the address is recorded and the request is done
    /// at once with the error "no network" and no content.
    /// </summary>
    public sealed class WWW
    {
        readonly string m_Url;

        /// <summary>
        /// Records the address (EngineHost.WWWRequests); nothing is fetched.
        /// </summary>
        public WWW(string url)
        {
            m_Url = url;
            EngineHost.WWWRequests.Add(url);
        }

        /// <summary>The address asked for.</summary>
        public string url
        {
            get { return m_Url; }
        }

        /// <summary>Always true: the request ends at once.</summary>
        public bool isDone
        {
            get { return true; }
        }

        /// <summary>1: the request ends at once.</summary>
        public float progress
        {
            get { return 1f; }
        }

        /// <summary>Always "no network".</summary>
        public string error
        {
            get { return "no network"; }
        }

        /// <summary>Always empty.</summary>
        public string text
        {
            get { return ""; }
        }

        /// <summary>Always empty.</summary>
        public byte[] bytes
        {
            get { return new byte[0]; }
        }

        /// <summary>
        /// Escapes a text for use in an address (space as '+', others as %xx).
        /// </summary>
        public static string EscapeURL(string s)
        {
            return HttpUtility.UrlEncode(s);
        }

    }

    /// <summary>
    /// Facts about the machine, as fixed plain values.
    /// </summary>
    public static class SystemInfo
    {
        /// <summary>Main memory in megabytes: 8192.</summary>
        public static int systemMemorySize
        {
            get { return 8192; }
        }

        /// <summary>Graphics memory in megabytes: 1024.</summary>
        public static int graphicsMemorySize
        {
            get { return 1024; }
        }

        /// <summary>The number of processors of this machine.</summary>
        public static int processorCount
        {
            get { return Environment.ProcessorCount; }
        }

    }
}
