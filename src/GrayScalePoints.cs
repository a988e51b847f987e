/*
 * Full-screen image effect. Each rendered frame goes through a material built from the shader in
 * Awake with three fixed _Point vectors, or is copied unchanged when isEnabled is false. The
 * static instance points at this component only while it is enabled.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GrayScalePoints : MonoBehaviour
{

    public static GrayScalePoints instance;

    public Shader shader;
    private Material material;
    private float power;

	public bool isEnabled = true;

    void Awake()
    {
        material = new Material(shader);
        material.SetVector("_Point1", new Vector4(0.5f, 0.5f, 0.5f, 0.5f));
        material.SetVector("_Point2", new Vector4(0.1f, 0.5f, 0.5f, 0.5f));
        material.SetVector("_Point3", new Vector4(0.5f, 0.1f, 0.5f, 0.5f));
        instance = this;
    }

    void OnDisable()
    {
        instance = null;
    }

    void OnEnable()
    {
        instance = this;
    }

    void OnRenderImage(RenderTexture source, RenderTexture dest)
    {
		if (isEnabled)
		{
			Graphics.Blit(source, dest, material);
		} else
		{
			Graphics.Blit(source, dest);
		}
    }
}
