using UnityEngine;

namespace SynoNix
{
	/// <summary>
	/// One step of a battle sequence. Its runner (SequentialRoutine, ParallelizedMultiRoutines or
	/// CoroutineHelper) calls Execute once, then Update each frame until the routine calls
	/// CallOnCompleted, then Dispose. A routine that ends inside Execute, or even before it, gets no
	/// Update.
	/// </summary>
	public class Routine
	{
		internal bool IsCompleted { get; private set; }

		/// <summary>
		/// Whether Execute and the end are logged.
		/// </summary>
		public virtual bool CanBeLogged
		{
			get
			{
				return true;
			}
		}

		public virtual void Execute()
		{
			if (CanBeLogged)
			{
				Debug.Log("Routine start : " + ToString());
			}
		}

		public virtual void Update()
		{
		}

		public virtual void Dispose()
		{
		}

		/// <summary>
		/// Ends the routine; its runner moves on at once or at its next update. A routine ends only
		/// once, so later calls do nothing.
		/// </summary>
		protected void CallOnCompleted(bool is_successful)
		{
			if (IsCompleted)
			{
				return;
			}

			BeforeCallOnCompleted(is_successful);
			IsCompleted = true;

			if (CanBeLogged)
			{
				Debug.Log("Routine end : " + ToString() + (is_successful ? "" : " (failed)"));
			}
		}

		protected virtual void BeforeCallOnCompleted(bool is_successful)
		{
		}
	}
}
