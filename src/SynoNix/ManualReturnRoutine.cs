namespace SynoNix
{
	/// <summary>
	/// Waits until its owner calls Return.
	/// </summary>
	public class ManualReturnRoutine : Routine
	{
		public void Return()
		{
			CallOnCompleted(true);
		}
	}
}
