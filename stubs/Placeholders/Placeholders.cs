// Stand-in for outside packages whose namespaces the game imports but does not use (Cinemachine, Spine, NaughtyAttributes, MasterAudio, BestHTTP): one empty type each so the imports resolve.
namespace Cinemachine
{
    public class CinemachineBrain : UnityEngine.MonoBehaviour { }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : UnityEngine.MonoBehaviour { }
}

namespace NaughtyAttributes
{
    public sealed class ButtonAttribute : System.Attribute { }
}

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : UnityEngine.MonoBehaviour { }
}

namespace BestHTTP
{
    public class HTTPRequest { }
}
