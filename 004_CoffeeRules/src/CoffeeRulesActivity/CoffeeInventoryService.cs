namespace CoffeeRulesActivity {
    public class CoffeeInventoryService {
        public static string SuggestType(string currentType) {
            // Mock suggestion logic
            return "";
        }

        /// <summary>
        /// True means the size is rejected for that type.
        /// </summary>
        public static bool IsInvalidSize(string type, int size) {
            // Mock size validation
            return true;
        }

        /// <summary>
        /// True means the type has no decaf version.
        /// </summary>
        public static bool IsNotAvailableInDecaf(string type) {
            // Mock decaf availability check
            return false;
        }
    }
}
