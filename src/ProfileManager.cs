/*
 * Keeps the player profiles in a static array and mirrors it to profiles.xml under
 * BuildManager.SettingsPath as UTF-16 XML. Initialize must run first, because it sets the path
 * that SaveProfiles and LoadProfiles use and fills eight default profiles. A missing or unreadable
 * file is overwritten with those defaults, while a successful load swaps in the file's array.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Text;

public static class ProfileManager {
    //Static Variables
    //Storage
    [XmlArray("ProfileList"), XmlArrayItem("Profile")]
    public static Profile[] Profiles;
    public static bool IsInitialized;
    private static String ProfilesPath;
    public static bool    SaveOnQuit = true;

    //Methods
    public static void SaveProfiles()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(Profile[]));
        // Opens with append set to false, so each save replaces the file with just the current
        // array.
        TextWriter textWriter = new StreamWriter(ProfilesPath, false, Encoding.Unicode);
        serializer.Serialize(textWriter, Profiles);
        textWriter.Close();
        UnityEngine.Debug.Log("ProfileManager.SaveProfiles()");
    }
    public static bool LoadProfiles()
    {
        bool result = true;

        XmlSerializer serializer = new XmlSerializer(typeof(Profile[]));
        FileStream fs = null;
        fs = new FileStream(ProfilesPath, FileMode.Open);
        var reader = new System.Xml.XmlTextReader(fs);
        // Clearing the resolver keeps the reader from fetching external entities or DTDs that the
        // XML refers to.
        reader.XmlResolver = null;
        try
        {
            Profile[] profiles = (Profile[])serializer.Deserialize(reader);
            for (int i = 0; i < profiles.Length; i++)
            {
                Profile p = profiles[i];
                // A profile created by another product is logged and replaced by a blank Profile
                // in its slot, so the rest of the file still loads.
                if (p.createdProduct != BuildManager.BaseProduct)
                {
                    UnityEngine.Debug.LogError(string.Format("ProfileManager.LoadProfiles() could not load profile {0}, wrong product ({1}, version: {2})", i, p.createdProduct, p.createdVersion));
                    profiles[i] = new Profile();
                }
            }
            // Profiles is assigned only after every slot is checked. On any exception it keeps its
            // previous contents and the method returns false. The loaded array's length comes from
            // the file and need not be eight.
            Profiles = profiles;
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("Could not load Player Profiles! File corrupted! " + e.Message);
            result = false;
        }
        reader.Close();
        return result;
    }
    public static void Initialize()
    {
        Profiles = new Profile[8];
        for (int i = 0; i < 8; i++)
        {
            Profiles[i] = new Profile();
        }

        ProfilesPath = BuildManager.SettingsPath + "profiles.xml";
        if (!File.Exists(ProfilesPath))
        {
            UnityEngine.Debug.LogWarning("Could not find Player Profiles! Create Profiles File...");
            SaveProfiles();
        }
        else if (!LoadProfiles())
        {
            UnityEngine.Debug.LogWarning("Could not load Player Profiles! Recreate Profiles File...");
            SaveProfiles();
        }
        else
        {
            UnityEngine.Debug.Log("ProfileManager.Initialize() Player Profiles loaded successfully");
        }

        IsInitialized = true;
    }
}
