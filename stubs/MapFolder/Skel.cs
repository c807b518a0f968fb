namespace MapFolder {
public static class VolumeFunctions { public static bool MapFolderToDrive(string d, string f){ return true; } public static void UnmapFolderFromDrive(string d, string f){} public static string DriveIsMappedTo(string d){ return ""; } } }
