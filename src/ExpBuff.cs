/*
 * Experience buff that, while active, registers a StageAwards callback returning a bonus of the
 * given fraction of awarded points, e.g. 0.3 on 10 points gives 3.
 */
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex{
	public class ExpBuff : BuffBase {

		private float _expBonus;

		public ExpBuff(float value){
			this._expBonus = value;
		}

		public override void Activate(){
			Manager<StageAwards>.Instance.RegisterBonusCallback(BonusCallback);
		}

		public override void Deactivate(){
			// Removal is skipped when no StageAwards instance exists.
			if(!Manager<StageAwards>.HasInstance){
				return;
			}
			Manager<StageAwards>.Instance.RemoveBonusCallback(BonusCallback);
		}

        private int BonusCallback(int points){
			return Mathf.RoundToInt(points * _expBonus);
		}

        public override float Value
        {
            get { return _expBonus; }
        }
	}
}
