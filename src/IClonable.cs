using UnityEngine;

/// <summary>
/// Copies itself onto another object (a board card or a slot).
/// </summary>
public interface IClonable<T>
{
	T CloneTo(GameObject target);
	bool CanBeClonedTo(GameObject target);
}
