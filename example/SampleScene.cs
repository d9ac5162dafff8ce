// The scene SampleScene, built in code with the objects and field values that the scene holds, as
// Unity's scene loader would build it. Registered with the stand-in, so PlayAgain.Replay reloads it.
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class SampleScene
{
    /// <summary>
    /// These handles point into the latest build; each Build assigns them again, so after a reload
    /// they refer to the new objects.
    /// </summary>
    public static GameObject Player, GameOverPanel, Enemy1Prefab, Enemy2Prefab, Enemy3Prefab;
    public static TMP_Text ScoreText, ComboText, FinalScoreText;
    public static Renderer[] PlayerVisuals;
    public static Image[] Lives;
    public static Image PowerFill;
    public static PlayAgain Buttons;

    public static void Register()
    {
        // LoadScene looks the name up in this registry, so Register must run before the first
        // SceneManager.LoadScene("SampleScene"); calling it again only replaces the entry.
        Engine.AddScene("SampleScene", Build);
    }

    static void Build()
    {
        // Tagged MainCamera so that Camera.main finds it. At the origin, with orthographic size 5
        // on an 800 by 600 screen, the view spans x from -6.67 to 6.67 and y from -5 to 5.
        GameObject mainCamera = Make();
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();

        // Prefabs wait under an inactive root.
        GameObject prefabs = Make();
        // An inactive root makes every prefab under it inactive in the hierarchy, so the engine
        // runs none of their scripts or colliders. Instantiate copies each prefab's own active
        // flag, which stays true, and puts the clone at the root, so clones are live.
        prefabs.SetActive(false);
        // Shots get radius 0.1 or 0.2 and the player and enemies 0.4; both kinds of enemy shot
        // share layer 6.
        GameObject bullet = Body(prefabs, 0.1f, 0);
        bullet.AddComponent<Bullet>();
        GameObject specialBullet = Body(prefabs, 0.2f, 0);
        specialBullet.AddComponent<PowerupBullet>();
        GameObject aimedBullet = Body(prefabs, 0.1f, 6);
        aimedBullet.AddComponent<EnemyBulletScript>().force = 3f;
        GameObject radialBullet = Body(prefabs, 0.1f, 6);
        radialBullet.AddComponent<Bullet3>().velocity = 3f;
        // The three enemy prefabs differ by tag; the host lists as enemies every active object
        // whose tag starts with Enemy.
        Enemy1Prefab = Enemy("Enemy1", prefabs);
        Enemy1Prefab.AddComponent<EnemyHealth>();
        Enemy2Prefab = Enemy("Enemy2", prefabs);
        EnemyBullet aimedGun = Enemy2Prefab.AddComponent<EnemyBullet>();
        aimedGun.bullet = aimedBullet;
        // Because this is a child of the prefab, Instantiate points each clone's bulletPos at the
        // clone's own child, 0.5 along its local up.
        aimedGun.bulletPos = Make(Enemy2Prefab, 0f, 0.5f).transform; // firing point ahead
        Enemy3Prefab = Enemy("Enemy3", prefabs);
        Enemy3Prefab.AddComponent<EnemyHealth>();
        Enemy3Bullets radialGuns = Enemy3Prefab.AddComponent<Enemy3Bullets>();
        radialGuns.bullet = radialBullet;
        radialGuns.bulletPos = Ring(Enemy3Prefab, 4, 0.5f);

        // HUD
        GameObject canvas = Make();
        ScoreText = Make(canvas).AddComponent<TMP_Text>();
        ScoreText.gameObject.tag = "Score";
        ComboText = Make(canvas).AddComponent<TMP_Text>();
        // The three heart images, in the order wired to _health1, _health2 and _health3 below; the
        // host counts lives as the enabled ones.
        Lives = new[] { Image(canvas), Image(canvas), Image(canvas) };
        PowerFill = Image(canvas);
        GameOverPanel = Make(canvas);
        // Starts hidden, which also hides the final score text and the PlayAgain script under it;
        // the host and the tests treat the panel's activeInHierarchy as game over.
        GameOverPanel.SetActive(false);
        FinalScoreText = Make(GameOverPanel).AddComponent<TMP_Text>();
        Buttons = GameOverPanel.AddComponent<PlayAgain>();

        // Player
        Player = Body(null, 0.4f, 0);
        Player.tag = "Player";
        Health health = Player.AddComponent<Health>();
        // Two renderers on child objects; the host reports the player visible only while both are
        // enabled.
        PlayerVisuals = new[] { Make(Player).AddComponent<Renderer>(), Make(Player).AddComponent<Renderer>() };
        Set(health, "_playerVisuals", PlayerVisuals[0].gameObject);
        Set(health, "_playerVisuals2", PlayerVisuals[1].gameObject);
        PlayerController controller = Player.AddComponent<PlayerController>();
        Set(controller, "_bulletPrefab", bullet);
        // A child at 0.6 along the player's up, so it turns with the player and sits just outside
        // its 0.4 collider.
        Set(controller, "_firingPoint", Make(Player, 0f, 0.6f).transform);
        Set(controller, "_specialBulletPrefab", specialBullet);
        // Eight ring points 45 degrees apart; the powerup test expects one special bullet per
        // point.
        controller.bulletPos = Ring(Player, 8, 0.6f);
        controller.combo = ComboText;
        controller.comboarr = new List<int>();
        controller.final = GameOverPanel;
        controller.finalScore = FinalScoreText;

        HealthBar healthBar = canvas.AddComponent<HealthBar>();
        Set(healthBar, "_health", health);
        Set(healthBar, "_health1", Lives[0]);
        Set(healthBar, "_health2", Lives[1]);
        Set(healthBar, "_health3", Lives[2]);
        healthBar.player = controller;
        PowerupBar powerupBar = canvas.AddComponent<PowerupBar>();
        Set(powerupBar, "_fillBar", PowerFill);
        powerupBar.player = controller;

        // Spawn points at the view's top, bottom, left and right edges.
        GameObject spawner = Make();
        EnemySpawn spawn = spawner.AddComponent<EnemySpawn>();
        // Each point lies inside the view worked out for the camera: the top and bottom edges at y
        // ±5, and just within the side edges at x ±6.5.
        spawn.spawnPoints = new[]
        {
            Make(spawner, 0f, 5f).transform, Make(spawner, 0f, -5f).transform,
            Make(spawner, -6.5f, 0f).transform, Make(spawner, 6.5f, 0f).transform,
        };
        spawn.enemyPrefabs = new[] { Enemy1Prefab, Enemy2Prefab, Enemy3Prefab };
    }

    /// <summary>
    /// Each new GameObject registers itself with the engine, so an object made here is in the scene
    /// at once; x and y are relative to the parent, or world values at the root.
    /// </summary>
    static GameObject Make(GameObject parent = null, float x = 0f, float y = 0f)
    {
        var obj = new GameObject();
        obj.transform.SetParent(parent?.transform);
        obj.transform.localPosition = new Vector3(x, y, 0f);
        return obj;
    }

    static GameObject Body(GameObject parent, float radius, int layer)
    {
        GameObject obj = Make(parent);
        obj.layer = layer;
        obj.AddComponent<Rigidbody2D>();
        obj.AddComponent<CircleCollider2D>().radius = radius;
        return obj;
    }

    /// <summary>
    /// Every enemy type gets the same 0.4 collider on layer 8 and an Enemy mover with moveSpeed 1,
    /// the one unit per second that the movement test expects.
    /// </summary>
    static GameObject Enemy(string tag, GameObject parent)
    {
        GameObject enemy = Body(parent, 0.4f, 8);
        enemy.tag = tag;
        Set(enemy.AddComponent<Enemy>(), "moveSpeed", 1f);
        return enemy;
    }

    static Image Image(GameObject parent)
    {
        return Make(parent).AddComponent<Image>();
    }

    /// <summary>Points around the parent, each turned so that its up axis points outward.</summary>
    static Transform[] Ring(GameObject parent, int count, float distance)
    {
        // Rotation is set before position because up is read from it. With count 4 and distance
        // 0.5, i = 1 turns 90 degrees, up becomes (-1, 0) and the point lands at (-0.5, 0); the
        // four points are (0, 0.5), (-0.5, 0), (0, -0.5) and (0.5, 0). Since up is in world space,
        // this holds only while the parent is unrotated, as it is during Build.
        var points = new Transform[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = Make(parent).transform;
            points[i].localRotation = Quaternion.Euler(0f, 0f, 360f * i / count);
            points[i].localPosition = points[i].up * distance;
        }
        return points;
    }

    /// <summary>Sets a private [SerializeField] field, as Unity's scene loader does.</summary>
    static void Set(object script, string field, object value)
    {
        // Only instance fields declared on the script's own class are found, not private fields of
        // a base class; a name that is not found gives null, and SetValue then throws
        // NullReferenceException.
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);
    }
}
