/*
 * Gives each listed SpriteRenderer its own new material from the "Shader Graphs/TreeShader"
 * shader. The material is filled with the inspector's multiply, overlay, screen and overwrite
 * colors and opacities. This runs in Awake, which ExecuteInEditMode also triggers in the editor.
 * SetPropertiesForMaterial is public and can be called again to reapply the current values.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TreeShader : MonoBehaviour
{
	[SerializeField] private Color _multiplyColor = Color.white;

	[SerializeField][Range(0,1)] private float _multiplyOpacity; 

	
	[SerializeField] private Color _overlayColor;
	[SerializeField][Range(0,1)] private float _overlayOpacity;    


	[SerializeField] private Color _screenColor;
	[SerializeField][Range(0,1)] private float _screenOpacity;
	

	[SerializeField] private Color _overwriteColor;     
	[SerializeField][Range(0,1)] private float _overwriteOpacity;    
	
	[SerializeField] private SpriteRenderer[] arraySpriteRenderer;
	
	/// <summary>
	/// The property IDs are looked up once for the type and shared by every instance, so setting a
	/// value does not repeat the string lookup.
	/// </summary>
	private static int _multiplyColorProperty = Shader.PropertyToID("_multiplyColor");
	private static int _multiplyOpacityProperty = Shader.PropertyToID("_multiplyOpacity");

	private static int _overlayColorProperty = Shader.PropertyToID("_overlayColor");
	private static int _overlayOpacityProperty = Shader.PropertyToID("_overlayOpacity");

	private static int _screenColorProperty = Shader.PropertyToID("_screenColor");
	private static int _screenOpacityProperty = Shader.PropertyToID("_screenOpacity");
	
	private static int _overwriteColorProperty = Shader.PropertyToID("_overwriteColor");
	private static int _overwriteOpacityProperty = Shader.PropertyToID("_overwriteOpacity");

	private void Awake()
	{
		SetPropertiesForMaterial();
	}
	
	public void SetPropertiesForMaterial()
	{
		// A null array logs the object's name and returns; an empty array simply does nothing.
		if (arraySpriteRenderer == null)
		{
			Debug.Log("Not SpriteRenderer " + gameObject.name);
			return;
		}
		for (int i = 0; i < arraySpriteRenderer.Length; i++)
		{
			// A fresh material per renderer keeps each renderer's values separate from other
			// renderers and from the shader's defaults.
			Material material = new Material(Shader.Find("Shader Graphs/TreeShader"));
			arraySpriteRenderer[i].material = material;
			material.SetColor(_multiplyColorProperty, _multiplyColor);
			material.SetColor(_overlayColorProperty, _overlayColor);
			material.SetColor(_screenColorProperty, _screenColor);
			material.SetColor(_overwriteColorProperty, _overwriteColor);
			material.SetFloat(_multiplyOpacityProperty, _multiplyOpacity);
			material.SetFloat(_overlayOpacityProperty, _overlayOpacity);
			material.SetFloat(_screenOpacityProperty, _screenOpacity);
			material.SetFloat(_overwriteOpacityProperty, _overwriteOpacity);
		}
	}
}
