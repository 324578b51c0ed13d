/*
 * Converts karma into a pip count from 1 to 5 in bands of 20, and converts pips back to the lowest
 * karma of their band.
 */
namespace iron.match.util
{
    public static class RankUtil
    {
        public static int ConvertKarmaToPipAmount(int karma)
        {
            var pipAmount = 0;
            // Karma below 0 or above 100 matches no case and returns 0. The top band covers 80 to
            // 100, so 100 gives 5.
            switch (karma)
            {
                case var _ when karma >= 0 && karma <= 19:
                    pipAmount = 1;
                    break;
                case var _ when karma > 19 && karma <= 39:
                    pipAmount = 2;
                    break;
                case var _ when karma > 39 && karma <= 59:
                    pipAmount = 3;
                    break;
                case var _ when karma > 59 && karma <= 79:
                    pipAmount = 4;
                    break;
                case var _ when karma > 79 && karma <= 100:
                    pipAmount = 5;
                    break;
            }

            return pipAmount;
        }

        public static int ConvertPipAmountToKarma(int pips)
        {
            // For example, 3 pips gives 40, which converts back to 3 pips; 0 pips gives -20.
            return (pips - 1) * 20;
        }
    }
}
