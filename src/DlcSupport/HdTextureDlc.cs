/*
 * While active, replaces the diffuse, normal and _SpecTex textures of the current ship's material
 * with textures from the downloaded asset bundle, and puts the material's own textures back when
 * the ship changes or the DLC is turned off. SetActive(true) starts a coroutine on the host
 * MonoBehaviour that loads the bundle. OnShipLoaded records the material and its original
 * textures, then starts a coroutine that waits for that bundle and swaps the three textures one at
 * a time. Clear is the one restore path, and loadedShipId, loadedShipMaterial and the three
 * originals are the state these calls share.
 */
using System.Collections;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace DlcSupport
{
    public class HdTextureDlc : BaseDlc
    {
        private const string DiffTextureName = "_MainTex";
        private const string NormTextureName = "_BumpMap";
        private const string AddTextureName = "_SpecTex";
        /// <summary>
        /// Runs the coroutines, since this class is not a MonoBehaviour.
        /// </summary>
        private readonly MonoBehaviour monoBehaviour;
        /// <summary>
        /// Textures the material had when OnShipLoaded took it; Clear writes them back.
        /// </summary>
        private Texture2D defaultDiffTexture;
        private Texture2D defaultNormTexture;
        private Texture2D defaultAddTexture;
        private Material loadedShipMaterial;
        /// <summary>
        /// -1 means no ship; Clear resets it, so the same ship loaded again after a Clear starts a
        /// new load.
        /// </summary>
        private int loadedShipId = -1;
        private AssetBundle assetBundle;
        /// <summary>
        /// Non-null only while LoadAsset waits for the bundle.
        /// </summary>
        private AssetBundleCreateRequest loadFromFileAsync;

        public HdTextureDlc(MonoBehaviour monoBehaviour, string name, string url, string filePath, string md5Hash, int size) : base(name, url, filePath, md5Hash, size)
        {
            this.monoBehaviour = monoBehaviour;
        }

        public override void SetActive(bool active)
        {
            base.SetActive(active);
            if (active)
            {
                // Loads only the bundle; textures change at the next OnShipLoaded call, even for a
                // ship that loaded while inactive.
                monoBehaviour.StartCoroutine(LoadAsset());
            }
            else
            {
                // Textures are restored before the bundle is unloaded, because Unload(true) also
                // destroys the HD textures the material still points to.
                Clear();
                if (assetBundle != null)
                {
                    assetBundle.Unload(true);
                    assetBundle = null;
                }
            }
        }

        public void OnShipLoaded(int shipId, Material material)
        {
            if (!isActive)
            {
                return;
            }
            // A repeated call for the same ship is ignored, even with a different material.
            if (shipId != loadedShipId)
            {
                Clear();
                loadedShipId = shipId;
                loadedShipMaterial = material;
                // The originals are captured before any swap, so Clear can restore what the ship
                // had.
                defaultDiffTexture = (Texture2D)material.GetTexture(DiffTextureName);
                defaultNormTexture = (Texture2D)material.GetTexture(NormTextureName);
                defaultAddTexture = (Texture2D)material.GetTexture(AddTextureName);
                monoBehaviour.StartCoroutine(LoadTexturesSequentially());
            }
        }

        private void Clear()
        {
            if (loadedShipMaterial != null)
            {
                loadedShipMaterial.SetTexture(DiffTextureName, defaultDiffTexture);
                loadedShipMaterial.SetTexture(NormTextureName, defaultNormTexture);
                loadedShipMaterial.SetTexture(AddTextureName, defaultAddTexture);
            }
            loadedShipMaterial = null;
            loadedShipId = -1;
        }

        /// <summary>
        /// IsActive and the material are rechecked after every await because SetActive(false) may
        /// have unloaded the bundle and restored the defaults in the meantime, even if the DLC was
        /// activated again since.
        /// </summary>
        private IEnumerator LoadTexturesSequentially()
        {
            // A ship loaded right after activation waits for the bundle LoadAsset is loading.
            while (loadFromFileAsync != null)
            {
                yield return null;
            }
            if (!IsActive() || loadedShipMaterial == null)
            {
                Clear();
                yield break;
            }
            // Asset names put "0" before the id, e.g. id 5 gives "Ship05_diff" and id 12 gives
            // "Ship012_diff".
            AssetBundleRequest textureLoad = assetBundle.LoadAssetAsync<Texture2D>(string.Format("Ship0{0}_diff", loadedShipId));
            yield return textureLoad;
            if (!IsActive() || loadedShipMaterial == null)
            {
                Clear();
                yield break;
            }
            // Each texture is set as soon as it loads, so the ship can briefly mix HD and original
            // textures; Clear resets all three.
            loadedShipMaterial.SetTexture(DiffTextureName, (Texture2D)textureLoad.asset);

            textureLoad = assetBundle.LoadAssetAsync<Texture2D>(string.Format("Ship0{0}_normal", loadedShipId));
            yield return textureLoad;
            if (!IsActive() || loadedShipMaterial == null)
            {
                Clear();
                yield break;
            }
            loadedShipMaterial.SetTexture(NormTextureName, (Texture2D)textureLoad.asset);

            textureLoad = assetBundle.LoadAssetAsync<Texture2D>(string.Format("Ship0{0}_add", loadedShipId));
            yield return textureLoad;
            if (!IsActive() || loadedShipMaterial == null)
            {
                Clear();
                yield break;
            }
            loadedShipMaterial.SetTexture(AddTextureName, (Texture2D)textureLoad.asset);
        }

        private IEnumerator LoadAsset()
        {
            // Set before yielding so a LoadTexturesSequentially started meanwhile waits for this
            // bundle.
            loadFromFileAsync = AssetBundle.LoadFromFileAsync(filePath);
            yield return loadFromFileAsync;
            assetBundle = loadFromFileAsync.assetBundle;
            loadFromFileAsync = null;
            // Deactivated meanwhile: SetActive(false) found no bundle to unload.
            if (!IsActive() && assetBundle != null)
            {
                assetBundle.Unload(true);
                assetBundle = null;
            }
        }
    }
}
