// Stands in for UnityEngine.Animator. No animation is played here; triggers set are kept, as the
// controller keeps them until a transition consumes them.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly HashSet<string> triggers = new HashSet<string>();

		public void SetTrigger(string name) { triggers.Add(name); }
	}
}
