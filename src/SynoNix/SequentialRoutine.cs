using System.Collections.Generic;

namespace SynoNix
{
	/// <summary>
	/// Runs the routines its Enumerator yields one after another, each to its end, and ends after
	/// the last. The enumerator is first moved when the routine starts; null entries are skipped.
	/// </summary>
	public class SequentialRoutine : Routine
	{
		private Routine currentRoutine;

		public IEnumerator<Routine> Enumerator { get; set; }

		public override bool CanBeLogged
		{
			get
			{
				return false;
			}
		}

		public override void Execute()
		{
			base.Execute();

			StartNextRoutine();
		}

		public override void Update()
		{
			// The current routine may have ended outside its Update (an event handler).
			if (!currentRoutine.IsCompleted)
			{
				currentRoutine.Update();
			}

			if (currentRoutine.IsCompleted)
			{
				currentRoutine.Dispose();
				StartNextRoutine();
			}
		}

		/// <summary>
		/// Routines that end in their own Execute are passed over in the same frame.
		/// </summary>
		private void StartNextRoutine()
		{
			currentRoutine = null;

			while (Enumerator.MoveNext())
			{
				Routine routine = Enumerator.Current;

				if (routine == null)
				{
					continue;
				}

				routine.Execute();

				if (!routine.IsCompleted)
				{
					currentRoutine = routine;
					return;
				}

				routine.Dispose();
			}

			CallOnCompleted(true);
		}
	}
}
