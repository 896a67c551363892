/*
 * Panel whose OnOpen only runs the base Panel behavior.
 */
using Zalvevex.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

public class OpenEventPanel : Panel 
{
	public override void OnOpen()
	{
		base.OnOpen();
	}

}
