using System.Collections;
using RalroLia.Utils;

namespace RalroLia {
    /// <summary>
    /// Stores voicemails under keys "I0", "I1", ... and keeps a second table mapping each
    /// VoiceMailID to its position, so lookup by number needs no scan.
    /// </summary>
    public class VoiceMailsCollection : DictionaryBase {
        
        #region Membres

        private Hashtable htVoiceMailIndexes;

        #endregion

        public VoiceMailsCollection() => htVoiceMailIndexes = new Hashtable();

        public VoiceMail this[int index] {
            get => (VoiceMail)Dictionary["I" + index];
            set { VoiceMail old = (VoiceMail)Dictionary["I" + index];
                // A replaced voicemail's ID no longer finds this position
                if (old != null && Equals(htVoiceMailIndexes[old.VoiceMailID], index)) htVoiceMailIndexes.Remove(old.VoiceMailID);
                Dictionary["I" + index] = value;
                htVoiceMailIndexes[value.VoiceMailID] = index; }
        }

        public void Add(VoiceMail value) {
            // The next key comes from the current count, so after three adds the fourth goes under
            // "I3"; a key already set ahead of the count is passed over.
            int m = Dictionary.Count;
            while (Dictionary.Contains("I" + m)) m++;
            Dictionary.Add("I" + m, value);
            // A repeated VoiceMailID overwrites the earlier mapping, so only the latest voicemail
            // with that number is found by ID.
            htVoiceMailIndexes[value.VoiceMailID] = m; }

        // Clear empties the ID table too, so no ID finds a reused position
        protected override void OnClearComplete() => htVoiceMailIndexes.Clear();

        /// <summary>
        /// Returns null when no voicemail with this number was added or set.
        /// </summary>
        public VoiceMail GetVoiceMailByID(int ID) {
            if (htVoiceMailIndexes.ContainsKey(ID)) return this[ToolsLib.Val(htVoiceMailIndexes[ID])];
            return null; }
    }
}
