/// <summary>
/// Callback carrying a promotion code's redemption result: status flags, counts, expiry date,
/// reward quantity and currency.
/// </summary>
public delegate void OGPromotionDel(string promotion_code, bool isSuceess, bool isUsed, bool isDifferentSku, bool isDisableCode, bool isExceed, int code_redemption_quantity, bool isExpired, string promotion_expiry_date, int reward_quantity, string reward_currency);

public interface IOGPromotion : IPlugin
{
}
