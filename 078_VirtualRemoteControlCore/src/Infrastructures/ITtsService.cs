namespace VirtualRemoteControl.Core.Infrastructures
{
    public interface ITtsService
    {
        bool IsTtsOn();
        void Read(string text);
        void Stop();
    }
}
