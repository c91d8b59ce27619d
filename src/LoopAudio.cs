/*
 * Fades a looping AudioSource in and out through a four-phase state machine. PlayAudio and
 * StopAudio only set the phase and fade speed; the PlaySequence coroutine, started once from OFF,
 * moves the volume each frame between zero and the level the source had at Start. When a fade-out
 * reaches zero it stops the source and returns to OFF. Start must run before PlayAudio, since the
 * source and base volume are fetched there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoopAudio : MonoBehaviour
{
    private AudioSource itsAudioSource;
    private float itsBaseVolume;
    private float itsVolumeRate;
    private float itsVolumeSpeed;

    private enum enumLoopAudioPhase { OFF, START, ON, STOP };
    private enumLoopAudioPhase itsPhase;
    private bool isActive;

    void Start()
    {
        itsAudioSource = GetComponent<AudioSource>();
        itsBaseVolume = itsAudioSource.volume;
    }

    public void PlayAudio(float theDelay)
    {
        switch (itsPhase)
        {
            case enumLoopAudioPhase.OFF:
                itsPhase = enumLoopAudioPhase.START;
                // A positive delay is the fade length in seconds: 0.25 gives a speed of 4 per
                // second, reaching full volume after about 0.25 s; zero or less jumps straight to
                // full.
                if (0f < theDelay)
                {
                    itsVolumeRate = 0f;
                    itsVolumeSpeed = 1f / theDelay;
                }
                else
                {
                    itsVolumeRate = 1f;
                    itsVolumeSpeed = 1f;
                }
                itsAudioSource.volume = itsBaseVolume * itsVolumeRate;
                StartCoroutine("PlaySequence");
                break;
            // Playing during a fade-out reverses it from the current level without restarting the
            // coroutine; calls in START or ON do nothing.
            case enumLoopAudioPhase.STOP:
                itsPhase = enumLoopAudioPhase.START;
                if (0f < theDelay)
                {
                    itsVolumeSpeed = 1f / theDelay;
                }
                else
                {
                    itsVolumeRate = 1f;
                    itsVolumeSpeed = 1f;
                }
                itsAudioSource.volume = itsBaseVolume * itsVolumeRate;
                break;
        }
    }

    public void StopAudio(float theDelay)
    {
        switch (itsPhase)
        {
            // Only START or ON can begin a fade-out; a zero delay drops the level to zero so the
            // coroutine ends on its next step.
            case enumLoopAudioPhase.START:
            case enumLoopAudioPhase.ON:
                itsPhase = enumLoopAudioPhase.STOP;
                if (0f < theDelay)
                {
                    itsVolumeSpeed = 1f / theDelay;
                }
                else
                {
                    itsVolumeRate = 0f;
                    itsVolumeSpeed = 1f;
                }
                break;
        }
    }

    private IEnumerator PlaySequence()
    {
        itsAudioSource.Play();
        isActive = true;

        while(isActive)
        {
            switch(itsPhase)
            {
                case enumLoopAudioPhase.START:
                    itsVolumeRate += itsVolumeSpeed * Time.deltaTime;
                    if (1f < itsVolumeRate)
                    {
                        itsVolumeRate = 1f;
                        itsPhase = enumLoopAudioPhase.ON;
                    }
                    itsAudioSource.volume = itsBaseVolume * itsVolumeRate;
                    break;
                case enumLoopAudioPhase.STOP:
                    itsVolumeRate -= itsVolumeSpeed * Time.deltaTime;
                    if (itsVolumeRate < 0f)
                    {
                        itsVolumeRate = 0f;
                        isActive = false;
                    }
                    itsAudioSource.volume = itsBaseVolume * itsVolumeRate;
                    break;
            }

            // Skipping the yield once the fade-out ends lets the source stop in the same frame.
            if (isActive)
            {
                yield return null;
            }
        }

        itsAudioSource.Stop();
        itsPhase = enumLoopAudioPhase.OFF;
    }
}
