using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace DlcSupport
{
    /// <summary>
    /// On activation, adds the bundle's audio clips to MusicPlayer.tracks. On deactivation, removes
    /// them again by track name.
    /// </summary>
    public class MusicDlc : BaseDlc
    {
        private AssetBundleCreateRequest loadFromFileAsync;
        private AssetBundle assetBundle;
        private readonly MonoBehaviour monoBehaviour;
        private readonly HashSet<string> trackNames = new HashSet<string>();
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
                MusicPlayer mp = Singleton<MusicPlayer>.Instance;
                // Removal matches on display name, so any other track with the same name as a DLC
                // track is removed too.
                mp.tracks.RemoveAll(t => trackNames.Contains(t.name));
                if (assetBundle != null)
                {
                    assetBundle.Unload(true);
                }
            }
        }

        private IEnumerator LoadAsset()
        {
            Debug.LogWarning("Start loading bundle");
            trackNames.Clear();
            loadFromFileAsync = AssetBundle.LoadFromFileAsync(filePath);
            yield return loadFromFileAsync;
            assetBundle = loadFromFileAsync.assetBundle;
            loadFromFileAsync = null;
            Debug.LogWarning("Loading finished");

            AssetBundleRequest loadTracks = assetBundle.LoadAssetAsync<TextAsset>("tracks");
            yield return loadTracks;
            TextAsset tracksAsset = (TextAsset) loadTracks.asset;
            trackNameByFile.Clear();
            // Lines look like "file=name". Splitting on CR, LF and '=' and dropping empties gives
            // alternating file and name: "a=X – Song\r\nb=Tune" becomes [a, X – Song, b, Tune]. A
            // name containing '=' shifts every later pair, and an odd count drops the last item.
            String[] splittedStrings = tracksAsset.text.Split(new[] { '\r', '\n', '=' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < splittedStrings.Length / 2; i++)
            {
                string fileName = splittedStrings[i * 2];
                string trackName = splittedStrings[i * 2 + 1];
                // Keeps the text after the first " – " (three characters), so "X – Song" becomes
                // "Song".
                int index = trackName.IndexOf(" – ", StringComparison.Ordinal);
                if (index != -1)
                {
                    trackName = trackName.Substring(index + 3);
                }
                trackNameByFile[fileName] = trackName;
            }
            
            AssetBundleRequest loadMusic = assetBundle.LoadAllAssetsAsync<AudioClip>();
            yield return loadMusic;
            MusicPlayer musicPlayer = Singleton<MusicPlayer>.Instance;
            foreach (UnityEngine.Object asset in loadMusic.allAssets)
            {
                AudioClip audioClip = (AudioClip) asset;
                string assetName = asset.name;
                // Clips not listed in the tracks file use their asset name as the track name.
                string trackName = trackNameByFile.ContainsKey(assetName) ? trackNameByFile[assetName] : assetName; 
                trackNames.Add(trackName);
                musicPlayer.tracks.Add(new MusicPlayer.Track(audioClip, trackName));
                Debug.LogWarningFormat("Added track: " + assetName);
            }
        }
    }
}
