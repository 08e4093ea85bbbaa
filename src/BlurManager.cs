/*
 * Blurs chosen rectangles of screenTexture into the camera's target texture after each render.
 * Callers assign bluredRects; the setter raises onBeginBlur or onEndBlur, or flips begin itself
 * when no handler is subscribed, and OnPostRender works only while begin is set and busy is clear.
 * Each pass copies screenTexture to the target, then for each rect Blur downsamples an enlarged
 * patch into the shared buffer, blurs it and draws its centre back with the rect's intensity as
 * alpha. With needRedraw off and one unchanged rect, BlurLast redraws buffer without blurring
 * again. Clearing begin releases buffer and resets that cache.
 */
using System;
using UnityEngine;

public class BlurManager : MonoBehaviour
{
    /// <summary>
    /// Pixel rectangle measured from the top-left of screenTexture, since both draws use
    /// LoadPixelMatrix with top 0, plus the alpha used when its blurred patch is drawn back.
    /// </summary>
    public struct BluredRect
    {
        public float x;
        public float y;
        public float width;
        public float height;
        public float intensity;

        public BluredRect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.intensity = 1;
        }
        public BluredRect(float x, float y, float width, float height, float intensity)
            : this(x, y, width, height)
        {
            this.intensity = intensity;
        }

        /// <summary>
        /// Exact float comparison of all five fields, so a change of intensity alone also makes
        /// CheckLastBlur fail.
        /// </summary>
        public bool Equals(BluredRect rect)
        {
            return x == rect.x && y == rect.y && width == rect.width && height == rect.height && intensity == rect.intensity;
        }

        /// <summary>
        /// Drops intensity; Blur and BlurLast take it as a separate argument.
        /// </summary>
        public static implicit operator Rect(BluredRect r)
        {
            return new Rect(r.x, r.y, r.width, r.height);
        }
    };
	
	public enum BlurType
	{ 
		StandardGauss = 0, 
		SgxGauss = 1,
		SimpleBlur = 2,
	}
	
	public BlurType blurType = BlurType.SgxGauss;
    /// <summary>
    /// Passes per blur; each one adds 1 to the sample offset in _Parameter, and 0 leaves only the
    /// downscaled copy.
    /// </summary>
    [Range(0.0f, 10.0f)]
    public int blurIterations = 3;
    /// <summary>
    /// Divides the enlarged patch size to get the buffer size, rounded up; 2 halves each side.
    /// </summary>
    [Range(1, 8)]
    public int downsample = 2;
    /// <summary>
    /// Sets both the margin around each rect (twice this, in screen pixels) and the base sample
    /// offset.
    /// </summary>
    public float blurSize = 3.0f;
    public float blurSpread = 0.6f;
	public bool needRedraw = true;

	public Shader blurShader;
	public Shader screenShader;
	
	private Material m_BlurMaterial;
    private BluredRect[] lastBluredRects;
	/// <summary>
	/// Temporary texture kept across frames holding the last rect's blurred patch; freed before
	/// Blur takes a new one or when OnPostRender finds begin cleared.
	/// </summary>
	private RenderTexture buffer;
    public delegate void BlurManagerDelegate(BlurManager who);
    public event BlurManagerDelegate onBeginBlur;
    public event BlurManagerDelegate onEndBlur;

	protected Material blurMaterial 
	{
		get
		{
			// Created on first use, so blurShader has to be assigned before the first blur.
			if (m_BlurMaterial == null)
            {
				m_BlurMaterial = new Material(blurShader);
            }
			return m_BlurMaterial;
		}
	}
	
	/// <summary>
	/// Материал для вывода на экран
	/// </summary>
	/// <value>The screen material.</value>
	private Material m_ScreenMaterial;
	protected Material screenMaterial 
	{
		get
		{
			if (m_ScreenMaterial == null)
            {
				m_ScreenMaterial = new Material(screenShader);
            }
			return m_ScreenMaterial;
		}
	}
	
	private void Start()
	{
	}
	
	public void FourTapCone(RenderTexture source, RenderTexture dest, int iteration) 
	{
		// With blurSpread 0.6, iteration 2 gives off = 0.5 + 1.2 = 1.7 texels, so later passes
		// sample further out on the four diagonals.
		float off = 0.5f + iteration * blurSpread;
		Graphics.BlitMultiTap (source, dest, blurMaterial,
		       new Vector2(-off, -off),
		       new Vector2(-off,  off),
		       new Vector2( off,  off),
		       new Vector2( off, -off)
		       );
	}

    private BluredRect[] m_bluredRects;
    public BluredRect[] bluredRects
    {
        get
        {
            return m_bluredRects;
        }
        set
        {
            // Assignments while busy are dropped, not queued.
            if (busy)
                return;

            m_bluredRects = value;

            // begin is set here only when no onBeginBlur handler is subscribed; with one, begin
            // keeps whatever the handler leaves.
            if (m_bluredRects != null && m_bluredRects.Length > 0 && !begin)
            {
                if (onBeginBlur != null)
                    onBeginBlur(this);
                else
                    begin = true;
            }

            // Null and empty both end the blur, handled the same way as above through onEndBlur.
            if (m_bluredRects == null || m_bluredRects.Length == 0)
            {
                if (begin)
                {
                    if (onEndBlur != null)
                        onEndBlur(this);
                    else
                        begin = false;
                }
            }
        }
    }
    public RenderTexture screenTexture;
    public bool begin;
    public bool busy;
	void OnPostRender()
	{
        if (!begin)
        {
            // Frees the patch, clears lastBluredRects and sets needRedraw, so the next blur
            // session cannot reuse an old patch.
            if (buffer != null)
            {
                RenderTexture.ReleaseTemporary(buffer);
                buffer = null;

                lastBluredRects = null;
				needRedraw = true;
            }
            return;
        }

        if (busy)
            return;

        if (m_bluredRects == null || m_bluredRects.Length == 0)
            return;

        // The cached blur is reused only if needRedraw is off and the single rect matches the last
        // blurred one: buffer holds the blur of one rect alone.
        if (!needRedraw && m_bluredRects.Length == 1 && CheckLastBlur(m_bluredRects))
            DrawLastBlur();
        else
            DrawBlur();
	}

    /// <summary>
    /// Reuses buffer from the last Blur, which holds only the last rect's result; called for a
    /// single rect only.
    /// </summary>
    private void DrawLastBlur()
    {
        RenderTexture current = gameObject.camera.targetTexture;
        // Copies the whole unblurred screen first, so areas outside the rects show it and each
        // blurred patch is drawn over it.
        Graphics.Blit(screenTexture, current);

        foreach (var r in m_bluredRects)
        {
            BlurLast(screenTexture, current, r, r.intensity);
        }    
    }

    private void DrawBlur()
    {
        RenderTexture current = gameObject.camera.targetTexture;
        Graphics.Blit(screenTexture, current);

        foreach (var r in m_bluredRects)
        {
            Blur(screenTexture, current, r, r.intensity);
        }

        // Stores a copy, so changing the array's items in place forces a new blur.
        lastBluredRects = (BluredRect[])m_bluredRects.Clone();
    }

    private bool CheckLastBlur(BluredRect[] rects)
    {
        // Null or a different count means no match; items are compared in order.
        if (lastBluredRects == null || lastBluredRects.Length != rects.Length)
            return false;

        for (int i = 0; i != rects.Length; ++i)
        {
            if (!rects[i].Equals(lastBluredRects[i]))
                return false;
        }

        return true;
    }

    private void BlurLast(RenderTexture source, RenderTexture destination, Rect blurRect, float intensity)
    {
        float screenWidth = source.width;
        float screenHeigth = source.height;

        // Same rounding, margin and size math as Blur, so the UV inset below lines up with the
        // patch Blur left in buffer.
        blurRect.x = Mathf.Round(blurRect.x);
        blurRect.y = Mathf.Round(blurRect.y);
        blurRect.width = Mathf.Round(blurRect.width);
        blurRect.height = Mathf.Round(blurRect.height);

        float bluredRectOffset = blurSize * 2.0f;
        Rect largerBluredRect = new Rect(
            blurRect.x - bluredRectOffset, blurRect.y - bluredRectOffset,
            blurRect.width + 2.0f * bluredRectOffset, blurRect.height + 2.0f * bluredRectOffset);

        float rtWidth = (largerBluredRect.width) / downsample;
        float rtHeight = (largerBluredRect.height) / downsample;
        int rtW = (int)Mathf.Ceil(rtWidth);
        int rtH = (int)Mathf.Ceil(rtHeight);

        float offset = bluredRectOffset / downsample;

        RenderTexture.active = destination;
        GL.PushMatrix();
        GL.LoadPixelMatrix(0, screenWidth, screenHeigth, 0);
        screenMaterial.color = new Color(1f, 1f, 1f, intensity);
        Graphics.DrawTexture(
            blurRect,
            buffer,
            new Rect(offset / rtW, offset / rtH,
                1f - 2.0f * offset / rtW, 1f - 2.0f * offset / rtH),
            0, 0, 0, 0, screenMaterial);
        GL.PopMatrix();
        RenderTexture.active = null;
    }

    private void Blur(RenderTexture source, RenderTexture destination, Rect blurRect, float intensity)
    {
        // Scales blurSize into downsampled texels; downsample 2 gives 0.5.
        float widthMod = 1.0f / (1.0f * downsample);
        float screenWidth = source.width;
        float screenHeigth = source.height;

        float bluredRectOffset = blurSize * 2.0f;

        blurRect.x = Mathf.Round(blurRect.x);
        blurRect.y = Mathf.Round(blurRect.y);
        blurRect.width = Mathf.Round(blurRect.width);
        blurRect.height = Mathf.Round(blurRect.height);

        // Margin lets edge pixels blend with their surroundings; blurSize 3 gives 6 px, so a
        // 100x50 rect at (200,100) becomes 112x62 at (194,94), and downsample 2 gives a 56x31
        // buffer.
        Rect largerBluredRect = new Rect(
            blurRect.x - bluredRectOffset, blurRect.y - bluredRectOffset,
            blurRect.width + 2.0f * bluredRectOffset, blurRect.height + 2.0f * bluredRectOffset);

        float rtWidth = (largerBluredRect.width) / downsample;
        float rtHeight = (largerBluredRect.height) / downsample;
        int rtW = (int)Mathf.Ceil(rtWidth);
        int rtH = (int)Mathf.Ceil(rtHeight);

        RenderTextureFormat format = RenderTextureFormat.ARGB32;

        // The size can differ per rect, so the old patch is freed and a new one taken each call.
        if (buffer != null)
            RenderTexture.ReleaseTemporary(buffer);
        buffer = RenderTexture.GetTemporary(rtW, rtH, 0, format);
        buffer.filterMode = FilterMode.Bilinear;

        RenderTexture.active = buffer;
        GL.PushMatrix();
        GL.LoadPixelMatrix(0, rtW, rtH, 0);

        // Flips y because texture UVs start at the bottom; with a 600-px-high screen, (600 - 94 -
        // 62) / 600 = 0.74.
        Rect uv = new Rect(
            largerBluredRect.x / screenWidth, (screenHeigth - largerBluredRect.y - largerBluredRect.height) / screenHeigth,
            largerBluredRect.width / screenWidth, largerBluredRect.height / screenHeigth);

        Graphics.DrawTexture(
            new Rect(0, 0, rtW, rtH),
            source,
            uv,
            0, 0, 0, 0, blurMaterial);

        GL.PopMatrix();
        RenderTexture.active = null;

        if (blurType == BlurType.SimpleBlur) 
		{
			for (int i = 0; i < blurIterations; i++) 
			{
				float iterationOffs = (i);
				// blurSize 3, downsample 2, i = 1 gives (2.5, -2.5), growing by 1 each pass.
				blurMaterial.SetVector("_Parameter", new Vector4(blurSize * widthMod + iterationOffs, -blurSize * widthMod - iterationOffs, 0, 0));

				// vertical blur
				RenderTexture buffer2 = RenderTexture.GetTemporary(rtW, rtH, 0, format);
				FourTapCone (buffer, buffer2, i);
				// The old texture is freed after it has been read, so buffer always names the
				// newest result.
				RenderTexture.ReleaseTemporary (buffer);
				buffer = buffer2;
			}
		} 
		else 
		{
			// StandardGauss uses passes 1 and 2, SgxGauss passes 3 and 4.
			int offs = (blurType == BlurType.StandardGauss) ? 0 : 2;

			for (int i = 0; i < blurIterations; i++) 
			{
				float iterationOffs = (i);
				blurMaterial.SetVector("_Parameter", new Vector4(blurSize * widthMod + iterationOffs, -blurSize * widthMod - iterationOffs, 0, 0));

				// vertical blur
				RenderTexture buffer2 = RenderTexture.GetTemporary(rtW, rtH, 0, format);
				buffer2.filterMode = FilterMode.Bilinear;
				Graphics.Blit (buffer, buffer2, blurMaterial, 1 + offs);
				RenderTexture.ReleaseTemporary (buffer);
				buffer = buffer2;

				// horizontal blur
				buffer2 = RenderTexture.GetTemporary(rtW, rtH, 0, format);
				buffer2.filterMode = FilterMode.Bilinear;
				Graphics.Blit (buffer, buffer2, blurMaterial, 2 + offs);
				RenderTexture.ReleaseTemporary (buffer);
				buffer = buffer2;
			}
		}

		RenderTexture.active = destination;
		GL.PushMatrix();
		GL.LoadPixelMatrix(0, screenWidth, screenHeigth, 0); // setup 2D matrix and size to "pixel size"

		screenMaterial.color = new Color(1f, 1f, 1f, intensity);

		// With the example above, 6 / 2 = 3 texels; the UV inset 3/56 is about 0.054 and width 1 -
		// 6/56 about 0.893, trimming the margin so only blurRect's area is drawn.
		float originOffset = bluredRectOffset / downsample;
		Graphics.DrawTexture(
			blurRect,
			buffer,
			new Rect(originOffset / rtW, originOffset / rtH, 
				1f - 2.0f * originOffset / rtW, 1f - 2.0f * originOffset / rtH),
			0, 0, 0, 0, screenMaterial);

		GL.PopMatrix();
		RenderTexture.active = null;
	}
}
