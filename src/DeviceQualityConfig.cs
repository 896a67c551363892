/*
 * Holds named quality presets, each listing device model strings, and returns the first preset
 * whose list exactly matches the running device's model, so an earlier preset wins when a model
 * appears in two.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex
{
    public class DeviceQualityConfig : ScriptableObject
    {
        public List<Conf> config;

        [System.Serializable]
        public class Conf {
            public string       confName;
            public List<string> deviceModels;
            public QualityManager.QualityLevel qualityLevel;
            public float        resolutionMultiplier = 1f;
            public bool         target30fps;
        }

        public Conf GetConf() {
            foreach (Conf conf in config) {
                foreach (string deviceModel in conf.deviceModels) {
                    if (deviceModel.Equals(SystemInfo.deviceModel)) return conf;
                }
            }
            // Null means no preset lists this device, and callers must handle that case.
            return null;
        }
    }
}
