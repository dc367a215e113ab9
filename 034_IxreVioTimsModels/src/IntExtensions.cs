/*
 * Turns an integer tax flag into readable text by reading its six low bits as State, City, Other,
 * Other2, Other3 and Other4.
 */
namespace IxreVio.Tims.Models
{
    public static class IntExtensions
    {
        public static string TaxFlagToString(this int taxFlag)
        {
            string resultingString = string.Empty;
            string[] behaviors = { "State", "City", "Other", "Other2", "Other3", "Other4" };
            int[] mask = { 1, 2, 4, 8, 16, 32 };

            // 63 has all six bits set and reads as "Taxable", and 0 reads as "Nontaxable".
            if (taxFlag == 63)
            {
                resultingString = "Taxable";
            }
            else if (taxFlag == 0)
            {
                resultingString = "Nontaxable";
            }
            else
            {
                // Otherwise each set bit, in order, appends its name joined with slashes, so 5
                // (1+4) gives "State/Other". Bits above 32 are ignored, so 64 gives an empty
                // string and 127 gives the full slash list rather than "Taxable".
                for (int i = 0; i < 6; i++)
                {
                    if ((taxFlag & mask[i]) != 0)
                    {
                        if (!string.IsNullOrEmpty(resultingString))
                        {
                            resultingString += "/";
                        }
                        resultingString += behaviors[i];
                    }
                }
            }
            return resultingString;
        }
    }
}
