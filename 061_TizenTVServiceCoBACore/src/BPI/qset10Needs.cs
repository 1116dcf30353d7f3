namespace Tizen.TV.Service.CoBA.BPI
{
    public abstract partial class Entity
    {
        /// <summary>The presentation moved one of this entity's items from one position to another (edit mode).</summary>
        public virtual void OnMove(int from, int to)
        {
        }
    }
}
