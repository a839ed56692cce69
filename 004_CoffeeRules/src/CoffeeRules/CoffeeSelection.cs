using System;

namespace CoffeeRules {
    /// <summary>
    /// Marked serializable, so any field added here must also be serializable.
    /// </summary>
    [Serializable]
    public class CoffeeSelection {
        public string CoffeeType { get; set; }

        public int SizeOz { get; set; }

        public bool IsDecaf { get; set; }

        public string SuggestedType { get; set; }

        public string Error { get; set; }
    }
}
