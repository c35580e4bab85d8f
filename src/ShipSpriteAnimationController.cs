/*
 * Shows the ship chosen in a radio group as a sprite with two engine flames. The ship bobs up and
 * down on an endless tween and follows a target's x position. Every frame, both flames are
 * stretched horizontally along an animation curve.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ShipSpriteAnimationController : MonoBehaviour
{
    public RadioGroupController radioGroupController;
    public ShipData[] shipDatas;

    public SpriteRenderer flame0;
    public SpriteRenderer flame1;
    
    public AnimationCurve flameAnimationCurve;
    public float flameAnimationDurationSec = 12f;
    
    private SpriteRenderer spriteRenderer;
    
    private Vector3 scale = Vector3.one;
    
    private float time;
    
    private Transform flame0Transform;
    private Transform flame1Transform;

    public Transform target;

    private void Start()
    {
        transform.position = new Vector3(target.position.x, transform.position.y, transform.position.z);
        Debug.LogWarning($"transform.position: {transform.position}");

        flame0Transform = flame0.GetComponent<Transform>();
        flame1Transform = flame1.GetComponent<Transform>();

        spriteRenderer = GetComponent<SpriteRenderer>();

        // Moves local y to -0.13 over 2.5 seconds and back, looping forever (-1 loops, yoyo).
        transform
            .DOLocalMoveY(-0.13f, 2.5f)
            .SetEase(Ease.InOutQuad)
            .SetLoops(-1, LoopType.Yoyo);
        
        // The flame transforms and the renderer are cached above first because UpdateShip uses
        // them; the selection handler is attached after the first ship is shown.
        UpdateShip(radioGroupController.SelectedIndex);

        radioGroupController.SelectionChanged += OnSelectionChanged;
    }

    private void Update()
    {
        // time keeps growing, so the curve is sampled beyond 1 and repeats only if its post-wrap
        // mode loops, as ResetAnimationCurve sets it; with 12 seconds, 18 seconds samples 1.5.
        time += Time.deltaTime;

        // Only x changes; y and z of the shared scale stay 1, so both flames stretch the same way.
        scale.x = flameAnimationCurve.Evaluate(time / flameAnimationDurationSec);

        flame0Transform.localScale = scale;
        flame1Transform.localScale = scale;
    }

    private void LateUpdate()
    {
        // Applied again every frame so the ship tracks the target's x; only x is taken, which
        // leaves the bobbing y alone.
        transform.position = new Vector3(target.position.x, transform.position.y, transform.position.z);
    }

    [ContextMenu("Reset Animation Curve")]
    private void ResetAnimationCurve()
    {
        // Removes the first key once for each existing key, which empties the curve. It then adds
        // a flicker shape that starts and ends at 0.333 so the loop joins without a jump.
        var count = flameAnimationCurve.keys.Length;

        for (var i = 0; i < count; i++)
        {
            flameAnimationCurve.RemoveKey(0);
        }
        
        flameAnimationCurve.AddKey(0f, 0.333f);
        flameAnimationCurve.AddKey(0.18f, 0.865f);
        flameAnimationCurve.AddKey(0.26f, 0.96f);
        flameAnimationCurve.AddKey(0.38f, 0.6f);
        flameAnimationCurve.AddKey(0.51f, 0.96f);
        flameAnimationCurve.AddKey(0.62f, 0.48f);
        flameAnimationCurve.AddKey(0.75f, 0.96f);
        flameAnimationCurve.AddKey(0.86f, 1f);
        flameAnimationCurve.AddKey(1f, 0.333f);
        flameAnimationCurve.postWrapMode = WrapMode.Loop;
    }

    private void OnSelectionChanged(int index)
    {
        UpdateShip(index);
    }

    /// <summary>
    /// index must be a valid position in shipDatas. Both flames use the same flame sprite, each
    /// with its own offset and z rotation in degrees.
    /// </summary>
    private void UpdateShip(int index)
    {
        var shipData = shipDatas[index];

        spriteRenderer.sprite = shipData.sprite;
        flame0.sprite = shipData.flameSprite;
        flame0Transform.localPosition = shipData.flame0Position;
        flame0Transform.localRotation = Quaternion.Euler(0f, 0f, shipData.flame0Rotation);
        flame1.sprite = shipData.flameSprite;
        flame1Transform.localPosition = shipData.flame1Position;
        flame1Transform.localRotation = Quaternion.Euler(0f, 0f, shipData.flame1Rotation);
    }

    /// <summary>
    /// Serializable so ship entries can be edited in the inspector.
    /// </summary>
    [System.Serializable]
    public struct ShipData
    {
        public Sprite sprite;
        public Sprite flameSprite;
        public Vector3 flame0Position;
        public float flame0Rotation;
        public Vector3 flame1Position;
        public float flame1Rotation;
    }
}
