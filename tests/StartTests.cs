/*
 * Checks that the main menu's load button is disabled on a fresh data folder and becomes clickable
 * once an autosave file is written.
 */
using System.IO;
using Xunit;

public class StartTests {
    [Fact]
    public void MainMenuEnablesLoadOnlyWhenAnAutosaveExists() {
        World.Start();
        Assert.Equal(SceneLoader.SceneSelection, World.Scene);
        Assert.False(World.Find<LevelSelectionController>().loadButton.interactable);

        var dataPath = World.DataPath;
        File.WriteAllText(SaveController.GetAutosaveName(), "save");
        // Passing the saved path reuses the folder holding the new file; without it, Start would
        // create an empty temporary folder.
        World.Start(dataPath);
        Assert.True(World.Find<LevelSelectionController>().loadButton.interactable);
    }
}
