// Stand-in for the TV's CN media service (Tizen.TV.Service.CNMedia): the TV-auth widget launch and the wait for the
// Android container. Neither exists here: the widget request is printed as one line, the container counts as ready.
using System;

namespace Tizen.TV.Service.CNMedia
{
    public class CNMediaAPI
    {
        private static readonly CNMediaAPI instance = new CNMediaAPI();

        public static CNMediaAPI Instance() => instance;

        public int InvokeTVAuthWidget()
        {
            Console.WriteLine("cnmedia: tv auth widget");
            return 0;
        }

        public bool WaitingWaydroidReady(int count) => true;
    }
}
