// Stand-in for Steam's billing service: the microtransaction Web API (ISteamMicroTxn and
// ISteamMicroTxnSandbox) on 127.0.0.1. It keeps the orders it is given and answers unpaid: an
// order is paid only when a test's own call marks it so.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace SteamBilling
{
    public sealed class MicroTxnServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly HashSet<string> players;
        private readonly Dictionary<string, int> orders = new Dictionary<string, int>();
        private readonly HashSet<string> paid = new HashSet<string>();
        private int transactions;

        public MicroTxnServer(params ulong[] players)
        {
            this.players = new HashSet<string>(players.Select(p => p.ToString()));
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Address = new Uri("http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/");
            probe.Stop();
            listener.Prefixes.Add(Address.ToString());
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public Uri Address { get; private set; }

        // Marks the order paid; only a test's own call does this.
        public void MarkPaid(ulong orderId)
        {
            lock (paid)
            {
                paid.Add(orderId.ToString());
            }
        }

        public void Dispose() => listener.Close();

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                var request = context.Request;
                var values = request.HttpMethod == "POST"
                    ? HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd())
                    : request.QueryString;
                // The path is /ISteamMicroTxn/METHOD/vN/ or /ISteamMicroTxnSandbox/METHOD/vN/.
                string[] path = request.Url.AbsolutePath.Split('/');
                object answer = path[1].StartsWith("ISteamMicroTxn") && path.Length > 3 ? Answer(path[2], values) : Failure("Unknown method");
                byte[] body = JsonSerializer.SerializeToUtf8Bytes(new { response = answer });
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private object Answer(string method, NameValueCollection values)
        {
            string order = values["orderid"] ?? "";
            lock (paid)
            {
                switch (method)
                {
                    case "InitTxn":
                        return order.Length > 0 && orders.TryAdd(order, ++transactions) ? Transaction(order) : Failure("Missing or repeated orderid");
                    case "FinalizeTxn":
                        return !orders.ContainsKey(order) ? Failure("Order not found")
                            : paid.Contains(order) ? Transaction(order) : Failure("Order has not been paid");
                    case "GetUserInfo":
                        return players.Contains(values["steamid"] ?? "")
                            ? new { result = "OK", @params = new { state = "", country = "US", currency = "USD", status = "Active" } }
                            : Failure("User not found");
                }
            }
            return Failure("Unknown method");
        }

        private object Transaction(string order) => new { result = "OK", @params = new { orderid = order, transid = orders[order].ToString() } };

        private static object Failure(string text) => new { result = "Failure", error = new { errorcode = 1, errordesc = text } };
    }
}
