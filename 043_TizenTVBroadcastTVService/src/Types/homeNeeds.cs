namespace Tizen.TV.Broadcast.TVService.Types
{
    // Forms the home components (028) call.
    public partial class CriteriaHelper
    {
        /// <summary>Fetch a result format field (the count, ...).</summary>
        public void Fetch(SearchRetFormatField field)
        {
            Fetch((int)field);
        }
    }
}
