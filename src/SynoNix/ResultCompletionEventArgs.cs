using System;

namespace SynoNix
{
	/// <summary>
	/// Passed to the handlers of CoroutineHelper.BeginExecute when the routines have ended.
	/// </summary>
	public class ResultCompletionEventArgs : EventArgs
	{
	}
}
