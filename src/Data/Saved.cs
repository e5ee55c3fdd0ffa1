using UnityEngine;

namespace Data
{
    /// <summary>
    /// A part of the game data whose record of progress SaveContext keeps in PlayerPrefs.
    /// </summary>
    public class Saved<TRecord> where TRecord : new()
    {
        public TRecord record = new TRecord();

        private string key;

        public void SaveContext()
        {
            PlayerPrefs.SetString(key, JsonUtility.ToJson(record));
        }

        /// <summary>
        /// Takes the key to save under, and lays the record saved there over the shipped one.
        /// </summary>
        internal void Restore(string key)
        {
            this.key = key;
            string saved = PlayerPrefs.GetString(key, string.Empty);
            if (saved.Length > 0)
            {
                record = JsonUtility.FromJson<TRecord>(saved);
            }
        }
    }
}
