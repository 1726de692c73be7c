using VelraZo.DMItems;

namespace VelraZo.DMBusiness
{
    /// <summary>The document, batch or queue selected in a viewer control, as the security checks take it.</summary>
    public class SelectedCypressItem
    {
        public SelectedCypressItem()
        {
            ItemType = SecurableObjectType.SecurableUnspecified;
            ItemId = "";
        }

        public SecurableObjectType ItemType { get; set; }

        /// <summary>The document or batch id (invariant culture) or the queue name.</summary>
        public string ItemId { get; set; }
    }
}
