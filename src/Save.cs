/// <summary>
/// Holds one save request: the game save, its file path and a backup path.
/// </summary>
public class Save {
    public string filename;
    public string backupFilename;
    public FullGameSave gameSave;

    public Save(string filename, string backupFilename, FullGameSave gameSave) {
        this.filename = filename;
        this.backupFilename = backupFilename;
        this.gameSave = gameSave;
    }
}
