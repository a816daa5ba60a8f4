using UnityEngine;
using Xunit;

/// The server's red points, shown on the main window and cleared when set to zero, and the head icon, the monster-head
/// sprite of the chosen race.
public class RedPointAndHeadIconTests
{
    [Fact]
    public void RedPointsFromTheServerShowOnTheMainWindowAndClearWhenSetToZero()
    {
        Game.NewPlayer(level: 20, maoxianLevel: 20);
        HttpGetMsg hgm = GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>();
        Assert.True(Game.Until(() => hgm.getRedPointData != null));
        Transform chengJiu = GameObject.Find("Window").transform.Find("ScenceWinowMain/chengJiu");
        Assert.NotNull(chengJiu.Find("tipsHas(Clone)"));
        Assert.Equal(1, JHJsonUtils.optionInt(hgm.getRedPointData, "cJResult"));
        hgm.setRedPointData("cJResult", "0");
        Assert.Equal(0, JHJsonUtils.optionInt(hgm.getRedPointData, "cJResult"));
    }

    [Fact]
    public void TheHeadIconIsTheMonsterHeadSpriteOfTheChosenRace()
    {
        Game.NewPlayer();
        Sprite head = AppGlobal.UM.headImg.overrideSprite;
        Assert.Same(Resources.Load<Sprite>("monsterhead/" + AppGlobal.UM.HeadId), head);
        Assert.NotSame(Resources.Load<Sprite>("monstermodel/" + AppGlobal.UM.HeadId), head);
    }
}
