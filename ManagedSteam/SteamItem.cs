namespace ManagedSteam
{
    /// <summary>
    /// One item of an order, as Steam's InitTxn takes it.
    /// </summary>
    public class SteamItem
    {
        public SteamItem(uint itemId, short quantity, long amount, string description)
        {
            ItemId = itemId;
            Quantity = quantity;
            Amount = amount;
            Description = description;
        }

        public uint ItemId { get; private set; }

        public short Quantity { get; private set; }

        /// <summary>
        /// The price in cents.
        /// </summary>
        public long Amount { get; private set; }

        public string Description { get; private set; }
    }
}
