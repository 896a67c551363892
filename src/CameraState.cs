/*
 * Base state for a camera state machine: Init stores the owning machine, and subclasses override
 * the enter, exit and update hooks.
 */
using UnityEngine;

namespace Zalvevex{
	public class CameraState : MonoBehaviour
	{
	    public CameraStateMachine StateMachine {get; private set;}

	    public virtual void Init(CameraStateMachine parent) 
		{
	        StateMachine = parent;
	    }
	    
	    public virtual void OnEnter() { }    
	    public virtual void OnExit() { }
	    public virtual void OnUpdate() { }
	}
}
