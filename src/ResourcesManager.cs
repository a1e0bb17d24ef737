/*
 * Single shared loader that turns every text asset under Resources/Localization/<language> into a
 * LocalizationFile. The folder is named after the enum value, for example Localization/English.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ResourcesManager
{
    private static readonly ResourcesManager instance = new ResourcesManager();

    public static ResourcesManager Instance
    {
        get { return instance; }
    }

    public List<LocalizationFile> LoadCommonLocalizationFiles(Language language)
    {
        var files = new List<LocalizationFile>();

        foreach (var asset in Resources.LoadAll(string.Format("Localization/{0}", language)))
        {
            files.Add(new LocalizationFile(new StringReader(asset.text)));
        }

        return files;
    }
}
