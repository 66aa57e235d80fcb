/*
 * Plays one looping music track and steps its volume through a fixed cycle. LoadContent must run
 * first, because it creates the static instance that Play, Pause, Resume, Stop and Update all use.
 * AdjustVolume only changes the static musicVolume, which reaches the playing sound on the next
 * Update.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace mayhem
{
    public class MusicManager
    {
        public static int STEP_MAX = 10;
        /// <summary>
        /// Step belongs to each instance, while musicVolume is static and shared by all of them.
        /// </summary>
        public int Step = 8;
        public static float MUSIC_VOLUME_SCALAR = 0.05f;
        public static float musicVolume = 0.4f;
        public static SoundEffect LLSMusic;
        public static SoundEffectInstance LLSMusicInstance;

        int currentSong = 0;

        /// <summary>
        /// Create a new music player object
        /// </summary>
        public MusicManager() 
        {
        }

        public void LoadContent(ContentManager content)
        {
            LLSMusic = content.Load<SoundEffect>("Audio\\Music\\LLS-Tracks");
            LLSMusicInstance = LLSMusic.CreateInstance();
            LLSMusicInstance.Volume = musicVolume;
            LLSMusicInstance.IsLooped = true;
        }

        public void AdjustVolume()
        {
            // Step wraps from 10 back to 0, so volume cycles from 0 to 0.5 in 0.05 steps. The
            // default Step of 8 gives 0.4, the initial musicVolume, so the first call yields 0.45.
            Step++;
            if (Step > STEP_MAX)
                Step = 0;
            musicVolume = MUSIC_VOLUME_SCALAR * Step;
        }
        public void Stop()
        {
            LLSMusicInstance.Stop();
        }

        public void Play()
        {
            LLSMusicInstance.Play();
        }

        public void Pause()
        {
            LLSMusicInstance.Pause();
        }

        public void Resume()
        {
            LLSMusicInstance.Resume();
        }

        public void StopAll()
        {

        }


        public void Update()
        {
            LLSMusicInstance.Volume = musicVolume;
        }
    }
}
