using Tizen.TV.Broadcast.TVService.Core;

namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// The TV mode: which antenna and which service mode (broadcast standard or operator) the TV
    /// is on. Sent as a branch of its two tagged fields.
    /// </summary>
    public class TvMode
    {
        [Tag(0)]
        public AntennaMode antennaMode;
        [Tag(1)]
        public ServiceMode serviceMode;

        public TvMode()
        {
        }

        public TvMode(AntennaMode antennaMode, ServiceMode serviceMode)
        {
            this.antennaMode = antennaMode;
            this.serviceMode = serviceMode;
        }

        public TvMode(TvMode other)
        {
            if (other != null)
            {
                antennaMode = other.antennaMode;
                serviceMode = other.serviceMode;
            }
        }

        public override string ToString()
        {
            return "(" + antennaMode + "," + serviceMode + ")";
        }
    }

    /// <summary>
    /// Profile and screen (sub id) a bridge works on.
    /// </summary>
    public class TVSHandle
    {
        public Profile profileId;
        public ushort subId;

        public TVSHandle()
        {
        }

        public TVSHandle(Profile profileId, ushort subId)
        {
            this.profileId = profileId;
            this.subId = subId;
        }

        /// <summary>
        /// The key of this handle in the shared cache: the profile in the high 16 bits, the sub id in
        /// the low ones (the writer of the cache derives it the same way).
        /// </summary>
        public override int GetHashCode()
        {
            return ((int)profileId << 16) | subId;
        }

        public override bool Equals(object obj)
        {
            return obj is TVSHandle other && other.profileId == profileId && other.subId == subId;
        }
    }
}
