using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
    /// <summary>
    /// A button that switches the game to its mode.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class GameModeButton : MonoBehaviour
    {
        public Mode mode;

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(Click);
        }

        protected virtual void Click()
        {
            GameModeManager.SetMode(mode.ToInstance());
        }
    }
}
