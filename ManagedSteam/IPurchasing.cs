/*
 * Declares a purchasing service contract with initialization by key and sandbox flag, purchase
 * requests for item lists, user-info queries, and a language-name-to-code lookup.
 */
namespace ManagedSteam
{
    public interface IPurchasing
    {
        /// <summary>
        /// Results come back through these events rather than return values, since Purchase and
        /// GetUserInfo both return void.
        /// </summary>
        event CallbackEvent<CallbackStructures.PurchasingResponse> PurchasingResponse;
        event CallbackEvent<CallbackStructures.GetUserInfoResponse> GetUserInfoResponse;

        bool Sandbox
        {
            get;
        }

        PurchaseState State
        {
            get;
        }

        ulong CurrentOrderId
        {
            get;
        }
        
        void Init(string key, bool sandbox);
        void Purchase(ulong orderId, string currency, string language, System.Collections.Generic.List<SteamItem> items);
        void GetUserInfo();
        string GetLanguageCode(string languageName);
    }
}
