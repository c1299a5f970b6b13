/*
 * Enumerations used to set up animations or tweens. Trigger lists input and activation events,
 * Direction sets play direction, and two conditions say what happens on start and stop.
 */
using UnityEngine;

namespace AnimationOrTween
{
    public enum Trigger
    {
        /// <summary>
        /// Trigger members have no explicit values, so they count up from 0 in declaration order,
        /// and inserting a member shifts every later value.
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

    /// <summary>
    /// 动画播放的指示
    /// </summary>
    public enum Direction
    {
        /// <summary>
        /// Reverse is -1 and Forward is +1, the same signs that DisableCondition gives
        /// DisableAfterReverse and DisableAfterForward.
        /// </summary>
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    } 

    /// <summary>
    /// 启动动画时的条件
    /// </summary>
    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay = 1,
    } 

    /// <summary>
    /// 停止动画时的条件
    /// </summary>
    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }
}// end namespace AnimationOrTween
