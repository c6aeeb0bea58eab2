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
            set { Dictionary["I" + index] = value;
                // A replaced entry's old VoiceMailID keeps pointing at this position, so looking
                // it up returns the new voicemail.
                htVoiceMailIndexes[value.VoiceMailID] = index; }
        }

        public void Add(VoiceMail value) {
            // The next key comes from the current count, so after three adds the fourth goes under
            // "I3"; an earlier setter at that key would be overwritten by Add throwing on the
            // duplicate.
            int m = Dictionary.Count;
            Dictionary.Add("I" + m, value);
            // A repeated VoiceMailID overwrites the earlier mapping, so only the latest voicemail
            // with that number is found by ID.
            htVoiceMailIndexes[value.VoiceMailID] = m; }

        /// <summary>
        /// Returns null when no voicemail with this number was added or set.
        /// </summary>
        public VoiceMail GetVoiceMailByID(int ID) {
            if (htVoiceMailIndexes.ContainsKey(ID)) return this[ToolsLib.Val(htVoiceMailIndexes[ID])];
            return null; }
    }
}
