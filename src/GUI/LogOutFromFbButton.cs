/*
 * Button click handler that calls FacebookUtil.Logout with a null argument.
 */
using UnityEngine;

namespace Zalvevex.GUI
{
    public class LogOutFromFbButton : MonoBehaviour
    {
        public void OnClick()
        {
            FacebookUtil.Logout(null);
        }
    }
}
