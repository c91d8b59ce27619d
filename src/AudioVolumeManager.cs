/*
 * Keeps a master volume as a position from 0 to 1000 and applies it to AudioListener.volume; with
 * a non-empty key the position is read at Awake and written only when SavePrefs is called.
 */
using UnityEngine;

public class AudioVolumeManager : MonoBehaviour
{
    public string itsPrefsKey;
    public int itsDefaultPosition;

    private int itsCurrentPosition;

    private void Awake()
    {
        if (0 < itsPrefsKey.Length)
        {
            itsCurrentPosition = Mathf.Clamp(PlayerPrefs.GetInt(itsPrefsKey, itsDefaultPosition), 0,1000);
        }
        else
        {
            itsCurrentPosition = Mathf.Clamp(itsDefaultPosition, 0, 1000);
        }
        SetAudioVolume(itsCurrentPosition);
    }

    private void Update()
    {
        
    }

    public void SetVolumePosition(int thePosition)
    {
        itsCurrentPosition = Mathf.Clamp(thePosition, 0, 1000);
        SetAudioVolume(itsCurrentPosition);
    }

    public int LinearToPosition(float theLinearPosition)
    {
        // Inverse of the volume curve: a linear level of about 0.09 maps back to position 500.
        return Mathf.RoundToInt(Mathf.Log(theLinearPosition * 100f + 1f, 101f) * 1000f);
    }

    public int RefVolumePosition()
    {
        return itsCurrentPosition;
    }

    public void SavePrefs()
    {
        if (0 < itsPrefsKey.Length)
        {
            PlayerPrefs.SetInt(itsPrefsKey, itsCurrentPosition);
        }
    }

    private void SetAudioVolume(int thePosition)
    {
        // Position p gives (101^(p/1000) - 1) / 100, so 0 gives 0, 500 gives about 0.09 and 1000
        // gives 1.
        AudioListener.volume = Mathf.Clamp01((Mathf.Pow(101f, thePosition * 0.001f) - 1f) / (101f - 1f));
    }
}
