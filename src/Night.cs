/*
 * Full-screen effect that raises the material's _NightPower from 0 toward 1 over about three
 * seconds, then sets isEnabled false so later frames are copied unchanged. The static instance is
 * set only while the component is enabled, and the material is destroyed with it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Night : MonoBehaviour
{

    public static Night instance;

    public Shader shader;
    private Material material;
    private float power;

	public bool isEnabled = true;

    void Awake()
    {
        material = new Material(shader);
        instance = this;
    }

    void OnDestroy()
    {
        DestroyImmediate(material);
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

    void Update()
    {
        if (power < 1)
        {
            // At 60 frames per second, each step adds about 0.0056.
            power += Time.deltaTime / 3f;

            if (power > 1)
            {
                power = 1;
                isEnabled = false;
            }

            material.SetFloat("_NightPower", power);
        }
    }
}
