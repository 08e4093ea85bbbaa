/*
 * Draws a centred row of page dots, with one slot of width space per page. A single active dot
 * sits in slot curPage and pageCount minus 1 inactive dots fill the other slots. Setting pageCount
 * rebuilds the inactive dots. Setting curPage only stores the value, so the dots move at the next
 * OnLayout.
 */
using UnityEngine;
using Evrerel.Interface;
using System.Collections.Generic;

public class PageIndicator : Control {
  private List<Control> hiddenPageIndicators;
  private Control visiblePageIndicator;

  public float space;

  int m_pageCount;
  public int pageCount {
    get { return m_pageCount; }
    set {
      if (m_pageCount == value) {
        return;
      }
      m_pageCount = value;

      if (hiddenPageIndicators != null) {
        foreach (Control picontrol in hiddenPageIndicators) {
          DestroyImmediate(picontrol.gameObject);
        }
      }

      hiddenPageIndicators = new List<Control>();

      // The active dot is created once and reused across later count changes.
      if (m_pageCount > 0 && visiblePageIndicator == null) {
        visiblePageIndicator = (Instantiate(WTQUtils.CreateTemplate("PageDotActive")) as GameObject).GetComponent<Control>();
        visiblePageIndicator.transform.parent = transform;
      }

      if (m_pageCount > 1) {
        for (int i = 0; i < m_pageCount - 1; i++) {
          Control pi = (Instantiate(WTQUtils.CreateTemplate("PageDotInactive")) as GameObject).GetComponent<Control>();
          pi.transform.parent = transform;
          hiddenPageIndicators.Add(pi);
        }
      }
    }
  }
  int m_curPage;
  public int curPage {
    get { return m_curPage; }
    set {
      m_curPage = value;
    }
  }

  public override void OnLayout() {
    // Left edge of the centred row: a width of 200 with 5 pages and a space of 20 gives 50. Each
    // dot is then centred inside its own slot.
    float posX = WholePixel((get_size(true).x - m_pageCount * space) / 2);
    for (int i = 0; i < m_pageCount; i++) {
      if (i == m_curPage) {
        if (visiblePageIndicator != null) {
          visiblePageIndicator.BorderMin.x = posX + i * space + (space - visiblePageIndicator.DesignSize.x) / 2;
        }
        continue;
      }
      // Slots after the active one use the inactive dot one index lower. With curPage 2, slot 3
      // shows dot 2 and slot 1 shows dot 1.
      if (i > m_curPage) {
        if (hiddenPageIndicators.Count <= i - 1) {
          continue;
        }
        hiddenPageIndicators[i - 1].BorderMin.x = posX + i * space + (space - hiddenPageIndicators[i - 1].DesignSize.x) / 2;
        continue;
      }

      if (hiddenPageIndicators.Count <= i) {
        continue;
      }
      hiddenPageIndicators[i].BorderMin.x = posX + i * space + (space - hiddenPageIndicators[i].DesignSize.x) / 2;
    }
  }

}
