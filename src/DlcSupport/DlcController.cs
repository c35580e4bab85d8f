/*
 * Builds the game's DLC objects at startup and answers name-based requests to query, download,
 * enable, delete or cancel them. Start turns each configured DlcInfo into a MusicDlc or
 * HdTextureDlc stored in dlcs under its name, then reactivates those that Prefs marks as enabled
 * and that exist on disk. Every name-based method first looks the name up in dlcs and, for an
 * unknown name, logs a warning and returns a neutral value. Ship loading and application quit are
 * forwarded only to the HD texture DLC.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using BitConverter = System.BitConverter;
using Debug = UnityEngine.Debug;
using Directory = System.IO.Directory;
using Exception = System.Exception;
using File = System.IO.File;
using Path = System.IO.Path;

namespace DlcSupport
{
    public class DlcController : Singleton<DlcController>
    {
        /// <summary>
        /// Read once by Start; entries changed later never become DLC objects.
        /// </summary>
        public DlcInfo[] dlcInfos;

        /// <summary>
        /// Keyed by DlcInfo.name; a repeated name keeps the last entry.
        /// </summary>
        public readonly Dictionary<string, IDlc> dlcs = new Dictionary<string, IDlc>();

        [System.Serializable]
        public struct DlcInfo
        {
            public string name;
            public int size;
            /// <summary>
            /// Appended directly to Application.persistentDataPath with no separator added, so it
            /// needs its own leading "/".
            /// </summary>
            public string downloadedFileLocation;
            public DlcType type;
            public string androidUrl;
            public string androidMd5Hash;
            public string iOSUrl;
            public string iOSMd5Hash;
            public string winUrl;
            public string winMd5Hash;
        }

        /// <summary>
        /// Holds the last HdTexture entry in dlcInfos, or null when there is none; OnShipLoaded and
        /// OnApplicationQuit check for null.
        /// </summary>
        public HdTextureDlc HdTextureDlc { get; set; }

        private void Start()
        {
            // Called before ActivateEnabledDlcs, whose checks run through UnityThreadHelper.
            UnityThreadHelper.EnsureHelper();
            string persistentDataPath = Application.persistentDataPath;
            try
            {
                // A failure here is only logged; the DLC objects are still built.
                Directory.CreateDirectory(persistentDataPath + "/DLCs");
            }
            catch (Exception)
            {
                Debug.LogWarning("Can't create DLC directory");
            }
            foreach (DlcInfo info in dlcInfos)
            {
                string url;
                string hash;
                Debug.LogWarning("UNITY_STANDALONE_WIN");
                // Every entry takes the win URL and hash.
                url = info.winUrl;
                hash = info.winMd5Hash;
                Debug.LogWarning("Using url: " + url);
                // Types other than Music and HdTexture get no entry in dlcs.
                if (info.type == DlcType.Music)
                {
                    MusicDlc musicDlc = new MusicDlc(this, info.name, url, persistentDataPath + info.downloadedFileLocation, hash, info.size);
                    dlcs[info.name] = musicDlc;
                }
                else if (info.type == DlcType.HdTexture)
                {
                    HdTextureDlc hdTextureDlc = new HdTextureDlc(this, info.name, url, persistentDataPath + info.downloadedFileLocation, hash, info.size);
                    HdTextureDlc = hdTextureDlc;
                    dlcs[info.name] = hdTextureDlc;
                }
            }
            ActivateEnabledDlcs();

        }

        private void ActivateEnabledDlcs()
        {
            foreach (KeyValuePair<string, IDlc> pair in dlcs)
            {
                IDlc dlc = pair.Value;
                // The preference is read now, before the asynchronous check answers.
                bool isEnabled = Prefs.GetDlcEnabled(dlc.Name);
                Debug.LogWarning("Is DLC Active " + dlc.Name + ": " + isEnabled);
                // Only existence is tested here, not the MD5. Each callback keeps its own dlc and
                // isEnabled, since the foreach variable is new on each iteration.
                dlc.IsDownloaded(fullCheck: false, result: delegate (IDlc checkedDlc, bool downloaded)
                {
                    Debug.LogWarning("DLC is downloaded: " + checkedDlc.Name + " " + downloaded);
                    if (downloaded && isEnabled)
                    {
                        dlc.SetActive(true);
                    }
                });
            }
        }

        public bool IsDlcActive(string dlcName)
        {
            if (!dlcs.ContainsKey(dlcName))
            {
                Debug.LogWarning("Unknown dlc name: " + dlcName);
                // Unknown names count as inactive.
                return false;
            }
            return dlcs[dlcName].IsActive();
        }

        public void IsDlcDownloaded(string dlcName, DownloadStateResult result)
        {
            if (!dlcs.ContainsKey(dlcName))
            {
                Debug.LogWarning("Unknown dlc name: " + dlcName);
                return;
            }
            // Only existence is tested; the DLC's own IsDownloaded with fullCheck true also checks
            // the hash.
            dlcs[dlcName].IsDownloaded(fullCheck: false, result);
        }

        public void SetDlcActive(string dlcName, bool active)
        {
            if (!dlcs.ContainsKey(dlcName))
            {
                Debug.LogWarning("Unknown dlc name: " + dlcName);
                return;
            }
            // Unlike OnApplicationQuit, this path writes the choice to Prefs before changing the
            // DLC.
            Prefs.SetDlcActive(dlcName, active);
            dlcs[dlcName].SetActive(active);
        }

        public void DeleteDlc(string dlcName)
        {
            if (!dlcs.ContainsKey(dlcName))
            {
                Debug.LogWarning("Unknown dlc name: " + dlcName);
                return;
            }
            // Deleting doesn't deactivate: an active DLC keeps its flag and any loaded content.
            dlcs[dlcName].Delete();
        }

        public void DownloadDlc(string dlcName, DownloadProgress onDownloadProgress, DownloadFinished onDownloadFinished)
        {
            if (!dlcs.ContainsKey(dlcName))
            {
                Debug.LogWarning("Unknown dlc name: " + dlcName);
                return;
            }
            // Download deletes any existing file before fetching.
            dlcs[dlcName].Download(onDownloadProgress, onDownloadFinished);
        }

        public void CancelDownload(string dlcName)
        {
            if (!dlcs.ContainsKey(dlcName))
            {
                Debug.LogWarning("Unknown dlc name: " + dlcName);
                return;
            }
            dlcs[dlcName].CancelDownload();
        }

        public int GetDlcSize(string dlcName)
        {
            if (!dlcs.ContainsKey(dlcName))
            {
                Debug.LogWarning("Unknown dlc name: " + dlcName);
                // An unknown name yields 9000 instead of an error.
                return 9000;
            }
            return dlcs[dlcName].Size;
        }

        public void OnShipLoaded(int shipId, Material material)
        {
            if (HdTextureDlc != null)
            {
                HdTextureDlc.OnShipLoaded(shipId, material);
            }
        }

        public void OnApplicationQuit()
        {
            Debug.LogWarning("DlcController: OnApplicationQuit");
            if (HdTextureDlc != null)
            {
                // Calls SetActive directly, not SetDlcActive, so Prefs keeps the enabled choice
                // while the ship material gets its own textures back and the bundle is unloaded.
                HdTextureDlc.SetActive(false);
            }
        }
    }
}
