/*
 * Plays one of this object's AudioSources at a time as background music, picking at random and
 * moving to another random source when the current one stops. The stored Music setting selects
 * volume 0.3 or 0, so muting silences without stopping, and PlayControl flips that setting and
 * refreshes the button sprite. randStart tracks the source in use, and Update reapplies its volume
 * each frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class MusicPlayer : MonoBehaviour
{


    public Image MusicButton;
    public Sprite MusicOnSprite;
    public Sprite MusicOffSprite;

    AudioSource[] music;

    int randStart;
    int rand;
    string musicControl;
    float musicVolume;

    void Start()
    {
        // At least one AudioSource must be attached, since every method indexes this array.
        music = GetComponents<AudioSource>();
        UpdateMusicControl();
    }

    void Update()
    {
        music[randStart].volume = musicVolume;
        if (music.Length > 1)
        {
            PlayNext();
        }
        else
        {

            return;
        }
    }

    private void PlayMusic()
    {
        // A track already playing stays; only its volume changes.
        if (music[randStart].isPlaying)
        {
            rand = randStart;
        }
        else if (music.Length > 1)
        {
            rand = Random.Range(0, music.Length);
        }
        else
        {
            rand = 0;
        }

        if (!music[rand].isPlaying)
        {
            music[rand].volume = musicVolume;
            music[rand].Play();
        }
        randStart = rand;

    }
    private void PlayNext()
    {
        if (!music[randStart].isPlaying)
        {
            int randnext = Random.Range(0, music.Length);
            // A repeat of the current track is dropped and nothing starts this frame; the next
            // frame draws again, so with two tracks the other one starts with chance one half per
            // frame.
            if (randnext == randStart)
            {
                randnext = Random.Range(0, music.Length);
            }
            else
            {
                music[randnext].volume = musicVolume;
                music[randnext].Play();
                randStart = randnext;
            }
        }
    }

    public void PlayControl()
    {
        if (musicControl == "On")
        {
            PlayerPrefs.SetString("Music", "Off");
            musicVolume = 0.0f;
        }
        else
        {
            PlayerPrefs.SetString("Music", "On");
            musicVolume = 0.3f;
        }
        UpdateMusicControl();
    }

    private void UpdateMusicControl()
    {
        musicControl = PlayerPrefs.GetString("Music", "On");
        if (musicControl == "On")
        {
            musicVolume = 0.3f;
            if (MusicButton != null)
            {
                // With music on, the button shows the off sprite, and the reverse.
                MusicButton.sprite = MusicOffSprite;
            }
        }
        else
        {
            musicVolume = 0.0f;
            if (MusicButton != null)
            {
                MusicButton.sprite = MusicOnSprite;
            }
        }
        PlayMusic();

    }
}
