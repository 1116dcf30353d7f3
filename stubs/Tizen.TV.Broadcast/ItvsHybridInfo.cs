// Stand-in for the TV's hybrid programme info (Tizen.TV.Broadcast.ItvsHybridInfo): the programme on air on a
// service. No programme guide exists here, so no service has a present programme.
namespace Tizen.TV.Broadcast.ItvsHybridInfo
{
    public interface IHCProgram
    {
        string Title();
        string Detail();
        long Duration();
        ulong StartTime();
    }

    public class HCProgramAPI
    {
        /// <summary>The call's status (negative: none on air) and the programme.</summary>
        public (int, IHCProgram) GetPresentProgram(ulong serviceId) => (-1, null);
    }
}
