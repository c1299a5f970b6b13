/*
 * Drives the scene that MainScene builds with simulated touches and the player loop, then checks
 * the game's own state. Each test first calls Enter, then either holds a finger on a screen point
 * computed by Stick, AttackStick or ThrowButton, or calls game methods directly, and runs frames
 * until a condition holds. The checks read the shared singletons: SceneManage for the role,
 * monsters and panels, ServerManage.play for blood, gold and held props, and ChapterManage for the
 * chapter's monster data. Input.touches is shared by every Hold and is cleared after each one.
 * Most tests end by asserting that PlayerLoop.Exceptions is empty, so an exception thrown inside a
 * frame still fails the test.
 */
using PublicXml;
using UnityEngine;
using Xunit;

public class CombatTests : MainSceneTest
{
    /// <summary>
    /// Read on every use, so each test sees the instance of its own freshly built scene.
    /// </summary>
    static SceneManage Game { get { return SceneManage.GetInstance(); } }
    static Transform Role { get { return Game.m_Role.transform; } }
    /// <summary>
    /// The player's blood as the server-side play data holds it; the tests expect it to start at 3
    /// in the first chapter.
    /// </summary>
    static ChapterManage.role Blood { get { return ServerManage.play.role; } }
    /// <summary>
    /// Looks the monster up by its chapter id in the monster manager's table, then takes its UIBOSS
    /// component.
    /// </summary>
    static UIBOSS Boss(int id) { return Game.m_MonsterManage.dicM[id].GetComponent<UIBOSS>(); }

    // Where a finger goes on the 1280x720 screen: the move stick, the attack stick and the throw button.
    static Vector2 Stick(Vector2 dir) { return new Vector2(200, 200) + dir.normalized * 100; }
    /// <summary>
    /// Worked example for a right push: Stick gives (200, 200) + (100, 0) = (300, 200). Only the
    /// direction of dir counts, because it is normalized, so AttackStick(boss - role) aims at the
    /// boss whatever the distance. On a 1280-wide screen AttackStick(right) is (1180, 200).
    /// </summary>
    static Vector2 AttackStick(Vector2 dir) { return new Vector2(Screen.width - 200, 200) + dir.normalized * 100; }
    /// <summary>
    /// Unlike the sticks, this is computed once, when the class is initialized, so it keeps the
    /// screen size of that moment; on 1280x720 it is (1180, 660).
    /// </summary>
    static readonly Vector2 ThrowButton = new Vector2(Screen.width - 100, Screen.height - 60);

    /// <summary>The start path, then the new player's button on the menu once the first chapter is loaded.</summary>
    void Enter()
    {
        Start();
        // LoadOver must hold before the new player's button is clicked.
        Assert.True(PlayerLoop.RunUntil(() => Game.LoadOver, 10));
        Click("btnNewComer");
        Assert.True(PlayerLoop.RunUntil(() => !Game.GameOver, 10));
    }

    /// <summary>Holds a finger at the point until the condition holds, then lifts it.</summary>
    static bool Hold(Vector2 at, Func<bool> until)
    {
        // A single touch that stays still at the point for the whole wait.
        Input.touches.Add(new Touch { position = at });
        // Gives false when the 20-second limit passes first; callers that pass For ignore the
        // result.
        bool done = PlayerLoop.RunUntil(until, 20);
        Input.touches.Clear();
        // Runs the loop once more after the touch list is cleared, so the lifted finger is taken
        // in before the caller's asserts.
        PlayerLoop.Run(1);
        return done;
    }

    static Func<bool> For(float seconds)
    {
        // The deadline is fixed when For is called, not when the wait starts, so build it just
        // before the Hold that uses it.
        float end = Time.time + seconds;
        return () => Time.time >= end;
    }

    [Fact]
    public void StickWalksThePlayerAndTheWallStopsIt()
    {
        Enter();
        float x = Role.localPosition.x;
        Hold(Stick(Vector2.right), For(1));
        // One second of walking moves 270 to 300 units, which is the speed that the slime case in
        // the theory below takes a fifth of.
        Assert.InRange(Role.localPosition.x - x, 270, 300.01f);
        Assert.Equal(0, Role.localPosition.y);
        Hold(Stick(new Vector2(-1, 0)), For(2));
        // Two seconds to the left would carry the role far past this, so an x of about -2667 shows
        // it was stopped there.
        Assert.InRange(Role.localPosition.x, -2670, -2664);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void ArrowFromTheAttackStickKillsTheMonsterWhichDropsItsSword()
    {
        Enter();
        // Chapter 11140's bow, and the attack stick that the first chapter hides.
        Game.GetWeapon();
        NGUITools.SetActive(Game.m_UIPanelCombat.Control1, true);
        UIBOSS boss = Boss(1113002);
        int gold = ServerManage.play.gold;
        // The stick pushes right and a little down, normalized to about (0.97, -0.24), and is held
        // until the role reaches x -1250.
        Assert.True(Hold(Stick(new Vector2(1, -0.25f)), () => Role.localPosition.x >= -1250));
        Vector2 aim = boss.transform.localPosition - Role.localPosition;
        Hold(AttackStick(aim), For(0.2f));
        Assert.True(PlayerLoop.RunUntil(() => !boss.live, 5));
        Assert.Equal(0, ChapterManage.GetInstance().chapter.DicMonster[1113002].role.NowBlood);
        Assert.Equal("101dead", boss.sprite.spriteName);
        // One gold is paid per kill; the grenade test and the monster-armour test check the same.
        Assert.Equal(gold + 1, ServerManage.play.gold);
        SelfWeapon sword = UnityEngine.Object.FindObjectOfType<SelfWeapon>();
        Assert.Equal(3002, sword.m_prop.modelID);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void ThrowButtonDropsTheHeldBowAndPicksItUpAgain()
    {
        Enter();
        Game.GetWeapon();
        Assert.Equal(3010, ServerManage.play.propA.modelID);
        // The first press throws the bow: the hand goes back to model 3000 and the bow lies as a
        // SelfWeapon pickup.
        Hold(ThrowButton, For(0.02f));
        Assert.Equal(3000, ServerManage.play.propA.modelID);
        SelfWeapon bow = UnityEngine.Object.FindObjectOfType<SelfWeapon>();
        Assert.Equal(3010, bow.m_prop.modelID);
        PlayerLoop.Run(2);
        Assert.Equal("archer", Game.m_UIPanelCombat.WeaponShow.spriteName);
        Assert.Equal("10/10", Game.m_UIPanelCombat.LabelNum.text);
        // The second press, with the role still standing on the bow, picks it up, so no pickup is
        // left afterwards.
        Hold(ThrowButton, For(0.02f));
        Assert.Equal(3010, ServerManage.play.propA.modelID);
        Assert.Null(UnityEngine.Object.FindObjectOfType<SelfWeapon>());
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void SteppingOnTheTriggerStartsTheMagicBallsThatHitThePlayer()
    {
        Enter();
        SelfTrigger trigger = UnityEngine.Object.FindObjectOfType<SelfTrigger>();
        // The role walks right until the trap's trigger turns active, then keeps on to x -1500
        // while the balls start.
        Assert.True(Hold(Stick(Vector2.right), () => trigger.active));
        Assert.Equal("trapopen", trigger.sprite.spriteName);
        Assert.True(Hold(Stick(Vector2.right), () => Role.localPosition.x >= -1500));
        Assert.True(PlayerLoop.RunUntil(() => Blood.NowBlood < 3, 5));
        // Exactly one point is lost from the 3, so only one ball hit landed by the time the wait
        // ended.
        Assert.Equal(2, Blood.NowBlood);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void MonsterThatSeesThePlayerChasesStrikesThenSearchesAndGoesBack()
    {
        Enter();
        UIBOSS boss = Boss(1113002);
        Vector3 start = boss.transform.localPosition;
        // The walk goes on until the monster's Action becomes 2, which here happens when it sees
        // the player.
        Assert.True(Hold(Stick(new Vector2(1, 0.2f)), () => boss.Action == 2));
        Assert.True(PlayerLoop.RunUntil(() => Blood.NowBlood < 3, 10));
        // At the moment of the hit the monster is within 90 units of the role and more than 100
        // from where it stood, so it moved in before striking.
        Assert.InRange((boss.transform.localPosition - Role.localPosition).magnitude, 0, 90);
        Assert.True((boss.transform.localPosition - start).magnitude > 100);
        // The sword hits with the monster's attack 1 and the sword's power 2.
        Assert.Equal(0, Blood.NowBlood);
        // The test then expects Action to pass through 3 and 4 and end at 0, with the monster back
        // within 3 units of its start.
        Assert.True(PlayerLoop.RunUntil(() => boss.Action == 3, 10));
        Assert.True(PlayerLoop.RunUntil(() => boss.Action == 4, 10));
        Assert.True(PlayerLoop.RunUntil(() => boss.Action == 0, 10));
        Assert.InRange((boss.transform.localPosition - start).magnitude, 0, 3);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void MonsterAlertedBehindAWallTakesThePathFindersWayAroundIt()
    {
        Enter();
        Hold(Stick(Vector2.right), () => Role.localPosition.x >= -1900);
        // A wall as the map builds one, and its box on the path finder's grid as the map counts it.
        Game.m_MapManage.MapClone(new Wall { picture = "W_stone_1", position_X = -1700, position_Y = 125, lenth = 50, weight = 750 }, 99);
        FindWayUtil.GetInstance().addBaroCcupy(-1700, 125, 100, 800);
        UIBOSS boss = Boss(1113002);
        // As a bullet's hit alerts the monster.
        boss.FindAttack();
        // Starting at 0, Mathf.Min records only how far the monster dips below the start line
        // while it closes in, not any upward movement.
        float low = 0;
        Assert.True(PlayerLoop.RunUntil(() => { low = Mathf.Min(low, boss.transform.localPosition.y); return Blood.NowBlood < 3; }, 20));
        // The monster is expected to pass below the wall to reach the player, so its lowest y must
        // go under -250.
        Assert.True(low < -250);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void AimLineStopsAtTheNearestWallWhateverTheRayMeetsFirst()
    {
        Enter();
        Game.GetWeapon();
        NGUITools.SetActive(Game.m_UIPanelCombat.Control1, true);
        // A ray meets boxes oldest first: with the right wall built again, the exit before it is the first hit.
        UnityEngine.Object.DestroyImmediate(Find("mWall_3"));
        Game.m_MapManage.MapClone(new Wall { picture = "W_stone_1", position_X = 725, position_Y = 0, lenth = 50, weight = 1000 }, 3);
        // The new wall is centred 625 units to the right of the role, so the aim line can be at
        // most about that long.
        Role.localPosition = new Vector3(100, 0, -150);
        Hold(AttackStick(Vector2.right), For(0.1f));
        // An aim line of 580 to 600 ends at the rebuilt wall's near side rather than at the exit
        // further away.
        Assert.InRange(Game.m_UIRole.Find.width, 580, 600);
    }

    [Fact]
    public void DoorTurnedAQuarterSwingsOpenForThePlayer()
    {
        Enter();
        // A door as the map builds one (wall type 2), hinged below the player's way and turned across it.
        Game.m_MapManage.MapClone(new Wall { picture = "W_door1_1", position_X = -2200, position_Y = -100, rotate = 90, lenth = 200, weight = 20, wallType = 2 }, 99);
        Door door = UnityEngine.Object.FindObjectOfType<Door>();
        Assert.True(Hold(Stick(Vector2.right), () => Role.localPosition.x > -2100));
        // After the player passes, the door's point value is expected to be -2, the value that
        // swinging open for the player gives here.
        Assert.Equal(-2, door.point);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void GrenadeBlastKillsTheMonsterWithinItsReach()
    {
        Enter();
        UIPanelCombat combat = Game.m_UIPanelCombat;
        // The grenade handed over as the bag's shop does, and the attack stick that the first chapter hides.
        combat.Getp = new prop { ID = PropUtil.GetInstance().getPropID(), modelID = 3007, vlaue = 3 };
        combat.ThrowAndPick();
        NGUITools.SetActive(combat.Control1, true);
        UIBOSS boss = Boss(1113002);
        int gold = ServerManage.play.gold;
        // The role first goes down to y -120 and then right to x -1100, and throws from there.
        Hold(Stick(new Vector2(0, -1)), () => Role.localPosition.y <= -120);
        Hold(Stick(Vector2.right), () => Role.localPosition.x >= -1100);
        // Thrown 320 (its reach) toward a point 180 below the monster, out of the monster's sight.
        Hold(AttackStick(new Vector3(-850, 80, 0) - Role.localPosition), For(0.1f));
        Assert.True(PlayerLoop.RunUntil(() => !boss.live, 5));
        PlayerLoop.Run(10);
        // Blood stays at 3, so the blast that killed the monster did not reach the player, and the
        // kill pays its one gold.
        Assert.Equal((3, gold + 1), (Blood.NowBlood, ServerManage.play.gold));
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void PlayerKilledByTheTrapRevivesFromTheGameOverScreen()
    {
        Enter();
        SelfTrigger trigger = UnityEngine.Object.FindObjectOfType<SelfTrigger>();
        Hold(Stick(Vector2.right), () => trigger.active);
        Hold(Stick(Vector2.right), () => Role.localPosition.x >= -1500);
        // The game-over screen counts as shown once btn2 exists; btn1 is expected to be absent.
        Assert.True(PlayerLoop.RunUntil(() => Find("btn2") != null, 20));
        Assert.Equal(0, Blood.NowBlood);
        Assert.Equal("100dead", Game.m_UIRole.sprite.spriteName);
        Assert.Null(Find("btn1"));
        Click("btn2");
        // After reviving, the loading screen is tapped the same way MainScene.Play taps it on the
        // start path.
        Assert.True(PlayerLoop.RunUntil(() => Find("LoadingNext") != null, 10));
        Click("Loading");
        Assert.True(PlayerLoop.RunUntil(() => !Game.GameOver, 10));
        Assert.Equal(3, Blood.NowBlood);
        // The precision argument compares to one decimal place, so the role must be back at the
        // chapter's start x.
        Assert.Equal(-2400.8f, Role.localPosition.x, 1);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void GuardWalksItsPatrolRouteBackAndForth()
    {
        Enter();
        UIBOSS guard = Boss(1113003);
        Assert.True(PlayerLoop.RunUntil(() => guard.transform.localPosition.y >= 240, 10));
        Assert.True(PlayerLoop.RunUntil(() => guard.transform.localPosition.y <= -240, 10));
        // The route is vertical: x stays at -200 to the nearest unit while y swings from 240 to
        // -240, and walking it never changes Action from 0.
        Assert.Equal(-200, guard.transform.localPosition.x, 0);
        Assert.Equal(0, guard.Action);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void GuardPushesTheDoorOnItsRouteOpen()
    {
        Enter();
        UIBOSS guard = Boss(1113003);
        Game.m_MapManage.MapClone(new Wall { picture = "W_door1_1", position_X = -300, position_Y = 0, lenth = 200, weight = 20, wallType = 2 }, 99);
        Door door = UnityEngine.Object.FindObjectOfType<Door>();
        Assert.True(PlayerLoop.RunUntil(() => guard.transform.localPosition.y >= 240, 10));
        Assert.True(PlayerLoop.RunUntil(() => guard.transform.localPosition.y <= -240, 10));
        // The door lies at x -300, y 0, across the guard's route, so one full pass moves it off
        // point 0.
        Assert.NotEqual(0, door.point);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Theory]
    [InlineData("frozen", 0, null)]
    [InlineData("web", 0, null)]
    [InlineData("game over", 0, null)]
    [InlineData("slime", 60, "Walk2")]
    public void FrozenInAWebOrAtGameOverThePlayerStandsAndInSlimeWalksAFifth(string state, float distance, string steps)
    {
        Enter();
        UIRole role = Game.m_UIRole;
        if (state == "frozen") role.StartFrozen();
        if (state == "web") role.m_BUFF.Imprisonment = 1;
        if (state == "game over") Game.GameOver = true;
        // A correction of -0.8 leaves a fifth of the speed: 300 per second times 0.2 gives the 60
        // units in the data, and the range below accepts 54 to 60.01.
        if (state == "slime") role.StartVelocityCorrection(Game.gameObject, -0.8f);
        float x = Role.localPosition.x;
        // The footsteps heard while the stick is held, silent once the player stands.
        AudioSource[] walk = GameObject.Find("UI Root/Audio").GetComponentsInChildren<AudioSource>().Where(a => a.name.StartsWith("Walk")).ToArray();
        string heard = null;
        Func<bool> second = For(1);
        // The ??= keeps the name of the first footstep source heard, so a standing case stays null
        // and the slime case records Walk2.
        Hold(Stick(Vector2.right), () => { heard ??= walk.FirstOrDefault(a => a.isPlaying)?.name; return second(); });
        Assert.InRange(Role.localPosition.x - x, distance * 0.9f, distance + 0.01f);
        Assert.Equal(steps, heard);
        PlayerLoop.Run(2);
        // Two more runs after the finger lifts must leave every footstep source silent.
        Assert.DoesNotContain(walk, a => a.isPlaying);
    }

    [Theory]
    [InlineData(1001, 2.5f, 1, 1)]
    [InlineData(1002, 2f, 3, 1)]
    [InlineData(1003, 3f, 3, 1)]
    [InlineData(1005, 2f, 3, 2)]
    public void TrapAtThePlayersFeetHoldsItsBuffUntilItsTimeRunsOut(int effect, float keepTime, int blood, int opened)
    {
        Enter();
        BUFF buff = Game.m_UIRole.m_BUFF;
        // Each effect is judged by the buff it sets: poisoning entries for 1001, Imprisonment for
        // 1002, frozen for 1003, and a negative speed correction for the rest.
        Func<bool> on = () => effect == 1001 ? buff.dicpoisoning.Count > 0 : effect == 1002 ? buff.Imprisonment == 1 : effect == 1003 ? buff.frozen == 1 : buff.VelocityCorrection < 0;
        // Opened again, the emitter shows the effect it made before, which runs out as the first did.
        for (int i = 0; i < opened; i++)
        {
            PlayerLoop.Run(1);
            // The emitter opens at once (openType 1) at the role's feet, with the keepTime from
            // the data.
            Game.m_MonsterManage.EffectorControlClone(new EControl { ControlId = 9, EffectId = effect, EPos = Role.localPosition, openType = 1, keepTime = keepTime, durable = 1, imgname = "trap" });
            Assert.True(PlayerLoop.RunUntil(on, 5));
            float start = Time.time;
            Assert.True(PlayerLoop.RunUntil(() => !on(), 5));
            // The buff must last keepTime within a tenth of a second, counted from when it first
            // shows.
            Assert.Equal(keepTime, Time.time - start, 0.1f);
        }
        // Only the poison (1001) costs blood, 2 of the 3; the other effects leave it full, even
        // when opened twice.
        Assert.Equal(blood, Blood.NowBlood);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Theory]
    [InlineData(1004, 0, 0)]
    [InlineData(1006, -200, 2)]
    [InlineData(1007, -200, 2)]
    [InlineData(1008, 0, 2)]
    public void LavaArrowsBulletsAndMinesTakeTheirBlood(int effect, float left, int blood)
    {
        Enter();
        // A mine lies closed until stepped on; the others are opened at once.
        Game.m_MonsterManage.EffectorControlClone(new EControl { ControlId = 9, EffectId = effect, EPos = Role.localPosition + new Vector3(left, 0, 0), openType = effect == 1008 ? 0 : 1, keepTime = 3, durable = 1, imgname = "trap" });
        Assert.True(PlayerLoop.RunUntil(() => Blood.NowBlood < 3, 5));
        // Fifty more runs after the first loss check that no extra hits land: lava takes all 3,
        // the others exactly 1.
        PlayerLoop.Run(50);
        Assert.Equal(blood, Blood.NowBlood);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Theory]
    [InlineData(0, 1, true, 2, 0)]
    [InlineData(3, 1, true, 3, 0)]
    [InlineData(1, 3, true, 1, 0)]
    [InlineData(3, 3, false, 0, 3)]
    public void PlayersArmourTakesAWholeHitAndIsUsedUp(int armour, int hurt, bool defended, int blood, int armourLeft)
    {
        Enter();
        // The armour's vlaue is its strength; the 0 case uses model 0 for no armour.
        ServerManage.play.propD = new prop { ID = armour, modelID = armour > 0 ? 5001 : 0, vlaue = armour };
        ServerManage.Attack2(hurt, -1, defended);
        // Worked cases: with no armour a hit of 1 leaves 2; armour 3 absorbs a hit of 1 but is
        // used up; armour 1 against a hit of 3 leaves 1; undefended, a hit of 3 takes all the
        // blood and leaves the armour at 3.
        Assert.Equal(blood, Blood.NowBlood);
        Assert.Equal(armourLeft, ServerManage.play.propD.vlaue);
    }

    [Fact]
    public void MonstersArmourWearsDownBeforeItsBloodAndItsShotUsesItsOwnAttack()
    {
        Enter();
        ChapterManage.monster gunner = ChapterManage.GetInstance().chapter.DicMonster[1113003];
        ServerManage.Attack(-1, 3004, gunner.ID);
        // Each shot from the player (-1) with model 3004 lowers both defence and blood by one:
        // first to (1, 2), then to (0, 1).
        Assert.Equal((1, 2), (gunner.NowDefence, gunner.role.NowBlood));
        ServerManage.Attack(-1, 3004, gunner.ID);
        Assert.Equal((0, 1), (gunner.NowDefence, gunner.role.NowBlood));
        // The gunner's attack 1 and the gun's power 2 take all three of the player's blood.
        ServerManage.Attack(gunner.ID, 3004, -1);
        Assert.Equal(0, Blood.NowBlood);
        // A shot at the dead gunner pays no second kill.
        int gold = ServerManage.play.gold;
        // The gold is read while the gunner still has 1 blood, so the first shot kills it and pays
        // one gold, and the second pays nothing.
        ServerManage.Attack(-1, 3004, gunner.ID);
        ServerManage.Attack(-1, 3004, gunner.ID);
        Assert.Equal((0, gold + 1), (gunner.role.NowBlood, ServerManage.play.gold));
    }

    [Fact]
    public void KnockedOffArmourFliesAndLandsAsAPickup()
    {
        Enter();
        UIBOSS gunner = Boss(1113003);
        // As a trap's hit knocks off armour above 1.
        Game.KickDefence(gunner, Vector3.right);
        // Fifty runs give the flying armour time to land before the pickup is looked for.
        PlayerLoop.Run(50);
        SelfWeapon armour = UnityEngine.Object.FindObjectOfType<SelfWeapon>();
        Assert.Equal(5001, armour.m_prop.modelID);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void ArmourAndARangedWeaponAreNotHeldTogether()
    {
        Enter();
        UIPanelCombat combat = Game.m_UIPanelCombat;
        Game.GetWeapon();
        // Armour handed over as the bag's shop does.
        combat.Getp = new prop { ID = PropUtil.GetInstance().getPropID(), modelID = 5001, vlaue = 3 };
        combat.ThrowAndPick();
        // Taking armour makes the held bow drop, and the hand goes back to model 3000.
        Assert.Equal((3000, 5001), (ServerManage.play.propA.modelID, ServerManage.play.propD.modelID));
        Assert.True(Game.m_UIRole.m_DefSprite.enabled);
        // At this point the dropped bow is the only pickup, so FindObjectOfType returns it.
        SelfWeapon bow = UnityEngine.Object.FindObjectOfType<SelfWeapon>();
        combat.Getp = bow.m_prop;
        combat.ThrowAndPick();
        PlayerLoop.Run(1);
        // Picking the bow back up empties the armour to 0, hides its sprite and drops the armour
        // as a 5001 pickup.
        Assert.Equal((3010, 0), (ServerManage.play.propA.modelID, ServerManage.play.propD.vlaue));
        Assert.False(Game.m_UIRole.m_DefSprite.enabled);
        Assert.Equal(5001, UnityEngine.Object.FindObjectOfType<SelfWeapon>().m_prop.modelID);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void PathGoesAroundAPillarAndNotThroughTheRoomsWallAndAStartInsideThePillarLeavesIt()
    {
        Enter();
        FindWayUtil ways = FindWayUtil.GetInstance();
        // The pillar is centred at (-1000, 0) and is 100 by 600, which is the region the checks
        // below keep the path out of.
        ways.addBaroCcupy(-1000, 0, 100, 600);
        List<Vector3> path = ways.FindWays(new Vector3(-1500, 0, 0), new Vector3(-500, 0, 0));
        Assert.NotEmpty(path);
        // No point may lie within 50 in x and 300 in y of the pillar's centre, and at least one
        // point must reach |y| 300 or more, that is, go around it.
        Assert.DoesNotContain(path, p => Mathf.Abs(p.x + 1000) < 50 && Mathf.Abs(p.y) < 300);
        Assert.Contains(path, p => Mathf.Abs(p.y) >= 300);
        // The last point only has to be within 40 units of the goal, not on it exactly.
        Assert.InRange((path[path.Count - 1] - new Vector3(-500, 0, 0)).magnitude, 0, 40);
        // A goal at x 1500 lies beyond the room's wall, so no path is found and the list is empty.
        Assert.Empty(ways.FindWays(new Vector3(-1500, 0, 0), new Vector3(1500, 0, 0)));
        // A start inside the pillar's box still gives a path, and that path leaves the box without
        // crossing it.
        List<Vector3> fromInside = ways.FindWays(new Vector3(-1000, 0, 0), new Vector3(-500, 0, 0));
        Assert.NotEmpty(fromInside);
        Assert.DoesNotContain(fromInside, p => Mathf.Abs(p.x + 1000) < 50 && Mathf.Abs(p.y) < 300);
    }
}
