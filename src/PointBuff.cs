/*
 * Point buff that, only during EndlessMode, adds one extra point per score event with the given
 * chance and raises PointAwarded when it does.
 */
using System;
using Zalvevex.Common;
using UnityEngine;
namespace Zalvevex
{
	public class PointBuff : BuffBase 
	{
		private float _chance;
		private int _pointBonus;

		public PointBuff (float chance) : this(chance, 1){
		}

		public PointBuff(float chance, int bonus){
			this._chance = chance;
			this._pointBonus = bonus;
		}

		public override void Activate()
		{
			// The score callback is attached on entering EndlessMode and detached on leaving it.
			GameModeManager.ModeChanged += HandleModeChange;
		}

		public override void Deactivate()
		{
			GameModeManager.ModeChanged -= HandleModeChange;
			// Detaches a callback that may still be attached if the buff ends mid-round.
			if(Manager<RoundManager>.HasInstance){
				Manager<RoundManager>.Instance.RemoveAddScoreCallback(AddScoreCallback);
			}
		}

		private void HandleModeChange (GameMode prev, GameMode next)
		{
			if(next == GameMode<EndlessMode>.Instance){
				Manager<RoundManager>.Instance.AddScoreAddCallback(AddScoreCallback);
			}else if(prev == GameMode<EndlessMode>.Instance){
				Manager<RoundManager>.Instance.RemoveAddScoreCallback(AddScoreCallback);
			}
		}

		private int AddScoreCallback(){
			// Random.value lies in [0, 1], so a chance of 1 always awards and 0 awards only on an
			// exact 0.
			int bonus = (UnityEngine.Random.value <= _chance) ? 1 : 0;

			if(bonus > 0){
				PointAwarded();
			}

			return bonus;
		}

        /// <summary>
        /// Starts with an empty handler, so raising it never finds a null delegate.
        /// </summary>
        public static event Action PointAwarded = ()=>{};

        public override float Value
        {
            get { return _chance; }
        }
	}
}
