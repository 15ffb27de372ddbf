namespace AnimationOrTween
{
	/// <summary>
	/// Tween direction.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Values are signed so that a direction can be used as a multiplier.
		/// </summary>
		Reverse		= -1,
		Toggle		= 0,
		Forward		= 1,
	}

	/// <summary>
	/// What to do about the collider when the tween starts and ends.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// The sign matches Direction: the collider is disabled after playing in that direction.
		/// </summary>
		DisableAfterReverse	= -1,
		DoNotDisable		= 0,
		DisableAfterForward	= 1,
	}

	/// <summary>
	/// Specifies what to do when the "Trigger On" condition is met and the target is disabled.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
		/// <summary>
		/// Plays even when the target is disabled.
		/// </summary>
		IgnoreDisabledState = 2,
	}
}
