namespace mayhem
{
    /// <summary>
    /// Pairs a song with the time it should begin.
    /// </summary>
    public class MusicTrigger
    {
        public float TriggerTime;
        public SongType songType;

        /// <summary>
        /// You can declare: What song to play, at what time
        /// </summary>
        /// <param name="triggerTime">the time at which the song is triggered</param>
        /// <param name="songType"></param>
        public MusicTrigger(float triggerTime, SongType songType) 
        {
            // TriggerTime carries no unit of its own; callers must agree on one.
            this.TriggerTime = triggerTime;
            this.songType = songType;
        }
    }
}
