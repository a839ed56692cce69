using CoffeeRules;

namespace CoffeeRulesActivity
{
    /// <summary>
    /// Stateless lookup rules for blends; every method matches the blend name exactly and
    /// case-sensitively, so "Sumatra" or a padded name falls to the default.
    /// </summary>
    public class CoffeeInventoryService
    {
        /// <summary>
        /// Substitutes form a chain: arabian mocha, then sumatra, then italian, then "unavailable".
        /// Any unlisted name, including null, yields "unavailable".
        /// </summary>
        public static string SuggestType(string currentType)
        {
            string result = "unavailable";
            switch (currentType)
            {
                case "arabian mocha":
                    result = "sumatra";
                    break;
                case "sumatra":
                    result = "italian";
                    break;
                case "italian":
                    result = "unavailable";
                    break;
                case "any":
                    result = "arabian mocha";
                    break;
            }
            return result;
        }

        /// <summary>
        /// True means the size is rejected for that type. An unlisted blend counts every size as
        /// invalid. Example: arabian mocha accepts only 16, so 12 is invalid; italian rejects only 8.
        /// </summary>
        public static bool IsInvalidSize(string type, int size)
        {
            bool result = true;
            switch (type)
            {
                case "arabian mocha":
                    result = size != 16;
                    break;
                case "sumatra":
                    result = false;
                    break;
                case "italian":
                    result = size == 8;
                    break;
            }
            return result;
        }

        /// <summary>
        /// True means the type has no decaf version. Unlisted blends count as lacking decaf, so only
        /// arabian mocha and italian return false.
        /// </summary>
        public static bool IsNotAvailableInDecaf(string type)
        {
            bool result = true;
            switch (type)
            {
                case "arabian mocha":
                    result = false;
                    break;
                case "sumatra":
                    result = true;
                    break;
                case "italian":
                    result = false;
                    break;
            }
            return result;
        }
    }
}
