namespace VirtualRemoteControl.Core.Infrastructures
{
    public interface ILogger
    {
        void Info(string message = "");
        void Warn(string message);
        void Error(string message);
        void TraceBegin();
        void TraceEnd();
    }
}
