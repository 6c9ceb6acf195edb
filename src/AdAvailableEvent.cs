using UnityEngine.Events;

/// <summary>
/// Raised when a rewarded video becomes available or stops being available.
/// </summary>
public class AdAvailableEvent : UnityEvent<bool>
{
}
