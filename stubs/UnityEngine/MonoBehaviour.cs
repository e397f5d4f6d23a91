// Stand-in for the engine's MonoBehaviour: the lifecycle methods are found by reflection and run
// by Engine; Invoke and coroutines run on scaled game time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<InvokeCall> invokes = new List<InvokeCall>();

		internal class InvokeCall
		{
			public string Method;
			public float Time;
			public float Rate;
		}

		public void Invoke(string methodName, float time)
		{
			invokes.Add(new InvokeCall { Method = methodName, Time = UnityEngine.Time.time + time, Rate = -1 });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			// Any repeat rate is accepted in this stub, including zero or negative, unlike Unity,
			// which throws when repeatRate is not above 0.00001.
			invokes.Add(new InvokeCall { Method = methodName, Time = UnityEngine.Time.time + time, Rate = repeatRate });
		}

		public void CancelInvoke()
		{
			invokes.Clear();
		}

		public void CancelInvoke(string methodName)
		{
			invokes.RemoveAll(i => i.Method == methodName);
		}

		/// <summary>Runs the routine to its first yield at once; an inactive object starts none.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(routine);
			coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine coroutine in coroutines)
			{
				coroutine.Stop();
			}
			coroutines.Clear();
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		private Func<bool> ready;

		internal bool done;

		internal Coroutine(IEnumerator routine)
		{
			stack.Push(routine);
		}

		internal void Stop()
		{
			done = true;
		}

		/// <summary>Runs until the next yield whose condition is not met yet.</summary>
		internal void Step()
		{
			while (!done)
			{
				if (ready != null && !ready())
				{
					return;
				}
				ready = null;
				IEnumerator top = stack.Peek();
				if (!top.MoveNext())
				{
					stack.Pop();
					done = stack.Count == 0;
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					stack.Push((IEnumerator)current);
					continue;
				}
				ready = WaitFor(current);
				return;
			}
		}

		private static Func<bool> WaitFor(object instruction)
		{
			int frame = Time.frameCount;
			if (instruction is WaitForSeconds)
			{
				float until = Time.time + ((WaitForSeconds)instruction).seconds;
				return () => Time.time >= until;
			}
			if (instruction is AsyncOperation)
			{
				AsyncOperation operation = (AsyncOperation)instruction;
				return () => operation.isDone;
			}
			if (instruction is WWW)
			{
				WWW www = (WWW)instruction;
				return () => www.isDone;
			}
			if (instruction is Coroutine)
			{
				Coroutine other = (Coroutine)instruction;
				return () => other.done;
			}
			return () => Time.frameCount > frame;
		}
	}
}
