/*
 * Plays short sound effects and background music through one AudioSource on this object. Start
 * reads a JSON resource that maps category names to lists of clip file names. PlayOneOfCategory
 * picks a random clip from a category and avoids the previous pick whenever the category holds
 * more than one. Sound effects play at once as one-shots scaled by VOLUME_SCALE, while music clips
 * load asynchronously and replace the source's clip. Update polls IsMusicOn to start a track after
 * a short gap or fade the music out, and the static methods rely on Awake having set the shared
 * source and instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using MiniJSON;
using System;

using Evrerel;

public class Audio : MonoBehaviour
{
    private const float VOLUME_SCALE = 0.15f;

    private static Dictionary<string, List<string>> soundsByCategory;
    /// <summary>
    /// Last chosen index per category, so the next pick in that category can avoid it.
    /// </summary>
    private static Dictionary<string, int> lastIndices;

    public static float Volume
    {
        get { return audioSource.volume; }
        set { audioSource.volume = value; }
    }
    private static AudioSource audioSource;
    private AnimatedFloat volumeFade;

    private static bool _hasAudio = false;

    public AudioClip[] clip;

    /// <summary>
    /// Settings callbacks supplied from outside; while they are null, no music starts and no sound
    /// plays.
    /// </summary>
    public static Func<bool> IsSoundsOn;
    public static Func<bool> IsMusicOn;

    private static Audio _instance;

    /// <summary>
    /// Seconds the music has been wanted but not playing; Update starts the next track when this
    /// crosses 0.2.
    /// </summary>
    private float playerStoppedTime;

    void Awake()
    {
        if (gameObject.GetComponent<AudioSource>() == null)
            gameObject.AddComponent<AudioSource>();
        if (gameObject.GetComponent<AudioListener>() == null)
            gameObject.AddComponent<AudioListener>();

        audioSource = gameObject.audio;
        volumeFade = new AnimatedFloat();

        _instance = this;
    }

    void Start()
    {
        _hasAudio = true;

        // The resource must be a JSON object whose values are arrays; non-string entries are
        // dropped, and a clip is later loaded from Sounds/<category>/<entry>.
        var dict = (Dictionary<string, object>)Json.Deserialize(Resources.Load<TextAsset>("Sounds/sounds").text);
        soundsByCategory = dict.ToDictionary(x => x.Key, x => ((List<object>)x.Value).OfType<string>().ToList());
        lastIndices = new Dictionary<string, int>();

        if (IsSoundsOn != null && IsSoundsOn() == true)
        {
            Volume = 1f;
        }
    }

    void Update()
    {
        if (IsMusicOn == null)
            return;

        if (IsMusicOn() == true && !audioSource.isPlaying)
        {
            // Fires only on the frame the counter crosses 0.2 s: for example 0.15 + 0.1 = 0.25
            // starts a track, and later frames see 0.25 or more and do nothing. LoadMusic resets
            // the counter once the clip plays, so each gap leads to one new start.
            if (playerStoppedTime < 0.2f && (playerStoppedTime + Time.deltaTime >= 0.2f))
            {
                StartPlaying();
            }

            playerStoppedTime += Time.deltaTime;
        }
        else if (IsMusicOn() == false && audioSource.isPlaying && !volumeFade.Processing)
        {
            StopPlaying();
        }

        // While a fade runs, its current value drives the source volume each frame.
        if (volumeFade.Processing)
        {
            volumeFade.Update(Time.deltaTime);
            Volume = volumeFade.Current;
        }

        // Because of this reset, turning music back on waits another 0.2 s before a track starts.
        if (IsMusicOn() == false)
        {
            playerStoppedTime = 0;
        }
    }

    void OnApplicationPause(bool isPaused)
    {
        // Resuming with the volume at zero schedules a fade-in; every other call, including
        // pausing, silences the source at once.
        if (!isPaused && Volume == 0f)
        {
            // 2 seconds delay to let the app start up
            Invoke("FadeIn", 2f);
        }
        else
        {
            // forcefully mute music and sound
            Volume = 0f;
        }
    }

    void StartPlaying()
    {
        // Drops any pending fade and its finish handler first, so a running fade-out cannot stop
        // the new track.
        volumeFade.OnFinish = null;
        volumeFade.StopAnimation();
        Volume = 1f;

        // start playing
        PlayNextMusic();
    }

    void StopPlaying()
    {
        // When the fade completes, TurnSoundOff stops the source and restores volume 1, so later
        // one-shots and tracks are audible.
        volumeFade.OnFinish = TurnSoundOff;
        volumeFade.StartAnimation(0.01f, Volume, Curve.NonLinear, 1f);
    }

    void TurnSoundOff()
    {
        volumeFade.OnFinish = null;
        Volume = 1f;
        audioSource.Stop();
    }

    void FadeIn()
    {
        volumeFade.OnFinish = null;
        volumeFade.StartAnimation(1f, 0.0f, Curve.NonLinear, 1f);
    }

    public static void PlayOneOfCategory(string category)
    {
        if (_hasAudio)
            PlayOneOfCategory(category, true);
    }

    private static void PlayOneOfCategory(string category, bool oneShot)
    {
        // Unknown or empty categories play nothing; otherwise the chosen index is stored before
        // playing.
        var categorySounds = soundsByCategory.GetOrElse(category, null);
        if (categorySounds != null && categorySounds.Any())
        {
            var lastIndex = lastIndices.GetOrElse(category, -1);
            var soundIndex = RandomIndexWithoutRepeat(categorySounds.Count, lastIndex);
            lastIndices[category] = soundIndex;
            PlaySound(category + "/" + categorySounds[soundIndex], oneShot);
        }
    }

    /// <summary>
    /// Returns an index in [0, count) that differs from lastIndex when there are at least two
    /// items. It draws from one fewer value and shifts picks at or above lastIndex up by one. For
    /// example, with count 4 and lastIndex 2, n in {0,1,2} maps to {0,1,3}.
    /// </summary>
    private static int RandomIndexWithoutRepeat(int count, int lastIndex)
    {
        if (lastIndex < 0 || count == 1)
        {
            return UnityEngine.Random.Range(0, count);
        }

        // 0 <= n < count - 1
        var n = UnityEngine.Random.Range(0, count - 1);

        // if (lastIndex <= n + 1 <= count - 1) => (lastIndex - 1 <= n <= count - 2)
        if (n >= lastIndex)
        {
            // 0 <= n + 1 < count
            n += 1;
        }

        return n;
    }

    public static void PlayClick()
    {
        PlayOneOfCategory("Buttons");
    }

    private void PlayNextMusic()
    {
        PlayOneOfCategory("Background", false);
    }

    private IEnumerator LoadMusic(string musicPath)
    {
        ResourceRequest resourceRequest = Resources.LoadAsync<AudioClip>(musicPath);
        // Waits frame by frame for the async load, then swaps in the clip, starts it and resets
        // the gap counter used by Update.
        while (!resourceRequest.isDone)
        {
            yield return 0;
        }
        audioSource.clip = resourceRequest.asset as AudioClip;
        audioSource.Play();
        playerStoppedTime = 0;
    }

    private void PlaySoundInstance(string name, bool oneShot)
    {
        // One-shots follow IsSoundsOn and music follows IsMusicOn; when the matching callback is
        // unset, nothing plays.
        var isOn = oneShot ? IsSoundsOn != null && IsSoundsOn() == true : IsMusicOn != null && IsMusicOn() == true;
        if (isOn)
        {
            AudioClip currentClip = null;

            if (oneShot)
            {
                currentClip = Resources.Load<AudioClip>("Sounds/" + name);
                // One-shot loudness follows the source volume: volume 1 gives 0.15, and midway
                // through a fade at 0.5 it gives 0.075.
                audioSource.PlayOneShot(currentClip, VOLUME_SCALE * audioSource.volume);
            }
            else
            {
                StartCoroutine(LoadMusic("Sounds/" + name));
            }
        }
    }

    private static void PlaySound(string name, bool oneShot)
    {
        // Relies on Awake having stored the instance.
        _instance.PlaySoundInstance(name, oneShot);
    }

    private static void PlayMusic(AudioClip currentClip)
    {
        var isOn = IsMusicOn != null && IsMusicOn() == true;
        if (isOn)
        {
            audioSource.clip = currentClip;
            audioSource.Play();
        }
    }
}
