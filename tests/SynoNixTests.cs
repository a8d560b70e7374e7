/*
 * Runs routines through CoroutineHelper.BeginExecute with Program.Frames driving their updates.
 * One test checks that a sequence starts each routine only after the previous one has ended and
 * calls its handler once at the end. The other checks that ParallelizedMultiRoutines ends only
 * when its longest list has ended.
 */
using System.Collections.Generic;
using SynoNix;
using UnityEngine;
using Xunit;


public class SynoNixTests
{
	// Logs its start and end; ends in Execute when frames is 0, else after that many updates.
	private class StepRoutine : Routine
	{
		private readonly string name;
		private readonly int frames;
		private readonly List<string> log;

		/// <summary>
		/// Counts the calls to Update. The instant routine B keeps 0, which shows that a routine
		/// ending in Execute is never updated.
		/// </summary>
		public int Updates;

		public StepRoutine(string name, int frames, List<string> log)
		{
			this.name = name;
			this.frames = frames;
			this.log = log;
		}

		public override bool CanBeLogged { get { return false; } }

		public override void Execute()
		{
			log.Add("start " + name);
			if (frames == 0)
			{
				End();
			}
		}

		public override void Update()
		{
			// The increment comes first, so a routine with frames 2 ends on its second Update.
			if (++Updates == frames)
			{
				End();
			}
		}

		private void End()
		{
			log.Add("end " + name);
			// Signals completion, which lets the helper move on to the next routine.
			CallOnCompleted(true);
		}
	}

	/// <summary>
	/// Yields the routines lazily and exactly as given, null entries included.
	/// </summary>
	private static IEnumerable<Routine> Sequence(params Routine[] routines)
	{
		foreach (Routine routine in routines)
		{
			yield return routine;
		}
	}

	[Fact]
	public void SequenceRunsEachRoutineToItsEndInOrderAndCallsTheHandlerOnce()
	{
		GameObject go = new GameObject("CoroutineHelper");
		CoroutineHelper helper = go.AddComponent<CoroutineHelper>();
		List<string> log = new List<string>();
		StepRoutine instant = new StepRoutine("B", 0, log);
		int handler_calls = 0;

		// The null between A and B is skipped: the expected log goes straight from A to B.
		helper.BeginExecute(Sequence(new StepRoutine("A", 2, log), null, instant, new StepRoutine("C", 1, log)), (sender, e) => { log.Add("handler"); ++handler_calls; });
		Program.Frames(3);
		Assert.Equal(0, handler_calls);
		Program.Frames(7);

		Assert.Equal(new[] { "start A", "end A", "start B", "end B", "start C", "end C", "handler" }, log);
		Assert.Equal(1, handler_calls);
		Assert.Equal(0, instant.Updates);
		Object.DestroyImmediate(go);
	}

	[Fact]
	public void ParallelRoutinesEndWhenTheLongestListEnds()
	{
		GameObject go = new GameObject("CoroutineHelper");
		CoroutineHelper helper = go.AddComponent<CoroutineHelper>();
		List<string> log = new List<string>();
		List<IEnumerable<Routine>> lists = new List<IEnumerable<Routine>>();
		lists.Add(Sequence(new StepRoutine("A", 3, log)));
		lists.Add(Sequence(new StepRoutine("B", 1, log), new StepRoutine("C", 1, log)));
		lists.Add(Sequence());
		bool ended = false;

		// A takes three frames, B then C take one frame each, and the third list is empty.
		helper.BeginExecute(Sequence(new ParallelizedMultiRoutines(lists)), (sender, e) => ended = true);
		Program.Frames(3);
		Assert.False(ended);
		Assert.Contains("end C", log);
		Program.Frames(1);

		Assert.True(ended);
		Assert.Equal("end A", log[log.Count - 1]);

		bool empty_ended = false;
		// A parallel routine with no lists at all still ends, within one frame.
		helper.BeginExecute(Sequence(new ParallelizedMultiRoutines(new List<IEnumerable<Routine>>())), (sender, e) => empty_ended = true);
		Program.Frames(1);
		Assert.True(empty_ended);
		Object.DestroyImmediate(go);
	}
}
