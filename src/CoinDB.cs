/// <summary>
/// Table row holding a Coin total under a primary-key Idx.
/// </summary>
public class CoinDB
{
    [PrimaryKey]
    public int Idx { get; set; }
    public int Coin { get; set; }
}
