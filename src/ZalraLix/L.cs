using System;
using System.Text;
using System.Security.Cryptography;
using System.Security.AccessControl;
using System.Windows.Forms;
using System.Resources;

namespace ZalraLix
{
    public static class L
    {
        private static ResourceManager resman;

        /// <summary>
        /// Until this is called, Get returns identifiers unchanged.
        /// </summary>
        public static void Init(string resourceNotFoundFileWithoutTXT, ResourceManager resman)
        {
            L.resman = resman;
            resourceNotFoundFile = resourceNotFoundFileWithoutTXT;
            initialized = true;
        }

        public static bool IsInUnitTestMode = false;

        /// <summary>
        /// Pairs of (search, replacement), applied in order to make resource keys; "/" and "," are
        /// removed.
        /// </summary>
        private static string[] replacements = new string[] { "°", "_deg_", "(", "_ob_", ")", "_cb_", "/", "", ",", "" };
        /// <summary>
        /// This the localization function. It acts like localization shortcut for how foreign language text is added in that program.
        /// </summary>
        /// <param name="identifier">Prototype Key (English text)</param>
        /// <returns>Localized string</returns>
        public static string Get(string identifier, string original_input = ""/*Not used yet*/)
        {
            // An empty identifier returns "" before the resource manager is used.
            if (identifier.Length == 0)
                return "";
            if (resman == null)
                return identifier; // happens when you use zalralix without defining L.Init first, which is the case for example in the tests in ZalraLixShared, so use this as fallback that also works then.

            // May return null for an unknown key; Loc then falls back to the input.
            string result = resman.GetString(identifier);
            return result;
        }

        private static string resourceNotFoundFile = "";
        private static bool initialized = false;

        /// <summary>
        /// This extension function is intended for use on English language strings in the builder.
        /// </summary>
        /// <param name="input">Observed English language string</param>
        /// <returns>Returns the localized string or English string [as is] if not in library</returns>
        public static string Loc(this string input)
        {
            string replaced = input;
            for (int i = 0; i < replacements.Length; i += 2)
                replaced = replaced.Replace(replacements[i], replacements[i + 1]);

            string leadingSpaces = "";
            for (int i = 0; i < replaced.Length; ++i)
            {
                if (replaced[i] != ' ')
                    break;
                leadingSpaces += replaced[i];
            }

            string trailingSpaces = "";
            for (int i = replaced.Length - 1; i >= 0; --i)
            {
                if (replaced[i] != ' ')
                    break;
                trailingSpaces = replaced[i] + trailingSpaces;
            }

            string identifierWithoutSpaces = replaced.Trim().Replace(' ', '_');
            string localized = Get(identifierWithoutSpaces, input);
            if (string.IsNullOrEmpty(localized))
                return input;
            return (leadingSpaces + localized + trailingSpaces).IfEmptyOrNull(input);
        }

        /// <summary>
        /// Does the spaces-to-underscores step before the replacements, in the reverse order from
        /// Loc, and keeps outer spaces as underscores.
        /// </summary>
        public static string ToResxFriendlyString(string input)
        {
            string result = input.Replace(" ", "_");
            for (int i = 0; i < replacements.Length; i += 2)
                result = result.Replace(replacements[i], replacements[i + 1]);

            return result;
        }
    }
}
