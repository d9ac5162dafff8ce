/*
 * Drives the game through the same seams the host uses. Input reaches the player as messages
 * carrying an InputValue, the pointer goes through Input.mousePosition, and time passes through
 * Engine.Run in frames of Engine.Step, 0.02 s. Results are read from SampleScene's static handles
 * and from the active objects that Engine.Objects lists. xUnit builds a new instance for each
 * test, so the constructor reloads the scene each time, and it runs the tests of one class one
 * after another. That order matters because the clock, time scale, pointer and cursor are static,
 * and LoadScene leaves them as they were.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;
using static SampleScene;

/// <summary>
/// Plays SampleScene, loaded afresh for each test with the wave spawner off unless a test turns it
/// on: one test a job, then the rules that the jobs rest on.
/// </summary>
public class GameTests
{
    // The pointer at the screen's top, right and left edges; the player is in the middle.
    static readonly Vector3 Up = new Vector3(400f, 600f, 0f), Right = new Vector3(800f, 300f, 0f), Left = new Vector3(0f, 300f, 0f);

    public GameTests()
    {
        Register();
        SceneManager.LoadScene("SampleScene");
        // The first frame runs Start on every script, the spawner's included, so switching the
        // spawner off afterwards stops only its later per-frame messages.
        Frame();
        All<EnemySpawn>().Single().enabled = false;
    }

    static PlayerController Controller => Player.GetComponent<PlayerController>();
    static string Score => ScoreText.text;
    static int LivesShown => Lives.Count(life => life.enabled);
    static GameObject EnemyBulletPrefab => Enemy2Prefab.GetComponent<EnemyBullet>().bullet;

    static void Frame() => Engine.Run(Engine.Step);

    /// <summary>
    /// Looks only at active objects that are not destroyed and takes the first T on each, so two T
    /// on one object count once.
    /// </summary>
    static T[] All<T>() => Engine.Objects.Select(o => o.GetComponent<T>()).Where(c => c != null).ToArray();

    /// <summary>
    /// The clone lands at the root with the prefab's own active flag, which is true, so it is live
    /// even though the prefab sits under the inactive root.
    /// </summary>
    static GameObject Place(GameObject prefab, float x, float y) => Object.Instantiate(prefab, new Vector3(x, y, 0f), Quaternion.identity);

    /// <summary>
    /// A null value sends null, for messages that take no input value such as OnPowerup; any other
    /// value is wrapped in an InputValue, as PlayerInput would wrap it.
    /// </summary>
    static void Send(string message, object value = null) => Player.SendMessage(message, value == null ? null : new InputValue(value));

    static void Aim(Vector3 pointer)
    {
        Input.mousePosition = pointer;
        // One frame lets the player turn toward the new pointer before anything fires.
        Frame();
    }

    // Aims, fires the shots at once and lets them land.
    static void Shoot(Vector3 pointer, int shots)
    {
        Aim(pointer);
        for (int i = 0; i < shots; i++)
        {
            Send("OnAttack", 1f);
            Send("OnAttack", 0f);
        }
        Engine.Run(0.3f);
    }

    [Fact]
    public void MoveKeysMoveThePlayerAtMoveSpeedAndNoFasterOnDiagonals()
    {
        // Both axes at 1 give an input of length √2. Ending at distance 2 with x equal to y, about
        // (1.41, 1.41) after 50 frames, shows that the diagonal is as fast as a straight move and
        // not √2 times faster.
        Send("OnMove", new Vector2(1f, 1f));
        Engine.Run(1f);
        Vector3 position = Player.transform.position;
        Assert.Equal(2f, position.magnitude, 0.05f);
        Assert.Equal(position.x, position.y, 0.001f);
    }

    [Fact]
    public void ThePlayerFacesThePointer()
    {
        Aim(Right);
        // The pointer at (800, 300) maps to world (6.67, 0), straight right of the player at the
        // origin, so the player's up axis should be (1, 0).
        Assert.Equal(1f, Player.transform.up.x, 0.001f);
    }

    [Fact]
    public void PressFiresHoldingFiresEveryFifthOfASecondAndBulletsGoAfterTheirLifetime()
    {
        Aim(Up);
        Send("OnAttack", 1f);
        // The press fires on the call itself, before any frame runs.
        Assert.Single(All<Bullet>());
        Engine.Run(0.5f);
        Send("OnAttack", 0f);
        Engine.Run(0.5f);
        // Held for 0.5 s, the gun fires at about 0, 0.2 and 0.4 s: three shots straight up, at x
        // exactly 0 and past y 1 after the further 0.5 s.
        Assert.Equal(3, All<Bullet>().Count(bullet => bullet.transform.position.y > 1f && bullet.transform.position.x == 0f));
        Engine.Run(2.6f);
        Assert.Empty(All<Bullet>());
    }

    [Fact]
    public void Enemy1ShrinksOnTheFirstHitAndDiesOnTheThirdForTen()
    {
        GameObject enemy = Place(Enemy1Prefab, 0f, 2.5f);
        Shoot(Up, 1);
        // The first hit halves Enemy1's scale and scores nothing; the third hit kills it for 10.
        Assert.Equal(0.5f, enemy.transform.localScale.x);
        Assert.Equal("0", Score);
        Shoot(Up, 2);
        Assert.DoesNotContain(enemy, Engine.Objects);
        Assert.Equal("10", Score);
    }

    [Fact]
    public void KillsOfThreeTypesCountTheComboUpAndTheThirdGivesFiftyMore()
    {
        Place(Enemy2Prefab, 2.5f, 0f);
        Place(Enemy1Prefab, 0f, 2.5f);
        GameObject enemy3 = Place(Enemy3Prefab, -2.5f, 0f);
        Shoot(Right, 1);
        Assert.Equal("x1", ComboText.text);
        Shoot(Up, 3);
        Assert.Equal("x2", ComboText.text);
        Shoot(Left, 1);
        Assert.Equal(0.7f, enemy3.transform.localScale.x);
        Shoot(Left, 2);
        Assert.Equal("x3", ComboText.text);
        Assert.True(ComboText.enabled);
        // 85 is 35 for the three kills plus the 50 bonus. Enemy1 gives 10 and Enemy3 gives 20, as
        // the powerup test shows, which leaves 5 for Enemy2.
        Assert.Equal("85", Score);
        Engine.Run(1f);
        Assert.False(ComboText.enabled);
    }

    [Fact]
    public void AFullBarFiresASpecialBulletFromEveryPointThatKillsAtOnceWithoutCombo()
    {
        GameObject enemy = Place(Enemy3Prefab, 0f, 2.5f);
        // 130 points overfill the bar, and the Image clamps its fill to 1.
        Controller.UpScore(130);
        Frame();
        Assert.Equal(1f, PowerFill.fillAmount);
        Send("OnPowerup");
        Frame();
        Assert.Equal(8, All<PowerupBullet>().Length);
        Assert.Equal(0f, PowerFill.fillAmount);
        Engine.Run(0.3f);
        Assert.DoesNotContain(enemy, Engine.Objects);
        Assert.Equal("150", Score);
        // After the powerup empties the bar, Enemy3's 20 points (150 minus 130) read as 0.2; with
        // 99 points the bar reads 0.99, so each point fills a hundredth.
        Assert.Equal(0.2f, PowerFill.fillAmount, 0.001f);
        Assert.False(ComboText.enabled);
    }

    [Fact]
    public void EveryThreeSecondsOneToFourEnemiesComeAtTheSpawnPoints()
    {
        EnemySpawn spawn = All<EnemySpawn>().Single();
        spawn.enabled = true;
        // Counting the constructor's frame, 2.9 s falls just short of the first wave at 3 s and
        // 3.1 s falls just past it.
        Engine.Run(2.9f);
        Assert.Empty(All<Enemy>());
        Engine.Run(0.2f);
        Assert.InRange(All<Enemy>().Length, 1, 4);
        // The 0.2 allows for the distance an enemy walks at speed 1 in the frames after it
        // appears.
        Assert.All(All<Enemy>(), enemy => Assert.Contains(spawn.spawnPoints, point => (point.position - enemy.transform.position).magnitude < 0.2f));
    }

    [Fact]
    public void EnemiesFaceThePlayerAndMoveTowardItAtMoveSpeed()
    {
        GameObject enemy = Place(Enemy1Prefab, 3f, 0f);
        Engine.Run(1f);
        // Starting 3 units away and moving at speed 1 toward the player at the origin, the enemy
        // ends near x 2, with its right axis pointing back along -x.
        Assert.Equal(2f, enemy.transform.position.x, 0.05f);
        Assert.Equal(-1f, enemy.transform.right.x, 0.001f);
    }

    [Fact]
    public void Enemy2FiresAtThePlayerEveryTwoSecondsAndEnemy3FromEveryPointEveryThree()
    {
        Place(Enemy2Prefab, 0f, 5f);
        GameObject enemy3 = Place(Enemy3Prefab, 5f, 0f);
        // By 2.1 s Enemy2 has fired once, but Enemy3, which fires every three seconds, has not
        // fired yet.
        Engine.Run(2.1f);
        Assert.Empty(All<Bullet3>());
        Rigidbody2D aimed = All<EnemyBulletScript>().Single().GetComponent<Rigidbody2D>();
        // The aimed shot moves at 3 toward the player at the origin, so its velocity plus 3 times
        // its own normalized position is near zero.
        Assert.True(((Vector3)aimed.linearVelocity + aimed.transform.position.normalized * 3f).magnitude < 0.01f);
        Engine.Run(1f);
        Transform[] points = enemy3.GetComponent<Enemy3Bullets>().bulletPos;
        Assert.Equal(4, All<Bullet3>().Length);
        Assert.All(All<Bullet3>(), shot => Assert.Contains(points, point => ((Vector3)shot.GetComponent<Rigidbody2D>().linearVelocity - point.up * 3f).magnitude < 0.01f));
    }

    [Fact]
    public void AnEnemyBulletTakesALifeAndGoesWhileThePlayerBlinks()
    {
        GameObject shot = Place(EnemyBulletPrefab, 0f, 1.5f);
        // Runs up to 50 frames and stops as soon as the shot is switched off on hitting the
        // player.
        for (int i = 0; i < 50 && shot.activeSelf; i++)
        {
            Frame();
        }
        Assert.False(shot.activeSelf);
        Assert.Equal(2, LivesShown);
        Assert.False(PlayerVisuals[0].enabled);
        Engine.Run(0.7f);
        Assert.All(PlayerVisuals, visual => Assert.True(visual.enabled));
    }

    [Fact]
    public void AtNoLivesTheGameOverPanelShowsTheScoreAndTheGameFreezes()
    {
        Controller.UpScore(5);
        GameObject enemy = Place(Enemy1Prefab, 3f, 0f);
        Player.GetComponent<Health>().Damage(3);
        Engine.Run(1f);
        Assert.Equal(0, LivesShown);
        Assert.True(GameOverPanel.activeInHierarchy);
        Assert.Equal("5", FinalScoreText.text);
        // The enemy is still at x 3 after a second; an enemy that could move would reach 2, as in
        // the movement test.
        Assert.Equal(3f, enemy.transform.position.x);
        Assert.True(Cursor.visible);
    }

    [Fact]
    public void PlayAgainStartsAFreshGameAndQuitEndsIt()
    {
        Controller.UpScore(10);
        Player.GetComponent<Health>().Damage(3);
        Frame();
        Buttons.Replay();
        Frame();
        Assert.Equal("0", Score);
        Assert.Equal(3, LivesShown);
        Assert.False(GameOverPanel.activeInHierarchy);
        // Replay also restores the time scale, which drives deltaTime and physics in the engine
        // and is not reset by a scene load.
        Assert.Equal(1f, Time.timeScale);
        Buttons.QuitGame();
        Assert.True(Engine.QuitRequested);
    }

    // The rules under the jobs.

    [Fact]
    public void KillingTheSameTypeAgainResetsTheCombo()
    {
        Place(Enemy2Prefab, 2.5f, 0f);
        Place(Enemy2Prefab, -2.5f, 0f);
        Shoot(Right, 1);
        // Two Enemy2 kills in a row: the repeated type clears the combo count and list instead of
        // raising them.
        Shoot(Left, 1);
        Assert.False(ComboText.enabled);
        Assert.Equal(0, Controller.comboNum);
        Assert.Empty(Controller.comboarr);
    }

    [Fact]
    public void ABulletAndABodyTogetherTakeOneLifeAndABodyTakesAnotherAfterTheWindow()
    {
        Place(Enemy1Prefab, 0f, 0.5f);
        Place(EnemyBulletPrefab, 0.5f, 0f);
        // The enemy body and the enemy shot both touch the player in the first frames, yet only
        // one life goes; a second life goes only between 1.9 and 2.1 s.
        Engine.Run(1.9f);
        Assert.Equal(2, LivesShown);
        Engine.Run(0.2f);
        Assert.Equal(1, LivesShown);
        // A fresh body placed right after that second hit takes nothing within 0.1 s, because the
        // new window is still running.
        Place(Enemy3Prefab, -0.5f, 0f);
        Engine.Run(0.1f);
        Assert.Equal(1, LivesShown);
    }

    [Fact]
    public void BelowAFullBarThePowerupFiresNothing()
    {
        // 99 points is one short of a full bar.
        Controller.UpScore(99);
        Send("OnPowerup");
        Frame();
        Assert.Empty(All<PowerupBullet>());
        Assert.Equal(0.99f, PowerFill.fillAmount, 0.001f);
    }
}
