namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>The program: the platform's launcher would host the service application; here Main runs it.</summary>
    internal static class Program
    {
        static void Main(string[] args)
        {
            new NotificationServiceApp().Run(args);
        }
    }
}
