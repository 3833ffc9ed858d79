/*
 * Replaces the renderer's materials with the single entry of materials whose name matches
 * DetailManager's random chalk detail name.
 */
using System.Collections.Generic;
using UnityEngine;

public class DetailRandomMaterial : MonoBehaviour
{
    public List<Material> materials = new List<Material>();
    void Start()
    {
        Material[] randomMat = new Material[1]{FindMaterial(DetailManager.Instance.GetRandomChalkDetail(false))};
        transform.renderer.materials = randomMat;
    }

    Material FindMaterial(string name)
    {
        foreach(Material mat in materials)
        {
            if(mat.name == name) return mat;
        }

        // When no name matches, the GameObject is scheduled for destruction and null is returned
        // to Start.
        DestroyObject(gameObject);
        return null;
    }
}
