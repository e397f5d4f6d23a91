using System;

/// <summary>
/// An effect that tells ActivatorEffect when it fires.
/// </summary>
public interface IActivateable
{
	event EventHandler Activated;
}
