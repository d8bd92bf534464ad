/*
 * Reads and writes lists of records as semicolon-separated CSV through CsvHelper, using the
 * invariant culture so numbers look the same on every machine.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;

namespace Dorrevia.MiniScada.Utilities.PropertiesXml
{
  public static class PropertiesCsvSerializer
  {
    public static List<T> LoadCsv<T>(string fileName)
    {
      List<T> res = null;
      var cfg = new CsvConfiguration(CultureInfo.InvariantCulture) { Delimiter = ";" };

      using (TextReader fileReader = new StreamReader(fileName))
      {
        using (var csv = new CsvReader(fileReader,cfg))
        {
          // GetRecords reads lazily, so the list is built here while the reader and file are still
          // open.
          res = csv.GetRecords<T>()?.ToList();
        }
      }

      return res;
    }

    public static void SaveCsv<T>(this List<T> records, string fileName)
    {
      var cfg = new CsvConfiguration(CultureInfo.InvariantCulture) { Delimiter = ";" };

      using (var fileWriter = new StreamWriter(fileName))
      {
        using (var csv = new CsvWriter(fileWriter, cfg))
        {
          csv.WriteRecords(records);
        }
        
      }
    }
  }
}
