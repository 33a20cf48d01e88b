/*
 * Plays the game's audio through one persistent SoundManager object reached via static members:
 * title music, a radio made of Resources clips, interface clicks and one-shot sounds on the
 * player's vehicle. Initialize must run first, because it creates Instance, MusicSource and
 * InterfaceSource, which the other methods use. Volumes come from SettingsManager.Settings on a 0
 * to 100 scale and are scaled by camera distance and cockpit view. Update reapplies volumes each
 * frame and handles the radio keys and track advance, while the music fade and radio loading run
 * as coroutines on Instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Controller/Sound Manager")]
public class SoundManager : MonoBehaviour
{

    //Static Variables
    public static SoundManager Instance;
    public static bool isInitialized = false;
    public static AudioSource InterfaceSource;
    public static AudioSource AmbientSource;
    public static AudioSource MusicSource;
    public static AudioClip titleTrack;
    public bool allowMusic;
    /// <summary>
    /// Overwritten by Initialize: the inspector's _RadioTrackCount on machines with at least 2048
    /// MB of RAM, otherwise 5.
    /// </summary>
    public static int RadioTrackCount = 10;
    public static AudioClip[] RadioTracks;

    public int _RadioTrackCount = 10;
    public AudioClip[] _Sounds;
    /// <summary>
    /// Filled lazily from _Sounds by the Sounds property, keyed by clip name.
    /// </summary>
    private static Dictionary<string, AudioClip> sounds;
    public AudioClip[] _VehicleDefault;
    private static Dictionary<string, AudioClip> vehicleDefault;

    public static string[] Crashs_Prop = { "crash01", "crash02" };
    public static string[] Crashs_Building = { "building01", "building02" };
    public static string[] Crashs_Car = { "accident01", "accident02", "accident03" };

    private static bool isRadioReady = false;
    /// <summary>
    /// True while _Music_Stop fades, so Update does not reset the music volume mid-fade.
    /// </summary>
    private static bool MusicFading = false;

    public static bool RadioOn = false;
    public static int RadioStation = 0;
    public static int RadioStations = 0;

    public static float VolumeSound
    {
        get
        {
            return SettingsManager.Settings.volume_sound / 100;
        }
    }
    public static float VolumeMusic
    {
        get
        {
            return SettingsManager.Settings.volume_music / 100;
        }
    }
    public static float VolumeRadio
    {
        get
        {
            // Radio follows the cockpit-relative volume: ingame_music 30 with VolumeSound_Inside
            // 0.5 gives 0.15.
            return SettingsManager.Settings.ingame_music / 100 * VolumeSound_Inside;
        }
    }

    public static float CameraDistanceFactor
    {
        get
        {
            // Falls linearly from 1 at distance 0 to 0 at distance 20 and stays 0 beyond; a
            // distance of 5 gives 0.75.
            return Mathf.Max(0, 1 - (CameraControl.LookAtDistance / 20f));
        }
    }
    public static float VolumeSound_Outside
    {
        get
        {
            // In the cockpit this is VolumeSound*0.5*2, the full sound volume; outside it is twice
            // the distance-scaled volume. With sound 50 and distance 10, outside gives 0.5*0.5*2 =
            // 0.5.
            return VolumeSound * ((!CameraControl.IsInsideCockpit) ? 1f * CameraDistanceFactor : 0.5f) * 2;
        }
    }
    public static float VolumeSound_Inside
    {
        get
        {
            // Mirrors the outside case: full volume in the cockpit, half the distance-scaled
            // volume outside, which is 0.125 for the same numbers.
            return VolumeSound * ((!CameraControl.IsInsideCockpit) ? 0.5f * CameraDistanceFactor : 1f);
        }
    }

    private static AudioSource _InterfaceSource
    {
        get
        {
            // Falls back to the manager's own source, which is also MusicSource, when no interface
            // source exists.
            return (InterfaceSource == null) ? Instance.audio : InterfaceSource;
        }
    }
    public static AudioSource PlayerSource
    {
        get
        {
            // Uses the collector's audio when Actor.ControlCollector is set, otherwise the
            // driver's.
            return (!Actor.ControlCollector) ? Actor.Driver.Audio : Actor.Collector.Audio;
        }
    }

    public static Dictionary<string, AudioClip> Sounds
    {
        get
        {
            // Built on first access from Instance, so it needs Initialize first; duplicate clip
            // names make Add throw.
            if (sounds == null)
            {
                sounds = new Dictionary<string, AudioClip>();
                foreach (var item in Instance._Sounds)
                {
                    sounds.Add(item.name, item);
                }
            }
            return sounds;
        }
    }
    public static Dictionary<string, AudioClip> VehicleDefault
    {
        get
        {
            if (vehicleDefault == null)
            {
                vehicleDefault = new Dictionary<string, AudioClip>();
                foreach (var item in Instance._VehicleDefault)
                {
                    vehicleDefault.Add(item.name, item);
                }
            }
            return vehicleDefault;
        }
    }

    //Methods
    public static void Initialize()
    {
        if (isInitialized) return;

        // The spawned object survives scene loads. Its own AudioSource becomes the music source,
        // and that source's preset clip becomes the title track.
        Instance = (SoundManager)RuntimeUtil.InstantiateGameObjectWithComponent(BuildManager.SoundManager, typeof(SoundManager));
        DontDestroyOnLoad(Instance.audio);
        DontDestroyOnLoad(Instance.gameObject);

        //Music
        MusicSource = SoundManager.Instance.audio;
        MusicSource.rolloffFactor = 0;

        titleTrack = MusicSource.clip;
        // Music ignores AudioListener.volume, which SettingsManager sets from the sound volume,
        // and takes its level from VolumeMusic instead.
        MusicSource.ignoreListenerVolume = true;
        MusicSource.volume = VolumeMusic;

        //Interface
        InterfaceSource = SoundManager.Instance.gameObject.AddComponent<AudioSource>();
        InterfaceSource.rolloffFactor = 0;

        RadioTrackCount = (SystemInfo.systemMemorySize >= 2048) ? Instance._RadioTrackCount : 5;

        isInitialized = true;
        UnityEngine.Debug.Log("SoundManager.Initialize()");
    }
    public static void LoadIngameTracks()
    {
        // The flag is set before the coroutine starts, so later calls never begin a second load,
        // even while the first is running.
        if (isRadioReady) return;
        isRadioReady = true;
        Instance.StartCoroutine(_LoadRadioTracks());
    }
    private static IEnumerator _LoadRadioTracks()
    {
        var tmp = new List<AudioClip>(RadioTrackCount);

        for (int i = 0; i < RadioTrackCount; i++)
        {
            // Loads one clip per frame from Resources paths Radio/00, Radio/01 and so on, with
            // "d2" padding to two digits, spreading the cost. RadioTracks stays unassigned until
            // all are loaded, and Radio_Start and Radio_Next need it.
            tmp.Add((AudioClip)Resources.Load("Radio/" + i.ToString("d2"), typeof(AudioClip)));

            yield return null;
        }
        RadioTracks = tmp.ToArray();
        RadioStations = RadioTracks.Length;
        // The integer Random.Range excludes its upper bound, so the starting station is a valid
        // index.
        RadioStation = Random.Range(0, RadioStations);

        UnityEngine.Debug.Log("SoundManager.LoadIngameTracks() stations: " + RadioStations);
    }

    private void Update()
    {
        if (!isInitialized) return;

        // Volumes are reapplied every frame so settings changes take effect at once; in game the
        // music source carries the radio.
        if (!MusicFading)
            MusicSource.volume = (StateMachine.EngineState == EngineState.Game) ? VolumeRadio : VolumeMusic;
        if (InterfaceSource)
            InterfaceSource.volume = VolumeSound;
        if (AmbientSource)
            AmbientSource.volume = VolumeSound;

        // Radio keys are handled only with radio enabled, in Truck mode and while not paused.
        if (!SettingsManager.Settings.useRadio) return;
        if (StateMachine.GameMode != GameMode.Truck) return;
        if (StateMachine.GamePaused) return;

        if (Profile.Current.radio)
        {
            if (InputManager.GetExistingControlDown("base.music.next"))
            {
                Radio_Next(true);
            }
            if (InputManager.GetExistingControlDown("base.music.onoff"))
            {
                Profile.Current.radio = false;
                Radio_Stop(true);
            }
            // Radio tracks don't loop, so a finished track leaves the source stopped with its clip
            // still set, and this advances to the next station without click sounds. Radio_Stop
            // clears the clip, which keeps this from firing after a stop.
            if (RadioOn && !MusicSource.isPlaying && MusicSource.clip != null)
            {
                Radio_Next(false);
            }
        }
        else
        {
            if (InputManager.GetExistingControlDown("base.music.onoff"))
            {
                Radio_Start();
                // Radio_Start runs while the profile flag is still false, so it plays its louder
                // click.
                Profile.Current.radio = true;
            }
        }
    }

    public static void Music_PlayTitle()
    {
        MusicSource.Stop();
        // In the editor the title music plays only if allowMusic is set.
        if (!Application.isEditor || Instance.allowMusic)
        {
            MusicSource.clip = titleTrack;
            MusicSource.loop = true;
            MusicSource.Play();
        }
    }
    public static void Music_Stop()
    {
        Instance.StartCoroutine(_Music_Stop());
    }
    private static IEnumerator _Music_Stop()
    {
        MusicFading = true;
        while (MusicSource.volume > 0.1f)
        {
            // Eases toward silence by deltaTime*5 every 0.05 s; with a deltaTime of 0.02 each step
            // removes 10%. It stops once the volume is at most 0.1, and Update restores the level
            // once MusicFading clears.
            MusicSource.volume = Mathf.Lerp(MusicSource.volume, 0, Time.deltaTime * 5f);
            yield return new WaitForSeconds(0.05f);
        }
        MusicSource.Stop();
        MusicSource.clip = null;
        MusicFading = false;
        UnityEngine.Debug.Log(string.Format("SoundManager.Music_Stop()"));
        yield break;
    }

    public static void Radio_Start()
    {
        if (!SettingsManager.Settings.useRadio) return;

        // The click at volume 2 plays only while the profile's radio flag is off, which is the
        // case when Update turns the radio on.
        if (!Profile.Current.radio)
            Interface("button1", 2f);

        MusicSource.loop = false;
        MusicSource.clip = RadioTracks[RadioStation];
        MusicSource.Play();
        RadioOn = true;
        UnityEngine.Debug.Log("SoundManager.Radio_Start() track: " + MusicSource.clip.name);
    }
    public static void Radio_Stop(bool asAction)
    {
        if (!SettingsManager.Settings.useRadio) return;

        if (asAction)
        {
            Interface("button1");
            Interface("radio_short");
        }
        RadioOn = false;
        MusicSource.Stop();
        MusicSource.clip = null;
        UnityEngine.Debug.Log("SoundManager.Radio_Stop()");
    }
    public static void Radio_Next(bool asAction)
    {
        if (asAction)
        {
            Interface("button1");
            Interface("radio_short");
        }
        RadioStation++;
        // Wraps to the first station: with 10 stations, station 9 advances to 0.
        RadioStation %= RadioStations;
        MusicSource.Stop();
        MusicSource.clip = RadioTracks[RadioStation];
        MusicSource.Play();
        UnityEngine.Debug.Log("SoundManager.Radio_Next() track: " + MusicSource.clip.name);
    }

    public static void Interface(string clip)
    {
        // An unknown clip name throws from the dictionary lookup.
        _InterfaceSource.PlayOneShot(Sounds[clip]);
    }
    public static void Interface(string clip, float vol)
    {
        _InterfaceSource.PlayOneShot(Sounds[clip], vol);
    }
    public static void Player_Inside(string clip)
    {
        // Player sounds play through the active actor's source, scaled by the cockpit-relative
        // volume and, in the overloads taking vol, also by that factor.
        PlayerSource.PlayOneShot(Sounds[clip], VolumeSound_Inside);
    }
    public static void Player_Inside(AudioClip clip)
    {
        PlayerSource.PlayOneShot(clip, VolumeSound_Inside);
    }
    public static void Player_Inside(string clip, float vol)
    {
        PlayerSource.PlayOneShot(Sounds[clip], VolumeSound_Inside * vol);
    }
    public static void Player_Inside(AudioClip clip, float vol)
    {
        PlayerSource.PlayOneShot(clip, VolumeSound_Inside * vol);
    }
    public static void Player_Outside(string clip)
    {
        PlayerSource.PlayOneShot(Sounds[clip], VolumeSound_Outside);
    }
    public static void Player_Outside(AudioClip clip)
    {
        PlayerSource.PlayOneShot(clip, VolumeSound_Outside);
    }
    public static void Player_Outside(string clip, float vol)
    {
        PlayerSource.PlayOneShot(Sounds[clip], VolumeSound_Outside * vol);
    }
    public static void Player_Outside(AudioClip clip, float vol)
    {
        PlayerSource.PlayOneShot(clip, VolumeSound_Outside * vol);
    }
}
