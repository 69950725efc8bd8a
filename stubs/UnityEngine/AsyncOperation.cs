// Stand-in for UnityEngine's AsyncOperation (Unity engine, not rebuilt): progress and completion are set by whoever runs the operation.
namespace UnityEngine
{
    public class AsyncOperation : CustomYieldInstruction
    {
        public bool isDone { get; set; }
        public float progress { get; set; }
        public override bool keepWaiting => !isDone;
    }
}
