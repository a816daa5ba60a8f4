using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The mini-games that OtherGameManager starts for a game coin: bomberman (BombGameCtrl), the guardian (TankGameCtrl) and the fly game
/// (FlyPlayerController, whose round EventsHallTests plays).
public class MiniGamesTests
{
    static BombGameCtrl Bomb { get { return BombGameCtrl.instance; } }
    static float W { get { return Bomb.mapWidth / Bomb.totalcol; } }
    static float H { get { return Bomb.Map.GetComponent<RectTransform>().sizeDelta.y / Bomb.totalRow; } }
    static Vector2 Cell { get { return Bomb.player.getRowAndCol(); } }

    /// Holds a d-pad button until the player stands near the middle of cell (row, col); false when it dies on the way.
    static bool WalkTo(int dir, int row, int col)
    {
        float mapH = Bomb.Map.GetComponent<RectTransform>().sizeDelta.y;
        Host.Call("BombGameCtrl.SetDir", dir.ToString());
        Game.Until(() =>
        {
            Vector3 p = Bomb.player.transform.localPosition;
            return Bomb.player.playerState == Bomb_State.Dead || Cell.x == row && Cell.y == col
                && Mathf.Abs(p.x - (col + 0.5f) * W) < 0.2f * W && Mathf.Abs(p.y - (mapH - (row + 0.5f) * H)) < 0.2f * H;
        }, 5);
        Host.Call("BombGameCtrl.UpKey", dir.ToString());
        return Bomb.player.playerState != Bomb_State.Dead;
    }

    /// Pays a game coin and starts bomberman.
    static void OpenBomb()
    {
        Host.Call("OtherGameManager.openBom");
        Assert.True(Game.Until(() => Bomb != null && Bomb.gameObject.activeInHierarchy));
        Assert.Equal("消耗游戏币x1，游戏开始", Game.Message);
        Engine.Run(0.2f);
        Host.Click("BombGameCtrl.startAndExitBtn");
        Assert.False(Bomb.startUI.activeSelf);
        Assert.True(Cell.x == 1 && Cell.y == 1);
    }

    /// Bombs the nearest breakable block next to the open start corridors (row 1 and column 1 never hold blocks) and steps
    /// out of the blast: below row 2 from column c, or right of column 2 from row r; false when an enemy got the player first.
    static bool BombTheNearestBlock()
    {
        BombGird block = Bomb._girds.Where(g => g.row == 3 && g.col % 2 == 1 || g.col == 3 && g.row % 2 == 1)
            .OrderBy(g => g.row + g.col).First();
        bool fromAbove = block.row == 3 && block.col % 2 == 1;
        bool ok = fromAbove
            ? WalkTo(4, 1, block.col) && WalkTo(2, 2, block.col)
            : WalkTo(2, block.row, 1) && WalkTo(4, block.row, 2);
        if (ok) Host.Call("BombGameCtrl.dropBomb");
        ok = ok && (fromAbove ? WalkTo(1, 1, block.col) && WalkTo(3, 1, block.col - 1) : WalkTo(3, block.row, 1) && WalkTo(1, block.row - 1, 1));
        return ok && Game.Until(() => !Bomb._girds.Contains(block) || Bomb.player.playerState == Bomb_State.Dead, 4)
            && Bomb.player.playerState != Bomb_State.Dead;
    }

    [Fact]
    public void BombermanRoundBlowsABlockForTenThenDiesAndUploadsTheScore()
    {
        Game.NewPlayer();
        // enemies roam at random: a round where one catches the player first ends at 0, and another coin starts a new one
        for (int round = 1; ; round++)
        {
            OpenBomb();
            if (BombTheNearestBlock()) break;
            Assert.True(round < 4, "the enemies won " + round + " rounds");
            Assert.True(Game.Until(() => Bomb.startUI.activeSelf));
            Host.Click("BombGameCtrl.startAndExitBtn");
            Assert.True(Game.Until(() => Bomb == null));
        }
        Assert.Equal("10", Bomb.scoreText.text);

        // stands on its own bomb: the blast kills the player and the round ends
        Host.Call("BombGameCtrl.dropBomb");
        Assert.True(Game.Until(() => Bomb.startUI.activeSelf, 4));
        Assert.Equal(Bomb_State.Dead, Bomb.player.playerState);
        Assert.Equal("角色死亡，游戏结束，你的得分是10", Bomb.startUI.transform.Find("TipsText").GetComponent<Text>().text);
        Assert.Equal("退出游戏", Bomb.startAndExitBtn.GetComponentInChildren<Text>().text);

        string gold = AppGlobal.UM.jinBi.text;
        Host.Click("BombGameCtrl.startAndExitBtn");
        Assert.True(Game.Until(() => Game.Message == "成绩上传成功，获得奖励"));
        Assert.Equal((int.Parse(gold) + 200).ToString(), AppGlobal.UM.jinBi.text);
        Assert.True(Game.Until(() => Bomb == null));
    }

    [Fact]
    public void APickedUpRangePropMakesTheBlastReachTwoCellsAndItKillsTheMonsterForItsScoreAndThePlayer()
    {
        Game.NewPlayer();
        OpenBomb();
        // a range prop where the player stands is picked up
        Bomb.addProp(1, 1);
        BombProp prop = Bomb.gameLayer.GetComponentsInChildren<BombProp>().Single();
        prop._type = BombPropType.BombPowDis;
        Assert.True(Game.Until(() => prop == null, 1));
        // a monster two cells to the right, then the player's bomb goes off at once (as when a bullet hits it)
        BombEnemyBase enemy = UnityEngine.Object.Instantiate(Bomb.enemyPrefab[0]);
        enemy.transform.SetParent(Bomb.gameLayer, false);
        enemy.initEnemyData(W, H, 1, 3, Bomb.Map.GetComponent<RectTransform>().sizeDelta.y, bombEnemyType.Normal, "220|", 1, 1, false, false);
        Bomb.enemys.Add(enemy);
        Host.Call("BombGameCtrl.dropBomb");
        Bomb._bombs.Single().startBomb();
        var cells = Bomb.effLayer.GetComponentsInChildren<BombEff>().Select(e => e.row + "," + e.col).OrderBy(x => x);
        // walls stop it (row 0, column 0); two cells right and down
        Assert.Equal(new[] { "1,1", "1,2", "1,3", "2,1", "3,1" }, cells);
        Assert.Empty(Bomb._bombs);

        Engine.Step();
        Assert.DoesNotContain(enemy, Bomb.enemys);
        Assert.Equal("220", Bomb.scoreText.text);
        Assert.Equal(Bomb_State.Dead, Bomb.player.playerState);
        Assert.True(Bomb.startUI.activeSelf);
    }

    static TankGameCtrl Tank { get { return TankGameCtrl.instance; } }

    /// Turns the guardian toward the nearest enemy with the two joystick axes, then holds the shoot button a while.
    static void ShootTheNearestEnemy()
    {
        Vector3 me = Tank.player.transform.localPosition;
        EnemyTank enemy = Tank.mapLayer.GetComponentsInChildren<EnemyTank>().OrderBy(e => ((Vector2)(e.transform.localPosition - me)).magnitude).FirstOrDefault();
        if (enemy == null) { Engine.Run(0.5f); return; }
        for (int i = 0; i < 10 && enemy != null; i++)
        {
            Vector3 d = Vector3.Normalize(enemy.transform.localPosition - Tank.player.transform.localPosition);
            Input.SetAxis("Horizontal", d.x);
            Input.SetAxis("Vertical", d.y);
            Engine.Step();
        }
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 0);
        Host.Call("TankGameCtrl.shootPointDown");
        Game.Until(() => Tank.showScoreTxt.text.Length > 0, 1.5f);
        Host.Call("TankGameCtrl.shootPointUp");
    }

    [Fact]
    public void GuardianRoundShootsAnEnemyForItsScoreUntilTheBaseFallsThenUploads()
    {
        Game.NewPlayer();
        Host.Call("OtherGameManager.openShouHuGame");
        Assert.True(Game.Until(() => Tank != null && Tank.gameObject.activeInHierarchy));
        Engine.Run(0.2f);
        Host.Click("TankGameCtrl");   // the start button (btnGm's parent)
        Assert.False(Tank.startPanel.activeSelf);
        Assert.Equal(GameStates.Run, Tank.gameStates);

        for (int i = 0; i < 30 && Tank.showScoreTxt.text.Length == 0; i++) ShootTheNearestEnemy();
        Assert.True(int.Parse(Tank.showScoreTxt.text) >= 100, "no score: " + Tank.showScoreTxt.text);

        // the enemies wear the partner (base) down to 0: the round ends
        Assert.True(Game.Until(() => Tank.startPanel.activeSelf, 150));
        Assert.Equal("0/5", Tank.UILayer.Find("BaseHpSlider/BaseHpText").GetComponent<Text>().text);
        string score = Tank.showScoreTxt.text;
        Assert.Equal("游戏结束\n本轮游戏你获得了" + score + "分", Tank.startPanel.transform.Find("TipsText").GetComponent<Text>().text);
        Assert.Equal("退出游戏", Tank.btnGm.text);
        Assert.Empty(Tank.mapLayer.GetComponentsInChildren<EnemyTank>());

        string gold = AppGlobal.UM.jinBi.text;
        Host.Click("TankGameCtrl");
        Assert.True(Game.Until(() => Game.Message == "成绩上传成功，获得奖励"));
        Assert.Equal((int.Parse(gold) + 200).ToString(), AppGlobal.UM.jinBi.text);
        Assert.True(Game.Until(() => Tank == null));
    }

    [Fact]
    public void GuardianPicksUpAStonePlacesItByDragAndAnEnemyDiesForItsScore()
    {
        Game.NewPlayer();
        Host.Call("OtherGameManager.openShouHuGame");
        Assert.True(Game.Until(() => Tank != null && Tank.gameObject.activeInHierarchy));
        Engine.Run(0.2f);
        Host.Click("TankGameCtrl");
        Text stones = Tank.UILayer.Find("StoneButton/temp").GetComponent<Text>();
        Assert.Equal("X2", stones.text);

        // a stone dropped (as a dying enemy drops it) where the guardian stands is picked up
        GameObject drop = UnityEngine.Object.Instantiate(Tank.EnemyPrefabs[0].GetComponent<EnemyTank>().props[0]);
        drop.transform.SetParent(Tank.mapLayer, false);
        drop.transform.localPosition = Tank.player.transform.localPosition;
        Assert.True(Game.Until(() => drop == null, 1));
        Assert.Equal("X3", stones.text);

        // dragged from its button onto the map, it becomes an obstacle and the count drops
        Host.Drag("TankGameCtrl.UILayer/StoneButton", 0, 300);
        Assert.Equal("X2", stones.text);
        Assert.Single(Tank.mapLayer.Find("ObstacleLayer").GetComponentsInChildren<ObstacleControl>());

        // an enemy hit down to 0 dies and scores its points
        Assert.True(Game.Until(() => Tank.mapLayer.GetComponentsInChildren<EnemyTank>().Length > 0));
        EnemyTank enemy = Tank.mapLayer.GetComponentsInChildren<EnemyTank>()[0];
        enemy.hurt(enemy.initialHp);
        Engine.Step();
        Assert.True(enemy == null);
        Assert.Equal(Tank.getfloat(enemy.score).ToString(), Tank.showScoreTxt.text);
    }

    [Fact]
    public void FlyGameEnemy3ShootsABulletThatHitsThePlayerAndEndsTheRound()
    {
        Game.NewPlayer();
        Host.Call("OtherGameManager.openFlyGame");
        Assert.True(Game.Until(() => EventsHallTests.Fly != null && EventsHallTests.Fly.gameObject.activeInHierarchy));
        FlyPlayerController fly = EventsHallTests.Fly;
        Engine.Run(0.2f);
        Host.Click("FlyPlayerController.startPanel/BeginButton");
        Host.Call("FlyPlayerController.Jump");
        Assert.Equal(GameStates.Run, fly.gameStates);

        // with the spawner's timers stopped, an Enemy3 comes (as its timer calls it); it fires a bullet ahead of it every 1.5 s,
        // and the player flies to meet the bullet
        Host.Call("EnemyBorn.StopIEC");
        Host.Call("EnemyBorn.Enemy3Born");
        EnemyMove enemy3 = fly.enemyBorn.GetComponentsInChildren<EnemyMove>().Single(e => e.enemyType == EnemyType.Enemy3);
        EnemyMove bullet = null;
        for (int i = 0; i < 100 && fly.gameStates == GameStates.Run; i++)
        {
            bullet = fly.enemyBorn.GetComponentsInChildren<EnemyMove>().FirstOrDefault(e => e.name == "Bullet(Clone)") ?? bullet;
            float arrive = bullet == null ? -1 : (EventsHallTests.Px(bullet).x - EventsHallTests.Px(fly.player.transform).x) / (bullet.Speed * 100);
            EventsHallTests.FlyToward(EventsHallTests.Px(bullet ?? enemy3).y, false, arrive);
        }
        Assert.NotNull(bullet);
        Assert.Equal(GameStates.Pause, fly.gameStates);
        Vector3 d = EventsHallTests.Px(bullet) - EventsHallTests.Px(fly.player.transform);
        Assert.True(System.Math.Abs(d.x) < 60 && System.Math.Abs(d.y) < 60, "hit from " + d);
        Assert.True(EventsHallTests.Px(enemy3).x - EventsHallTests.Px(fly.player.transform).x > 120);   // the bullet, not the Enemy3 itself
        Assert.True(Game.Until(() => fly.startPanel.activeSelf, 10));
        Assert.Equal(GameStates.Stop, fly.gameStates);
    }
}
