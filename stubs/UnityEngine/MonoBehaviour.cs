// Stand-in for UnityEngine.MonoBehaviour: the base of scripts, with coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// StartCoroutine runs the first step at once and keeps the coroutine listed until it ends or
	/// is stopped. Invoke only queues a method name due at Time.time plus the delay. RunInvocations
	/// calls each due one by reflection with no arguments, and stops if the script is destroyed.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnableCalled;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<Invocation> invocations = new List<Invocation>();

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }

		internal Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (owner == null || !owner.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine, methodName);
			coroutines.Add(co);
			co.Step();
			return co;
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Lifecycle.FindMethod(GetType(), methodName, value != null ? 1 : 0) ?? Lifecycle.FindMethod(GetType(), methodName, 1);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			return StartCoroutine(routine, methodName);
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.root == routine) co.Stop();
		}
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.methodName == methodName) co.Stop();
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray()) co.Stop();
		}

		public void Invoke(string methodName, float time) { invocations.Add(new Invocation(methodName, Time.time + time)); }
		public void CancelInvoke() { invocations.Clear(); }
		public void CancelInvoke(string methodName) { invocations.RemoveAll(i => i.methodName == methodName); }

		internal void RunInvocations()
		{
			foreach (Invocation inv in invocations.ToArray())
			{
				if (destroyed) return;
				if (!invocations.Contains(inv) || Time.time < inv.due) continue;
				invocations.Remove(inv);
				MethodInfo m = Lifecycle.FindMethod(GetType(), inv.methodName, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + inv.methodName + " couldn't be called.");
				else Lifecycle.Call(this, m, null);
			}
		}
	}

	internal class Invocation
	{
		public readonly string methodName;
		public readonly float due;
		public Invocation(string methodName, float due) { this.methodName = methodName; this.due = due; }
	}
}
