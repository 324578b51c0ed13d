    /*
     * Lists every start index of str in text under the given comparison, Ordinal by default.
     */
    using System;
    using System.Collections.Generic;

    namespace iron.util
    {
        public static class StringExtensions
        {
            public static IList<int> AllIndexOf(this string text, string str, StringComparison comparisonType = StringComparison.Ordinal)
            {
                IList<int> allIndexes = new List<int>();
                // Each search restarts one character after the last match, so overlaps count:
                // "aaa".AllIndexOf("aa") gives 0 and 1, and no match gives an empty list.
                for(int index = text.IndexOf(str, comparisonType); index != -1; index = text.IndexOf(str, index + 1, comparisonType))
                {
                    allIndexes.Add(index);
                }

                return allIndexes;
            }
        }
    }
