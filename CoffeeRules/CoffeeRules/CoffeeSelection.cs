using System;


namespace CoffeeRules
{
    /// <summary>
    /// Serializable so a selection can be copied or persisted whole with its fields, so any field
    /// added here must also be serializable.
    /// </summary>
    [Serializable]
    public class CoffeeSelection
    {
        /// <summary>
        /// Holds an order's inputs and results; nothing here checks values, so size may be zero or
        /// negative and strings null.
        /// </summary>
        private string type;
        private int size;
        private bool isDecaf;
        private string suggestion;
        private string error;

        public string CoffeeType
        {
            get { return type; }
            set { type = value; }
        }

        public int SizeOz
        {
            get { return size; }
            set { size = value; }
        }

        public bool IsDecaf
        {
            get { return isDecaf; }
            set { isDecaf = value; }
        }

        public string SuggestedType
        {
            get { return suggestion; }
            set { suggestion = value; }
        }

        public string Error
        {
            get { return error; }
            set { error = value; }
        }
    }
}
