/*
 * Formats durations as zero-padded minutes and seconds, and reads the current Unix time in whole
 * seconds.
 */
using System;
using System.Text;

namespace DrumsScripts.Common
{   
    public static class TimeUtils
    {
        public static string TransformDurationAsReadableString(float durationInSeconds)
        {
            // Fractions are dropped before dividing: 125.9 s gives minutes 2 and seconds 5,
            // rendered as "02:05", and 3725 s gives "62:05" because minutes are not capped.
            var minutes = (int)durationInSeconds / 60;
            var seconds = (int)durationInSeconds - minutes * 60;

            var stringBuilder = new StringBuilder();
            if(minutes < 10)
            {
                stringBuilder.Append("0");
            }
            stringBuilder.Append($"{minutes}:");
            if(seconds < 10)
            {
                stringBuilder.Append("0");
            }
            stringBuilder.Append($"{seconds}");
            return stringBuilder.ToString();
        }

        public static long UnixTimeInSeconds()
        {
            // The elapsed time since the UTC epoch is truncated toward zero.
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }
    }
}
