using UnityEngine;

#region AnimationOrTween.DisableCondition
namespace AnimationOrTween
{
    /// <summary>
    /// What to do with this game object if the animation was played in reverse and now it's back to the beginning?
    /// </summary>

    public   enum DisableCondition
    {
        /// <summary>
        /// These values match Direction, with -1 for Reverse and 1 for Forward. Unity saves enum
        /// fields as numbers, so changing these values changes what saved settings mean.
        /// </summary>
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }
}
#endregion

#region AnimationOrTween.Trigger
namespace AnimationOrTween
{
	/// <summary>
	/// How to activate the Tween animation.
	/// </summary>
	public enum Trigger
	{
		/// <summary>
		/// Activate the tweener when the collider gets clicked on.
		/// </summary>
		OnClick,

		/// <summary>
		/// Activate the tweener when the collider gets hovered.
		/// </summary>
		OnHover,

		/// <summary>
		/// Activate the tweener when the collider gets pressed.
		/// </summary>
		OnPress,

		/// <summary>
		/// Activate the tweener when when the collider gets hovered. Will preset the starting values if something is animating.
		/// </summary>
		OnHoverTrue,

		/// <summary>
		/// Reverse the tweener when the collider stops being hovered.
		/// </summary>
		OnHoverFalse,

		/// <summary>
		/// Activate the tweener when when the collider gets pressed. Will preset the starting values if something is animating.
		/// </summary>
		OnPressTrue,

		/// <summary>
		/// Reverse the tweener when the collider stops being pressed.
		/// </summary>
		OnPressFalse,

		/// <summary>
		/// Completely manual -- doesn't relate to any event out of the box (eg: use it for key press events). To activate it, grab the Tweener class as such:
		///	TweenScale ts = NGUITools.FindCam(gameObject).GetComponent<TweenScale>();
		///	ts.enabled = true; or ts.enabled = false; or ts.enabled = !ts.enabled; or etc
		/// </summary>
		OnActivate,

		/// <summary>
		/// Completely manual -- activate the tweening but preset the starting values
		/// </summary>
		OnActivateTrue,

		/// <summary>
		/// Completely manual -- reverse the tweening
		/// </summary>
		OnActivateFalse,

		/// <summary>
		/// Activate the tweener when the collider gets double clicked on.
		/// </summary>
		OnDoubleClick,

		/// <summary>
		/// Activate the tweener when the collider gets selected via OnSelect event.
		/// </summary>
		OnSelect,

		/// <summary>
		/// Activate the tweener when the collider gets selected via OnSelect event.
		/// </summary>
		OnSelectTrue,
	
		/// <summary>
		/// Activate the tweener when the collider gets deselected via OnSelect event.
		/// </summary>
		OnSelectFalse,
	}
}
#endregion

#region  AnimationOrTween.Direction
namespace AnimationOrTween
{
	/// <summary>
	/// Direction that the animation will play in.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// The sign gives the play direction. Toggle is 0, the only value with no fixed direction.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
#endregion

#region  AnimationOrTween.EnableCondition
namespace AnimationOrTween
{
    /// <summary>
    /// The values are set explicitly so that saved settings keep their meaning if the members are
    /// reordered. DoNothing at 0 is the default for a new field.
    /// </summary>
    public  enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay = 1,
    }
}
#endregion
