// ManagedSteam's purchasing against the billing stand-in on loopback, one typed command a line.
using System;
using System.Linq;
using ManagedSteam;
using SteamBilling;

// Must match the player the billing server was made with, or userinfo answers not found.
const ulong SteamId = 76561198000000001;
const string Commands = "Commands: language NAME | userinfo | buy ORDERID CURRENCY LANGUAGE ITEMID:QTY:AMOUNT:DESCRIPTION ...";

using var billing = new MicroTxnServer(SteamId);
var purchasing = new Purchasing(billing.Address, 480, SteamId);
// true selects the sandbox interface, ISteamMicroTxnSandbox.
purchasing.Init("EXAMPLE_PUBLISHER_KEY", true);
purchasing.PurchasingResponse += r => Console.WriteLine(
    $"PurchasingResponse: order {r.OrderId}, paid {r.Paid}, transaction {r.TransactionId}, error {r.Error}");
purchasing.GetUserInfoResponse += r => Console.WriteLine(
    $"GetUserInfoResponse: found {r.Found}, country {r.Country}, currency {r.Currency}, state {r.State}, status {r.Status}");
Console.WriteLine(Commands);

for (string line; (line = Console.ReadLine()) != null;)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        switch (words[0])
        {
            case "language" when words.Length == 2:
                Console.WriteLine(purchasing.GetLanguageCode(words[1]) ?? "unknown language");
                // continue skips the state line, which only buy and userinfo print.
                continue;
            case "userinfo":
                purchasing.GetUserInfo();
                break;
            case "buy" when words.Length > 4:
                // Split with a limit of 4 keeps further colons in the description:
                // 5:1:199:Sword:gold gives Sword:gold. Fewer than four parts throw and print the
                // commands.
                var items = words.Skip(4).Select(word => word.Split(':', 4))
                    .Select(item => new SteamItem(uint.Parse(item[0]), short.Parse(item[1]), long.Parse(item[2]), item[3])).ToList();
                purchasing.Purchase(ulong.Parse(words[1]), words[2], words[3], items);
                break;
            default:
                Console.WriteLine(Commands);
                continue;
        }
        Console.WriteLine($"State {purchasing.State}, CurrentOrderId {purchasing.CurrentOrderId}");
    }
    catch (Exception e) when (e is FormatException || e is OverflowException || e is IndexOutOfRangeException)
    {
        Console.WriteLine(Commands);
    }
}
