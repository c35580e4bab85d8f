/*
 * Tests the add-on panel end to end against a local HTTP server. DlcServer serves zip bundles for
 * Music and HdTextures and points PROGRAM_DLC_URL at itself. ShowPanel opens the panel and picks a
 * row, and Confirm checks the dialog text and accepts it. Wait steps frames for at most ten
 * seconds while downloads finish on other threads. The server can stop partway through a response
 * until Release is set, which lets a test act while a download is still running. Disposing the
 * server releases any stalled response, stops listening and clears the variable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using DlcSupport;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class DlcTests {
    /// <summary>Serves the add-on bundles on a free loopback port and points PROGRAM_DLC_URL at it.</summary>
    sealed class DlcServer : IDisposable {
        readonly HttpListener listener = new HttpListener();
        readonly Task loop;
        /// <summary>
        /// Set by a test, or by Dispose, to let a stalled response send the rest of its body.
        /// </summary>
        public readonly ManualResetEventSlim Release = new ManualResetEventSlim();
        /// <summary>
        /// Written by the test thread and read by the serving loop, hence volatile.
        /// </summary>
        public volatile bool Stall;

        public DlcServer() {
            // Port 0 lets the system choose a free port. The probe is stopped so HttpListener can
            // bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(url);
            listener.Start();
            Environment.SetEnvironmentVariable("PROGRAM_DLC_URL", url);
            loop = Task.Run(Serve);
        }

        static byte[] Bundle(params (string name, string text)[] entries) {
            var stream = new MemoryStream();
            // leaveOpen keeps the memory stream usable after the archive is disposed and has
            // written its directory, so ToArray returns a complete zip.
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                foreach (var (name, text) in entries)
                    using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
                        writer.Write(text);
            return stream.ToArray();
        }

        void Serve() {
            while (listener.IsListening) {
                try {
                    var context = listener.GetContext();
                    var path = context.Request.Url.AbsolutePath;
                    // The Music bundle has a track list naming song1 and two empty audio files.
                    // Any other path than these two gets a 404.
                    var body = path == "/Music" ? Bundle(("tracks.txt", "song1=Band – Sunrise\n"), ("song1.ogg", ""), ("song2.wav", ""))
                        : path == "/HdTextures" ? Bundle(("Ship00_diff.png", ""), ("Ship00_normal.png", ""), ("Ship00_add.png", ""))
                        : null;
                    // The using closes the response on every path, including the 404 continue.
                    using var response = context.Response;
                    if (body == null) {
                        response.StatusCode = 404;
                        continue;
                    }
                    // The full length is announced before any stall, so the client sees an
                    // incomplete body rather than a finished one.
                    response.ContentLength64 = body.Length;
                    var sent = 0;
                    if (Stall) {
                        // Sends the first 10 bytes and flushes them, then waits up to ten seconds
                        // for Release before sending the rest.
                        response.OutputStream.Write(body, 0, sent = 10);
                        response.OutputStream.Flush();
                        Release.Wait(TimeSpan.FromSeconds(10));
                    }
                    response.OutputStream.Write(body, sent, body.Length - sent);
                } catch (Exception) {
                }
            }
        }

        /// <summary>
        /// Release is set first so that a stalled request can finish and the loop can see the
        /// listener stopped. Errors raised by the stop are swallowed by the loop's catch.
        /// </summary>
        public void Dispose() {
            Release.Set();
            listener.Stop();
            loop.Wait(TimeSpan.FromSeconds(10));
            Environment.SetEnvironmentVariable("PROGRAM_DLC_URL", null);
        }
    }

    /// <summary>
    /// Unlike the helpers in the other test class, this steps no frames.
    /// </summary>
    static void Click(Component component) {
        ExecuteEvents.Execute(component.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }

    static DlcSettingsController ShowPanel(string dlcName) {
        var panel = World.Find<DlcPanelController>();
        var menu = panel.transform.parent;
        // The menu entry named Dlc is a sibling of the panel under the same parent.
        Click(Enumerable.Range(0, menu.childCount).Select(menu.GetChild).First(c => c.name == "Dlc").GetComponent<Button>());
        Assert.True(panel.canvas.enabled);
        return panel.dlcSettingsControllers.First(row => row.dlcName == dlcName);
    }

    static void Confirm(string text) {
        var dialog = Singleton<DialogBoxController>.Instance;
        Assert.True(dialog.dialogGameObject.activeSelf);
        Assert.Equal(text, dialog.messageText.text);
        Click(dialog.leftButton);
    }

    /// <summary>Steps frames until condition holds, for at most ten seconds (downloads run on other threads).</summary>
    static bool Wait(Func<bool> condition) {
        // Each round steps up to 10 frames, then sleeps 1 ms so background downloads can progress,
        // until ten seconds have passed.
        for (var watch = System.Diagnostics.Stopwatch.StartNew(); watch.Elapsed.TotalSeconds < 10; Thread.Sleep(1))
            if (World.RunUntil(condition, 10))
                return true;
        return false;
    }

    static List<string> Tracks => Singleton<MusicPlayer>.Instance.tracks.Select(t => t.name).ToList();

    [Fact]
    public void AddOnsDownloadFromTheLocalServerAndAreFoundEnabledDisabledAndDeleted() {
        using var server = new DlcServer();
        World.Start();
        var row = ShowPanel("Music");
        var panel = row.dlcPanelController;
        Assert.Equal("Not installed", row.label.text);

        Click(row.checkBoxButton);
        Confirm("The add-on takes 40 MB. Download it?");
        // The panel cannot be closed while the download runs.
        Assert.False(panel.closeButton.interactable);
        // Sunrise comes from the track list, which names song1. song2 has no entry and keeps its
        // file name.
        Assert.True(Wait(() => row.label.text == "On" && Tracks.Contains("Sunrise")));
        Assert.Equal(100, row.sliderController.Value);
        Assert.True(panel.closeButton.interactable);
        Assert.Contains("song2", Tracks);
        Assert.True(File.Exists(Path.Combine(World.DataPath, "DLCs", "Music")));

        var hdTextures = ShowPanel("HdTextures");
        Click(hdTextures.checkBoxButton);
        Confirm("The add-on takes 150 MB. Download it?");
        Assert.True(Wait(() => hdTextures.label.text == "On"));
        // A tutorial game is made only so the space scene loads a ship whose material can be
        // checked.
        World.NewGame().GameMode = GameMode.Tutorial;
        Singleton<SceneLoader>.Instance.LoadLevel(SceneLoader.SceneSpace);
        Assert.True(Wait(() => World.Find<SpaceSceneContoller>()?.shipModelParent.GetComponentInChildren<MeshRenderer>() != null));
        var material = World.Find<SpaceSceneContoller>().shipModelParent.GetComponentInChildren<MeshRenderer>().sharedMaterial;
        Assert.True(Wait(() => material.GetTexture("_SpecTex").name == "Ship00_add"));
        Assert.Equal("Ship00_diff", material.GetTexture("_MainTex").name);
        Singleton<SceneLoader>.Instance.LoadLevel(SceneLoader.SceneSelection);
        Assert.True(Wait(() => World.Scene == SceneLoader.SceneSelection));
        hdTextures = ShowPanel("HdTextures");
        Assert.True(Wait(() => hdTextures.label.text == "On"));
        Click(hdTextures.checkBoxButton);
        // Turning the add-on off restores the built-in textures immediately, with no frames
        // stepped.
        Assert.Equal("Ship0_MainTex", material.GetTexture("_MainTex").name);
        Assert.Equal("Ship0_SpecTex", material.GetTexture("_SpecTex").name);
        // On again and a ship loaded in that frame, before the bundle has loaded: it waits for it.
        Click(hdTextures.checkBoxButton);
        Singleton<DlcController>.Instance.OnShipLoaded(0, material);
        Assert.True(Wait(() => material.GetTexture("_SpecTex").name == "Ship00_add"));

        World.Start(World.DataPath);
        Assert.True(Wait(() => Tracks.Contains("Sunrise")));
        row = ShowPanel("Music");
        Assert.True(Wait(() => row.label.text == "On"));

        // Turning the add-on off drops the track at once, and it stays off after the restart.
        Click(row.checkBoxButton);
        Assert.Equal("Off", row.label.text);
        Assert.DoesNotContain("Sunrise", Tracks);
        World.Start(World.DataPath);
        row = ShowPanel("Music");
        Assert.True(Wait(() => row.label.text == "Off"));
        Assert.DoesNotContain("Sunrise", Tracks);

        Click(row.deleteButton);
        Confirm("Delete the add-on?");
        // Deleting returns the row to Not installed and removes the stored file.
        Assert.Equal("Not installed", row.label.text);
        Assert.False(File.Exists(Path.Combine(World.DataPath, "DLCs", "Music")));
    }

    [Fact]
    public void FailedCancelledAndOfflineDownloadsLeaveTheAddOnNotInstalled() {
        using var server = new DlcServer();
        World.Start();
        var row = ShowPanel("HdTextures");
        var file = Path.Combine(World.DataPath, "DLCs", "HdTextures");

        try {
            // The finally restores reachability even if an assert fails, so later tests are not
            // left offline.
            Application.internetReachability = NetworkReachability.NotReachable;
            Click(row.checkBoxButton);
            Assert.Equal("No internet connection.", Singleton<DialogBoxController>.Instance.messageText.text);
            Click(Singleton<DialogBoxController>.Instance.centralButton);
            Assert.False(row.downloadPanel.activeSelf);
        } finally {
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        // The stalled download leaves a partial file and a visible delete button. It is deleted
        // while stalled, then released, and must end not installed with the file gone.
        server.Stall = true;
        Click(row.checkBoxButton);
        Confirm("The add-on takes 150 MB. Download it?");
        Assert.True(row.deleteButton.gameObject.activeSelf);
        Assert.True(Wait(() => File.Exists(file)));
        Click(row.deleteButton);
        server.Release.Set();
        Assert.True(Wait(() => row.dlcPanelController.closeButton.interactable));
        Assert.Equal("Not installed", row.label.text);
        Assert.False(File.Exists(file));

        server.Stall = false;
        // Appending missing/ makes every request path unknown to the server, so it answers 404.
        // The world is restarted after the change.
        Environment.SetEnvironmentVariable("PROGRAM_DLC_URL", Environment.GetEnvironmentVariable("PROGRAM_DLC_URL") + "missing/");
        World.Start(World.DataPath);
        row = ShowPanel("HdTextures");
        Click(row.checkBoxButton);
        Confirm("The add-on takes 150 MB. Download it?");
        // A failed download re-enables Close and leaves no delete button, no file and an inactive
        // add-on.
        Assert.True(Wait(() => row.dlcPanelController.closeButton.interactable));
        Assert.Equal("Not installed", row.label.text);
        Assert.False(row.deleteButton.gameObject.activeSelf);
        Assert.False(File.Exists(file));
        Assert.False(Singleton<DlcController>.Instance.IsDlcActive("HdTextures"));
    }
}
