/*
 * Shop tabs of PopShopMenu by index; the shop shown in tab i has ShopID i + 1.
 */
public enum ShopType
{
    NormalShop = 0,
    FreeShop = 1,
    BlackShop = 2,
    ArenaShop = 3,
    TowerShop = 4,
}
