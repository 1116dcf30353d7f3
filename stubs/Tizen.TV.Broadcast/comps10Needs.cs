// Stand-in for the platform's Hybridcast live-channel attributes: the provider (MSO) channel fields the live TV
// components (010) read and log. Plain values, filled by whoever makes the attribute.
namespace Tizen.TV.Broadcast.Hybridcast.Types
{
    public partial class LiveChannelAttribute
    {
        public string ChannelNumber { get; set; }
        public string Alias { get; set; }
        public string DigitalFlag { get; set; }
        public string DtvSystem { get; set; }
        public int Embed { get; set; }
        public string Frequency { get; set; }
        public string GenreId { get; set; }
        public string GenreName { get; set; }
        public string Onid { get; set; }
        public string Ptc { get; set; }
        public string QamFlag { get; set; }
        public string Sid { get; set; }
        public string Tsid { get; set; }
    }
}
