/*
 * Per-level BlackShell data: BlackShellFeature.init assigns the extension id, and its level reader
 * sets maxLayers.
 */
using UnityEngine;

public class BlackShell_LevelInfo {
    public static int LevelInfoId = 0;
    public int maxLayers = 0;
}
