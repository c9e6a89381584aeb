// Stand-in for Unity's AudioMixer (UnityEngine.Audio): exposed parameters kept in a dictionary; no sound.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : ScriptableObject
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
