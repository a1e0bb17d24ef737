/// <summary>
/// Where in the game a purchase was started.
/// </summary>
public enum PurchaseSource
{
    Unknown,
    NoCoinsSplash,
    SlotPurchase,
    LobbyPurchase,
    Dozer,
    Fruit
}
