/*
 * Loads the downloaded bundle when the DLC is activated, reads its "tracks" text asset as a map
 * from clip file name to display title, then wraps every AudioClip in the bundle in a
 * MusicPlayer.Track named from that map. The coroutine runs on the host MonoBehaviour and checks
 * IsActive after each wait, so a deactivation in between stops it before more tracks are added.
 * addedTracks is the record SetActive(false) uses to take exactly these tracks out of the shared
 * MusicPlayer list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace DlcSupport
{
    /// <summary>
    /// On activation, adds the bundle's audio clips to MusicPlayer.tracks. On deactivation, removes
    /// the tracks it added again.
    /// </summary>
    public class MusicDlc : BaseDlc
    {
        private AssetBundleCreateRequest loadFromFileAsync;
        private AssetBundle assetBundle;
        private readonly MonoBehaviour monoBehaviour;
        /// <summary>
        /// Filled by LoadAsset and emptied at its start.
        /// </summary>
        private readonly HashSet<MusicPlayer.Track> addedTracks = new HashSet<MusicPlayer.Track>();
        /// <summary>
        /// Rebuilt from the "tracks" asset on every load.
        /// </summary>
        private readonly Dictionary<string, string> trackNameByFile = new Dictionary<string, string>();

        public MusicDlc(MonoBehaviour monoBehaviour, string name, string url, string filePath, string md5Hash, int size) : base(name, url, filePath, md5Hash, size)
        {
            this.monoBehaviour = monoBehaviour;
        }

        public override void SetActive(bool active)
        {
            base.SetActive(active);
            if (active)
            {
                monoBehaviour.StartCoroutine(LoadAsset());
            }
            else
            {
                MusicPlayer musicPlayer = Singleton<MusicPlayer>.Instance;
                // Removal matches the added tracks (clip and name), so another track with the same
                // name stays.
                musicPlayer.tracks.RemoveAll(t => addedTracks.Contains(t));
                if (assetBundle != null)
                {
                    assetBundle.Unload(true);
                }
            }
        }

        private IEnumerator LoadAsset()
        {
            Debug.LogWarning("Start loading bundle");
            // Deactivation has already taken the earlier tracks out of the player, so the record
            // starts empty.
            addedTracks.Clear();
            loadFromFileAsync = AssetBundle.LoadFromFileAsync(filePath);
            yield return loadFromFileAsync;
            assetBundle = loadFromFileAsync.assetBundle;
            loadFromFileAsync = null;
            Debug.LogWarning("Loading finished");
            // Deactivated meanwhile: SetActive(false) found no bundle to unload.
            if (!IsActive())
            {
                assetBundle.Unload(true);
                yield break;
            }

            AssetBundleRequest loadTracks = assetBundle.LoadAssetAsync<TextAsset>("tracks");
            yield return loadTracks;
            // Deactivated meanwhile: SetActive(false) has unloaded the bundle.
            if (!IsActive())
            {
                yield break;
            }
            TextAsset tracksAsset = (TextAsset) loadTracks.asset;
            trackNameByFile.Clear();
            // Splitting on line breaks and "=" alike flattens "file=title" lines into alternating
            // entries, e.g. "a=X – Song\nb=Tune" gives ["a", "X – Song", "b", "Tune"]. Empty lines
            // vanish through RemoveEmptyEntries, but an extra "=" in one line shifts every later
            // pair.
            String[] splittedStrings = tracksAsset.text.Split(new[] { '\r', '\n', '=' }, StringSplitOptions.RemoveEmptyEntries);
            // Length / 2 drops a trailing entry that has no partner.
            for (int i = 0; i < splittedStrings.Length / 2; i++)
            {
                string fileName = splittedStrings[i * 2];
                string trackName = splittedStrings[i * 2 + 1];
                // Keeps the text after the first " – " (space, en dash, space: 3 characters), so
                // "X – Song" becomes "Song"; titles without it stay whole. A repeated file name
                // keeps its last title.
                int index = trackName.IndexOf(" – ", StringComparison.Ordinal);
                if (index != -1)
                {
                    trackName = trackName.Substring(index + 3);
                }
                trackNameByFile[fileName] = trackName;
            }
            
            AssetBundleRequest loadMusic = assetBundle.LoadAllAssetsAsync<AudioClip>();
            yield return loadMusic;
            if (!IsActive())
            {
                yield break;
            }
            MusicPlayer musicPlayer = Singleton<MusicPlayer>.Instance;
            foreach (UnityEngine.Object asset in loadMusic.allAssets)
            {
                AudioClip audioClip = (AudioClip) asset;
                string assetName = asset.name;
                // Clips missing from the map use their asset name as title.
                string trackName = trackNameByFile.ContainsKey(assetName) ? trackNameByFile[assetName] : assetName; 
                MusicPlayer.Track track = new MusicPlayer.Track(audioClip, trackName);
                addedTracks.Add(track);
                musicPlayer.tracks.Add(track);
                Debug.LogWarningFormat("Added track: " + assetName);
            }
        }
    }
}
