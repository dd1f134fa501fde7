/*
 * Turns the object's material into a pulsing green highlight. Start swaps in an outline shader
 * with texture influence and outline size at zero, and Update lerps the colour between two greens
 * every frame.
 */
using UnityEngine;

public class HighlightingDetail : MonoBehaviour
{
    private Material _mat;

    private float _time;

    private string _silhouetteShader;

    private readonly Color _green = new Color(0.262745098f, 0.847058824f, 0.262745098f, 0.56f);
    private readonly Color _darkGreen = new Color(0f, 0.3f, 0f, 0.6f);
    private Color _basecolor;

    void Start()
    {
        _silhouetteShader = "Custom/OutlineShader2";
        _mat = GetComponent<Renderer>().material;
        _mat.shader = Shader.Find(_silhouetteShader);
        _basecolor = _mat.color;
        _mat.color = _green;
        _mat.SetFloat("_TexInfluence", 0.0f);
        _mat.SetFloat("_OutlineSize", 0f);
    }

    void Update()
    {
        _time += Time.deltaTime;


        // abs(sin) repeats every 2 s at π/2 and every 1 s at π, so the pulse doubles its speed
        // after 5 s. At t=1, c1 is dark green and c2 is green.
        Color c1 = Color.Lerp(_green, _darkGreen, Mathf.Abs(Mathf.Sin(_time * Mathf.PI / 2)));
        Color c2 = Color.Lerp(_green, _darkGreen, Mathf.Abs(Mathf.Sin(_time * Mathf.PI)));

        _mat.color = (_time < 5) ? c1 : c2;
        

    }

}
