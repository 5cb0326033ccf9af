using System;
using System.Linq;
using System.Text;

namespace Lornevik.APIs.AcoustID
{
    /**
     *  Converts a string into a phonetical representant. The main idea is convert
     *  similar phonetic things into the same code.
     */
    public class Soundex  {

        /// <summary>
        /// Only static members are used, so instances are not created.
        /// </summary>
        private Soundex() { }

        /**
         * Characters other than letters are skipped after the first character.
         * @param aString value which should be transformed into soundex
         * @return soundex value as string
         */
        public static string ToSoundexCode(string aString) {
            // Throws on a null input, and Substring(0,1) throws on an empty string.
            string codeValue = aString.ToUpper();

            StringBuilder soundex = new StringBuilder();
            int length = codeValue.Length;

            // The first character is kept as is, not coded, so names starting with different
            // letters differ in position 0.
            soundex.Append(codeValue.Substring(0,1));

            for (int i = 1; i < length; i++) {

                string value = Transform(codeValue.Substring(i, 1));

                // A code is skipped when it repeats the last appended code (the first letter's own
                // code while only that letter stands), or is a vowel, H or W, or a non-letter; e.g.
                // "ROBERT" becomes "R163" and "SCHMIDT" "S530".
                string last = soundex.Length == 1 ? Transform(codeValue.Substring(0,1)) : soundex.ToString().Substring(soundex.Length-1);
                if(!value.Equals(last) && !value.Equals("A") && !value.Equals("S") && !value.Equals(" ")) {
                    soundex.Append(value);
                }
            }

            // Padding with zeros guarantees at least four characters, so the result is always
            // exactly four long.
            soundex.Append("0000");
            return soundex.ToString().Substring(0, 4);
        }

        /**
         * @param aString
         * @return returns the phonetic equivalent for aString
         */
        private static string Transform(string aString) {
            string rsl = aString;

            switch(aString) {
                case "A":
                case "E":
                case "I":
                case "O":
                case "U":
                case "Y":
                    return "A";

                case "H":
                case "W":
                    return "S";

                case "B":
                case "F":
                case "P":
                case "V":
                    return "1";

                case "C":
                case "G":
                case "J":
                case "K":
                case "Q":
                case "S":
                case "X":
                case "Z":
                    return "2";

                case "D":
                case "T":
                    return "3";

                case "L":
                    return "4";

                case "M":
                case "N":
                    return "5";

                case "R":
                    return "6";

		    default:
			    return " ";
            }
        }

        /**
         * Compare value1 with value2
         * @return Returns the range between this Soundex code and the otherSoundex code The range is in [0-4]
         */
        public static int Compare(string value1, string value2) {
            int result = 0;
            string soundex1 = ToSoundexCode(value1);
            string soundex2 = ToSoundexCode(value2);

            // Counts positions where the two codes agree, giving 0 to 4.
            for (int i = 0; i < 4; i++) {
                if (soundex1[i] == soundex2[i])
                    result++;
            }
            return result;
        }

        /**
         * @return Returns the true if value1 is similar to value2
         */
        public static bool IsEqual(string value1, string value2) {
            int result = Compare(value1, value2);
            // Three or more matching positions out of four count as similar.
            if (result >= 3) {
                return true;
            } else {
                return false;
            }
        }
    }
}
