using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// The parental rating lock as content tiles need it (025's preview tiles and layers, 010's recommended
    /// previews): whether a content rating is locked by the rating-lock settings, and a notice when those
    /// settings change. TV ratings (TV-Y ... TV-MA) lock when their own key is set; movie ratings (G, PG,
    /// PG-13, R, NC-17) lock from the level stored in the movie key up; NR has its own key; a numeric
    /// (DVB age) rating locks when it is at or above the DVB lock age.
    /// </summary>
    public class RatingLockInfo : IConfigBoolListener, IConfigIntListener
    {
        public delegate void RatingSettingChanged();

        private static readonly string[] MovieRatings = { "G", "PG", "PG-13", "R", "NC-17" };

        private static readonly Dictionary<string, FSConfigAdapter.IntKey> TVRatingKeys = new Dictionary<string, FSConfigAdapter.IntKey>(StringComparer.OrdinalIgnoreCase)
        {
            { "TV-Y", FSConfigAdapter.IntKey.ProgramRatingLockTVY },
            { "TV-Y7", FSConfigAdapter.IntKey.ProgramRatingLockTVY7 },
            { "TV-G", FSConfigAdapter.IntKey.ProgramRatingLockTVG },
            { "TV-PG", FSConfigAdapter.IntKey.ProgramRatingLockTVPG },
            { "TV-14", FSConfigAdapter.IntKey.ProgramRatingLockTV14 },
            { "TV-MA", FSConfigAdapter.IntKey.ProgramRatingLockTVMA },
        };

        private readonly List<RatingSettingChanged> listeners = new List<RatingSettingChanged>();
        private bool registered = false;

        private RatingLockInfo()
        {
        }

        public bool IsContentRatingLocked(string rating, bool isTVPlus = false)
        {
            if (string.IsNullOrWhiteSpace(rating))
            {
                return false;
            }
            FSConfigAdapter config = FSConfigAdapter.GetInstance();
            if (!config.GetConfigBool(FSConfigAdapter.BoolKey.RatingLock, out bool lockOn) || !lockOn)
            {
                return false;
            }

            foreach (string one in rating.Split(new[] { ',', ';', '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string r = one.Trim();
                int value;
                if (TVRatingKeys.TryGetValue(r, out FSConfigAdapter.IntKey key))
                {
                    if (config.GetConfigInt(key, out value) && value != 0)
                    {
                        return true;
                    }
                }
                else if (string.Equals(r, "NR", StringComparison.OrdinalIgnoreCase))
                {
                    if (config.GetConfigInt(FSConfigAdapter.IntKey.ProgramRatingLockMovieNR, out value) && value != 0)
                    {
                        return true;
                    }
                }
                else if (Array.FindIndex(MovieRatings, m => string.Equals(m, r, StringComparison.OrdinalIgnoreCase)) is int level && level >= 0)
                {
                    if (config.GetConfigInt(FSConfigAdapter.IntKey.ProgramRatingLockMovie, out value) && value > 0 && level + 1 >= value)
                    {
                        return true;
                    }
                }
                else if (int.TryParse(r, out int age))
                {
                    if (config.GetConfigInt(FSConfigAdapter.IntKey.RatingLockDvb, out value) && value > 0 && age >= value)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void RegisterRatingChanged(RatingSettingChanged handler)
        {
            if (handler == null)
            {
                return;
            }
            lock (listeners)
            {
                listeners.Add(handler);
                if (!registered)
                {
                    registered = true;
                    FSConfigAdapter config = FSConfigAdapter.GetInstance();
                    config.RegisterConfigBoolChanged(FSConfigAdapter.BoolKey.RatingLock, this);
                    foreach (FSConfigAdapter.IntKey key in TVRatingKeys.Values)
                    {
                        config.RegisterConfigIntChanged(key, this);
                    }
                    config.RegisterConfigIntChanged(FSConfigAdapter.IntKey.ProgramRatingLockMovie, this);
                    config.RegisterConfigIntChanged(FSConfigAdapter.IntKey.ProgramRatingLockMovieNR, this);
                    config.RegisterConfigIntChanged(FSConfigAdapter.IntKey.RatingLockDvb, this);
                }
            }
        }

        public void UnregisterRatingChanged(RatingSettingChanged handler)
        {
            lock (listeners)
            {
                listeners.Remove(handler);
            }
        }

        public void OnChange(FSConfigAdapter.BoolKey key, bool changedValue)
        {
            Notify();
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            Notify();
        }

        private void Notify()
        {
            RatingSettingChanged[] copy;
            lock (listeners)
            {
                copy = listeners.ToArray();
            }
            foreach (RatingSettingChanged handler in copy)
            {
                handler();
            }
        }
    }
}
