/// <summary>
/// Table row with a primary-key Idx, a Round and an int IsClear.
/// </summary>
public class StageDB
{
    [PrimaryKey]
    public int Idx { get; set; }
    public int Round { get; set; }
    public int IsClear { get; set; }
}
