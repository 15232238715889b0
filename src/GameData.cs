using System;
using System.Runtime.InteropServices;

public partial struct GameData
{
    /// <summary>
    /// Copies the global then the cutter data that follow the header of a saved buffer into new
    /// unmanaged blocks.
    /// </summary>
    public void AllocAndCopyData(byte[] buffer)
    {
        SetGlobalData(new ArraySegment<byte>(buffer, header_size, globalDataSize).ToArray());
        SetCutterData(new ArraySegment<byte>(buffer, header_size + globalDataSize, cutterDataSize).ToArray());
    }

    /// <summary>
    /// The header, with this build's version and header size, followed by the global and the
    /// cutter data.
    /// </summary>
    public unsafe byte[] GetRawData()
    {
        version = SAVE_GAME_VERSION;
        header_size = SAVE_GAME_HEADER_SIZE;
        byte[] buffer = new byte[header_size + globalDataSize + cutterDataSize];
        fixed (byte* p = buffer)
        {
            *(GameData*)p = this;
        }
        if (globalDataSize > 0)
            Marshal.Copy(globalData, buffer, header_size, globalDataSize);
        if (cutterDataSize > 0)
            Marshal.Copy(cutterData, buffer, header_size + globalDataSize, cutterDataSize);
        return buffer;
    }
}

/// <summary>
/// The saved state of one world, kept by the native game engine.
/// </summary>
public struct WorldData
{
}
