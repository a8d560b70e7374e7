using System.Collections.Generic;

namespace SynoNix
{
	/// <summary>
	/// Runs several routine lists at once, each in sequence, and ends when all of them have ended
	/// (at once for an empty list).
	/// </summary>
	public class ParallelizedMultiRoutines : Routine
	{
		private readonly List<IEnumerable<Routine>> routineLists;
		private readonly List<SequentialRoutine> sequences = new List<SequentialRoutine>();

		public ParallelizedMultiRoutines(List<IEnumerable<Routine>> routine_lists)
		{
			routineLists = routine_lists;
		}

		public override void Execute()
		{
			base.Execute();

			foreach (IEnumerable<Routine> routine_list in routineLists)
			{
				SequentialRoutine sequence = new SequentialRoutine();
				sequence.Enumerator = routine_list.GetEnumerator();
				sequences.Add(sequence);
				sequence.Execute();
			}

			CompleteIfAllEnded();
		}

		public override void Update()
		{
			foreach (SequentialRoutine sequence in sequences)
			{
				if (!sequence.IsCompleted)
				{
					sequence.Update();
				}
			}

			CompleteIfAllEnded();
		}

		private void CompleteIfAllEnded()
		{
			if (sequences.TrueForAll(sequence => sequence.IsCompleted))
			{
				CallOnCompleted(true);
			}
		}
	}
}
