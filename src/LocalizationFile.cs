/*
 * Parses localization XML into LocalizationData with XmlSerializer, then flattens its groups of
 * records into one dictionary from key to Translation. The parameterless constructor yields an
 * empty dictionary instead. Translation normalizes the text on construction and offers
 * string.Format substitution.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

public class LocalizationFile
{
    public LocalizationFile(TextReader textReader)
    {
        var localizationData = DeserializeLocalizationData(textReader);
        DialogsDictionary = CreateDialogsDictionary(localizationData);
    }

    public LocalizationFile()
    {
        DialogsDictionary = new Dictionary<string, Translation>();
    }

    public Dictionary<string, Translation> DialogsDictionary { get; private set; }

    private Dictionary<string, Translation> CreateDialogsDictionary(LocalizationData data)
    {
        var dictionary = new Dictionary<string, Translation>();

        foreach (var group in data.Groups)
        {
            foreach (var record in group.Records)
            {
                // Uses indexer assignment, so a key that repeats across records or groups keeps
                // the last record's translation.
                dictionary[record.Key] = new Translation(record.TextValue, record.Audio, record.Prefab);
            }
        }

        return dictionary;
    }

    private LocalizationData DeserializeLocalizationData(TextReader textReader)
    {
        var xmlSerializer = new XmlSerializer(typeof (LocalizationData));

        // Malformed XML makes Deserialize throw InvalidOperationException.
        return (LocalizationData) xmlSerializer.Deserialize(textReader);
    }

    public class Translation
    {
        public Translation(string text, string audio, string prefab)
        {
            Audio = audio;
            Prefab = prefab;
            // Literal backslash-n sequences in the data become real line breaks. Null text becomes
            // the empty string.
            Text = text != null ? text.Replace("\\n", "\n") : string.Empty;
        }

        public string Text { get; set; }

        public string Prefab { get; private set; }

        public string Audio { get; private set; }

        public bool HasAudio
        {
            get { return !string.IsNullOrEmpty(Audio); }
        }

        public string GetFormatedText(params object[] parameters)
        {
            // Text is treated as a composite format string, so any literal braces must be doubled
            // or string.Format throws FormatException.
            return string.Format(Text, parameters);
        }
    }
}
