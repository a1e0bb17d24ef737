/*
 * Shape of a localization file for XML serialization: groups of records, each record holding a
 * key, its text, an audio name and a prefab name as XML attributes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class LocalizationData
{
    public List<Group> Groups { get; set; }

    public class Group
    {
        public List<Record> Records { get; set; }
    }

    public class Record
    {
        [XmlAttribute]
        public string Key { get; set; }

        [XmlAttribute]
        public string TextValue { get; set; }

        [XmlAttribute]
        public string Audio { get; set; }

        [XmlAttribute]
        public string Prefab { get; set; }
    }
}
