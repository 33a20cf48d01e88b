// Stand-in for the Unity engine: WWW (no connection is made; the addresses are recorded), AssetBundle and SystemInfo.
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

        /// <summary>Always null: nothing is loaded.</summary>
        public AssetBundle assetBundle
        {
            get { return null; }
        }

        /// <summary>
        /// Escapes a text for use in an address (space as '+', others as %xx).
        /// </summary>
        public static string EscapeURL(string s)
        {
            return HttpUtility.UrlEncode(s);
        }

        /// <summary>
        /// Undoes EscapeURL.
        /// </summary>
        public static string UnEscapeURL(string s)
        {
            return HttpUtility.UrlDecode(s);
        }
    }

    /// <summary>
    /// A file of assets loaded at run time. No bundle files are read here.
    /// </summary>
    public sealed class AssetBundle : Object
    {
        internal Object[] m_Contents = new Object[0];

        internal AssetBundle()
        {
        }

        /// <summary>
        /// Always null: bundle files are not read here.
        /// </summary>
        public static AssetBundle LoadFromFile(string path)
        {
            return null;
        }

        /// <summary>
        /// Every asset in the bundle.
        /// </summary>
        public Object[] LoadAll()
        {
            return (Object[])m_Contents.Clone();
        }

        /// <summary>
        /// Releases the bundle; with true, the assets loaded from it are destroyed too.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                for (int i = 0; i < m_Contents.Length; i++)
                {
                    Object.DestroyNow(m_Contents[i]);
                }
            }
            m_Contents = new Object[0];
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

        /// <summary>The name of the device.</summary>
        public static string deviceName
        {
            get { return "stand-in"; }
        }

        /// <summary>The operating system.</summary>
        public static string operatingSystem
        {
            get { return "Linux"; }
        }

        /// <summary>The name of the graphics device.</summary>
        public static string graphicsDeviceName
        {
            get { return "stand-in graphics"; }
        }
    }
}
