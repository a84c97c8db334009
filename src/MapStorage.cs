/*
 * Groups one map's directory and file list with its folder id. It reads the map's published item
 * id by asking the MapImporter to parse the stored map data.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public class MapStorage
{
    public DirectoryInfo directoryInfo;
    public List<FileInfo> fileInfos;
    public int tempValue;
    public string tempStr;
    //counters
    public int spawnedThisGameCount;
    public MapFolderID mapFolderID;

    public MapStorage(DirectoryInfo directoryInfo, List<FileInfo> fileInfos, MapFolderID mapFolderID)
    {
        this.directoryInfo = directoryInfo;
        this.fileInfos = fileInfos;
        this.mapFolderID = mapFolderID;
    }

    public ulong GetPublishedItemID(MapImporter mapImporter)
    {
        // Returns 0, meaning no id, when there are no files or the first entry is null. This check
        // runs before any parsing is attempted.
        if (fileInfos.Count <= 0 || fileInfos[0] == null)
        {
           
            Debug.LogError("MapStorage.GetPublishedItemID: fileinfos null or count 0");
            return 0;
        }
        // A null result from the importer, such as for unparsable JSON, also yields 0.
        var mapData = mapImporter.GetMapDataFromMapStorage(this);
        if (mapData != null)
        {
            return mapData.publishedFileID;
        }
        Debug.LogError("MapStorag.GetPublishedItemID: mapdata null, probably invalid JSON file");
        return 0;
    }
}
