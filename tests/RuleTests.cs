using Xunit;

public class RuleTests
{
    [Fact]
    public void SaveRoundKeepsOnlyTheBest()
    {
        Game.Start();
        UIManager.StageNum = 1;
        Global.json.SaveRound(5);
        Global.json.SaveRound(3);
        Assert.Equal(5, Global.json.LoadRound(1));
        Global.json.SaveRound(7);
        Assert.Equal(7, Global.json.LoadRound(1));
    }
}
