/*
 * Shows one page of a countX by countY grid of items cloned from the itemResource template. Init
 * builds the items once. On every call it then recomputes totalSize, renumbers the items for the
 * requested page and resets their alpha. OnLayout centres the grid using totalSize. Enabling
 * starts showAnimation from 0 toward 1, and Update feeds its value to UpdateAnimation, which fades
 * the rows in. Disabling stops the animation and hides every item.
 */
using UnityEngine;
using Evrerel.Interface;
using System;
using System.Collections.Generic;
using Evrerel;

public class Page : Control {
  public int countX;
  public int countY;
  public Vector2 itemSize;
  public Vector2 itemBorderSize;
  public Vector2 totalSize;
  public string itemResource;
  private int number;
  protected List<GameObject> items;
  protected AnimatedFloat showAnimation = new AnimatedFloat();

  /// <summary>
  /// Recursion stops at the first transform without a Control, so none of that node's descendants
  /// receive the new scale.
  /// </summary>
  public static void SetForcedScale(Transform t, float newForcedScale) {
    var ctrl = t.GetComponent<Control>();
    if (ctrl == null) {
      return;
    }
    ctrl.forcedScale = newForcedScale;
    foreach (Transform child in t) {
      SetForcedScale(child, newForcedScale);
    }
  }

  public void UpdateScale() {
    if (Device.IsTablet) {
      // Tablets try 4/3 of the pixel scale and keep it only if the grid stays within 80% of the
      // screen width and 70% of its height. For example, items 100 wide at scale 2 with countX 4
      // need 800 px, which still passes on a 1000 px screen.
      float newForcedScale = WTQUtils.RoundPixelScale(PixelScale * 4 / 3);
      if (itemSize.x * newForcedScale * countX > Screen.width * 0.8f
          || itemSize.y * newForcedScale * countY > Screen.height * 0.7f) {
        return;
      }

      forcedScale = newForcedScale;
      foreach (var item in items) {
        SetForcedScale(item.transform, newForcedScale);
      }
    }
  }

  public void Init(int pageNumber) {
    if (items == null) {
      items = new List<GameObject>();
      GameObject item = WTQUtils.CreateTemplate(itemResource);
      for (int i = 0; i < countX * countY; i++) {
        GameObject itemObject = Instantiate(item) as GameObject;
        itemObject.transform.parent = transform;
        itemObject.name = "" + (number * countX * countY + i);
        items.Add(itemObject);
      }
      // itemSize has to be set before UpdateScale reads it. The template's Button size loses 8 on
      // each side, so a width of 116 becomes 100.
      itemSize = item.GetComponent<Button>().DesignSize;
      itemBorderSize = new Vector2(8, 8);
      itemSize -= 2 * itemBorderSize;
      UpdateScale();
    }

    // Items plus a border before, between and after them: 4 items 100 wide with borders of 8 give
    // 400 + 40 = 440.
    totalSize.x = (countX * itemSize.x) + ((countX + 1) * itemBorderSize.x);
    totalSize.y = (countY * itemSize.y) + ((countY + 1) * itemBorderSize.y);

    number = pageNumber;
    for (int i = 0; i < countX * countY; i++) {
      items[i].name = "" + (number * countX * countY + i);
      items[i].SetActive(true);
      items[i].SendMessage("Init");
      items[i].GetComponent<Control>().alpha = 0f;
    }
  }

  public Vector2 ContentBorderInPixels {
    get {
      Vector2 contentSize = size - (totalSize * PixelScale);

      contentSize /= 2;

      return contentSize;
    }
  }

  public override void OnLayout() {
    if (items == null) {
      return;
    }
    // Half the spare space, in design units, so the grid sits centred in the control.
    Vector2 offset = (size / PixelScale - totalSize) / 2;
    foreach (GameObject go in items) {
      // Row-major order from the list index: index 5 with countX 4 is column 1, row 1.
      int itemX = items.IndexOf(go) % countX;
      int itemY = items.IndexOf(go) / countX;
      go.GetComponent<Control>().BorderMin.x = itemX * (itemSize.x + itemBorderSize.x) + offset.x;
      go.GetComponent<Control>().BorderMax.y = itemY * (itemSize.y + itemBorderSize.y) + offset.y;
    }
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
    // Scaled by the row count; each row starts 0.5 scaled units after the one above, so with 4
    // rows the last row is fully shown at value 0.625.
    value *= countY;
    if (items == null) {
      return;
    }
    for (int i = 0; i < items.Count; i++) {
      items[i].GetComponent<Control>().alpha = Mathf.Clamp01(value - (i / countX) * 0.5f);
    }
  }
}
