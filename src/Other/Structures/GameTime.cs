/*
 * Wraps a minute count and derives the minute within a 1440-minute day; e.g. 1500.5 gives 1500 -
 * 1440 = 60.
 */
using System;

namespace Other.Structures
{
    
    public struct GameTime
    {
        public GameTime(float now) : this()
        {
            Now = now;
            TotalMinutesInThisDay = (long)now - 1440L * (long)Math.Floor(now / 1440d);
        }

        public float Now { get; private set; }

        public long TotalMinutesInThisDay { get; private set; }
    }
}
