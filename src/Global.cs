/// <summary>
/// The open game database, and the coins and ad flag the lobby loads from it.
/// </summary>
public class Global
{
    public static DataService dataService = Open();
    public static int COIN;
    public static int AdOn;

    public static DataService Open()
    {
        DataService data = new DataService("GameData.db");
        data.CreateTableUseAbility();
        return data;
    }
}
