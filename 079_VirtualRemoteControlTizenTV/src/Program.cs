using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX;
using VirtualRemoteControl.TizenTV.ContentPages;
using VirtualRemoteControl.TizenTV.Infrastructures;
using VirtualRemoteControl.TizenTV.Utils;

namespace VirtualRemoteControl.TizenTV
{
    /// <summary>
    /// The remote's start (its host app, the function OSD, is not in the repo): the services are
    /// made once, each launch request is parsed into a command for the page manager, and the
    /// window's show and hide reach the current page.
    /// </summary>
    class Program : FluxApplication
    {
        private readonly TizenTVServiceManager _svcMgr = new TizenTVServiceManager(new TizenTVLogger("VIRTUALREMOTE"));
        private ReceivedAppControlParser _parser;
        private ContentPageManager _pageMgr;

        public Program() : base(WindowMode.Transparent)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            _svcMgr.Create();
            _parser = new ReceivedAppControlParser(_svcMgr);
            _pageMgr = new ContentPageManager(_svcMgr);
            _pageMgr.Create();
            Window.Instance.VisibilityChanged += OnWindowVisibilityChanged;
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            base.OnAppControlReceived(e);
            _pageMgr.ProcessCommand(_parser.Parse(e.ReceivedAppControl));
        }

        protected override void OnTerminate()
        {
            Window.Instance.VisibilityChanged -= OnWindowVisibilityChanged;
            _pageMgr.Destroy();
            _svcMgr.Destroy();
            base.OnTerminate();
        }

        private void OnWindowVisibilityChanged(object sender, Window.VisibilityChangedEventArgs e)
        {
            if (e.Visibility)
            {
                _pageMgr.OnWindowShow();
            }
            else
            {
                _pageMgr.OnWindowHide();
            }
        }

        static void Main(string[] args)
        {
            new Program().Run(args);
        }
    }
}
