using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using ManagedSteam.CallbackStructures;

namespace ManagedSteam
{
    /// <summary>
    /// Purchasing through Steam's microtransaction Web API (ISteamMicroTxn, or ISteamMicroTxnSandbox
    /// in the sandbox), for the game's app id and the signed-in player's SteamID.
    /// </summary>
    public sealed class Purchasing : IPurchasing
    {
        /// <summary>
        /// Keys are Steam's lower-case language names. Both Chinese variants map to zh, so the code
        /// cannot tell them apart.
        /// </summary>
        private static readonly Dictionary<string, string> LanguageCodes = new Dictionary<string, string>
        {
            { "english", "en" }, { "german", "de" }, { "french", "fr" }, { "spanish", "es" }, { "italian", "it" },
            { "russian", "ru" }, { "japanese", "ja" }, { "koreana", "ko" }, { "schinese", "zh" }, { "tchinese", "zh" },
            { "brazilian", "pt" }, { "portuguese", "pt" }, { "polish", "pl" }, { "dutch", "nl" }, { "turkish", "tr" },
        };

        private readonly HttpClient client = new HttpClient();
        private readonly Uri address;
        private readonly uint appId;
        private readonly ulong steamId;
        /// <summary>
        /// Null until Init is called. Call then sends the key as an empty value.
        /// </summary>
        private string key;

        /// <param name="address">Where the Web API answers, such as https://api.steampowered.com/.</param>
        public Purchasing(Uri address, uint appId, ulong steamId)
        {
            this.address = address;
            this.appId = appId;
            this.steamId = steamId;
        }

        public event CallbackEvent<PurchasingResponse> PurchasingResponse;
        public event CallbackEvent<GetUserInfoResponse> GetUserInfoResponse;

        public bool Sandbox { get; private set; }

        public PurchaseState State { get; private set; }

        public ulong CurrentOrderId { get; private set; }

        /// <param name="key">The Steam Web API publisher key.</param>
        public void Init(string key, bool sandbox)
        {
            this.key = key;
            Sandbox = sandbox;
        }

        public void Purchase(ulong orderId, string currency, string language, List<SteamItem> items)
        {
            // Both Web API calls below are synchronous, so Purchase returns only after State is
            // Succeeded or Failed.
            CurrentOrderId = orderId;
            State = PurchaseState.WaitingForService;

            var order = Values(orderId);
            order["steamid"] = steamId.ToString();
            // Item fields are indexed from 0 to itemcount-1. An empty list still sends itemcount
            // 0.
            order["itemcount"] = items.Count.ToString(CultureInfo.InvariantCulture);
            order["language"] = language;
            order["currency"] = currency;
            for (int i = 0; i < items.Count; i++)
            {
                order["itemid[" + i + "]"] = items[i].ItemId.ToString();
                order["qty[" + i + "]"] = items[i].Quantity.ToString(CultureInfo.InvariantCulture);
                order["amount[" + i + "]"] = items[i].Amount.ToString(CultureInfo.InvariantCulture);
                order["description[" + i + "]"] = items[i].Description;
            }

            // FinalizeTxn runs only if InitTxn returned no error. When it runs, result holds
            // FinalizeTxn's params, whose transid is read below.
            string error = Call("InitTxn/v3/", true, order, out JsonElement result)
                ?? Call("FinalizeTxn/v2/", true, Values(orderId), out result);
            State = error == null ? PurchaseState.Succeeded : PurchaseState.Failed;

            // Text gives null when transid is absent, and ulong.Parse throws on that instead of
            // raising the event.
            ulong transactionId = error == null ? ulong.Parse(Text(result, "transid"), CultureInfo.InvariantCulture) : 0;
            PurchasingResponse?.Invoke(new PurchasingResponse(orderId, error == null, transactionId, error));
        }

        public void GetUserInfo()
        {
            var values = Values(null);
            values["steamid"] = steamId.ToString();

            string error = Call("GetUserInfo/v2/", false, values, out JsonElement result);
            GetUserInfoResponse?.Invoke(error == null
                ? new GetUserInfoResponse(true, Text(result, "country"), Text(result, "currency"), Text(result, "state"), Text(result, "status"))
                : new GetUserInfoResponse(false, null, null, null, null));
        }

        /// <summary>
        /// Steam's language name to the ISO 639-1 code InitTxn takes; null for a name it doesn't know.
        /// </summary>
        public string GetLanguageCode(string languageName)
        {
            // The lookup ignores case. A null name throws before the lookup.
            return LanguageCodes.TryGetValue(languageName.ToLowerInvariant(), out string code) ? code : null;
        }

        /// <summary>
        /// Every call carries key and appid, and orderid only when given; Values(7) adds orderid=7.
        /// </summary>
        private Dictionary<string, string> Values(ulong? orderId)
        {
            var values = new Dictionary<string, string>
            {
                { "key", key },
                { "appid", appId.ToString() },
            };
            if (orderId.HasValue)
            {
                values["orderid"] = orderId.Value.ToString();
            }
            return values;
        }

        /// <summary>
        /// Calls the Web API's method; returns null and its params on success, else the error text.
        /// </summary>
        private string Call(string method, bool post, Dictionary<string, string> values, out JsonElement result)
        {
            result = default(JsonElement);
            var url = new Uri(address, (Sandbox ? "ISteamMicroTxnSandbox/" : "ISteamMicroTxn/") + method);
            // Null values go out as empty strings. Keys and values are percent-escaped, so the
            // description A&B is sent as A%26B.
            string query = string.Join("&", values.Select(v => Uri.EscapeDataString(v.Key) + "=" + Uri.EscapeDataString(v.Value ?? "")));
            var request = post
                ? new HttpRequestMessage(HttpMethod.Post, url) { Content = new StringContent(query, Encoding.UTF8, "application/x-www-form-urlencoded") }
                : new HttpRequestMessage(HttpMethod.Get, url + "?" + query);
            try
            {
                using (var reply = client.Send(request))
                {
                    // A non-2xx status throws HttpRequestException, which the catch below returns
                    // as its message.
                    reply.EnsureSuccessStatusCode();
                    var response = JsonDocument.Parse(reply.Content.ReadAsStream()).RootElement.GetProperty("response");
                    if (Text(response, "result") == "OK")
                    {
                        result = response.GetProperty("params");
                        return null;
                    }
                    // A failure without an error object still returns the non-null text Failure,
                    // so callers can test error == null alone.
                    return response.TryGetProperty("error", out JsonElement failure) ? Text(failure, "errordesc") : "Failure";
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is JsonException)
            {
                return e.Message;
            }
        }

        private static string Text(JsonElement element, string name)
        {
            // ToString gives a number's raw text as well as a string's value, so a transid sent as
            // either form parses.
            return element.TryGetProperty(name, out JsonElement value) ? value.ToString() : null;
        }
    }
}
