/*
 * Makes its object match FinalSceneController.sceneState: intro and victory use the good sprite or
 * texture, and death uses the bad ones. A UI Image just gets its sprite replaced. Otherwise the
 * MeshRenderer receives a fresh copy of its shared material with the chosen main texture, and that
 * copy is destroyed along with this component.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FinalSceneSpriteChanger : MonoBehaviour {

    public Sprite goodStateSprite, badStateSprite;
    public Texture goodStateTexture, badStateTexture;
    private Material material;
    
    private void Awake() {
        switch (FinalSceneController.sceneState) {
            case FinalSceneController.SceneState.Intro:
            case FinalSceneController.SceneState.Victory:
                SetState(goodStateSprite, goodStateTexture);
                break;
            case FinalSceneController.SceneState.Death:
                SetState(badStateSprite, badStateTexture);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void SetState(Sprite sprite, Texture texture) {
        Image image = GetComponent<Image>();
        if (image != null) {
            image.sprite = sprite;
        }
        else {
            MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
            // Copying first keeps the texture change off the shared material asset that other
            // renderers may also use.
            material = new Material(meshRenderer.sharedMaterial) {
                mainTexture = texture
            };
            meshRenderer.sharedMaterial = material;
        }
    }

    private void OnDestroy() {
        if (material != null) {
            Destroy(material);
        }
    }
    
}
