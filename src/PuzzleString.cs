/*
 * Lays out a quote and an optional origin as a grid of glyph objects, one per character, over
 * ruled lines. Changing quote, origin, rowLength or colLength, or calling UpdateStrings, runs
 * Layout. Layout rebuilds the glyphs when the character count differs, wraps the quote into lines
 * by words and places the origin right-aligned on the last row. It then calls Repaint to colour
 * each glyph from GameManager state. Awake derives the cell size from the screen and creates the
 * line sprites, which enabling sizes and scatters at random. Layout reads glyphs.Count, so glyphs
 * must be assigned before any text is set.
 */
using UnityEngine;
using System.Collections.Generic;
using Evrerel.Interface;

public class PuzzleString : Control {

  private string m_quote;
  public string quote {
    get { return m_quote; }
    set {
      if (m_quote == null || !m_quote.Equals(value)) {
        m_quote = value;
        Layout();
      }
    }
  }

  private string m_origin;
  public string origin {
    get { return m_origin; }
    set {
      if (m_origin == null || !m_origin.Equals(value)) {
        m_origin = value;
        Layout();
      }
    }
  }

  public void UpdateStrings(string vQuote, string vOrigin) {
    this.m_quote = vQuote;
    this.m_origin = vOrigin;
    Layout();
  }

  public List<GameObject> glyphs;
  private int m_rowLength;
  public List<Sprite9> hLines = new List<Sprite9>();
  public List<Sprite9> vLines = new List<Sprite9>();
  public int rowLength {
    get {
      // Derived from the screen on each read. A width of 1000 px at PixelScale 2, with a border of
      // 20 and an element width of 20, gives (500 - 40) / 20 = 23 cells.
      return (int)((Screen.width / PixelScale - 2 * PuzzleBorder) / _elementWidth);
    }
    set {
      if (!m_rowLength.Equals(value)) {
        m_rowLength = value;
        Layout();
      }
    }
  }
  public float PuzzleBorder = 20;
  private int m_colLength = 6;
  public int colLength {
    get { return m_colLength; }
    set {
      if (!m_colLength.Equals(value)) {
        m_colLength = value;
        Layout();
      }
    }
  }
  public float topLineDisplacement = 0f;
  public float bottomLineDisplacement = 0f;
  public float leftLineDisplacement = 0f;
  private float _elementWidth;
  private float _elementHeight;
  private int _glyphSize;
  private float _puzzleVisibility;

  public override void Awake() {
    base.Awake();
    // The grid takes 40% of the screen height. For example, 2100 px at PixelScale 2 gives 420, so
    // 6 rows are 70 high and cells are 40 wide, before WholePixel rounding.
    this.DesignSize.y = 0.4f * (Screen.height / PixelScale);
    this._elementHeight = WholePixel(this.DesignSize.y / this.colLength);
    this._elementWidth = WholePixel(this._elementHeight * 4f / 7);
    this._glyphSize = (int)this._elementHeight;

    BorderMax.y += this._elementHeight * 0.6f;

    this.topLineDisplacement = 0.05f * _glyphSize;
    this.bottomLineDisplacement = 0.6f * _glyphSize;

    GameObject hLineTemplate = WTQUtils.CreateTemplate("HorizontalLine");
    // There are two horizontal lines per row, one near the top and one lower down. The enable step
    // tells them apart by index parity.
    for (int k = 0; k < 2 * colLength; k++) {
      GameObject hLineObject = Instantiate(hLineTemplate) as GameObject;
      hLineObject.name = "HLine_" + k;
      hLineObject.transform.parent = transform;
      hLines.Add(hLineObject.GetComponent<Sprite9>());
    }
    GameObject vLineTemplate = WTQUtils.CreateTemplate("VerticalLine");
    for (int k = 0; k < rowLength + 1; k++) {
      GameObject vLineObject = Instantiate(vLineTemplate) as GameObject;
      vLineObject.name = "vLine_" + k;
      vLineObject.transform.parent = transform;
      vLines.Add(vLineObject.GetComponent<Sprite9>());
    }

    // Centres the grid horizontally: 500 units wide with 23 cells of 20 leaves 20 on each side.
    BorderMax.x = BorderMin.x = (Screen.width / PixelScale - _elementWidth * rowLength) / 2;
  }

  public void Repaint() {
    if (m_quote == null) {
      return;
    }
    string str = m_quote;
    if (m_origin != null) {
      str += m_origin;
    }

    // Layout guarantees at least str.Length glyphs before this runs. Each glyph's height keeps the
    // sprite's aspect ratio at the cell width.
    for (int i = 0; i < str.Length; i++) {
      SpriteGlyph glyph = glyphs[i].GetComponent<SpriteGlyph>();
      glyph.text = str[i];
      glyph.DesignSize.x = _elementWidth;
      glyph.DesignSize.y = (_elementWidth / glyph.uv_width) * glyph.uv_height;
    }

    bool solved = GameManager.Instance.QuoteSolved;

    // A solved quote paints every glyph in the fixed colour. Otherwise, non-letters and hint state
    // 3 use the default colour. Letters take the colour of their uppercase letter's state, and
    // Fixed and Solved share one colour.
    foreach (GameObject go in glyphs) {
      if (solved) {
        go.GetComponent<Colored>().color = WTQUtils.fixedPuzzleColor;
      } else {
        char glyph = go.GetComponent<SpriteGlyph>().text;
        if (!char.IsLetter(glyph) || GameManager.Instance.hintState == 3) {
          go.GetComponent<Colored>().color = WTQUtils.defaultPuzzleColor;
        } else {
          switch (GameManager.Instance.glyphState(char.ToUpper(glyph))) {
            case Glyph.GlyphState.Default:
              go.GetComponent<Colored>().color = WTQUtils.defaultPuzzleColor;
              break;
            case Glyph.GlyphState.Selected:
              go.GetComponent<Colored>().color = WTQUtils.selectedPuzzleColor;
              break;
            case Glyph.GlyphState.Fixed:
              go.GetComponent<Colored>().color = WTQUtils.fixedPuzzleColor;
              break;
            case Glyph.GlyphState.Solved:
              go.GetComponent<Colored>().color = WTQUtils.fixedPuzzleColor;
              break;
          }
        }
      }
    }
  }

  public void Layout() {
    if (m_quote == null) {
      return;
    }
    string str = m_quote;
    if (m_origin != null) {
      str += m_origin;
    }

    // Glyph objects are recreated only when the length changes; otherwise the existing ones are
    // reused with new text.
    if (!(glyphs.Count == str.Length)) {
      foreach (GameObject go in glyphs) {
        DestroyImmediate(go);
      }
      glyphs = new List<GameObject>();

      for (int i = 0; i < str.Length; i++) {
        GameObject glyph = Instantiate(WTQUtils.CreateTemplate("SpriteGlyph")) as GameObject;
        glyph.name = "PuzzleGlyph" + i;
        glyph.transform.parent = transform;
        glyphs.Add(glyph);
      }
    }

    for (int i = 0; i < str.Length; i++) {
      glyphs[i].GetComponent<SpriteGlyph>().text = str[i];
      glyphs[i].GetComponent<SpriteGlyph>().alpha = this._puzzleVisibility;
    }

    #region Count displacements lines of letters
    // Split(null) splits on whitespace, and between holds the whitespace run before each word. For
    // example, "TO BE" gives starts 0 and 3, lengths 2 and 2, and gaps 0 and 1.
    string[] words = this.m_quote.Split(null);
    int[] wordStarts = new int[words.Length];
    int[] wordLength = new int[words.Length];
    int[] between = new int[words.Length];
    for (int i = 0; i < words.Length; i++) {
      if (i > 0) {
        wordStarts[i] = m_quote.IndexOf(words[i], wordStarts[i - 1] + wordLength[i - 1]);
        between[i] = wordStarts[i] - (wordStarts[i - 1] + wordLength[i - 1]);
      } else {
        wordStarts[i] = m_quote.IndexOf(words[i], 0);
        between[i] = wordStarts[i];
      }
      wordLength[i] = words[i].Length;
    }

    List<int> linelength = new List<int>();
    int _rowLength = rowLength;
    int count = 0;
    int ind = 0;
    int charIndex = -1;
    int extralength = 0;
    while (ind < words.Length) {

      #region Check next lines of letters
      // A newline inside a word's gap closes the current line with the whole gap counted on it.
      // Those characters keep their cells, and charIndex stays in step with the quote.
      for (int j = 0; j < between[ind]; j++) {
        if (m_quote[charIndex + j + 1].Equals('\n')) {
          extralength = between[ind];
          between[ind] = 0;
          count += extralength;
          charIndex += extralength;
          linelength.Add(count);
          count = 0;
        }
      }
      #endregion

      #region Check previous lines of letters
      // wl counts the word together with its leading gap. With rowLength 10 and "HELLO WORLD",
      // HELLO fills 5 and WORLD needs 6, so it overflows. The first line closes at 6 including the
      // space, and WORLD starts the next line with 5.
      int wl = wordLength[ind] + between[ind];
      // A word that fits is appended. Otherwise its gap is moved to the end of the current line
      // and the same word is retried on a fresh line. A word longer than a whole line fills fresh
      // lines with its letters until the rest fits.
      if (count + wl <= _rowLength) { //fits to current line
        count += wl;
        charIndex += wl;
        ind++;
      } else if (count == 0 && between[ind] == 0) { //longer than a line
        wordLength[ind] -= _rowLength;
        charIndex += _rowLength;
        linelength.Add(_rowLength);
      } else { //overflow
        extralength = between[ind];
        between[ind] = 0;
        count += extralength;
        charIndex += extralength;
        linelength.Add(count);
        count = 0;
      }
      #endregion
    }
    // Adds the last, partly filled line. The placement loop below then walks the glyphs in quote
    // order, putting row i at i element heights and column j at j element widths.
    linelength.Add(count);
    #endregion

    // now actually set letter positions
    charIndex = 0;
    for (int i = 0; i < linelength.Count; i++) {
      for (int j = 0; j < linelength[i]; j++) {
        glyphs[charIndex].GetComponent<Control>().BorderMin.x = j * _elementWidth;
        glyphs[charIndex].GetComponent<Control>().BorderMax.y = i * _elementHeight;
        charIndex++;
      }
    }

    //Author position set
    if (m_origin != null) {
      // The origin's glyphs follow the quote's and sit right-aligned on the last row. With
      // rowLength 23 and an 8-character origin, they take columns 15 to 22.
      for (int j = rowLength - m_origin.Length; j < rowLength; j++) {
        glyphs[charIndex].GetComponent<Control>().BorderMin.x = j * _elementWidth;
        glyphs[charIndex].GetComponent<Control>().BorderMax.y = (colLength - 1) * _elementHeight;
        charIndex++;
      }
    }

    Repaint();
  }

  Vector3 elementPosition(int row, int column) {
    float x = column * _elementWidth;
    float y = -(row * _elementHeight);
    return new Vector3(x, y, 0);
  }

  public override void OnEnableImplEvrerel() {
    float fakeOffset = 0.3f; //30% are visible
    float visibleOffset = fakeOffset * rowLength * this._elementWidth;
    for (int i = 0; i < this.hLines.Count; i++) {
      int lineIndex = i / 2;
      int locationIndex = i % 2;
      Sprite9 item = this.hLines[i];
      // Each horizontal line gets a random extra length of up to one cell. It starts half a cell
      // left of the grid and is shifted further left by a random 25% to 75% of that extra.
      float length = Random.Range(0f, 1f) * _elementWidth;
      if (lineIndex != this.colLength - 1) {
        item.DesignSize.x = (rowLength + 1) * _elementWidth + length;
        item.BorderMin.x = -this._elementWidth / 2 - Random.Range(0.25f, 0.75f) * length;
        item.BorderMax.y = lineIndex * _elementHeight + ((locationIndex == 0) ? topLineDisplacement : bottomLineDisplacement);
      } else {
        // Only the right 70% of the last row is ruled. With rowLength 23 the int cast gives 16
        // cells, and the lines start 7 cells in.
        int tmprowlength = (int)(rowLength * (1f - fakeOffset));
        item.DesignSize.x = (tmprowlength + 1) * _elementWidth + length;
        item.BorderMin.x = ((rowLength - tmprowlength) * _elementWidth - this._elementWidth / 2 - Random.Range(0.25f, 0.75f) * length);
        item.BorderMax.y = lineIndex * _elementHeight + ((locationIndex == 0) ? topLineDisplacement : bottomLineDisplacement);
      }
    }

    for (var j = 0; j < this.vLines.Count; j++) {
      Sprite9 sprite = this.vLines[j];
      // Height is the rows plus 4 to 7 units, and the offset below runs from -3 to 2, since
      // integer Random.Range excludes its maximum.
      sprite.DesignSize.y = colLength * _elementHeight + Random.Range(4, 8);
      sprite.BorderMax.y = Random.Range(-3, 3);
      sprite.BorderMin.x = (j * this._elementWidth + this.leftLineDisplacement);
      // Vertical lines starting within the left 30% lose one row of height, matching the unruled
      // part of the last row.
      if (sprite.BorderMin.x < visibleOffset)
        sprite.DesignSize.y *= ((float)(colLength - 1)) / ((float)colLength);
    }
  }

  public void UpdateAlpha(float visibility) {
    // Returns early when visibility is unchanged. The stored value is also given to glyphs that
    // Layout creates later.
    if (this._puzzleVisibility == visibility)
      return;

    this._puzzleVisibility = visibility;
    foreach (var glyphGameObject in glyphs) {
      var spriteGlyph = glyphGameObject.GetComponent<SpriteGlyph>();
      if (spriteGlyph != null)
        spriteGlyph.alpha = (_puzzleVisibility);
    }
  }
}
