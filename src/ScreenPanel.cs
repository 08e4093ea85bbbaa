/*
 * Base for screen panels. Awake hides the panel, and enabling starts showAnimation from 0 toward
 * 1. While the animation runs, Update passes its current value to UpdateAnimation each frame.
 * Disabling stops it and calls UpdateAnimation with 0.
 */
using UnityEngine;
using Evrerel.Interface;

public class ScreenPanel : Panel {
  protected AnimatedFloat showAnimation = new AnimatedFloat();

  protected virtual void Awake() {
    base.Awake();
    this.SetActive(false);
  }

  public override void OnEnableImplEvrerel() {
    base.OnEnableImplEvrerel();
    showAnimation.StartAnimation(1.0f, 0.0f, Curve.NonLinear, 1.0f);
  }

  public override void OnDisableImplEvrerel() {
    base.OnDisableImplEvrerel();
    showAnimation.StopAnimation();
    UpdateAnimation(0f);
  }

  protected virtual void Update() {
    if (showAnimation.Processing) {
      showAnimation.Update(Time.deltaTime);
      UpdateAnimation(showAnimation.Current);
    }
  }

  protected virtual void UpdateAnimation(float value) {

  }
}
