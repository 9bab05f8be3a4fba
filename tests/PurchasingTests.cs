/*
 * Tests drive Purchasing against a MicroTxnServer that each test instance builds for one Steam id
 * and disposes afterwards. Start points a Purchasing at that server's address, passes the id it is
 * given and calls Init before any request is made. The checks cover when a purchase counts as
 * paid, which player gets user info, how Steam language names map to ISO codes, and how a
 * GameServerChangeRequested is read from raw memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using ManagedSteam;
using ManagedSteam.CallbackStructures;
using SteamBilling;
using Xunit;

public class PurchasingTests : IDisposable
{
    private const ulong Player = 76561198000000001;
    /// <summary>
    /// xUnit builds a new class instance for each test, so every test gets its own server, which
    /// Dispose shuts down.
    /// </summary>
    private readonly MicroTxnServer billing = new MicroTxnServer(Player);

    public void Dispose() => billing.Dispose();

    private Purchasing Start(ulong steamId)
    {
        var purchasing = new Purchasing(billing.Address, 480, steamId);
        purchasing.Init("KEY", true);
        return purchasing;
    }

    [Fact]
    public void PurchaseIsPaidOnlyWhenMarkedPaid()
    {
        var purchasing = Start(Player);
        var responses = new List<PurchasingResponse>();
        purchasing.PurchasingResponse += responses.Add;
        var items = new List<SteamItem> { new SteamItem(5, 1, 199, "Sword") };
        purchasing.Purchase(1001, "USD", "en", items);
        // Order 1001 was never marked paid, so the purchase ends Failed but is still the current
        // order, and the one response carries the server's error.
        Assert.Equal((PurchaseState.Failed, 1001UL), (purchasing.State, purchasing.CurrentOrderId));
        Assert.Equal((1001UL, false, "Order has not been paid"), (responses[0].OrderId, responses[0].Paid, responses[0].Error));

        billing.MarkPaid(1002);
        purchasing.Purchase(1002, "USD", "en", items);
        // The handler list keeps both answers, so the paid result is the second response.
        Assert.Equal((PurchaseState.Succeeded, true, 2UL), (purchasing.State, responses[1].Paid, responses[1].TransactionId));
    }

    [Fact]
    public void UserInfoIsFoundOnlyForKnownPlayer()
    {
        var responses = new List<GetUserInfoResponse>();
        // Both instances add to one shared list, so index 0 is Player's answer and index 1 is
        // Player + 1's; this relies on GetUserInfo raising its event before it returns.
        foreach (var purchasing in new[] { Start(Player), Start(Player + 1) })
        {
            purchasing.GetUserInfoResponse += responses.Add;
            purchasing.GetUserInfo();
        }
        Assert.Equal((true, "US", "USD"), (responses[0].Found, responses[0].Country, responses[0].Currency));
        Assert.False(responses[1].Found);
    }

    [Fact]
    public void LanguageNamesGiveIsoCodes()
    {
        var purchasing = Start(Player);
        // An unknown language name gives null instead of throwing.
        Assert.Equal(new[] { "en", "ko", "zh", null }, new[] { "english", "koreana", "tchinese", "klingon" }.Select(purchasing.GetLanguageCode));
    }

    [Fact]
    public void GameServerChangeRequestedReadsServerAndPassword()
    {
        // The buffer holds the server text at offset 0 and the password at offset 64; the zero
        // bytes after each are trimmed off below.
        byte[] bytes = new byte[128];
        Encoding.ASCII.GetBytes("10.0.0.1:27015").CopyTo(bytes, 0);
        Encoding.ASCII.GetBytes("secret").CopyTo(bytes, 64);
        // Pinning keeps the array from moving while Create reads from its address.
        var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
        var request = GameServerChangeRequested.Create(handle.AddrOfPinnedObject(), 128);
        handle.Free();
        Assert.Equal("10.0.0.1:27015", new string(request.RgchServer).TrimEnd('\0'));
        Assert.Equal("secret", new string(request.RgchPassword).TrimEnd('\0'));
    }
}
