/*
 * A single shared holder for menu audio. Initialize loads every sound and must run first; until
 * then PlaySound and StopSound do nothing. The looped background track is kept as an instance, so
 * it can be stopped and its volume set from the music setting rounded to one decimal. The other
 * effects play once at the sound setting, scaled per effect.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Game2
{
    sealed class SoundManagerMenu
    {
        /// <summary>
        /// Created once when the class is first used; the private constructor prevents any other
        /// instance.
        /// </summary>
        private static readonly SoundManagerMenu instance = new SoundManagerMenu();

        SoundManagerMenu() { }

        public static SoundManagerMenu Instance
        {
            get
            {
                return instance;
            }
        }

        SoundEffect ambiance, setSound, mainSelect, select, change, cancel;
        public SoundEffectInstance ambianceInstance;
        System.Random random;

        bool initialized;

        public void Initialize()
        {
            initialized = true;

            random = new System.Random();

            // Background music
            ambiance = MenuInfo.Instance.menuContent.Load<SoundEffect>("Sound/Menu/menusong");
            // An instance, unlike a plain Play, can be looped, stopped and given a new volume
            // later.
            ambianceInstance = ambiance.CreateInstance();
            ambianceInstance.IsLooped = true;

            // Sounds
            setSound = MenuInfo.Instance.menuContent.Load<SoundEffect>("Sound/Menu/select");
            // The main-menu select sound comes from the in-game sound folder and is played at a
            // fifth of the sound volume.
            mainSelect = MenuInfo.Instance.menuContent.Load<SoundEffect>("Sound/InGame/Weapons/EnemySniperRifleFire");
            select = MenuInfo.Instance.menuContent.Load<SoundEffect>("Sound/Menu/select");
            change = MenuInfo.Instance.menuContent.Load<SoundEffect>("Sound/Menu/change");
            cancel = MenuInfo.Instance.menuContent.Load<SoundEffect>("Sound/Menu/cancel");

        }

        public void SetMusic()
        {
            // Rounding to one decimal turns a music volume of 0.46 into 0.5.
            ambianceInstance.Volume = (float)Math.Round(GameInfo.Instance.musicVolume, 1);
        }

        public void PlaySound(SoundInMenu sound)
        {
            float musicVolume = GameInfo.Instance.musicVolume;

            if (initialized)
            switch (sound)
            {
                case SoundInMenu.Ambiance:
                    ambianceInstance.Volume = (float)Math.Round(musicVolume, 1);
                    ambianceInstance.Play();
                    break;

                case SoundInMenu.SetSound:
                    setSound.Play(GameInfo.Instance.soundVolume, 0.0f, 0.0f);
                    break;

                case SoundInMenu.select:
                    select.Play(GameInfo.Instance.soundVolume, 0.0f, 0.0f);
                    break;

                case SoundInMenu.MainMenuSelect:
                    mainSelect.Play(0.2f*GameInfo.Instance.soundVolume, 0.0f, 0.0f);
                    break;

                case SoundInMenu.change:
                    // At a sound volume of 0.8 this plays at 0.4; pitch and pan stay at 0.
                    change.Play(0.5f * GameInfo.Instance.soundVolume, 0.0f, 0.0f);
                    break;

                case SoundInMenu.cancel:
                    cancel.Play(0.6f * GameInfo.Instance.soundVolume, 0.0f, 0.0f);
                    break;
            }
        }

        public void StopSound(SoundInMenu sound)
        {
            // Only the ambiance can be stopped; other values are ignored.
            if (initialized)
                switch (sound)
                {
                    case SoundInMenu.Ambiance:
                        ambianceInstance.Stop();
                        break;
                }
        }
    }
}
