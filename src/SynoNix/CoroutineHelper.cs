using System;
using System.Collections.Generic;
using UnityEngine;

namespace SynoNix
{
	/// <summary>
	/// Runs routine sequences from its own Update, so they go on when the component that began them
	/// is disabled. A sequence begun now starts at the next Update; the handler, if any, is called
	/// once when it has ended.
	/// </summary>
	public class CoroutineHelper : MonoBehaviour
	{
		private class Execution
		{
			public SequentialRoutine Sequence;
			public EventHandler<ResultCompletionEventArgs> OnCompleted;
			public bool IsStarted;
		}

		private readonly List<Execution> executions = new List<Execution>();

		public static CoroutineHelper Get { get; private set; }

		private void Awake()
		{
			Get = this;
		}

		public void BeginExecute(IEnumerable<Routine> routines, EventHandler<ResultCompletionEventArgs> on_completed = null)
		{
			BeginExecute(routines.GetEnumerator(), on_completed);
		}

		public void BeginExecute(IEnumerator<Routine> routines, EventHandler<ResultCompletionEventArgs> on_completed = null)
		{
			Execution execution = new Execution();
			execution.Sequence = new SequentialRoutine();
			execution.Sequence.Enumerator = routines;
			execution.OnCompleted = on_completed;
			executions.Add(execution);
		}

		private void Update()
		{
			// Sequences begun during this loop (by routines or handlers) wait for the next frame.
			foreach (Execution execution in executions.ToArray())
			{
				if (!execution.IsStarted)
				{
					execution.IsStarted = true;
					execution.Sequence.Execute();
				}
				else
				{
					execution.Sequence.Update();
				}

				if (execution.Sequence.IsCompleted)
				{
					executions.Remove(execution);
					execution.Sequence.Dispose();

					if (execution.OnCompleted != null)
					{
						execution.OnCompleted(execution.Sequence, new ResultCompletionEventArgs());
					}
				}
			}
		}
	}
}
