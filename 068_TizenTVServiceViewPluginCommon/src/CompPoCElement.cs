namespace Tizen.TV.Service.ViewPlugin.Common
{
    using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;

    /// <summary>
    /// CompPoCElement is the basic Element.
    /// </summary>
    public class CompPoCElement : CoBA.BPI.Element
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CompPoCElement"/> class.
        /// </summary>
        /// <param name="parent">Parent component.</param>
        /// <param name="json">Json of this element.</param>
        public CompPoCElement(CoBA.BPI.Entity parent, string json = null) : base(parent, json)
        {
        }

        /// <summary>
        /// implement updating logics.
        /// </summary>
        public override void Update()
        {
        }
    }
}
