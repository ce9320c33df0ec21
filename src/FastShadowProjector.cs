/*
 * Draws shadow casters into a square render texture through a camera added at enable time, and
 * projects that texture onto the receiving layers through a projector added to the same object.
 * OnEnable creates the camera, the projector and per-instance material copies. Update pushes
 * changed settings into the materials and copies the frustum settings onto both components. The
 * camera renders once and then disables itself; after that, a new shadow map is drawn when
 * UpdateShadows re-enables it. OnRenderImage blurs each rendered map with two passes of the
 * post-effect material.
 */
using UnityEngine;

public class FastShadowProjector : MonoBehaviour 
{
	/// <summary>
	/// Start sets this to the most recently started instance, and UpdateShadows acts on this one.
	/// </summary>
	public static FastShadowProjector current { get; private set; }

	public enum ShadowQualityType
	{
		Low,		// 256
		Normal,	// 512
		High,		// 1024
		Perfect	// 2048
	}
	public ShadowQualityType shadowQuality;
	
	public bool orthographic;
	
	public float fieldOfView = 90.0f;
	public float orthographicSize = 5.0f;
	
	[Range(0.0f, 5.0f)]
	public float shadowSmoothness = 1.0f;
	
	public float nearClipPlane = 0.5f;
	public float farClipPlane = 50.0f;
	
	public Material shadowCasterMaterial;
	public Material shadowProjectorMaterial;
	public Color shadowColor;
	
	public LayerMask castShadows;
	public LayerMask recieveShadows;
	
	public Material shadowPostEffectMaterial;

	private Camera cam;
	private Projector prj;
	
	private Material[] _shadowCasterMaterials;
	
	private float  _lastSmoothness;
	private Color  _lastColor;

	private Material  _lastShadowProjectorMaterial;
	/// <summary>
	/// Set once the three materials are this component's own copies, so a re-enable reuses them.
	/// </summary>
	private bool _materialsCopied;
	
	public  RenderTexture _renderTexture;
	/// <summary>
	/// Holds the quality the current texture was built for. When it differs from shadowQuality, the
	/// getter destroys the texture and builds a new one.
	/// </summary>
	private ShadowQualityType _lastShadowQuality;

	private RenderTexture renderTexture
	{
		get
		{
			if (_lastShadowQuality != shadowQuality)
			{
				Destroy(_renderTexture);
				_renderTexture = null;
			}
			if (_renderTexture != null) return _renderTexture;
			
			_lastShadowQuality = shadowQuality;

			// Example: High gives a 1024x1024 texture with a 16-bit depth buffer.
			int shadowResolution = 256;
			switch (shadowQuality)
			{
			  case ShadowQualityType.Low:
				  shadowResolution = 256;
			  break;
			  case ShadowQualityType.Normal:
				  shadowResolution = 512;
			  break;
			  case ShadowQualityType.High:
				  shadowResolution = 1024;
			  break;
			  case ShadowQualityType.Perfect:
				  shadowResolution = 2048;
			  break;
			}

			_renderTexture = new RenderTexture(shadowResolution, shadowResolution, 16, RenderTextureFormat.Default);
			_renderTexture.anisoLevel = 0;
			_renderTexture.useMipMap = false;
			_renderTexture.generateMips = false;
			_renderTexture.filterMode = FilterMode.Bilinear;
			_renderTexture.name = "Shadow map texture";
		
			_renderTexture.Create();
			
			// The projector material samples the map as _MainTex, so every rebuilt texture is
			// bound to it again here.
			if (shadowProjectorMaterial != null)
				{
					shadowProjectorMaterial.SetTexture ("_MainTex", _renderTexture);
				}
			return _renderTexture;
		}
	}
	
	#region Reciever Properties

	
	public Material[] shadowCasterMaterials
	{
		get 
		{ 
			// A new array is made only when the caster material has been swapped, so callers
			// otherwise get the same array back.
			if (_shadowCasterMaterials != null && _shadowCasterMaterials.Length == 1 && _shadowCasterMaterials[0] == shadowCasterMaterial)
				return _shadowCasterMaterials;
			
			return _shadowCasterMaterials = new Material[] { shadowCasterMaterial }; 
		}
	}

	#endregion

	public void OnDisable()
	{
		// Destroys the components added in OnEnable, so each enable starts with fresh ones.
		if (cam != null)
		{
			Destroy(cam);
		}
		if (prj != null)
		{
			Destroy(prj);
		}
	}
	
	public void Start()
	{
		current = this;

		this.gameObject.tag = "ShadowProjector";
	}

	public void OnEnable()
	{
		cam = this.gameObject.AddComponent<Camera>();
		prj = this.gameObject.AddComponent<Projector>();

		_lastShadowProjectorMaterial = shadowProjectorMaterial;
		_lastColor = shadowColor;
		_lastSmoothness = shadowSmoothness;

		// On the first enable, assigned materials are replaced by copies so that colour and blur
		// changes do not alter the shared assets. Later enables keep the copies already made.
		if (shadowCasterMaterial == null)
		{
			shadowCasterMaterial = new Material(Shader.Find("echoLogin/Unlit/Solid/20-Color"));
		}
		else if (!_materialsCopied)
		{
			shadowCasterMaterial = new Material(shadowCasterMaterial);
		}
		shadowCasterMaterial.SetColor("_Color", shadowColor);

		if (shadowProjectorMaterial == null)
		{
			shadowProjectorMaterial = new Material(Shader.Find("echoLogin/Projector/Multiply"));
		}
		else if (!_materialsCopied)
		{
			shadowProjectorMaterial = new Material(shadowProjectorMaterial);
		}

		prj.material = shadowProjectorMaterial;

		// The projector skips every layer that is not in recieveShadows.
		prj.ignoreLayers = ~recieveShadows.value;
	
		cam.renderingPath = RenderingPath.VertexLit;	
		cam.depthTextureMode = DepthTextureMode.None;
		cam.backgroundColor = Color.white;
		// Reading the property here builds the texture on the first enable. Only castShadows
		// layers are drawn into it, and aspect 1 matches the square map.
		cam.targetTexture = renderTexture;
		cam.aspect  = 1.0f;
		cam.cullingMask = castShadows.value;

		if (shadowPostEffectMaterial == null)
		{
			shadowPostEffectMaterial = new Material(Shader.Find("Custom/ShadowPostEffect"));
		}
		else if (!_materialsCopied)
		{
			shadowPostEffectMaterial = new Material(shadowPostEffectMaterial);
		}
		shadowPostEffectMaterial.SetFloat("_blurSize", shadowSmoothness);
		_materialsCopied = true;
	}

	public void Update()
	{
		// Reading the property rebuilds the texture at the new resolution before the camera is
		// pointed at it.
		if (_lastShadowQuality != shadowQuality)
			cam.targetTexture = renderTexture;
		
		if (_lastShadowProjectorMaterial != shadowProjectorMaterial)
		{
			_lastShadowProjectorMaterial = shadowProjectorMaterial;
			shadowProjectorMaterial.SetTexture ("_MainTex", _renderTexture);
		}
		
		if (_lastColor != shadowColor)
		{
			_lastColor = shadowColor;
			shadowCasterMaterial.SetColor ("_Color", shadowColor);
		}
		
		if (_lastSmoothness != shadowSmoothness)
		{
			_lastSmoothness = shadowSmoothness;
			shadowPostEffectMaterial.SetFloat ("_blurSize", shadowSmoothness);
		}
		
		// Camera and projector share one frustum, so the projected map lines up with what was
		// rendered.
		cam.orthographic = orthographic;		
		prj.orthographic = orthographic;
		
		cam.orthographicSize = orthographicSize;
		prj.orthographicSize = orthographicSize;
		
		cam.fieldOfView = fieldOfView;
		prj.fieldOfView = fieldOfView;
		
		cam.nearClipPlane = nearClipPlane;
		prj.nearClipPlane = nearClipPlane;
		
		cam.farClipPlane = farClipPlane;
		prj.farClipPlane = farClipPlane;
			
		// Renders by hand once, then disables the camera so it does not redraw every frame.
		if (cam.enabled)
		{
			cam.Render();
			cam.enabled = false;
		}
	}

	/// <summary>
	/// ShadowCaster calls this on enable and disable to ask for one redraw in the next Update. It
	/// does nothing before Start has set current.
	/// </summary>
	public static void UpdateShadows()
	{
		if (current != null && current.cam != null)
			current.cam.enabled = true;
	}

    void OnRenderImage (RenderTexture source, RenderTexture destination) 
    {
        // Pass 0 blurs the source into a temporary texture of the same size and format. Pass 1
        // writes from it to the destination, and the temporary is then released.
        var tw = source.width;
        var th = source.height;
        var rt1 = RenderTexture.GetTemporary(tw, th, 0, source.format);
        Graphics.Blit (source, rt1, shadowPostEffectMaterial, 0); // horizonal pass
        Graphics.Blit(rt1, destination, shadowPostEffectMaterial, 1); // vertical pass
        
        RenderTexture.ReleaseTemporary(rt1);
    }
}
