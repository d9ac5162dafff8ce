// The host: does Unity's part for SampleScene. It hands typed input to the player as PlayerInput
// does, lets game time pass and prints one line of what the screen shows after each command.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using static SampleScene;
using static System.FormattableString;

public static class Program
{
    const string Commands = "commands: move X Y | mouse X Y | press | release | powerup | wait S | replay | quit";

    public static void Main()
    {
        Register();
        SceneManager.LoadScene("SampleScene");
        // Runs one frame before the first screen, so every script in the new scene has run Start
        // and its first Update.
        Engine.Run(Engine.Step);
        Console.WriteLine(Screen());
        string line;
        // Ends when Application.Quit sets QuitRequested, or when standard input closes and
        // ReadLine gives null.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // A command that matches prints the screen line; any other line changes nothing and
            // prints the command list.
            Console.WriteLine(Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)) ? Screen() : Commands);
        }
    }

    static bool Run(string[] words)
    {
        // Every word after the first is parsed with the invariant culture, so decimals need a dot;
        // a word that is not a number becomes NaN and is left out of the count below.
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
        bool gameOver = GameOverPanel.activeInHierarchy;
        // The key joins the command word with its count of numbers, so "move 1 -0.5" gives
        // "move/2" and matches, while "move 1" gives "move/1" and falls to default.
        switch (words.FirstOrDefault() + "/" + numbers.Count(n => !float.IsNaN(n)))
        {
            case "move/2":
                Player.SendMessage("OnMove", new InputValue(new Vector2(numbers[0], numbers[1])));
                return true;
            case "mouse/2":
                Input.mousePosition = new Vector3(numbers[0], numbers[1], 0f);
                return true;
            case "press/0":
            case "release/0":
                // Press and release both go to OnAttack as a float, 1 or 0, which
                // InputValue.isPressed compares with 0.5.
                Player.SendMessage("OnAttack", new InputValue(words[0] == "press" ? 1f : 0f));
                return true;
            case "powerup/0":
                Player.SendMessage("OnPowerup");
                return true;
            case "wait/1":
                // Runs the given seconds divided by 0.02 as frames, rounded, so "wait 1" is 50
                // frames and "wait 0.005" is none.
                Engine.Run(numbers[0]);
                return true;
            // Replay and quit match only if the game-over panel was showing when the line came in;
            // otherwise they fall to default like an unknown command.
            case "replay/0" when gameOver:
                Buttons.Replay();
                // One frame after Replay, as at start-up, so scripts not yet started run Start
                // before the screen is read.
                Engine.Run(Engine.Step);
                return true;
            case "quit/0" when gameOver:
                Buttons.QuitGame();
                return true;
            default:
                return false;
        }
    }

    static string Screen()
    {
        Transform player = Player.transform;
        // Shows the combo only while its text is enabled and counts lives as the enabled heart
        // images. Positions print through Vector2's two-decimal ToString. Bullets are active
        // untagged objects with a Rigidbody2D, which counts the player's shots and the enemies'
        // shots together.
        string text = Invariant($"t={Time.time:0.00} score={ScoreText.text}")
            + (ComboText.enabled ? " combo=" + ComboText.text : "")
            + " lives=" + Lives.Count(life => life.enabled)
            + Invariant($" power={PowerFill.fillAmount:0.00} player={(Vector2)player.position} facing={player.rotation.eulerAngles.z:0}")
            + (PlayerVisuals.All(visual => visual.enabled) ? " visible" : " hidden")
            + " enemies=[" + string.Join(" ", Engine.Objects.Where(o => o.tag.StartsWith("Enemy")).Select(o => o.tag + (Vector2)o.transform.position)) + "]"
            + " bullets=" + Engine.Objects.Count(o => o.tag == "Untagged" && o.GetComponent<Rigidbody2D>() != null);
        return GameOverPanel.activeInHierarchy
            ? text + " | GAME OVER final score " + FinalScoreText.text + (Cursor.visible ? ", cursor shown" : "")
            : text;
    }
}
