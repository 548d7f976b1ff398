// Stand-in for UnityEngine.AsyncOperation: a scene load in progress, advanced by the frame loop.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal int sceneIndex;
		internal bool additive;

		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
	}
}
