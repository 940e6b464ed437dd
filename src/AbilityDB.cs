/// <summary>
/// Table row pairing a primary-key Idx with a Count value.
/// </summary>
public class AbilityDB
{
    [PrimaryKey]
    public int Idx { get; set; }
    public int Count { get; set; }
}
