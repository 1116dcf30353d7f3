using System;

namespace Tizen.TV.App.ChannelList.Common
{
    /// <summary>A value computed by a function and reused until it is older than its life time.</summary>
    public class TimeLimitedValue<T>
    {
        private readonly Func<T> compute;
        private readonly TimeSpan lifeTime;
        private T value;
        private DateTime computedAt = DateTime.MinValue;

        public TimeLimitedValue(Func<T> compute, TimeSpan lifeTime)
        {
            this.compute = compute;
            this.lifeTime = lifeTime;
        }

        public T Value
        {
            get
            {
                if (DateTime.UtcNow - computedAt > lifeTime)
                {
                    value = compute();
                    computedAt = DateTime.UtcNow;
                }
                return value;
            }
        }

        public static explicit operator T(TimeLimitedValue<T> v) => v.Value;
    }
}
