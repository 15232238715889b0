// Stand-in for the native game engine that hosts the scripts: it keeps what the scripts hand it.
public static class NativeGameEngine
{
    public static int SavedGamesExistFlag { get; private set; }

    public static void SavedGamesExist(int exist) => SavedGamesExistFlag = exist;
}
