/*
 * Player audio and effects settings: music and sound volume, both 0.7 by default, and an effects
 * switch. Changing either volume through its property fires UpdateVolume. Saving writes short
 * keys; reading accepts long or short names.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class Options : ISerializable
{
	public float _musicVolume = 0.7f;
    public float musicVolume
    {
        get { return _musicVolume; }
        set
        {
			_musicVolume = value;
            EventDispatcher.instance.FireEvent(EventTypes.UpdateVolume);
        }
    }

	public float _soundVolume = 0.7f;
    public float soundVolume
    {
        get { return _soundVolume; }
        set
        {
            _soundVolume = value;
            EventDispatcher.instance.FireEvent(EventTypes.UpdateVolume);
        }
    }

    /// <summary>
    /// Read and written directly, so no event fires when it changes.
    /// </summary>
    public bool enableEffects = true;

    public Options()
    {
    }

    #region ISerializable members

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("_mv", _musicVolume);
        info.AddValue("_sv", _soundVolume);
        info.AddValue("ee", enableEffects);
    }

    public Options(SerializationInfo info, StreamingContext context)
    {
        // If "_musicVolume" is present, the long-name branch is read. Values go straight to the
        // fields, so no UpdateVolume event fires while loading.
        if (info.Contains("_musicVolume"))
        {
            _musicVolume = info.GetSingle("_musicVolume");
            _soundVolume = info.GetSingle("_soundVolume");
            enableEffects = info.GetBoolean("enableEffects");
        }
        else
        {
            _musicVolume = info.GetSingle("_mv");
            _soundVolume = info.GetSingle("_sv");
            enableEffects = info.GetBoolean("ee");
        }
    }

    #endregion
}
