// Stand-in for the I2 Localization package's LocalizationManager: reads the game's term table,
// Resources/I2Languages.csv beside the program (a term, then one column a language), and answers in
// the current language, the table's first.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static Dictionary<string, string> sTerms;

        public static string GetTermTranslation(string term)
        {
            sTerms ??= File.ReadLines(Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.csv")).Skip(1)
                           .Select(line => line.Split(',')).ToDictionary(cells => cells[0], cells => cells[1]);
            return sTerms.GetValueOrDefault(term);
        }
    }
}
