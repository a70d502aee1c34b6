using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework;

namespace Game2
{
    /// <summary>
    /// Singleton that plays one-shot effects from a shared pool of SoundEffectInstance objects.
    /// </summary>
    public class SoundManagerInGame
    {
        private static readonly SoundManagerInGame instance = new SoundManagerInGame();
        private SoundManagerInGame() {
            // Reads SoundManager's volume during static initialization, so SoundManager must be
            // usable first.
            Volume = SoundManager.Instance.soundVolume;
        }
        public void Initialize(List<string> soundName, Dictionary<string, SoundEffect> SoundDictionary)
        {
            sounds = new List<SoundEffect>();
            SE = new List<SoundEffectInstance>();
            this.SoundDictionary = SoundDictionary;
            this.soundName = soundName;
            Volume = SoundManager.Instance.soundVolume;
        }
        public void Unload()
        {
            Effects = null;
            SE = null;
        }
        public void PlaySound(SoundInGame sound)
        {
            if (SoundManager.Instance.canPlaySound)
            {
                // A pool instance plays whatever sound it was created from, so a reused stopped
                // instance may play a different effect than the one asked for.
                if (SE.Count == 0)
                {
                    SE.Add(SoundDictionary[soundName[(int)sound]].CreateInstance());
                }

                // The extra pass past the end adds a new instance when every pooled one is busy,
                // so the pool grows without limit.
                for (int i = 0; i < SE.Count + 1; i++)
                {
                    if (i < SE.Count)
                    {
                        if (SE[i].State == SoundState.Stopped)
                        {
                            // Pan is put back to centre before reuse.
                            if (SE[i].Pan != 0)
                                SE[i].Pan = 0;
                            SE[i].Volume = Volume;
                            SE[i].Play();
                            return;
                        }
                    }
                    else
                    {
                        SoundEffectInstance instance = SoundDictionary[soundName[(int)sound]].CreateInstance();
                        SE.Add(instance);
                        instance.Volume = Volume;
                        instance.Play();
                        return;
                    }
                }
            }
        }
        public float Volume
        {
            get { return volume; }
            set { volume = value; }
        }
        public string SongList
        {
            get { return songList; }
            set { songList = value; }
        }
        List<SoundEffectInstance> SE;
        public List<string> Songs { get; set; }
        public List<SoundEffect> Effects { get; set; }
        private float volume;
        string songList;
        List<string> soundName;
        List<SoundEffect> sounds;
        Dictionary<string, SoundEffect> SoundDictionary;
        public static SoundManagerInGame Instance
        {
            get
            {

                return instance;
            }
        }
    }
}
