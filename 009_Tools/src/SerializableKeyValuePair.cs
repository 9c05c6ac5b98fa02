using System.Xml.Serialization;

namespace Tools
{
    /// <summary>
    /// A key and its value as XmlSerializer reads and writes them: &lt;KeyValuePair&gt;&lt;Key/&gt;&lt;Value/&gt;&lt;/KeyValuePair&gt;.
    /// </summary>
    [XmlRoot("KeyValuePair")]
    public class SerializableKeyValuePair<TKey, TValue>
    {
        public TKey Key { get; set; }

        public TValue Value { get; set; }
    }
}
