/*
 * A scrolled list of quest entries that can also add a random quest through the QuestManager
 * instance.
 */
using UnityEngine;
using Zalvevex.Common.GUI;
using Zalvevex.Common;

namespace Zalvevex.GUI
{
	public class QuestList : ScrolledList<QuestImplementation, QuestUIElement>
    {
       public void AddRandomQuest()
        {
            Manager<QuestManager>.Instance.AddRandomQuest();
        }
    }
}
