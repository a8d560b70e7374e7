/// <summary>
/// Invocation is value 0, the default of any field of this type.
/// </summary>
public enum InvocationState
{
	Invocation,
	PickTarget,
	WaitAnimation
}
