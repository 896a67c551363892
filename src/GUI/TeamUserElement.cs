/*
 * Shows one user name in a scrolled list row, with "#" in place of a null name; the base SetData
 * runs first to store the row's data.
 */
using UnityEngine;
using UnityEngine.UI;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using UnityEngine.Events;

namespace Zalvevex.GUI
{
    public class TeamUserElement : ScrolledListElement<string>
    {
        public Text UserName;
        public Button btn;

        public override void SetData(string user, Transform parentTransform)
        {
            base.SetData(user, parentTransform);
            if(user != null)
                UserName.text = user;
            else
                UserName.text = "#";
              
            btn.onClick.AddListener(() => {  });
        }
    }
}
