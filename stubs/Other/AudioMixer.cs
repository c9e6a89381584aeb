// Stand-in for Unity's AudioMixer (UnityEngine.Audio): SetFloat accepts any exposed parameter; no sound.
namespace UnityEngine.Audio
{
    public class AudioMixer : ScriptableObject
    {
        public bool SetFloat(string name, float value) => true;
    }
}
