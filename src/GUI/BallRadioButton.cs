/*
 * When the selection changes, this button enables and opens the ball list if it is the chosen one.
 * Otherwise it enables only the appearance list.
 */
using UnityEngine;

namespace Zalvevex.GUI
{
    public class BallRadioButton : RadioButton
    {
        public BallCycleList ballList;
        public AppearanceCylceList appearanceList;

        protected override void HandleSelectionChange(RadioButton obj)
        {
            base.HandleSelectionChange(obj);

            ballList.enabled = (obj == this);
            appearanceList.enabled = (obj != this);
            if (obj == this)
            {
                ballList.Open();
            }
        }
    }
}
