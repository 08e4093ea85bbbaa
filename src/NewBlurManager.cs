/*
 * Produces a blurred copy of the rendered scene for shaders to use. In LateUpdate, the listed
 * cameras are pointed at a full-resolution displayTexture. After this object's camera renders,
 * OnPostRender copies that texture to the camera's own target, downsamples it into targetTexture,
 * blurs it in place and publishes it as the global _BluredTargetTexture. The BLUR_ON and BLUR_OFF
 * keywords follow the component's enabled state.
 */
using UnityEngine;

public class NewBlurManager : MonoBehaviour
{
	public RenderTexture targetTexture;
	public RenderTexture displayTexture;
	public Camera[] cameras;

	public Shader effectShader;
	Material effectMaterial;

	public int downsample = 6;
	public int blurIterations = 2;

	public float blurSize = 0.01f;

	void Awake()
	{
	}

	void Start()
	{
		effectMaterial = new Material(effectShader);
	}

	void OnEnable()
	{
		Shader.EnableKeyword("BLUR_ON");
		Shader.DisableKeyword("BLUR_OFF");

		Display mainDisplay = Display.main;

		displayTexture = new RenderTexture(mainDisplay.renderingWidth, mainDisplay.renderingHeight, 24);
		// Integer division happens before rounding, so 1920x1080 with downsample 6 gives 320x180.
		targetTexture = new RenderTexture(Mathf.RoundToInt(mainDisplay.renderingWidth / downsample), Mathf.RoundToInt((mainDisplay.renderingHeight) / downsample), 24);

		// Sorted by ascending depth once each time the component is enabled.
		System.Array.Sort(cameras, delegate(Camera x, Camera y) {
			return x.depth.CompareTo(y.depth);
		});
	}

	void OnDisable()
	{
		Shader.EnableKeyword("BLUR_OFF");
		Shader.DisableKeyword("BLUR_ON");
		
		if(targetTexture != null)
		{
			DestroyImmediate(targetTexture);
			targetTexture = null;
		}
		if(displayTexture != null)
		{
			DestroyImmediate(displayTexture);
			displayTexture = null;
		}
	}

	void LateUpdate () {
		Display mainDisplay = Display.main;

		int screenWidth = mainDisplay.renderingWidth;
		int screenHeight = mainDisplay.renderingHeight;
		
		// Recreated when the resolution changes. The loop below then reassigns it to every active
		// camera and resets their aspect and matrices for the new size.
		if(displayTexture.width != screenWidth || displayTexture.height != screenHeight)
		{
			Destroy(displayTexture);
			displayTexture = new RenderTexture(screenWidth, screenHeight, 24);
		}
		
		foreach(Camera camera in cameras) 
		{
			// Only the camera's own GameObject activeSelf flag is checked, not its parents.
			if(!camera.gameObject.activeSelf)
				continue;
			
			if (camera.targetTexture != displayTexture) 
			{
				camera.targetTexture = displayTexture;
				camera.ResetAspect();
				camera.ResetProjectionMatrix();
				camera.ResetWorldToCameraMatrix();
			}
		}
	}

	// called after rendering is complete.
	void OnPostRender()
	{
		// When this camera's targetTexture is null, the blit below draws to the screen.
		RenderTexture oldRenderTexture = gameObject.camera.targetTexture;

		//first draw screen texture to current display texture (screen by default)
		Graphics.Blit(displayTexture, oldRenderTexture);

		//blur
		Display mainDisplay = Display.main;

		int blurWidth = Mathf.RoundToInt(mainDisplay.renderingWidth / downsample);
		int blurHeight = Mathf.RoundToInt(mainDisplay.renderingHeight / downsample);

		if(targetTexture.width != blurWidth || targetTexture.height != blurHeight)
		{
			Destroy(targetTexture);
			targetTexture = new RenderTexture(blurWidth, blurHeight, 24);
		}
	
		Graphics.Blit(displayTexture, targetTexture);

		// Saves the active render texture so it can be restored after Blur's blits.
		RenderTexture temp = RenderTexture.active;
		Blur(targetTexture);

		Shader.SetGlobalTexture("_BluredTargetTexture", targetTexture);

		targetTexture.MarkRestoreExpected();

		RenderTexture.active = temp;
	}

	//Replica of kawasi filter script
	void Blur (RenderTexture source) {
		int rtW = source.width;
		int rtH = source.height;

		// temp0 is the source itself, so the final horizontal pass writes the result back into it.
		RenderTexture temp0 = source;
		RenderTexture temp1 = RenderTexture.GetTemporary(rtW, rtH, 0, RenderTextureFormat.Default);

		for(int i = 0; i < blurIterations; i++)
		{
			// The offset grows with each iteration. For a width of 320 and blurSize 0.01, the x
			// value is 3.2 and then 4.2.
			effectMaterial.SetVector ("_Parameter", new Vector4 (blurSize * rtW + i, blurSize * rtH + i, 0.0f, 1.0f));

			//download source to temp 1, v-blur
			effectMaterial.mainTexture = temp0;
			Graphics.Blit (temp0, temp1, effectMaterial, 1);
			temp0.MarkRestoreExpected();

			//download temp1 to temp0, h-blur
			effectMaterial.mainTexture = temp1;
			Graphics.Blit (temp1, temp0, effectMaterial, 2);
			temp1.MarkRestoreExpected();

			//repeat pass if needed
		}

		RenderTexture.ReleaseTemporary (temp1);
	}

}
