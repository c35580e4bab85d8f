/*
 * On Awake, loads three images named from shipNum under Resources/Ships, stored as encoded image
 * bytes in text assets, decodes each and assigns it to one of the ship material's texture
 * properties.
 */
using System;
using System.Runtime.CompilerServices;
using Debug = UnityEngine.Debug;
using UnityEngine;
using Object = UnityEngine.Object;

public class LoadNormalMapFromResources : MonoBehaviour
{
    public string shipNum;
    public Material shipMaterial;

    void Awake()
    {
        LoadTextures();
    }

    private void LoadTextures()
    {
        LoadTexture("Ships/diff" + shipNum, "_MainTex");
        LoadTexture("Ships/norm" + shipNum, "_BumpMap");
        LoadTexture("Ships/add" + shipNum, "_SpecTex");
    }

    private void LoadTexture(string filename, string shaderParameterName)
    {
        var shipTextAsset = Resources.Load<TextAsset>(filename);
        // The 1x1 size is replaced by the decoded image's size.
        var shipTexture = new Texture2D(1, 1);
        shipTexture.LoadImage(shipTextAsset.bytes);
        shipMaterial.SetTexture(shaderParameterName, shipTexture);
        Resources.UnloadUnusedAssets();
    }
}
