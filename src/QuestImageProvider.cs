/*
 * Loads quest images stored as encoded image bytes in text assets, decodes them into textures and
 * caches them by name, on an object kept across scene loads. An optional alias table maps
 * duplicate image names to the name of the asset that holds the picture. LoadImage answers from
 * the cache at once or starts an asynchronous load that Update polls and finishes. Only one load
 * is tracked, so a new request replaces the pending one and its callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestImageProvider : Singleton<QuestImageProvider>
{
    public TextAsset nameChangeTextAsset;
    ResourceRequest loadImageRequest;
    ImageLoadedCallback imageLoadedCallback;
    string loadedImageName;

    public delegate void ImageLoadedCallback(Texture2D texture);

    readonly Dictionary<string, string> duplicateNameToOriginalName = new Dictionary<string, string>();
    readonly Dictionary<string, Texture2D> loadedTextures = new Dictionary<string, Texture2D>();

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        duplicateNameToOriginalName.Clear();
        if (nameChangeTextAsset != null)
        {
            string text = nameChangeTextAsset.text;
            // The table is read as alias=original pairs on separate lines. Blank parts are dropped
            // and the rest taken two at a time and lowercased. Each alias must appear once,
            // because Add throws on a repeated key.
            string[] parts = text.Split(new[] { '\r', '\n', '=' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < parts.Length / 2; i++)
            {
                string dubName = parts[i * 2];
                string originalName = parts[i * 2 + 1];
                duplicateNameToOriginalName.Add(dubName.ToLowerInvariant(), originalName.ToLowerInvariant());
            }
        }
    }

    public string GetOriginalName(string imageName)
    {
        imageName = imageName.ToLowerInvariant();
        if (duplicateNameToOriginalName.ContainsKey(imageName))
        {
            return duplicateNameToOriginalName[imageName];
        }
        return imageName;
    }

    public void LoadImage(string imageName, ImageLoadedCallback imageLoadedCallback)
    {
        loadedImageName = imageName.ToLowerInvariant();
        this.imageLoadedCallback = imageLoadedCallback;

        // The cache is checked with the requested name before any alias is resolved.
        if (loadedTextures.ContainsKey(loadedImageName))
        {
            var texture = loadedTextures[loadedImageName];
            imageLoadedCallback(texture);
            this.imageLoadedCallback = null;
            loadImageRequest = null;
        }
        else
        {
            loadedImageName = GetOriginalName(loadedImageName);
            loadImageRequest = Resources.LoadAsync<TextAsset>("QuestImages/" + loadedImageName);
        }
    }

    public void Clear()
    {
        loadedTextures.Clear();
        Resources.UnloadUnusedAssets();
    }

    void Update()
    {
        if (loadImageRequest != null && loadImageRequest.isDone)
        {
            if (loadImageRequest.asset == null)
            {
                Debug.LogErrorFormat("Can't load image {0}", loadedImageName);
                loadImageRequest = null;
                return;
            }
            var bytes = ((TextAsset)loadImageRequest.asset).bytes;
            // LoadImage resizes the texture to the decoded image; if decoding fails, nothing is
            // cached and the callback is not called.
            var texture = new Texture2D(0, 0);
            var loaded = bytes != null && texture.LoadImage(bytes);
            if (loaded)
            {
                // The cache key is the resolved original name.
                loadedTextures[loadedImageName] = texture;
                imageLoadedCallback(texture);
            }
            loadImageRequest = null;
        }
    }
}
