/*
 * Starts the wizard app: opens a trace section, enables XAML in FLUX before the application object
 * is built, runs it until its loop returns, then logs and closes the trace. Resource shares one
 * static VisualView.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Applications;
using FLUX = Tizen.TV.FLUX;

namespace Tizen.TV.App.Wizard
{
    public class Program
    {
        static void Main(string[] args)
        {
            Tizen.Tracer.Begin("com.quavilor.tv.wizard start");
            Tizen.Log.Info("Wizard", "========== Hello, Wizard ==========");
            // Set before constructing Wizard, so the FLUX base sees it at creation.
            FLUX.FluxApplication.IsUsingXaml = true;
            var app = new Wizard();
            app.Run(args);
            Tizen.Log.Info("Wizard", "========== Bye, Wizard ==========");
            Tizen.Tracer.End();
        }
    }

    public class Resource
    {
        public Resource() { }
        public static VisualView VisualVisualInstance { get => visualView; set => visualView = value; }
        private static VisualView visualView;
    }
}
