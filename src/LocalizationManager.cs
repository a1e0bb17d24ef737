/*
 * A singleton that holds the current language and its loaded localization files. SetLanguage
 * stores the choice, reloads the files through ResourcesManager, broadcasts OnLocalize to the UI,
 * and raises the Localize event. UniqueAwake picks the starting language, either from
 * PersistenceManager or from the configured default, and passes it to SetLanguage. Lookups search
 * the loaded files in order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalizationManager : BaseGenericSingleton<LocalizationManager>
{
    private const string PLAYER_PREFS_LANGUAGE_KEY = "Language";

    public event EventHandler<LocalizationArgs> Localize;

    private List<LocalizationFile> commonFiles;

    public Language CurrentLanguage { get; private set; }

    private void OnLocalize()
    {
        var handler = Localize;
        if (handler != null) handler(this, new LocalizationArgs(CurrentLanguage));
    }

    /// <summary>
    /// The first file that contains the key wins. On a miss, the key itself becomes the text, so
    /// untranslated keys show up as their keys. commonFiles stays null until SetLanguage has run.
    /// </summary>
    public LocalizationFile.Translation GetTranslation(string key)
    {
        foreach (var file in commonFiles)
        {
            LocalizationFile.Translation translation;

            if (file.DialogsDictionary.TryGetValue(key, out translation))
            {
                return translation;
            }
        }

        // Nothing found.
        return new LocalizationFile.Translation(key, null, null);
    }

    public string GetTranslationText(string key)
    {
        return GetTranslation(key).Text;
    }

    public void SetLanguage(Language language)
    {
        CurrentLanguage = language;

        PersistenceManager.SetInt(PLAYER_PREFS_LANGUAGE_KEY, (int)language);

        // The files are replaced before the broadcast and the event so that listeners read text in
        // the new language.
        commonFiles = ResourcesManager.Instance.LoadCommonLocalizationFiles(language);

        UIRoot.Broadcast("OnLocalize", this);
        OnLocalize();
    }

    [SerializeField]
    protected bool loadLanguageFromPlayerPrevs;

    protected override void UniqueAwake()
    {
        base.UniqueAwake();

        var defaultLanguage = Configuration.Instance.defaultLanguage;
        Language currentLanguage;

        if (loadLanguageFromPlayerPrevs)
        {
            // The stored int is cast straight back to Language. The configured default is used
            // when nothing is stored.
            currentLanguage = (Language)PersistenceManager.GetInt(PLAYER_PREFS_LANGUAGE_KEY, (int)defaultLanguage);
        }
        else
        {
            currentLanguage = defaultLanguage;
        }

        SetLanguage(currentLanguage);
    }

    public class LocalizationArgs : EventArgs
    {
        public LocalizationArgs(Language language)
        {
            Language = language;
        }

        public Language Language { get; private set; }
    }
}
