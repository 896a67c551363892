/*
 * Picks which results tab opens each time the panel is enabled. Players outside a team get the
 * best-scores tab with the first tab's content hidden; team members get the first tab.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Zalvevex.Common;

namespace Zalvevex.GUI
{
    public class FreeModeResultsTabbedPanel : TabbedPanel
    {
        [SerializeField]
        protected TabButton _bestScoresTab;

        protected override void OnEnable()
        {
            Initialize();

            if (!Manager<TeamManager>.Instance.UserInTeam)
            {
                SetTabActive(_bestScoresTab);
                firstTabOpen.tab.SetActive(false);
                _bestScoresTab.tab.SetActive(true);
            }
            else if (firstTabOpen != null)
            {
                SetTabActive(firstTabOpen);
                firstTabOpen.tab.SetActive(true);
            }
        }
    }
}
