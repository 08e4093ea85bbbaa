/*
 * Pages through a list of items using two Page objects: page is shown, and page2 is prepared off
 * to one side for the page being scrolled to. Init needs GetPageResource and GetItemsCount to be
 * set first. It creates both pages once, computes the page count and lays out. The next and
 * previous buttons and horizontal swipes call ScrollToPage, which animates animationPosition
 * toward animationTarget and swaps the two pages when it finishes. OnLayout also advances that
 * animation, so the slide only moves as OnLayout is invoked.
 */
using UnityEngine;
using Evrerel.Interface;
using System;

public class PageScroller : Control {
  public delegate String GetItemResourceDelegate();

  public delegate String GetPageResourceDelegate();

  public delegate int GetItemsCountDelegate();

  private Button _nextButton;
  private Button _prevButton;
  private PageIndicator _pageIndicator;
  private int _pagecount = 0;
  private int _curpage = 0;
  private Page page;
  private Page page2;
  public GetPageResourceDelegate GetPageResource;
  public GetItemsCountDelegate GetItemsCount;
  int _itemsPerPage = 1;
  float animationPosition = 0.0f;
  float animationTarget = 0.0f;
  AnimatedFloat pageAnimation = new AnimatedFloat();

  public override bool IsScrollable() {
    return true;
  }

  void Awake() {
    MouseControl = true;
    _nextButton = (Instantiate(WTQUtils.CreateTemplate("NextPageButton")) as GameObject).GetComponent<Button>();
    _nextButton.transform.parent = this.transform;
    _prevButton = (Instantiate(WTQUtils.CreateTemplate("PrevPageButton")) as GameObject).GetComponent<Button>();
    _prevButton.transform.parent = this.transform;
    _pageIndicator = (Instantiate(WTQUtils.CreateTemplate("PageIndicator")) as GameObject).GetComponent<PageIndicator>();
    _pageIndicator.transform.parent = this.transform;
    _nextButton.OnButtonClick = delegate (Button who) {
      SoundManager.Instance.PlaySimpleButton();
      this.OnNextPressed(who);

    };
    _prevButton.OnButtonClick = delegate (Button who) {
      SoundManager.Instance.PlaySimpleButton();
      this.OnPrevPressed(who);
    };
  }

  public override void OnSlide(Vector2 pos, Vector2 deltaPos, float deltaTime) {
    // Only mostly horizontal slides count, and a leftward slide goes to the next page. Slide
    // events that arrive during a scroll are dropped by the animationTarget check in the handlers.
    if (Mathf.Abs(deltaPos.x) > Mathf.Abs(deltaPos.y)) {
      if (deltaPos.x < 0) {
        OnNextPressed(null);
      }
      if (deltaPos.x > 0) {
        OnPrevPressed(null);
      }
    }
  }

  public void Init() {
    if (page == null) {
      page = (Instantiate(WTQUtils.CreateTemplate(GetPageResource())) as GameObject).GetComponent<Page>();
      page.transform.parent = this.transform;
      page.name = "PageActive";
      page.Anchor = new anchor[] { anchor.MIN_SIDE, anchor.BOTH_SIDE };
    }
    if (page2 == null) {
      page2 = (Instantiate(WTQUtils.CreateTemplate(GetPageResource())) as GameObject).GetComponent<Page>();
      page2.transform.parent = this.transform;
      page2.SetActive(false);
      page2.name = "PageInactive";
      page2.Anchor = new anchor[] { anchor.MIN_SIDE, anchor.BOTH_SIDE };
    }
    // The page count rounds up: 10 items at 6 per page give 1 full page plus 1 for the remainder,
    // so 2.
    _itemsPerPage = page.GetComponent<Page>().countX * page.GetComponent<Page>().countY;
    int itemsCount = GetItemsCount();
    _pagecount = itemsCount / _itemsPerPage;
    if (itemsCount % _itemsPerPage > 0) {
      _pagecount++;
    }
    // Keeps the current page in range when the item count shrinks, and pushes it to the indicator
    // through CurrentPage.
    CurrentPage = Mathf.Clamp(_curpage, 0, _pagecount - 1);
    page.GetComponent<Page>().Init(_curpage);
    _pageIndicator.pageCount = _pagecount;
    OnLayout();
  }

  public override void OnLayout() {
    base.OnLayout();
    page.DesignSize.x = size.x / page.PixelScale;
    page2.DesignSize.x = size.x / page2.PixelScale;

    if (_nextButton != null) {
      _nextButton.SetActive(_curpage < _pagecount - 1);
    }
    if (_prevButton != null) {
      _prevButton.SetActive(!(_curpage == 0));
    }
    _pageIndicator.SetActive(_pagecount > 1);

    if (pageAnimation.Processing) {
      pageAnimation.Update(Time.deltaTime);
    }

    // Checked again after the update, so a finished animation no longer overwrites
    // animationPosition.
    if (pageAnimation.Processing) {
      animationPosition = pageAnimation.Current;
    }

    // page slides out (left for the next page, right for the previous) as the position goes from
    // 0 toward the target, which is ±1; page2 starts one page width away on the matching side.
    page.BorderMin.x = -(page.DesignSize.x * animationPosition);
    page2.BorderMin.x = (page2.DesignSize.x * (animationTarget - animationPosition));
    // The buttons sit in the side margins that ContentBorderInPixels gives for the visible page.
    _nextButton.BorderMax.x = page.ContentBorderInPixels.x / PixelScale - _nextButton.DesignSize.x;
    _prevButton.BorderMin.x = page.ContentBorderInPixels.x / PixelScale - _nextButton.DesignSize.x;
  }

  public void OnNextPressed(Button sender) {
    // A nonzero animationTarget means a scroll is running, so a press during it is ignored.
    if (_curpage + 1 < _pagecount && animationTarget == 0) {
      ScrollToPage(_curpage + 1);
    }
  }

  public void OnPrevPressed(Button sender) {
    if (_curpage - 1 >= 0 && animationTarget == 0) {
      ScrollToPage(_curpage - 1);
    }
  }

  public void ScrollToPage(int index) {
    page2.SetActive(true);
    page2.GetComponent<Page>().Init(index);
    pageAnimation.OnFinish = delegate () {
      // The target is the page difference, so scrolling from page 2 to 3 adds 1 and scrolling from
      // 3 to 2 subtracts 1.
      _curpage += (int)animationTarget;
      animationTarget = 0.0f;
      animationPosition = 0.0f;

      // renamePages
      Page tmp = page;
      // After the swap, the page just scrolled in becomes page again and the old one is hidden as
      // page2.
      page = page2;
      page2 = tmp;
      page2.SetActive(false);
      page.name = "PageActive";
      page2.name = "PageInactive";
      _pageIndicator.curPage = _curpage;
    };

    animationPosition = 0;
    // A jump of more than one page uses a target of that size. page2 then starts that many page
    // widths away, and both pages slide the same distance.
    animationTarget = index - _curpage;
    pageAnimation.StartAnimation(animationTarget, animationPosition, Curve.NonLinear, 0.25f);
  }

  public int CurrentPage {
    get { return _curpage; }
    set {
      _curpage = value;
      _pageIndicator.curPage = _curpage;
    }
  }
}
