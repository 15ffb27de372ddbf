namespace AnimationOrTween
{
	/// <summary>
	/// What action will trigger the tweens.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// The entries ending in True or False fire only on that state of the event.
		/// </summary>
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}
}
