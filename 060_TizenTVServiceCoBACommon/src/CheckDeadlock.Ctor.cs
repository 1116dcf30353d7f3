namespace Tizen.TV.Service.CoBA.Common
{
    public partial class CheckDeadlock
    {
        /// <summary>An unnamed check (the quick settings (007) open some without a name).</summary>
        public CheckDeadlock() : this("")
        {
        }
    }
}
