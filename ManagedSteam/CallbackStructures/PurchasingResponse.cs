namespace ManagedSteam.CallbackStructures
{
    /// <summary>
    /// Purchase's answer, raised once per call. TransactionId is 0 whenever Paid is false. OrderId
    /// is the caller's own id, not one from the service.
    /// </summary>
    public struct PurchasingResponse
    {
        ulong orderId;
        bool paid;
        ulong transactionId;
        string error;

        internal PurchasingResponse(ulong orderId, bool paid, ulong transactionId, string error)
        {
            this.orderId = orderId;
            this.paid = paid;
            this.transactionId = transactionId;
            this.error = error;
        }

        public ulong OrderId
        {
            get { return orderId; }
        }

        public bool Paid
        {
            get { return paid; }
        }

        public ulong TransactionId
        {
            get { return transactionId; }
        }

        /// <summary>
        /// The service's error text; null when paid.
        /// </summary>
        public string Error
        {
            get { return error; }
        }
    }
}
