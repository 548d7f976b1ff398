/*
 * Keeps one VolumeSettings alive across scene loads and exposes its sound and music multipliers.
 * Instance creates it from the GuiSettings prefab on first use when none exists, and returns null
 * if that prefab is unavailable.
 */
using UnityEngine;

public class VolumeSettings : MonoBehaviour
{
    static VolumeSettings singleton;

    [Range(0f, 1f)]
    public float soundVolumeModifier = 1.0f;

    [Range(0f, 1f)]
    public float musicVolumeModifier = 1.0f;
    
	void Awake()
    {
        if (singleton == null)
        {
            singleton = this;
            DontDestroyOnLoad(singleton.gameObject);
        }
        else if (singleton != this)
        {
            // Any later copy destroys its whole GameObject, keeping the first.
            Destroy(gameObject);
        }
    }

    public static VolumeSettings Instance
    {
        get
        {
            if (singleton == null)
            {
                GuiSettings guiSettings = GuiSettings.GetInstance();
                if (guiSettings != null && guiSettings.prefabVolumeSettings != null)
                {
                    // For an active prefab, Instantiate runs Awake, which already registers the
                    // new object as singleton.
                    singleton = Instantiate<VolumeSettings>(guiSettings.prefabVolumeSettings, Vector3.zero, Quaternion.identity);
                }
            }
            return singleton;
        }
    }

    public float GetSoundVolume()
    {
        return soundVolumeModifier;
    }

    public float GetMusicVolume()
    {
        return musicVolumeModifier;
    }
}
