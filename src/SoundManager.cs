/*
 * Loads sound definitions from an XML resource into a name-keyed table, then plays named one-shot
 * effects through one AudioSource and looping menu music through another. Each name has a
 * SoundTimers entry holding one countdown per playing instance, and PlaySound refuses a new
 * instance once that count reaches the descriptor's maxCount. Active SoundTimers objects sit in
 * currentTimers, are ticked every frame from Update, and remove themselves through
 * CompleteSoundTimer once empty. Volumes come from the player profile, either at Awake or when the
 * profile-load or volume-change events fire.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

class SoundManager : BaseBehaviour
{
	/// <summary>
	/// Prefix put in front of exception messages logged while parsing the sound XML.
	/// </summary>
	public const string TAG = "Unity:Deadstand:SoundManager: ";		
	
	private AudioSource musicSource;
    private AudioSource soundSource;

    private string mainMenuSoundName = "music_menu";

    /// <summary>
    /// ReadXML fills both dictionaries together under the same keys, so a name found in sounds also
    /// has its timer entry.
    /// </summary>
    private Dictionary<string, SoundDescriptor> sounds = new Dictionary<string, SoundDescriptor>();
    private Dictionary<string, SoundTimers> soundTimers = new Dictionary<string, SoundTimers>();
    /// <summary>
    /// Holds only timers with live countdowns; PlaySoundCoroutine and PlaySoundOr add them, and
    /// CompleteSoundTimer removes them.
    /// </summary>
    private List<SoundTimers> currentTimers = new List<SoundTimers>();

	void Awake()
	{
	    // Only the first manager registers itself and builds its sources; a later instance leaves
	    // its fields unset.
	    if (GameService.instance.soundManager == null)
	    {
            ReadXML();

            GameService.instance.soundManager = this;

            musicSource = gameObject.AddComponent<AudioSource>();
            musicSource.clip = Resources.Load(mainMenuSoundName) as AudioClip;
            musicSource.loop = true;
            
            soundSource = gameObject.AddComponent<AudioSource>();
            
	        // If the profile is not loaded yet, the LoadProfile event applies the volumes later.
	        if (ProfileService.created)
	        {
                musicSource.volume = ProfileService.instance.options.musicVolume;
                soundSource.volume = ProfileService.instance.options.soundVolume;
	        }
	        else
                EventDispatcher.instance.Subscribe(EventTypes.LoadProfile, UpdateVolumeHandler);

            EventDispatcher.instance.Subscribe(EventTypes.ClearAll, ClearAllHandler);
            EventDispatcher.instance.Subscribe(EventTypes.UpdateVolume, UpdateVolumeHandler);
	    }
	}
    void OnLevelWasLoaded()
    {
        // Ends any PlaySoundLoop loops and pending clip waits when a new level loads.
        StopAllCoroutines();
    }

    void Update()
    {
        // Walks backwards because a SoundTimers.Update call can remove its own entry through
        // CompleteSoundTimer without shifting the entries still to visit.
        for (int i = currentTimers.Count - 1; i >= 0; i--)
        {
            currentTimers[i].Update();
        }
    }
    public void CompleteSoundTimer(SoundTimers st)
    {
        currentTimers.Remove(st);
    }

    public void PlayMusic()
    {
        if (!musicSource.isPlaying)
            musicSource.Play();
    }
    public void StopMusic()
    {
        if (musicSource.isPlaying)
            musicSource.Stop();
    }
    public void PlaySound(string _soundName)
    {
        if (_soundName == null
            || !sounds.ContainsKey(_soundName))
            return;

        SoundDescriptor sd = sounds[_soundName]; 
        SoundTimers st = soundTimers[_soundName];

        // A maxCount of 0 means no limit; the SoundDescriptor default is 1000. With maxCount 2 and
        // two timers still counting, the call is ignored.
        if (st.timers.Count < sd.maxCount
            || sd.maxCount == 0)
        {
            // Random.Range with integers excludes the upper bound, so any listed file variant can
            // be picked.
            int index = Random.Range(0, sd.files.Count);
            AudioClip ac = LoadSound(sd.files[index]);

            if (ac != null)
            {
                // A long placeholder countdown reserves the slot at once, so calls made before the
                // clip is ready already count against maxCount.
                st.Add(1000f);
                StartCoroutine(PlaySoundCoroutine(st, sd, ac));
            }
        }
    }
    IEnumerator PlaySoundCoroutine(SoundTimers st, SoundDescriptor sd, AudioClip ac)
    {
        while (!ac.isReadyToPlay)
        { // fixing this hard to reproduce bug
            yield return null;
        }

        // Replaces the placeholder with the real duration; a 1.5 s clip with timeout 0.5 holds its
        // slot for 2 s.
        st.timers[st.timers.Count - 1] = ac.length + sd.timeout;

        if (!currentTimers.Contains(st))
            currentTimers.Add(st);
        soundSource.PlayOneShot(ac);
    }
    public void PlaySoundLoop(string _soundName)
    {
        StartCoroutine(PlaySoundLoopCoroutine(_soundName));
    }
    IEnumerator PlaySoundLoopCoroutine(string _soundName)
    {
        while (true)
        {
            // The name must be registered, since the timer lookup below indexes soundTimers
            // directly.
            PlaySound(_soundName);

            SoundTimers st = soundTimers[_soundName];
            // Waits first until a countdown for this name exists, then until all have run out, so
            // each replay starts after clip length plus timeout.
            while (st.timers.Count == 0)
                yield return null;

            while (st.timers.Count != 0)
                yield return null;
        }
    }
    public void PlaySoundOr(string _soundName, string _soundName1)
    {
        // Falls back to the second name only when the first is not registered.
        SoundDescriptor sd;
        SoundTimers st;
        if (sounds.ContainsKey(_soundName))
        {
            sd = sounds[_soundName];
            st = soundTimers[_soundName];
        }
        else
        {
            sd = sounds[_soundName1];
            st = soundTimers[_soundName1];
        }

        if (st.timers.Count < sd.maxCount
            || sd.maxCount == 0)
        {
            int index = Random.Range(0, sd.files.Count);
            AudioClip ac = LoadSound(sd.files[index]);

            // Unlike PlaySound, the clip plays at once with its real length as the countdown, with
            // no wait for it to be ready.
            st.Add(ac.length + sd.timeout);
            if (!currentTimers.Contains(st))
                currentTimers.Add(st);
            soundSource.PlayOneShot(ac);
        }
    }
    
	private AudioClip LoadSound(string fileName)
	{
		return Resources.Load(fileName) as AudioClip;
	}
    
    public void PlayClickSound()
	{
		PlaySound(SoundNames.UIButtonClick);		
	}
    private void UpdateVolumeHandler()
    {
        musicSource.volume = ProfileService.instance.options.musicVolume;
        soundSource.volume = ProfileService.instance.options.soundVolume;
    }
    private void ClearAllHandler()
    {
        // музыку не останавливаем
        EventDispatcher.instance.Subscribe(EventTypes.UpdateVolume, UpdateVolumeHandler);
    }
    private void ReadXML()
    {
        // Reads the whole TextAsset and parses it as an XML document.
        TextAsset xmlFile = Resources.Load("XML/soundmanager") as TextAsset;
        StringReader reader = new StringReader(xmlFile.text);
        string xmlString = reader.ReadToEnd();

        
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xmlString);

        // Each sound element yields one entry under its name attribute and, if present, a second
        // independent entry under name_fast with its own limit and timers.
        XmlNodeList list = doc.GetElementsByTagName("sound");
        foreach (XmlNode node in list)
        {
            try
            {
                XmlAttribute name = node.Attributes["name"];
                if (name != null)
                {
                    string keyString = name.Value;

                    SoundDescriptor mySound = new SoundDescriptor();
                    foreach (XmlAttribute attr in node.Attributes)
                    {
                        switch (attr.Name)
                        {
                            case "filename":
                                // Strips the folder and extension so the value becomes a Resources
                                // path; for example sounds/click.wav becomes click.
                                mySound.files.Add(attr.Value.Replace("sounds/", string.Empty).Replace(".wav", string.Empty));
                                break;

                            case "max_count":
                                mySound.maxCount = int.Parse(attr.Value);
                                break;

                            case "timeout":
                                mySound.timeout = FloatParser.Parse(attr.Value);
                                break;
                        }
                    }

                    // Child elements other than comments each add one more file variant from their
                    // filename attribute.
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        if (child.NodeType == XmlNodeType.Comment)
                            continue;

                        mySound.files.Add(child.Attributes["filename"].Value.Replace("sounds/", string.Empty).Replace(".wav", string.Empty));
                    }

                    // A duplicate name makes Dictionary.Add throw; the catch below logs it and the
                    // earlier entry is kept.
                    sounds.Add(keyString, mySound);
                    soundTimers.Add(keyString, new SoundTimers());
                }
            }
            catch (System.Exception e)
            {
                // A bad number or a child without filename skips only this entry; parsing goes on
                // with the next element.
                Debug.Log(TAG + e.Message);
            }

            try
            {
                XmlAttribute name_fast = node.Attributes["name_fast"];
                if (name_fast != null)
                {
                    string keyString = name_fast.Value;

                    SoundDescriptor mySound = new SoundDescriptor();
                    foreach (XmlAttribute attr in node.Attributes)
                    {
                        Debug.Log("Unity:Deadstand:SoundManager: Point 5");
                        switch (attr.Name)
                        {
                            case "filename":
                                mySound.files.Add(attr.Value.Replace("sounds/", string.Empty).Replace(".wav", string.Empty));
                                break;

                            case "max_count":
                                mySound.maxCount = int.Parse(attr.Value);
                                break;

                            case "timeout":
                                mySound.timeout = FloatParser.Parse(attr.Value);
                                break;
                        }
                    }

                    foreach (XmlNode child in node.ChildNodes)
                    {
                        if (child.NodeType == XmlNodeType.Comment)
                            continue;

                        mySound.files.Add(child.Attributes["filename"].Value.Replace("sounds/", string.Empty).Replace(".wav", string.Empty));
                    }

                    sounds.Add(keyString, mySound);
                    soundTimers.Add(keyString, new SoundTimers());
                }

                continue;
            }
            catch (System.Exception e)
            {
                Debug.Log(TAG + e.Message);
            }
        }
    }
}

/// <summary>
/// Parsed settings for one sound name: its file variants, the limit on concurrent instances, and
/// extra seconds added to each clip's length before its slot frees.
/// </summary>
class SoundDescriptor
{
    public List<string> files = new List<string>();
    public int maxCount = 1000;
    public float timeout = 0f;
}
/// <summary>
/// Countdowns in seconds, one per playing instance of a sound name; the list count is what maxCount
/// is compared against.
/// </summary>
class SoundTimers
{
    public List<float> timers = new List<float>();

    public void Add(float timer)
    {
        timers.Add(timer);
    }
    public void Update()
    {
        // An entry already empty when ticked takes itself out of the manager's active list.
        if (timers.Count == 0)
            GameService.instance.soundManager.CompleteSoundTimer(this);

        for (int i = timers.Count - 1; i >= 0; i--)
        {
            // Uses Unity's frame delta, not the scaled delta that TimeManager passes to its tick
            // listeners.
            timers[i] -= Time.deltaTime;
            if (timers[i] <= 0f)
            {
                timers.RemoveAt(i);

                if (timers.Count == 0)
                    GameService.instance.soundManager.CompleteSoundTimer(this);
            }
        }
    }
}
