/*
 * Plays the background music on one source and sound effects on another; each channel can be
 * muted on its own (mute's second argument: true = sound effects, false = music). Clips are loaded
 * from Resources by path and kept; a missing clip plays nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace utils
{
    public class AudioManager : MonoBehaviour
    {
        private static AudioManager instance;

        private AudioSource music;
        private AudioSource sound;
        private bool soundMuted = false;
        private bool musicMuted = false;
        private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

        public static AudioManager getInstance()
        {
            if (instance == null)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<AudioManager>();
                instance.music = go.AddComponent<AudioSource>();
                instance.sound = go.AddComponent<AudioSource>();
            }
            return instance;
        }

        private AudioClip load(string path)
        {
            AudioClip clip;
            if (!clips.TryGetValue(path, out clip))
            {
                clip = new LoadAudioManager(path).loadAudioClip();
                clips[path] = clip;
            }
            return clip;
        }

        /// <summary>
        /// Replaces the music that is playing.
        /// </summary>
        public void Play(string path, bool loop)
        {
            music.Stop();
            music.clip = load(path);
            music.loop = loop;
            music.mute = musicMuted;
            if (music.clip != null)
            {
                music.Play();
            }
        }

        public AudioSource PlaySound(string path, bool loop = false)
        {
            AudioClip clip = load(path);
            if (clip != null && !soundMuted)
            {
                sound.loop = loop;
                sound.clip = clip;
                sound.Play();
            }
            return sound;
        }

        public void mute(bool isMute, bool isSound)
        {
            if (isSound)
            {
                soundMuted = isMute;
                sound.mute = isMute;
            }
            else
            {
                musicMuted = isMute;
                music.mute = isMute;
            }
        }

        public bool isMute(bool isSound)
        {
            return isSound ? soundMuted : musicMuted;
        }
    }
}
