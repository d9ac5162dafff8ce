// Stand-in for the Unity packages that the scripts in src/ use: UI (Image), TextMeshPro (TMP_Text),
// the Input System (InputValue) and scene management (SceneManager), written from those calls.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        float _fillAmount = 1f;

        /// <summary>Clamped to 0..1.</summary>
        public float fillAmount
        {
            get => _fillAmount;
            set => _fillAmount = Mathf.Clamp(value, 0f, 1f);
        }
    }
}

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// The value of an input action, as PlayerInput hands it to an On[Action] message.
    /// </summary>
    public class InputValue
    {
        readonly object _value;

        public InputValue(object value) => _value = value;

        public bool isPressed => Get<float>() >= 0.5f;

        public T Get<T>() => (T)_value;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Empties the scene and builds the named one afresh, as the host registered it.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }
    }
}
