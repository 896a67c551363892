/*
 * Frenzy buff whose callback, registered with FocusManager while active, returns the base frenzy
 * duration times its factor, e.g. 10 times 0.5 gives 5.
 */
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex{
	public class FrenzyBuff : BuffBase {

		private float _bonusDuration;

		public FrenzyBuff(float duration){
			this._bonusDuration = duration;
		}

		public override void Activate(){
			FocusManager.RegisterFrenzyTimeCallback(Callback);
		}

		public override void Deactivate(){
			FocusManager.RemoveFrenzyTimeCallback(Callback);
		}

		private float Callback(){
			return FocusManager.BaseFrenzyDuration * _bonusDuration;
		}

        public override float Value
        {
            get { return _bonusDuration; }
        }
	}
}
