/*
 * Unity asset holding editable level generation settings: a start stage, three speed weights and a
 * period, each with defaults.
 */
using UnityEngine;

namespace Zalvevex
{
    public class LevelGeneratorParams : ScriptableObject
    {
        public int numStagesForLastTrick = 0;
        public int geneterateFromStage = 14;
        public float slowWeight = 1;
        public float mediumWeight = 3;
        public float fastWeight = 8;

        public int diffifcultyPeriod = 5;
    }
}
