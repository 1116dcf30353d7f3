namespace Tizen.TV.FLUX.Component
{
    public partial class RootLayoutParam
    {
        public string MarginAreaPolicy { get; set; }
    }
}
