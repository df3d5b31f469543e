/*
 * At start, sets the alpha of the first shared material's colour and keeps its RGB: endAlpha when
 * the FlagManager flag named flagName equals flagValue, otherwise startAlpha. The change reaches
 * every renderer sharing that material.
 */
using UnityEngine;

public class MaterialInitializer : MonoBehaviour
{
    public string flagName;
    public int flagValue;
    public float startAlpha;
    public float endAlpha;

    void Start()
    {
        Color color = this.gameObject.GetComponent<MeshRenderer>().sharedMaterials[0].color;
        if (SingletonMonoBehaviour<FlagManager>.Instance.flags[flagName] == flagValue)
        {
            this.gameObject.GetComponent<MeshRenderer>().sharedMaterials[0].SetColor("_Color", new Color(color.r, color.g, color.b, endAlpha));
        }
        else
        {
            this.gameObject.GetComponent<MeshRenderer>().sharedMaterials[0].SetColor("_Color", new Color(color.r, color.g, color.b, startAlpha));
        }
    }

    void Update()
    {
    }
}
