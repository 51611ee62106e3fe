// Stands in for the GOG Galaxy cloud storage service reached through GogGalaxyManager.Storage.
public class GogStorage
{
    public void CopyFileToLocalStorage(string path)
    {
        // Cloud storage belongs to a signed-in user; the stand-in never has one.
        throw new System.InvalidOperationException("GOG Galaxy: not signed in");
    }
}
