// Stand-in for Unity's video player (UnityEngine.Video): a plain stand-in. It keeps its url and is
// prepared at once, but plays nothing and gives no picture (texture stays null).
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public string url;
        public bool isPrepared { get; private set; }
        public Texture texture => null;
        public void Prepare() => isPrepared = true;
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }
        public void Play() { }
    }
}
