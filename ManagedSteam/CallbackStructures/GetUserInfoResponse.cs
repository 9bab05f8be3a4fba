namespace ManagedSteam.CallbackStructures
{
    /// <summary>
    /// GetUserInfo's answer. When Found is false, all four texts are null. A found player's field
    /// that the service left out is also null.
    /// </summary>
    public struct GetUserInfoResponse
    {
        bool found;
        string country;
        string currency;
        string state;
        string status;

        internal GetUserInfoResponse(bool found, string country, string currency, string state, string status)
        {
            this.found = found;
            this.country = country;
            this.currency = currency;
            this.state = state;
            this.status = status;
        }

        public bool Found
        {
            get { return found; }
        }

        public string Country
        {
            get { return country; }
        }

        public string Currency
        {
            get { return currency; }
        }

        public string State
        {
            get { return state; }
        }

        public string Status
        {
            get { return status; }
        }
    }
}
